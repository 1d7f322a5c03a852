// Stand-in for Xamarin.Plugin.Calendar: a month of days, the days that have events, and the chosen day's events.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Xamarin.Forms;
using Xamarin.Plugin.Calendar.Models;

namespace Xamarin.Plugin.Calendar.Interfaces
{
    public interface IPersonalizableDayEvent
    {
        Color? EventIndicatorColor { get; set; }
        Color? EventIndicatorSelectedColor { get; set; }
        Color? EventIndicatorTextColor { get; set; }
        Color? EventIndicatorSelectedTextColor { get; set; }
    }
}

namespace Xamarin.Plugin.Calendar.Models
{
    public class EventCollection : Dictionary<DateTime, ICollection>
    {
    }
}

namespace Xamarin.Plugin.Calendar.Controls
{
    public class Calendar : ContentView
    {
        public static readonly BindableProperty EventsProperty = BindableProperty.Create(nameof(Events), typeof(EventCollection), typeof(Calendar));
        public static readonly BindableProperty SelectedDateProperty = BindableProperty.Create(nameof(SelectedDate), typeof(DateTime?), typeof(Calendar), DateTime.Today, BindingMode.TwoWay);
        public static readonly BindableProperty MonthProperty = BindableProperty.Create(nameof(Month), typeof(int), typeof(Calendar), DateTime.Today.Month, BindingMode.TwoWay);
        public static readonly BindableProperty YearProperty = BindableProperty.Create(nameof(Year), typeof(int), typeof(Calendar), DateTime.Today.Year, BindingMode.TwoWay);

        public EventCollection Events { get => (EventCollection)GetValue(EventsProperty); set => SetValue(EventsProperty, value); }
        public DateTime? SelectedDate { get => (DateTime?)GetValue(SelectedDateProperty); set => SetValue(SelectedDateProperty, value); }
        public int Month { get => (int)GetValue(MonthProperty); set => SetValue(MonthProperty, value); }
        public int Year { get => (int)GetValue(YearProperty); set => SetValue(YearProperty, value); }
        /// <summary>
        /// EventTemplate, EventIndicatorColor and the flags below are plain properties in this
        /// stub, unlike the plugin, where they are bindable properties, so here they can be set but
        /// not bound.
        /// </summary>
        public DataTemplate EventTemplate { get; set; }
        public Color EventIndicatorColor { get; set; }
        public bool CalendarSectionShown { get; set; } = true;
        public bool FooterArrowVisible { get; set; } = true;
        public bool ShowMonthPicker { get; set; } = true;
        public bool ShowYearPicker { get; set; } = true;

        // The shown month's days that have events, with the colour their indicator takes.
        internal IEnumerable<KeyValuePair<DateTime, Color>> EventDays()
        {
            return (Events ?? new EventCollection())
                .Where(e => e.Key.Month == Month && e.Key.Year == Year)
                .OrderBy(e => e.Key)
                .Select(e => new KeyValuePair<DateTime, Color>(e.Key.Date, (e.Value as Interfaces.IPersonalizableDayEvent)?.EventIndicatorColor ?? EventIndicatorColor));
        }

        // The chosen day's events, each through EventTemplate.
        internal IEnumerable<View> SelectedDayEvents()
        {
            var events = Events?.FirstOrDefault(e => e.Key.Date == SelectedDate?.Date).Value;
            foreach (var item in events?.Cast<object>() ?? Enumerable.Empty<object>())
            {
                var view = EventTemplate?.CreateContent() as View ?? new Label { Text = item.ToString() };
                view.BindingContext = item;
                view.Parent = this;
                yield return view;
            }
        }
    }
}
