// Stand-in for Xamarin.Forms.Core: application, pages, navigation, Shell and dialogs, headless.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

namespace Xamarin.Forms
{
    public interface INavigation
    {
        IReadOnlyList<Page> NavigationStack { get; }
        IReadOnlyList<Page> ModalStack { get; }
        Task PushAsync(Page page);
        Task<Page> PopAsync();
        Task PopToRootAsync();
        Task PushModalAsync(Page page);
        Task<Page> PopModalAsync();
    }

    // Something that holds a stack of pages: a NavigationPage or a Shell tab.
    interface IPageStack
    {
        List<Page> Stack { get; }
    }

    // Finds, when it is used, the stack that holds its page, as Forms' NavigationProxy does.
    class NavigationProxy : INavigation
    {
        readonly Page page;

        public NavigationProxy(Page page)
        {
            this.page = page;
        }

        IPageStack Host
        {
            get
            {
                if (page is Shell shell)
                    return shell.CurrentContent;
                for (Element e = page; e != null; e = e.Parent)
                {
                    if (e.Parent is IPageStack host)
                        return host;
                }
                throw new InvalidOperationException("PushAsync is not supported globally on Android, please use a NavigationPage.");
            }
        }

        public IReadOnlyList<Page> NavigationStack => Host.Stack;
        public IReadOnlyList<Page> ModalStack => Application.Current.Modals;

        public Task PushAsync(Page page)
        {
            var host = Host;
            host.Stack.Add(page);
            page.Parent = (Element)host;
            Screen.Update();
            return Task.CompletedTask;
        }

        public Task<Page> PopAsync()
        {
            var stack = Host.Stack;
            if (stack.Count < 2)
                return Task.FromResult<Page>(null);
            var top = stack[stack.Count - 1];
            stack.RemoveAt(stack.Count - 1);
            Screen.Update();
            return Task.FromResult(top);
        }

        public Task PopToRootAsync()
        {
            var stack = Host.Stack;
            stack.RemoveRange(1, stack.Count - 1);
            Screen.Update();
            return Task.CompletedTask;
        }

        public Task PushModalAsync(Page page)
        {
            Application.Current.Modals.Add(page);
            page.Parent = Application.Current;
            Screen.Update();
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync()
        {
            var modals = Application.Current.Modals;
            var top = modals.LastOrDefault();
            if (top != null)
                modals.Remove(top);
            Screen.Update();
            return Task.FromResult(top);
        }
    }

    // What the person sees: the page on top, which gets OnAppearing when its turn comes.
    static class Screen
    {
        static Page shown;

        public static Page Visible()
        {
            var app = Application.Current;
            return Top(app?.Modals.LastOrDefault() ?? app?.MainPage);
        }

        static Page Top(Page page)
        {
            if (page is NavigationPage nav)
                return Top(nav.Stack.LastOrDefault());
            if (page is Shell shell)
                return shell.CurrentContent?.Stack.LastOrDefault();
            return page;
        }

        public static void Update()
        {
            Dispatcher.Post(() =>
            {
                var page = Visible();
                if (page == shown)
                    return;
                shown = page;
                page?.SendAppearing();
            });
        }

        public static void Reset() => shown = null;
    }

    public class Page : VisualElement
    {
        public static readonly BindableProperty TitleProperty = BindableProperty.Create(nameof(Title), typeof(string), typeof(Page));
        public static readonly BindableProperty IsBusyProperty = BindableProperty.Create(nameof(IsBusy), typeof(bool), typeof(Page), false);

        public Page()
        {
            Navigation = new NavigationProxy(this);
            ToolbarItems = new ChildCollection<ToolbarItem>(this);
        }

        public string Title { get => (string)GetValue(TitleProperty); set => SetValue(TitleProperty, value); }
        public bool IsBusy { get => (bool)GetValue(IsBusyProperty); set => SetValue(IsBusyProperty, value); }
        public INavigation Navigation { get; }
        public IList<ToolbarItem> ToolbarItems { get; }
        public event EventHandler Appearing;

        internal override IEnumerable<Element> LogicalChildren => ToolbarItems;

        protected virtual void OnAppearing()
        {
        }

        protected virtual bool OnBackButtonPressed()
        {
            return false;
        }

        /// <summary>
        /// Only the page that becomes visible is told; Xamarin.Forms also raises Disappearing on
        /// the page it covers, and this stub has no such event.
        /// </summary>
        internal void SendAppearing()
        {
            OnAppearing();
            Appearing?.Invoke(this, EventArgs.Empty);
        }

        internal bool SendBackButtonPressed() => OnBackButtonPressed();

        public Task DisplayAlert(string title, string message, string cancel) => Dispatcher.Ask(title, message, cancel);

        public async Task<bool> DisplayAlert(string title, string message, string accept, string cancel)
        {
            return await Dispatcher.Ask(title, message, accept, cancel) == accept;
        }

        public Task<string> DisplayActionSheet(string title, string cancel, string destruction, params string[] buttons)
        {
            return Dispatcher.Ask(title, null, buttons.Concat(new[] { destruction, cancel }).Where(b => b != null).ToArray());
        }
    }

    public class TemplatedPage : Page
    {
        public static readonly BindableProperty ControlTemplateProperty = BindableProperty.Create(nameof(ControlTemplate), typeof(ControlTemplate), typeof(TemplatedPage),
            propertyChanged: (b, o, n) => ((TemplatedPage)b).Dress((ControlTemplate)n));

        public ControlTemplate ControlTemplate { get => (ControlTemplate)GetValue(ControlTemplateProperty); set => SetValue(ControlTemplateProperty, value); }
        internal View TemplateRoot;

        void Dress(ControlTemplate template)
        {
            TemplateRoot = template?.CreateContent() as View;
            Adopt(this, TemplateRoot);
        }

        internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(new Element[] { TemplateRoot }.Where(t => t != null));
    }

    [ContentProperty("Content")]
    public class ContentPage : TemplatedPage
    {
        public static readonly BindableProperty ContentProperty = BindableProperty.Create(nameof(Content), typeof(View), typeof(ContentPage),
            propertyChanged: (b, o, n) => Adopt((Element)b, n));

        public View Content { get => (View)GetValue(ContentProperty); set => SetValue(ContentProperty, value); }

        internal override IEnumerable<Element> LogicalChildren => base.LogicalChildren.Concat(new Element[] { Content }.Where(c => c != null));
    }

    public class NavigationPage : Page, IPageStack
    {
        public static readonly BindableProperty BarBackgroundColorProperty = BindableProperty.Create(nameof(BarBackgroundColor), typeof(Color), typeof(NavigationPage), Color.Default);

        public NavigationPage(Page root)
        {
            Stack.Add(root);
            root.Parent = this;
        }

        public List<Page> Stack { get; } = new List<Page>();
        public Color BarBackgroundColor { get => (Color)GetValue(BarBackgroundColorProperty); set => SetValue(BarBackgroundColorProperty, value); }

        internal override IEnumerable<Element> LogicalChildren => Stack;
    }

    public class Application : Element
    {
        static Application current;
        Page mainPage;

        public static Application Current
        {
            get { return current; }
            set
            {
                current = value;
                Screen.Reset();
            }
        }

        public Application()
        {
            Current = this;
        }

        public ResourceDictionary Resources { get; set; } = new ResourceDictionary();
        internal List<Page> Modals { get; } = new List<Page>();

        public Page MainPage
        {
            get { return mainPage; }
            set
            {
                mainPage = value;
                Modals.Clear();
                if (value != null)
                    value.Parent = this;
                Screen.Update();
            }
        }

        internal override IEnumerable<Element> LogicalChildren => new Element[] { MainPage }.Where(p => p != null).Concat(Modals);

        protected virtual void OnStart()
        {
        }

        /// <summary>
        /// Nothing in this stub calls OnSleep or OnResume, and OnStart runs only through SendStart;
        /// in Xamarin.Forms the platform calls all three as the app starts, goes to the background
        /// and comes back.
        /// </summary>
        protected virtual void OnSleep()
        {
        }

        protected virtual void OnResume()
        {
        }

        internal void SendStart() => OnStart();
    }

    public static class Routing
    {
        internal static readonly Dictionary<string, Type> Routes = new Dictionary<string, Type>();

        public static void RegisterRoute(string route, Type type) => Routes[route] = type;
    }

    public class ShellItem : Element
    {
        public string Title { get; set; }
        public ImageSource Icon { get; set; }
    }

    [ContentProperty("Items")]
    public class FlyoutItem : ShellItem
    {
        public FlyoutItem()
        {
            Items = new ChildCollection<ShellContent>(this);
        }

        public bool FlyoutItemIsVisible { get; set; } = true;
        /// <summary>
        /// Items hold ShellContent directly; in Xamarin.Forms a FlyoutItem holds ShellSection
        /// objects, and a ShellContent put there is wrapped in one.
        /// </summary>
        public IList<ShellContent> Items { get; }

        internal override IEnumerable<Element> LogicalChildren => Items;
    }

    public class TabBar : FlyoutItem
    {
    }

    // One tab of the Shell, with its own stack of pages above the page made from ContentTemplate.
    public class ShellContent : Element, IPageStack
    {
        readonly List<Page> stack = new List<Page>();

        public string Title { get; set; }
        public ImageSource Icon { get; set; }
        public DataTemplate ContentTemplate { get; set; }

        public List<Page> Stack
        {
            get
            {
                if (stack.Count == 0 && ContentTemplate != null)
                {
                    var page = (Page)ContentTemplate.CreateContent();
                    stack.Add(page);
                    page.Parent = this;
                }
                return stack;
            }
        }

        internal override IEnumerable<Element> LogicalChildren => stack;
    }

    [ContentProperty("Items")]
    public class Shell : Page
    {
        public static readonly BindableProperty NavBarIsVisibleProperty = BindableProperty.CreateAttached("NavBarIsVisible", typeof(bool), typeof(Shell), true);
        public static readonly BindableProperty BackgroundColorProperty = BindableProperty.CreateAttached("BackgroundColor", typeof(Color), typeof(Shell), Color.Default);
        public static readonly BindableProperty ForegroundColorProperty = BindableProperty.CreateAttached("ForegroundColor", typeof(Color), typeof(Shell), Color.Default);
        public static readonly BindableProperty TitleColorProperty = BindableProperty.CreateAttached("TitleColor", typeof(Color), typeof(Shell), Color.Default);
        public static readonly BindableProperty DisabledColorProperty = BindableProperty.CreateAttached("DisabledColor", typeof(Color), typeof(Shell), Color.Default);
        public static readonly BindableProperty UnselectedColorProperty = BindableProperty.CreateAttached("UnselectedColor", typeof(Color), typeof(Shell), Color.Default);
        public static readonly BindableProperty TabBarBackgroundColorProperty = BindableProperty.CreateAttached("TabBarBackgroundColor", typeof(Color), typeof(Shell), Color.Default);
        public static readonly BindableProperty TabBarForegroundColorProperty = BindableProperty.CreateAttached("TabBarForegroundColor", typeof(Color), typeof(Shell), Color.Default);
        public static readonly BindableProperty TabBarUnselectedColorProperty = BindableProperty.CreateAttached("TabBarUnselectedColor", typeof(Color), typeof(Shell), Color.Default);
        public static readonly BindableProperty TabBarTitleColorProperty = BindableProperty.CreateAttached("TabBarTitleColor", typeof(Color), typeof(Shell), Color.Default);

        ShellContent currentContent;

        public Shell()
        {
            Items = new ChildCollection<object>(this, item =>
            {
                if (item is MenuItem menu)
                    MenuItems.Add(menu);
            });
        }

        public static Shell Current => Application.Current?.MainPage as Shell;

        public IList<object> Items { get; }
        internal List<MenuItem> MenuItems { get; } = new List<MenuItem>();
        internal IEnumerable<ShellContent> Tabs => Items.OfType<FlyoutItem>().SelectMany(f => f.Items);
        public bool FlyoutIsPresented { get; set; }
        public Color FlyoutBackgroundColor { get; set; }
        public DataTemplate FlyoutHeaderTemplate { get; set; }
        public DataTemplate ItemTemplate { get; set; }
        public DataTemplate MenuItemTemplate { get; set; }

        internal ShellContent CurrentContent
        {
            get { return currentContent ?? Tabs.FirstOrDefault(); }
            set
            {
                currentContent = value;
                Screen.Update();
            }
        }

        internal override IEnumerable<Element> LogicalChildren => Items.OfType<Element>().Concat(ToolbarItems);

        public Task GoToAsync(string route)
        {
            var parts = route.Split('/').Where(p => p.Length > 0).ToList();
            if (parts.All(p => p == ".."))
            {
                var stack = CurrentContent.Stack;
                stack.RemoveRange(Math.Max(1, stack.Count - parts.Count), Math.Min(parts.Count, stack.Count - 1));
                Screen.Update();
                return Task.CompletedTask;
            }
            // The route is looked up whole, so a query string or a path of several names is not
            // parsed as Xamarin.Forms would; a route that was never registered ends in the
            // dictionary's KeyNotFoundException.
            return Navigation.PushAsync((Page)Activator.CreateInstance(Routing.Routes[route]));
        }
    }

    public static class DependencyService
    {
        static readonly Dictionary<Type, Type> registered = new Dictionary<Type, Type>();
        static readonly Dictionary<Type, object> instances = new Dictionary<Type, object>();

        public static void Register<T>() where T : class => registered[typeof(T)] = typeof(T);

        public static void Register<T, TImpl>() where T : class where TImpl : class, T => registered[typeof(T)] = typeof(TImpl);

        /// <summary>
        /// Only types given to Register are found, not those marked with the Dependency attribute
        /// that Xamarin.Forms scans for; a miss is cached as null, so a later Register of the same
        /// type is never seen by Get, whereas Xamarin.Forms looks it up again.
        /// </summary>
        public static T Get<T>() where T : class
        {
            if (!instances.TryGetValue(typeof(T), out var instance))
                instances[typeof(T)] = instance = registered.TryGetValue(typeof(T), out var type) ? Activator.CreateInstance(type) : null;
            return (T)instance;
        }
    }
}
