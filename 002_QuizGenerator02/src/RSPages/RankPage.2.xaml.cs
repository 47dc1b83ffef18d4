using QuizGenerator02.SolmeLia;
using LannoTia.Interlayers;
using LannoTia.Views;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuizGenerator02.RSPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RankPage : ContentPage
    {       
        /// <summary>
        /// Builds the view tree in code; later children of MainAbsoluteLayout draw above earlier
        /// ones.
        /// </summary>
        private void InitializeComponent()
        {
            var green = Color.FromHex("#66BB6A");
            var orange = Color.FromHex("#FF8A65");
            var red = Color.FromHex("#EF5350");
            var transparent = new Color(1, 1, 1, 0);

            void FillAbsolute(BindableObject view)
            {
                AbsoluteLayout.SetLayoutBounds(view, new Rectangle(0, 0, 1, 1));
                AbsoluteLayout.SetLayoutFlags(view, AbsoluteLayoutFlags.All);
            }

            Label CaptionLabel(string resourceKey)
            {
                var label = new Label
                {
                    HorizontalTextAlignment = TextAlignment.Center,
                    MinimumWidthRequest = 200,
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.Fill,
                    VerticalOptions = LayoutOptions.End,
                    FontAttributes = FontAttributes.Bold,
                    Margin = new Thickness(1, 10, 0, 0)
                };
                label.SetDynamicResource(Label.TextProperty, resourceKey);
                return label;
            }

            Label ValueLabel(string text)
            {
                return new Label
                {
                    Text = text,
                    MinimumWidthRequest = 200,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = Color.Black,
                    HorizontalOptions = LayoutOptions.Fill,
                    LineBreakMode = LineBreakMode.NoWrap
                };
            }

            StackLayout StatColumn(int column, string resourceKey, string value)
            {
                var stack = new StackLayout
                {
                    Orientation = StackOrientation.Vertical,
                    Children = { CaptionLabel(resourceKey), ValueLabel(value) }
                };
                Grid.SetColumn(stack, column);
                return stack;
            }

            Grid StatGrid(params StackLayout[] columns)
            {
                var grid = new Grid
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    RowSpacing = 0,
                    ColumnSpacing = 0
                };
                grid.SetBinding(VisualElement.WidthRequestProperty, "DisplayWidth");
                foreach (var column in columns)
                {
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(0.5, GridUnitType.Star) });
                    grid.Children.Add(column);
                }
                return grid;
            }

            Grid BarGrid(double[] widths, Color[] colors)
            {
                var grid = new Grid
                {
                    BackgroundColor = Color.White,
                    HeightRequest = 4,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    RowSpacing = 0,
                    ColumnSpacing = 0
                };
                grid.SetBinding(VisualElement.WidthRequestProperty, "DisplayWidth");
                FillAbsolute(grid);
                for (int i = 0; i < widths.Length; i++)
                {
                    grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(widths[i], GridUnitType.Star) });
                    var bar = new ContentView { BackgroundColor = colors[i] };
                    Grid.SetColumn(bar, i);
                    grid.Children.Add(bar);
                }
                return grid;
            }

            AwardsRow AwardRow(string titleKey)
            {
                var row = new AwardsRow
                {
                    AwardDescription = "...Die du in der App verbrach hast",
                    Award1Text = ">1h",
                    Award2Text = ">3h",
                    Award3Text = ">6h",
                    Award4Text = ">12h",
                    Award5Text = ">24h",
                    Award6Text = ">48h"
                };
                row.SetDynamicResource(AwardsRow.AwardTitleProperty, titleKey);
                return row;
            }

            MainImageView = new RSQuizImageView
            {
                HeightRequest = 256,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };

            DescriptionLabel = new Label
            {
                Text = "",
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(5, 5, 5, 0),
                VerticalOptions = LayoutOptions.Start,
                HorizontalOptions = LayoutOptions.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                TextColor = Color.Black
            };

            PointGrid = BarGrid(new[] { 0.5, 0.25, 0.25 }, new[] { green, orange, red });
            RankGrid = BarGrid(new[] { 0.5, 0.5 }, new[] { green, red });
            LevelGrid = BarGrid(new[] { 0.5, 0.5 }, new[] { green, red });

            PropertiesStackLayout = new StackLayout
            {
                Margin = new Thickness(5, 0, 5, 55),
                Spacing = 0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Children =
                {
                    StatGrid(
                        StatColumn(0, "ReachedPoints", "118"),
                        StatColumn(1, "PointsToNextRank", "125"),
                        StatColumn(2, "TotalPoints", "1120")),
                    PointGrid,
                    StatGrid(
                        StatColumn(0, "YourRank", "3"),
                        StatColumn(1, "TotalRanks", "112")),
                    RankGrid,
                    StatGrid(
                        StatColumn(0, "UnlockedLevels", "11"),
                        StatColumn(1, "TotalLevels", "118")),
                    LevelGrid
                }
            };

            MainScrollView = new ScrollView
            {
                Margin = new Thickness(0, 0, 0, 0),
                IsVisible = true,
                BackgroundColor = Color.White,
                Content = new StackLayout
                {
                    Spacing = 0,
                    Padding = new Thickness(0),
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    Children = { MainImageView, DescriptionLabel, PropertiesStackLayout }
                }
            };
            FillAbsolute(MainScrollView);

            EntriesListView = new CollectionView
            {
                IsVisible = true,
                VerticalOptions = LayoutOptions.Center,
                ItemTemplate = new DataTemplate(CreateEntryTemplate)
            };
            FillAbsolute(EntriesListView);

            RankListStackLayout = new StackLayout
            {
                IsVisible = false,
                Spacing = 0,
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(0, 0, 0, 0),
                Children = { EntriesListView }
            };
            FillAbsolute(RankListStackLayout);

            ElementPreviewViewStack = new StackLayout { HorizontalOptions = LayoutOptions.FillAndExpand };

            Row1 = AwardRow("Time");
            Row2 = AwardRow("Points");
            Row3 = AwardRow("PlayedLevelRounds");
            Row4 = AwardRow("Rank");
            Row5 = AwardRow("Question");
            Row6 = AwardRow("Time");

            SecondViewStack = new StackLayout
            {
                IsVisible = false,
                Spacing = 0,
                Padding = new Thickness(0),
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Orientation = StackOrientation.Vertical,
                Margin = new Thickness(0, 0, 0, 0),
                Children =
                {
                    ElementPreviewViewStack,
                    new ScrollView
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        Content = new StackLayout
                        {
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            Padding = new Thickness(0, 0, 0, 69),
                            Children = { Row1, Row2, Row3, Row4, Row5, Row6 }
                        }
                    }
                }
            };
            FillAbsolute(SecondViewStack);

            URLLabel = new Label
            {
                BackgroundColor = Color.FromHex("#22FFFFFF"),
                HorizontalOptions = LayoutOptions.End,
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(15, 0, 15, 0),
                MaxLines = 1,
                LineBreakMode = LineBreakMode.TailTruncation
            };
            URLLabel.SetDynamicResource(Label.TextColorProperty, "MainColor");

            var separator = new ContentView
            {
                HeightRequest = 1,
                MinimumHeightRequest = 1,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.End
            };
            separator.SetDynamicResource(VisualElement.BackgroundColorProperty, "MainColor");

            RankButton = new ActionButton { BackgroundColor = transparent, Opacity = 1, FaChar = "\uF19D" };
            AwardsButton = new ActionButton { BackgroundColor = transparent, Opacity = 0.5, FaChar = "\uF091" };
            RankListButton = new ActionButton { BackgroundColor = transparent, Opacity = 0.5, FaChar = "\uF0CB" };
            WikiButton = new ActionButton { BackgroundColor = transparent, FaChar = "\uF0EB" };

            BottomLayout = new StackLayout
            {
                BackgroundColor = Color.FromHex("#CCFFFFFF"),
                Orientation = StackOrientation.Horizontal,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                HeightRequest = 50,
                MinimumHeightRequest = 50,
                Children =
                {
                    RankButton,
                    AwardsButton,
                    RankListButton,
                    new ContentView
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand
                    },
                    WikiButton
                }
            };

            var bottomStack = new StackLayout
            {
                Orientation = StackOrientation.Vertical,
                HeightRequest = 68,
                VerticalOptions = LayoutOptions.End,
                Spacing = 0,
                Padding = new Thickness(0),
                Margin = new Thickness(0, 0, 0, -2),
                Children = { URLLabel, separator, BottomLayout }
            };
            FillAbsolute(bottomStack);

            MainAbsoluteLayout = new AbsoluteLayout
            {
                BackgroundColor = Color.White,
                Margin = new Thickness(0, 0, 0, 0),
                Padding = new Thickness(0, 0, 0, 0),
                Children = { MainScrollView, RankListStackLayout, SecondViewStack, bottomStack }
            };

            Content = MainAbsoluteLayout;
        }
    }
}
