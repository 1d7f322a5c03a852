/*
 * Static access to the logged-in user's settings and some date formatting. Each property calls
 * Preferences.Get on every read, using a fallback when the key is missing. Reset clears stored
 * preferences but keeps the login id and name.
 */
using Ixmenia.Shared;
using Xamarin.Essentials;

namespace PrivaVel
{

    public static class MyUtils
    {
        public static int LoginId => Preferences.Get("loginid", -1);
        
        public static string College => Preferences.Get("college", "MEDICAL");
        public static string Userid => Preferences.Get("userid", "-");
        public static int EmpCode => Preferences.Get("empcode", -1);

        public static string UserType => Preferences.Get("usertype", "TEACHER");
        /// <summary>
        /// Preferences.Get with an int default returns an int, so this nullable value is never
        /// null.
        /// </summary>
        public static int? HostalId => Preferences.Get("hostalid", 0);
        public static string UserName => Preferences.Get("loginname", "");
        
        public static Teachers teacher;

        /// <summary>
        /// date.Value throws when date is null. Month 3 and day 5 give "-03-05" after the
        /// four-digit year, and the time is always written as 00:00:00.
        /// </summary>
        public static string GetDate2(this System.DateTime? date)
        {
            return date.Value.ToString("yyyy-MM-ddT00:00:00");
        }
        public static string Deviceid { get; internal set; }

        /// <summary>
        /// Both values are read before Clear because Clear removes them. They are then written
        /// back.
        /// </summary>
        public static void Reset()
        {
            var id = Preferences.Get("loginid", -1);
            var name = Preferences.Get("loginname", "");
            Preferences.Clear();
            Preferences.Set("loginid",id);
            Preferences.Set("loginname", name);
        }

        public static string AppVersion { get; internal set; } = "1";
        /// <summary>
        /// No zero padding: month 3 and day 5 give "3/5/" followed by the year.
        /// </summary>
        public static string GetDate(System.DateTime date)
        {
            return $"{date.Month}/{date.Day}/{date.Year}";
        }

        /// <summary>
        /// Throws on a null date, like GetDate2.
        /// </summary>
        public static string GetDate(System.DateTime? date)
        {
            return $"{date.Value.Month}/{date.Value.Day}/{date.Value.Year}";
        }
    }
}
