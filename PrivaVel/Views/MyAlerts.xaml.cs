/*
 * Alerts page. Each time it appears, it first awaits the view model's alert load and then the data
 * store's UpdateAlerts. An exception from either is written to the console and shown in a dialog,
 * so it does not escape the async void handler.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyAlerts : ContentPage
    {
        public MyAlerts()
        {
            InitializeComponent();
        }

        protected override async void OnAppearing()
        {
            base.OnAppearing();
            try
            {
                await viewModel.LoadAlertsCommand.ExecuteAsync(null);
                await viewModel.dataStore.UpdateAlerts();
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                await DisplayAlert("Error", ex.Message, "Ok");
            }
        }
    }
}
