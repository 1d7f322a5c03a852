/*
 * A page that generates an attendance record in one of three modes: session, Hostal or route. Each
 * constructor fixes the mode in both `atntype` and `viewModel.Atntype`, starts the matching load
 * command and chooses which detail sections are visible. The button handler builds an `Attendance`
 * from the mode, the selected session and `MyUtils` values, then posts it through the view model.
 * A nonzero `viewModel.Srno` opens `UpdateAtn` for that record.
 */
using PrivaVel.Models;
using Ixmenia.Shared;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class GenAtn : ContentPage
    {
        /// <summary>
        /// Mode code, as in the comment below: the button handler reads this field, while
        /// OnAppearing reads viewModel.Atntype, and both constructors set the two to the same
        /// value.
        /// </summary>
        int atntype;
        /// <summary>
        /// Session mode; the course and subject stored here supply the Ids that Button_Clicked
        /// copies into the record.
        /// </summary>
        public GenAtn(CourseList course,SubjectList subs)
        {
            InitializeComponent();
            viewModel.LoadSessionsCommand.Execute(null);
            cdetail.IsVisible = true;
            rdetail.IsVisible = false;
            hdetail.IsVisible = false;
            viewModel.Course = course;
            viewModel.Subject = subs;
            atntype = 1;
            viewModel.Atntype = 1;  // 1 -> Session || 2->Hostal || 3->Route
            
        }
        /// <summary>
        /// A value other than 2 or 3 leaves every detail section hidden and the session list
        /// visible.
        /// </summary>
        public GenAtn(int _atntype)
        {
            InitializeComponent();
            viewModel.Atntype = _atntype;
            cdetail.IsVisible = false;
            rdetail.IsVisible = false;
            hdetail.IsVisible = false;
            atntype = _atntype;
            if(atntype==3)
            {
                slist.IsVisible = false;
                viewModel.LoadRouteCommand.Execute(null);
                rdetail.IsVisible = true;
            }
            if(atntype==2)
            {
                hdetail.IsVisible = true;
                slist.IsVisible = false;
            }

        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Only session mode fills the picker.
            if (viewModel.Atntype == 1)
                picker.ItemsSource = viewModel.SessionList;
        }
        private async void Button_Clicked(object sender, EventArgs e)
        {
            try
            {
                Attendance attendance = new Attendance();
                // Only session mode requires a picked session; the handler stops before posting if
                // none is selected.
                if (atntype == 1)
                {
                    SessionList sessions = (SessionList)picker.SelectedItem;
                    if (sessions == null)
                    {
                        await DisplayAlert("Error", "Session Must Be select", "Ok");
                        return;
                    }
                    attendance.Tsession = sessions.Sesname;
                }
                attendance.Atnby = MyUtils.EmpCode.ToString();
                attendance.Userid = MyUtils.LoginId;
                if (atntype == 1)
                {
                    attendance.Subjectid = viewModel.Subject.Id;
                    attendance.Courseid = viewModel.Course.Id;
                    attendance.Subtype = "Regular";
                    attendance.Atntype = "Regular";
                }
                if (atntype == 2)
                {
                    attendance.Atntype = "Hostal";
                    attendance.Hostalid = MyUtils.HostalId;
                }
                if(atntype == 3)
                {
                    attendance.Atntype = "Route";
                }
                attendance.College = MyUtils.College;
                viewModel.Attendance = attendance;
                viewModel.PostAtnCommand.Execute(null);
                // Zero Srno is treated as the record not being created.
                if (viewModel.Srno == 0)
                {
                    await DisplayAlert("Error", "Attendance not generated. Please try again.", "Ok");
                    return;
                }
                await DisplayAlert("Info", "Attendance Generated successfully.Click OK to update.", "Ok");
                // Srno identifies the new record for the update page.
                await Navigation.PushAsync(new UpdateAtn(viewModel.Srno));
            }
            catch(Exception ex)
            {
                Console.WriteLine(ex.Message);
                await DisplayAlert("Error", ex.GetBaseException().Message, "Ok");
            }
        }
    }
}
