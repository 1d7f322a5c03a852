/*
 * A confirmation page whose button handler takes the Shell back out three navigation levels.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PrivaVel.Services;
using Xamarin.CommunityToolkit.Extensions;

namespace PrivaVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ConfirmLeave : ContentPage
    {
        public ConfirmLeave()
        {
            InitializeComponent();
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            // Each ".." segment pops one page from the Shell navigation stack, so this route
            // returns three pages back.
            Shell.Current.GoToAsync("../../..");
        }
    }
}
