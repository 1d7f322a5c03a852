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
        private Empleave _stuleave;
        public StaffLeaveActions(Empleave obj)
        {
            InitializeComponent();

            _stuleave = obj;
        }

        private void closebtn_Clicked(object sender, EventArgs e)
        {

            this.Dismiss(null);
        }

        private void Button_Clicked(object sender, EventArgs e)
        {

            if (string.IsNullOrEmpty(txtrem.Text))
            {
                txtrem.Focus();

                return;
            }

            Button btn = (Button)sender;
            var vm=new ApplyLeaveViewModel();
            vm.LeaveData = _stuleave;

            var leavetype = "N";
            if (btn.Text == "Reject")
            {

                leavetype = "R";
            }

            if (btn.Text == "Forward to Principal")
             {

                leavetype = "F";
            }

            vm.LeaveData.Approvehos = leavetype;
            vm.LeaveData.Hosremarks = txtrem.Text;

            vm.UpdateHospitalLeavesCommand.Execute(null);

          

            this.Dismiss("OK");
        }
    }
}
