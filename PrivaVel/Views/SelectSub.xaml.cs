/*
 * Shows the subjects of one course in a list and opens a new page for the subject the user picks.
 * The constructor stores the course and an option, and the option decides whether a tap pushes
 * GenAtn or Addtopic.
 */
using Ixmenia.Shared;
using PrivaVel.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectSub : ContentPage
    {
		AtnViewModel viewModel;
        CourseList _course;
        /// <summary>
        /// The default 0 opens GenAtn on selection, and any other value opens Addtopic.
        /// </summary>
        int _option;
        public SelectSub(CourseList course,int option =0)
        {
            InitializeComponent();
            viewModel = new AtnViewModel();
            _course = course;
            Title = course.Cname;
            _option = option;
        }
		protected override void OnAppearing()
		{
			base.OnAppearing();
            // The course's subjects reload every time the page appears, and the list is then bound
            // to the view model's collection.
            viewModel.LoadSubjectCommand.Execute(_course.Id);
            dlist.ItemsSource = viewModel.SubjectList;
		}

        private async void dlist_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if(e.CurrentSelection!=null && e.CurrentSelection.Count > 0)
            {
               
                // Only the first selected item is passed to the next page.
                SubjectList item = e.CurrentSelection[0] as SubjectList;
                if (_option == 0)
                {
                    await Navigation.PushAsync(new GenAtn(_course, item));
                }
                else
                {
                    await Navigation.PushAsync(new Addtopic(_course, item));
                }
            }
        }
    }
}
