/*
 * Shows the user's leave records and balance, reloading both each time the page appears, opens
 * attached proof through the view model, and pushes the leave application page from the toolbar.
 */
using PrivaVel.Models;
using PrivaVel.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyLeaves : ContentPage
    {
        public MyLeaves()
        {

            InitializeComponent();
            // The parameter is cast with "as", so a non-Empleave parameter reaches OpenProof as
            // null.
            viewModel.OpenAttach = new Command((e) => { viewModel.OpenProof(e as Empleave); });
        }
        private void ToolbarItem_Clicked(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new ApplyLeave());
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Running this on each appearance also refreshes the list after returning from
            // ApplyLeave.
            viewModel.LoadMyLeavesCommand.Execute(null);
            viewModel.LoadBalanceLeaveCommand.Execute(null);
        }
    }
}
