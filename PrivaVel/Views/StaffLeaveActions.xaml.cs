/*
 * Shows a popup for acting on one staff leave record. The reviewer must type remarks, then press
 * an action button whose caption picks the decision code written onto the record before the update
 * command runs.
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
    public partial class StaffLeaveActions : Popup
    {
        /// <summary>
        /// Record supplied by the caller and handed to the view model when an action button is
        /// pressed.
        /// </summary>
        private Empleave _leave;
        public StaffLeaveActions(Empleave obj)
        {
            InitializeComponent();

            _leave = obj;
        }

        private void closebtn_Clicked(object sender, EventArgs e)
        {

            // Dismissing with null sets closing apart from an action, which dismisses with "OK".
            this.Dismiss(null);
        }

        private void Button_Clicked(object sender, EventArgs e)
        {

            // Remarks are required. An empty box moves focus to it and cancels the action, leaving
            // the record unchanged.
            if (string.IsNullOrEmpty(txtrem.Text))
            {
                txtrem.Focus();

                return;
            }

            Button btn = (Button)sender;
            var vm=new ApplyLeaveViewModel();
            vm.LeaveData = _leave;

            // The code defaults to "N" for any other caption. For example, "Reject" gives "R" and
            // "Forward to Principal" gives "F", matched on the exact caption text.
            var approvehos = "N";
            if (btn.Text == "Reject")
            {

                approvehos = "R";
            }

            if (btn.Text == "Forward to Principal")
             {

                approvehos = "F";
            }

            vm.LeaveData.Approvehos = approvehos;
            vm.LeaveData.Hosremarks = txtrem.Text;

            // The command runs with the decision and remarks already set on the record, and the
            // popup closes just after it starts.
            vm.UpdateHospitalLeavesCommand.Execute(null);

          

            this.Dismiss("OK");
        }
    }
}
