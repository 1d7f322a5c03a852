/*
 * Code-behind for a contact page whose event handlers pass details to the device: two open the
 * phone dialer, one opens a website, one opens a map location and one opens an email link.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class About : ContentPage
    {
        public About()
        {
            // Builds the page from its XAML layout, so this call must come before any control on
            // the page is used.
            InitializeComponent();


        }

        private void TapGestureRecognizer_phone1(object sender, EventArgs e)
        {
            PhoneDialer.Open("+00-0000000001");
        }

        private void TapGestureRecognizer_phone2(object sender, EventArgs e)
        {
            PhoneDialer.Open("+00-0000000002");
        }

        private void TapGestureRecognizer_web(object sender, EventArgs e)
        {
            // The returned task is not awaited, so the handler returns before the browser opens.
            Browser.OpenAsync("http://school.example/");
        }

        private void TapGestureRecognizer_address(object sender, EventArgs e)
        {
            // Launcher hands the link to the system's handler for it rather than to the in-app
            // browser.
            Launcher.OpenAsync("https://www.google.com/maps?ll=12.345678,65.432100&z=16&t=m&hl=en-US&gl=IN");
        }

        private void TapGestureRecognizer_email(object sender, EventArgs e)
        {
             Browser.OpenAsync(new Uri("mailto:office@school.example"));
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // Dials the same number as TapGestureRecognizer_phone1.
            PhoneDialer.Open("+00-0000000001");
        }
    }
}
