/*
 * Drives the app as teacher, warden and hospital users through Session commands, then checks both
 * the returned screen text and the records left in the medical college's store. Each test opens
 * its own Session in a using block, so every test gets a new server and phone folder, and both are
 * torn down afterwards. Dates come from Day as offsets from today, so the rules that compare leave
 * dates with the current date hold on any day the tests run.
 */
using System;
using System.IO;
using System.Linq;
using CollegeApi;
using Xunit;

namespace PrivaVel.Tests
{
    // Jobs 11 to 13 of ../shared/JOBS.md (student and staff leave approvals, applying for leave) and their rules.
    public class LeaveTests
    {
        /// <summary>
        /// Gives today plus the offset in yyyy-MM-dd, the form the date commands and the seeded
        /// Fdate/Tdate values use; Day(0) is today and negative offsets give past days.
        /// </summary>
        static string Day(int days) => DateTime.Today.AddDays(days).ToString("yyyy-MM-dd");

        [Fact]
        public void RejectingAStudentLeaveRecordsItAndMovesItToTheArchive()
        {
            using (var s = new Session())
            {
                s.SignIn("teacher1");
                var screen = s.Do("tap Leave Approvals");
                // Counts the screen lines that hold the pending status cell, so exactly three
                // student leaves must be pending before any action.
                Assert.Equal(3, screen.Split('\n').Count(l => l.Contains("| Pending for Approval |")));
                // Attendance must open for the first pending row, and back must restore the list
                // so that Update then acts on that same row.
                Assert.StartsWith("== RAHUL VERMA ==", s.Do("tap Attendance"));
                s.Do("back");
                Assert.Contains("Leave Actions", s.Do("tap Update"));
                // Remarks are typed before Reject; LeaveActionsWithoutRemarksSendNothing shows
                // that without them nothing is sent.
                screen = s.Do("type Enter Remarks* NOT ENOUGH ATTENDANCE", "tap Reject");
                var leave = s.Medical.StudentLeaves.Single(l => l.Id == 1);
                // A rejection is stored as Isapprove "R", against the pending "N" that the last
                // test checks.
                Assert.Equal("R", leave.Isapprove);
                Assert.Equal("NOT ENOUGH ATTENDANCE", leave.Adminremarks);
                // The screen after Reject is the reloaded pending list: the rejected row is gone
                // and another student's row remains.
                Assert.DoesNotContain("RAHUL VERMA", screen);
                Assert.Contains("PRIYA SINGH", screen);
                screen = s.Do("tap Archive Leaves");
                // The archive lists decided leaves with status words, both the one just rejected
                // and one already approved in the default data.
                Assert.Contains("FEVER | Rejected", screen);
                Assert.Contains("DENTIST | Approved", screen);
            }
        }

        [Fact]
        public void TheWardenFindsAndAcceptsSelectedHostelLeaves()
        {
            using (var s = new Session())
            {
                s.SignIn("warden1");
                Assert.Contains("Records Found: 2", s.Do("tap Leave Approvals"));
                // The lowercase search term still matches the uppercase name on screen, and the
                // other student is filtered out.
                var screen = s.Do("type Search Student name aman");
                Assert.Contains("AMAN GUPTA", screen);
                Assert.DoesNotContain("RAHUL VERMA", screen);
                // Only the selected row is accepted: that record's Hostalok becomes "A", while the
                // unselected record keeps a null Hostalok.
                Assert.Contains("toast: Leaves Approved.", s.Do("select AMAN GUPTA", "tap Accept Selected"));
                Assert.Equal("A", s.Medical.StudentLeaves.Single(l => l.Id == 3).Hostalok);
                Assert.Null(s.Medical.StudentLeaves.Single(l => l.Id == 1).Hostalok);
            }
        }

        [Fact]
        public void ForwardingAStaffLeaveWithHospitalDutyRecordsItAndReloads()
        {
            using (var s = new Session())
            {
                s.SignIn("hospital1");
                Assert.Contains("UNIVERSITY EXAMINATION DUTY", s.Do("tap Leave Approvals"));
                Assert.Contains("Leave Actions", s.Do("tap Update"));
                // Forwarding stores Approvehos "F" with the remarks in Hosremarks, and the
                // reloaded list is empty because this was the hospital user's only pending leave.
                var screen = s.Do("type Enter Remarks* WARD COVERED", "tap Forward to Principal");
                var leave = s.Medical.Leaves.Single(l => l.Id == 2);
                Assert.Equal("F", leave.Approvehos);
                Assert.Equal("WARD COVERED", leave.Hosremarks);
                Assert.Contains("No Data Found", screen);
            }
        }

        [Fact]
        public void ApplyingForLeaveStoresItWithTheAlternateTeacher()
        {
            using (var s = new Session())
            {
                s.SignIn("teacher1");
                var screen = s.Do("tap Apply Leave");
                // Before anything is entered, the apply screen must show the Casual balance row
                // and an existing On Duty application.
                Assert.Contains("Casual | 12 | 0 | 12", screen);
                Assert.Contains("On Duty | From:", screen);
                // date 3 and date 4 fill the from and to pickers; check 5 is the only checkbox
                // ticked, and the saved record carries Inhospital1 "Y".
                s.Do("tap Apply", "pick Select Leave Casual", "date 3 " + Day(30), "date 4 " + Day(31), "check 5", "type editor VISITING PARENTS");
                Assert.Contains("- [1] DR. VIKRAM MEHTA", s.Do("tap Select Alternate Teacher"));
                Assert.Contains("Successfully Submitted", s.Do("select DR. VIKRAM MEHTA", "tap tick"));
                var leave = s.Medical.Leaves.Single(l => l.Remarks == "VISITING PARENTS");
                // The tuple compares four fields in one assertion: the applicant 101, the chosen
                // alternate 102, the leave type and the checkbox flag.
                Assert.Equal((101, 102, "Casual", "Y"), (leave.Empno, leave.Altteacher.Value, leave.Leavetype, leave.Inhospital1));
                // The stored dates are parsed back, so the test only needs them to name the picked
                // days, whatever string form the store keeps.
                Assert.Equal(DateTime.Today.AddDays(30), DateTime.Parse(leave.Fdate));
                Assert.Equal(DateTime.Today.AddDays(31), DateTime.Parse(leave.Tdate));
                Assert.StartsWith("== Dashboard ==", s.Do("tap Go to dashboard"));
                screen = s.Do("tap Apply Leave");
                // The list shows the new leave's from date in dd-MM-yyyy, not in the yyyy-MM-dd
                // form used for entry.
                Assert.Contains("Casual | From: " + DateTime.Today.AddDays(30).ToString("dd-MM-yyyy"), screen);
            }
        }

        [Fact]
        public void AMedicalLeaveTakesItsProofFromTheGalleryAsTheCameraIsAbsent()
        {
            using (var s = new Session())
            {
                s.SignIn("teacher1");
                s.Do("tap Apply Leave", "tap Apply", "pick Select Leave Medical", "tap camera");
                // The phone has no camera, so choosing the camera only raises an alert.
                Assert.Contains("alert: No Camera", s.Do("answer Choose from camera"));
                var unreadable = Path.Combine(s.Phone.Folder, "Pictures", "a.jpg");
                // A text file with a jpg name in the phone's Pictures folder makes the gallery
                // pick fail when it is read as a picture.
                File.WriteAllText(unreadable, "not a picture");
                Assert.Contains("alert: Error: Error occured.try again.", s.Do("answer OK", "tap camera", "answer Choose from gallery"));
                // Opening with FileShare.None throws if the app still holds the file, so this
                // proves the failed read released it before it is deleted.
                File.Open(unreadable, FileMode.Open, FileAccess.ReadWrite, FileShare.None).Dispose();
                File.Delete(unreadable);
                s.Do("answer OK", "tap camera", "answer Choose from gallery", "date 4 " + Day(30), "type editor FRACTURE");
                s.Do("tap Select Alternate Teacher", "select DR. VIKRAM MEHTA", "tap tick", "tap Go to dashboard", "tap Apply Leave");
                // With the bad file gone, the gallery pick succeeds and the saved leave carries a
                // non-empty Proofdoc.
                Assert.True(s.Medical.Leaves.Single(l => l.Remarks == "FRACTURE").Proofdoc.Length > 0);
                Assert.Contains("opened: file://", s.Do("tap icon_feed"));
            }
        }

        [Fact]
        public void ApplyLeaveAlertsEachRuleAndShowsTheServersRefusal()
        {
            // A pending On Duty leave for employee 101 on Day(20) gives the overlap that the
            // server refuses further down.
            using (var s = new Session(arrange: store => store.Colleges["medical"].Leaves.Add(new Empleave
            {
                Id = 9, Empno = 101, Fdate = Day(20), Tdate = Day(20), Remarks = "SEMINAR", Isapprove = "N", Leavetype = "On Duty"
            })))
            {
                s.SignIn("teacher1");
                s.Do("tap Apply Leave", "tap Apply", "pick Select Leave Casual");
                // The alternate-teacher check fires first, before any date has been entered.
                Assert.Contains("alert: Info: Alternate Teacher must be select.", s.Do("tap tick"));
                // The from date Day(4) is later than the to date Day(2), which is the invalid
                // range the next tick reports.
                s.Do("answer Ok", "date 3 " + Day(30), "tap Select Alternate Teacher", "select DR. VIKRAM MEHTA", "date 3 " + Day(4), "date 4 " + Day(2));
                Assert.Contains("alert: Info: Invalid date range.", s.Do("tap tick"));
                // Short Leave uses picker 5 for the day and time 3 for the start; midnight today
                // has already passed.
                s.Do("answer Ok", "pick Select Leave Short Leave", "date 5 " + Day(0), "time 3 00:00");
                Assert.Contains("alert: Info: From Time must be a upcomming time.", s.Do("tap tick"));
                s.Do("answer Ok", "pick Select Leave Casual");
                // Back on Casual, no reason has been typed yet, so the reason check is next.
                Assert.Contains("alert: Info: Reason must be specify", s.Do("tap tick"));
                s.Do("answer Ok", "date 3 " + Day(20), "type editor CONFERENCE");
                // The from date Day(20) now meets the seeded leave, and the refusal comes back as
                // an Error alert, not an Info one.
                Assert.Contains("alert: Error: A leave is already applied for these dates.", s.Do("tap tick"));
                s.Do("answer Ok", "date 3 " + Day(40), "network off");
                Assert.Contains("alert: Error: Leave not submitted.", s.Do("tap tick"));
                // No refused attempt may add a leave, so the store still holds the three records
                // it had after arrangement.
                Assert.Equal(3, s.Medical.Leaves.Count);
            }
        }

        [Fact]
        public void LeaveActionsWithoutRemarksSendNothing()
        {
            using (var s = new Session())
            {
                s.SignIn("teacher1");
                var screen = s.Do("tap Leave Approvals", "tap Update", "tap Reject");
                // Reject without remarks focuses the remarks field and keeps the popup open, and
                // the record stays at "N".
                Assert.Contains("Enter Remarks*:  (focused)", screen);
                Assert.Contains("-- popup --", screen);
                Assert.Equal("N", s.Medical.StudentLeaves.Single(l => l.Id == 1).Isapprove);
            }
        }
    }
}
