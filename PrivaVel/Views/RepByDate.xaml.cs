/*
 * Opens a daily report page: the button picks a report URL from the shared MyUtils state and
 * pushes an AppReports page showing that URL.
 */
using PrivaVel.Models;
using System;
using Xamarin.Forms.Xaml;

namespace PrivaVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RepByDate : Xamarin.Forms.ContentPage
    {
        public RepByDate()
        {
            InitializeComponent();
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            string url = "https://reports.example:8444/ords/portal/r/mobileapp/atnreport";
            if(MyUtils.HostalId>0)
                url = string.Format("https://reports.example:8444/ords/portal/r/mobileapp/atnhostal?P123_HID={0}", MyUtils.HostalId);
            // Checked after the hostal test, so a driver always gets the route report, even when
            // HostalId is set (for example, 5).
            if(MyUtils.UserType == "DRIVER")
                url = "https://reports.example:8444/ords/portal/r/mobileapp/atnroute";

            this.Navigation.PushAsync(new AppReports("Daily Report", url));
        }
    }
}
