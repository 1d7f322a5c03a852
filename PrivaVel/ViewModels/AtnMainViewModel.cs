/*
 * Loads attendance chart data for the current user. The constructor picks an attendance type from
 * MyUtils.UserType, and the LoadChart command fetches the chart for that type and refills Chart in
 * place.
 */
using Ixmenia.Shared;
using PrivaVel.Models;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PrivaVel.ViewModels
{
    class AtnMainViewModel : BaseViewModel
    {
        ObservableCollection<AtnChart> chart;

        public ObservableCollection<AtnChart> Chart { get { return chart; } set { SetProperty(ref chart, value); } }
        public Command LoadChart { get; set; }

        public string Atype { get; set; }



        Command openPage;
        public Command OpenPage { get { return openPage; } set { SetProperty(ref openPage, value); } }

        public AtnMainViewModel()
        {
            Chart = new ObservableCollection<AtnChart>();
            LoadChart = new Command(async () => await ExecuteLoadChart());
            // Atype is read once here, and ExecuteLoadChart uses that stored value rather than the
            // current user type.
            Atype = GetAtype();
        }
        public string GetAtype()
        {
            // Any other user type gives an empty string, which is still passed to GenChart.
            if (MyUtils.UserType == "TEACHER")
                return "Regular";
            else if (MyUtils.UserType == "HOSTAL")
                return "Hostal";
            else if (MyUtils.UserType == "DRIVER")
                return "Route";
            else
                return "";
        }
        async Task ExecuteLoadChart()
        {
            IsBusy = true;

            var items = await dataStore.GenChart(Atype);
            // Clearing and adding keeps the same collection instance, so bound views update
            // through its change events.
            Chart.Clear();

            foreach (var item in items)
            {
                Chart.Add(item);
            }
            OnPropertyChanged("AtnChart");
            IsBusy = false;
        }
    }
}
