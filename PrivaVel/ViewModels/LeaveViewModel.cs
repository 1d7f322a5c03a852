/*
 * Loads and acts on student leave records through the inherited dataStore. GetLeaves and
 * GetLeavesList await a fetch and refill the same Stuleave collection in place. GetLeaves also
 * sets ShowVerify from the result and MyUtils.HostalId. UpdateLeave blocks on ApproveLeave using
 * the id field and the Approve and Remarks values the view sets. VerifyLeave and VerifyHostalLeave
 * await their calls.
 */
using PrivaVel.Models;
using System;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using Xamarin.Forms;
using CommunityToolkit.Mvvm.Input;

namespace PrivaVel.ViewModels
{
    public partial class LeaveViewModel : BaseViewModel
    {
        /// <summary>
        /// Leave identifier that UpdateLeave passes to ApproveLeave; set it before running that
        /// command.
        /// </summary>
        public int id;
        ObservableCollection<Stuleave> stuleave;
        public ObservableCollection<Stuleave> Stuleave
        {
            get
            {
                return stuleave;
            }
            set => base.SetProperty(ref stuleave, value);
        }

        public Command OpenAction
        {
            get;set;
        }

        public Command OpenStu
        {
            get;set;
        }

        public string Approve
        {
            get;set;
        }

        public string Remarks
        {
            get;set;
        }

        


        bool showVerify;

        public bool ShowVerify
        {
            get
            {
                return showVerify; 
            }
            set => base.SetProperty(ref showVerify, value);
        }

        public LeaveViewModel()
        {
            Stuleave = new ObservableCollection<Stuleave>();
        }

        /// <summary>
        /// Returning Task lets the toolkit generate an asynchronous command for this method, which
        /// awaits the call before clearing IsBusy.
        /// </summary>
        [RelayCommand]
        private async Task VerifyLeave()
        {
            IsBusy = true;
            await dataStore.VerifyLeave();
            IsBusy = false;
        }

        /// <summary>
        /// Not a generated command: callers pass the leave id and the action text and await it
        /// directly.
        /// </summary>
        public async Task VerifyHostalLeave(string lid,string action)
        {
            IsBusy = true;
            await dataStore.VerifyHostalLeave(lid,action);
            IsBusy = false;
        }
        

        [RelayCommand]
        private void UpdateLeave()
        {
            IsBusy = true;
            _ = Task.Run(async () =>
            {
                return await dataStore.ApproveLeave(id,Approve,Remarks);
            }).Result;
            IsBusy = false;
        }
        
        [RelayCommand]
        private async void GetLeaves()
        {
            IsBusy = true;
            try
            {
                // If the fetch throws, the catch skips the clear and refill, so earlier items stay
                // in the list.
                var ses = await dataStore.GetStuLeave();
                Stuleave.Clear();
                foreach (var s in ses)
                    Stuleave.Add(s);                
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            IsBusy = false;
            OnPropertyChanged("Stuleave");
            // Verification shows only with at least one leave and MyUtils.HostalId above 0; for
            // example, three leaves with HostalId 0 leave it false.
            ShowVerify = false;
            if(Stuleave.Count > 0 && MyUtils.HostalId > 0)
            {
                ShowVerify = true;
            }
            OnPropertyChanged("ShowVerify");
        }

        [RelayCommand]
        private async void GetLeavesList()
        {
            IsBusy = true;
            try
            {
                var ses = await dataStore.GetStuLeaveList();
                Stuleave.Clear();
                
                foreach (var s in ses)
                    Stuleave.Add(s);
                OnPropertyChanged("Stuleave");
            }
            catch (Exception ex)
            {
                Console.WriteLine(ex.Message);
            }
            finally
            {
                // Runs on success or failure, whereas GetLeaves resets IsBusy after its catch.
                // This method leaves ShowVerify as it was.
                IsBusy = false;
            }
        }       

    }
}
