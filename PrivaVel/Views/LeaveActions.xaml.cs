/*
 * A popup for acting on one leave request: the constructor keeps the request, and the button
 * handler maps the clicked caption to a status code and passes it with the remarks to a
 * LeaveViewModel update command before closing.
 */
using PrivaVel.Models;
using PrivaVel.ViewModels;
using System;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeaveActions : Popup
    {
        Stuleave _stuleave;
        public LeaveActions(Stuleave obj)
        {
            InitializeComponent();
            this._stuleave = obj;
        }      
        private void closebtn_Clicked(object sender, EventArgs e)
        {
            Dismiss(null);
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            // Remarks are required; empty input puts focus back on the box and leaves the popup
            // open.
            if(string.IsNullOrEmpty(txtrem.Text))
            {
                txtrem.Focus();
                return;
            }
            Button btn = (Button)sender;
            LeaveViewModel viewModel = new LeaveViewModel();
            viewModel.id = _stuleave.Id;
            // Any caption other than the three checked below keeps "N".
            string approve = "N";
            if (btn.Text == "Approve")
            {
                approve = "Y";
            }
            if (btn.Text == "Reject")
            {
                approve = "R";
            }
            if (btn.Text == "Forward to Principal")
            {
                approve = "F";
            }
            viewModel.Approve = approve;
            viewModel.Remarks = txtrem.Text;
            viewModel.UpdateLeaveCommand.Execute(null);
            // The caller gets "OK" after an update was requested, unlike the null result from the
            // close button.
            Dismiss("OK");
        }
    }
}
