/*
 * Gives every view model a MockDataStore and an IsBusy flag, and routes property notifications to
 * one PropertyChanged event. SetProperty stores a value only when it differs and then raises that
 * event. The string overload of OnPropertyChanged raises it directly, and the override forwards
 * toolkit-generated notifications to it.
 */
using PrivaVel.Models;
using PrivaVel.Services;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using CommunityToolkit.Mvvm.ComponentModel;
using Xamarin.Forms;

namespace PrivaVel.ViewModels
{
    /// <summary>
    /// Listing INotifyPropertyChanged again maps the interface's event to the PropertyChanged
    /// declared below, so subscribers that go through the interface hear that event rather than the
    /// one ObservableObject declares.
    /// </summary>
    public class BaseViewModel : ObservableObject, INotifyPropertyChanged
    {
        public MockDataStore dataStore
        {
            get;set;
        }
        bool isBusy = false;
        public BaseViewModel()
        {
            dataStore = new MockDataStore();

            // Any user type other than TEACHER gets a second SetService call, with MEDICAL, after
            // the college one.
            dataStore.SetService(MyUtils.College);
            if(MyUtils.UserType != "TEACHER")
            {
                dataStore.SetService("MEDICAL");
            }

        }
        public bool IsBusy
        {
            get { return isBusy; }
            set { SetProperty(ref isBusy, value); }
        }

        string title = string.Empty;
        public string Title
        {
            get { return title; }
            set { SetProperty(ref title, value); }
        }

        protected bool SetProperty<T>(ref T backingStore, T value,
            [CallerMemberName] string propertyName = "",
            Action onChanged = null)
        {
            // Equal values return false with no notification; for example, setting IsBusy to false
            // while it is already false.
            if (EqualityComparer<T>.Default.Equals(backingStore, value))
                return false;

            backingStore = value;
            onChanged?.Invoke();
            OnPropertyChanged(propertyName);
            return true;
        }

        public new event PropertyChangedEventHandler PropertyChanged;

        protected new void OnPropertyChanged([CallerMemberName] string propertyName = "")
        {
            var changed = PropertyChanged;
            if (changed == null)
                return;

            changed.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        // the generated [ObservableProperty] setters notify here: hand them on to the event the bindings hear
        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            base.OnPropertyChanged(e);
            PropertyChanged?.Invoke(this, e);
        }
    }
}
