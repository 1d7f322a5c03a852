/*
 * Lets the user pick a topic for a given course and subject and save it as a plan entry with a
 * date. Topics load through the view model when the page appears, and the search box filters
 * AllTopics into the shown Topics. Tapping a topic stores its id in tid, and the toolbar button
 * copies the ids, user, date and status into Plan before posting it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PrivaVel.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class Addtopic : ContentPage
    {
        /// <summary>
        /// Null or 0 means no topic is chosen yet. The constructor sets it to null, and the save
        /// handler rejects both values.
        /// </summary>
        private int? tid = 0;

        public Addtopic(Ixmenia.Shared.CourseList course, Ixmenia.Shared.SubjectList subs)
        {
            InitializeComponent();
            cdetail.IsVisible = true;
            viewModel.Course = course;
            viewModel.Subject = subs;
            ldate.Date = DateTime.Now;
            tid = null;
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.SelectTopicsCommand.Execute(null);
        }

        private void txtsearch_TextChanged(object sender, TextChangedEventArgs e)
        {
            try
            {
                // This is a case-insensitive substring match against the full list, so empty text
                // shows every topic again. If this line throws, the shown list stays as it was.
                List<Ixmenia.Shared.Selecttopics> s = viewModel.AllTopics.Where(w => w.Topic.ToLower().Contains(e.NewTextValue.ToLower())).ToList();
                viewModel.Topics = new System.Collections.ObjectModel.ObservableCollection<Ixmenia.Shared.Selecttopics>(s);
            }
            catch (Exception) { }
        }

        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            if (tid == null || tid == 0)
            {
                await DisplayAlert("Error", "Topic must be select to save.", "Ok");
                return;
            }
            viewModel.Plan.Subjectid = viewModel.Subject.Id;
            viewModel.Plan.Courseid = viewModel.Course.Id;
            viewModel.Plan.Userid = MyUtils.LoginId;
            viewModel.Plan.Topicid = tid;
            viewModel.Plan.Ldate = ldate.Date;
            viewModel.Plan.Status = "Y";
            viewModel.PostMyPlansCommand.Execute(null);
        }

        private void dlist_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (e.CurrentSelection.Count > 0)
            {
                Ixmenia.Shared.Selecttopics slist = e.CurrentSelection[0] as Ixmenia.Shared.Selecttopics;
                tid = slist.Id;
                // Only topics with a positive Stopics count open the sub-topics page, which
                // receives the chosen id.
                if (slist.Stopics > 0)
                    Navigation.PushModalAsync(new SubTopics(tid.Value));
            }
        }
    }
}
