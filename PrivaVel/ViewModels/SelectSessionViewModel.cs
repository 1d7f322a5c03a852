/*
 * Loads sessions by calling GetSessions with 0, keeping IsBusy set during the call.
 */
using CommunityToolkit.Mvvm.Input;
using Ixmenia.Shared;
using PrivaVel.Services;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace PrivaVel.ViewModels
{
    public partial class SelectSessionViewModel : BaseViewModel
    {
        public List<SessionList> SessionList { get; set; }

        public SelectSessionViewModel()
        {
            SessionList = new List<SessionList>();
        }

        [RelayCommand]
        private async Task LoadSessions(object e)
        {
            IsBusy = true;
            try
            {
                var session = await dataStore.GetSessions(0);

                // The list is replaced with a new copy of the results; on failure the error is
                // only written to the console and the previous list stays.
                SessionList = new List<SessionList>(session);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
