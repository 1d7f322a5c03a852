/*
 * Builds the dashboard page in code: a gold alert bar, a gradient header showing the user name and
 * type, and a wrapping set of white menu tiles inside a pull-to-refresh scroll area. All bindings
 * resolve against one OtherViewModel, which InitializeComponent creates before any tile is built.
 * CreateMenuFrame adds each tile to flex and wires its tap to the view model's OpenPageCommand,
 * passing the tile's page key. Because of this, viewModel and flex must be assigned before any
 * CreateMenuFrame call.
 */
using PrivaVel.Services;
using PrivaVel.ViewModels;
using Xamarin.Forms;
using Pancake = Xamarin.Forms.PancakeView;

namespace PrivaVel.Views
{
    public partial class MainPage : ContentPage
    {
        private OtherViewModel viewModel;
        private Frame alertframe;
        private Pancake.PancakeView qmsg;
        private FlexLayout flex;
        private Frame b1;
        private Frame b4;
        private Frame b2;
        private Frame b2h;
        private Frame b8;
        private Frame b6;

        /// <summary>
        /// Returning true marks the back press as handled, so the page is not popped.
        /// </summary>
        protected override bool OnBackButtonPressed()
        {
            return true;
        }

        private void InitializeComponent()
        {
            Title = "Dashboard";
            ControlTemplate = FindResource<ControlTemplate>("PageWithGradient");

            var logoutItem = new ToolbarItem { IconImageSource = "logout" };
            logoutItem.Clicked += ToolbarItem_Clicked;
            ToolbarItems.Add(logoutItem);

            viewModel = new OtherViewModel();
            BindingContext = viewModel;

            var grid = new Grid();
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });
            grid.RowDefinitions.Add(new RowDefinition { Height = 50 });
            grid.RowDefinitions.Add(new RowDefinition { Height = 20 });
            grid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Star });

            // Lecture alert bar
            var openButton = new Button
            {
                BackgroundColor = Color.Black,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                Text = "Open",
                TextColor = Color.White
            };
            openButton.Clicked += Button_Clicked;
            alertframe = new Frame
            {
                Padding = 10,
                BackgroundColor = Color.Gold,
                BorderColor = Color.White,
                Content = new StackLayout
                {
                    Orientation = StackOrientation.Horizontal,
                    VerticalOptions = LayoutOptions.Center,
                    Children =
                    {
                        new Label { FontSize = 20, Text = "Lecture alert" },
                        openButton
                    }
                }
            };
            alertframe.SetBinding(IsVisibleProperty, "IsAlert2");
            Grid.SetRow(alertframe, 0);
            grid.Children.Add(alertframe);

            // User header
            var userNameLabel = new Label
            {
                FontSize = 18,
                HorizontalOptions = LayoutOptions.Start,
                TextColor = Color.White,
                VerticalOptions = LayoutOptions.Center
            };
            userNameLabel.SetBinding(Label.TextProperty, "UserName");
            var userTypeLabel = new Label
            {
                Padding = 5,
                BackgroundColor = Color.White,
                FontAttributes = FontAttributes.Bold,
                FontSize = 12,
                HorizontalOptions = LayoutOptions.EndAndExpand,
                HorizontalTextAlignment = TextAlignment.Center,
                VerticalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center
            };
            userTypeLabel.SetBinding(Label.TextProperty, "UserType");
            qmsg = new Pancake.PancakeView
            {
                Margin = -6,
                Padding = 5,
                BackgroundColor = Color.FromRgb(218, 215, 214),
                CornerRadius = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                BackgroundGradientStops = new Pancake.GradientStopCollection
                {
                    new Pancake.GradientStop { Offset = 0f, Color = Color.FromRgb(60, 157, 205) },
                    new Pancake.GradientStop { Offset = 1f, Color = FindResource<Color>("bgColor") }
                },
                Content = new StackLayout
                {
                    Padding = 5,
                    Orientation = StackOrientation.Horizontal,
                    Children = { userNameLabel, userTypeLabel }
                }
            };
            Grid.SetRow(qmsg, 1);
            grid.Children.Add(qmsg);

            // Menu tiles
            flex = new FlexLayout
            {
                Margin = new Thickness(10, -5, 10, 0),
                Padding = 2,
                AlignContent = FlexAlignContent.Start,
                AlignItems = FlexAlignItems.Start,
                Direction = FlexDirection.Row,
                JustifyContent = FlexJustify.Start,
                Wrap = FlexWrap.Wrap
            };

            b1 = CreateMenuFrame("atn", CreateMenuLabel("Attendance"));
            b4 = CreateMenuFrame("topic", CreateMenuLabel("Topics"));
            CreateMenuFrame("alerts",
                CreateBadge("IsAlert", "Alert", new Thickness(8)),
                new Label { Padding = 10, Style = FindResource<Style>("db"), Text = "Alerts & Messages" });
            b2 = CreateMenuFrame("leave",
                CreateBadge("IsLeave", "Leave", new Thickness(8, 4, 8, 4)),
                new Label { Padding = 10, HorizontalOptions = LayoutOptions.Center, Style = FindResource<Style>("db"), Text = "Leave Approvals" });
            b2h = CreateMenuFrame("hosleave",
                CreateBadge("IsLeave", "Leave", new Thickness(8, 4, 8, 4)),
                new Label { Padding = 10, HorizontalOptions = LayoutOptions.Center, Style = FindResource<Style>("db"), Text = "Leave Approvals" });
            b8 = CreateMenuFrame("ApplyLeave", CreateMenuLabel("Apply Leave"));
            b6 = CreateMenuFrame("file", CreateMenuLabel("Downloads"));

            var refreshView = new RefreshView
            {
                Content = new ScrollView
                {
                    Content = new StackLayout
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        Children = { flex }
                    }
                }
            };
            refreshView.SetBinding(RefreshView.CommandProperty, "LoadDashCommand");
            refreshView.SetBinding(RefreshView.IsRefreshingProperty, "IsBusy");
            Grid.SetRow(refreshView, 3);
            grid.Children.Add(refreshView);

            Content = new ScrollView { Content = grid };
        }

        /// <summary>
        /// Stacks the children vertically in a tile, appends the tile to flex and returns it; the
        /// alerts tile's return value is discarded, so it is reachable only through flex.
        /// </summary>
        private Frame CreateMenuFrame(string page, params View[] children)
        {
            var content = new StackLayout
            {
                Margin = 0,
                Padding = 0,
                HorizontalOptions = LayoutOptions.CenterAndExpand,
                Spacing = 0,
                VerticalOptions = LayoutOptions.Center
            };
            foreach (var child in children)
                content.Children.Add(child);

            var frame = new Frame
            {
                Margin = 4,
                BackgroundColor = Color.White,
                Style = FindResource<Style>("menuframe"),
                VerticalOptions = LayoutOptions.Start,
                Content = content
            };
            FlexLayout.SetAlignSelf(frame, FlexAlignSelf.Start);
            // A relative basis of 0.5 gives each tile half the row width, so tiles wrap two per
            // row on both phones and tablets.
            FlexLayout.SetBasis(frame, new OnIdiom<FlexBasis>
            {
                Phone = new FlexBasis(0.5f, true),
                Tablet = new FlexBasis(0.5f, true)
            });

            // The page string becomes the command parameter; tapping Downloads, for example,
            // invokes OpenPageCommand with "file".
            var tap = new TapGestureRecognizer { CommandParameter = page };
            tap.SetBinding(TapGestureRecognizer.CommandProperty, new Binding("OpenPageCommand", source: viewModel));
            frame.GestureRecognizers.Add(tap);

            flex.Children.Add(frame);
            return frame;
        }

        private static Label CreateMenuLabel(string text)
        {
            return new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                Style = FindResource<Style>("db"),
                Text = text
            };
        }

        /// <summary>
        /// Visibility and text bind to separate view-model paths, such as IsLeave and Leave.
        /// </summary>
        private static Label CreateBadge(string visiblePath, string textPath, Thickness padding)
        {
            var badge = new Label
            {
                Padding = padding,
                BackgroundColor = Color.Red,
                HorizontalOptions = LayoutOptions.Center,
                TextColor = Color.White
            };
            badge.SetBinding(IsVisibleProperty, visiblePath);
            badge.SetBinding(Label.TextProperty, textPath);
            return badge;
        }

        private static T FindResource<T>(string key)
        {
            // A missing key or a value of another type throws here instead of yielding a default.
            return (T)Application.Current.Resources[key];
        }
    }
}
