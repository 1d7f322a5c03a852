/*
 * Displays a report page whose web view loads the given address under the given title, or shows
 * the XAML defaults when no arguments are passed.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppReports : ContentPage
    {
     

       public AppReports()
        {
            InitializeComponent();           
        }

        public AppReports(string title,string repurl)
        {
            // This call must run first, because InitializeComponent assigns mywebview before its
            // source is set.
            InitializeComponent();
            Title = title;
            mywebview.Source = repurl;
        }
    }
}
