/*
 * Shows the students loaded for a session and filters them by typed name. Tapping a student opens
 * SelectDate for that student. OnAppearing runs the load command and binds the list, which the
 * search handler then replaces.
 */
using System.Linq;
using Ixmenia.Shared;
using PrivaVel.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectStu : ContentPage
    {
        AtnViewModel viewModel;

        /// <summary>
        /// Stays null when the parameterless constructor is used, and that null reaches
        /// LoadStuCommand.
        /// </summary>
        private string _session;


        public SelectStu()
        {
            InitializeComponent();
            viewModel = new AtnViewModel();

        }
        public SelectStu(string session)
        {
            InitializeComponent();
            viewModel = new AtnViewModel();
            _session = session;

        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            
            // Runs on every appearance, including the return from SelectDate, so the list is
            // reloaded each time.
            viewModel.LoadStuCommand.Execute(_session);
            dlist.ItemsSource = viewModel.MaStuList;
        }

        private void txtsearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (string.IsNullOrEmpty(txtsearch.Text))
            {
                dlist.ItemsSource = viewModel.MaStuList;
                return;
            }
            // The match ignores case, so "ann" matches "Joanne". Students with a null Name are
            // skipped.
            dlist.ItemsSource = viewModel.MaStuList.Where(w => w.Name != null && w.Name.ToLower().Contains(txtsearch.Text.ToLower()));
        }

        private async void dlist_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.CurrentSelection.Count > 0)
            {
                // The as cast gives null for an item of another type, and that null is passed to
                // SelectDate.
                var val = e.CurrentSelection[0] as MastudentsList;
                
                await Navigation.PushAsync(new SelectDate(val));
            }
        }
    }
}
