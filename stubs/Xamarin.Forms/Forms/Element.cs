// Stand-in for Xamarin.Forms.Core: the element tree, styles and layouts, headless (no renderer).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows.Input;

namespace Xamarin.Forms
{
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentPropertyAttribute : Attribute
    {
        public ContentPropertyAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    // A collection whose items become children of its owner as they are added.
    class ChildCollection<T> : ObservableCollection<T>
    {
        readonly Action<T> added;

        public ChildCollection(Element owner, Action<T> added = null)
        {
            this.added = added;
            CollectionChanged += (s, e) =>
            {
                foreach (var item in e.NewItems?.Cast<T>() ?? Enumerable.Empty<T>())
                {
                    if (item is Element child)
                        child.Parent = owner;
                    added?.Invoke(item);
                }
            };
        }
    }

    public class Element : BindableObject
    {
        Element parent;
        internal Dictionary<string, object> NameScope;
        Style implicitStyle;

        public Element Parent
        {
            get { return parent; }
            set
            {
                parent = value;
                if (parent != null)
                {
                    SetInheritedContext(parent.BindingContext);
                    ApplyImplicitStyle();
                }
                OnParentSet();
            }
        }

        public IList<string> StyleClass { get; set; }

        internal virtual IEnumerable<Element> LogicalChildren => Enumerable.Empty<Element>();

        protected virtual void OnParentSet()
        {
        }

        protected override void OnBindingContextChanged()
        {
            foreach (var child in LogicalChildren.ToList())
                child.SetInheritedContext(BindingContext);
        }

        public object FindByName(string name)
        {
            for (var e = this; e != null; e = e.Parent)
            {
                if (e.NameScope != null)
                    return e.NameScope.TryGetValue(name, out var found) ? found : null;
            }
            return null;
        }

        internal static void Adopt(Element parent, object child)
        {
            if (child is Element element)
                element.Parent = parent;
        }

        internal object FindResource(string key)
        {
            for (var e = this; e != null; e = e.Parent)
            {
                if (e is VisualElement v && v.Resources != null && v.Resources.TryGetValue(key, out var found))
                    return found;
            }
            object value = null;
            Application.Current?.Resources?.TryGetValue(key, out value);
            return value;
        }

        void ApplyImplicitStyle()
        {
            if (!(this is VisualElement visual) || visual.Style != null)
                return;
            for (var type = GetType(); type != typeof(Element) && type != null; type = type.BaseType)
            {
                if (FindResource(type.FullName) is Style style && (type == GetType() || style.ApplyToDerivedTypes))
                {
                    if (style != implicitStyle)
                    {
                        implicitStyle?.Unapply(this);
                        implicitStyle = style;
                        style.Apply(this);
                    }
                    return;
                }
            }
        }
    }

    public class VisualElement : Element
    {
        public static readonly BindableProperty IsVisibleProperty = BindableProperty.Create(nameof(IsVisible), typeof(bool), typeof(VisualElement), true);
        public static readonly BindableProperty IsEnabledProperty = BindableProperty.Create(nameof(IsEnabled), typeof(bool), typeof(VisualElement), true,
            propertyChanged: (b, o, n) => VisualStateManager.GoToState((VisualElement)b, (bool)n ? "Normal" : "Disabled"));
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.Create(nameof(BackgroundColor), typeof(Color), typeof(VisualElement), Color.Default);
        public static readonly BindableProperty WidthRequestProperty = BindableProperty.Create(nameof(WidthRequest), typeof(double), typeof(VisualElement), -1.0);
        public static readonly BindableProperty HeightRequestProperty = BindableProperty.Create(nameof(HeightRequest), typeof(double), typeof(VisualElement), -1.0);
        public static readonly BindableProperty StyleProperty = BindableProperty.Create(nameof(Style), typeof(Style), typeof(VisualElement),
            propertyChanged: (b, o, n) => { ((Style)o)?.Unapply(b); ((Style)n)?.Apply(b); });
        public static readonly BindableProperty IsFocusedProperty = BindableProperty.Create(nameof(IsFocused), typeof(bool), typeof(VisualElement), false);

        public VisualElement()
        {
            Triggers = new ChildCollection<TriggerBase>(this, t => t.Attach(this));
        }

        public bool IsVisible { get => (bool)GetValue(IsVisibleProperty); set => SetValue(IsVisibleProperty, value); }
        public bool IsEnabled { get => (bool)GetValue(IsEnabledProperty); set => SetValue(IsEnabledProperty, value); }
        public Color BackgroundColor { get => (Color)GetValue(BackgroundColorProperty); set => SetValue(BackgroundColorProperty, value); }
        public double WidthRequest { get => (double)GetValue(WidthRequestProperty); set => SetValue(WidthRequestProperty, value); }
        public double HeightRequest { get => (double)GetValue(HeightRequestProperty); set => SetValue(HeightRequestProperty, value); }
        public Style Style { get => (Style)GetValue(StyleProperty); set => SetValue(StyleProperty, value); }
        public bool IsFocused => (bool)GetValue(IsFocusedProperty);
        public ResourceDictionary Resources { get; set; }
        public IList<TriggerBase> Triggers { get; }

        /// <summary>
        /// This stub always marks the element focused and returns true. In Xamarin.Forms, Focus
        /// asks the platform renderer and returns false when no renderer handles the request.
        /// </summary>
        public bool Focus()
        {
            SetValue(IsFocusedProperty, true);
            return true;
        }
    }

    public class View : VisualElement
    {
        public static readonly BindableProperty MarginProperty = BindableProperty.Create(nameof(Margin), typeof(Thickness), typeof(View));
        public static readonly BindableProperty HorizontalOptionsProperty = BindableProperty.Create(nameof(HorizontalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);
        public static readonly BindableProperty VerticalOptionsProperty = BindableProperty.Create(nameof(VerticalOptions), typeof(LayoutOptions), typeof(View), LayoutOptions.Fill);

        public View()
        {
            GestureRecognizers = new ChildCollection<GestureRecognizer>(this);
        }

        public Thickness Margin { get => (Thickness)GetValue(MarginProperty); set => SetValue(MarginProperty, value); }
        public LayoutOptions HorizontalOptions { get => (LayoutOptions)GetValue(HorizontalOptionsProperty); set => SetValue(HorizontalOptionsProperty, value); }
        public LayoutOptions VerticalOptions { get => (LayoutOptions)GetValue(VerticalOptionsProperty); set => SetValue(VerticalOptionsProperty, value); }
        public IList<GestureRecognizer> GestureRecognizers { get; }

        internal override IEnumerable<Element> LogicalChildren => GestureRecognizers;
    }

    public class GestureRecognizer : Element
    {
    }

    public sealed class TapGestureRecognizer : GestureRecognizer
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(TapGestureRecognizer));
        public static readonly BindableProperty CommandParameterProperty = BindableProperty.Create(nameof(CommandParameter), typeof(object), typeof(TapGestureRecognizer));

        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public object CommandParameter { get => GetValue(CommandParameterProperty); set => SetValue(CommandParameterProperty, value); }
        public int NumberOfTapsRequired { get; set; } = 1;
        public event EventHandler Tapped;

        /// <summary>
        /// This stub raises Tapped with EventArgs.Empty before it runs the command. Xamarin.Forms
        /// runs the command first and then raises Tapped with a TappedEventArgs that carries
        /// CommandParameter.
        /// </summary>
        internal void SendTapped(View view)
        {
            Tapped?.Invoke(view, EventArgs.Empty);
            if (Command != null && Command.CanExecute(CommandParameter))
                Command.Execute(CommandParameter);
        }
    }

    public abstract class Layout : View
    {
        public static readonly BindableProperty PaddingProperty = BindableProperty.Create(nameof(Padding), typeof(Thickness), typeof(Layout));

        public Thickness Padding { get => (Thickness)GetValue(PaddingProperty); set => SetValue(PaddingProperty, value); }
    }

    [ContentProperty("Children")]
    public abstract class Layout<T> : Layout where T : View
    {
        protected Layout()
        {
            Children = new ChildCollection<T>(this);
        }

        public IList<T> Children { get; }

        internal override IEnumerable<Element> LogicalChildren => Children.Cast<Element>().Concat(base.LogicalChildren);
    }

    public class StackLayout : Layout<View>
    {
        public static readonly BindableProperty OrientationProperty = BindableProperty.Create(nameof(Orientation), typeof(StackOrientation), typeof(StackLayout));
        public static readonly BindableProperty SpacingProperty = BindableProperty.Create(nameof(Spacing), typeof(double), typeof(StackLayout), 6.0);

        public StackOrientation Orientation { get => (StackOrientation)GetValue(OrientationProperty); set => SetValue(OrientationProperty, value); }
        public double Spacing { get => (double)GetValue(SpacingProperty); set => SetValue(SpacingProperty, value); }
    }

    public class Grid : Layout<View>
    {
        public static readonly BindableProperty RowProperty = BindableProperty.CreateAttached("Row", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty ColumnProperty = BindableProperty.CreateAttached("Column", typeof(int), typeof(Grid), 0);
        public static readonly BindableProperty ColumnSpanProperty = BindableProperty.CreateAttached("ColumnSpan", typeof(int), typeof(Grid), 1);

        public RowDefinitionCollection RowDefinitions { get; set; } = new RowDefinitionCollection();
        public ColumnDefinitionCollection ColumnDefinitions { get; set; } = new ColumnDefinitionCollection();

        public static void SetRow(BindableObject bindable, int value) => bindable.SetValue(RowProperty, value);
    }

    public class FlexLayout : Layout<View>
    {
        public static readonly BindableProperty BasisProperty = BindableProperty.CreateAttached("Basis", typeof(FlexBasis), typeof(FlexLayout));
        public static readonly BindableProperty AlignSelfProperty = BindableProperty.CreateAttached("AlignSelf", typeof(FlexAlignSelf), typeof(FlexLayout));

        public FlexDirection Direction { get; set; }
        public FlexWrap Wrap { get; set; }
        public FlexJustify JustifyContent { get; set; }
        public FlexAlignItems AlignItems { get; set; }
        public FlexAlignContent AlignContent { get; set; }

        public static void SetBasis(BindableObject bindable, FlexBasis value) => bindable.SetValue(BasisProperty, value);

        public static void SetAlignSelf(BindableObject bindable, FlexAlignSelf value) => bindable.SetValue(AlignSelfProperty, value);
    }

    [ContentProperty("Content")]
    public class ContentView : Layout
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentView),
            propertyChanged: (b, o, n) => Adopt((Element)b, n));

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }

        internal override IEnumerable<Element> LogicalChildren => new Element[] { Content }.Where(c => c != null).Concat(base.LogicalChildren);
    }



    public class ScrollView : ContentView
    {
    }

    public class Frame : ContentView
    {
        public static readonly BindableProperty CornerRadiusProperty = BindableProperty.Create(nameof(CornerRadius), typeof(float), typeof(Frame), -1f);

        public float CornerRadius { get => (float)GetValue(CornerRadiusProperty); set => SetValue(CornerRadiusProperty, value); }
        public bool HasShadow { get; set; } = true;
        public Color BorderColor { get; set; } = Color.Default;
        public Color OutlineColor { get => BorderColor; set => BorderColor = value; }
    }

    public class RefreshView : ContentView
    {
        public static readonly BindableProperty CommandProperty = BindableProperty.Create(nameof(Command), typeof(ICommand), typeof(RefreshView));
        /// <summary>
        /// Setting IsRefreshing to true here only stores the value, and Command runs only through
        /// Refresh. In Xamarin.Forms, a change of IsRefreshing to true also executes Command.
        /// </summary>
        public static readonly BindableProperty IsRefreshingProperty = BindableProperty.Create(nameof(IsRefreshing), typeof(bool), typeof(RefreshView), false, BindingMode.TwoWay);

        public ICommand Command { get => (ICommand)GetValue(CommandProperty); set => SetValue(CommandProperty, value); }
        public bool IsRefreshing { get => (bool)GetValue(IsRefreshingProperty); set => SetValue(IsRefreshingProperty, value); }

        internal void Refresh()
        {
            IsRefreshing = true;
            if (Command != null && Command.CanExecute(null))
                Command.Execute(null);
        }
    }

    // Shows, inside a ControlTemplate, the Content of the page that the template dresses.
    public class ContentPresenter : Layout
    {
        internal View Content
        {
            get
            {
                for (var e = Parent; e != null; e = e.Parent)
                {
                    if (e is ContentPage page)
                        return page.Content;
                }
                return null;
            }
        }
    }

    public static class BindableLayout
    {
        public static readonly BindableProperty ItemsSourceProperty = BindableProperty.CreateAttached("ItemsSource", typeof(IEnumerable), typeof(BindableLayout),
            propertyChanged: (b, o, n) => Fill((Layout<View>)b));
        public static readonly BindableProperty ItemTemplateProperty = BindableProperty.CreateAttached("ItemTemplate", typeof(DataTemplate), typeof(BindableLayout),
            propertyChanged: (b, o, n) => Fill((Layout<View>)b));

        static void Fill(Layout<View> layout)
        {
            var items = layout.GetValue(ItemsSourceProperty) as IEnumerable;
            var template = layout.GetValue(ItemTemplateProperty) as DataTemplate;
            if (items is INotifyCollectionChanged observable)
            {
                observable.CollectionChanged -= Changed;
                observable.CollectionChanged += Changed;
                watched[observable] = layout;
            }
            layout.Children.Clear();
            // With no ItemTemplate this stub leaves the layout empty. Xamarin.Forms falls back to
            // a default template that shows each item as a Label of its text.
            if (items == null || template == null)
                return;
            foreach (var item in items)
            {
                var view = (View)template.CreateContent();
                view.BindingContext = item;
                layout.Children.Add(view);
            }
        }

        static readonly Dictionary<INotifyCollectionChanged, Layout<View>> watched = new Dictionary<INotifyCollectionChanged, Layout<View>>();

        /// <summary>
        /// Any change to a watched collection clears and rebuilds every child, so views made
        /// earlier are replaced. Xamarin.Forms adds, removes or resets only the children that the
        /// change affects.
        /// </summary>
        static void Changed(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (watched.TryGetValue((INotifyCollectionChanged)sender, out var layout))
                Dispatcher.Run(() => Fill(layout));
        }
    }
}
