/*
 * Lets the user pick a session and opens the student selection page for it. The page owns one view
 * model as its binding context. Each time the page appears it loads sessions only if none are
 * held, then binds the picker to that list. The button handler checks the selection before
 * navigating. Culture-aware month-name helpers are included.
 */
using Ixmenia.Shared;
using PrivaVel.ViewModels;
using System;
using System.Globalization;
using System.Security.Cryptography;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaVel.Views
{
    internal static class DateTimeExtensions
    {
        /// <summary>
        /// Uses the current culture, so a March date gives "March" under English culture.
        /// </summary>
        public static string ToMonthName(this DateTime dateTime)
        {
            return CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(dateTime.Month);
        }

        public static string ToShortMonthName(this DateTime dateTime)
        {
            return CultureInfo.CurrentCulture.DateTimeFormat.GetAbbreviatedMonthName(dateTime.Month);
        }
    }

    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectSession : ContentPage
    {
        SelectSessionViewModel viewModel;
        int _atntype = 1;
       public SelectSession()
        {
            InitializeComponent();
            viewModel = new SelectSessionViewModel();
            BindingContext = viewModel;
            _atntype = 1;
        }
        protected override async void OnAppearing()
        {
            base.OnAppearing();
            // Skipping the load when items exist keeps a return from the next page from reloading
            // the list.
            if (viewModel.SessionList.Count ==0)
            {
                await viewModel.LoadSessionsCommand.ExecuteAsync(null);

            }

            // Set after the awaited load so the picker shows the loaded items.
            picker.ItemsSource = viewModel.SessionList;

        }
        async  void Button_Clicked(object sender, EventArgs e)
        {
            SessionList list = (SessionList)picker.SelectedItem;

        if(list == null)
            {
                await DisplayAlert("Error", "Session Must Be select", "Ok");
                return;
            }

            // An item with a null or empty name is rejected like no selection.
            if (string.IsNullOrEmpty(list.Sesname))
            {
                await DisplayAlert("Error", "Session Must Be select", "Ok");
                return;
            }
            // PushAsync completes once the new page is shown, so busy clears then, not when the
            // user comes back.
            viewModel.IsBusy = true;
            await Navigation.PushAsync(new SelectStu(list.Sesname));
            viewModel.IsBusy = false;
        }
    }
}
