/*
 * Page that shows the view model's StuList, loading it through LoadAtnByDateCommand each time the
 * page appears and narrowing the displayed list by the search box text. The constructors set the
 * title and, in the two-argument form, pass the date and name to the view model before loading.
 */
using Ixmenia.Shared;
using PrivaVel.Models;
using PrivaVel.ViewModels;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AtnList : ContentPage
    {
        DateTime? _date;
        public AtnList()
        {
            InitializeComponent();
        }
        public AtnList(DateTime? date)
        {
            InitializeComponent();
            _date = date;
            // A date must be supplied here, since the title reads date.Value.
            Title = date.Value.ToLongDateString();
        }

        public AtnList(DateTime? date,string subname)
        {
            InitializeComponent();
            _date = date;
            // These values are set before OnAppearing runs the load command, so that load can use
            // them.
            viewModel.Adate = date;
            viewModel.Subname = subname;
            Title = subname;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Runs on every appearance, including returning to this page from another one.
            viewModel.LoadAtnByDateCommand.Execute(null);
        }

        void txtsearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (!string.IsNullOrEmpty(txtsearch.Text))
            {
                // Lower-casing both sides makes the match case-insensitive, so typing "an" keeps a
                // Name of "Anita".
                dlist.ItemsSource = viewModel.StuList.Where(w => w.Name.ToLower().Contains(txtsearch.Text.ToLower()));
                return;
            }

            // An empty or cleared search box shows the whole StuList again.
            dlist.ItemsSource = viewModel.StuList;
        }

        void dlist_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
    }
}
