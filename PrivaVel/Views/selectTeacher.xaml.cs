/*
 * Teacher-picking popup fed by the ApplyLeaveViewModel passed in. It starts the model's teacher
 * load and binds the list to Teachers. Closing it returns null as the popup result, while picking
 * a teacher returns that teacher.
 */
using Ixmenia.Shared;
using PrivaVel.ViewModels;
using System;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class selectTeacher : Popup
    {
        public selectTeacher(ApplyLeaveViewModel viewModel)
        {
            InitializeComponent();
            viewModel.LoadTeachersCommand.Execute(null);
            dlist.ItemsSource = viewModel.Teachers;
        }
        private void closebtn_Clicked(object sender, EventArgs e)
        {
            Dismiss(null);
        }

        private void dlist_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.CurrentSelection != null && e.CurrentSelection.Count > 0)
            {
                // The pick is kept in the static MyUtils.teacher as well as returned. Closing the
                // popup without a pick leaves that field holding the previous pick.
                MyUtils.teacher = e.CurrentSelection[0] as Teachers;
                Dismiss(MyUtils.teacher);
            }
        }
    }
}
