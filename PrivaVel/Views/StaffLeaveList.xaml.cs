/*
 * Code-behind for a leave list page that binds the view model's open and attachment commands,
 * reloads leaves each time the page appears, and reloads again when the action popup returns a
 * result.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

using PrivaVel.ViewModels;
using Xamarin.CommunityToolkit.Extensions;
using PrivaVel.Models;

namespace PrivaVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StaffLeaveList : ContentPage
    {
        public StaffLeaveList()
        {
            InitializeComponent();
            viewModel.OpenAction = new Command((e) => { ExecuteOpenAction(e); });
            viewModel.OpenAttach = new Command((e) => { viewModel.OpenProof(e as Empleave); });
        }
        private async void ExecuteOpenAction(object e)
        {
            // A non-Empleave argument becomes null and is passed to the popup as is.
            Empleave _data = e as Empleave;
            var result = await Navigation.ShowPopupAsync(new StaffLeaveActions(_data));

            // A null popup result skips the reload.
            if (result != null)
            {
                viewModel.LoadHospitalLeavesCommand.Execute(this);
            }
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.LoadHospitalLeavesCommand.Execute(this);
        }
    }
}
