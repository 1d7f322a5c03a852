/*
 * Routes menu choices from the bound view model's OpenPage command to other pages, reloads the
 * chart each time the page appears, and opens an AtnList for a tapped chart entry, passing that
 * entry's Sname and the current time.
 */
using System;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PrivaVel.ViewModels;

namespace PrivaVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AtnMain : ContentPage
    {
        public AtnMain()
        {
            InitializeComponent();
            // The command is assigned after InitializeComponent, so the page content is built
            // first.
            this.viewModel.OpenPage = new Command(e => ExecuteOpenPage(e));
        }
        async void ExecuteOpenPage(object e)
        {
            // The command parameter picks the destination page, and keys that match no case
            // navigate nowhere.
            switch (e.ToString())
            {
                case "student":
                    await Navigation.PushAsync(new SelectSession());
                    break;
                case "date":
                    await Navigation.PushAsync(new SelectDate());
                    break;
                case "daily":
                    await Navigation.PushAsync(new RepByDate());
                    break;
                case "new":
                    // These checks are separate ifs, so a user type matching none of the three
                    // values stays on this page.
                    if (MyUtils.UserType == "TEACHER")
                    {
                        await Shell.Current.GoToAsync("SelectCourse");
                    }
                    if (MyUtils.UserType == "HOSTAL")
                    {
                        await Navigation.PushAsync(new GenAtn(2));
                    }
                    if (MyUtils.UserType == "DRIVER")
                    {
                        await Navigation.PushAsync(new GenAtn(3));
                    }
                    break;
                default:
                    break;
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This also runs when returning from pushed pages, so the chart is refreshed each
            // time.
            viewModel.LoadChart.Execute(null);
        }

        private void dlist_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // An empty selection, such as after the selection is cleared, opens nothing.
            if (e.CurrentSelection.Count == 0)
                return;
            Ixmenia.Shared.AtnChart curr = e.CurrentSelection.ElementAt(0) as Ixmenia.Shared.AtnChart;
            Navigation.PushAsync(new AtnList(DateTime.Now, curr.Sname));
        }
    }
}
