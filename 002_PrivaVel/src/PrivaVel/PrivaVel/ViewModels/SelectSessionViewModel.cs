using CommunityToolkit.Mvvm.Input;
using Ixmenia.Shared;
using PrivaVel.Services;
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
        private void LoadSessions(object e)
        {
            IsBusy = true;

            var session = Task.Run(async () => {
                return await dataStore.GetSessions(0);
            }).Result;

            SessionList = new List<SessionList>(session);

            IsBusy = false;
        }
    }
}
