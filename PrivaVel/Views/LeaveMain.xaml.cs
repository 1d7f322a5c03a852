/*
 * Shows a list of student leave records from the view model and lets the user approve or reject
 * several at once, open an action popup for one record, or open date selection for one student.
 * The list is reloaded from viewModel.Stuleave when the page appears and after the popup returns a
 * result, and the search bar filters that same collection. Approve and reject send the selected
 * ids with a one-letter code, show a two-second toast, then leave the page.
 */
using Ixmenia.Shared;
using PrivaVel.Models;
using PrivaVel.ViewModels;
using Shiny.Push;
using System;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LeaveMain : ContentPage
    {
        public LeaveMain()
        {
            InitializeComponent();
            // InitializeComponent builds the XAML elements such as dlist, so the command wiring
            // and list binding come after it.
            viewModel.OpenAction = new Command(async (object e) =>
            {
                ExecuteOpenAction(e);
            });
            viewModel.OpenStu = new Command(async (object e) =>
            {
                ExecuteOpenStu(e);
            });
        }

        private void ExecuteOpenStu(object e)
        {
            Stuleave p = e as Stuleave;
            // Only Regno and Name are copied into the MastudentsList, so SelectDate receives just
            // those two values.
            MastudentsList m = new MastudentsList();
            m.Regno = p.Regno;
            m.Name = p.Name;
            Navigation.PushAsync(new SelectDate(m));
        }

        private async void ExecuteOpenAction(object e)
        {
            Stuleave p = e as Stuleave;
            var result= await this.Navigation.ShowPopupAsync(new LeaveActions(p));
            // The list is reloaded only when the popup closes with a non-null result.
            if(result != null)
            {
                viewModel.GetLeavesCommand.Execute(this);
                // Reassigning ItemsSource also replaces any filtered list set by
                // SearchBar_TextChanged.
                dlist.ItemsSource = viewModel.Stuleave;
            }
           
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.GetLeavesCommand.Execute(this);
            dlist.ItemsSource = viewModel.Stuleave;
        }

        private async void Button_Clicked(object sender, EventArgs e)
        {
            string ids = "";
            foreach (Stuleave s in dlist.SelectedItems)
            {
                // Each id gets a leading colon, so ids 5 and 9 give ":5:9".
                ids = ids + ":" + s.Id;

            }
            // "A" marks approval; the reject handler below sends "R" for the same ids.
            await viewModel.VerifyHostalLeave(ids, "A");
            MessageOptions msg = new MessageOptions
            {
                Foreground = Color.Black,
                Font = Font.SystemFontOfSize(16),
                Message = "Leaves Approved."
            };

            ToastOptions options = new ToastOptions
            {
                MessageOptions = msg,
                Duration = TimeSpan.FromMilliseconds(2000),
                BackgroundColor = Color.Gold,
                IsRtl = false
            };


            await this.DisplayToastAsync(options);

            // The page is popped only after the toast has finished.
            await Navigation.PopAsync();
        }

        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            await Navigation.PushAsync(new LeaveList());
        }

        private void dlist_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
           // Both action buttons stay disabled while nothing is selected, which keeps them from
           // sending an empty id string.
           if(e.CurrentSelection.Count > 0)
            {
                btn1.IsEnabled = true;
                btn2.IsEnabled = true;
            }
            else
            {
                btn1.IsEnabled = false;
                btn2.IsEnabled = false;
            }
        }

        private async void Button_Clicked_1(object sender, EventArgs e)
        {
            string ids = "";
            foreach (Stuleave s in dlist.SelectedItems)
            {
                ids = ids + ":" + s.Id;

            }
            await viewModel.VerifyHostalLeave(ids, "R");
            MessageOptions msg = new MessageOptions
            {
                Foreground = Color.Black,
                Font = Font.SystemFontOfSize(16),
                Message = "Leaves Rejected."
            };

            ToastOptions options = new ToastOptions
            {
                MessageOptions = msg,
                Duration = TimeSpan.FromMilliseconds(2000),
                BackgroundColor = Color.Gold,
                IsRtl = false
            };


            await this.DisplayToastAsync(options);

            await Navigation.PopAsync();
        }

        private void SearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {
            // Each search filters the full Stuleave collection, not the last result. The text is
            // upper-cased and Contains is case-sensitive, so only names holding that upper-case
            // text match.
            dlist.ItemsSource = viewModel.Stuleave.Where(w => w.Name.Contains(e.NewTextValue.ToUpper()));
        }
    }
}
