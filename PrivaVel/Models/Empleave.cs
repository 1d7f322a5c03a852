/*
 * Staff leave request record whose dates, times and approval flags are kept as raw strings and
 * turned into display values by computed properties. It derives from BaseViewModel, so InHospital
 * can raise change notifications through SetProperty. The other properties are plain
 * auto-properties that raise none.
 */
using PrivaVel.ViewModels;
using System;

namespace PrivaVel.Models
{
    public class Empleave : BaseViewModel
    {
        public int Id { get; set; }
        public int Empno { get; set; }
        public int? Altteacher { get; set; } = null;
        public string Altapprove { get; set; }
        public string Altapproveon { get; set; }
        public string Fdate { get; set; }
        public string Tdate { get; set; }
        public string Remarks { get; set; }
        public string Adminremarks { get; set; }
        public string Isapprove { get; set; }
        public DateTime? Cdate { get; set; }
        public string Updateon { get; set; }
        public string Updateby { get; set; }
        public byte[] Proofdoc { get; set; }
        public string Mimetype { get; set; }
        public string Filename { get; set; }
        public string Leavetype { get; set; }
        public string Fromtime { get; set; }
        public string Totime { get; set; }
        public string Empcode { get; set; }
        public string Teachername1 { get; set; }
        public string Teachername2 { get; set; }
        public string Inhospital1 { get; set; }
        public string Inhospital2 { get; set; }
        public string Approvehos { get; set; }
        public string Apphoson { get; set; }
        public int? Appbyhos { get; set; }
        public string Hosremarks { get; set; }
        /// <summary>
        /// Parses Fdate on every read. A null or unparseable string throws instead of returning
        /// null, although the type is nullable.
        /// </summary>
        public DateTime? From
        {
            get
            {
                return DateTime.Parse(Fdate);
            }
        }
        /// <summary>
        /// Same as From but reads Tdate, so it throws on null or bad text.
        /// </summary>
        public DateTime? To 
        { 
            get {
                return DateTime.Parse(Tdate);
            }
        }
        private bool? inHospital = null;
        /// <summary>
        /// Starts as null, so null means no answer has been given yet, separate from true or false.
        /// </summary>
        public bool? InHospital
        {
            get => inHospital;
            set => SetProperty(ref inHospital,value);
        }

        /// <summary>
        /// The null-conditional makes a missing Proofdoc compare as false. It is true only when
        /// Leavetype is exactly "Medical" and at least one proof byte exists.
        /// </summary>
        public bool IsMedical => Leavetype == "Medical" && Proofdoc?.Length > 0;

        /// <summary>
        /// Only "Y" gives green and "R" gives red. Every other value, null included, gives black.
        /// </summary>
        public string Appcolor => Isapprove == "Y" ? "green" : Isapprove == "R" ? "red" : "black";
    }
}
