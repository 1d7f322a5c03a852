using PrivaVel.Models;
using PrivaVel.ViewModels;
using System;
using System.IO;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace PrivaVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyLeaves : ContentPage
    {
        public MyLeaves()
        {

            InitializeComponent();
            viewModel.OpenAttach = new Command((e) => { ExecuteOpenAttach(e); });
        }
        private async void ExecuteOpenAttach(object e)
        {
            Empleave _data = e as Empleave;
            string file = Path.Combine(FileSystem.CacheDirectory, "proof" + _data.Id + ".jpg");
            File.WriteAllBytes(file, _data.Proofdoc);
            await Launcher.OpenAsync(new Uri(file));
        }
        private void ToolbarItem_Clicked(object sender, System.EventArgs e)
        {
            Navigation.PushAsync(new ApplyLeave());
        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            viewModel.LoadMyLeavesCommand.Execute(null);
            viewModel.LoadBalanceLeaveCommand.Execute(null);
        }
    }
}
