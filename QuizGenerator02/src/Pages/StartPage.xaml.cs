/*
 * Builds the app's start screen in code: a start-game tile, a high-score tile, an other-apps tile,
 * a category carousel used only in preview mode, and a bottom bar of action buttons. The
 * constructor wires the tile and button handlers and registers the notification-click handler.
 * After a 300 ms delay it starts Initialize.Init. When that task finishes, a main-thread
 * continuation rebinds the carousel, stops the activity indicator, and then shows level and
 * question counts in preview or refreshes the high-score label otherwise. Carousel scroll and
 * selection events drive Parallax through _currentIndex and the Wrapper items. Preview mode steps
 * through categories and languages with counters kept in a field and in prefs.
 */
using MarcTron.Plugin;
using QuizGenerator02.Generator;
using LannoTia;
using LannoTia.Pages;
using QuizGenerator02.QuizStructure;
using QuizGenerator02.RSPages;
using QuizGenerator02.SolmeLia;
using QuizGenerator02.Structure;
using QuizGenerator02.Tools;
using LannoTia.Tools;
using LannoTia.Views;
using BelveVex.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TranslatorLibrary;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using CarouselView.FormsPlugin.Abstractions;

namespace QuizGenerator02.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class StartPage : RSPage
    {
        RankPage rankPage;
        SelectGameModusPage gameModusPage;
        /// <summary>
        /// Created once in the constructor and pushed again on every start tap where LevelUnlock is
        /// not 1.
        /// </summary>
        LevelSelectionPage levelPage;
        /// <summary>
        /// Assigned about 300 ms after construction. ShowNotification awaits it after its own 1 s
        /// delay, so the entity lookup runs only after initialisation has completed.
        /// </summary>
        Task<bool> initTask;
        /// <summary>
        /// These exist only when Debug is on and Preview is off; OnAppearing null-checks
        /// DebugButton before changing their visibility.
        /// </summary>
        ActionButton DebugButton, GeneratorButton, GeneratorQuizButton,TestButton;
        bool isAmerica = false;
        /// <summary>
        /// Index counter for the preview info button's walk through Category.AllCategories.
        /// </summary>
        int prevCount = 0;
        /// <summary>
        /// Built lazily on the first start tap while LevelUnlock is 1, then reused; Start is called
        /// after every push.
        /// </summary>
        GamePage gamePage = null;
        bool showCarousel;
        Tools.INotificationManager notificationManager;
        /// <summary>
        /// Static, so a later StartPage can still reach and unsubscribe the handler stored by an
        /// earlier instance.
        /// </summary>
        static NotificationTool.NotificationDelegate notificationClick;
        /// <summary>
        /// Puts preview cycling back to its first state: category counter 0, language counter 0,
        /// and English as the current language.
        /// </summary>
        private void InitPrev()
        {
            prevCount = 0;
            RSPrefs.PreviewLangaugeCount.Set(0);
            RSPrefs.CurrentLanguage.Set("en", false);
        }
        /// <summary>
        /// Holds the per-item slide state that Parallax updates from carousel scrolling.
        /// </summary>
        Wrapper Wrapper = new Wrapper();
        /// <summary>
        /// The first OnAppearing skips UpdateHighscore because the initialisation continuation
        /// already calls it.
        /// </summary>
        bool firstStart = true;

        public StartPage()
        {
            InitializeComponent();
            Title = AppInfo.Name;
            // Stays true until the initialisation continuation clears it.
            ShowWaitDialog = true;

            // Ad test devices and notifications are set up only off UWP and outside preview.
            if (Device.RuntimePlatform != "UWP" && !RSPrefs.Preview)
            {
                CrossMTAdmob.Current.TestDevices = LannoTia.Tools.Config.TestDevices;

                notificationManager = DependencyService.Get<Tools.INotificationManager>();
                // Notification taps can arrive before initialisation has finished.
                // ShowNotification waits on initTask before it looks up the entity. Only the newest
                // start page handles them.
                notificationManager.NotificationClickReceived -= notificationClick;
                notificationClick = (title, message) => {
                    ShowNotification(title, message);
                };
                notificationManager.NotificationClickReceived += notificationClick;

                notificationManager.InitializeNotificationManager();

                // Scheduled notifications are set up 15 s later in a continuation that nobody
                // awaits, so the constructor does not wait for it.
                Task.Delay(15000).ContinueWith((a) => {
                    notificationManager.InitScheduleNotification();
                });
            }

            // A fresh preview session, one whose language counter is still 0, starts from English.
            if (RSPrefs.Preview && RSPrefs.PreviewLangaugeCount.Get() == 0)
            {
                InitPrev();
            }

            // The other-apps tile is visible only on Android, so on iOS the award tile takes both
            // columns.
            StartOtherAppsFrame.IsVisible = Device.RuntimePlatform == Device.Android;

            if (Device.RuntimePlatform == Device.iOS)
                Grid.SetColumnSpan(StartAwardFrame, 2);

            showCarousel = RSPrefs.Preview.Get();

            if (showCarousel)
            {
                carousel.PositionSelected += Carousel_PositionSelected;
                carousel.Scrolled += Carousel_Scrolled;
                carousel.ItemsSource = Category.AllCategories;
            }
            else
            {
                // Without the carousel, rows 2–3 are free. The game tile grows over rows 0–1, and
                // the award and other-apps tiles move to row 2 and span rows 2–3. Their 50-unit
                // bottom margin clears the 51-unit bottom bar.
                Grid.SetRowSpan(StartGameFrame, 2);
                Grid.SetRowSpan(StartAwardFrame, 2);
                Grid.SetRowSpan(StartOtherAppsFrame, 2);

                Grid.SetRow(StartAwardFrame, 2);
                Grid.SetRow(StartOtherAppsFrame, 2);

                StartAwardFrame.Margin = new Thickness(0, 0, 0, 50);
                StartOtherAppsFrame.Margin = new Thickness(0, 0, 0, 50);


            }

            CarouselStack.IsVisible = showCarousel;

            StartGameFrame.Released += async () =>
            {
                // Levels come from initialisation, so a tap before it has finished only shows a
                // wait dialog.
                if (Level.AllLevels == null || Level.AllLevels.Count == 0)
                {
                    await ShowInfoDialog(Translator.Dic.PleaseWait, Translator.Dic.ThankYou);
                    return;
                }

                try
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        // The push runs later on the main thread, so its failure is caught here.
                        try
                        {
                            if (RSPrefs.Preview)
                            {
                                var page = new PreviewPage();
                                await Application.Current.MainPage.Navigation.PushAsync(page, true);
                                return;
                            }

                            // With LevelUnlock at 1 the tap goes straight into the first level and
                            // skips the level selection page.
                            if (RSPrefs.LevelUnlock == 1)
                            {
                                if (gamePage == null)
                                {
                                    gamePage = new GamePage(Level.AllLevels[0]);
                                }

                                await Application.Current.MainPage.Navigation.PushAsync(gamePage, true);
                                gamePage.Start();
                            }
                            else
                            {
                                ShowWaitDialog = true;
                                await Application.Current.MainPage.Navigation.PushAsync(levelPage, true);
                                ShowWaitDialog = false;
                            }
                        }
                        catch (Exception e)
                        {
                            await ShowInfoDialog(Translator.Dic.PleaseWait, Translator.Dic.ThankYou);
                        }
                    });

                }
                catch (Exception e)
                {
                    await ShowInfoDialog(Translator.Dic.PleaseWait, Translator.Dic.ThankYou);
                }
            };

            StartAwardFrame.Released += async () =>
            {
                // SetList's result decides whether the high-score page is pushed or a sorry alert
                // is shown. The page is constructed in both cases.
                bool succ = LannoTia.Pages.HighscorePage.SetList();


                 var highscorePage = new HighscorePage();

                Device.BeginInvokeOnMainThread(() =>
                {
                    if(succ)
                    Application.Current.MainPage.Navigation.PushAsync(highscorePage, true);
                    else DisplayAlert(Translator.Dic.WeAreSorry, "", Translator.Dic.OK);
                });
            };

            StartOtherAppsFrame.Released += async () =>
            {
                // In preview this tile resets the preview counters instead of opening the apps
                // page.
                if (RSPrefs.Preview)
                {
                    InitPrev();
                    return;
                }

                // The app list is loaded and awaited before AppsPage is pushed.
                await Tools.App.GetAllAppsAndInit();
                Navigation.PushAsync(new AppsPage(), false);
            };

            // The debug buttons are added after the indicator and spacers that InitializeComponent
            // placed in BottomLayout, so they appear to the right of those.
            if (RSPrefs.Debug && !RSPrefs.Preview)
            {
                DebugButton = new ActionButton();
                GeneratorButton = new ActionButton();
                GeneratorQuizButton = new ActionButton();
                TestButton = new ActionButton();

                BottomLayout.Children.Add(DebugButton);
                BottomLayout.Children.Add(TestButton);
                BottomLayout.Children.Add(GeneratorButton);
                BottomLayout.Children.Add(GeneratorQuizButton);

                GeneratorQuizButton.FaChar = FAChars.gamepad;
                GeneratorQuizButton.ActionClick += () => {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Application.Current.MainPage.Navigation.PushAsync(new Generator.LevelPage(), true);
                    });
                };

                DebugButton.FaChar = FAChars.bug;

                TestButton.FaChar = FAChars.television;
                TestButton.ActionClick += () =>
                {
                    var nxt = new RankPage();
                    Navigation.PushAsync(nxt);
                };

                DebugButton.ActionClick += () =>
                {
                };

                GeneratorButton.FaChar = FAChars.rocket;


                GeneratorButton.ActionClick += () =>
                {
                    Application.Current.MainPage.Navigation.PushAsync(new CreateCategoryPage());
                };
            }

            // The info and settings buttons are added last, so they always sit at the right end of
            // BottomLayout.
            var infoButton = new ActionButton();
            var settingsButton = new ActionButton();

            infoButton.FaChar = FAChars.info;
            BottomLayout.Children.Add(infoButton);
            infoButton.ActionClick += () =>
            {
                // Example: with 4 categories and prevCount at 5, the tap opens index 1 and leaves
                // prevCount at 6.
                if (RSPrefs.Preview)
                {
                    // Each preview tap opens the next category, from the first again after the
                    // last. prevCount grows with every tap and is reset only by InitPrev or by the
                    // bottom-bar tap.
                    var category = Category.AllCategories[prevCount++ % Category.AllCategories.Count];
                    var categoriesPage = new CategoriesPage(category);
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Application.Current.MainPage.Navigation.PushAsync(categoriesPage, true);
                    });
                    return;
                }

                Device.BeginInvokeOnMainThread(() =>
                {
                    Application.Current.MainPage.Navigation.PushAsync(new InfoPage(), true);
                });
            };

            settingsButton.FaChar = FAChars.cog;
            BottomLayout.Children.Add(settingsButton);
            settingsButton.ActionClick += async () =>
            {
                if (RSPrefs.Preview)
                {
                    // Each preview tap moves on to the next language in Language.All, from the first
                    // again after the last.
                    RSPrefs.PreviewLangaugeCount.Set(RSPrefs.PreviewLangaugeCount.Get() + 1);
                    // Example: with 3 languages and the counter raised from 4 to 5, 5 % 3 selects
                    // Language.All[2].
                    RSPrefs.CurrentLanguage.Set(Language.All[(int)(RSPrefs.PreviewLangaugeCount.Get() % Language.All.Count)].ShortString, true);
                    return;
                }

                Device.BeginInvokeOnMainThread(() =>
                {
                    Application.Current.MainPage.Navigation.PushAsync(new QuizGenerator02.Pages.SettingsPage());
                });
            };
            ShowWaitDialog = true;
            // Init runs from a thread-pool continuation, so every UI change after it is marshalled
            // with BeginInvokeOnMainThread.
            Task.Delay(300).ContinueWith((t) =>
            {
                initTask = Initialize.Init();
                // ContinueWith fires whether Init succeeded or failed, so the wait dialog and
                // indicator are cleared in both cases.
                initTask.ContinueWith((a) =>
                {
                    ShowWaitDialog = false;

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Category.AllCategories.OrderBy(o => o.Name).ToList();
                        // the loaded categories, which a preview load has put in a new collection
                        carousel.ItemsSource = Category.AllCategories;

                        // One assignment chain turns the bottom-bar activity indicator off, hides
                        // it and disables it.
                        CategoriesActivityIndicator.IsRunning = CategoriesActivityIndicator.IsVisible = CategoriesActivityIndicator.IsEnabled = false;

                        ShowWaitDialog = false;

                        if (RSPrefs.Preview)
                        {
                            try
                            {
                                // Example: three levels with 10, 12 and 8 questions show "3
                                // Levels! 30 Questions!" in the translated words. If anything
                                // throws while counting, only this text is skipped.
                                int questionCount = 0;
                                foreach (var level in Level.AllLevels)
                                    questionCount += level.Questions.Count;

                                ShowPreviewText($"{Level.AllLevels.Count.ToString()} {Translator.Dic.Levels}! {questionCount.ToString()} {Translator.Dic.Questions}!");
                            }
                            catch (Exception e)
                            {

                            }
                        }
                        else
                        {
                            UpdateHighscore();
                        }

                        isInit = true;
                    });
                });
            });
            // Both pages are built synchronously during construction, before initialisation ends,
            // so levelPage already exists for the first start tap.
            rankPage = new RankPage();
            levelPage = new LevelSelectionPage();

            if (RSPrefs.Preview)
            {
                // In preview, tapping the bottom bar clears the counters and the restart flag,
                // then replaces the main page with a new StartPage. That new page runs
                // initialisation again.
                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += (s, e) =>
                {
                    prevCount = 0;
                    RSPrefs.PreviewLangaugeCount.Set(0);
                    RSPrefs.Restart.Set(false);
                    Application.Current.MainPage = new NavigationPage(new StartPage());
                };
                BottomBar.GestureRecognizers.Add(tapGestureRecognizer);
            }
        }

        /// <summary>
        /// Does nothing in preview. Otherwise, after 1 s and after initTask completes, it looks up
        /// the entity whose label equals the notification title and pushes a detail page for it on
        /// the main thread.
        /// </summary>
        void ShowNotification(string title, string message)
        {
            if (!RSPrefs.Preview.Get())
                Task.Delay(1000).ContinueWith(async (a) =>
            {
                await initTask;

                var entity = ArticleOfTheDay.GetEntityByLabel(title);

                var detailPage = new RSPages.RSDetailPage();
                detailPage.DetailEntity = entity;

                Device.BeginInvokeOnMainThread(() =>
                {
                    Application.Current.MainPage.Navigation.PushAsync(detailPage, true);
                });
            });
        }

        /// <summary>
        /// Passes the scroll direction and the scroll value to Parallax.
        /// </summary>
        private void Carousel_Scrolled(object sender, CarouselView.FormsPlugin.Abstractions.ScrolledEventArgs e)
        {
            Parallax(e.Direction == ScrollDirection.Left, e.NewValue);
        }

        /// <summary>
        /// Moves Position toward targetPosition by a fifth of the remaining gap every 30 ms until
        /// the gap is within 0.1, then snaps to the target. Example: from 0 toward 100 it goes 20,
        /// 36, 48.8 and so on. isRunning keeps a second call from starting a parallel loop, and a
        /// target changed mid-loop is picked up on the next step.
        /// </summary>
        async void StartTimer()
        {
            if (!isRunning)
            {
                isRunning = true;
                while (System.Math.Abs(Position - targetPosition) > 0.1)
                {
                    await Task.Delay(30);

                    if (Position < targetPosition)
                        Position += (targetPosition - Position) / 5;
                    else Position -= (Position - targetPosition) / 5;
                }
                Position = targetPosition;

                isRunning = false;
            }
        }

        /// <summary>
        /// Carousel page index, set by Carousel_PositionSelected and read by Parallax and by the
        /// carousel item tap.
        /// </summary>
        int _currentIndex;
        bool isRunning;
        double position;
        double targetPosition;

        /// <summary>
        /// The setter indexes backgroundColors with (int)position, so position must stay within
        /// that list's range. The fraction is truncated, so 48.8 picks entry 48.
        /// </summary>
        double Position
        {
            get { return position; }
            set
            {
                position = value;

                MainAbsoluteLayout.BackgroundColor = backgroundColors[(int)position];
            }
        }

        /// <summary>
        /// Sets SlidePosition to five times the scroll value. Example: a left scroll of 10 gives
        /// SlidePosition 50, the current item's TargetPosition becomes 50, and the previous item's
        /// Position goes back to 0. Any other direction gives -50 and resets the next item instead.
        /// Without items, or with a null current item, it returns early.
        /// </summary>
        void Parallax(bool left, double newValue)
        {
            if (Wrapper.Items.Count == 0)
                return;
            if (Wrapper.Items[_currentIndex] == null)
                return;

            Wrapper.SlidePosition = newValue * 5;

            if (!left)
            {
                Wrapper.Items[_currentIndex].TargetPosition = -Wrapper.SlidePosition;

                if (_currentIndex < Wrapper.Items.Count - 1)
                    Wrapper.Items[_currentIndex + 1].Position = 0;
            }
            else
            {
                Wrapper.Items[_currentIndex].TargetPosition = Wrapper.SlidePosition;

                if (_currentIndex > 0)
                    Wrapper.Items[_currentIndex - 1].Position = 0;
            }
        }

        /// <summary>
        /// Negative positions are clamped to 0. Calling Parallax with 0 then sends the newly
        /// selected item's target back to rest.
        /// </summary>
        private void Carousel_PositionSelected(object sender, PositionSelectedEventArgs e)
        {
            _currentIndex = (e.NewValue >= 0 ? e.NewValue : 0);
            Wrapper.SlidePosition = 0;
            Parallax(true, 0);
        }

        /// <summary>
        /// Runs on every appearance. It shows the unlocked level on the start tile, rebinds the
        /// carousel, refreshes the high score after the first appearance, and starts the loop
        /// sound. A set Restart pref is cleared and the whole start page is rebuilt. Otherwise the
        /// debug buttons' visibility is re-evaluated.
        /// </summary>
        protected override void OnAppearing()
        {
            base.OnAppearing();

            StartGameLabel.Text = Translator.Dic.StartLevel + " " + RSPrefs.LevelUnlock.Get().ToString();
            carousel.ItemsSource = Category.AllCategories;

            if (!firstStart)
                UpdateHighscore();

            firstStart = false;

            if (RSPrefs.Restart.Get())
            {
                RSPrefs.Restart.Set(false);
                Application.Current.MainPage = new NavigationPage(new StartPage());
            }
            else if (DebugButton != null)
            {
                DebugButton.IsVisible = RSPrefs.Debug && !RSPrefs.Preview;
                GeneratorButton.IsVisible = RSPrefs.Debug && !RSPrefs.Preview;
            }

            RSSound.Loop.Play();
        }

        /// <summary>
        /// Opens the category at _currentIndex rather than the tapped item's binding context. This
        /// relies on the carousel's ItemsSource being Category.AllCategories in the same order.
        /// </summary>
        private void GradientFrameCarousel_Released()
        {
            var cat = Structure.Category.AllCategories[_currentIndex];
            var categoriesPage = new CategoriesPage(cat);
            Device.BeginInvokeOnMainThread(() =>
            {
                Application.Current.MainPage.Navigation.PushAsync(categoriesPage, true);
            });
        }

        /// <summary>
        /// Returns false in preview. Points are sent only when AppPoints differs from AppPointsSend
        /// or there is no player key. The label then shows the sent points and the rank, with "-"
        /// for rank 0. Example: AppPointsSend 120 and Rank 0 give "Points: 120 Rank: -" in the
        /// translated words. Callers do not await it.
        /// </summary>
        private async Task<bool> UpdateHighscore()
        {
            if (RSPrefs.Preview.Get())
                return false;

            if (RSPrefs.AppPoints.Get() != RSPrefs.AppPointsSend.Get() || string.IsNullOrEmpty(RSPrefs.PlayerKey.Get()))
            {
                await Tools.UpdateHighscore.Update();
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                StartAwardLabel.Text = Translator.Dic.Points + ": " + RSPrefs.AppPointsSend.Get().ToString() + " " + Translator.Dic.Rank + ": " + (RSPrefs.Rank.Get() == 0 ? "-" : RSPrefs.Rank.Get().ToString());
            });

            return true;
        }


        /// <summary>
        /// These controls are created by InitializeComponent and read by the constructor and
        /// handlers.
        /// </summary>
        private AbsoluteLayout MainAbsoluteLayout;
        private GradientFrameStack StartGameFrame;
        private Label StartGameLabel;
        private GradientFrameStack StartAwardFrame;
        private Label StartAwardLabel;
        private GradientFrameStack StartOtherAppsFrame;
        private StackLayout CarouselStack;
        private StackLayout Categories;
        private CarouselViewControl carousel;
        private StackLayout IndicatorBar;
        private StackLayout BottomBar;
        private StackLayout BottomLayout;
        private ActivityIndicator CategoriesActivityIndicator;

        private static bool isInit = false;
        /// <summary>
        /// Static, so it is built once and shared by every StartPage. It is a gradient from light
        /// gray to Config.MainColor, requested with 256 steps.
        /// </summary>
        private static List<Color> backgroundColors = ColorTools.GetColorsBetween(Color.FromHex("#f0f0f0"), Config.MainColor, 256);

        /// <summary>
        /// Builds the whole layout in code. A full-size grid inside MainAbsoluteLayout holds the
        /// game tile in row 0, the award and other-apps tiles in row 1, and CarouselStack in rows
        /// 2–3. The bottom bar is anchored to the layout's bottom edge. Most texts are dynamic
        /// resources; StartGameLabel's text is later overwritten by OnAppearing.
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
                Text = FAChars.gamepad,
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
            AbsoluteLayout.SetLayoutBounds(BottomBar, new Rectangle(0, 1, 1, AbsoluteLayout.AutoSize));
            AbsoluteLayout.SetLayoutFlags(BottomBar, AbsoluteLayoutFlags.PositionProportional | AbsoluteLayoutFlags.WidthProportional);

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

        /// <summary>
        /// Item template for the carousel. Its bindings read ImageSource, Name, Description,
        /// ImageThemeSource, Position and PositionFast from each bound category item.
        /// </summary>
        private View LoadCarouselItem()
        {
            var itemGrid = new Grid
            {
                VerticalOptions = LayoutOptions.FillAndExpand,
                HorizontalOptions = LayoutOptions.FillAndExpand,
                Padding = new Thickness(20, 10, 20, 30)
            };

            var frame = new GradientFrameStack
            {
                IsClickable = true,
                EndColor = new Color(1, 1, 1, 0.13333334028720856),
                StartColor = Color.White,
                HasShadow = false,
                CornerRadius = 30f,
                VerticalOptions = LayoutOptions.FillAndExpand,
                Margin = new Thickness(0),
                Padding = new Thickness(0)
            };
            // Every item's frame shares one handler, which works from _currentIndex rather than
            // from the item it belongs to.
            frame.Released += GradientFrameCarousel_Released;

            var behindGrid = new Grid
            {
                Margin = new Thickness(0),
                Padding = new Thickness(0),
                ColumnSpacing = 0,
                RowSpacing = 0,
                VerticalOptions = LayoutOptions.FillAndExpand
            };

            var backgroundImage = new Image
            {
                Aspect = Aspect.AspectFill,
                VerticalOptions = LayoutOptions.Fill,
                HorizontalOptions = LayoutOptions.Fill
            };
            backgroundImage.SetBinding(Image.SourceProperty, "ImageSource");
            behindGrid.Children.Add(backgroundImage);

            var bigNameLabel = new Label
            {
                HorizontalOptions = LayoutOptions.FillAndExpand,
                TextColor = Color.White,
                Opacity = 0.75,
                VerticalOptions = LayoutOptions.End,
                Margin = new Thickness(0, 0, -2000, -50),
                FontSize = 180,
                FontAttributes = FontAttributes.Bold,
                MaxLines = 1
            };
            // The large name moves with PositionFast, while the name, description and theme image
            // move with Position, so the layers can shift by different amounts while scrolling.
            bigNameLabel.SetBinding(VisualElement.TranslationXProperty, "PositionFast");
            bigNameLabel.SetBinding(Label.TextProperty, "Name");
            behindGrid.Children.Add(bigNameLabel);

            frame.BehindChildren.Add(behindGrid);

            var beforeGrid = new Grid();
            var textStack = new StackLayout
            {
                VerticalOptions = LayoutOptions.Center,
                Margin = new Thickness(20, 20, 0, 0)
            };

            var nameLabel = new Label
            {
                Margin = new Thickness(24, 12, 0, 0),
                FontAttributes = FontAttributes.Bold,
                FontSize = 20,
                LineBreakMode = LineBreakMode.NoWrap
            };
            nameLabel.SetBinding(VisualElement.TranslationXProperty, "Position");
            nameLabel.SetBinding(Label.TextProperty, "Name");
            nameLabel.SetDynamicResource(Label.TextColorProperty, "MainColor");
            textStack.Children.Add(nameLabel);

            var descriptionLabel = new Label
            {
                Margin = new Thickness(36, 0, 0, 0),
                FontSize = 20,
                LineBreakMode = LineBreakMode.NoWrap
            };
            descriptionLabel.SetBinding(VisualElement.TranslationXProperty, "Position");
            descriptionLabel.SetBinding(Label.TextProperty, "Description");
            descriptionLabel.SetDynamicResource(Label.TextColorProperty, "MainColor");
            textStack.Children.Add(descriptionLabel);

            beforeGrid.Children.Add(textStack);
            frame.BeforeChildren.Add(beforeGrid);
            itemGrid.Children.Add(frame);

            var themeImage = new Image
            {
                Margin = new Thickness(0, 0, 0, 0),
                Aspect = Aspect.AspectFit,
                VerticalOptions = LayoutOptions.End,
                HorizontalOptions = LayoutOptions.End,
                HeightRequest = 100
            };
            themeImage.SetBinding(VisualElement.TranslationXProperty, "Position");
            themeImage.SetBinding(Image.SourceProperty, "ImageThemeSource");
            itemGrid.Children.Add(themeImage);

            return itemGrid;
        }
    }
}
