using CarouselView.FormsPlugin.Abstractions;
using Newtonsoft.Json;
using QuizGenerator02.Business;
using QuizGenerator02.SolmeLia;
using QuizGenerator02.Views;
using QuizGenerator02.ViewsAPI;
using LannoTia.Helpers;
using LannoTia.Pages;
using LannoTia.Views;
using BelveVex.API;
using BelveVex.Core;
using BelveVex.Helper;
using BelveVex.LoyaltyPoints;
using BelveVex.RSAEventArgs;
using BelveVex.RSNative;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuizGenerator02.Pages
{
    public partial class StartPage : RSPage
    {
        private AbsoluteLayout MainAbsoluteLayout;
        private GradientFrameStack StartGameFrame;
        private Label StartGameLabel;
        private GradientFrameStack StartAwardFrame;
        private Label StartAwardLabel;
        private GradientFrameStack StartOtherAppsFrame;
        private StackLayout CarouselStack;
        private StackLayout Categories;
        /// <summary>
        /// Visible at start, while the Categories list starts hidden, so only one view shows.
        /// </summary>
        private CarouselViewControl carousel;
        private StackLayout IndicatorBar;
        private StackLayout BottomBar;
        private StackLayout BottomLayout;
        private ActivityIndicator CategoriesActivityIndicator;
 
        public StartPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Builds the page in code. The bottom bar is added after the grid so it draws over it. The
        /// carousel's 55-unit bottom margin keeps pages clear of the 51-high bar. PageContent is
        /// set last.
        /// </summary>
        private void InitializeComponent()
        {
            var lightGray = Color.FromHex("#F0F0F0");

            MainAbsoluteLayout = new AbsoluteLayout
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            var mainGrid = new Grid
            {
                Margin = new Thickness(0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                RowSpacing = 0,
                ColumnSpacing = 0
            };
            AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);

            // Start game tile
            StartGameFrame = new GradientFrameStack
            {
                StartColor = Color.White,
                EndColor = Color.White,
                HasShadow = false,
                CornerRadius = 30f,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                Padding = new Thickness(20, 20, 20, 0)
            };
            Grid.SetRow(StartGameFrame, 0);
            Grid.SetColumn(StartGameFrame, 0);
            Grid.SetRowSpan(StartGameFrame, 1);
            Grid.SetColumnSpan(StartGameFrame, 2);

            var startGameStack = new StackLayout
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            var startGameGrid = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var startGameBackgroundLabel = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                TextColor = lightGray,
                VerticalOptions = LayoutOptions.Center,
                FontSize = 180,
                FontAttributes = FontAttributes.Bold,
                LineBreakMode = LineBreakMode.NoWrap,
                MaxLines = 1,
                Margin = new Thickness(0, 0, -100, 0)
            };
            startGameBackgroundLabel.SetDynamicResource(Label.TextProperty, "StartGame");
            startGameGrid.Children.Add(startGameBackgroundLabel);

            var startGameContent = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            var startGameIcon = new FontAwesomeLabel
            {
                Text = "\uF11B",
                FontSize = 50,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold
            };
            startGameIcon.SetDynamicResource(Label.TextColorProperty, "MainColor");
            startGameContent.Children.Add(startGameIcon);

            StartGameLabel = new Label
            {
                FontSize = 20,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold
            };
            StartGameLabel.SetDynamicResource(Label.TextColorProperty, "MainColor");
            StartGameLabel.SetDynamicResource(Label.TextProperty, "StartGame");
            startGameContent.Children.Add(StartGameLabel);

            startGameGrid.Children.Add(startGameContent);
            startGameStack.Children.Add(startGameGrid);
            StartGameFrame.BeforeChildren.Add(startGameStack);
            mainGrid.Children.Add(StartGameFrame);

            // High score tile
            StartAwardFrame = new GradientFrameStack
            {
                StartColor = Color.White,
                EndColor = Color.White,
                HasShadow = false,
                CornerRadius = 30f,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                Padding = new Thickness(20, 20, 20, 20)
            };
            Grid.SetRow(StartAwardFrame, 1);
            Grid.SetColumn(StartAwardFrame, 0);
            Grid.SetRowSpan(StartAwardFrame, 1);
            Grid.SetColumnSpan(StartAwardFrame, 1);

            var awardStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.Center
            };
            var awardGrid = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var awardBackgroundIcon = new FontAwesomeLabel
            {
                Text = "\uF19D",
                TextColor = lightGray,
                FontSize = 120,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold
            };
            awardGrid.Children.Add(awardBackgroundIcon);

            var awardBackgroundLabel = new Label
            {
                IsVisible = false,
                HorizontalOptions = LayoutOptions.Center,
                Opacity = 0.05,
                VerticalOptions = LayoutOptions.End,
                FontSize = 180,
                FontAttributes = FontAttributes.Bold,
                LineBreakMode = LineBreakMode.NoWrap,
                MaxLines = 1,
                Margin = new Thickness(0, 0, -100, 0)
            };
            awardBackgroundLabel.SetDynamicResource(Label.TextProperty, "Highscore");
            awardBackgroundLabel.SetDynamicResource(Label.TextColorProperty, "MainColor");
            awardGrid.Children.Add(awardBackgroundLabel);

            var awardContent = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            var awardIcon = new FontAwesomeLabel
            {
                Text = "\uF19D",
                FontSize = 50,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold
            };
            awardIcon.SetDynamicResource(Label.TextColorProperty, "MainColor");
            awardContent.Children.Add(awardIcon);

            StartAwardLabel = new Label
            {
                FontSize = 20,
                HorizontalOptions = LayoutOptions.Center,
                VerticalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold,
                HorizontalTextAlignment = TextAlignment.Center
            };
            StartAwardLabel.SetDynamicResource(Label.TextColorProperty, "MainColor");
            StartAwardLabel.SetDynamicResource(Label.TextProperty, "Highscore");
            awardContent.Children.Add(StartAwardLabel);

            awardGrid.Children.Add(awardContent);
            awardStack.Children.Add(awardGrid);
            StartAwardFrame.BeforeChildren.Add(awardStack);
            mainGrid.Children.Add(StartAwardFrame);

            // Other apps tile
            StartOtherAppsFrame = new GradientFrameStack
            {
                StartColor = Color.White,
                EndColor = Color.White,
                HasShadow = false,
                CornerRadius = 30f,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                Padding = new Thickness(20, 20, 20, 20)
            };
            Grid.SetRow(StartOtherAppsFrame, 1);
            Grid.SetColumn(StartOtherAppsFrame, 1);
            Grid.SetRowSpan(StartOtherAppsFrame, 1);
            Grid.SetColumnSpan(StartOtherAppsFrame, 1);

            var otherAppsGrid = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var otherAppsBackgroundIcon = new FontAwesomeLabel
            {
                Text = "\uF004",
                TextColor = lightGray,
                FontSize = 120,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold
            };
            otherAppsGrid.Children.Add(otherAppsBackgroundIcon);

            var otherAppsBackgroundLabel = new Label
            {
                IsVisible = false,
                HorizontalOptions = LayoutOptions.Center,
                Opacity = 0.03,
                VerticalOptions = LayoutOptions.End,
                FontSize = 180,
                FontAttributes = FontAttributes.Bold,
                LineBreakMode = LineBreakMode.NoWrap,
                MaxLines = 1,
                Margin = new Thickness(0, 0, -100, 0)
            };
            otherAppsBackgroundLabel.SetDynamicResource(Label.TextProperty, "OtherApps");
            otherAppsBackgroundLabel.SetDynamicResource(Label.TextColorProperty, "MainColor");
            otherAppsGrid.Children.Add(otherAppsBackgroundLabel);

            var otherAppsContent = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            var otherAppsIcon = new FontAwesomeLabel
            {
                Text = "\uF004",
                FontSize = 50,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center
            };
            otherAppsIcon.SetDynamicResource(Label.TextColorProperty, "MainColor");
            otherAppsContent.Children.Add(otherAppsIcon);

            var otherAppsLabel = new Label
            {
                FontSize = 20,
                FontAttributes = FontAttributes.Bold,
                HorizontalOptions = LayoutOptions.Center
            };
            otherAppsLabel.SetDynamicResource(Label.TextColorProperty, "MainColor");
            otherAppsLabel.SetDynamicResource(Label.TextProperty, "OtherApps");
            otherAppsContent.Children.Add(otherAppsLabel);

            otherAppsGrid.Children.Add(otherAppsContent);
            StartOtherAppsFrame.BeforeChildren.Add(otherAppsGrid);
            mainGrid.Children.Add(StartOtherAppsFrame);

            // Categories
            CarouselStack = new StackLayout();
            Grid.SetRow(CarouselStack, 2);
            Grid.SetColumn(CarouselStack, 0);
            Grid.SetRowSpan(CarouselStack, 2);
            Grid.SetColumnSpan(CarouselStack, 2);

            var categoriesTitle = new Label
            {
                HorizontalOptions = LayoutOptions.Center,
                FontAttributes = FontAttributes.Bold,
                FontSize = 20,
                Margin = new Thickness(0, 5, 0, 0)
            };
            categoriesTitle.SetDynamicResource(Label.TextProperty, "Categories");
            categoriesTitle.SetDynamicResource(Label.TextColorProperty, "MainColor");
            CarouselStack.Children.Add(categoriesTitle);

            var categoriesListStack = new StackLayout
            {
                IsVisible = false,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            var categoriesScroll = new ScrollView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(0, 0, 0, 50)
            };
            Categories = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                IsVisible = true,
                BackgroundColor = lightGray,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(10),
                Spacing = 10
            };
            categoriesScroll.Content = Categories;
            categoriesListStack.Children.Add(categoriesScroll);
            CarouselStack.Children.Add(categoriesListStack);

            carousel = new CarouselViewControl
            {
                IsVisible = true,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = CarouselViewOrientation.Horizontal,
                Position = 0,
                InterPageSpacing = 5,
                ShowIndicators = true,
                Margin = new Thickness(0, 0, 0, 55)
            };
            carousel.ItemTemplate = new DataTemplate(LoadCarouselItem);
            CarouselStack.Children.Add(carousel);

            IndicatorBar = new StackLayout
            {
                IsVisible = false,
                Orientation = StackOrientation.Horizontal,
                Spacing = 0,
                HorizontalOptions = LayoutOptions.Center
            };
            var currentIndicator = new Frame
            {
                CornerRadius = 5f,
                BorderColor = Color.White,
                WidthRequest = 10,
                HeightRequest = 10,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            };
            currentIndicator.SetDynamicResource(VisualElement.BackgroundColorProperty, "MainColor");
            IndicatorBar.Children.Add(currentIndicator);

            IndicatorBar.Children.Add(new Frame
            {
                CornerRadius = 2f,
                BorderColor = Color.White,
                BackgroundColor = Color.LightGray,
                WidthRequest = 4,
                HeightRequest = 4,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            });
            IndicatorBar.Children.Add(new Frame
            {
                CornerRadius = 2f,
                BorderColor = Color.White,
                BackgroundColor = Color.LightGray,
                WidthRequest = 2,
                HeightRequest = 2,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center
            });
            CarouselStack.Children.Add(IndicatorBar);

            mainGrid.Children.Add(CarouselStack);
            MainAbsoluteLayout.Children.Add(mainGrid);

            // Bottom bar
            BottomBar = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HeightRequest = 51,
                VerticalOptions = LayoutOptions.End,
                Spacing = 0,
                Padding = new Thickness(0),
                Margin = new Thickness(0, 0, 0, -1)
            };
            AbsoluteLayout.SetLayoutBounds(BottomBar, new Rectangle(0, 0, 1, 1));
            AbsoluteLayout.SetLayoutFlags(BottomBar, AbsoluteLayoutFlags.All);

            BottomBar.Children.Add(new ContentView
            {
                HeightRequest = 1,
                BackgroundColor = Color.White,
                HorizontalOptions = LayoutOptions.FillAndExpand
            });

            BottomLayout = new StackLayout
            {
                BackgroundColor = Color.White,
                Spacing = 1,
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 50,
                MinimumHeightRequest = 50
            };

            CategoriesActivityIndicator = new ActivityIndicator
            {
                IsEnabled = true,
                IsRunning = true,
                VerticalOptions = LayoutOptions.Center,
                WidthRequest = 35,
                MinimumWidthRequest = 35,
                Margin = new Thickness(15, 0, 0, 0),
                HorizontalOptions = LayoutOptions.Start
            };
            CategoriesActivityIndicator.SetDynamicResource(ActivityIndicator.ColorProperty, "MainColor");
            BottomLayout.Children.Add(CategoriesActivityIndicator);

            BottomLayout.Children.Add(new ContentView
            {
                HorizontalOptions = LayoutOptions.Fill
            });
            BottomLayout.Children.Add(new ContentView
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            });

            BottomBar.Children.Add(BottomLayout);
            MainAbsoluteLayout.Children.Add(BottomBar);

            PageContent = MainAbsoluteLayout;
        }
    }
}
