/*
 * A password-change page: pressing the button validates the typed passwords, sends a change
 * request through a MockDataStore set to MyUtils.College, and on success calls MyUtils.Reset and
 * returns to the navigation root. The constructor with a bool hides the old-password section, so
 * no old password is required; the bool's value itself is never read. IsBusy is raised only around
 * the store call.
 */
using PrivaVel.Models;
using PrivaVel.Services;
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChPassword : ContentPage
    {
        MockDataStore db;
        public ChPassword()
        {
            InitializeComponent();

            // Bindings in the XAML resolve against the page's own properties, such as IsBusy.
            BindingContext = this;
            IsBusy = false;

            db = new MockDataStore();
            db.SetService(MyUtils.College);
        }
        public ChPassword(bool isforce)
        {
            InitializeComponent();

            BindingContext = this;
            IsBusy = false;

            db = new MockDataStore();
            db.SetService(MyUtils.College);

            // With opass hidden, the empty-field check in Button_Clicked is skipped and
            // oldpass.Text is sent as it stands.
            opass.IsVisible = false;
        }

        async void Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                if (opass.IsVisible)
                {
                    if (string.IsNullOrEmpty(oldpass.Text) ||
                        string.IsNullOrEmpty(newpass.Text) ||
                        string.IsNullOrEmpty(cpass.Text))
                    {
                        await DisplayAlert("Info", "All fields must be filled.", "ok");
                        return;
                    }
                }
                if (newpass.Text != cpass.Text)
                {
                    await DisplayAlert("Info", "New password and confirm password must be same.", "ok");
                    return;
                }
                // Requires 6 to 15 non-whitespace characters with a digit, an uppercase letter and
                // one of $@!#^*, and rejects any i, I, o or O; for example "Tab12$" passes but
                // "Toy12$" fails on the o.
                Regex rg = new Regex(@"^(?=.*[A-z])(?=.*[A-Z])(?=.*[0-9])(?=.*[$@!#^*])(?!.*[iIoO])\S{6,15}$");

                if (!rg.Match(newpass.Text).Success)
                {
                    await DisplayAlert("Info", "A password shall consist of at least 6 characters including one numeric, one alphabet,one uppercase and one special character.", "Ok");
                    return;

                }


                IsBusy = true;
                var passwordChange = new Ixmenia.Shared.ChangePassword()
                {
                    Id = MyUtils.LoginId.ToString(),
                    OldPassword = oldpass.Text,
                    NewPassword = newpass.Text
                };
                
                var r = await db.ChangePassword(passwordChange);
                await Task.Delay(200);
                IsBusy = false;
                // Any reply other than exactly "OK" counts as failure, and the message shown
                // depends on whether the old password was asked for.
                if (r != "OK")
                {
                    await DisplayAlert("Info", opass.IsVisible ? "Old password does not match. Please check and enter again." : "Password could not be changed. Please try again.", "ok");
                    return;
                }
                await DisplayAlert("Info", "Password changed successfully. Login with new password.", "ok");
                MyUtils.Reset();
                await Navigation.PopToRootAsync();
            }
            catch (Exception ex)
            {
                // Clears the busy flag here too, so a thrown call does not leave the page marked
                // busy.
                IsBusy = false;
                await DisplayAlert("Error", ex.Message, "ok");
            }

        }
    }
}
