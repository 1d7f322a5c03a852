/*
 * Dashboard state for the app's main menu: it fetches leave alerts, a student leave count, general
 * alerts and hospital leaves from dataStore and exposes them as bindable properties and badge
 * flags. It also pushes detail pages chosen by a string key. LoadDash runs the four loaders one
 * after another, and each loader toggles the shared IsBusy flag on its own. Navigation must be
 * assigned before OpenPage is used, because the view model never sets it itself.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using PrivaVel.Models;
using PrivaVel.Views;
using Ixmenia.Shared;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;
using static System.Net.Mime.MediaTypeNames;

namespace PrivaVel.ViewModels
{
    public partial class OtherViewModel : BaseViewModel
    {
        public ObservableCollection<Downloads> Docs { get; set; }
        int? alert;
        private ObservableCollection<AlertList> alertLists;
        public ObservableCollection<AlertList> AlertLists { get => alertLists; set => SetProperty(ref alertLists, value); }

        public int? Alert { get => alert; set => SetProperty(ref alert, value); }
        int? leave;
        public int? Leave { get => leave; set => SetProperty(ref leave, value); }

        [ObservableProperty]
        private ObservableCollection<Empleave> leaveAlerts;
        
        [ObservableProperty]
        private ObservableCollection<Empleave> leaveAlerts2;

        

        public string UserName { get; set; } = MyUtils.UserName;
        public string UserType { get; set; } = MyUtils.UserType;
        public Command ApproveAction { get; set; }
        public INavigation Navigation { get; set; }
        public OtherViewModel()
        {

            try
            {
                // Blocks the constructor until the app version arrives; any failure is only logged
                // and MyUtils.AppVersion keeps its previous value.
                MyUtils.AppVersion = Task.Run(async () => await dataStore.GetAppVersion()).Result;
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
            }

            AlertLists = new ObservableCollection<AlertList>();
            // LeaveAlerts2 and Docs are not created here and stay null until their loaders run.
            LeaveAlerts = new ObservableCollection<Empleave>();

        }
        bool isLeave;
        /// <summary>
        /// The getter ignores isLeave and derives the value from leave, so the setter only raises a
        /// change notification; a null leave compares as false, and Leave = 3 gives true.
        /// </summary>
        public bool IsLeave { get => leave > 0; set => SetProperty(ref isLeave, value); }
        bool isAlert;
        public bool IsAlert { get => isAlert; set => SetProperty(ref isAlert, value); }
        bool isAlert2;
        public bool IsAlert2 
        { 
            get => isAlert2;
            set 
            { 
                SetProperty(ref isAlert2, value); 
            } 
        }

        [RelayCommand]
        async Task LoadDash()
        {
            // Order matters: LoadLeaves sets Leave to the student count, then LoadHospitalLeaves
            // overwrites it for HOSPITAL users. IsBusy drops to false between steps because each
            // loader resets it.
            await LoadEmpLeaveAlert();
            await LoadLeaves();
            await LoadAlerts();
            await LoadHospitalLeaves();

        }

        [RelayCommand]
        async Task LoadHospitalLeaves() 
        {
            IsBusy = true;
            var leave = await dataStore.GetHospitalLeaves();
            LeaveAlerts2 = new ObservableCollection<Empleave>(leave);
            OnPropertyChanged("LeaveAlerts2");
            if (UserType == "HOSPITAL")
            {
                // Only HOSPITAL users get the badge count from hospital leaves; other users keep
                // the count set by LoadLeaves.
                Leave = LeaveAlerts2.Count;
                IsLeave = LeaveAlerts2.Count > 0;
            }
            IsBusy = false;
        }

        [RelayCommand]
        async Task LoadEmpLeaveAlert()
        {
            
            IsBusy = true;
            var alert = await dataStore.GetLeaveAlerts();
            LeaveAlerts = new ObservableCollection<Empleave>(alert);
            // Writes the backing field directly, bypassing SetProperty, which is why IsAlert2 is
            // announced by hand below.
            isAlert2 = LeaveAlerts.Count > 0;
            OnPropertyChanged("LeaveAlerts");
            OnPropertyChanged("IsAlert2");
            IsBusy = false;
        }

        [RelayCommand]
        async Task LoadLeaves()
        {
            
            IsBusy = true;
            var leaveCount = await dataStore.GetStuLeaveCount();
            Leave = leaveCount;
            OnPropertyChanged("Leave");
            // IsLeave has no stored value of its own, so its change must be announced after Leave
            // changes.
            OnPropertyChanged("IsLeave");
            IsBusy = false;
        }

        [RelayCommand]
        void LoadDocs()
        {
            
            IsBusy = true;
            try
            {
                // Task.Run(...).Result blocks the caller and wraps failures in an
                // AggregateException; GetBaseException unwraps it so the alert shows the inner
                // message.
                var doc = Task.Run(async () => await dataStore.GetDocs()).Result;
                Docs = new ObservableCollection<Downloads>(doc);
            }
            catch (Exception e)
            {
                Console.WriteLine(e.Message);
                Shell.Current.DisplayAlert("Error", e.GetBaseException().Message, "Ok");
            }
            finally
            {
                IsBusy = false;
            }
            
        }

        [RelayCommand]
        async void OpenPage(object e)
        {
            
            try
            {
                // A null argument throws here and is swallowed by the empty catch, and an
                // unrecognised key falls to default and does nothing.
                switch (e.ToString())
                {
                    case "file":
                        IsBusy = true;
                        await Navigation.PushAsync(new DocList());
                        IsBusy = false;
                        break;
                    case "leave":
                        IsBusy = true;
                        await Navigation.PushAsync(new LeaveMain());
                        IsBusy = false;
                        break;
                    case "hosleave":
                        IsBusy = true;
                        await Navigation.PushAsync(new StaffLeaveList());
                        IsBusy = false;
                        break;
                    case "alerts":
                        IsBusy = true;
                        await Navigation.PushAsync(new MyAlerts());
                        IsBusy = false;
                        break;
                    case "atn":
                        IsBusy = true;
                        await Navigation.PushAsync(new AtnMain());
                        IsBusy = false;
                        break;
                    case "ApplyLeave":
                        IsBusy = true;
                        await Navigation.PushAsync(new MyLeaves());
                        IsBusy = false;
                        break;
                    case "topic":
                        IsBusy = true;
                        await Navigation.PushAsync(new Mytopics());
                        IsBusy = false;
                        break;

                    default:
                        break;
                }
            }
            catch (Exception)
            {
            }


        }
        [RelayCommand]
        async Task LoadAlerts()
        {
            IsBusy = true;
            try
            {
                var alert = await dataStore.GetAlerts();
                // Clears and refills the existing collection instead of replacing it, so bound
                // lists update through collection-change events.
                AlertLists.Clear();
                foreach (var item in alert)
                {
                    AlertLists.Add(item);
                }
                // Only unread items count, those whose Isread is "N"; for example 5 alerts with 2
                // marked "N" gives Alert = 2 and IsAlert = true.
                Alert = AlertLists.Where(w=>w.Isread=="N").Count();
                IsAlert = Alert > 0;
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
            
            // These notifications are raised even when the fetch failed, so bindings re-read
            // whatever values were left in place.
            OnPropertyChanged("Alert");
            OnPropertyChanged("AlertLists");
        }

    }
}
