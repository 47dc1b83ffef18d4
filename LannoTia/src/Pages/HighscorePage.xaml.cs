/*
 * Shows a paged highscore list alongside the player's own name, rank and sent points, plus the
 * last-ranked player. In preview mode the list is filled with fixed sample rows. Otherwise rows
 * are fetched from CLHighscore ten at a time whenever the last row appears. Confirming a new name
 * sends it to the API, stores it locally, then rebinds an emptied list and reloads from the first
 * row. The static list is shared across page instances and has to exist before the constructor
 * runs, since the constructor binds and fills it directly.
 */
using System;
using System.Linq;
using LannoTia;
using LannoTia.Tools;
using BelveVex;
using BelveVex.Tools;
using TranslatorLibrary;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using ZennoTec.API;
using System.Collections.ObjectModel;

namespace LannoTia.Pages
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HighscorePage : RSPage
    {
        /// <summary>
        /// Static, so loaded rows outlive a single page instance; SetList replaces it with a new
        /// empty collection.
        /// </summary>
        static ObservableCollection<HighscoreEntry> list;
        public static string rankKey;
        public static string userId;

        /// <summary>
        /// Keeps overlapping ItemAppearing events from requesting the same page twice.
        /// </summary>
        bool isLoading = false;

        /// <summary>
        /// Zero until the first load finishes, then holds the server's entry count, which is
        /// fetched only while this is not positive.
        /// </summary>
        int totalCount;

		public HighscorePage()
		{
			InitializeComponent();
            UpdateTitle();

            // Binding the ObservableCollection lets later Add calls show up as rows without
            // rebinding.
            MainListView.ItemsSource = list;


            YourName.Text = RSPrefs.UserName;

            if (RSPrefs.Preview.Get())
            {
                list.Add(new HighscoreEntry(1, 763, "CrazyDood", false));
                list.Add(new HighscoreEntry(2, 753, "LionMaster", false));
                list.Add(new HighscoreEntry(3, 744, "Ganger", false));
                list.Add(new HighscoreEntry(4, 512, "CoolUSA", false));
                list.Add(new HighscoreEntry(5, 511, "Love", false));
                list.Add(new HighscoreEntry(6, 498, "NYF", false));
                list.Add(new HighscoreEntry(7, 488, "WhatsUp", false));
                list.Add(new HighscoreEntry(8, 478, "PlayerXXX", false));
                list.Add(new HighscoreEntry(9, 422, "DerBoss", false));
                list.Add(new HighscoreEntry(10, 410, "BesserAlsDu", false));
                list.Add(new HighscoreEntry(11, 409, "CoolPlayer", false));

                YourName.Text = "CrazyDeveloper";
                YourPoints.Text = "99";
                NameDescription.Text = "386 " + Translator.Dic.Points;
                LastPoints.Text = "1 " + Translator.Dic.Points;

                LastRank.Text = "7219";
            }
            else
            {


                // Completed fires when the user confirms the entry, which submits the name to the
                // server.
                YourName.Completed += (e, v) =>
                {
                    UpdateLabel();
                };
                NameDescription.Text = RSPrefs.AppPointsSend.Get().ToString() + " " + Translator.Dic.Points;
                YourPoints.Text = RSPrefs.Rank.Get().ToString();

                // The continuation runs off the UI thread, so the labels are set through the main
                // thread; a null result leaves the last-player labels as they are.
                CLHighscore.LastUser(RSPrefs.PlayerApiReference.Get()).ContinueWith((t) =>
                {
                    if (t.Result == null)
                        return;

                    Device.BeginInvokeOnMainThread(() =>
                    {
                        NameLabel.Text = "'" + Translator.Dic.TheWorstPlayer + "'";
                        LastPoints.Text = t.Result.Value.ToString() + " " + Translator.Dic.Points;
                        LastRank.Text = t.Result.Rank.ToString();
                    });
                    
                });



                MainListView.ItemAppearing += (e, v) =>
                {
                    // Reaching the last row requests the next page, so the list grows as the user
                    // scrolls.
                    if (v.ItemIndex == list.Count - 1)
                    {
                        LoadNextElements();
                    }
                };

                LoadNextElements();
            }


        }


        private void UpdateTitle()
        {
            Title = Translator.Dic.Highscore + " " + RSPrefs.UserName;
        }

        public async void UpdateLabel()
        {
            ShowWaitDialog = true;
            try
            {
                var newName = YourName.Text;
                // Names over 40 characters are cut to their first 40, e.g. a 45-character name
                // loses its last 5.
                if (newName.Count() > 40)
                {
                    newName = newName.Substring(0, 40);
                }
                YourName.Text = newName;

                var apiContext = await CLHighscore.GetApiContext();

                await apiContext.UpdatePlayerAsync(RSPrefs.PlayerApiReference.Get(), RSPrefs.PlayerKey.Get(), newName, null);

                RSPrefs.UserName.Set(newName, false);
                UpdateTitle();
                // Rows are rebuilt from offset 0 so the list shows the new name.
                SetList();
                MainListView.ItemsSource = list;
                ShowWaitDialog = false;
                LoadNextElements();
            }
            catch (Exception e)
            {
                // On any failure the field reverts to the stored name, and nothing is saved
                // locally.
                ShowWaitDialog = false;
                YourName.Text = RSPrefs.UserName;
                await ShowInfoDialog(Translator.Dic.WeAreSorry);
                return;
            }
        }


        async void LoadNextElements()
        {
            // With totalCount 100, the end label appears once 99 rows are loaded; this check runs
            // before the loading guard, and the fetch below still proceeds.
            if (list.Count >= totalCount - 1 && totalCount > 0)
            {
                TheEndLabel.Text = Translator.Dic.TheEnd;
                ListAI.IsVisible = false;
            }

            if (isLoading)
                return;

            isLoading = true;

            // The offset is the current row count, so each call asks for the next ten rows.
            var scoreboard = await CLHighscore.GetEntries(10, list.Count);
            if (scoreboard == null)
            {
                ListAI.IsVisible = false;
                isLoading = false;
                await ShowInfoDialog(Translator.Dic.WeAreSorry);
                return;
            }

            // Entries are sorted by rank before being appended; a row is flagged as the player's
            // own when its API reference matches the stored one.
            Xamarin.Forms.Internals.EnumerableExtensions.ForEach(scoreboard.Entries.OrderBy(e => e.Rank), entry => 
            {
                list.Add(new HighscoreEntry(entry.Rank, (long)entry.Value, entry.Player.Name, entry.Player.PlayerApiReference == RSPrefs.PlayerApiReference.Get()));
            });

            // Every row is recoloured, not only the new ones, so shading keeps alternating: even
            // indexes grey, odd ones white.
            int i = 0;
            foreach (var h in list)
            {
                h.Color = i++ % 2 == 0 ? "#ececec" : "#ffffff";
            }
            isLoading = false;

            if (totalCount <= 0)
                totalCount = await CLHighscore.GetEntriesCount(RSPrefs.PlayerApiReference.Get());

        }

        protected override void OnAppearing()
        {
            base.OnAppearing();
            ShowPreviewText(Translator.Dic.Preview_07);
        }

        public static bool SetList()
        {
            try
            {
                list = new ObservableCollection<HighscoreEntry>();
                return true;
            }
            catch (Exception e)
            {
                return false;
            }
        }


        public void Click (object Sender, EventArgs args)
		{
			// Casts the sender to Button; any other sender type throws, and only the message is
			// logged.
			try { string _ = ((Button)Sender).Text; }
			catch (Exception e)
			{
				Log.Trace(e.Message);
			}
		}

		public async void Press(object Sender, EventArgs args)
		{
            
		}
	}
}
