/*
 * Shows one month at a time for one of two callers, chosen by the constructor used. The
 * parameterless constructor loads dates, and tapping a subject pushes an attendance list for the
 * calendar's selected date. The student constructor loads that student's attendance and a chart.
 * The option field records which constructor ran, and OnAppearing acts on it. The previous and
 * next taps move the date by one month, update the label, calendar and view model together, then
 * reload the chart.
 */
using PrivaVel.Models;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Ixmenia.Shared;

namespace PrivaVel.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class SelectDate : ContentPage
    {
        private MastudentsList _regno;
        /// <summary>
        /// 0 is set by the parameterless constructor and 1 by the student constructor; OnAppearing
        /// runs different load commands for each.
        /// </summary>
        private int option;
        private DateTime date;
        public SelectDate()
        {
            InitializeComponent();
            option = 0;
            date = DateTime.Now;
            lblmname.Text = date.ToMonthName();
            viewModel.OpenSubject = new Command(e => ExecuteOpenSubject(e));
            
        }
        void ExecuteOpenSubject(object e)
        {
            AtnModel datum = e as AtnModel;
            // Pairs the calendar's current selection with the tapped item's Title to open the
            // list.
            Navigation.PushAsync(new AtnList(scal.SelectedDate,datum.Title));
        }

        public SelectDate(MastudentsList regno)
        {
            InitializeComponent();
            viewModel.ViewChart = true;
            _regno = regno;
            option = 1;
            date = DateTime.Now;
            lblmname.Text = date.ToMonthName();
            viewModel.Month = DateTime.Now.Month;
            viewModel.Year = DateTime.Now.Year;
            viewModel.StuRegno = regno.Regno;
            

        }
        protected override void OnAppearing()
        {
            base.OnAppearing();
            if (option == 0)
            {
                viewModel.LoadDatesCommand.Execute(null);
                Title = "Select Date";

            }
            if (option == 1)
            {
                viewModel.LoadAtnBystuCommand.Execute(_regno.Regno);
                viewModel.StuRegno = _regno.Regno;
                viewModel.Atype = "Regular";
                // Month then year digits, so March 2024 gives "032024", the same shape the month
                // buttons build.
                viewModel.Mdate = System.DateTime.Now.ToString("MMyyyy");
                viewModel.ViewChart = true;
                viewModel.LoadChartCommand.Execute(null);
                Title = _regno.Name;
            }
        }
        private void Prevbtn_Tapped(object sender, EventArgs e)
        {
            // AddMonths clamps the day, so March 31 minus one month lands on February 28 or 29,
            // keeping month and year correct.
            date = date.AddMonths(-1);
            lblmname.Text = date.ToMonthName();
            scal.Month = date.Month;
            scal.Year = date.Year;
            viewModel.Month = date.Month;
            viewModel.Year = date.Year;
            viewModel.Atype = "Regular";
            // D2 pads single-digit months: month 3 of 2024 gives "03" + "2024" = "032024".
            viewModel.Mdate = scal.Month.ToString("D2") + scal.Year.ToString();
            viewModel.LoadChartCommand.Execute(null);
        }

        private void Nxbtn_Tapped(object sender, EventArgs e)
        {
            date = date.AddMonths(1);
            lblmname.Text = date.ToMonthName();
            scal.Month = date.Month;
            scal.Year = date.Year;
            viewModel.Month = date.Month;
            viewModel.Year = date.Year;
            viewModel.Atype = "Regular";
            viewModel.Mdate = scal.Month.ToString("D2") + scal.Year.ToString();
            viewModel.LoadChartCommand.Execute(null);
        }
    }
}
