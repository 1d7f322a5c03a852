/*
 * Backs the attendance screens: it fills bound lists of courses, subjects, sessions, students and
 * attendance rows through the inherited dataStore, and creates or updates attendance through it.
 * Most commands wrap a dataStore call in Task.Run and read .Result, so they block the calling
 * thread while IsBusy is true. LoadAtnByDate awaits its call instead. Values set by the view, such
 * as Adate, Subname and Attendance, feed these calls. Results land in the collections,
 * RouteDetail, Srno and Records. PostAtn switches the shared dataStore's service before posting,
 * and that choice stays in effect for later calls from this view model.
 */
using Ixmenia.Shared;
using PrivaVel.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using PrivaVel.Services;
using CommunityToolkit.Mvvm.Input;

namespace PrivaVel.ViewModels
{
    public partial class AtnViewModel : BaseViewModel
    {
        /// <summary>
        /// The Load commands replace the course, subject and attendance-row lists wholesale, and
        /// these auto-properties raise no change notification when reassigned.
        /// </summary>
        public ObservableCollection<CourseList> CourseList { get; set; }
        public ObservableCollection<SubjectList> SubjectList { get; set; }
        public ObservableCollection<AtnViewList> AtnViewList { get; set; }
            
        private ObservableCollection<Students> stuList;

        /// <summary>
        /// LoadAtnByDate refills this collection in place rather than reassigning it, so the
        /// collection's own reset and add events reach the bound list.
        /// </summary>
        public ObservableCollection<Students> StuList
        {
            get { return stuList; }
            set { base.SetProperty(ref stuList, value); }
        }
        public ObservableCollection<MastudentsList> MaStuList { get; set; }
        public List<SessionList> SessionList { get; set; }

        CourseList course;
        public CourseList Course
        {
            get
            {

                return course;
            }
            set => base.SetProperty(ref course, value);
        }

        SubjectList subject;
        public SubjectList Subject
        {
            get
            {

                return subject;
            }
            set => base.SetProperty(ref subject, value);
        }

        public Attendance Attendance { get; set; }

        private RouteViewApp routeDetail;

        public RouteViewApp RouteDetail
        {
            get { return routeDetail; }
            set => base.SetProperty(ref routeDetail, value);
        }
        /// <summary>
        /// Holds the value returned by GenAtn in PostAtn, converted to int.
        /// </summary>
        public int? Srno { get; set; }
        public int Atntype { get; set; }
        public String Subname { get; set; }

        private DateTime? adate;

        public DateTime? Adate
        {
            get { return adate; }
            set => base.SetProperty(ref adate, value);
        }

        /// <summary>
        /// Row count as text, set after LoadAtn and LoadAtnByDate; for example, 12 rows gives "12".
        /// </summary>
        private string records;

        public string Records
        {
            get { return records; }
            set => base.SetProperty(ref records, value);
        }

        public AtnViewModel()
        {
            CourseList = new ObservableCollection<CourseList>();
            SubjectList = new ObservableCollection<SubjectList>();
            AtnViewList = new ObservableCollection<AtnViewList>();
            StuList = new ObservableCollection<Students>();
            Attendance = new Attendance();
            SessionList = new List<SessionList>();
        }

        [RelayCommand]
        private void LoadSessions(object e)
        {
            IsBusy = true;
            var ses = Task.Run(async () =>
           {
               return await dataStore.GetSessions(0);
           }).Result;

            SessionList = new List<SessionList>(ses);
            IsBusy = false;

        }
                 
        [RelayCommand]
        private void LoadRoute()
        {
            IsBusy = true;
            var route = Task.Run(async () =>
            {
                return await dataStore.GetRoute();
            }
            ).Result;

            RouteDetail = route;

            IsBusy = false;          
        }

        /// <summary>
        /// Maps MyUtils.UserType to an attendance type: TEACHER gives Regular, HOSTAL gives Hostal,
        /// DRIVER gives Route, and any other value, null included, gives an empty string. PostAtn
        /// treats only Regular as college attendance, so Hostal, Route and the empty string all go
        /// to the MEDICAL service.
        /// </summary>
        public String GetAtype()
        {
            if (MyUtils.UserType == "TEACHER")
            {
                return "Regular";
            }
            if (MyUtils.UserType == "HOSTAL")
            {
                return "Hostal";
            }
            if (MyUtils.UserType == "DRIVER")
            {
                return "Route";
            }
            return "";
        }

        [RelayCommand]
        private void LoadStu(object e)
        {
            IsBusy = true;
            var students = Task.Run(async () =>
            {
                // The key comes from e.ToString(), so a null parameter throws inside the task, and
                // .Result surfaces that as an AggregateException.
                return await dataStore.GetStudents(e.ToString());
            }).Result;
            MaStuList = new ObservableCollection<MastudentsList>(students);
            IsBusy = false;
        }
         
        [RelayCommand]
        private async void LoadAtnByDate(object e)
        {
            IsBusy = true;
           

            // MyUtils.GetDate formats the nullable Adate, and Subname narrows the query.
            var students = await dataStore.GetAtnbyDate(MyUtils.GetDate(Adate), Subname);
            StuList.Clear();
            foreach(var s in students)
                StuList.Add(s);

            IsBusy = false;
            // Records is raised explicitly as well as by its setter, so bindings refresh even when
            // the count text is unchanged. StuList keeps the same instance, so its notification
            // only prompts a re-read.
            Records = StuList.Count.ToString();
            OnPropertyChanged("Records");
            OnPropertyChanged("StuList");
        }

        [RelayCommand]
        private void UpdateAtn(object e)
        {
            IsBusy = true;
            

            _ = Task.Run(async () =>
            {
                // Sends the whole AtnViewList, edits included, and discards the returned value
                // once the call completes.
                return await dataStore.UpdateAtn(AtnViewList);
            }).Result;
            IsBusy = false;
        }
                    
        [RelayCommand]
        private void LoadAtn(object e)
        {
            IsBusy = true;
            // Unboxing cast: e must be a boxed int, so a string parameter such as "5" throws
            // InvalidCastException.
            int id = (int)e;
            var atnView = Task.Run(async () =>
            {
                return await dataStore.GetAtnView(id);
            }).Result;
            AtnViewList = new ObservableCollection<AtnViewList>(atnView);
            Records = AtnViewList.Count.ToString();
            IsBusy = false;
        }

        [RelayCommand]
        private void PostAtn()
        {
            IsBusy = true;
            // The service chosen here stays set on the shared dataStore for every later call from
            // this view model.
            if (Attendance.Atntype == "Regular")
            {
                dataStore.SetService(MyUtils.College);
            }
            else{
                dataStore.SetService("MEDICAL");
            }
                var srno = Task.Run(async () =>
                {
                    return await dataStore.GenAtn(Attendance);
                }).Result;

                Srno = Convert.ToInt32(srno);
            
            IsBusy = false;
        }

        [RelayCommand]
        private void LoadSubject(object e)
        {
            IsBusy = true;

            // Same boxed-int rule as LoadAtn.
            int id = (int)e;
            var subjects = Task.Run(async () =>
            {
                return await dataStore.GetSubjects(id);
            }).Result;
            SubjectList = new ObservableCollection<SubjectList>(subjects);
            IsBusy = false;
        }

        [RelayCommand]
        private void LoadCourse(object e)
        {
            IsBusy = true;

            var courses = Task.Run(async () =>
            {
                return await dataStore.GetCourses();
            }).Result;
            CourseList = new ObservableCollection<CourseList>(courses);
            IsBusy = false;
        }
    }
}
