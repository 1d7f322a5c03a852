/*
 * Sets up the app's Shell. It copies the user name from MyUtils, binds the shell to itself, and
 * registers the page routes for Shell navigation. One menu handler replaces the app's root with a
 * new navigation stack on StartLogin; the other pushes the password page and closes the flyout.
 */
using PrivaVel.Models;
using PrivaVel.Views;
using System;
using Xamarin.Forms;

namespace PrivaVel
{
    public partial class AppShell : Xamarin.Forms.Shell
    {
        public AppShell()
        {
            InitializeComponent();

            // This is read once, before the binding context is set; the property raises no change
            // notice, so later changes don't reach bound views.
            UserName = MyUtils.UserName;
            BindingContext = this;
            Routing.RegisterRoute("LoginPage", typeof(LoginPage));
            Routing.RegisterRoute("StartLogin", typeof(StartLogin));
            Routing.RegisterRoute("MainPage", typeof(MainPage));
            Routing.RegisterRoute("SelectCourse", typeof(SelectCourse));
            Routing.RegisterRoute("SelectSub", typeof(SelectSub));
            Routing.RegisterRoute("SelectSession", typeof(SelectSession));
            Routing.RegisterRoute("SelectDate", typeof(SelectDate));
            Routing.RegisterRoute("ConfirmPlan", typeof(ConfirmPlan));
        }
        public string UserName { get; set; }
        void OnMenuItemClicked(object sender, System.EventArgs e)
        {
            // Swapping MainPage drops the shell, its flyout and its navigation history.
            Application.Current.MainPage = new NavigationPage(new StartLogin());
        }

        private  void MenuItem_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync(new ChPassword());
            // The flyout closes after the push so the new page isn't hidden behind it.
            FlyoutIsPresented = false;
        }
    }
}
