/*
 * Course picker. Each time the page appears, it runs AtnViewModel's LoadCourseCommand and rebinds
 * the list to CourseList. Picking a course pushes SelectSub with that course and with the option
 * number, which this page only stores and passes on.
 */
using Ixmenia.Shared;
using PrivaVel.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectCourse : ContentPage
    {
        AtnViewModel viewModel;
        int _option;
        public SelectCourse()
        {
            InitializeComponent();
            viewModel = new AtnViewModel();
        }
        /// <summary>
        /// Chains to the parameterless constructor so the component and view model exist before the
        /// option is stored. A page built without an option keeps _option at 0.
        /// </summary>
        public SelectCourse(int option) : this()
        {
            _option = option;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.LoadCourseCommand.Execute(null);
            dlist.ItemsSource = viewModel.CourseList;
        }

        private async void dlist_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.CurrentSelection != null && e.CurrentSelection.Count > 0)
            {
                CourseList item = e.CurrentSelection[0] as CourseList;
                await Navigation.PushAsync(new SelectSub(item, _option));
            }
        }
    }
}
