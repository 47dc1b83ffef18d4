/*
 * Shows translated info text, wires the email and rate buttons to the rate tool, and displays
 * version, build and package name.
 */
using LannoTia.Tools;
using TranslatorLibrary;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuizGenerator02.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InfoPage : ContentPage
	{
        /// <summary>
        /// Built once per process, e.g. version 1.2 with build 15 gives "1.2 (15)".
        /// </summary>
        private static string versionString =
            AppInfo.VersionString + " (" + AppInfo.BuildString + ")";

		public InfoPage ()
		{
			// Must run first so the named XAML elements exist.
			InitializeComponent ();
            this.Title = TranslatorLibrary.Translator.Dic.Infos;
            InfoHead.Text = AppText.AgbHead;
            InfoLabel.Text = AppText.AgbBody;

            // normal buttons
            EmailButton.Clicked += (e, v) => { Tools.RateTool.SendMail(false); };
            RateButton.Clicked += (e, v) => { Tools.RateTool.ShowRateDialog(this); };
            // Rating is offered only on Android.
            RateStack.IsVisible = Device.RuntimePlatform == Device.Android;
            VersionLabel.Text = versionString + " " + AppInfo.PackageName;
		}
	}
}
