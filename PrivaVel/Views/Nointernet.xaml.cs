/*
 * Page with a button that replaces the application's root page with a new AppShell, discarding the
 * current page and its navigation stack.
 */
using PrivaVel.Models;
using System;
using Xamarin.Forms.Xaml;

namespace PrivaVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Nointernet : Xamarin.Forms.ContentPage
    {
        public Nointernet()
        {
            InitializeComponent();
        }

        private void Button_Clicked(object sender, EventArgs e)
        {
            Xamarin.Forms.Application.Current.MainPage = new AppShell();
        }
    }
}
