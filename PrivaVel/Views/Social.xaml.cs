/*
 * Opens one of four fixed social-media pages from this view, one page per tap handler. Each
 * handler hands a constant address to the browser the system prefers, and the view keeps no state
 * between taps.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Social : ContentView
    {
        public Social()
        {
            InitializeComponent();
        }

        private void TapGestureRecognizer_Tapped(object sender, EventArgs e)
        {
            // SystemPreferred lets the platform choose an in-app browser view where it can, rather
            // than switching to a separate browser app.
            Browser.OpenAsync(new Uri("https://www.facebook.com/exampleschool"), BrowserLaunchMode.SystemPreferred);
        }

        private void TapGestureRecognizer_Tapped_1(object sender, EventArgs e)
        {
            Browser.OpenAsync(new Uri("https://twitter.com/exampleschool"), BrowserLaunchMode.SystemPreferred);

        }

        private void TapGestureRecognizer_Tapped_2(object sender, EventArgs e)
        {
            Browser.OpenAsync(new Uri("https://www.youtube.com/channel/EXAMPLE_CHANNEL_ID?view_as=subscriber"), BrowserLaunchMode.SystemPreferred);

        }

        private void TapGestureRecognizer_Tapped_3(object sender, EventArgs e)
        {
            // Opens the site's home page rather than one profile, unlike the other three handlers.
            Browser.OpenAsync(new Uri("https://www.instagram.com/"), BrowserLaunchMode.SystemPreferred);

        }
    }
}
