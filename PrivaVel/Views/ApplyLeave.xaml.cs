/*
 * Page for filling in and submitting a leave application. The constructor seeds the view model's
 * Leave with dates and times taken from the view model's GetDate. The image button lets the user
 * attach a camera or gallery photo, whose bytes go into Leave.Proofdoc. The toolbar item validates
 * Leave, copies it into LeaveData in the submitted format, runs PostLeaveCommand and opens
 * ConfirmLeave only when Response is "OK". Teacher pickers set the alternate teacher's code on
 * both records.
 */
using Ixmenia.Shared;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using PrivaVel.Services;
using System.IO;
using System.Linq;
using PrivaVel.Models;
using PrivaVel.ViewModels;
using Xamarin.CommunityToolkit.Extensions;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using SkiaSharp;

namespace PrivaVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class ApplyLeave : ContentPage
    {
        /// <summary>
        /// Decoded copy of the gallery image; only ShowGallery sets it.
        /// </summary>
        SKBitmap bitmap;
        IMediaService mediaService;
        /// <summary>
        /// The view model's date and time at page creation; the submit check uses its Date part to
        /// tell whether a short leave starts today.
        /// </summary>
        DateTime _date;
        /// <summary>
        /// Both dates default to that day; if GetDate gives 09:30, From and To times default to
        /// 10:30 and 11:30.
        /// </summary>
        public ApplyLeave()
        {
            InitializeComponent();
            _date = viewModel.GetDate();
            viewModel.Leave.Fdate = _date.Date;
            viewModel.Leave.Tdate = _date.Date;
            viewModel.Leave.Fromtime = _date.AddHours(1).TimeOfDay;
            viewModel.Leave.Totime = _date.AddHours(2).TimeOfDay;
            // Platform image service from DependencyService; ShowGallery uses it to resize picked
            // photos.
            mediaService = DependencyService.Get<IMediaService>();
        }
        private async void ImageButton_Clicked(object sender, EventArgs e)
        {
            // DisplayActionSheet returns the tapped label, so the checks below compare against the
            // same option strings.
            var action = await DisplayActionSheet("Select Option", "Cancel", null, "Choose from camera", "Choose from gallery");
            try
            {
                if (action.Equals("Choose from camera"))
                {
                    CaptureCamera();
                }
                if (action.Equals("Choose from gallery"))
                {
                    ShowGallery();
                }
            }
            catch (Exception ex)
            {

            }
        }
        /// <summary>
        /// Gallery path: reads the picked file fully into memory, resizes the bytes for Proofdoc
        /// and decodes the original bytes into the bitmap field. A cancelled pick returns early and
        /// leaves Proofdoc as it was.
        /// </summary>
        async void ShowGallery()
        {
            try
            { 
                FileResult result = await MediaPicker.PickPhotoAsync();
                if (result == null)
                {
                    return;
                }
                string filepath = Path.Combine(FileSystem.CacheDirectory, result.FileName); 
                using var stream = await result.OpenReadAsync();
                if (stream !=null)
                {
                    MemoryStream ms = new MemoryStream();
                    // Rewinds before copying so the whole file is read into the MemoryStream.
                    stream.Position = 0;
                    stream.CopyTo(ms);
                    var data =ms.ToArray();
                    data = mediaService.ResizeImage(data,600,500);
                    viewModel.Leave.Proofdoc = data;
                    // CopyTo leaves the MemoryStream at its end, so it is rewound before
                    // SKBitmap.Decode reads it.
                    ms.Seek(0, System.IO.SeekOrigin.Begin);
                    bitmap = SKBitmap.Decode(ms);
                }
            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", $"Error occured.try again.", "OK");
            }
        }
        /// <summary>
        /// Camera path: stores the captured photo's unresized bytes as Proofdoc and its file name
        /// on LeaveData; a null photo, as on a cancelled capture, changes nothing.
        /// </summary>
        async Task LoadPhotoAsync(FileResult vphoto)
        {
            if (vphoto == null)
            {
                return;
            }
            try
            {
                var path = Path.Combine(FileSystem.CacheDirectory, vphoto.FileName);
                using var stream =await vphoto.OpenReadAsync();
                MemoryStream ms = new MemoryStream();
                stream.Position = 0;
                await stream.CopyToAsync(ms); 
                ms.Seek(0, System.IO.SeekOrigin.Begin);
                var imgdata = ms.ToArray();
                viewModel.Leave.Proofdoc = imgdata;
                viewModel.LeaveData.Filename = vphoto.FileName;
                stream.Close();

            }
            catch (Exception ex)
            {
                await DisplayAlert("Error", $"Error occured.try again.", "OK");
            }
        }
        /// <summary>
        /// Missing camera support and denied permission each get their own alert; any other
        /// exception is logged and shown as a generic error.
        /// </summary>
        public async void CaptureCamera()
        {
            FileResult photo;
            try
            {
                var opt = new MediaPickerOptions();
                opt.Title = "Get Medical Proof Document";
                photo = await MediaPicker.CapturePhotoAsync(opt);
                await LoadPhotoAsync(photo);
            }
            catch (FeatureNotSupportedException fnsEx)
            {
                // Feature is not supported on the device
                await DisplayAlert("No Camera", ":( No camera avaialble.", "OK");
            }
            catch (PermissionException pEx)
            {
                // Permissions not granted
                await DisplayAlert("No Camera", ":( No camera permission avaialble.", "OK");
            }
            catch (Exception ex)
            {
                Console.WriteLine($"CapturePhotoAsync THREW: {ex.Message}");
                await DisplayAlert("Error", $"Error occured.try again.", "OK");
            }
        }
        /// <summary>
        /// Checks run in order and each failure shows one alert and stops: alternate teacher for
        /// leave types other than Short Leave, date order, start time, reason, leave type.
        /// </summary>
        private async void ToolbarItem_Clicked(object sender, EventArgs e)
        {
            // Read fresh on each tap, so the start-time check compares against the current time,
            // not the time the page opened.
            var time = viewModel.GetDate().TimeOfDay;
            if (viewModel.Leave.Leavetype != "Short Leave")
            {
                if (viewModel.Leave.Empcode == null)
                {
                    await DisplayAlert("Info", "Alternate Teacher must be select.", "Ok");
                    return;
                }
            }
            if (viewModel.Leave.Fdate > viewModel.Leave.Tdate)
            {
                await DisplayAlert("Info", "Invalid date range.", "Ok");
                return;
            }
            // Example: Fromtime 10:30 with the current time 11:00 gives minus 30 minutes, which is
            // rejected below when the leave is for today.
            var fromtime = viewModel.Leave.Fromtime - time;
            if (viewModel.Leave.Leavetype == "Short Leave")
            {
                if (viewModel.Leave.Fdate ==  _date.Date)
                {
                    if (fromtime.Value < TimeSpan.Zero)
                    {
                        await DisplayAlert("Info", "From Time must be a upcomming time.", "Ok");
                        return;
                    }
                }
            }
            

            if(string.IsNullOrEmpty(viewModel.Leave.Sturemarks))
            {
                await DisplayAlert("Info", "Reason must be specify", "Ok");
                return;
            }
            
            if (string.IsNullOrEmpty(viewModel.Leave.Leavetype))
            {
                await DisplayAlert("Info", "Leave type must be specify", "Ok");
                return;
            }
            try
            {
                viewModel.IsBusy = true;
                viewModel.LeaveData.Remarks =viewModel.Leave.Sturemarks;
                viewModel.LeaveData.Leavetype = viewModel.Leave.Leavetype;
                viewModel.LeaveData.Proofdoc = viewModel.Leave.Proofdoc;
                viewModel.LeaveData.Fdate = viewModel.Leave.Fdate.GetDate2();
                // A null or false Inhospital1 both become "N".
                viewModel.LeaveData.Inhospital1 = viewModel.Leave.Inhospital1 == true ? "Y" : "N";
                // A short leave covers one day, so its end date is copied from Fdate and its times
                // are sent as strings; other types send empty times and the chosen end date.
                if (viewModel.Leave.Leavetype == "Short Leave")
                {
                    viewModel.LeaveData.Fromtime = viewModel.Leave.Fromtime.ToString();
                    viewModel.LeaveData.Totime = viewModel.Leave.Totime.ToString();
                    viewModel.LeaveData.Tdate = viewModel.Leave.Fdate.GetDate2(); 
                }
                else
                {
                    viewModel.LeaveData.Fromtime = string.Empty;
                    viewModel.LeaveData.Totime = string.Empty;
                    viewModel.LeaveData.Tdate = viewModel.Leave.Tdate.GetDate2();
                }
                viewModel.LeaveData.Empno = MyUtils.EmpCode;
                viewModel.LeaveData.Altteacher = viewModel.Leave.Empcode;
                // Medical leave gets a generic image MIME type and a file name of LoginId, a dash
                // and the current time as ddMMyyyyHHmm.
                if(viewModel.LeaveData.Leavetype == "Medical")
                {
                    viewModel.LeaveData.Mimetype = "image/*";
                    viewModel.LeaveData.Filename = string.Format("{0}-{1}",MyUtils.LoginId , DateTime.Now.ToString("ddMMyyyyHHmm"));
                }
                // Response is read right after Execute; only the exact string "OK" counts as
                // success, and an empty Response gets a default message.
                viewModel.PostLeaveCommand.Execute(null);
                if(viewModel.Response!="OK")
                {
                    await DisplayAlert("Error", string.IsNullOrEmpty(viewModel.Response) ? "Leave not submitted. Please try again." : viewModel.Response, "Ok");
                    viewModel.IsBusy = false;
                    return;
                }
                viewModel.IsBusy = false;
                await Navigation.PushAsync(new ConfirmLeave());

            }
            catch(Exception ex)
            {
                viewModel.IsBusy = false;
                await DisplayAlert("Error", ex.Message, "Ok");
            }

        }

        private void picker_SelectedIndexChanged(object sender, EventArgs e)
        {
            
        }
        /// <summary>
        /// Assumes the selected value is a Teachers item and keeps its EmCd as the alternate
        /// teacher.
        /// </summary>
        private void comboBox_SelectionChanged(object sender, Syncfusion.XForms.ComboBox.SelectionChangedEventArgs e)
        {
            var values = e.Value as Teachers;
            viewModel.Leave.Empcode = values.EmCd;
        }

        /// <summary>
        /// Setting the start date also moves the end date to it, so the end is never left before a
        /// newly chosen start.
        /// </summary>
        private void DatePicker_DateSelected(object sender, DateChangedEventArgs e)
        {
            todate.Date = e.NewDate;
            viewModel.Leave.Tdate = e.NewDate;
        }

        /// <summary>
        /// Popup path: a non-null result is accepted only if MyUtils.teacher is set; that teacher's
        /// code goes to both Leave and LeaveData, while the label shows the name from the returned
        /// item.
        /// </summary>
        private async void Button_Clicked(object sender, EventArgs e)
        {
            var result=await Navigation.ShowPopupAsync(
    new selectTeacher(viewModel));
            if(result!=null)
            {
                if(MyUtils.teacher!=null)
                {
                    var returnItem = result as Teachers; 
                    viewModel.Leave.Empcode = MyUtils.teacher?.EmCd;
                    viewModel.LeaveData.Altteacher = MyUtils.teacher?.EmCd;
                    lblteacher.Text = returnItem.EmNm;
                }
            }
        }
    }
}
