/*
 * Registration screen where the user enters a name, picks a language and accepts the terms before
 * play starts. The constructor wires the handlers. Typing updates a hint about how many more name
 * characters are needed. Picking a language re-applies all translated texts. The start button
 * saves the terms acceptance and the animated-image setting, locks the inputs, and calls Start.
 * Start saves the name and swaps the app's main page to a new navigation stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using LannoTia;

using TranslatorLibrary;

using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuizGenerator02.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class RegisterPage : ContentPage
    {
        #region Private

        bool setLanguage;

        #endregion
        public RegisterPage()
        {
            InitializeComponent();
            RefreshLanguage();
            // Runs once before any typing, so an empty name already shows that three characters
            // are needed.
            CheckNameText();
            YourName.TextChanged += (e, v) => { CheckNameText(); };
            StartButton.Clicked += (e,v) => 
            {
                RSPrefs.AcceptAgbs.Set(true);
                StartButton.Text = Translator.Dic.PleaseWait;
                // Locking every input stops repeated taps or edits while the page switch is
                // pending.
                StartButton.IsEnabled = false; 
                LanguageButton.IsEnabled = false; 
                YourName.IsEnabled = false; 
                EnableGiphy.IsEnabled = false;
                RSPrefs.Giphy.Set(EnableGiphy.IsToggled);
                StartIndicator1.IsVisible = true;
                StartIndicator2.IsVisible = true;
                // The task is discarded so the click handler returns at once without awaiting the
                // page switch.
                var _ = Start();
            };

            LanguageButton.Clicked += (e, v) => {ClickLanguage(); };
        }
  
        private async void ClickLanguage()
        {
            setLanguage = true;
            List<string> descriptions = new List<string>();

            foreach (var language in BelveVex.Tools.Language.All)
            {
                descriptions.Add(language.Description);
            }
            string action = await DisplayActionSheet(Translator.Dic.Language, Translator.Dic.Cancel, null, descriptions.ToArray());
            var languages = BelveVex.Tools.Language.All.Where(c => c.Description == action);
            // Cancel or a dismissed sheet matches no description, so the language stays unchanged.
            if (languages.Count() == 1)
            {
                LannoTia.Tools.Config.MainLanguage = languages.First();
                RefreshLanguage();
            }

            // The fade runs whether or not the language changed.
            LannoTia.Tools.Animations.FadeOutAndIn(StartButton,2);
        }

        private void RefreshLanguage()
        {
            TranslatorLibrary.TranslationResource.DicSettings.Init();
            LanguageButton.Text = LannoTia.Tools.Config.MainLanguage.Description;
            Title = AppInfo.Name.ToUpper();
            StartButton.Text = Translator.Dic.AcceptAgbAndStart;

            Agblabel.Text = LannoTia.Tools.AppText.AgbBody;
            Agbhead.Text = LannoTia.Tools.AppText.AgbHead;
        }

        private async void ShowAgbDialogInitGiphy()
        {
            await Task.Delay(1000);
            await LannoTia.Views.GiphyView.ShowGiphyAgbDialog(this);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            // A stored player key means registration already happened, so this page removes itself
            // instead of animating.
            if (!String.IsNullOrEmpty(RSPrefs.PlayerKey.Get()))
            {
                Application.Current.MainPage.Navigation.PopAsync();
                return;
            }

            LannoTia.Tools.Animations.FadeOutAndIn(StartButton, 5);
        }

        public async Task Start()
        {
            RSPrefs.UserName.Set(YourName.Text, false);
            // Replacing MainPage drops this page along with the whole previous navigation stack.
            Application.Current.MainPage = new NavigationPage(new StartPage());
        }

        private void CheckNameText()
        {
            // A null Text counts as zero. For "Ab", n is 2, so the hint reads "1" followed by the
            // translated text, and from three characters on it is empty.
            var n = (YourName.Text?.Length ?? 0);
            var enough = n > 2;
            NameHint.Text = enough ? "" : ((3 - n) + " " + Translator.Dic.CharsAreStillNeeded);
        }
    }
}
