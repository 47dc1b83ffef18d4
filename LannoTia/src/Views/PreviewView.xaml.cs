/*
 * Sizes and fills the badge label: length thresholds, lower for four language codes, shrink the
 * font before each "! " becomes a line break.
 */
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace LannoTia.Views
{
	[XamlCompilation (XamlCompilationOptions.Compile)]
	public partial class PreviewView : ContentView
	{
		public PreviewView (string txt)
		{
			InitializeComponent ();

            bool isUniCode = RSPrefs.CurrentLanguage.Get() == "ja" || RSPrefs.CurrentLanguage.Get() == "ko" ||
                             RSPrefs.CurrentLanguage.Get() == "ru" || RSPrefs.CurrentLanguage.Get() == "zh";

            // A 30-character English text is over 22 but not over 55, so 45 replaces the XAML
            // default of 60.
            if (txt.Length > (isUniCode ? 10 : 22))
            {
                PreviewLabel.FontSize = 45;
            }
            if (txt.Length > (isUniCode ? 22 : 55))
            {
                PreviewLabel.FontSize = 40;
            }

            txt = txt.Replace("! ", "!\n");

            PreviewLabel.Text = txt;
		}
	}
}
