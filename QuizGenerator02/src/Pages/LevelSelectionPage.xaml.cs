/*
 * Shows the quiz levels as a grouped list and opens a game for the level the player picks.
 * OnAppearing sorts the levels into unlocked, current and locked groups, binds them to
 * LevelListView and then scrolls to the current level. Click maps a button's text to a level and
 * pushes a GamePage only when that level is unlocked or debug mode is on. The loop sound plays
 * while this page is shown and stops when a level button is clicked.
 */
using LannoTia;
using LannoTia.Pages;
using LannoTia.Tools;
using LannoTia.Views;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Threading.Tasks;
using TranslatorLibrary;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuizGenerator02.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class LevelSelectionPage : RSPage
    {
        /// <summary>
        /// Replaced by every Click, including clicks on locked levels.
        /// </summary>
        GamePage gp;
        public LevelSelectionPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Each group's items are its levels, and Title labels the group in the grouped list.
        /// </summary>
        public class PageTypeGroup : ObservableCollection<QuizStructure.Level>
        {
            public string Title { get; set; }
            public string Subtitle { get; set; }
            public PageTypeGroup(string title)
            {
                Title = title;
            }

            public static IList<PageTypeGroup> All { get; private set; }
        }

        /// <summary>
        /// The button text must be the 1-based level number: text "3" selects AllLevels[2].
        /// </summary>
        public async void Click(object Sender, EventArgs args)
        {
            try
            {
                RSSound.Click.Play();
                RSSound.Loop.Stop();
                int nr = int.Parse((Sender as Button).Text);
                QuizStructure.Level level = QuizStructure.Level.AllLevels[nr - 1];
                gp = new GamePage(level);
                // A locked level's alert names the level before it, so locked level 5 asks the
                // player to finish Level 4.
                if (level.IsUnlocked || RSPrefs.Debug)
                {
                    await Application.Current.MainPage.Navigation.PushAsync(gp);
                    // Start runs only after the push has finished.
                    gp.Start();
                }
                else
                    await DisplayAlert(Translator.Dic.LevelIsLocked, Translator.Dic.PleaseFinish + " " + Translator.Dic.Level + " " + (level.Nr - 1) + "!", Translator.Dic.OK);
            }
            catch (Exception ex)
            {
                // Parse, cast or index failures are logged by message only, and the page stays as
                // it is.
                Log.Trace(ex.Message);
            }
        }

        public async void Press(object Sender, EventArgs args)
        {
            Animations.ClickAnimation((Sender as Button).ParentView);
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            RSSound.Loop.Play();
            List<QuizStructure.Level> cars = new List<QuizStructure.Level>();
            PageTypeGroup grpUnlockedLevels = new PageTypeGroup("Unlocked Levels"),
                            currentLevel = new PageTypeGroup("Current Level"),
                            grpLockedLevel = new PageTypeGroup("Locked Level");
            foreach (QuizStructure.Level lvl in QuizStructure.Level.AllLevels)
            {
                // This check comes before IsUnlocked, so the stored level appears only in the
                // current group and not twice.
                if (RSPrefs.LevelUnlock.Get() == lvl.Nr)
                    currentLevel.Add(lvl);
                else if (lvl.IsUnlocked)
                    grpUnlockedLevels.Add(lvl);
                else
                    grpLockedLevel.Add(lvl);
                cars.Add(lvl);
            }

            ObservableCollection<PageTypeGroup> grouped = new ObservableCollection<PageTypeGroup>();
            // The unlocked group is added even when empty, while the other two are added only when
            // they have items.
            grouped.Add(grpUnlockedLevels);
            if (currentLevel.Count > 0)
                grouped.Add(currentLevel);
            if (grpLockedLevel.Count > 0)
                grouped.Add(grpLockedLevel);
            LevelListView.ItemsSource = grouped;

            int anzahlAufgaben = 0;
            foreach (QuizStructure.Level lvl in QuizStructure.Level.AllLevels)
                anzahlAufgaben += lvl.Questions.Count;

            if (currentLevel.Count > 0)
            {
                // ContinueWith runs off the UI thread, so the scroll is sent back to the main
                // thread after the 500 ms delay.
                Task.Delay(500).ContinueWith(t =>
                {
                    Device.BeginInvokeOnMainThread(() =>
                    {
                        LevelListView.ScrollTo(currentLevel[0], ScrollToPosition.Center, false);
                    });
                });
            }
        }
    }
}
