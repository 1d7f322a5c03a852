/*
 * Lists documents to download. The constructor builds an OtherViewModel, starts its
 * LoadDocsCommand and binds the list to its Docs collection. Tapping an entry opens its Url with
 * the system launcher.
 */
using Ixmenia.Shared;
using PrivaVel.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DocList : ContentPage
    {
        OtherViewModel viewModel;
        public DocList()
        {
            InitializeComponent();
            viewModel = new OtherViewModel();
            viewModel.LoadDocsCommand.Execute(null);
            dlist.ItemsSource = viewModel.Docs;
        }

        private async void dlist_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.CurrentSelection != null && e.CurrentSelection.Count > 0)
            {
                Downloads item = e.CurrentSelection[0] as Downloads;
                await Launcher.OpenAsync(item.Url);
                // Clearing the selection raises SelectionChanged again with an empty selection,
                // which the Count check above ignores, and it lets the same entry be tapped again.
                dlist.SelectedItem = null;
            }
        }
    }
}
