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
        LevelSelectionPage levelPage;
        Task<bool> initTask;
        ActionButton DebugButton, GeneratorButton, GeneratorQuizButton,TestButton;
        bool isAmerica = false;
        int prevCount = 0;
        GamePage gp = null;
        bool showCarousel;
        Tools.INotificationManager notificationManager;
        private void InitPrev()
        {
            prevCount = 0;
            RSPrefs.PreviewLangaugeCount.Set(0);
            RSPrefs.CurrentLanguage.Set("en", false);
        }
        Wrapper Wrapper = new Wrapper();
        bool firstStart = true;

        public StartPage()
        {
            InitializeComponent();
            Title = AppInfo.Name;
            ShowWaitDialog = true;

            if (Device.RuntimePlatform != "UWP" && !RSPrefs.Preview)
            {
                CrossMTAdmob.Current.TestDevices = LannoTia.Tools.Config.TestDevices;

                notificationManager = DependencyService.Get<Tools.INotificationManager>();
                // Notification taps can arrive before initialisation has finished.
                // ShowNotification waits on initTask before it looks up the entity.
                notificationManager.NotificationClickReceived += (str1, str2) => {
                    ShowNotification(str1, str2);
                };

                notificationManager.InitializeNotificationManager();

                // Scheduling of notifications is delayed 15 s after the page is constructed and
                // runs on a thread-pool continuation.
                Task.Delay(15000).ContinueWith((a) => {
                    notificationManager.InitScheduleNotification();
                });
            }

            // A preview language index of 0 means a fresh preview run, so the preview counters and
            // the language are reset to English.
            if (RSPrefs.Preview && RSPrefs.PreviewLangaugeCount.Get() == 0)
            {
                InitPrev();
            }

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
                // Without the carousel row, the three start frames take two rows each and move
                // down, filling the space the carousel would use.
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
                // Levels are loaded by the background Initialize.Init task. Until that finishes, a
                // tap only shows a wait message.
                if (Level.AllLevels == null || Level.AllLevels.Count == 0)
                {
                    await ShowInfoDialog(Translator.Dic.PleaseWait, Translator.Dic.ThankYou);
                    return;
                }

                try
                {
                    Device.BeginInvokeOnMainThread(async () =>
                    {
                        if (RSPrefs.Preview)
                        {
                            var page = new PreviewPage();
                            await Application.Current.MainPage.Navigation.PushAsync(page, true);
                            return;
                        }

                        // When only level 1 is unlocked, the game starts directly. The GamePage is
                        // created once and reused on later taps.
                        if (RSPrefs.LevelUnlock == 1)
                        {
                            if (gp == null)
                            {
                                gp = new GamePage(Level.AllLevels[0]);
                            }

                            await Application.Current.MainPage.Navigation.PushAsync(gp, true);
                            gp.Start();
                        }
                        else
                        {
                            ShowWaitDialog = true;
                            await Application.Current.MainPage.Navigation.PushAsync(levelPage, true);
                            ShowWaitDialog = false;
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
                bool succ = LannoTia.Pages.HighscorePage.SetList();


                 var hp = new HighscorePage();

                Device.BeginInvokeOnMainThread(() =>
                {
                    if(succ)
                    Application.Current.MainPage.Navigation.PushAsync(hp, true);
                    else DisplayAlert(Translator.Dic.WeAreSorry, "", Translator.Dic.OK);
                });
            };

            StartOtherAppsFrame.Released += async () =>
            {
                // In preview mode this frame resets the preview state and does not open the apps
                // page.
                if (RSPrefs.Preview)
                {
                    InitPrev();
                    return;
                }

                await Tools.App.GetAllAppsAndInit();
                Navigation.PushAsync(new AppsPage(), false);
            };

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

            var infoButton = new ActionButton();
            var settingsButton = new ActionButton();

            infoButton.FaChar = FAChars.info;
            BottomLayout.Children.Add(infoButton);
            infoButton.ActionClick += () =>
            {
                if (RSPrefs.Preview)
                {
                    // Each preview tap opens the next category. prevCount grows with every tap and
                    // is reset only by InitPrev or by the bottom-bar tap.
                    var t = Category.AllCategories[prevCount++];
                    var cp2 = new CategoriesPage(t);
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        Application.Current.MainPage.Navigation.PushAsync(cp2, true);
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
                    // Each preview tap moves on to the next language in Language.All. The stored
                    // count is used directly as the index.
                    RSPrefs.PreviewLangaugeCount.Set(RSPrefs.PreviewLangaugeCount.Get() + 1);
                    RSPrefs.CurrentLanguage.Set(Language.All[(int)RSPrefs.PreviewLangaugeCount.Get()].ShortString, true);
                    return;
                }

                Device.BeginInvokeOnMainThread(() =>
                {
                    Application.Current.MainPage.Navigation.PushAsync(new LannoTia.Pages.SettingsPage());
                });
            };
            ShowWaitDialog = true;
            // Initialisation starts 300 ms after construction, off the UI thread. UI updates after
            // it are marshalled back to the main thread.
            Task.Delay(300).ContinueWith((t) =>
            {
                initTask = Initialize.Init();
                initTask.ContinueWith((a) =>
                {
                    ShowWaitDialog = false;

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        // The ordered list is built and then thrown away, so AllCategories itself
                        // keeps its order.
                        Category.AllCategories.OrderBy(o => o.Name).ToList();

                        CategoriesActivityIndicator.IsRunning = CategoriesActivityIndicator.IsVisible = CategoriesActivityIndicator.IsEnabled = false;

                        ShowWaitDialog = false;

                        if (RSPrefs.Preview)
                        {
                            try
                            {
                                int w = 0;
                                foreach (var level in Level.AllLevels)
                                    w += level.Questions.Count;

                                ShowPreviewText($"{Level.AllLevels.Count.ToString()} {Translator.Dic.Levels}! {w.ToString()} {Translator.Dic.Questions}!");
                            }
                            catch (Exception e)
                            {

                            }
                        }
                        else
                        {
                            UpdateHighscore();
                        }

                        // isInit is only set after the UI has been updated for the loaded data.
                        isInit = true;
                    });
                });
            });
            // These pages are created in advance so that the start button can push levelPage
            // without building it on the tap.
            rankPage = new RankPage();
            levelPage = new LevelSelectionPage();

            if (RSPrefs.Preview)
            {
                TapGestureRecognizer tapGestureRecognizer = new TapGestureRecognizer();
                tapGestureRecognizer.Tapped += (s, e) =>
                {
                    prevCount = 0;
                    RSPrefs.PreviewLangaugeCount.Set(0);
                    RSPrefs.Restart.Set(false);
                    // Tapping the bottom bar in preview restarts the preview from a fresh
                    // StartPage with the counters cleared.
                    Application.Current.MainPage = new NavigationPage(new StartPage());
                };
                BottomBar.GestureRecognizers.Add(tapGestureRecognizer);
            }
        }

        void ShowNotification(string title, string message)
        {
            if (!RSPrefs.Preview.Get())
                Task.Delay(1000).ContinueWith(async (a) =>
            {
                // Waits for initialisation so ArticleOfTheDay can resolve the notification title.
                // This is skipped entirely in preview.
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

        private void Carousel_Scrolled(object sender, ScrolledEventArgs e)
        {
            Parallax(e.Direction == ScrollDirection.Left, e.NewValue);
        }

        async void StartTimer()
        {
            if (!isRunning)
            {
                isRunning = true;
                // Eases Position toward targetPosition by a fifth of the remaining gap every 30
                // ms, and stops once the gap is 0.1 or less. For example, from 0 toward 2 the
                // steps are 0.4, 0.72, 0.976 and so on. The isRunning flag keeps a second call
                // from starting a parallel loop.
                while (System.Math.Abs(Position - targetPosition) > 0.1)
                {
                    await Task.Delay(30);

                    if (Position < targetPosition)
                        Position += (targetPosition - Position) / 5;
                    else Position -= (Position - targetPosition) / 5;
                }
                // Snaps to the exact target so the last colour lookup uses the whole index and not
                // a fractional one left just short of it.
                Position = targetPosition;

                isRunning = false;
            }
        }

        int _currentIndex;
        bool isRunning;
        double position;
        double targetPosition;

        double Position
        {
            get { return position; }
            set
            {
                position = value;

                // The cast truncates toward zero, so any Position from 1.0 up to 1.99 picks
                // backgroundColors[1]. Position must stay within 0 and the array length minus one.
                MainAbsoluteLayout.BackgroundColor = backgroundColors[(int)position];
            }
        }

        void Parallax(bool left, double newValue)
        {
            if (Wrapper.Items.Count == 0)
                return;
            if (Wrapper.Items[_currentIndex] == null)
                return;

            // The carousel scroll value is scaled by 5 for the parallax shift. For example, a
            // scroll value of 12 gives a SlidePosition of 60.
            Wrapper.SlidePosition = newValue * 5;

            if (!left)
            {
                // A rightward scroll moves the current item the opposite way and resets the next
                // item, if there is one, so it starts from 0.
                Wrapper.Items[_currentIndex].TargetPosition = -Wrapper.SlidePosition;

                if (_currentIndex < Wrapper.Items.Count - 1)
                    Wrapper.Items[_currentIndex + 1].Position = 0;
            }
            else
            {
                // A leftward scroll moves the current item by the positive offset and resets the
                // previous item, if there is one.
                Wrapper.Items[_currentIndex].TargetPosition = Wrapper.SlidePosition;

                if (_currentIndex > 0)
                    Wrapper.Items[_currentIndex - 1].Position = 0;
            }
        }

        private void Carousel_PositionSelected(object sender, PositionSelectedEventArgs e)
        {
            // A negative position, such as the one reported when there is no selection, is clamped
            // to 0 so the Wrapper and category indexing stays in range.
            _currentIndex = (e.NewValue >= 0 ? e.NewValue : 0);
            Wrapper.SlidePosition = 0;
            // Resets the parallax offset for the newly selected item. With newValue 0 both targets
            // become 0.
            Parallax(true, 0);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            StartGameLabel.Text = Translator.Dic.StartLevel + " " + RSPrefs.LevelUnlock.Get().ToString();
            carousel.ItemsSource = Category.AllCategories;

            // The first appearance is skipped because the init continuation already calls
            // UpdateHighscore once loading is done.
            if (!firstStart)
                UpdateHighscore();

            firstStart = false;

            // The Restart flag replaces the whole navigation stack with a new StartPage, and the
            // flag is cleared first so this does not loop.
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

        private void GradientFrameCarousel_Released()
        {
            var cat = Structure.Category.AllCategories[_currentIndex];
            var cp = new CategoriesPage(cat);
            Device.BeginInvokeOnMainThread(() =>
            {
                Application.Current.MainPage.Navigation.PushAsync(cp, true);
            });
        }

        private async Task<bool> UpdateHighscore()
        {
            if (RSPrefs.Preview.Get())
                return false;

            // The server is only contacted when the points have changed since the last send or no
            // player key exists yet.
            if (RSPrefs.AppPoints.Get() != RSPrefs.AppPointsSend.Get() || string.IsNullOrEmpty(RSPrefs.PlayerKey.Get()))
            {
                await Tools.UpdateHighscore.Update();
            }

            Device.BeginInvokeOnMainThread(() =>
            {
                // A rank of 0 is shown as "-", meaning no rank is known yet.
                StartAwardLabel.Text = Translator.Dic.Points + ": " + RSPrefs.AppPointsSend.Get().ToString() + " " + Translator.Dic.Rank + ": " + (RSPrefs.Rank.Get() == 0 ? "-" : RSPrefs.Rank.Get().ToString());
            });

            return true;
        }

    }
}
