/*
 * Shows the entities of one Category as a searchable list, and lets the user open an entity's
 * detail page or start a quiz level for that category. The constructor fills PreviewViews through
 * main-thread dispatches and then queues a sort by weight; the sort runs, and rebinds the list,
 * only in preview mode. The search handler filters PreviewViews by label and full text and binds
 * the list to the filtered copy, while an empty query binds it back to PreviewViews. The game
 * button and the hidden navigation bar depend on RSPrefs flags.
 */
using QuizGenerator02.QuizStructure;
using QuizGenerator02.Structure;
using QuizGenerator02.Views;
using LannoTia;
using LannoTia.Pages;
using LannoTia.Tools;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using TranslatorLibrary;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuizGenerator02.Pages
{
    /// <summary>
    /// Displays all Entries from a Category
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CategoriesPage : RSPage
    {
        /// <summary>
        /// Category whose Entities fill the list; it is also matched against level questions when
        /// the game button is released.
        /// </summary>
        Category cat;
        public ObservableCollection<WikiElement> previewView = new ObservableCollection<WikiElement>();
        /// <summary>
        /// The field and this property hold the same collection. Assigning through the property
        /// reorders it, which also rebinds the list in preview mode.
        /// </summary>
        public ObservableCollection<WikiElement> PreviewViews
        {
            get => previewView;
            set
            {
                previewView = value;
                OrderPreviewViews();
            }
        }

        /// <summary>
        /// Orders the PreviewViews by their weight (highest first). Also sets the ItemSource for the EntriesListView.
        /// </summary>
        public void OrderPreviewViews()
        {
            if (RSPrefs.Preview.Get())
                Device.BeginInvokeOnMainThread(() =>
                {
                    // The sort writes the backing field rather than the property, because the
                    // property setter calls this method again. Negating the weight sorts from
                    // highest to lowest: weights 5, 2, 9 become 9, 5, 2.
                    previewView = new ObservableCollection<WikiElement>(PreviewViews.OrderBy(f => f.getWeight() * (-1)).ToList());

                    EntriesListView.ItemsSource = PreviewViews;
                });
        }

        bool isInit = false;

        /// <summary>
        /// Constructor for a CategoriesPage
        /// </summary>
        /// <param name="cat">Category of the corresponding CategoriesPage</param>
        public CategoriesPage(Category cat)
        {
            InitializeComponent();
            this.cat = cat;
            // Binds the list to the collection now. Entities appear as the queued adds from
            // InitCategory run.
            EntriesListView.ItemsSource = PreviewViews;

            CategoriesSearchBar.TextChanged += CategoriesSearchBar_TextChanged;

            InitCategory();
            GameFAB.IsVisible = RSPrefs.Preview;

            GameFAB.Released += () =>
            {
                // Starts the first level in Level.AllLevels whose first question's right answer
                // belongs to this category. Each level is expected to have at least one question.
                // If no level matches, nothing happens.
                if (RSPrefs.Exclusive || RSPrefs.Preview)
                {
                    bool found = false;

                    //No true-false level found, set where it fits ------------
                    if (found == false)
                    {
                        foreach (var lvl in Level.AllLevels)
                        {
                            if (lvl.Questions[0].RightAnswerEntity.Cat == cat)
                            {
                                GamePage gp = new GamePage(lvl);
                                gp.Start();
                                Application.Current.MainPage.Navigation.PushAsync(gp);
                                found = true;
                                break;
                            }
                        }
                    }
                }
                else
                {

                    // Outside exclusive or preview mode, the button only shows a notice.
                    ShowAd(() => { }, () => { }, Translator.Dic.OnlyAvailableInExclusiveMode, Translator.Dic.OK);
                }

            };
        }

        /// <summary>
        /// Needed for keeping the SearchBar clear when the user comes back. Also sets the PreviewText.
        /// </summary>
        protected override async void OnAppearing()
        {
            // Clearing a non-empty query raises TextChanged, and the handler then restores the
            // full list and count.
            CategoriesSearchBar.Text = "";
            ShowPreviewText(cat.Name + "!");
        }

        private void CategoriesSearchBar_TextChanged(object sender, TextChangedEventArgs e)
        {

            string newText = e.NewTextValue;
            Log.Trace("newText: " + newText);

            // A blank or whitespace query resets the layout and shows every entry again.
            if (string.IsNullOrWhiteSpace(newText))
            {
                EntriesListView.Margin = new Thickness(0, 0, 0, 0);
                EntriesListView.ItemsSource = PreviewViews;
                SearchBarCount.Text = PreviewViews.Count().ToString();
            }
            else
            {

                newText = newText.ToLower();

                List<WikiElement> newViewKitten = new List<WikiElement>();
                newViewKitten.Clear();

                // Matching ignores case. Label matches are collected first, so they are listed
                // before entries that match only in the full text.
                foreach (var view in PreviewViews)
                {
                    if (view.GetLabel(false).ToLower().Contains(newText))
                    {
                        newViewKitten.Add(view);
                    }
                }

                // Entries already added by a label match are skipped, so no entry is listed twice.
                foreach (var view in PreviewViews)
                {
                    if (!newViewKitten.Contains(view) && (view.GetFulltext().ToLower().Contains(newText) || view.GetFulltext().ToLower().Contains(newText)))
                    {
                        newViewKitten.Add(view);
                    }
                }

                // Fewer than three results are pushed down by a top margin. For a list 300 wide
                // and 800 high, the margin is 400 - 100 = 300. With exactly one result, half an
                // item height is added, giving 350. Zero results also get the 300 margin.
                if (newViewKitten.Count < 3)
                {
                    double itemHeight = EntriesListView.Width / 3;
                    double itemHeight2 = (EntriesListView.Height / 2) - (itemHeight * 1.0);

                    if (newViewKitten.Count == 1)
                        itemHeight2 += itemHeight / 2;

                    EntriesListView.Margin = new Thickness(0, itemHeight2, 0, 0);

                }
                else
                    EntriesListView.Margin = new Thickness(0, 0, 0, 0);

                EntriesListView.ItemsSource = newViewKitten;
                SearchBarCount.Text = newViewKitten.Count().ToString();
            }
        }

        /// <summary>
        /// Opens the detail page of the clicked entry.
        /// </summary>
        /// <param name="Sender">Button that was clicked.</param>
        /// <param name="args">Event that gives more parameters.</param>
        public void Click(Object Sender, EventArgs args)
        {
            Button btn = (Button)Sender;
            string txt = btn.Text;

            RSPages.RSDetailPage nextPage = new RSPages.RSDetailPage();
            // The button text is used as the entity Id. If no entity matches, List.Find yields
            // null, and that null becomes the detail entity.
            var nextEntity = cat.Entities.Find(entity => entity.Id == txt);

            nextPage.DetailEntity = nextEntity;
            Navigation.PushAsync(nextPage);
        }

        /// <summary>
        /// Press animation for linked buttons.
        /// </summary>
        /// <param name="Sender">Button that was pressed.</param>
        /// <param name="args">Event that gives more parameters.</param>
		public async void Press(Object Sender, EventArgs args)
        {
            Button btn = (Button)Sender;

            // Animates the button's parent view rather than the button itself.
            Animations.ClickAnimation(btn.ParentView);
        }

        private async void InitCategory()
        {
            base.Title = cat.Name;
            // The navigation bar is hidden only in preview mode.
            if (RSPrefs.Preview.Get())
                NavigationPage.SetHasNavigationBar(this, false);
            // The count is set from the category directly, because the adds below are only queued
            // and have not run yet.
            SearchBarCount.Text = cat.Entities.Count().ToString();

            foreach (var entity in cat.Entities)
            {
                InitEv(entity);
            }

            // Queued after every per-entity add, so the sort sees the filled collection.
            OrderPreviewViews();
        }

        /// <summary>
        /// Queues the add on the main thread. Errors inside the add are swallowed, and only
        /// failures to dispatch are logged. The method returns true in every case.
        /// </summary>
        private bool InitEv(Entity entity)
        {
            try
            {
                Device.BeginInvokeOnMainThread(() =>
                {
                    try
                    {
                        PreviewViews.Add(entity);
                    }
                    catch (Exception ex) { }
                });
            }
            catch (Exception e)
            {
                Log.Trace("e: " + e.Message);
            }
            return true;
        }
    }
}
