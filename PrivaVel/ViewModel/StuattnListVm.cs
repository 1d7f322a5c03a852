/*
 * Three nullable strings become change-notifying properties through the toolkit generator; for
 * example, leaveAlerts2 is exposed as LeaveAlerts2.
 */
using CommunityToolkit.Mvvm.ComponentModel;

namespace GNESAPP_PB
{
    public partial class StuattnListVm : ObservableObject
    {
        [ObservableProperty]
        public string? leaveAlerts;
        [ObservableProperty]
        public string? leaveAlerts2;
        [ObservableProperty]
        public string? subtopics;
    }
}
