/*
 * Loads attendance data from the inherited data store into bindable collections for a calendar, a
 * summary list and a chart. LoadDates and LoadAtnBystu both rebuild the shared Atn event
 * collection keyed by date, so whichever runs last decides what the calendar shows. LoadAtnSmry
 * reads StuRegno, Month and Year, and LoadChart reads StuRegno, Atype and Mdate, so those
 * properties must be set before the commands run. Every loader sets IsBusy while it runs, clears
 * its target collection before refilling it, and shows an error alert when it fails.
 */
using CommunityToolkit.Mvvm.Input; 
using Ixmenia.Shared;
using PrivaVel.Models;
using PrivaVel.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Plugin.Calendar.Models;

namespace PrivaVel.ViewModels
{
    public partial class SelectDateViewModel : BaseViewModel
    {
        /// <summary>
        /// Month and Year have internal setters, so only code in this assembly can choose the
        /// period that LoadAtnSmry requests.
        /// </summary>
        public int Month { get; internal set; }
        public int Year { get; internal set; }
        public string StuRegno { get; set; }
        public string Mdate { get; set; }
        public Command OpenSubject { get; set; }

        ObservableCollection<AtnViewSummary> atnSummary;
        public ObservableCollection<AtnViewSummary> AtnSummary { get { return atnSummary; } set { SetProperty(ref atnSummary, value); } }

        /// <summary>
        /// Calendar events keyed by date; its contents are replaced in place, never the reference.
        /// </summary>
        EventCollection atn;
        public EventCollection Atn { get { return atn; } set { SetProperty(ref atn, value); } }

        bool viewChart;
        public bool ViewChart { get { return viewChart; } set { SetProperty(ref viewChart, value); } }

        ObservableCollection<AtnChart> chart;
        public ObservableCollection<AtnChart> Chart { get { return chart; } set { SetProperty(ref chart, value); } }

        public string Atype { get; set; }

        public SelectDateViewModel()
        {
            AtnSummary = new ObservableCollection<AtnViewSummary>();
            Atn = new EventCollection();
            ViewChart = false;
            Chart = new ObservableCollection<AtnChart>();
        }

        [RelayCommand]
        private async void LoadDates()
        {
            IsBusy = true;
            try
            {
                var subList = await dataStore.GetAtnDates();
                // Distinct dates give one Atn entry per date, so Add never sees a duplicate key;
                // records (d1, Math), (d1, Physics), (d2, Math) become d1 -> [Math, Physics] and
                // d2 -> [Math].
                var dates = subList.Select(s => s.Adate).Distinct();

                Atn.Clear();
                foreach (var item in dates)
                {
                    var aglist = new List<AtnModel>();
                    var filterdSub = subList.Where(w => w.Adate == item);
                    foreach (var sub in filterdSub)
                    {
                        var ag = new AtnModel()
                        {
                            Title = sub.Subname,
                        };
                        aglist.Add(ag);
                    }
                    // A record with a null Adate makes Value throw, which goes to the catch block
                    // and leaves Atn partly rebuilt.
                    Atn.Add(item.Value, aglist);
                }
                // Raised by hand because refilling the existing collection does not go through
                // SetProperty, so no change notice would fire otherwise.
                OnPropertyChanged("Atn");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Shell.Current.DisplayAlert("Error", ex.Message, "Ok");
            }
            finally
            {
                IsBusy = false;
            }
        }

        [RelayCommand]
        private async void LoadAtnBystu(object e)
        {
            IsBusy = true;
            try
            {
                // The argument's string form is the student key, so a null argument throws here
                // and is reported by the catch block.
                var stuSubList = await dataStore.GetAtnbyStu(e.ToString());

                Atn.Clear();
                foreach (var item in stuSubList)
                {
                    List<AtnModel> aglist = new List<AtnModel>();
                    foreach (var sub in item.Subjects)
                    {
                        AtnModel ag = new AtnModel()
                        {
                            Title = sub.Sname + "-" + sub.Attendance,
                        };
                        aglist.Add(ag);
                    }

                    // A day turns green if any subject has the exact mark "P", and red otherwise,
                    // including a day with no subjects; Math-P with Physics-A is green, Math-A
                    // alone is red.
                    if (item.Subjects.Where(w => w.Attendance == "P").Count() > 0)
                    {
                        Atn.Add(item.Adate.Value, new Models.DayEventCollection<AtnModel>(aglist) { EventIndicatorColor = Color.Green, EventIndicatorSelectedColor = Color.Green});
                    }
                    else
                    {
                        Atn.Add(item.Adate.Value, new Models.DayEventCollection<AtnModel>(aglist) { EventIndicatorColor = Color.Red, EventIndicatorSelectedColor = Color.Red });
                    }
                }

                OnPropertyChanged("Atn");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Shell.Current.DisplayAlert("Error", ex.Message, "Ok");
            }
            finally
            {
                IsBusy = false;
            }
        }

        [RelayCommand]
        private async Task LoadAtnSmry()
        {
            IsBusy = true;
            try
            {
                // StuRegno, Month and Year must already hold the wanted student and period; with
                // the defaults, Month and Year are 0.
                var atnmry = await this.dataStore.GetAtnSmry(StuRegno, Month, Year);
                AtnSummary.Clear();
                foreach (var item in atnmry)
                {
                    AtnSummary.Add(item);
                }
                OnPropertyChanged("AtnSummary");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                // Clearing on failure keeps rows that were added before the exception from showing
                // as a complete result.
                AtnSummary.Clear();
                Shell.Current.DisplayAlert("Error", ex.Message, "Ok");
            }
            finally
            {
                IsBusy = false;
            }
        }

        [RelayCommand]
        private async Task LoadChart()
        {
            IsBusy = true;
            try
            {
                var atnSmry = await this.dataStore.GenAtnSummarybyStudent(StuRegno, Atype, Mdate);
                Chart.Clear();
                // Sorting by subject name gives the chart a fixed order whatever order the service
                // returns.
                foreach (var item in atnSmry.OrderBy(o => o.Sname))
                {
                    Chart.Add(item);
                }
                OnPropertyChanged("Chart");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
                Chart.Clear();
                Shell.Current.DisplayAlert("Error", ex.Message, "Ok");
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
