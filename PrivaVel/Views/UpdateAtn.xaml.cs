/*
 * Marks attendance for one sheet. The constructor loads that sheet's rows through AtnViewModel and
 * binds them. Each row's buttons write their own text into the row, and the toolbar item runs
 * UpdateAtnCommand, shows a notice and pops the page.
 */
using Ixmenia.Shared;
using PrivaVel.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class UpdateAtn : ContentPage
    {
        AtnViewModel viewModel;
        public UpdateAtn(int? srno)
        {
            InitializeComponent();
            viewModel = new AtnViewModel();
            viewModel.LoadAtnCommand.Execute(srno);
            dlist.ItemsSource = viewModel.AtnViewList;
        }

        private void Mark_Clicked(object sender, EventArgs e)
        {
            Button btn = (Button)sender;
            // Inside an item template, a button's BindingContext is the row it belongs to, so this
            // gives the tapped student's AtnViewList.
            AtnViewList item = btn.BindingContext as AtnViewList;
            // The button's caption becomes the stored mark. AtnViewList raises PropertyChanged for
            // Attendance, so the row redraws at once.
            item.Attendance = btn.Text;
        }

        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            viewModel.UpdateAtnCommand.Execute(null);
            await DisplayAlert("Info", "Attendance updated successfully.", "Ok");
            await Navigation.PopAsync();
        }
    }
}
