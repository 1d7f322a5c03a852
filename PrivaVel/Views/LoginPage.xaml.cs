/*
 * Login screen that takes the login id and password bound through a LoginViewModel and picks a
 * college code from the page title. When an entry is completed, it signs in through the view
 * model's dataStore. On success it saves the returned user's details and the college in
 * Preferences, then replaces the app's main page with AppShell.
 */
using System;
using Xamarin.Essentials;
using PrivaVel.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LoginPage : ContentPage
    {
        LoginViewModel viewModel;

        public LoginPage()
        {
            InitializeComponent();
            viewModel = new LoginViewModel();
            this.BindingContext = viewModel;
        }

        public LoginPage(Ixmenia.Shared.Macompanies macompanies)
        {
            InitializeComponent();
            viewModel = new LoginViewModel();
            this.BindingContext = viewModel;
            // The title set here is what Entry_Completed searches to choose the college.
            this.Title =  macompanies.Coname;

        }

        async void Entry_Completed(object sender, EventArgs e)
        {
            if(string.IsNullOrEmpty(viewModel.LoginId) || string.IsNullOrEmpty(viewModel.LoginPassword))
            {
                await DisplayAlert("Error", "Login id and password must be fill", "Ok");
                return;
            }
            // Defaults to MEDICAL when no keyword matches; the checks run in order, so a title
            // containing both NURSING and EDUCATION yields BED.
            string college = "MEDICAL";

            if (this.Title.Contains("MEDICAL"))
            {
                college = "MEDICAL";
            }
            if (this.Title.Contains("NURSING"))
            {
                college = "NURSING";
            }
            if (this.Title.Contains("EDUCATION"))
            {
                college = "BED";
            }


            viewModel.IsBusy = true;
            viewModel.dataStore.SetService(college);

            Ixmenia.Shared.LoginInfo userMember = await viewModel.dataStore.Login(new Ixmenia.Shared.LoginInfo { LoginId = viewModel.LoginId, Password = viewModel.LoginPassword });
            // An Id of -1 marks a rejected login.
            if (userMember.Id ==-1)
            {
                viewModel.IsBusy = false;
                await DisplayAlert("Error", "Your login id or password is incorrect. Please check and try again.", "Ok");
                return;
            }
            viewModel.IsBusy = false;

            Preferences.Set("loginid", userMember.Id);
            Preferences.Set("userid", userMember.LoginId);
            Preferences.Set("empcode", userMember.EmpCode.Value);
            Preferences.Set("loginname", userMember.LoginName.Trim());
            Preferences.Set("usertype", userMember.LoginType.Trim());
            Preferences.Set("hostalid", userMember.Hostalid.Value);

            Preferences.Set("college", college);
            // Replacing MainPage makes AppShell the new root.
            Application.Current.MainPage = new AppShell();

        }
    }
}
