/*
 * Steps through a series of preview screens, one per appearance of the page, driven by the static
 * counter pCount, which is shared across instances. The first appearance shows the text preview.
 * The second lists every category under a count banner. The third fills a 4 by 8 grid with entity
 * pictures and shows the level and question totals. The fourth shows a different set of 32
 * pictures turned a quarter turn and resets the counter, so the cycle starts over. All UI work
 * runs in a callback queued to the main thread.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LannoTia.Pages;
using LannoTia.Tools;
using QuizGenerator02.Views;
using QuizData;
using QuizGenerator02.Structure;
using QuizGenerator02.QuizStructure;
using QuizGenerator02.SolmeLia;
using Xamarin.Essentials;
using TranslatorLibrary;

using Xamarin.Forms;


namespace QuizGenerator02.Pages
{
    public partial class PreviewPage : RSPage
    {
        /// <summary>
        /// Static, so the stage keeps advancing even when a new page instance is created; it runs 1
        /// to 4 and drops back to 0 at the fourth stage.
        /// </summary>
        static int pCount = 0;
        public PreviewPage() : base()
        {

            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            base.OnAppearing();

            Device.BeginInvokeOnMainThread(() =>
            {
                List<Category> categories = Category.AllCategories.OrderBy(o => o.Name).ToList();


                // Incremented inside the queued callback, so the stage is chosen when the callback
                // runs rather than when OnAppearing is called.
                pCount++;

                if (pCount > 2)
                {
                    this.BackgroundColor = Config.MainColor;
                    // pCount is 3 or more here; 3 is the plain image stage and any higher value
                    // takes the rotated branch.
                    bool imageStage = pCount == 3;
                    this.CatPreview.IsVisible = false;
                    this.ImagePreview.IsVisible = true;
                    this.TextPreview.IsVisible = false;

                    List<Entity> allEntities = new List<Entity>();
                    foreach (Category cat in categories)
                    {
                        allEntities.AddRange(cat.Entities);
                    }
                    // Sorted ascending by getWeight, so the lightest entities fill the first
                    // cells.
                    List<Entity> entities = allEntities.OrderBy(e => e.getWeight()).ToList();

                    if(imageStage)
                    {
                        int questionCount = 0;
                        foreach (Level level in Level.AllLevels)
                        {
                            questionCount += level.Questions.Count;
                        }
                        // Sums questions over all levels; for example, three levels holding 10, 12
                        // and 8 questions produce the counts 3 and 30.
                        ShowPreviewText(Level.AllLevels.Count + " " + Translator.Dic.Levels + "! " + questionCount + " " + Translator.Dic.Questions + "!");
                    }
                    else
                    {

                        // Resetting here gives the next appearance pCount 1, which shows the text
                        // preview again.
                        pCount = 0;
                        this.PreviewBG.IsVisible = this.PreviewBG2.IsVisible = this.VideoContentView.IsVisible = false;
                    }

                    // Humans are dropped, but if fewer than the 32 grid cells remain, the check
                    // below restores the full weighted list with humans included.
                    entities.RemoveAll(e => e.IsHuman);

                    int x = 4;
                    int y = 8;
                    int l = x * y;
                    if (entities.Count < l)
                    {
                        entities = allEntities.OrderBy(e => e.getWeight()).ToList();
                    }

                    if (imageStage)
                    {
                        if (entities.Count > l)
                        {
                            entities.RemoveRange(l, entities.Count - l);
                        }
                    }
                    else
                    {


                        // Takes the entities that follow the first 32, wrapping with modulo; with
                        // 40 entities this picks indices 32 to 39 and then 0 to 23, and with fewer
                        // than 32 some entries repeat.
                        List<Entity> rotated = new List<Entity>();
                        for (int i = 0; i < l; i++)
                        {
                            rotated.Add(entities[(l + i) % entities.Count]);
                        }
                        entities = rotated;


                    }

                    Grid grid = new Grid()
                    {
                        VerticalOptions = LayoutOptions.FillAndExpand,
                        HorizontalOptions = LayoutOptions.FillAndExpand,
                        ColumnSpacing = 0,
                        RowSpacing = 0,
                        HeightRequest = App.Current.MainPage.Height - (imageStage ? 100 : -250),
                        Padding = 0,
                        Margin = 0
                    };

                    for (int i = 0; i < x; i++)
                    {
                        grid.ColumnDefinitions.Add(new ColumnDefinition { Width = new GridLength(1, GridUnitType.Star) });
                    }
                    for (int i = 0; i < y; i++)
                    {
                        grid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Auto) });
                    }

                    this.ImagePreview.Children.Add(grid);

                    int column = 0;
                    int row = 0;

                    foreach (Entity ent in entities)
                    {
                        RSQuizImageView iView = new RSQuizImageView()
                        {
                            Image = "QuizData.Data.img" + ent.Id + ".jpg",
                            VerticalOptions = LayoutOptions.FillAndExpand,
                            HorizontalOptions = LayoutOptions.FillAndExpand,
                            WidthRequest = App.Current.MainPage.Width / x,
                            HeightRequest = (App.Current.MainPage.Height - (imageStage ? 100 : 0)) / y,
                            Fill = true
                        };
                        if(!imageStage)
                        {
                            // Each tile turns 90 degrees counter-clockwise over 250 ms; the
                            // returned task is not awaited, so later tiles are added while earlier
                            // ones are still turning.
                            iView.RotateTo(-90, 250);
                        }
                        grid.Children.Add(iView, column, row);
                        // Tiles fill row by row, so the entity at index 8 lands in column 0 of row
                        // 2.
                        column++;
                        if (column == x)
                        {
                            column = 0;
                            row++;
                        }
                    }

                }
                else if (pCount == 1)
                {
                    this.CatPreview.IsVisible = false;
                    this.ImagePreview.IsVisible = false;
                    this.TextPreview.IsVisible = true;
                    this.PreviewBG.IsVisible = this.PreviewBG2.IsVisible = this.VideoContentView.IsVisible = false;
                }
                else if (pCount == 2)
                {
                    this.BackgroundColor = Color.FromHex("#f0f0f0");
                    this.ShowPreviewText(Category.AllCategories.Count + " " + Translator.Dic.Categories + "!");
                    foreach (Category cat in categories)
                    {
                        CategoryPreviewView catPV = new CategoryPreviewView(this, cat, true);
                        // Inserting at Count appends, which keeps the views in name order.
                        Categories.Children.Insert(Categories.Children.Count, catPV);
                        // These visibility switches sit inside the loop, so with no categories the
                        // earlier visibility is left unchanged.
                        this.CatPreview.IsVisible = true;
                        this.ImagePreview.IsVisible = false;
                        this.TextPreview.IsVisible = false;
                    }

                }

            });
        }
    }
}
