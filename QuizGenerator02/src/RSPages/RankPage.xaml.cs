/*
 * Shows the player's current rank as a header image, three progress bars for points, rank and
 * level, an awards panel and a list of earlier ranks, all stacked as full-size panels in one
 * AbsoluteLayout with a bottom button bar on top. InitializeComponent builds the whole view tree
 * in code, and CreateEntryTemplate builds each row of the earlier-ranks list. OnAppearing runs
 * Init every time the page shows. Init rebuilds the header only when the current rank entity
 * differs from the stored one, wires the button handlers once, and resizes bar columns when their
 * ratios change. The three click methods fade the chosen panel in and the others out, then hide
 * the others.
 */
using System;
using LannoTia;
using LannoTia.Tools;
using LannoTia.Views;
using Xamarin.Essentials;
using QuizGenerator02.SolmeLia;
using Xamarin.Forms;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Xaml;

namespace QuizGenerator02.RSPages
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class RankPage : ContentPage
	{
		public RankPage()
		{
			InitializeComponent();
			// Placeholder title until Init replaces it with the rank title.
			Title = TranslatorLibrary.Translator.Dic.Loading + "...";
			MainScrollView.IsVisible = true;
			SecondViewStack.IsVisible = false;
			RankListStackLayout.IsVisible = false;
			try
			{
				// A zero or one millisecond FadeTo sets the starting opacity at once, so the first
				// panel switch fades the hidden panels in from zero. Any exception here is
				// swallowed.
				MainScrollView.FadeTo(1, 0);
				SecondViewStack.FadeTo(0, 1);
				RankListStackLayout.FadeTo(0, 1);
			}
			catch (Exception) { }
			var deviceDisplay = DeviceDisplay.MainDisplayInfo;
			var width = deviceDisplay.Width;
			var height = deviceDisplay.Height;
		}
		/// <summary>
		/// Rank entity the header was last built for. Init compares against it to skip rebuilding
		/// the image and preview.
		/// </summary>
		private QuizGenerator02.Structure.Entity oldRank = null;
		/// <summary>
		/// Previous bar ratios. Init changes grid columns only when the new ratio differs from
		/// these.
		/// </summary>
		private float oldRankPercent = 0;
		private float oldLevelPercent = 0;
		private float oldPointPercent = 0;
		/// <summary>
		/// Guards the one-time handler wiring in Init. Attaching the delegates on every appearance
		/// would run each click handler once per appearance.
		/// </summary>
		private bool isInit = false;
		/// <summary>
		/// Rank title that RankButton restores after the Awards or old-ranks panel changed Title.
		/// </summary>
		private string title;
		/// <summary>
		/// Runs on every appearance, so returning from a detail page refreshes the header and bars.
		/// </summary>
		protected override async void OnAppearing()
		{
			base.OnAppearing();
			Init();
		}
		/// <summary>
		/// Panel fade length in milliseconds, as FadeTo expects.
		/// </summary>
		uint FADETIME = 150;

		private void Init()
		{
			AwardsButton.SubText = "7";
			RankListButton.SubText = "23";


			// True on first appearance and whenever the rank changed since the last header build.
			if (oldRank == null || oldRank != QuizGenerator02.Structure.Rank.CurrentRankEntity)
			{
				string localTitle = LannoTia.Tools.Config.ShortAppName + "-" + QuizGenerator02.Structure.Rank.CurrentRankEntity.GetLabel();
				title = localTitle;
				// Embedded resource name built from the entity Id, e.g. Id "5" gives
				// "QuizData.Data.img5.jpg".
				MainImageView.Image = "QuizData.Data.img" + QuizGenerator02.Structure.Rank.CurrentRankEntity.Id + ".jpg";
				MainImageView.InfoUrl = QuizGenerator02.Structure.Rank.CurrentRankEntity.ImageURL;
				MainImageView.InfoUrlTitle = QuizGenerator02.Structure.Rank.CurrentRankEntity.GetLabel() + " - Source";
				MainImageView.ShortText = QuizGenerator02.Structure.Rank.CurrentRankEntity.getShortLabel();

				{
					MainImageView.Description = LannoTia.Tools.Config.YourRank + localTitle;
				}

				oldRank = QuizGenerator02.Structure.Rank.CurrentRankEntity;

				var ElementPreview = new QuizGenerator02.Views.ElementPreviewView(QuizGenerator02.Structure.Rank.CurrentRankEntity, true, false, localTitle);
				ElementPreview.HeightRequest = 100;
				ElementPreview.MinimumHeightRequest = 100;
				// Clearing before inserting keeps exactly one preview in the stack after repeated
				// rank changes.
				ElementPreviewViewStack.Children.Clear();
				ElementPreviewViewStack.Children.Insert(0, ElementPreview);

			}

			if (!isInit)
			{
				// Old ranks are bound once. Each row is built by CreateEntryTemplate.
				EntriesListView.ItemsSource = QuizGenerator02.Structure.Rank.OldRanks;

				RankButton.ActionClick += delegate
				{
					RankButtonClick();
					Title = title;
				};
				AwardsButton.ActionClick += delegate
				{
					AwardsButtonClick();

					Title = "Awards";
				};
				RankListButton.ActionClick += delegate
				{
					RankListClick();
					Title = "old Ranks";
				};
				WikiButton.Type = LannoTia.Views.ActionButton.TYPE_WIKI;
				WikiButton.ActionClick += delegate
				{
					// Opens the detail page for whatever entity is current when tapped, not when
					// wired.
					RSDetailPage page = new RSDetailPage();
					page.DetailEntity = QuizGenerator02.Structure.Rank.CurrentRankEntity;
					Navigation.PushAsync(page);
				};
				isInit = true;
			}

			// Both operands are cast to float so the division keeps its fraction. Example:
			// CurrentRank 3 and MaxRank 112 give about 0.027, so the green column gets star 0.027
			// and the red one 0.973.
			float rankPercent = (float)QuizGenerator02.Structure.Rank.CurrentRank / (float)QuizGenerator02.Structure.Rank.MaxRank;
			if (rankPercent != oldRankPercent)
			{
				oldRankPercent = rankPercent;
				RankGrid.ColumnDefinitions[0].Width = new GridLength(rankPercent, GridUnitType.Star);
				RankGrid.ColumnDefinitions[1].Width = new GridLength(1 - rankPercent, GridUnitType.Star); ;
			}
			// Same star split for LevelGrid. It applies only when the ratio differs from
			// oldLevelPercent.
			float levelPercent = (float)QuizGenerator02.Structure.Rank.CurrentLevel / (float)QuizGenerator02.Structure.Rank.MaxLevel;
			if (levelPercent != oldLevelPercent)
			{
				LevelGrid.ColumnDefinitions[0].Width = new GridLength(levelPercent, GridUnitType.Star);
				LevelGrid.ColumnDefinitions[1].Width = new GridLength(1 - levelPercent, GridUnitType.Star); ;
			}
			float pointPercent = (float)QuizGenerator02.Structure.Rank.CurrentPoints / (float)QuizGenerator02.Structure.Rank.MaxPoints;
			if (oldPointPercent != pointPercent)
			{
				// Share of the bar still needed for the next level. Example: CurrentPoints 118,
				// NextLevelPoints 243 and MaxPoints 1120 give green 0.105, orange 0.112 and red
				// 0.783 for the three PointGrid columns.
				float nextLevelPercent = (float)(QuizGenerator02.Structure.Rank.NextLevelPoints - QuizGenerator02.Structure.Rank.CurrentPoints) / (float)QuizGenerator02.Structure.Rank.MaxPoints;
				PointGrid.ColumnDefinitions[0].Width = new GridLength(pointPercent, GridUnitType.Star);
				PointGrid.ColumnDefinitions[1].Width = new GridLength(nextLevelPercent, GridUnitType.Star);
				PointGrid.ColumnDefinitions[2].Width = new GridLength(1 - pointPercent - nextLevelPercent, GridUnitType.Star);
				oldPointPercent = pointPercent;
			}
			Title = title;

			isInit = true;
		}
		/// <summary>
		/// The row button's invisible text carries the entity Id, bound in CreateEntryTemplate.
		/// Click matches that Id against OldRanks to pick the entity for the detail page.
		/// </summary>
		public void Click(object Sender, EventArgs args)
		{
			Button SenderButton = (Button)Sender;
			string txt = SenderButton.Text;
			RSDetailPage page = new RSDetailPage();

			QuizGenerator02.Structure.Entity entity = QuizGenerator02.Structure.Rank.OldRanks.Find(rank => rank.Id == txt);
			page.DetailEntity = entity;
			Navigation.PushAsync(page);
		}
		/// <summary>
		/// Animates the button's parent, the whole row layout, because the transparent button
		/// covers the row.
		/// </summary>
		public async void Press(object Sender, EventArgs args)
		{
			Button SenderButton = (Button)Sender;
			Animations.ClickAnimation((View)SenderButton.ParentView);
		}
		/// <summary>
		/// Dims the inactive buttons and makes the target panel visible before fading, since a
		/// hidden view would not show the fade. All three fades share FADETIME, so awaiting one of
		/// them means the others have finished too. Only then are the other panels hidden.
		/// </summary>
		private async void AwardsButtonClick()
		{
			RankButton.Opacity = 0.5;
			AwardsButton.Opacity = 1;
			RankListButton.Opacity = 0.5;
			SecondViewStack.IsVisible = true;

			MainScrollView.FadeTo(0, FADETIME);
			SecondViewStack.FadeTo(1, FADETIME);
			await RankListStackLayout.FadeTo(0, FADETIME);
			MainScrollView.IsVisible = false;
			RankListStackLayout.IsVisible = false;
		}


		/// <summary>
		/// Same pattern as AwardsButtonClick with the main scroll panel as the target.
		/// </summary>
		private async void RankButtonClick()
		{
			RankButton.Opacity = 1;
			AwardsButton.Opacity = 0.5;
			RankListButton.Opacity = 0.5;
			MainScrollView.IsVisible = true;
			MainScrollView.FadeTo(1, FADETIME);
			SecondViewStack.FadeTo(0, FADETIME);
			await RankListStackLayout.FadeTo(0, FADETIME);
			SecondViewStack.IsVisible = false;
			RankListStackLayout.IsVisible = false;
		}
		/// <summary>
		/// Same pattern with the old-ranks list as the target.
		/// </summary>
		private async void RankListClick()
		{
			RankButton.Opacity = 0.5;
			AwardsButton.Opacity = 0.5;
			RankListButton.Opacity = 1;
			RankListStackLayout.IsVisible = true;

			MainScrollView.FadeTo(0, FADETIME);
			SecondViewStack.FadeTo(0, FADETIME);
			await RankListStackLayout.FadeTo(1, FADETIME);
			MainScrollView.IsVisible = false;
			SecondViewStack.IsVisible = false;
		}

		private RSQuizImageView MainImageView;
		private Label DescriptionLabel, URLLabel;
		private Grid PointGrid, RankGrid, LevelGrid;
		private StackLayout PropertiesStackLayout, RankListStackLayout, ElementPreviewViewStack, SecondViewStack, BottomLayout;
		private ScrollView MainScrollView;
		private CollectionView EntriesListView;
		private AwardsRow Row1, Row2, Row3, Row4, Row5, Row6;
		private ActionButton RankButton, AwardsButton, RankListButton, WikiButton;
		private AbsoluteLayout MainAbsoluteLayout;

        /// <summary>
        /// Builds the page in code. Local helpers make the caption-and-value stat columns, the thin
        /// coloured bar grids (green and red, with orange added for points) and the award rows.
        /// Panel order in MainAbsoluteLayout matters: later children draw on top, so the bottom bar
        /// stays above all three panels. Each bar grid starts at fixed star widths until Init
        /// resizes it.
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
            WikiButton = new ActionButton { BackgroundColor = transparent, FaChar = FAChars.lightbulb_o };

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
            AbsoluteLayout.SetLayoutBounds(bottomStack, new Rectangle(0, 1, 1, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(bottomStack, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);

            MainAbsoluteLayout = new AbsoluteLayout
            {
                BackgroundColor = Color.White,
                Margin = new Thickness(0, 0, 0, 0),
                Padding = new Thickness(0, 0, 0, 0),
                Children = { MainScrollView, RankListStackLayout, SecondViewStack, bottomStack }
            };

            Content = MainAbsoluteLayout;
        }

        /// <summary>
        /// DataTemplate factory, called once per list row. It lays out three equal star columns:
        /// image over a short label, name with description, and alias. A transparent button
        /// covering the row catches taps.
        /// </summary>
        private object CreateEntryTemplate()
        {
            var root = this;
            var mainAbsoluteLayout = new AbsoluteLayout();
            var mainGrid = new Grid();
            var nameLabel = new Label();
            var nameDescription = new Label();
            var aliasLabel = new Label();
            var mainButton = new Button();

            // Each row gets its own name scope, so identical names in different rows do not clash.
            var nameScope = new NameScope();
            NameScope.SetNameScope(mainAbsoluteLayout, nameScope);

            void Register(string name, Element element)
            {
                ((INameScope)nameScope).RegisterName(name, element);
                // An existing StyleId is kept. Only unset ones take the registered name.
                if (element.StyleId == null)
                    element.StyleId = name;
            }

            Register("MainAbsoluteLayout", mainAbsoluteLayout);
            Register("MainGrid", mainGrid);
            Register("NameLabel", nameLabel);
            Register("NameDescription", nameDescription);
            Register("AliasLabel", aliasLabel);
            Register("MainButton", mainButton);

            mainAbsoluteLayout.HorizontalOptions = LayoutOptions.FillAndExpand;
            mainAbsoluteLayout.VerticalOptions = LayoutOptions.FillAndExpand;

            mainGrid.SetBinding(VisualElement.WidthRequestProperty, "DisplayWidth");
            mainGrid.BackgroundColor = Color.White;
            mainGrid.VerticalOptions = LayoutOptions.FillAndExpand;
            mainGrid.HorizontalOptions = LayoutOptions.FillAndExpand;
            mainGrid.RowSpacing = 0.0;
            mainGrid.ColumnSpacing = 0.0;
            AbsoluteLayout.SetLayoutBounds(mainGrid, new Rectangle(0.0, 0.0, 1.0, 1.0));
            AbsoluteLayout.SetLayoutFlags(mainGrid, AbsoluteLayoutFlags.All);
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
            mainGrid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });

            var imageLayout = new AbsoluteLayout
            {
                BackgroundColor = Color.Black,
                HeightRequest = 130.0,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                VerticalOptions = LayoutOptions.FillAndExpand
            };
            Grid.SetColumn(imageLayout, 0);

            var shortLabel = new Label
            {
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                FontSize = 20.0,
                TextColor = Color.White
            };
            shortLabel.SetBinding(Label.TextProperty, "ShortString");
            AbsoluteLayout.SetLayoutBounds(shortLabel, new Rectangle(0.0, 0.0, 1.0, 1.0));
            AbsoluteLayout.SetLayoutFlags(shortLabel, AbsoluteLayoutFlags.All);
            // The short label is added before the image, so the image draws over it. The label
            // shows only where the image leaves the black area uncovered.
            imageLayout.Children.Add(shortLabel);

            var image = new Image
            {
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand
            };
            image.SetBinding(Image.SourceProperty, "ImageSource");
            AbsoluteLayout.SetLayoutBounds(image, new Rectangle(0.0, 0.0, 1.0, 1.0));
            AbsoluteLayout.SetLayoutFlags(image, AbsoluteLayoutFlags.All);
            imageLayout.Children.Add(image);
            mainGrid.Children.Add(imageLayout);

            var textStack = new StackLayout
            {
                Margin = new Thickness(10.0, 10.0, 0.0, 0.0),
                Orientation = StackOrientation.Vertical,
                HorizontalOptions = LayoutOptions.Fill,
                VerticalOptions = LayoutOptions.Start
            };
            Grid.SetColumn(textStack, 1);

            nameLabel.SetBinding(Label.TextProperty, "SpecialLabel");
            nameLabel.FontAttributes = FontAttributes.Bold;
            nameLabel.FontSize = 20.0;
            textStack.Children.Add(nameLabel);

            nameDescription.SetBinding(Label.TextProperty, "Description");
            nameDescription.FontSize = 15.0;
            textStack.Children.Add(nameDescription);
            mainGrid.Children.Add(textStack);

            aliasLabel.Margin = new Thickness(10.0, 0.0, 10.0, 0.0);
            aliasLabel.SetBinding(Label.TextProperty, "Alias");
            Grid.SetColumn(aliasLabel, 2);
            aliasLabel.HorizontalOptions = LayoutOptions.Fill;
            aliasLabel.VerticalOptions = LayoutOptions.Center;
            aliasLabel.TextColor = new Color(0.5333333611488342, 0.5333333611488342, 0.5333333611488342, 1.0);
            aliasLabel.FontSize = 10.0;
            mainGrid.Children.Add(aliasLabel);
            mainAbsoluteLayout.Children.Add(mainGrid);

            // The text is bound to the entity Id and every colour is transparent. The button stays
            // invisible, but Click can read the Id from Text.
            mainButton.SetBinding(Button.TextProperty, "Id");
            mainButton.TextColor = new Color(0.0, 0.0, 0.0, 0.0);
            mainButton.BackgroundColor = new Color(0.0, 0.0, 0.0, 0.0);
            mainButton.BorderColor = new Color(0.0, 0.0, 0.0, 0.0);
            // Full-size bounds and being added last put the button on top of the whole row, so a
            // tap anywhere on the row reaches Click.
            AbsoluteLayout.SetLayoutBounds(mainButton, new Rectangle(0.0, 0.0, 1.0, 1.0));
            AbsoluteLayout.SetLayoutFlags(mainButton, AbsoluteLayoutFlags.All);
            // Handlers are wired to root, the page that shows the list.
            mainButton.Clicked += new EventHandler(root.Click);
            mainButton.Pressed += new EventHandler(root.Press);
            mainAbsoluteLayout.Children.Add(mainButton);

            return mainAbsoluteLayout;
        }
	}
}
