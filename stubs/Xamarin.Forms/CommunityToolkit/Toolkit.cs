// Stand-in for Xamarin.CommunityToolkit: AvatarView, Popup with ShowPopupAsync, and toasts.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.CommunityToolkit.UI.Views.Options;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Helpers
{
    public static class XCT
    {
        public static void Init()
        {
        }
    }
}

namespace Xamarin.CommunityToolkit.UI.Views
{
    public class AvatarView : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(AvatarView));

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        /// <summary>
        /// TextColor, Color and CornerRadius are plain properties here, so they cannot be bound,
        /// unlike the toolkit's bindable ones.
        /// </summary>
        public Color TextColor { get; set; }
        public Color Color { get; set; }
        public CornerRadius CornerRadius { get; set; }
    }

    // A popup over the page; ShowPopupAsync finishes with what Dismiss is given.
    [ContentProperty("Content")]
    public class Popup : VisualElement
    {
        internal static readonly List<Popup> Shown = new List<Popup>();
        internal TaskCompletionSource<object> Result;
        View content;

        public View Content { get => content; set { content = value; Adopt(this, value); } }
        public Size Size { get; set; }

        internal override IEnumerable<Element> LogicalChildren => new Element[] { Content }.Where(c => c != null);

        public void Dismiss(object result)
        {
            Shown.Remove(this);
            Dispatcher.PopupCount = Shown.Count;
            Result?.TrySetResult(result);
        }
    }
}

namespace Xamarin.CommunityToolkit.UI.Views.Options
{
    public class MessageOptions
    {
        public string Message { get; set; }
        public Color Foreground { get; set; }
        public Font Font { get; set; }
    }

    public class ToastOptions
    {
        public MessageOptions MessageOptions { get; set; }
        public TimeSpan Duration { get; set; }
        public Color BackgroundColor { get; set; }
        public bool IsRtl { get; set; }
    }
}

namespace Xamarin.CommunityToolkit.Extensions
{
    public static class NavigationExtensions
    {
        public static Task<object> ShowPopupAsync(this INavigation navigation, Popup popup)
        {
            popup.Result = new TaskCompletionSource<object>();
            popup.Parent = Screen.Visible();
            Popup.Shown.Add(popup);
            Dispatcher.PopupCount = Popup.Shown.Count;
            return popup.Result.Task;
        }
    }

    public static class VisualElementExtensions
    {
        public static Task DisplayToastAsync(this VisualElement element, ToastOptions options)
        {
            // Only the message is kept, for the next screen; duration, colors, font and direction
            // are ignored and nothing is drawn.
            Dispatcher.Toast = options.MessageOptions.Message;
            return Task.CompletedTask;
        }
    }
}
