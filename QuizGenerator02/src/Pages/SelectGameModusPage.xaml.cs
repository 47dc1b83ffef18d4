/*
 * Sets up the game-mode selection page. The hardcore Giphy preference is read once, when the page
 * is built, and decides whether the speed and endless Giphy entries are enabled and which
 * translated texts they show.
 */
namespace QuizGenerator02.Pages {
	using LannoTia;
	using LannoTia.Pages;
	using static LannoTia.RSPrefs;
	using LannoTia.Tools;
	using LannoTia.Views;
	using BelveVex.Tools;
	using TranslatorLibrary;
	using Xamarin.Forms;
	using Xamarin.Forms.Xaml;
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class SelectGameModusPage : ContentPage {
		public SelectGameModusPage() {
			InitializeComponent ();
			bool hardCore = RSPrefs.GiphyHardcore;
			StartSpeedGiphy.DisableGiphy = !hardCore;
			StartEndlessGiphy.DisableGiphy = !hardCore;
			// Without hardcore, both entries stay disabled and their labels get a suffix naming
			// the exclusive requirement.
			if(!hardCore) {
				StartSpeedGiphy.LabelText += " ("+ Translator.Dic.ExclusiveOnly + ")";
				StartEndlessGiphy.LabelText += " (" + Translator.Dic.ExclusiveOnly + ")";
            }
			StartSpeedGiphy.Value = hardCore ? Translator.Dic.SpeedFast : Translator.Dic.Sorry;
			StartEndlessGiphy.Value = hardCore ? Translator.Dic.Time : Translator.Dic.OhNo;
			StartLevelGiphy.Released += () => {
			};
        }
    }
}
