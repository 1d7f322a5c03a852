/*
 * Holds the login fields and loads the campus list for the login screen. LoadCampus runs
 * ExecuteLoadCampus, which blocks on GetMyCampus and fills MyCampus. On failure it shows the
 * innermost exception message in an alert.
 */
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Ixmenia.Shared;
using PrivaVel.Models;
using PrivaVel.Services;
using Xamarin.Forms;

namespace PrivaVel.ViewModels
{
    public class LoginViewModel : BaseViewModel
    {

        public ObservableCollection<Macompanies> MyCampus { get; set; }
        

        public Command LoadCampus { get; set; }
       
        
        /// <summary>
        /// These setters store the value and notify on every assignment, even when the value is
        /// unchanged, unlike SetProperty.
        /// </summary>
        string loginId;
        public string LoginId
        {
            get { return loginId; }
            set
            {
                loginId = value;
                OnPropertyChanged("LoginId");
            }
        }

        string loginPassword;

        public string LoginPassword
        {
            get { return loginPassword; }
            set
            {
                loginPassword = value;
                OnPropertyChanged("LoginPassword");
            }
        }

        public LoginViewModel()
        {
            // The base constructor already created and configured a store. This line replaces it
            // with a new MockDataStore, and no SetService call is made on the new store here.
            dataStore = new MockDataStore();
            LoadCampus = new Command(() => ExecuteLoadCampus());
        }

        void ExecuteLoadCampus()
        {
            IsBusy = true;
            try
            {
                var campus = Task.Run(async () =>
                {
                    return await dataStore.GetMyCampus();
                }).Result;

                MyCampus = new ObservableCollection<Macompanies>(campus);
                
            }
            catch (Exception ex)
            {
                // Exceptions from .Result arrive wrapped in an AggregateException, so
                // GetBaseException reaches the inner cause for the message.
                Application.Current.MainPage.DisplayAlert("Error", ex.GetBaseException().Message, "Ok");
            }
            finally
            {
                IsBusy = false;
            }

        }


    }
}
