/*
 * Shows one entity's detail page: its image, aliases, an HTML list of its claims, and a row of
 * buttons that swap that list for an embedded web view showing an external page. Setting
 * DetailEntity does most of the setup: it fills the previews, builds the claims view through
 * SetProperties, creates the buttons and subscribes the web view and scroll handlers. Each web
 * button, wired by InitButton, calls ClickWebViewButton, which stores the button in currentAb and
 * its URL in source. The Navigating and Navigated handlers compare each new URL with source.
 * ClickDetailButton fades back to the claims view.
 */
using QuizGenerator02.QuizStructure;
using QuizGenerator02.SolmeLia;
using QuizGenerator02.Structure;
using LannoTia;
using LannoTia.Pages;
using LannoTia.Tools;
using LannoTia.Views;
using System;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using TranslatorLibrary;

using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Xamarin.Essentials;


namespace QuizGenerator02.RSPages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RSDetailPage : RSPage
    {
        #region Field

        /// <summary>
        /// Fade length in milliseconds, passed to every FadeTo in the two click methods.
        /// </summary>
        private uint FADETIME = 150;
        private Structure.Entity detailEntity;
        /// <summary>
        /// The web button last clicked; the Navigated handler reloads its URL when the view ends up
        /// somewhere not similar to source.
        /// </summary>
        private ActionButton currentAb;
        private ActionButton detailButton;
        private ActionButton copyrightButton;
        private ActionButton googleButton;
        private ActionButton newsButton;
        private ActionButton imageButton;
        private ActionButton wikiButton;
        /// <summary>
        /// Static, so it counts pages across instances and alternates the preview text between
        /// them.
        /// </summary>
        private static int prevCount;
        private MarcTron.Plugin.Controls.MTAdView bannerAd;

        /// <summary>
        /// URL of the selected web button, used as the reference for every later navigation check.
        /// </summary>
        string source = "";
        #endregion

        public RSDetailPage()
        {
            InitializeComponent();

            GameFAB.Released += () =>
            {
                // The game starts only in Exclusive or Preview mode; otherwise ShowAd shows a
                // message with empty callbacks.
                if (RSPrefs.Exclusive || RSPrefs.Preview)
                {
                    QuestionSet qs = new QuestionSet(DetailEntity, false);
                    Level l = new Level(DetailEntity.Label + "- " + Translator.Dic.Special, Level.QType.entitSpecial, -1, new QuestionSet[] { qs });
                    Pages.GamePage gp = new Pages.GamePage(l);
                    // Uses DetailEntity, so the entity must be set before the button can be
                    // released.
                    gp.SetLevelDetail(detailEntity);
                    gp.Start();
                    Application.Current.MainPage.Navigation.PushAsync(gp);
                }
                else
                {
                    ShowAd(() => { }, () => { }, Translator.Dic.OnlyAvailableInExclusiveMode, Translator.Dic.OK, false, null, null, "#ffffff", null, "", "");
                }
            };

            // Post-increment: the first page sees 0 and gets Preview_09, the second sees 1 and
            // gets the other text, and so on.
            ShowPreviewText(prevCount++ % 2 == 0 ? Translator.Dic.Preview_09 : Translator.Dic.HugeAmountOfFactsAndPictures);

            NavigationPage.SetHasNavigationBar(this, true);

            // The banner is added only when nothing was purchased; otherwise the bottom bar drops
            // its margin.
            if (!RSPrefs.Purchased.Get())
            {
                bannerAd = new MarcTron.Plugin.Controls.MTAdView()
                {
                    AdsId = LannoTia.Tools.Config.AdBannerKey,
                    PersonalizedAds = true,
                    BackgroundColor = Color.White,
                    WidthRequest = Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Width,
                };

                AdStack.Children.Add(bannerAd);

                AdStack.IsVisible = true;
            }
            else
            {
                BottomBarStack.Margin = new Thickness(0);
            }
        }

        #region Properties

        public Structure.Entity DetailEntity
        {
            get { return detailEntity; }
            set
            {
                detailEntity = value;

                MainImageView.Description = value.GetDescription();
                // The embedded image name is built from the id, e.g. id 42 gives
                // "QuizData.Data.img42.jpg".
                MainImageView.Image = "QuizData.Data.img" + value.Id + ".jpg";
                MainImageView.InfoUrl = value.ImageURL;
                MainImageView.InfoUrlTitle = value.GetLabel() + " - Source";
                MainImageView.ShortText = value.getShortLabel();

                // Copies the source MainImageView derived from the Image set just above.
                SmallPreviewImage.Source = MainImageView.ImageSource;
                SmallPreviewTitel.Text = value.GetLabel();
                SmallPreviewDescription.Text = value.GetDescription();

                // Starts with the web view hidden, so the claims view is what shows first.
                wv.FadeTo(0, 1);
                wv.IsVisible = false;

                wv.Navigating += (n, s) =>
                {
                    URLLabel.Text = Translator.Dic.Loading;

                    Log.Trace("trace: " + n + "," + s);
                    
                    // A target not similar to source opens in the system browser and the in-app
                    // navigation is cancelled; if OpenAsync throws before returning, Cancel stays
                    // unset and the web view proceeds.
                    string target = Uri.UnescapeDataString(s.Url);
                    if (!StringTools.IsSimilar(source, target))
                    {
                        try
                        {
                            Browser.OpenAsync(s.Url, BrowserLaunchMode.SystemPreferred);
                            s.Cancel = true;
                        }
                        catch (Exception ) { }
                    }
                };

                wv.Navigated += (n, s) =>
                {
                    string url = s.Url;
                    URLLabel.Text = url.Substring(url.IndexOf('.') + 1);

                    string target = Uri.UnescapeDataString(url);
                    if (!StringTools.IsSimilar(source, target))
                    {
                        // A page that ended up away from source is replaced by the selected
                        // button's URL again.
                        wv.Source = new UrlWebViewSource() { Url = currentAb.GetUrl() };
                    }
                };

                SmallPreview.FadeTo(0, 0);
                MainScrollView.Scrolled += (e, v) =>
                {
                    Log.Trace("y: " + v.ScrollY);

                    // The gap between 180 and 190 keeps the small preview from flickering while
                    // the offset hovers near one threshold.
                    if (v.ScrollY > 190)
                    {
                        SmallPreview.FadeTo(1, 100);
                    }
                    else if (v.ScrollY < 180)
                    {
                        SmallPreview.FadeTo(0, 100);
                    }
                };

                // Claims HTML goes into WvContentView; ForceLayout asks for a new layout pass.
                SetProperties(WvContentView, value);
                ForceLayout();

                DescriptionLabel.Text = value.GetAliases();
                // The aliases label is hidden when the entity has no aliases.
                DescriptionLabel.IsVisible = !string.IsNullOrEmpty(value.GetAliases());

                Title = value.GetLabel();

                BottomLayout.Children.Add(new ActionButton(this, 9, value.GetLabel(), true));
                BottomLayout.Children.Add(new ActionButton(this, 10, value.GetLabel(), true));

                detailButton = new ActionButton()
                {
                    FaChar = FAChars.lightbulb_o,
                };
                detailButton.ActionClick += () => { ClickDetailButton(); };
                LeftBottomLayout.Children.Add(detailButton);

                copyrightButton = new ActionButton(this, 7, value.ImageURL, false);
                if (!string.IsNullOrEmpty(value.ImageURL))
                {
                    InitButton(copyrightButton);
                }

                wikiButton = new ActionButton(this, 6, value.GetWikisite(), false);
                if (!string.IsNullOrEmpty(value.GetWikisite()))
                {
                    InitButton(wikiButton);
                }

                googleButton = new ActionButton(this, 2, value.GetLabel(), false);
                InitButton(googleButton);

                newsButton = new ActionButton(this, 4, value.GetLabel(), false);
                InitButton(newsButton);

                imageButton = new ActionButton(this, 3, value.GetLabel(), false);
                InitButton(imageButton);


                URLLabel.Text = "";
                detailButton.Opacity = 1;
                // Initial state: the detail button is highlighted and every web button is dimmed.
                wikiButton.Opacity = copyrightButton.Opacity = googleButton.Opacity = newsButton.Opacity = imageButton.Opacity = 0.5;
            }
        }

        #endregion

        #region Functions

        /// <summary>
        /// Builds HTML with each property label in bold and each value indented below it, plus an
        /// optional small italic description. Height is 20 per "&lt;br&gt;" plus 20: one property
        /// with two values and no descriptions has 4 breaks, giving 100.
        /// </summary>
        public static void SetProperties(ContentView contentView, WikiElement value)
        {
            StringBuilder sb = new StringBuilder();

            foreach (KeyValuePair<Propertie, List<Value>> kv in value.CLAIMS)
            {
                sb.Append("<br><b>" + kv.Key.GetLabel() + "</b><br>");

                foreach (Value claimValue in kv.Value)
                {
                    sb.Append("&nbsp;&nbsp;&nbsp;" + claimValue.GetLabel() + "<br>");
                    string description = claimValue.GetDescription(false, true);
                    if (!string.IsNullOrEmpty(description))
                    {
                        sb.Append("<i><small>&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;&nbsp;" + description + "</small></i><br>");
                    }
                }
            }

            WebView wv = new WebView()
            {
                MinimumHeightRequest = 200,
                Source = new HtmlWebViewSource()
                {
                    Html = sb.ToString(),
                },
                HeightRequest = (Regex.Matches(sb.ToString(), "<br>").Count * 20) + 20,
            };

            // The content is assigned on the main thread, since the UI may be touched only there.
            Device.BeginInvokeOnMainThread(() =>
            {
                contentView.Content = wv;
            });
        }

        private void InitButton(ActionButton ab)
        {
            // The lambda captures ab, so each button passes itself to the click method.
            ab.ActionClick += () =>
            {
                ClickWebViewButton(ab);
            };

            LeftBottomLayout.Children.Add(ab);
        }

        private async void ClickWebViewButton(ActionButton ab)
        {
            copyrightButton.Opacity = wikiButton.Opacity =  googleButton.Opacity = newsButton.Opacity = imageButton.Opacity = detailButton.Opacity = 0.5;
            ab.Opacity = 1;
            currentAb = ab;

            // source is set before the new Source, so the Navigating check compares against this
            // button's URL.
            source = ab.GetUrl();

            wv.Source = new UrlWebViewSource() { Url = ab.GetUrl() };

            // Both fades run at once without waiting; only the web view fade is awaited, after
            // which the scroll view is hidden.
            SmallPreview.FadeTo(1, FADETIME);
            MainScrollView.FadeTo(0, FADETIME);

            wv.IsVisible = true;
            await wv.FadeTo(1, FADETIME);

            MainScrollView.IsVisible = false;
        }

        private async void ClickDetailButton()
        {
            URLLabel.Text = "";
            detailButton.Opacity = 1;
            wikiButton.Opacity = copyrightButton.Opacity = googleButton.Opacity = newsButton.Opacity = imageButton.Opacity = 0.5;

            SmallPreview.FadeTo(0, FADETIME);
            MainScrollView.FadeTo(1, FADETIME);
            // Made visible right away so its fade-in can be seen; the web view is hidden only
            // after its fade-out has finished.
            MainScrollView.IsVisible = true;

            await wv.FadeTo(0, FADETIME);
            wv.IsVisible = false;
        }
        #endregion
    }
}
