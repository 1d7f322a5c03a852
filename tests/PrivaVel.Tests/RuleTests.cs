/*
 * Checks the guards around starting, signing in, the dashboard and changing the password by
 * driving Session commands and reading the alert text on the returned screen. Several tests also
 * confirm what did not change: the stored loginid preference, the password on the server, or that
 * no busy marker remains after a failure.
 */
using System.Linq;
using Xamarin.Essentials;
using Xunit;

namespace PrivaVel.Tests
{
    // The rules and error paths that the start, sign-in, dashboard and password jobs rest on.
    public class RuleTests
    {
        [Fact]
        public void SignInRefusesAnEmptyFieldAndAWrongPassword()
        {
            using (var s = new Session())
            {
                // Only the login id is typed, so the empty-password check fires.
                s.Do("select MEDICAL", "type login id teacher1");
                Assert.Contains("Login id and password must be fill", s.Do("tap Login"));
                s.Do("answer Ok", "type password wrong");
                Assert.Contains("Your login id or password is incorrect", s.Do("tap Login"));
                // Preferences.Get returns the default -1 when nothing is stored, so a refused
                // sign-in must leave no loginid.
                Assert.Equal(-1, Preferences.Get("loginid", -1));
            }
        }

        [Fact]
        public void OfflineStartShowsTheConnectionIssueAndRetryOpensTheShell()
        {
            using (var s = new Session(online: false))
            {
                Assert.StartsWith("== Internet Connection Issue ==", s.Screen);
                s.Phone.Online = true;
                // After going online, Retry has to open the tab shell straight from the issue
                // screen.
                Assert.Contains("tabs: [Dashboard] About", s.Do("tap Retry"));
            }
        }

        [Fact]
        public void AStartWithTheServerDownStillOpensTheDashboard()
        {
            using (var s = new Session())
            {
                s.SignIn("teacher1");
                // Only the API stops; the restart still shows the dashboard and welcome name from
                // the stored sign-in, and Logout then meets the refused connection.
                s.ServerDown();
                Assert.StartsWith("== Dashboard ==\nflyout: WELCOME | DR. ANITA RAO", s.Do("restart"));
                Assert.Contains("No Data Found\n-- alert: Error: Connection refused", s.Do("menu Logout"));
            }
        }

        [Fact]
        public void ADifferentServerVersionPromptsAnUpdateOnce()
        {
            // A server version of "13" that differs from the app's own triggers the update prompt
            // at sign-in.
            using (var s = new Session(arrange: store => store.Version = "13"))
            {
                Assert.Contains("-- alert: Update Avaliable", s.SignIn("teacher1"));
                Assert.Contains("opened: https://play.google.com/store/apps/details?id=com.example.gnesapp_staff", s.Do("answer Update Now"));
                // After Update Now, coming back from another page prompts again; after Later, it
                // does not.
                s.Do("tap Attendance", "back");
                Assert.Contains("-- alert: Update Avaliable", s.Screen);
                s.Do("answer Later", "tap Attendance");
                Assert.DoesNotContain("-- alert", s.Do("back"));
            }
        }

        [Fact]
        public void TilesFollowTheUserType()
        {
            using (var s = new Session())
            {
                var screen = s.SignIn("driver1");
                Assert.Contains("] Attendance", screen);
                Assert.DoesNotContain("Topics", screen);
                Assert.DoesNotContain("Downloads", screen);
                s.Do("tap logout");
                screen = s.SignIn("hospital1");
                Assert.DoesNotContain("Topics", screen);
                // The hospital user's tile shows one pending staff leave and opens the Staff
                // Leaves screen.
                Assert.Contains("] 1 | Leave Approvals", screen);
                Assert.StartsWith("== Staff Leaves ==", s.Do("tap Leave Approvals"));
            }
        }

        [Fact]
        public void ChangePasswordRefusesEmptyMismatchedAndWeakPasswords()
        {
            using (var s = new Session())
            {
                s.SignIn("teacher1");
                s.Do("menu Change Password", "type New Password Secure@45");
                // The checks run in order: empty fields, mismatch and strength on the phone, then
                // the old password on the server.
                Assert.Contains("All fields must be filled.", s.Do("tap tick"));
                s.Do("answer ok", "type Current Password Pass@123", "type Confirm Password Secure@46");
                Assert.Contains("must be same", s.Do("tap tick"));
                s.Do("answer ok", "type New Password weak", "type Confirm Password weak");
                Assert.Contains("at least 6 characters", s.Do("tap tick"));
                s.Do("answer ok", "type Current Password Wrong@12", "type New Password Secure@45", "type Confirm Password Secure@45");
                Assert.Contains("Old password does not match", s.Do("tap tick"));
                s.ServerDown();
                // With the server down, the error must reach an alert and the busy marker must
                // clear; the stored password stays unchanged throughout.
                var screen = s.Do("answer ok", "tap tick");
                Assert.Contains("-- alert: Error: Connection refused", screen);
                Assert.DoesNotContain("(busy)", screen);
                Assert.Equal("Pass@123", s.Medical.Users.Single(u => u.LoginId == "teacher1").Password);
            }
        }
    }
}
