/*
 * Student leave record with the student's details, approval state and hostel fields, mostly kept
 * as strings. Computed properties turn Isapprove into a color and a status label. IsHide reads the
 * stored hostel id through MyUtils.
 */
namespace PrivaVel.Models
{
    public class Stuleave
    {
        public int Id { get; set; }
        public string Stuno { get; set; }
        public string Fdate { get; set; }
        public string Tdate { get; set; }
        public string Sturemarks { get; set; }
        public string Adminremarks { get; set; }
        public string Isapprove { get; set; }
        public string Updateon { get; set; }
        public string Cdate { get; set; }
        public string Enterby { get; set; }
        public byte[] Proofdoc { get; set; }
        public string Fromtime { get; set; }
        public string Totime { get; set; }
        public string Mimetype { get; set; }
        public string Filename { get; set; }
        public string Leavetype { get; set; }
        public string Name { get; set; }
        public string Rollno { get; set; }
        public string Regno { get; set; }
        public string Fname { get; set; }
        public string Course { get; set; }
        public string Mobile { get; set; }
        public string Ftime { get; set; }
        public string Ttime { get; set; }
        public string Isforward { get; set; }
        public string FromLeave { get; set; }
        public string ToLeave { get; set; }
        public int? Hostalid { get; set; }
        public int? Incharge { get; set; }
        public string Hostalok { get; set; }
        /// <summary>
        /// Matches Empleave: "Y" gives green, "R" gives red, anything else gives black.
        /// </summary>
        public string Appcolor => Isapprove == "Y" ? "green" : Isapprove == "R" ? "red" : "black";
        /// <summary>
        /// Only "N" means pending and "Y" means approved. Any other value, null or "R" alike, shows
        /// as "Rejected".
        /// </summary>
        public string Status => Isapprove == "N" ? "Pending for Approval" : Isapprove == "Y" ? "Approved" : "Rejected";
        /// <summary>
        /// HostalId falls back to 0 when no hostal id is stored, so IsHide is also true when the
        /// key is absent.
        /// </summary>
        public bool IsHide => MyUtils.HostalId == 0;

    }
}
