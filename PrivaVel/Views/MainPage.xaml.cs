/*
 * Sets up the main dashboard page and adjusts it for the user's type, network state and app
 * version. The constructor hides or shows b2, b2h, b4 and b6 according to the view model's
 * UserType. Each time the page appears, it either sends the user to the Nointernet page or may
 * offer an update and then reloads the dashboard through the view model. A toolbar item logs out,
 * and a button opens ApproveLecture.
 */
using System;
using System.Linq;
using PrivaVel.Models;
using PrivaVel.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MainPage : ContentPage
    {
        /// <summary>
        /// Stays 0 until the user answers "Later" to the update prompt, which sets it to 1 and
        /// stops the prompt for the rest of this page instance's life.
        /// </summary>
        int isupdate;
      
        public MainPage()
        {
            InitializeComponent();
          
           
            this.viewModel.Navigation = this.Navigation;
            if (this.viewModel.UserType != "TEACHER")
            {
                this.b6.IsVisible = false;
                this.b4.IsVisible = false;
                this.b2h.IsVisible = false;

            }

            if (this.viewModel.UserType == "TEACHER")
            {
                this.b2h.IsVisible = false;

            }
            // This block must come after the non-TEACHER block, because that block hides b2h. For
            // a HOSPITAL user, b6, b4 and b2 end up hidden and b2h visible.
            if (this.viewModel.UserType == "HOSPITAL")
            {
                this.b2.IsVisible = false;
                this.b2h.IsVisible = true;

            }
            

        }
       
      
       

        /// <summary>
        /// The method is async void, so any exception it does not catch cannot reach a caller.
        /// Every await therefore sits inside the try.
        /// </summary>
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {

                if (Connectivity.NetworkAccess != NetworkAccess.Internet)
                {
                    // When offline, the dashboard is not loaded.
                    await  Navigation.PushAsync(new Nointernet());
                }
                else
                {


                    if (MyUtils.AppVersion != VersionTracking.CurrentBuild && isupdate == 0)
                    {
                        // Choosing "Update Now" does not stop the method, so the dashboard still
                        // loads after the link is opened.
                        if (await this.DisplayAlert("Update Avaliable", "IXMENIA recommends that you update to the latest version.", "Update Now", "Later"))
                        {
                            await Launcher.OpenAsync(new Uri("https://play.google.com/store/apps/details?id=com.example.gnesapp_staff"));
                        }
                        else
                        {
                            isupdate = 1;
                        }
                    }
                    this.viewModel.LoadDashCommand.Execute(null);


                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", ex.Message, "Ok");
            }

          

        }



        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // Clears every stored preference, not only the login data.
            Preferences.Clear();

            // Replaces the root page, so the back stack under this page is dropped.
            Application.Current.MainPage = new NavigationPage(new StartLogin());
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            // ToList passes a copy of the current LeaveAlerts rather than the live collection. The
            // push is not awaited.
            this.Navigation.PushAsync(new ApproveLecture(this.viewModel.LeaveAlerts.ToList()));
        }
    }
}
