/*
 * Code-behind for a page listing the user's topics: it reloads the list whenever the page appears,
 * asks for confirmation before deleting a plan and then reloads, and opens course selection from
 * the toolbar.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PrivaVel.ViewModels;
using Ixmenia.Shared;

namespace PrivaVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Mytopics : ContentPage
    {
        public Mytopics()
        {
            InitializeComponent();
            // The view model's Delete command routes here so the confirmation dialog runs before
            // any deletion.
            viewModel.Delete = new Command(async (e) => { ExecuteDelete(e); });
        }
        private async void ExecuteDelete(object e)
        {
            if(await DisplayAlert("Delete", "Are you sure?","Yes","No"))
            {
                var item = e as LectureplansView;
                await viewModel.DeletePlanCommand.ExecuteAsync(item.Id);
                // The list is reloaded only after the delete finishes.
                viewModel.LoadMyTopicsCommand.Execute(null);
            }
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // Reloading on every appearance also refreshes the list when returning from a pushed
            // page.
            viewModel.LoadMyTopicsCommand.Execute(null);
        }

        private void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            Navigation.PushAsync( new SelectCourse(1));
        }
    }
}
