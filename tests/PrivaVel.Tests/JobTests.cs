/*
 * Walks each job through the app as it starts, using a fresh Session per test and text commands.
 * Results are checked three ways: the screen text, the values the app saves in Preferences, and
 * the per-college data in the store. A default of -1 or "" in Preferences.Get tells an unset key
 * from a set one. Tests that call ServerDown expect a "Connection refused" alert in place of the
 * data.
 */
using System;
using System.Linq;
using CollegeApi;
using Ixmenia.Shared;
using Xamarin.Essentials;
using Xunit;

namespace PrivaVel.Tests
{
    // One test a job of ../shared/JOBS.md, through the app as MainActivity starts it.
    public class JobTests
    {
        [Fact]
        public void StartShowsTheCampusListThenTheDashboardOnceSignedIn()
        {
            using (var s = new Session())
            {
                // Before anyone signs in, the campus list is the first screen.
                Assert.Contains("Select Your Campus to Login:", s.Screen);
                Assert.Contains("PRIVAVEL COLLEGE OF NURSING", s.Screen);
                s.SignIn("teacher1");
                // After a restart the signed-in user lands straight on the Dashboard without
                // signing in again.
                var screen = s.Do("restart");
                Assert.StartsWith("== Dashboard ==", screen);
                Assert.Contains("tabs: [Dashboard] About", screen);
            }
        }

        [Fact]
        public void SignInTakesTheCollegeFromTheCampusAndSavesTheUser()
        {
            using (var s = new Session())
            {
                // The second argument names the campus, so teacher1 here is the nursing college's
                // user, welcomed as MS. LATA NAIR.
                var screen = s.SignIn("teacher1", "NURSING");
                Assert.Contains("flyout: WELCOME | MS. LATA NAIR", screen);
                // The preference keeps the campus as "NURSING", while the store keys the same
                // college as "nursing".
                Assert.Equal("NURSING", Preferences.Get("college", ""));
                Assert.Equal(201, Preferences.Get("empcode", -1));
                Assert.Equal("TEACHER", Preferences.Get("usertype", ""));
            }
        }

        [Fact]
        public void DashboardShowsTheUserTilesBadgesAndLogsOut()
        {
            using (var s = new Session())
            {
                var screen = s.SignIn("teacher1");
                Assert.Contains("DR. ANITA RAO\nTEACHER", screen);
                Assert.Contains("Lecture alert", screen);
                // A badge count comes before its tile's title: one alert and three leave
                // approvals. Topics and Downloads show none.
                Assert.Contains("] 1 | Alerts & Messages", screen);
                Assert.Contains("] 3 | Leave Approvals", screen);
                Assert.Contains("] Topics", screen);
                Assert.Contains("] Downloads", screen);
                screen = s.Do("tap logout");
                Assert.Contains("Select Your Campus to Login:", screen);
                // Logging out clears loginid, so the default -1 comes back.
                Assert.Equal(-1, Preferences.Get("loginid", -1));
            }
        }

        [Fact]
        public void ConfirmingASubstituteLectureIsRecorded()
        {
            using (var s = new Session())
            {
                s.SignIn("teacher1");
                var screen = s.Do("tap Open");
                Assert.Contains("FAMILY FUNCTION", screen);
                // Checking the first lecture and confirming with Yes must set both Altapprove and
                // Inhospital2 to "Y" on leave 1, and then return to the Dashboard.
                s.Do("check 1", "tap Confirm", "answer Yes");
                var leave = s.Medical.Leaves.Single(l => l.Id == 1);
                Assert.Equal("Y", leave.Altapprove);
                Assert.Equal("Y", leave.Inhospital2);
                Assert.StartsWith("== Dashboard ==", s.Screen);
            }
        }

        [Fact]
        public void AttendanceHomeShowsTodaysMarksAndASubjectsStudents()
        {
            // One sheet for today with M001 present and M002 on leave feeds the summary row below.
            using (var s = new Session(arrange: store => store.Colleges["medical"].Sheets.Add(new Sheet
            {
                Id = 9, Adate = DateTime.Today, Atntype = "Regular", Atnby = 101, Tsession = "2026-27", Sname = "PHYSIOLOGY",
                Rows = { new AtnViewList { Id = 90, Regno = "M001", Attendance = "P" }, new AtnViewList { Id = 91, Regno = "M002", Attendance = "L" } }
            })))
            {
                s.SignIn("teacher1");
                var screen = s.Do("tap Attendance");
                // The counts read present, leave, absent: 1, 1 and 0 for the seeded P and L marks.
                Assert.Contains("PHYSIOLOGY | 1 | Present | 1 | Leave | 0 | Absent", screen);
                screen = s.Do("select PHYSIOLOGY");
                Assert.Contains("RAHUL VERMA", screen);
                Assert.Contains("PRIYA SINGH", screen);
            }
        }

        [Fact]
        public void TakingAttendanceMarksEachStudent()
        {
            using (var s = new Session())
            {
                s.SignIn("teacher1");
                // Course, subject and session are all chosen before going offline, so the first
                // Submit fails only for the network.
                s.Do("tap Attendance", "tap Add New Attendance", "select MBBS", "select ANATOMY", "pick Select a session 2026-27", "network off");
                Assert.Contains("-- alert: Error: Attendance not generated.", s.Do("tap Submit"));
                s.Do("answer Ok", "network on", "tap Submit", "answer Ok");
                // Tapping rows 3 and 7 changes two students' marks, and the saved sheet must then
                // hold exactly two rows, A then L.
                var screen = s.Do("tap 3", "tap 7", "tap Save");
                var sheet = s.Medical.Sheets.Single(x => x.Adate == DateTime.Today && x.Sname == "ANATOMY");
                Assert.Equal(new[] { "A", "L" }, sheet.Rows.Select(r => r.Attendance));
                s.Do("answer Ok", "back", "back", "back");
                // Three backs reach the attendance home, whose ANATOMY row now counts 0 present, 1
                // leave and 1 absent.
                Assert.Contains("ANATOMY | 0 | Present | 1 | Leave | 1 | Absent", s.Screen);
            }
        }
        [Fact]
        public void OpeningAlertsMarksThemReadAndClearsTheBadge()
        {
            using (var s = new Session())
            {
                s.SignIn("teacher1");
                var screen = s.Do("tap Alerts");
                Assert.Contains("Staff meeting", screen);
                screen = s.Do("back");
                // Opening the alerts clears the badge, so the tile shows only its title, and every
                // alert for 101 is stored as read.
                Assert.Contains("] Alerts & Messages", screen);
                Assert.All(s.Medical.Alerts.Where(a => a.Empcode == 101), a => Assert.Equal("Y", a.Isread));
                s.ServerDown();
                Assert.Contains("-- alert: Error: Connection refused", s.Do("tap Alerts"));
            }
        }

        [Fact]
        public void TappingADownloadOpensIt()
        {
            using (var s = new Session())
            {
                s.SignIn("teacher1");
                var screen = s.Do("tap Downloads", "select Leave rules");
                // The opened address must be the Url stored for that download.
                Assert.Contains("opened: " + s.Medical.Downloads.Single(d => d.Title == "Leave rules").Url, screen);
                s.ServerDown();
                Assert.Contains("-- alert: Error: Connection refused", s.Do("back", "tap Downloads"));
            }
        }

        [Fact]
        public void ChangingThePasswordStoresItAndResetsPreferences()
        {
            using (var s = new Session())
            {
                s.SignIn("teacher1", "NURSING");
                // Current, new and confirm fields are typed before the tick, and new and confirm
                // match.
                var screen = s.Do("menu Change Password", "type Current Password Pass@123", "type New Password Secure@45", "type Confirm Password Secure@45", "tap tick");
                Assert.Contains("Password changed successfully", screen);
                screen = s.Do("answer ok");
                Assert.StartsWith("== Dashboard ==", screen);
                // Only the nursing college's teacher1 gets the new password; the medical college's
                // teacher1 keeps the old one.
                Assert.Equal("Secure@45", s.Store.Colleges["nursing"].Users.Single(u => u.LoginId == "teacher1").Password);
                Assert.Equal("Pass@123", s.Medical.Users.Single(u => u.LoginId == "teacher1").Password);
                // The change leaves loginid at 1 but resets empcode to the default -1.
                Assert.Equal(1, Preferences.Get("loginid", -1));
                Assert.Equal(-1, Preferences.Get("empcode", -1));
            }
        }

        [Fact]
        public void AboutOpensMapMailDialerAndBrowser()
        {
            using (var s = new Session())
            {
                s.SignIn("teacher1");
                s.Do("tab About");
                Assert.Contains("opened: https://www.google.com/maps", s.Do("tap Sample Road"));
                Assert.Contains("opened: mailto:office@school.example", s.Do("tap office@school.example"));
                Assert.Contains("opened: tel:+00-0000000001", s.Do("tap +00-0000000001"));
                // The shown web address has www but the opened one does not.
                Assert.Contains("opened: http://school.example/", s.Do("tap http://www.school.example/"));
            }
        }

        [Fact]
        public void LoggingOutFromTheFlyoutShowsTheCampusList()
        {
            using (var s = new Session())
            {
                s.SignIn("teacher1");
                // The flyout's Logout must end on the same campus list as the dashboard's logout.
                Assert.Contains("Select Your Campus to Login:", s.Do("menu Logout"));
            }
        }
    }
}
