/*
 * Confirmation page whose only button uses a Shell relative route of four ".." segments, which
 * pops four pages off the navigation stack and returns to the page below them.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmPlan : ContentPage
    {
        public ConfirmPlan()
        {
            InitializeComponent();
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            Shell.Current.GoToAsync("../../../..");
        }
    }
}
