/*
 * Lists campus entries when the page appears and pushes a login page for whichever entry the user
 * selects. One view model lives for the page's lifetime, and each appearance reruns its load
 * command and rebinds the list.
 */
using PrivaVel.ViewModels;
using Ixmenia.Shared;
using Xamarin.Essentials;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartLogin : ContentPage
    {
        LoginViewModel viewModel;
        public StartLogin()
        {
            InitializeComponent();
            viewModel = new LoginViewModel();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.LoadCampus.Execute(null);

            dlist.ItemsSource = viewModel.MyCampus;
        }
        private async void dlist_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

            // A cleared selection arrives with an empty list, so nothing is pushed.
            if (e.CurrentSelection.Count > 0)
            {
                Macompanies m = e.CurrentSelection[0] as Macompanies;
                await Navigation.PushAsync(new LoginPage(m));
            }
        }
    }
}
