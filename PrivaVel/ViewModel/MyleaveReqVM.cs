/*
 * Exposes two nullable strings as generated observable properties, Myleavelist and
 * Balanceleavelist.
 */
using CommunityToolkit.Mvvm.ComponentModel;


namespace GNESAPP_PB
{
    public partial class MyleaveReqVM : ObservableObject
    {
        [ObservableProperty]
        public string? myleavelist;
        [ObservableProperty]
        public string? balanceleavelist;
    }
}
