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
            if(string.IsNullOrEmpty(txtrem.Text))
            {
                txtrem.Focus();
                return;
            }
            Button btn = (Button)sender;
            LeaveViewModel x = new LeaveViewModel();
            x.id = _stuleave.Id;
            string v = "N";
            if (btn.Text == "Approve")
            {
                v = "Y";
            }
            if (btn.Text == "Reject")
            {
                v = "R";
            }
            if (btn.Text == "Forward to Principal")
            {
                v = "F";
            }
            x.Approve = v;
            x.Remarks = txtrem.Text;
            x.UpdateLeaveCommand.Execute(null);
            Dismiss("OK");
        }
    }
}
