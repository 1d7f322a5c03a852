// Stand-in for the Android phone: launches the app's launcher activity, shows the screen as text, and takes a person's taps and typing.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Xml.Linq;
using SkiaSharp;
using Xamarin.CommunityToolkit.UI.Views;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.DataGrid;
using Calendar = Xamarin.Plugin.Calendar.Controls.Calendar;
using Syncfusion.XForms.TextInputLayout;

namespace Device
{
    public class Phone
    {
        class Target
        {
            public object Item;
            public string Label;
            public string Verb;
            public Action<string> Act;
        }

        readonly List<Target> targets = new List<Target>();
        int opened;

        public Phone(string folder)
        {
            Folder = Path.GetFullPath(folder);
        }

        public string Folder { get; }

        // Starts the app as the launcher does: its MainLauncher activity's OnCreate, on this thread as the main thread.
        public void Launch()
        {
            Dispatcher.Reset();
            Popup.Shown.Clear();
            DeviceState.Opened.Clear();
            opened = 0;
            DeviceState.Folder = Folder;
            var pictures = Directory.CreateDirectory(Path.Combine(Folder, "Pictures")).FullName;
            // An empty Pictures folder gets one generated 800x600 JPEG, so
            // MediaPicker.PickPhotoAsync, which returns the first file there, has a photo to give;
            // a new phone's gallery starts empty.
            if (Directory.GetFiles(pictures).Length == 0)
                SamplePicture(Path.Combine(pictures, "proof.jpg"));
            var manifest = XDocument.Load(Path.Combine(AppContext.BaseDirectory, "Properties", "AndroidManifest.xml")).Root;
            XNamespace android = "http://schemas.android.com/apk/res/android";
            DeviceState.VersionCode = (string)manifest.Attribute(android + "versionCode");
            DeviceState.VersionName = (string)manifest.Attribute(android + "versionName");
            var activity = Assembly.Load("PrivaVel.Android").GetTypes()
                .First(t => t.GetCustomAttribute<Android.App.ActivityAttribute>()?.MainLauncher == true);
            var instance = Activator.CreateInstance(activity);
            // Only OnCreate is called, with a null bundle; a real launcher goes on to OnStart and
            // OnResume, which are never called here.
            activity.GetMethod("OnCreate", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(instance, new object[] { null });
            Dispatcher.RunUntilIdle();
        }

        static void SamplePicture(string path)
        {
            using (var bitmap = new SKBitmap(800, 600))
            using (var canvas = new SKCanvas(bitmap))
            {
                canvas.Clear(SKColors.LightYellow);
                canvas.DrawRect(100, 100, 600, 400, new SKPaint { Color = SKColors.SteelBlue });
                using (var image = SKImage.FromBitmap(bitmap))
                using (var data = image.Encode(SKEncodedImageFormat.Jpeg, 90))
                    File.WriteAllBytes(path, data.ToArray());
            }
        }

        public bool Online
        {
            get => DeviceState.Online;
            set => DeviceState.Online = value;
        }

        // Runs one command a person gives, waits until the app is idle, and answers with the screen.
        public string Do(string line)
        {
            var parts = line.Trim().Split(new[] { ' ' }, 2);
            var verb = parts[0].ToLowerInvariant();
            var rest = parts.Length > 1 ? parts[1].Trim() : "";
            string problem = null;
            try
            {
                switch (verb)
                {
                    case "answer":
                        var dialog = Dispatcher.Dialogs.LastOrDefault() ?? throw new InvalidOperationException("no alert is showing");
                        var button = dialog.Buttons.FirstOrDefault(b => string.Equals(b, rest, StringComparison.OrdinalIgnoreCase))
                            ?? throw new InvalidOperationException("the alert has no button " + rest);
                        Dispatcher.Answer(dialog, button);
                        break;
                    case "back":
                        Back();
                        break;
                    case "menu":
                        var menu = Shell.Current?.MenuItems.FirstOrDefault(m => string.Equals(m.Text, rest, StringComparison.OrdinalIgnoreCase))
                            ?? throw new InvalidOperationException("no menu item " + rest);
                        menu.Activate();
                        break;
                    case "tab":
                        Shell.Current.CurrentContent = Shell.Current?.Tabs.FirstOrDefault(t => string.Equals(t.Title, rest, StringComparison.OrdinalIgnoreCase))
                            ?? throw new InvalidOperationException("no tab " + rest);
                        break;
                    case "network":
                        Online = rest == "on";
                        break;
                    case "restart":
                        Launch();
                        break;
                    case "tap":
                    case "type":
                    case "pick":
                    case "check":
                    case "date":
                    case "time":
                    case "select":
                        var (target, value) = Find(verb, rest);
                        if (verb == "tap" && target.Item is Entry entry)
                            entry.SendCompleted();
                        else
                            target.Act(value);
                        break;
                    default:
                        throw new InvalidOperationException("unknown command " + verb);
                }
            }
            catch (Exception e)
            {
                problem = (e as TargetInvocationException)?.InnerException?.Message ?? e.Message;
            }
            Dispatcher.RunUntilIdle();
            var screen = Screen();
            return problem == null ? screen : "! " + problem + "\n" + screen;
        }

        (Target, string) Find(string verb, string rest)
        {
            var words = rest.Split(' ');
            if (int.TryParse(words[0], out var number) && number >= 1 && number <= targets.Count)
                return (targets[number - 1], string.Join(" ", words.Skip(1)));
            var candidates = targets.Where(t => t.Verb == verb || (verb == "tap" && t.Verb == "type")).ToList();
            if (verb == "select" && DateTime.TryParse(rest, CultureInfo.InvariantCulture, DateTimeStyles.None, out _) && candidates.Any(t => t.Item is Calendar))
                return (candidates.First(t => t.Item is Calendar), rest);
            for (var n = verb == "tap" || verb == "select" ? words.Length : words.Length - 1; n >= 1; n--)
            {
                var name = string.Join(" ", words.Take(n));
                var found = candidates.FirstOrDefault(t => string.Equals(t.Label, name, StringComparison.OrdinalIgnoreCase))
                    ?? candidates.FirstOrDefault(t => t.Label != null && t.Label.IndexOf(name, StringComparison.OrdinalIgnoreCase) >= 0);
                if (found != null)
                    return (found, string.Join(" ", words.Skip(n)));
            }
            throw new InvalidOperationException("nothing on the screen to " + verb + " called " + rest);
        }

        void Back()
        {
            if (Dispatcher.Dialogs.Count > 0)
            {
                var dialog = Dispatcher.Dialogs.Last();
                Dispatcher.Answer(dialog, dialog.Buttons.Last());
                return;
            }
            if (Popup.Shown.Count > 0)
            {
                Popup.Shown.Last().Dismiss(null);
                return;
            }
            var page = Xamarin.Forms.Screen.Visible();
            if (page == null || page.SendBackButtonPressed())
                return;
            // When the page does not handle back and there is no modal and only one page on the
            // stack, nothing happens, where Android would close the activity.
            if (Application.Current.Modals.Count > 0)
                page.Navigation.PopModalAsync();
            else if (page.Navigation.NavigationStack.Count > 1)
                page.Navigation.PopAsync();
        }

        // The screen as text: everything a person can act on is numbered.
        public string Screen()
        {
            targets.Clear();
            var text = new StringBuilder();
            var app = Application.Current;
            var page = Xamarin.Forms.Screen.Visible();
            if (page == null)
                return "(the app shows nothing)";
            var layer = Popup.Shown.LastOrDefault() as Element;
            var blocked = Dispatcher.Dialogs.Count > 0;
            text.AppendLine("== " + (page.Title ?? "") + " ==");
            if (app.MainPage is Shell shell && app.Modals.Count == 0)
            {
                var header = shell.FlyoutHeaderTemplate?.CreateContent() as View;
                if (header != null)
                    header.BindingContext = shell;
                text.AppendLine("flyout: " + Inline(header, false) + " | menu: " + string.Join(", ", shell.MenuItems.Select(m => m.Text)));
                text.AppendLine("tabs: " + string.Join(" ", shell.Tabs.Select(t => t == shell.CurrentContent ? "[" + t.Title + "]" : t.Title)));
            }
            var toolbar = page.ToolbarItems.Select(t => Number(t, t.Text ?? t.IconImageSource?.ToString(), v => t.Activate(), layer == null && !blocked)).ToList();
            if (toolbar.Count > 0)
                text.AppendLine("toolbar: " + string.Join(" ", toolbar));
            var content = page is TemplatedPage templated && templated.TemplateRoot != null ? templated.TemplateRoot : (page as ContentPage)?.Content;
            Block(content, text, layer == null && !blocked);
            foreach (var popup in Popup.Shown)
            {
                text.AppendLine("-- popup --");
                Block(popup.Content, text, popup == layer && !blocked);
            }
            foreach (var dialog in Dispatcher.Dialogs)
            {
                text.AppendLine("-- alert: " + dialog.Title + (dialog.Message == null ? "" : ": " + dialog.Message));
                text.AppendLine("   " + string.Join(" ", dialog.Buttons.Select(b => "[" + b + "]")) + "  (answer BUTTON)");
            }
            if (Dispatcher.Toast != null)
            {
                text.AppendLine("toast: " + Dispatcher.Toast);
                // A toast appears on one screen and is then cleared, whatever its duration, where
                // a phone keeps it up for that time.
                Dispatcher.Toast = null;
            }
            foreach (var uri in DeviceState.Opened.Skip(opened))
                text.AppendLine("opened: " + uri);
            opened = DeviceState.Opened.Count;
            return text.ToString().TrimEnd();
        }

        string Number(object item, string label, Action<string> act, bool active, string verb = "tap")
        {
            if (!active)
                return label;
            targets.Add(new Target { Item = item, Label = label?.Trim(), Act = act, Verb = verb });
            return "[" + targets.Count + "] " + label;
        }

        static IEnumerable<Element> Children(Element element)
        {
            if (element is ContentPresenter presenter)
                return new Element[] { presenter.Content }.Where(c => c != null);
            if (element is CollectionView || element is Calendar || element is SfTextInputLayout)
                return Enumerable.Empty<Element>();
            return element.LogicalChildren.OfType<View>();
        }

        static TapGestureRecognizer Tap(View view) => view.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();

        // A view on lines of its own; leaves and tappable groups become one line.
        void Block(View view, StringBuilder text, bool active)
        {
            if (view == null || !view.IsVisible)
                return;
            switch (view)
            {
                case CollectionView list:
                    var items = list.ItemViews().ToList();
                    if (items.Count == 0)
                        text.AppendLine("  " + (list.EmptyView ?? "(empty list)"));
                    foreach (var pair in items)
                    {
                        var chosen = list.SelectionMode == SelectionMode.Multiple ? list.SelectedItems.Contains(pair.Key) : Equals(list.SelectedItem, pair.Key);
                        var item = pair.Key;
                        var line = Inline(pair.Value, active);
                        text.AppendLine("  " + (chosen ? "* " : "- ") + (list.SelectionMode == SelectionMode.None ? line : Number(list, line, v => list.Select(item), active, "select")));
                    }
                    return;
                case Calendar calendar:
                    var month = new DateTime(calendar.Year, calendar.Month, 1);
                    var days = string.Join(" ", calendar.EventDays().Select(d => d.Key.Day + "(" + d.Value + ")"));
                    text.AppendLine(Number(calendar, "calendar " + month.ToString("MMMM yyyy", CultureInfo.InvariantCulture), v => Choose(calendar, v), active, "select")
                        + ": days with events " + (days.Length == 0 ? "none" : days) + "; chosen " + calendar.SelectedDate?.ToString("yyyy-MM-dd"));
                    foreach (var e in calendar.SelectedDayEvents())
                        text.AppendLine("  " + Inline(e, active));
                    return;
                case DataGrid grid:
                    text.AppendLine("  " + string.Join(" | ", grid.Columns.Select(c => c.Title)));
                    foreach (var row in (grid.ItemsSource ?? new object[0]).Cast<object>())
                        text.AppendLine("  " + string.Join(" | ", grid.Columns.Select(c => row.GetType().GetProperty(c.PropertyName)?.GetValue(row))));
                    return;
            }
            if (view is RefreshView refresh)
                text.AppendLine(Number(refresh, "refresh", v => refresh.Refresh(), active));
            if (Tap(view) != null || Children(view).Count() == 0 || view is SfTextInputLayout)
            {
                var line = Inline(view, active);
                if (line.Length > 0)
                    text.AppendLine(line);
                return;
            }
            foreach (var child in Children(view).Cast<View>())
                Block(child, text, active);
        }

        void Choose(Calendar calendar, string value)
        {
            calendar.SelectedDate = int.TryParse(value, out var day) ? new DateTime(calendar.Year, calendar.Month, day)
                : DateTime.Parse(value, CultureInfo.InvariantCulture);
        }

        // A view as one line: its texts, its controls numbered.
        string Inline(View view, bool active)
        {
            if (view == null || !view.IsVisible)
                return "";
            var tap = Tap(view);
            if (tap != null)
            {
                var inner = string.Join(" | ", Children(view).Cast<View>().Select(c => Inline(c, false)).Concat(new[] { Leaf(view, false) }).Where(s => s.Length > 0));
                return Number(view, inner.Length == 0 ? "(tap)" : inner, v => tap.SendTapped(view), active);
            }
            if (view is CollectionView || view is Calendar || view is DataGrid)
            {
                var block = new StringBuilder();
                Block(view, block, active);
                return block.ToString().Trim().Replace(Environment.NewLine, " / ");
            }
            var leaf = Leaf(view, active);
            var children = Children(view).Cast<View>().Select(c => Inline(c, active)).Where(s => s.Length > 0);
            return string.Join(" | ", new[] { leaf }.Where(s => s.Length > 0).Concat(children));
        }

        string Leaf(View view, bool active)
        {
            var off = view.IsEnabled ? "" : " (disabled)";
            switch (view)
            {
                case Label label:
                    return label.Text ?? "";
                case Button button:
                    return Number(button, button.Text, v => { if (button.IsEnabled) button.SendClicked(); }, active) + off;
                case ImageButton image:
                    return Number(image, image.Source?.ToString() ?? "image", v => image.SendClicked(), active);
                case SfTextInputLayout layout:
                    return layout.InputView is InputView inner ? Input(inner, layout.Hint, active) : "";
                case InputView input:
                    return Input(input, input.Placeholder, active);
                case Picker picker:
                    var choices = (picker.ItemsSource ?? new object[0]).Cast<object>().Select(picker.Display).ToList();
                    return Number(picker, picker.Title ?? "picker", v => Pick(picker, v), active, "pick") + ": "
                        + (picker.SelectedItem == null ? "(none)" : picker.Display(picker.SelectedItem)) + " {" + string.Join(" / ", choices) + "}";
                case DatePicker date:
                    return Number(date, "date", v => SetDate(date, v), active, "date") + ": " + date.Date.ToString("yyyy-MM-dd");
                case TimePicker time:
                    return Number(time, "time", v => time.Time = TimeSpan.Parse(v, CultureInfo.InvariantCulture), active, "time") + ": " + time.Time.ToString(@"hh\:mm");
                case CheckBox check:
                    return Number(check, "check", v => check.IsChecked = !check.IsChecked, active, "check") + ": " + (check.IsChecked ? "[x]" : "[ ]");
                case ActivityIndicator busy:
                    return busy.IsRunning ? "(busy)" : "";
                case WebView web:
                    return "web: " + web.Source;
                case AvatarView avatar:
                    return avatar.Text ?? "";
            }
            return "";
        }

        string Input(InputView input, string hint, bool active)
        {
            var shown = input is Entry entry && entry.IsPassword && input.Text != null ? new string('*', input.Text.Length) : input.Text;
            var focus = input.IsFocused ? " (focused)" : "";
            return Number(input, hint ?? input.GetType().Name.ToLowerInvariant(), v => Type(input, v), active, "type") + ": " + (shown ?? "") + focus;
        }

        static void Type(InputView input, string value) => input.Text = value;

        static void Pick(Picker picker, string value)
        {
            var items = picker.ItemsSource.Cast<object>().ToList();
            var index = int.TryParse(value, out var n) && n >= 1 && n <= items.Count ? n - 1
                : items.FindIndex(i => string.Equals(picker.Display(i), value, StringComparison.OrdinalIgnoreCase));
            if (index < 0)
                throw new InvalidOperationException("no choice " + value);
            picker.SelectedIndex = index;
        }

        static void SetDate(DatePicker picker, string value)
        {
            var date = DateTime.Parse(value, CultureInfo.InvariantCulture);
            if (date < picker.MinimumDate.Date)
                throw new InvalidOperationException("the date picker does not offer days before " + picker.MinimumDate.ToString("yyyy-MM-dd"));
            picker.Date = date;
        }
    }
}
