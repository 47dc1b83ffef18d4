/*
 * Supplies a base content page with overlays that the app's pages share: one popup slot that fades
 * in and out, a wait dialog with a spinner, info and choice dialogs, timed ad dialogs, and a
 * preview mode with a video overlay. Every dialog method builds its views and passes them to
 * ShowPopupDialog. That method runs on the main thread, replaces whatever is in the popup slot and
 * sets PopupContentVisible, whose setter runs the fade animations. The dialog methods that return
 * a task complete it from button handlers through a TaskCompletionSource, so callers can await the
 * user's choice. Preview state comes from RSPrefs.Preview, which the constructor, ShowPreviewText
 * and ShowAd all read.
 */
using LannoTia.Tools;
using LannoTia.Views;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Threading.Tasks;
using TranslatorLibrary;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LannoTia.Pages
{
    /// <summary>
    /// discription: Content page with universal page design, handles the preview mode and pop content views
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RSPage : ContentPage
    {
        //page content
        public View PageContent { get { return pageContent.Content; } set { pageContent.Content = value; } }

        //pop up related
        private bool popupContentVisible = false;
        /// <summary>
        /// Drives the shared popup slot: popupContentBg and popupContent are shown and hidden
        /// together, each with a 250 ms cubic fade.
        /// </summary>
        public bool PopupContentVisible
        {
            get
            {
                return popupContentVisible;
            }

            set
            {
                // Setting the current value again returns early, so fades are not restarted
                // needlessly.
                if (popupContentVisible == value)
                    return;
                popupContentVisible = value;
                if (value)
                {
                    // IsVisible is switched on before the fade starts, so the opacity animation
                    // from its current value up to 1 is actually drawn.
                    popupContentBg.IsVisible = true;
                    popupContent.IsVisible = true;
                    popupContentBg.FadeTo(1, 250, Easing.CubicInOut);
                    popupContent.FadeTo(1, 250, Easing.CubicInOut);
                }
                else
                {
                    // When hiding, the view stays visible until its fade ends. The continuation
                    // can run off the UI thread, so the visibility change is posted to the main
                    // thread.
                    popupContent.FadeTo(0, 250, Easing.CubicInOut).ContinueWith((v) =>
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {
                            // a popup shown while this one faded out stays
                            popupContent.IsVisible = popupContentVisible;
                        });
                    });
                    // The background follows the same rule once its own fade completes, taking its
                    // visibility from the flag at that moment.
                    popupContentBg.FadeTo(0, 250, Easing.CubicInOut).ContinueWith((v) =>
                    {
                        Device.BeginInvokeOnMainThread(() =>
                        {

                            popupContentBg.IsVisible = popupContentVisible;
                        });
                    });
                }
            }
        }

        /// <summary>
        /// Label of the current wait dialog. While it is null, the two text setters below do
        /// nothing.
        /// </summary>
        private Label waitLabel;
        private string waitTxt;
        /// <summary>
        /// The main text is kept in waitTxt so that WaitDialogSubText can prefix it. For example,
        /// "Loading" followed by the sub text "3 of 10" shows "Loading: 3 of 10".
        /// </summary>
        public string WaitDialogText
        {
            set
            {
                if (waitLabel != null)
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        waitTxt = value;
                        waitLabel.Text = value;
                        waitLabel.IsVisible = true;
                    });
            }
        }

        public string WaitDialogSubText
        {
            set
            {
                if (waitLabel != null)
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        waitLabel.Text = waitTxt + ": " + value;
                        waitLabel.IsVisible = true;
                    });
            }
        }

        public bool ShowWaitDialog
        {
            set
            {
                // Each set creates a fresh, hidden label, so text from an earlier wait dialog is
                // not carried over. The label appears the first time one of the text setters runs.
                waitLabel = new Label
                {
                    IsVisible = false,
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    HorizontalTextAlignment = TextAlignment.Center,
                    TextColor = Color.Black,
                    Margin = 10
                };
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (value == true)
                    {
                        StackLayout content = new StackLayout() { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand };
                        content.Children.Add(waitLabel);
                        content.Children.Add(new ActivityIndicator() { IsRunning = true, IsVisible = true, IsEnabled = true, Color = RSPrefs.mainColor, Margin = new Thickness(60, 10, 60, 10) });
                        // The popup shows the translated please-wait title above the label and a
                        // running spinner in the main color.
                        ShowPopupDialog(Translator.Dic.PleaseWait, content);
                    }
                    else
                    {
                        // Clearing the label turns later WaitDialogText and WaitDialogSubText sets
                        // into no-ops until the next wait dialog is shown.
                        waitLabel = null;
                        PopupContentVisible = false;
                    }
                });
            }
        }


        protected override void OnAppearing()
        {
            base.OnAppearing();
        }

        //Constructor
        //set preview and make it tapable away to go to main scape
        public RSPage()
        {
            // For this package id, both preferences are forced on, so the page starts in preview
            // mode.
            if (AppInfo.PackageName == "com.dummy.rsapps")
            {
                RSPrefs.ShowSmiley.Set(true);
                RSPrefs.Preview.Set(true);
            }
            // The page is its own binding context, set before InitializeComponent so that XAML
            // bindings resolve against the page's properties.
            BindingContext = this;
            InitializeComponent();
            PreviewVisible(RSPrefs.Preview);

            TapGestureRecognizer tp = new TapGestureRecognizer();
            // Tapping the preview background only clears the preference. The layout keeps its
            // preview state until PreviewVisible(false) is called.
            tp.Tapped += (v, e) =>
            {
                RSPrefs.Preview.Set(false);
            };
            PreviewBG2.GestureRecognizers.Add(tp);
        }

        //define assembly for video previe view module
        //counter for advertising

        private Assembly assembly;
        /// <summary>
        /// The preview text view currently in VideoOverlay. Each ShowPreviewText call replaces it.
        /// </summary>
        private Views.PreviewView pv = null;
        /// <summary>
        /// Static, so the rotation in ShowPremiumAd carries on across every RSPage instance.
        /// </summary>
        private static int adCounter = 0;

        //make page viewable in prebiew module
        public void PreviewVisible(bool visible)
        {
            if (visible)
            {
                NavigationPage.SetHasNavigationBar(this, false);
                VideoOverlay.IsVisible = true;
                // A 100-unit bottom margin keeps the popup, its background, the snack bar and the
                // page content out of a band at the bottom of the screen while preview is on.
                Thickness th = new Thickness(0, 0, 0, 100);

                popupContent.Margin = th;
                popupContentBg.Margin = th;
                SnackBar.Margin = th;
                pageContent.Margin = th;
                VideoContentView.IsVisible = true;
                PreviewBG.IsVisible = true;
                PreviewBG2.IsVisible = true;
                // The page's assembly is looked up once and then reused.
                if (assembly == null)
                    assembly = this.GetType().GetTypeInfo().Assembly;
            }
            else
            {
                NavigationPage.SetHasNavigationBar(this, true);
                VideoContentView.IsVisible = false;
                PreviewBG.IsVisible = false;
                PreviewBG2.IsVisible = false;
            }
        }

        public async void ShowPreviewText(string txt)
        {
            // Does nothing outside preview mode.
            if (RSPrefs.Preview.Get() == false)
                return;
            await Task.Delay(200);
            // The previous view slides down 200 units over 200 ms and is removed before the new
            // one is added, so the overlay holds a single preview text.
            if (pv != null)
            {
                await pv.TranslateTo(0, 200, 200);
                VideoOverlay.Children.Remove(pv);
            }
            pv = new PreviewView(txt);
            VideoOverlay.Children.Add(pv);
            pv.IsVisible = true;
            pv.Opacity = 1;
            await pv.TranslateTo(0, 0, 200);
        }

        protected override void OnDisappearing()
        {
            base.OnDisappearing();
        }

        public async Task<string> ShowInfoDialog(string title,
                                                         string message = null,
                                                         List<(string text, Action action)> buttonTextAndAction = null)
        {

            // The button handlers complete this source, so the await at the end returns the text
            // of the button that was tapped.
            TaskCompletionSource<string> taskCompletionSource = new TaskCompletionSource<string>();

            StackLayout content = new StackLayout() { Orientation = StackOrientation.Vertical, Spacing = 0 };

            //if message is there add it
            if (message != null)
            {
                content.Children.Add(new Label
                {
                    Text = message,
                    FontSize = 15,
                    VerticalOptions = LayoutOptions.Center,
                    HorizontalOptions = LayoutOptions.Center,
                    VerticalTextAlignment = TextAlignment.Center,
                    HorizontalTextAlignment = TextAlignment.Center,
                    FontAttributes = FontAttributes.Bold,
                    Margin = new Thickness(20)
                });
            }

            //if no buttons given add standard text
            if (buttonTextAndAction == null || buttonTextAndAction.Count == 0)
            {
                // A null or empty button list becomes a single OK button with a no-op action, so
                // the dialog can always be closed and returns the translated OK text.
                buttonTextAndAction = new List<(string text, Action action)>()
                {
                    (Translator.Dic.OK, ()=>{ })
                };
            }


            foreach (var btnSrc in buttonTextAndAction)
            {
                var btn = new Button() { Text=btnSrc.text, FontSize = 15, HorizontalOptions=LayoutOptions.FillAndExpand, Padding= new Thickness(10,5,10,5), BackgroundColor = Color.White, TextColor = Config.MainColor };
                // The caller's action runs first, then the popup hides, then the task completes.
                // TrySetResult keeps a second tap from throwing.
                btn.Clicked += (a, b) => { btnSrc.action(); PopupContentVisible = false; taskCompletionSource.TrySetResult(btnSrc.text); };
                content.Children.Add(btn);
            }

            //add a scroll view to the popup
            ScrollView scrollView = new ScrollView() { Content = content };
            //add the scroll view somewhere
            StackLayout content2 = new StackLayout() { Orientation = StackOrientation.Vertical, Spacing = 0 };
            content2.Children.Add(scrollView);
            // The message and buttons sit inside a scroll view, so a long message does not push
            // the buttons out of reach.
            ShowPopupDialog(title, content2);
            return await taskCompletionSource.Task;
        }

        //show a list of options which will be represented as array of buttons plus cancel button
        public async Task<string> ShowChooseDialog(string title, Dictionary<string, string> posValues, string CancelTxt)
        {
            // Returns the key of the tapped entry, or null for cancel. For example, with {"de":
            // "Deutsch"}, tapping Deutsch returns "de". These handlers complete the task without
            // changing PopupContentVisible.
            TaskCompletionSource<string> taskCompletionSource = new TaskCompletionSource<string>();
            StackLayout content = new StackLayout() { Orientation = StackOrientation.Vertical, Spacing = 0 };

            foreach (var kv in posValues)
            {
                var b = new Button() { Text = kv.Value, HorizontalOptions = LayoutOptions.FillAndExpand };
                b.Released += (e, v) => { taskCompletionSource.TrySetResult(kv.Key); };
                content.Children.Add(b);
            }
            var cancelBtn = new Button() { Text = Translator.Dic.Cancel };
            cancelBtn.Released += (e, v) => { taskCompletionSource.TrySetResult(null); };

            StackLayout content2 = new StackLayout() { Orientation = StackOrientation.Vertical, Spacing = 0 };
            ScrollView scrollView = new ScrollView() { Content = content };
            content2.Children.Add(scrollView);
            // The cancel button sits outside the scroll view, so it stays on screen however long
            // the list is.
            content2.Children.Add(cancelBtn);
            ShowPopupDialog(title, content2);
            return await taskCompletionSource.Task;
        }

        public async Task<bool> ShowPremiumAd(Action btnCancelClick, Action btnOkClick, bool wait)
        {
            // The static counter cycles through indexes 0, 1 and 2. For example, a counter of 4
            // gives index 1, which selects the Ad3 text and image.
            int adIndex = adCounter++ % 3;
            string msg="";
            string img="";
            switch(adIndex)
            {
                case 0:
                    msg = Translator.Dic.Ad1;
                    img = Translator.Dic.Ad1Giph;
                    break;
                case 1:
                    msg = Translator.Dic.Ad3;
                    img = Translator.Dic.Ad3Giph;
                    break;
                case 2:
                    msg = Translator.Dic.Ad4;
                    img = Translator.Dic.Ad4Giph;
                    break;
            }
            // The ad message becomes the OK button text, Continue becomes the cancel text, the
            // image name goes to the giphy view, and TryPremium becomes the popup title.
            return await ShowAd(btnCancelClick, btnOkClick, msg, Translator.Dic.Continue, wait, img, Translator.Dic.TryPremium);
        }

        public async Task<bool> ShowHouseAd(Action btnCancelClick,string appName, string description, string color, string id,string iconPath)
        {
            // The icon is loaded from the embedded resources of the assembly that holds
            // QuizData.QuizData, so iconPath must be a resource name in that assembly.
            ImageSource src = ImageSource.FromResource(iconPath, new QuizData.QuizData().GetType().GetTypeInfo().Assembly);
            // The OK button reads appName plus the platform's store name. The OK action opens that
            // store's page for the given id, and exceptions thrown while starting it are logged.
            // The ad uses the short 4-second countdown, no giphy, the Advertising title and a tile
            // in the given color with icon, name and description.
            return await ShowAd(btnCancelClick, () =>
            {
                try
                {

                    if (Device.RuntimePlatform == Device.iOS)
                        Launcher.OpenAsync(new Uri("https://itunes.apple.com/ca/app/id" + id + "?mt=8"));
                    else
                        Launcher.OpenAsync(new Uri("https://play.google.com/store/apps/details?id=" + id)); 
                }
                catch(Exception e)
                {
                    Log.Trace(e.Message);
                }
            },appName+" - "+(Device.RuntimePlatform == Device.Android ? "Google Play" : "App Store"),Translator.Dic.Continue, false, null, Translator.Dic.Advertising, color, src, appName, description);


        }
        public async Task<bool> ShowAd(Action btnCancelClick, Action btnOkClick, string btnOkClickTxt, string btnCancelClickTxt, bool wait = true, string giphyText = null, string title = null, string color = "#ffffff", ImageSource imageSource = null, string label = "", string subLabel = "")
        {
            // In exclusive or preview mode, returns false at once without showing anything.
            if (RSPrefs.Exclusive.Get() || RSPrefs.Preview.Get())
                return false;
            if (string.IsNullOrEmpty(title))
                title = Translator.Dic.Advertising;



            StackLayout content = new StackLayout() { Orientation = StackOrientation.Vertical, HorizontalOptions = LayoutOptions.FillAndExpand, Spacing = 0,Padding=0 };

            Label titleLabel = new Label
            {
                FontSize = 15,
                VerticalOptions = LayoutOptions.Center,
                HorizontalOptions = LayoutOptions.Center,
                VerticalTextAlignment = TextAlignment.Center,
                HorizontalTextAlignment = TextAlignment.Center,
                FontAttributes = FontAttributes.Bold,
                Margin = new Thickness(20),
                Text=title
            };

            // The giphy and the large title label are added only when giphyText is non-empty.
            // Otherwise the title appears only in the popup header.
            if (!string.IsNullOrEmpty(giphyText))
            {
                content.Children.Add(new ScrollView()
                {
                    HorizontalOptions = LayoutOptions.FillAndExpand,
                    VerticalOptions = LayoutOptions.FillAndExpand,
                    Padding = 0,
                    Content = new GiphyView() { AutoScale = true, Clickable = false, Value = giphyText, HorizontalOptions = LayoutOptions.FillAndExpand, FAText = FAChars.thumbs_up }
                });
                content.Children.Add(titleLabel);
            }


            // Tapping the colored tile runs the OK action, but it neither closes the popup nor
            // completes the task.
            if (imageSource != null)
            {
                StackLayout adLayout = new StackLayout
                    {
                        Children = {
                            new Label { FontAttributes = FontAttributes.Bold, TextColor=Color.White, Text=label,HorizontalOptions = LayoutOptions.Center,  FontSize=30 },
                            new Image { HorizontalOptions = LayoutOptions.Center,VerticalOptions=LayoutOptions.Center, Source = imageSource, },
                            new Label {  TextColor=Color.White, Text= subLabel,HorizontalOptions = LayoutOptions.Center,  FontSize=25 }
                        },
                        Margin=5,Padding= new Thickness(15),Spacing=15,HorizontalOptions=LayoutOptions.FillAndExpand,VerticalOptions=LayoutOptions.FillAndExpand,BackgroundColor= Color.FromHex(color)
                    };
                TapGestureRecognizer adTap = new TapGestureRecognizer();
                adTap.Tapped += (e, v) => { btnOkClick(); };
                adLayout.GestureRecognizers.Add(adTap);
                content.Children.Add(adLayout);
            }

            var tcs = new TaskCompletionSource<bool>();
            // The cancel button is disabled during the countdown unless RSPrefs.Debug is set, in
            // which case it can be used immediately.
            Button cancelBtn = new Button { TextColor = Color.Black, IsEnabled = false };
            cancelBtn.Released += (e, v) => { btnCancelClick(); PopupContentVisible = false; tcs.TrySetResult(false); };
            cancelBtn.IsEnabled = RSPrefs.Debug;
            content.Children.Add(cancelBtn);
            var okBtn = new Button { Text = btnOkClickTxt,BackgroundColor=Color.FromHex("#689f38"),TextColor=Color.White };
            // The task result is true when OK is pressed and false when cancel is pressed, after
            // the matching callback has run and the popup has hidden.
            okBtn.Released += (e, v) => { btnOkClick(); PopupContentVisible = false; tcs.TrySetResult(true); };
            content.Children.Add(okBtn);
            ShowPopupDialog(title, content, true);
            //show something for X sec
            int seconds = wait ? 10 : 4;

            // Shows "please wait Ns" on the cancel button. Each posted update also decrements
            // seconds, so with wait set the text counts down from 10 roughly once per second. Once
            // seconds reaches 0, it returns false and the button switches to the cancel text in
            // the main color.
            bool WaitTimer()
            {
                Device.BeginInvokeOnMainThread(() => cancelBtn.Text = Translator.Dic.PleaseWait + (seconds != 0 ? " " + seconds-- + "s" : ""));
                if (seconds>0)
                   return true;
                cancelBtn.IsEnabled = true;
                Device.BeginInvokeOnMainThread(() =>
                {
                    cancelBtn.Text = btnCancelClickTxt;
                    cancelBtn.BackgroundColor = Config.MainColor;
                    cancelBtn.TextColor = Color.White;
                });
                return false;
            }

            // The timer calls WaitTimer every second until it returns false. The direct call shows
            // the first count without waiting a full second.
            Device.StartTimer(TimeSpan.FromSeconds(1), WaitTimer);
            WaitTimer();

            return await tcs.Task;
        }

        public void ShowPopupDialog(string title, View dialogView, bool fill = false)
        {

            // All popup work runs on the main thread, so this can be called from any thread.
            Device.BeginInvokeOnMainThread(() =>
            {

                // The title is passed to RSTTS.Speek before anything is shown, including when
                // dialogView is null.
                RSTTS.Speek(title);

                // Hiding and then showing again restarts both fades. When the fade-out
                // continuations run, they read the flag, which is true again, so the new popup
                // stays visible.
                if (PopupContentVisible)
                    PopupContentVisible = false;

                // A null view only closes the current popup.
                if (dialogView == null)
                    return;

                PopupContentVisible = true;

                if (title != null)
                {

                    // With a title, the dialog is wrapped under a header bar in the main color,
                    // with bold white title text.
                    StackLayout titleLayout = new StackLayout
                    {
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        VerticalOptions = LayoutOptions.Center,
                        Orientation = StackOrientation.Vertical,
                        Spacing = 0,
                        Padding = 0,
                        Children = {
                            new StackLayout
                                {
                                    HorizontalOptions = LayoutOptions.FillAndExpand,
                                    VerticalOptions = LayoutOptions.Center,
                                    BackgroundColor = RSPrefs.mainColor,
                                    Children = {
                                            new Label
                                            {
                                                Text = title,
                                                FontAttributes = FontAttributes.Bold,
                                                TextColor = Color.White,
                                                FontSize = 15,
                                                Margin = new Thickness(20, 10, 20, 10)
                                            }
                                        }
                                }
                        }
                    };

                    titleLayout.Children.Add(dialogView);
                    dialogView = titleLayout;

                }

                // With fill set, the frame stretches across the width; otherwise it is centered.
                // Dark mode switches its background to black.
                Frame dialogFrame = new Frame
                {
                    HorizontalOptions = fill ? LayoutOptions.FillAndExpand : LayoutOptions.CenterAndExpand,
                    VerticalOptions = LayoutOptions.Center,
                    BackgroundColor = RSPrefs.DarkMode ? Color.Black : Color.White,
                    IsClippedToBounds = true,
                    HasShadow = true,
                    Padding = 0,
                    Margin = new Thickness(20),
                    CornerRadius = 5,
                    Content = dialogView,
                    MinimumHeightRequest = 100,
                    MinimumWidthRequest = 100
                };

                // The slot is cleared first, so it holds only one dialog at a time.
                popupContent.Children.Clear();
                popupContent.Children.Add(dialogFrame);
                PopupContentVisible = true;
            });

        }

    }
}
