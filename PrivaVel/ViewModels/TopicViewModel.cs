/*
 * Loads course-subject topics, the subtopics for a chosen id, and the user's own lecture plans,
 * and posts or deletes plans through the inherited data store. SelectTopics needs Course and
 * Subject set first and keeps a separate copy of what it loaded in AllTopics. PostMyPlans sends
 * Plan and moves to the confirmation route only when the store does not return "0". Each command
 * sets IsBusy while it runs.
 */
using CommunityToolkit.Mvvm.ComponentModel;
using CommunityToolkit.Mvvm.Input;
using Ixmenia.Shared;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace PrivaVel.ViewModels
{
    public partial class TopicViewModel : BaseViewModel
    {
        public TopicViewModel()
        {
            Topics = new ObservableCollection<Selecttopics>();
            MyTopics = new ObservableCollection<LectureplansView>();
            Plan = new Lectureplan();
            Subtopics = new ObservableCollection<SelectSubtopics>();
        }

        Ixmenia.Shared.CourseList course;
        public Ixmenia.Shared.CourseList Course { get { return course; } set { SetProperty(ref course, value); } }

        Ixmenia.Shared.SubjectList subject;
        public Ixmenia.Shared.SubjectList Subject { get { return subject; } set { SetProperty(ref subject, value); } }

        ObservableCollection<Selecttopics> topics;
        public ObservableCollection<Selecttopics> Topics { get { return topics; } set { SetProperty(ref topics, value); } }

        /// <summary>
        /// A separate collection copied from Topics after each load, so later edits to Topics do
        /// not change it.
        /// </summary>
        public ObservableCollection<Selecttopics> AllTopics { get; set; }

        /// <summary>
        /// The toolkit generates a Subtopics property with change notice from this field.
        /// </summary>
        [ObservableProperty]
        ObservableCollection<SelectSubtopics> subtopics;

        public ObservableCollection<LectureplansView> MyTopics { get; set; }

        public Lectureplan Plan { get; set; }

        public Command Delete { get; set; }

        /// <summary>
        /// Failures are only logged, and this method does not reload MyTopics, so the list keeps
        /// showing a deleted plan until LoadMyTopics runs again.
        /// </summary>
        [RelayCommand]
        private async Task DeletePlan(int id)
        {
            IsBusy = true;
            try
            {
                await dataStore.DeletePlan(id);
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        [RelayCommand]
        private async void SelectTopics()
        {
            IsBusy = true;
            try
            {
                // Course and Subject must be non-null; otherwise this throws, and the error is
                // only written to the console.
                var topics = await dataStore.GetTopics(Course.Id, Subject.Id);
                Topics.Clear();
                foreach (var item in topics)
                {
                    Topics.Add(item);
                }
                AllTopics = new ObservableCollection<Selecttopics>(Topics);
                OnPropertyChanged("Topics");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        [RelayCommand]
        private async void SelectSubTopics(int id)
        {
            IsBusy = true;
            try
            {
                var subtopics = await dataStore.GetSubTopics(id);
                Subtopics.Clear();
                foreach (var item in subtopics)
                {
                    Subtopics.Add(item);
                }

                // Raised by hand because the items change in place and the Subtopics reference
                // stays the same.
                OnPropertyChanged("Subtopics");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        [RelayCommand]
        private async void LoadMyTopics()
        {
            IsBusy = true;
            try
            {
                var plans = await dataStore.GetMyPlans();
                MyTopics.Clear();
                foreach (var item in plans)
                {
                    MyTopics.Add(item);
                }

                OnPropertyChanged("MyTopics");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                IsBusy = false;
            }
        }

        [RelayCommand]
        private async void PostMyPlans()
        {
            IsBusy = true;
            try
            {
                // A result of "0" means the plan was not saved, and any other string counts as
                // success and navigates to "ConfirmPlan".
                if (await dataStore.PostPlan(Plan) == "0")
                    await Shell.Current.DisplayAlert("Error", "Plan not saved. Please try again.", "Ok");
                else
                    await Shell.Current.GoToAsync("ConfirmPlan");
            }
            catch (Exception ex)
            {
                // Unlike the other commands in this class, an exception here is shown to the user
                // rather than only logged.
                await Shell.Current.DisplayAlert("Error", ex.Message, "Ok");
            }
            finally
            {
                IsBusy = false;
            }
        }
    }
}
