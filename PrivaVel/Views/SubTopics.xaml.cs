/*
 * Page that keeps the id passed to its constructor and sends it to viewModel's
 * SelectSubTopicsCommand whenever the page appears.
 */
using PrivaVel.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SubTopics : ContentPage
    {
        int _id = 0;
        public SubTopics(int id)
        {
            InitializeComponent();
            _id = id;
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            // This runs on every appearance, not only the first, so the command runs again with
            // the same id each time the user comes back to this page.
            viewModel.SelectSubTopicsCommand.Execute(_id);
        }
        private void txtsearch_TextChanged(object sender, TextChangedEventArgs e)
        {

        }

        private void dlist_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
    }
}
