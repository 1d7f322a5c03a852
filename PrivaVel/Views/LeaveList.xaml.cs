/*
 * Each time the page appears it runs the view model's leave-list command and binds Stuleave to
 * dlist; search text then narrows that list by name.
 */
using PrivaVel.ViewModels;
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeaveList : ContentPage
    {
        public LeaveList()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            viewModel.GetLeavesListCommand.Execute(this);

            dlist.ItemsSource = viewModel.Stuleave;

        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Only the query is upper-cased, so typing "ann" matches a Name containing "ANN" (such
            // as "ANNA") but not "Anna".
            dlist.ItemsSource = viewModel.Stuleave.Where(w => w.Name.Contains(e.NewTextValue.ToUpper()));
        }
    }
}
