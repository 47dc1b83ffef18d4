/*
 * Builds the panel shown after a level, theming and filling the description and buttons from the
 * constructor arguments, then shows the player's rank. When the local point total differs from the
 * last sent total, it awaits a highscore update and shows the new rank, coloured green if it
 * changed.
 */
using QuizGenerator02.Tools;
using LannoTia;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuizGenerator02.Views
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LevelEvaluation : ContentView
    {
        public LevelEvaluation(string txt, long level, bool nextLevel, string nextLevelTxt, string rankKey)
        {
            InitializeComponent();
            DescriptionLabel.BackgroundColor = NextButton.BackgroundColor = RepeatButton.BackgroundColor = RSPrefs.DarkMode ? Color.Black : Color.White;
            NextButton.TextColor = RepeatButton.TextColor = RSPrefs.mainColor;
            NextButton.Text = nextLevelTxt;
            // With no next level, the next button is disabled and the repeat button is shown in
            // its place.
            NextButton.IsEnabled = nextLevel;
            RepeatButton.IsVisible = !nextLevel;
            DescriptionLabel.TextColor = RSPrefs.DarkMode ? Color.White : Color.Black;
            DescriptionLabel.Text = txt;

            RepeatButton.Text = TranslatorLibrary.Translator.Dic.RepeatLevel;
            InitHighscore();
        }

        /// <summary>
        /// Being async void, the constructor does not wait for the rank update to finish.
        /// </summary>
        private async void InitHighscore()
        {
            long oldRank = RSPrefs.Rank.Get();
            RankBeforeLabel.Text = oldRank.ToString() ?? "";
            if (RSPrefs.AppPoints.Get() != RSPrefs.AppPointsSend.Get())
            {
                await UpdateHighscore.Update();

                // Label changes after the await are marshalled back to the UI thread.
                Device.BeginInvokeOnMainThread(() =>
                {
                    RankLabel.Text = RSPrefs.Rank.Get().ToString() ?? "";
                    if (RSPrefs.Rank.Get() != oldRank)
                    {
                        RankLabel.TextColor = Color.DarkGreen;
                        RankBeforeLabel.Text = oldRank.ToString();
                    }
                    LoadingRank.IsVisible = false;
                    RankLabel.IsVisible = true;
                });
            }

        }

    }
}
