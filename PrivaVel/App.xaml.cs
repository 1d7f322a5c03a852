/*
 * Picks the first page at launch: without internet access it shows Nointernet and stops; otherwise
 * it reads a saved login id and opens either the login flow or the AppShell.
 */
using System;
using System.Net.Http;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PrivaVel.Services;
using PrivaVel.Views;
using Syncfusion.Licensing;

namespace PrivaVel {
    public partial class App : Application {
        public App() {
            InitializeComponent();

            DependencyService.Register<MockDataStore>();
     
            // Only full internet access counts as online, so limited or local-only access also
            // shows Nointernet.
            if (Connectivity.NetworkAccess != NetworkAccess.Internet) {

                MainPage = new Nointernet();
                // Returning here skips the license registration and the login check.
                return;

                
            }
            else
            {

                DependencyService.Register<MockDataStore>();

                SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");

                int i = -1;
                try
                {
                    // -1 means no login has been saved.
                    i = Preferences.Get("loginid", -1);
                }
                catch (Exception ex)
                {
                    // If reading the preference throws, all stored preferences are wiped and the
                    // user is treated as logged out.
                    Preferences.Clear();
                    i = -1;
                }
                if (i == -1)
                {

                    // The NavigationPage wrapper lets the login pages push further pages.
                    MainPage = new NavigationPage(new StartLogin());
                }
                else
                {
                    MainPage = new AppShell();
                }

            }

            

        }

        protected override void OnStart()
        {
        }

        protected override void OnSleep()
        {
        }

        protected override void OnResume()
        {
        }
    }
}
