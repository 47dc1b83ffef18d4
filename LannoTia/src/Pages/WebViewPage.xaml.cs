/*
 * Shows a URL or raw HTML in a web view and, on each navigation, uses the open mode to either stay
 * in the page or cancel and offer the link to the system browser; a wait indicator is visible from
 * navigating until navigated.
 */
using System;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LannoTia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class WebViewPage : ContentPage
    {
        public const int OPEN_FIRST_INTERN = 1;
        public const int OPEN_INTERN = 2;
        public const int OPEN_SAMEDOMAIN = 3;

        private int openModus;

        public WebViewPage(string source, int openModus, string title)
        {
            Title = title;

            InitializeComponent();
            this.openModus = openModus;

            // Anything starting with "http", including https, loads as an address; everything else
            // is rendered as HTML markup.
            if (source.StartsWith("http"))
                MainWebView.Source = source;
            else
                MainWebView.Source = new HtmlWebViewSource { Html = source };

            MainWebView.Navigating += (n, s) =>
            {
                WaitIndicator.IsVisible = true;
                Tools.Log.Trace("trace: " + n + "," + s);
                string target = Uri.UnescapeDataString(s.Url);
                // OPEN_INTERN fails both tests, so it never leaves the page; in same-domain mode,
                // if either URL fails to parse as absolute, the link also goes external.
                if ((!Tools.StringTools.IsSimilar(source, target) && openModus == OPEN_FIRST_INTERN)
                    || (openModus == OPEN_SAMEDOMAIN && !(Uri.TryCreate(s.Url, UriKind.Absolute, out Uri to) && Uri.TryCreate(source, UriKind.Absolute, out Uri from) && to.Host == from.Host)))
                {
                    OpenExtern(s.Url);
                    // Loading is cancelled whether or not the user later agrees to open the
                    // browser.
                    s.Cancel = true;
                }
            };
            MainWebView.Navigated += (n, s) =>
             {
                 WaitIndicator.IsVisible = false;
             };

            UrlLabel.Text = source;
        }

        private async void OpenExtern(string url)
        {
            if (await DisplayAlert(TranslatorLibrary.Translator.Dic.CloseApp, TranslatorLibrary.Translator.Dic.OpenAppInBrowser, TranslatorLibrary.Translator.Dic.Yes, TranslatorLibrary.Translator.Dic.No))
                _ = Browser.OpenAsync(url, BrowserLaunchMode.SystemPreferred);
        }
    }
}
