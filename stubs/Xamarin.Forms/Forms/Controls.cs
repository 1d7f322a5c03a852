// Stand-in for Xamarin.Forms.Core: the controls the app's pages use, headless (no renderer).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public class TextChangedEventArgs : EventArgs
    {
        public TextChangedEventArgs(string oldTextValue, string newTextValue)
        {
            OldTextValue = oldTextValue;
            NewTextValue = newTextValue;
        }

        public string OldTextValue { get; }
        public string NewTextValue { get; }
    }

    public class DateChangedEventArgs : EventArgs
    {
        public DateChangedEventArgs(DateTime oldDate, DateTime newDate)
        {
            OldDate = oldDate;
            NewDate = newDate;
        }

        public DateTime OldDate { get; }
        public DateTime NewDate { get; }
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(IReadOnlyList<object> previousSelection, IReadOnlyList<object> currentSelection)
        {
            PreviousSelection = previousSelection;
            CurrentSelection = currentSelection;
        }

        public IReadOnlyList<object> PreviousSelection { get; }
        public IReadOnlyList<object> CurrentSelection { get; }
    }

    public class Label : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Label));
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(Label), Color.Default);
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(Label), 14.0);
        public static readonly BindableProperty FontAttributesProperty = BindableProperty.Create(nameof(FontAttributes), typeof(FontAttributes), typeof(Label));
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Label));

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public FontAttributes FontAttributes { get => (FontAttributes)GetValue(FontAttributesProperty); set => SetValue(FontAttributesProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public string FontFamily { get; set; }
        public TextAlignment HorizontalTextAlignment { get; set; }
        public TextAlignment VerticalTextAlignment { get; set; }
        public double LineHeight { get; set; } = -1;
    }

    public class Button : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(Button));
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(Button), Color.Default);
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(Button));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(Button));
        public static readonly BindableProperty FontSizeProperty = BindableProperty.Create(nameof(FontSize), typeof(double), typeof(Button), 14.0);
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(int), typeof(Button), -1);
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Button));

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public double FontSize { get => (double)GetValue(FontSizeProperty); set => SetValue(FontSizeProperty, value); }
        public int CornerRadius { get => (int)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
        public event EventHandler Clicked;

        /// <summary>
        /// This stub raises Clicked and runs Command whether or not IsEnabled is true, while in
        /// Xamarin.Forms a disabled button does not respond to a click. Here Clicked is raised
        /// before CanExecute is asked.
        /// </summary>
        internal void SendClicked()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
            if (Command != null && Command.CanExecute(CommandParameter))
                Command.Execute(CommandParameter);
        }
    }

    public class ImageButton : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(ImageButton));
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(ImageButton));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(ImageButton));

        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public event EventHandler Clicked;

        /// <summary>
        /// As with Button in this stub, IsEnabled is not checked, so a disabled ImageButton still
        /// raises Clicked and runs its Command.
        /// </summary>
        internal void SendClicked()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
            if (Command != null && Command.CanExecute(CommandParameter))
                Command.Execute(CommandParameter);
        }
    }

    public class Image : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(ImageSource), typeof(Image));

        public ImageSource Source { get => (ImageSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
    }

    public class BoxView : View
    {
        public Color Color { get; set; } = Color.Default;
    }

    public class ActivityIndicator : View
    {
        public static readonly BindableProperty IsRunningProperty = BindableProperty.Create(nameof(IsRunning), typeof(bool), typeof(ActivityIndicator), false);

        public bool IsRunning { get => (bool)GetValue(IsRunningProperty); set => SetValue(IsRunningProperty, value); }
        public Color Color { get; set; } = Color.Default;
    }

    public class WebView : View
    {
        public static readonly BindableProperty SourceProperty = BindableProperty.Create(nameof(Source), typeof(WebViewSource), typeof(WebView));

        public WebViewSource Source { get => (WebViewSource)GetValue(SourceProperty); set => SetValue(SourceProperty, value); }
    }

    public abstract class InputView : View
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(InputView), null, BindingMode.TwoWay,
            (b, o, n) => ((InputView)b).TextChanged?.Invoke(b, new TextChangedEventArgs((string)o, (string)n)));
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(InputView), Color.Default);

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public string Placeholder { get; set; }
        public int MaxLength { get; set; } = int.MaxValue;
        public bool IsSpellCheckEnabled { get; set; } = true;
        public event EventHandler<TextChangedEventArgs> TextChanged;
    }

    public class Entry : InputView
    {
        public bool IsPassword { get; set; }
        public ReturnType ReturnType { get; set; }
        public ClearButtonVisibility ClearButtonVisibility { get; set; }
        public event EventHandler Completed;

        internal void SendCompleted() => Completed?.Invoke(this, EventArgs.Empty);
    }

    public class Editor : InputView
    {
    }

    public class SearchBar : InputView
    {
    }

    public class CheckBox : View
    {
        public static readonly BindableProperty IsCheckedProperty = BindableProperty.Create(nameof(IsChecked), typeof(bool), typeof(CheckBox), false, BindingMode.TwoWay);

        public bool IsChecked { get => (bool)GetValue(IsCheckedProperty); set => SetValue(IsCheckedProperty, value); }
    }

    public class DatePicker : View
    {
        /// <summary>
        /// This stub stores any date, even one earlier than MinimumDate, and has no MaximumDate.
        /// Xamarin.Forms clamps Date between MinimumDate and MaximumDate.
        /// </summary>
        public static readonly BindableProperty DateProperty = BindableProperty.Create(nameof(Date), typeof(DateTime), typeof(DatePicker), DateTime.Today, BindingMode.TwoWay,
            (b, o, n) => ((DatePicker)b).DateSelected?.Invoke(b, new DateChangedEventArgs((DateTime)o, (DateTime)n)));
        public static readonly BindableProperty MinimumDateProperty = BindableProperty.Create(nameof(MinimumDate), typeof(DateTime), typeof(DatePicker), new DateTime(1900, 1, 1));
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(DatePicker), Color.Default);

        public DateTime Date { get => (DateTime)GetValue(DateProperty); set => SetValue(DateProperty, value); }
        public DateTime MinimumDate { get => (DateTime)GetValue(MinimumDateProperty); set => SetValue(MinimumDateProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public event EventHandler<DateChangedEventArgs> DateSelected;
    }

    public class TimePicker : View
    {
        public static readonly BindableProperty TimeProperty = BindableProperty.Create(nameof(Time), typeof(TimeSpan), typeof(TimePicker), TimeSpan.Zero, BindingMode.TwoWay);

        public TimeSpan Time { get => (TimeSpan)GetValue(TimeProperty); set => SetValue(TimeProperty, value); }
    }

    public class Picker : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IList), typeof(Picker));
        public static readonly BindableProperty SelectedIndexProperty = BindableProperty.Create(nameof(SelectedIndex), typeof(int), typeof(Picker), -1, BindingMode.TwoWay,
            (b, o, n) => ((Picker)b).IndexChanged());
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(Picker), null, BindingMode.TwoWay,
            (b, o, n) => ((Picker)b).ItemChanged());
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Picker));
        public static readonly BindableProperty TextColorProperty = BindableProperty.Create(nameof(TextColor), typeof(Color), typeof(Picker), Color.Default);
        public static readonly BindableProperty TitleColorProperty = BindableProperty.Create(nameof(TitleColor), typeof(Color), typeof(Picker), Color.Default);

        public IList ItemsSource { get => (IList)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public int SelectedIndex { get => (int)GetValue(SelectedIndexProperty); set => SetValue(SelectedIndexProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public Color TextColor { get => (Color)GetValue(TextColorProperty); set => SetValue(TextColorProperty, value); }
        public Color TitleColor { get => (Color)GetValue(TitleColorProperty); set => SetValue(TitleColorProperty, value); }
        public BindingBase ItemDisplayBinding { get; set; }
        public event EventHandler SelectedIndexChanged;

        internal string Display(object item) => (ItemDisplayBinding == null ? item : BindingExpression.Evaluate(ItemDisplayBinding, item))?.ToString();

        void IndexChanged()
        {
            var items = ItemsSource;
            SelectedItem = items != null && SelectedIndex >= 0 && SelectedIndex < items.Count ? items[SelectedIndex] : null;
            SelectedIndexChanged?.Invoke(this, EventArgs.Empty);
        }

        void ItemChanged()
        {
            SelectedIndex = ItemsSource?.IndexOf(SelectedItem) ?? -1;
        }
    }

    public class CollectionView : View
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.Create(nameof(ItemsSource), typeof(IEnumerable), typeof(CollectionView),
            propertyChanged: (b, o, n) => ((CollectionView)b).Watch(o as INotifyCollectionChanged, n as INotifyCollectionChanged));
        public static readonly BindableProperty SelectedItemProperty = BindableProperty.Create(nameof(SelectedItem), typeof(object), typeof(CollectionView), null, BindingMode.TwoWay);
        public static readonly BindableProperty EmptyViewProperty = BindableProperty.Create(nameof(EmptyView), typeof(object), typeof(CollectionView));

        readonly Dictionary<object, View> views = new Dictionary<object, View>(ReferenceEqualityComparer.Instance);
        DataTemplate itemTemplate;

        public IEnumerable ItemsSource { get => (IEnumerable)GetValue(ItemsSourceProperty); set => SetValue(ItemsSourceProperty, value); }
        public object SelectedItem { get => GetValue(SelectedItemProperty); set => SetValue(SelectedItemProperty, value); }
        public object EmptyView { get => GetValue(EmptyViewProperty); set => SetValue(EmptyViewProperty, value); }
        public IList<object> SelectedItems { get; } = new List<object>();
        public SelectionMode SelectionMode { get; set; }
        public LinearItemsLayout ItemsLayout { get; set; }
        public DataTemplate ItemTemplate { get => itemTemplate; set { itemTemplate = value; views.Clear(); } }
        public event EventHandler<SelectionChangedEventArgs> SelectionChanged;

        void Watch(INotifyCollectionChanged old, INotifyCollectionChanged now)
        {
            if (old != null)
                old.CollectionChanged -= Changed;
            if (now != null)
                now.CollectionChanged += Changed;
            views.Clear();
        }

        void Changed(object sender, NotifyCollectionChangedEventArgs e) => OnPropertyChanged(nameof(ItemsSource));

        // The templated view of each item, made once per item as a renderer would.
        internal IEnumerable<KeyValuePair<object, View>> ItemViews()
        {
            foreach (var item in (ItemsSource ?? Array.Empty<object>()).Cast<object>().ToList())
            {
                if (item == null)
                    continue;
                if (!views.TryGetValue(item, out var view))
                {
                    view = ItemTemplate?.CreateContent() as View ?? new Label { Text = item.ToString() };
                    view.BindingContext = item;
                    view.Parent = this;
                    views[item] = view;
                }
                yield return new KeyValuePair<object, View>(item, view);
            }
        }

        internal void Select(object item)
        {
            var previous = SelectionMode == SelectionMode.Multiple ? SelectedItems.ToList() : new List<object> { SelectedItem }.Where(i => i != null).ToList();
            if (SelectionMode == SelectionMode.Multiple)
            {
                if (!SelectedItems.Remove(item))
                    SelectedItems.Add(item);
            }
            else if (SelectionMode == SelectionMode.Single)
            {
                if (Equals(SelectedItem, item))
                    return;
                SelectedItem = item;
            }
            else
            {
                return;
            }
            var current = SelectionMode == SelectionMode.Multiple ? SelectedItems.ToList() : new List<object> { item };
            SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(previous, current));
        }
    }

    public class MenuItem : Element
    {
        public static readonly BindableProperty TextProperty = BindableProperty.Create(nameof(Text), typeof(string), typeof(MenuItem));
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(MenuItem));

        public string Text { get => (string)GetValue(TextProperty); set => SetValue(TextProperty, value); }
        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get; set; }
        public ImageSource IconImageSource { get; set; }
        public event EventHandler Clicked;

        internal void Activate()
        {
            Clicked?.Invoke(this, EventArgs.Empty);
            if (Command != null && Command.CanExecute(CommandParameter))
                Command.Execute(CommandParameter);
        }
    }

    public class ToolbarItem : MenuItem
    {
        public ToolbarItemOrder Order { get; set; }
    }
}
