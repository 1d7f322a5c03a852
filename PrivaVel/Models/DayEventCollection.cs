/*
 * List of events for one calendar day that can also carry its own indicator colors, through
 * IPersonalizableDayEvent, for the calendar plugin to read. It inherits every list operation, and
 * the four nullable colors stay null unless set.
 */
using System.Collections.Generic;
using Xamarin.Forms;
using Xamarin.Plugin.Calendar.Interfaces;

namespace PrivaVel.Models
{
    public class DayEventCollection<T> : List<T>, IPersonalizableDayEvent
    {
        public DayEventCollection() { }
        /// <summary>
        /// Sets only the two indicator colors and starts with an empty list. The text colors stay
        /// null.
        /// </summary>
        public DayEventCollection(Color? eventIndicatorColor, Color? eventIndicatorSelectedColor)
        {
            EventIndicatorColor = eventIndicatorColor;
            EventIndicatorSelectedColor = eventIndicatorSelectedColor;
        }
        public DayEventCollection(IEnumerable<T> collection) : base(collection) { }
        public DayEventCollection(int capacity) : base(capacity) { }
        public Color? EventIndicatorColor { get; set; }
        public Color? EventIndicatorSelectedColor { get; set; }
        public Color? EventIndicatorTextColor { get; set; }
        public Color? EventIndicatorSelectedTextColor { get; set; }
    }
}
