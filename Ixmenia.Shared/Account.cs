// The college group's shared models for sign-in, campuses, staff and leave (the app's Ixmenia.Shared library).
namespace Ixmenia.Shared
{
    public class LoginInfo
    {
        /// <summary>
        /// Starts at -1 rather than the int default of 0. This lets a LoginInfo that was created
        /// but never filled be told apart from one whose Id was set to 0.
        /// </summary>
        public int Id { get; set; } = -1;
        public string LoginId { get; set; }
        public string Password { get; set; }
        public int? EmpCode { get; set; }
        public string LoginName { get; set; }
        public string LoginType { get; set; }
        public int? Hostalid { get; set; }
    }

    public class ChangePassword
    {
        /// <summary>
        /// Id is a string here, unlike the int Id of LoginInfo, so a value taken from one must be
        /// converted before it can be used in the other.
        /// </summary>
        public string Id { get; set; }
        public string OldPassword { get; set; }
        public string NewPassword { get; set; }
    }

    public class Macompanies
    {
        public int Id { get; set; }
        public string Coname { get; set; }
        public string Intial { get; set; }
    }

    public class Teachers
    {
        public int EmCd { get; set; }
        public string EmNm { get; set; }
    }

    public class BalanceLeave
    {
        public string Head { get; set; }
        public int Allowed { get; set; }
        public int Leave { get; set; }
        public int Bal { get; set; }
    }

    public class AlertList
    {
        public int Id { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public System.DateTime? Cdate { get; set; }
        public string Isread { get; set; }
    }

    public class Downloads
    {
        public int Id { get; set; }
        public string Title { get; set; }
        /// <summary>
        /// DocList passes this value to Launcher.OpenAsync when the entry is tapped, so it must be
        /// a URI the device can open.
        /// </summary>
        public string Url { get; set; }
    }
}
