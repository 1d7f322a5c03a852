/*
 * Drives the app through a Session with text commands such as tap, select, type, pick, date,
 * answer and back. Each test checks the screen text that comes back, and sometimes the store that
 * the college API serves. Each test opens its own Session and signs in one user before acting.
 * Some tests first seed attendance sheets into the medical college through the arrange callback.
 * Several tests end with ServerDown and expect the screen to stay put with a "Connection refused"
 * alert.
 */
using System;
using System.Globalization;
using System.Linq;
using CollegeApi;
using Ixmenia.Shared;
using Xunit;

namespace PrivaVel.Tests
{
    // Jobs 6 (warden, driver) to 10 of ../shared/JOBS.md, then their rules.
    public class AttendanceTests
    {
        /// <summary>
        /// Each mark is "regno:mark", split at the colon, and row ids are id * 10 + position. So
        /// Sheet(8, day, "PHYSIOLOGY", "M001:P", "M002:L") gives rows 80 (M001, P) and 81 (M002,
        /// L), each marked by 101 as Regular. A mark with no colon throws IndexOutOfRangeException.
        /// </summary>
        static Sheet Sheet(int id, DateTime day, string sname, params string[] marks) => new Sheet
        {
            Id = id, Adate = day, Atntype = "Regular", Atnby = 101, Sname = sname,
            Rows = marks.Select((m, i) => new AtnViewList { Id = id * 10 + i, Regno = m.Split(':')[0], Attendance = m.Split(':')[1] }).ToList()
        };

        [Fact]
        public void WardenAndDriverGenerateTheSheetOfTheirStudents()
        {
            // Each case is the user, text the generate screen must show, the Atntype the saved
            // sheet must carry, and that sheet's regnos in row order, joined by spaces.
            foreach (var (user, shown, atntype, regnos) in new[]
            {
                ("driver1", "Route Code: R1\nRoute Name: CITY CENTRE - CAMPUS", "Route", "M002 M003"),
                ("warden1", "Hostal Attenance", "Hostal", "M001 M003")
            })
            {
                // Each case gets its own Session, so the Single lookup below only has to tell
                // apart sheets made in that case.
                using (var s = new Session())
                {
                    s.SignIn(user);
                    Assert.Contains(shown, s.Do("tap Attendance", "tap Add New Attendance"));
                    // Submit brings up a dialog, and Ok must answer it before the store is read.
                    s.Do("tap Submit", "answer Ok");
                    var sheet = s.Medical.Sheets.Single(x => x.Atntype == atntype);
                    Assert.Equal(DateTime.Today, sheet.Adate);
                    // The rows are compared as one joined string, so both the set of regnos and
                    // their order must match, for example "M002 M003" for the driver.
                    Assert.Equal(regnos, string.Join(" ", sheet.Rows.Select(r => r.Regno)));
                }
            }
        }

        [Fact]
        public void DailyReportOpensTheAddressThatFitsTheUser()
        {
            // Each user type must open a different report address, and the warden's carries a
            // query string.
            foreach (var (user, report) in new[] { ("teacher1", "atnreport"), ("warden1", "atnhostal?P123_HID=1"), ("driver1", "atnroute") })
            {
                using (var s = new Session())
                {
                    s.SignIn(user);
                    var screen = s.Do("tap Attendance", "tap Daily Attendance", "tap Open Report");
                    Assert.StartsWith("== Daily Report ==", screen);
                    // Because the whole address is matched with EndsWith, the web line has to be
                    // the last line of the screen.
                    Assert.EndsWith("\nweb: https://reports.example:8444/ords/portal/r/mobileapp/" + report, screen);
                }
            }
        }

        [Fact]
        public void AttendanceByStudentShowsTheirCalendarAndMonthTable()
        {
            var today = DateTime.Today;
            // AddMonths clamps the day, so 31 March gives the last day of February, which is still
            // the month before.
            var last = today.AddMonths(-1);
            // Before sign-in, two BIOCHEMISTRY sheets for M003 are seeded: present today, absent a
            // month ago.
            using (var s = new Session(arrange: store => store.Colleges["medical"].Sheets.AddRange(new[]
            {
                Sheet(8, today, "BIOCHEMISTRY", "M003:P"), Sheet(9, last, "BIOCHEMISTRY", "M003:A")
            })))
            {
                s.SignIn("teacher1");
                // A session must be picked before Go; the last test shows the alert when it is
                // not.
                s.Do("tap Attendance", "tap Attendance By Student", "pick Select a session 2026-27");
                var screen = s.Do("tap Go");
                Assert.Contains("RAHUL VERMA", screen);
                Assert.Contains("AMAN GUPTA", screen);
                // Typing lowercase "aman" still keeps AMAN GUPTA, so the filter ignores case, and
                // it drops RAHUL VERMA.
                screen = s.Do("type Search Student Name aman");
                Assert.DoesNotContain("RAHUL VERMA", screen);
                screen = s.Do("select AMAN GUPTA");
                Assert.StartsWith("== AMAN GUPTA ==", screen);
                Assert.Contains("\n" + today.ToString("MMMM") + "\n", screen);
                // Today's P mark shows as a Green event day, and the chosen day starts as today.
                Assert.Contains("days with events " + today.Day + "(Green); chosen " + today.ToString("yyyy-MM-dd"), screen);
                Assert.Contains("BIOCHEMISTRY-P", screen);
                // One P mark gives 1 in the first count column. The A mark checked below gives 1
                // in the third.
                Assert.EndsWith("\n  BIOCHEMISTRY | 1 | 0 | 0", screen);
                // After "tap 1" the screen shows the month before, and "tap 2" brings back the
                // current one. The select then picks the seeded day in that month.
                screen = s.Do("tap 1", "select " + last.ToString("yyyy-MM-dd"));
                Assert.Contains("\n" + last.ToString("MMMM") + "\n", screen);
                // The calendar caption's month name is checked in invariant culture, while the
                // month heading above it uses the current culture.
                Assert.Contains("calendar " + last.ToString("MMMM yyyy", CultureInfo.InvariantCulture) + ": days with events " + last.Day + "(Red)", screen);
                Assert.Contains("BIOCHEMISTRY-A", screen);
                Assert.EndsWith("\n  BIOCHEMISTRY | 0 | 0 | 1", screen);
                screen = s.Do("tap 2");
                Assert.Contains("\n" + today.ToString("MMMM") + "\n", screen);
                Assert.EndsWith("\n  BIOCHEMISTRY | 1 | 0 | 0", screen);
                // With the server down, the month still moves back. The load fails with an alert,
                // and the current month's row must not stay on screen.
                s.ServerDown();
                screen = s.Do("tap 1");
                Assert.Contains("\n" + last.ToString("MMMM") + "\n", screen);
                Assert.Contains("-- alert: Error: Connection refused", screen);
                Assert.DoesNotContain("BIOCHEMISTRY | 1", screen);
            }
        }

        [Fact]
        public void AttendanceByDateListsADaysSubjectsAndTheirStudents()
        {
            var today = DateTime.Today;
            // Stays in the current month, which the calendar opens on: yesterday, or the 2nd when
            // today is the 1st.
            var day = today.AddDays(today.Day > 1 ? -1 : 1);
            using (var s = new Session(arrange: store => store.Colleges["medical"].Sheets.Add(Sheet(8, day, "PHYSIOLOGY", "M001:P", "M002:L"))))
            {
                s.SignIn("teacher1");
                var screen = s.Do("tap Attendance", "tap Attendance By Date");
                // The \b before the day and the "(" after it keep day 1 from matching inside 11(
                // or 21(.
                Assert.Matches(": days with events .*\\b" + day.Day + "\\(", screen);
                screen = s.Do("select " + day.ToString("yyyy-MM-dd"));
                Assert.Contains("chosen " + day.ToString("yyyy-MM-dd"), screen);
                screen = s.Do("tap PHYSIOLOGY");
                Assert.StartsWith("== PHYSIOLOGY ==", screen);
                // Each student line joins the father's name and roll number from the student
                // record with the sheet's mark, so M002's L shows as "Attendance: L".
                Assert.Contains("RAHUL VERMA | Father Name: SURESH VERMA | Roll No: 1 | Attendance: P", screen);
                Assert.Contains("PRIYA SINGH | Father Name: AJAY SINGH | Roll No: 2 | Attendance: L", screen);
                screen = s.Do("type Search Student Name pri");
                Assert.Contains("PRIYA SINGH", screen);
                Assert.DoesNotContain("RAHUL VERMA", screen);
                s.ServerDown();
                // Going back reloads the calendar. With the server down the earlier event days
                // stay listed and an alert is added.
                screen = s.Do("back");
                Assert.Matches(": days with events .*\\b" + day.Day + "\\(", screen);
                Assert.Contains("-- alert: Error: Connection refused", screen);
            }
        }

        [Fact]
        public void LecturePlansAreDeletedAddedAndListed()
        {
            var day = DateTime.Today.AddDays(3);
            using (var s = new Session())
            {
                s.SignIn("teacher1");
                // The store starts with one plan, and "tap 2" answered with Yes must leave the
                // plan list empty.
                Assert.Contains("MBBS | ANATOMY | THORAX", s.Do("tap Topics"));
                var screen = s.Do("tap 2", "answer Yes");
                Assert.Empty(s.Medical.Plans);
                Assert.Contains("No Data Found", screen);
                screen = s.Do("tap Add", "select MBBS", "select ANATOMY");
                // A new plan's date starts as today until it is changed.
                Assert.Contains("date: " + DateTime.Today.ToString("yyyy-MM-dd"), screen);
                screen = s.Do("date 2 " + day.ToString("yyyy-MM-dd"), "type Search Topic Name limb");
                Assert.DoesNotContain("THORAX", screen);
                screen = s.Do("select UPPER LIMB");
                Assert.Contains("BONES OF THE UPPER LIMB", screen);
                Assert.Contains("BRACHIAL PLEXUS", screen);
                // With the network off, Save alerts and stores nothing. After Ok and network on,
                // the same Save succeeds.
                s.Do("back", "network off");
                Assert.Contains("-- alert: Error: Plan not saved.", s.Do("tap Save"));
                Assert.Empty(s.Medical.Plans);
                screen = s.Do("answer Ok", "network on", "tap Save");
                Assert.StartsWith("== Plan Confirmation ==", screen);
                var plan = s.Medical.Plans.Single();
                // All four ids are expected to be 1. The day is midnight three days ahead, so the
                // stored Ldate must carry no time of day.
                Assert.Equal((1, 1, 1, 1, day), (plan.Courseid.Value, plan.Subjectid.Value, plan.Topicid.Value, plan.Userid, plan.Ldate));
                // The topics list shows the plan's date as dd-MM-yy.
                Assert.Contains(day.ToString("dd-MM-yy") + " | MBBS | ANATOMY | UPPER LIMB", s.Do("tap Go to topics"));
                s.ServerDown();
                // With the server down, the delete fails and UPPER LIMB stays listed.
                Assert.Contains("UPPER LIMB", s.Do("tap 2", "answer Yes"));
            }
        }

        [Fact]
        public void NoSessionOrNoTopicAlertsAndGoesNowhere()
        {
            using (var s = new Session())
            {
                s.SignIn("teacher1");
                // No session was picked, so Submit alerts, and Ok leaves the person on the
                // generate screen.
                var screen = s.Do("tap Attendance", "tap Add New Attendance", "select MBBS", "select ANATOMY", "tap Submit");
                Assert.Contains("-- alert: Error: Session Must Be select", screen);
                Assert.StartsWith("== Generate Attendance ==", s.Do("answer Ok"));
                screen = s.Do("back", "back", "back", "tap Attendance By Student", "tap Go");
                Assert.Contains("-- alert: Error: Session Must Be select", screen);
                Assert.StartsWith("== Select Session ==", s.Do("answer Ok"));
                // No topic was chosen, so Save alerts. Single checks that the seeded plan is still
                // the only one.
                screen = s.Do("back", "back", "tap Topics", "tap Add", "select MBBS", "select ANATOMY", "tap Save");
                Assert.Contains("-- alert: Error: Topic must be select to save.", screen);
                Assert.StartsWith("== Add Topic ==", s.Do("answer Ok"));
                Assert.Single(s.Medical.Plans);
            }
        }
    }
}
