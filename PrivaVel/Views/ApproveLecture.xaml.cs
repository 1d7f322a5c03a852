/*
 * Lists leave records and, when a record's approve command fires, asks for confirmation, sends its
 * id and a Y/N hospital flag to the data store, then leaves the page.
 */
using System;
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PrivaVel.Models;
using PrivaVel.ViewModels;
using System.Collections.ObjectModel;

namespace PrivaVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ApproveLecture : ContentPage
    {

        public ApproveLecture()
        {
            InitializeComponent();
        }

        public ApproveLecture(List<Empleave> _empleave)
        {
            InitializeComponent();
            // The command hands its parameter to ExecuteAction, which acts only when that
            // parameter is an Empleave.
            viewModel.ApproveAction = new Command((e) => ExecuteAction(e));
            viewModel.LeaveAlerts = new ObservableCollection<Empleave>(_empleave);
            dlist.ItemsSource = viewModel.LeaveAlerts;
        }

        async void ExecuteAction(object e) 
        {

            bool answer = await DisplayAlert("Confirm", "Do you want to confirm this lecture?", "Yes", "No");
            if (e is Empleave leave) 
            {
                if (answer) 
                {
                    viewModel.IsBusy = true;
                    // Both null and false map to "N"; only true gives "Y".
                    String inhos = leave.InHospital == true ? "Y" : "N";
                    await viewModel.dataStore.UpdateConfirmLeave(leave.Id, inhos);
                    viewModel.IsBusy = false;
                    // The page closes only after a confirmed update; answering No keeps it open.
                    await this.Navigation.PopAsync();
                }
            }
        }
    }
}
