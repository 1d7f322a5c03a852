/*
 * Holds a hospital leave request as string fields, and the toolkit's source generator turns each
 * field into a change-notifying property for data binding, which is why the class must stay
 * partial.
 */
using CommunityToolkit.Mvvm.ComponentModel;


namespace GNESAPP_PB
{
    public partial class HosLeaveRequestVM : ObservableObject
    {
        /// <summary>
        /// Generated property names capitalize the field's first letter, so empcode is exposed as
        /// Empcode.
        /// </summary>
        [ObservableProperty]
        public string empcode;
        [ObservableProperty]
        public string inhospital1;
        [ObservableProperty]
        public string inhospital2;
        [ObservableProperty]
        public string approvehos;
        [ObservableProperty]
        public string apphoson;
        [ObservableProperty]
        public string appbyhos;
        [ObservableProperty]
        public string hosremarks;
        [ObservableProperty]
        public string? teachers;
    }
}
