/*
 * Holds the state and commands for the leave screens. EmpLeaveModel carries the fields of one
 * leave request as the form edits them. ApplyLeaveViewModel loads leave lists, alternate teachers
 * and leave balances from dataStore, and sends LeaveData for posting or for a hospital update.
 * Each data call runs on a pool thread and the caller waits on its Result, so a command returns
 * only after its list or Response is set. The three leave loaders all replace the same
 * Myleavelist.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Ixmenia.Shared;
using PrivaVel.Models;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PrivaVel.ViewModels
{
    public partial class EmpLeaveModel : BaseViewModel
    {
        /// <summary>
        /// Backing fields for the hand-written properties below, which raise change notifications
        /// by name.
        /// </summary>
        DateTime? fdate;
        DateTime? tdate;
        /// <summary>
        /// The toolkit generates a public property, such as Empcode or Inhospital1, for each field
        /// marked ObservableProperty, and that property raises change notifications.
        /// </summary>
        [ObservableProperty()]
int? empcode;

[ObservableProperty()]
bool? inhospital1;

[ObservableProperty()]
bool? inhospital2;

        [ObservableProperty()]
        public string approvehos;

[ObservableProperty()]
string apphoson;

[ObservableProperty()]
int? appbyhos;

[ObservableProperty()]
string hosremarks;

        string sturemarks;

        string leavetype;
        TimeSpan? fromtime;

        TimeSpan? totime;


        public TimeSpan? Fromtime
        {
            get { return fromtime; }
            set { fromtime = value; OnPropertyChanged("Fromtime"); }
        }
        public TimeSpan? Totime
        {
            get { return totime; }
            set { totime = value; OnPropertyChanged("Totime"); }
        }

        public DateTime? Fdate
        {
            get { return fdate; }
            set { fdate = value; OnPropertyChanged("Fdate"); }
        }
        public DateTime? Tdate
        {
            get { return tdate; }
            set { tdate = value; OnPropertyChanged("Tdate"); }
        }

        /// <summary>
        /// ApplyLeaveViewModel sets this once to the device time at construction, and it raises no
        /// notification when it changes.
        /// </summary>
        public DateTime? Mindate { get; set; }


        

        public string Sturemarks
        {
            get { return sturemarks; }
            set { sturemarks = value; OnPropertyChanged("Sturemarks"); }
        }

        public DateTime? Cdate { get; set; }
        /// <summary>
        /// The attachment bytes, with their MIME type and file name, raise no change notifications.
        /// </summary>
        public byte[] Proofdoc { get; set; }

        public string Mimetype { get; set; }

        public string Filename { get; set; }

        public string Leavetype { get { return leavetype; } set { leavetype = value; OnPropertyChanged("Leavetype"); } }

    }
    public partial class ApplyLeaveViewModel : BaseViewModel
    {
        /// <summary>
        /// Holds the string returned by the last PostLeave or UpdateHospitalLeaves call.
        /// </summary>
        public string Response;
        [ObservableProperty()]
        ObservableCollection<Teachers> teachers;
        [ObservableProperty()]
ObservableCollection<Empleave> myleavelist;
        [ObservableProperty()]
ObservableCollection<BalanceLeave> balanceleavelist;
        public EmpLeaveModel Leave { get; set; }
        public Empleave LeaveData { get; set; }
        /// <summary>
        /// Every collection is created up front, so bindings never see null before a load command
        /// runs.
        /// </summary>
        public ApplyLeaveViewModel()
        {
            Leave = new EmpLeaveModel();
            Leave.Mindate = DateTime.Now;
            LeaveData = new Empleave();
            Myleavelist = new ObservableCollection<Empleave>();
            Teachers = new ObservableCollection<Teachers>();
            Balanceleavelist = new ObservableCollection<BalanceLeave>();
          
        }

        /// <summary>
        /// RelayCommand generates LoadMyLeavesCommand, and each other marked method gets a matching
        /// command property in the same way.
        /// </summary>
        [RelayCommand()]
private void LoadMyLeaves()
{
    IsBusy = true;
    var items = Task.Run(async () =>
    {
        return await dataStore.GetMyEmpLeaves().ConfigureAwait(false);
    }).Result;
    // A new collection replaces the old one instead of being cleared, so the view rebinds to the
    // fresh list.
    Myleavelist = new ObservableCollection<Empleave>(items);

    OnPropertyChanged("Myleavelist");
    IsBusy = false;
}

[RelayCommand()]
private void LoadLeaves()
{
    IsBusy = true;
    var items = Task.Run(async () =>
    {
        return await dataStore.GetEmpLeaves().ConfigureAwait(false);
    }).Result;
    Myleavelist = new ObservableCollection<Empleave>(items);

    OnPropertyChanged("Myleavelist");
    IsBusy = false;
}

[RelayCommand()]
private void LoadHospitalLeaves()
{
    IsBusy = true;
    var items = Task.Run(async () =>
    {
        return await dataStore.GetHospitalLeaves().ConfigureAwait(false);
    }).Result;
    Myleavelist = new ObservableCollection<Empleave>(items);

    OnPropertyChanged("Myleavelist");
    IsBusy = false;
}

[RelayCommand()]
private void UpdateHospitalLeaves()
{
    IsBusy = true;
    Response = Task.Run(async () =>
    {
        return await dataStore.UpdateHospitalLeave(LeaveData).ConfigureAwait(false);
    }).Result;
    // Reloading after the update shows the server's current hospital list. The notification that
    // follows repeats the one LoadHospitalLeaves already raised.
    LoadHospitalLeaves();
    OnPropertyChanged("Myleavelist");
    IsBusy = false;
}
        [RelayCommand()]
private void PostLeave()
{
    // The posted object is LeaveData, which is separate from the Leave form model, and the
    // returned string is stored in Response.
    Response = Task.Run(async () =>
    {
        return await dataStore.PostLeave(LeaveData).ConfigureAwait(false);
    }).Result;
}

[RelayCommand()]
private void LoadTeachers()
{
    // This runs only for a positive employee code. Fdate and Tdate must both be set, because Value
    // on a null date throws InvalidOperationException. The dates are sent as day, abbreviated
    // month and four-digit year.
    if (MyUtils.EmpCode > 0)
    {
        var items = Task.Run(async () =>
        {
            return await dataStore.GetAlternateTeachers(Leave.Fdate.Value.ToString("dd-MMM-yyyy"), Leave.Tdate.Value.ToString("dd-MMM-yyyy")).ConfigureAwait(false);
        }).Result;
        Teachers = new ObservableCollection<Teachers>(items);

        OnPropertyChanged("Teachers");
    }
}

[RelayCommand()]
private void LoadBalanceLeave()
{

    var items = Task.Run(async () =>
    {
        return await dataStore.GetBalanceLeave().ConfigureAwait(false);
    }).Result;

    Balanceleavelist = new ObservableCollection<BalanceLeave>(items);
    OnPropertyChanged("Balanceleavelist");
}

        /// <summary>
        /// Blocks until the server date arrives, so callers get it synchronously.
        /// </summary>
        public DateTime GetDate()
        {
            return Task.Run(async () =>
            {
                return await dataStore.GetServerDate().ConfigureAwait(false);
            }).Result;
        }
        public Command OpenAction { get; set; }
        public Command OpenAttach { get; set; }

        /// <summary>
        /// Writes the proof bytes to proof plus the leave Id plus .jpg in the cache folder,
        /// replacing any earlier copy for that leave. It then asks the platform to open the file
        /// with its default viewer.
        /// </summary>
        public async void OpenProof(Empleave leave)
        {
            string file = System.IO.Path.Combine(Xamarin.Essentials.FileSystem.CacheDirectory, "proof" + leave.Id + ".jpg");
            System.IO.File.WriteAllBytes(file, leave.Proofdoc);
            await Xamarin.Essentials.Launcher.OpenAsync(new Uri(file));
        }

    }
}
