/*
 * Turns lists of Wikipedia links or IDs into quiz category JSON files. StartFreeTextSearch
 * resolves each line to a Wikidata ID and loads it as an Entity on a background task through
 * AddResourceElementById. Enabled entities go into ResultsEntities, which drawResultEntity and
 * refreshResultEntity initialize and count against the minimum weight. GenerateCategory then trims
 * the results, saves their images, translates the name into every Language, writes the file and
 * calls Reset. The entity lists and counters are shared by all these steps, and `now` must be set
 * before AddLog writes, since it names the log file.
 */
using QuizData;
using QuizGenerator02.Structure;
using QuizGenerator02.Tools;
using BelveVex.Tools;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace QuizGenerator02
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CreateCategoryPage : ContentPage
    {
        /// <summary>
        /// Static, so output numbering continues across page instances; each written file
        /// increments it first, so the third file is numbered "003".
        /// </summary>
        private static int globalCount = 0;

        /// <summary>
        /// Only affects counting in refreshResultEntity, while onlyWithImage below decides whether
        /// entities without an image are dropped while loading.
        /// </summary>
        private static bool ONLY_WITH_IMAGE = true;

        private string outPath;
        private bool isEnglish;
        /// <summary>
        /// Number of InitEntity calls in progress; drawResultEntity awaits each call once more than
        /// one is running.
        /// </summary>
        private int runningCount = 0;
        private int isStrongEnoughCount = 0;
        private int noImageCount = 0;
        private int notFoundCount = 0;
        /// <summary>
        /// Sum of split line counts over all searches since the last Reset, empty split elements
        /// included.
        /// </summary>
        private int all = 0;

        private static bool onlyWithImage = true;

        /// <summary>
        /// Minute-resolution timestamp naming the log file, so two runs started in the same minute
        /// append to the same log.
        /// </summary>
        private string now;
        public void AddLog(string line, bool newLine = true) {

            File.AppendAllText(PlatformTools.GetPath(now + ".txt"), line + (newLine ? Environment.NewLine : ""));

        }

        /// <summary>
        /// Every loaded entity; ResultsEntities holds the enabled ones, newest first, and both are
        /// replaced at each search and on Reset.
        /// </summary>
        private List<Entity> ResourceEntity = new List<Entity>();
        private List<Entity> ResultsEntities = new List<Entity>();

        private string blacklistQuizPath = PlatformTools.GetPath("BlacklistQuiz.txt");

        public CreateCategoryPage()
        {
            InitializeComponent();
            FreeTextButton.Clicked += (e, v) =>
            {
                StartFreeTextSearch(FreeTextEditor.Text, false, false);
            };
            ExampleFreeTextButton.Clicked += (e, v) =>
            {
                CategoryNameEditor.Text = "Cats";
                FreeTextEditor.Text =
                "Chartreux\thttps://de.wikipedia.org/wiki/Chartreux\n" +
                "Chausie\thttps://de.wikipedia.org/wiki/Chausie\n" +
                "Cornish Rex\thttps://de.wikipedia.org/wiki/Cornish_Rex\n" +
                "Devon Rex\thttps://de.wikipedia.org/wiki/Devon_Rex\n" +
                "Don Sphynx\thttps://de.wikipedia.org/wiki/Don_Sphynx\n" +
                "Europäisch Kurzhaar\thttps://de.wikipedia.org/wiki/Europ%C3%A4isch_Kurzhaar";
            };
            // Any edit recounts the results against the new minimum weight.
            MinWeightEditor.TextChanged += (s, e) =>
            {
                refreshResultEntity();
            };
            GenerateQuizButton.Clicked += async (e, v) =>
            {
                now = DateTime.Now.ToString("yyyy.d.M_hh.mm");
                await GenerateCategory(CategoryNameEditor.Text);

                await DisplayAlert("Fertig", outPath, "OK");
            };
            ResetFreeTextButton.Clicked += (e, v) =>
            {
                Reset();
            };
            OnlyWithImageSwitch.Toggled += (e, v) =>
            {
                onlyWithImage = v.Value;
            };
            // Batch mode: blocks are separated by "\r\r", and each block's first line is a head
            // "name#maxSize#withWikipediaImage#blurImage" followed by lines of links.
            GenerateAllCategories.Clicked += async (e, v) => {
                // Seeds the blacklist file with one entry only when it does not exist yet; an
                // existing file is left unchanged.
                if (!File.Exists(blacklistQuizPath))
                {
                    using (StreamWriter sw = new StreamWriter(blacklistQuizPath, true))
                    {
                        sw.WriteLine("Q29099"); // Rat
                    }
                }
                now = DateTime.Now.ToString("yyyy.d.M_hh.mm");
                foreach (var category in FreeTextEditor.Text.Split(new string[] { "\r\r" }, StringSplitOptions.None))
                {
                    // A block without a "\r", such as the empty one after a trailing blank line,
                    // holds no links and is skipped.
                    int ind = category.IndexOf("\r");
                    if (ind < 0) continue;

                    string head = category.Substring(0, ind);
                    // The url part keeps its leading "\r", so "\rA\rB" splits into "", "A" and
                    // "B"; the empty element is skipped, `all` still grows by 3, and the
                    // single-line case never applies here.
                    string url = category.Substring(ind);

                    string[] heads = head.Split('#');
                    bool withWikipediaImage = false;
                    bool blurImage = false;

                    // Missing parts default to false, and only a case-insensitive "true" turns a
                    // flag on; "Cats#20#true" gives an image but no blur.
                    if (heads.Length > 2)
                    {
                        withWikipediaImage = heads[2].ToLower() == "true";
                    }
                    if (heads.Length > 3)
                    {
                        blurImage = heads[3].ToLower() == "true";
                    }

                    AddLog(head, true);

                    await StartFreeTextSearch(url, withWikipediaImage, blurImage);
                    AddLog("", true);

                    // The full head is passed on, since GenerateCategory reads the maximum size
                    // from its second part.
                    await GenerateCategory(head);
                }
                await DisplayAlert("Fertig", outPath, "OK");
            };

            OutputPathEditor.Text = PlatformTools.GetPath("");
        }
        /// <summary>
        /// Deletes all files, then empties each subdirectory before deleting it, as
        /// DirectoryInfo.Delete() without recursion fails on a non-empty folder; the top folder
        /// itself is kept.
        /// </summary>
        private void clearFolder(string FolderName)
        {
            DirectoryInfo dir = new DirectoryInfo(FolderName);

            foreach (FileInfo fi in dir.GetFiles())
            {
                fi.Delete();
            }

            foreach (DirectoryInfo di in dir.GetDirectories())
            {
                clearFolder(di.FullName);
                di.Delete();
            }
        }
        private async Task GenerateCategory(string name)
        {
            if (string.IsNullOrEmpty(name))
            {
                await DisplayAlert("Error", "CategoryName eintragen!", "OK");
                return;
            }
            // The part after the first '#' must parse as an int, or int.Parse throws; zero or less
            // means no limit. With "Cats#5" and 8 results, the 5 heaviest are kept.
            if (name.Contains("#")) {
                var splits = name.Split('#');
                name = splits[0];
                int maxSize = int.Parse(splits[1]);
                if (maxSize <= 0) {
                    maxSize = int.MaxValue;
                }
                if (ResultsEntities.Count > maxSize) {

                   ResultsEntities = ResultsEntities.OrderBy(e => e.getWeight() * -1L).ToList().GetRange(0, maxSize);
                }
            }
            // Runs after trimming, so "Cats#3" always writes nothing. Returning here also skips
            // Reset, so the loaded entities remain.
            if (ResultsEntities.Count < 4) return;

            foreach (var e in ResultsEntities)
            {
                e.SaveImage();
            }

            Category category = new Category(name, ResultsEntities);
            var names = new Dictionary<string, string>();
            string engName = name;
            // Translates one language at a time from German, or English when the language switch
            // is on; the English result becomes part of the file name.
            foreach (var lang in Language.All)
            {
                string nameTrans = await RennoTra.Translator.Translate(name, isEnglish ? "en" : "de", lang.ShortString, null, "YOUR_TRANSLATE_API_KEY");
                names.Add(lang.ShortString, nameTrans);
                Log(lang.LongString + ": " + nameTrans);
                if (lang.ShortString==Language.L_EN.ShortString)
                {
                    engName = nameTrans;
                }
            }
            // A single pass halves runs of spaces, so four spaces become two.
            string text = category.getJSONObject(names).ToString().Replace("  ", " ");
            globalCount++;
            // With globalCount 7 and engName "Domestic cats/Breeds", this gives
            // "cat_007_Domestic_cats_Breeds.json".
            string path = PlatformTools.GetPath($"cat_{globalCount.ToString("D3")}_{engName.Replace(" ", "_").Replace("/", "_").Replace("\\", "_")}.json");
            File.WriteAllText(path, text);

            // Clears the free-text editor, but the batch loop already holds its split array, so
            // later categories still run.
            Reset();
            Log("filename: " + path);
        }
        private void Log(string log)
        {
            // Marshalled to the main thread because background loading tasks also log; newest
            // lines appear on top.
            Device.BeginInvokeOnMainThread(() =>
            {
                LogEditor.Text = log + "\n" + LogEditor.Text;
            });
        }

        private async Task StartFreeTextSearch(string text, bool withWikipediaImage = false, bool blurImage = false)
        {
            // Strips one trailing "\r" so the last split element is not empty.
            if (text.EndsWith("\r"))
            {
                text = text.Substring(0, text.Length - 1);                
            }
            ResourceEntity = new List<Entity>();
            ResultsEntities = new List<Entity>();
            string[] splits = text.Split('\r');
            FreeTextEditor.Focus();
            all += splits.Length;
            Log("StartTextSearch: " + splits.Count());
            int i = 0;
            foreach (var split in splits)
            {
                if (string.IsNullOrEmpty(split)) continue;
                // The ID is the text after the last '/'; edit links and section anchors are
                // skipped entirely.
                string id = split.Split('/').Last();


                if (id.Contains("action=edit") || id.Contains("#")) continue;
                string before = id;
                // A single line is always resolved through Wikipedia, even when it contains no
                // "wikipedia.org". A line without an address is a title in the app language.
                if (split.ToLower().Contains("wikipedia.org") || splits.Length == 1)
                {
                    var lang = split.Contains("https://") ? split.Substring("https://".Length + split.IndexOf("https://"), 2) : LannoTia.Tools.Config.MainLanguage.ShortString;
                    // Underscores become spaces, so "Cornish_Rex" is searched as "Cornish Rex";
                    // other lines of a multi-line text keep their last segment as the ID.
                    id = await WikiDataTools.IdByName(id.Replace("_", " "), lang);
                }
                if (id != null && id != "-1")
                {
                    // A null result means the entity was dropped for lacking an image; then
                    // nothing is logged and i stays unchanged.
                    var e = await AddResourceElementById(ResourceEntity, id, withWikipediaImage, blurImage);
                    if (e != null)
                    {
                        AddLog(id +  " " + e.Label +" (" + e.Description + ")" + split, true);
                        Log(i++ + ": " + before + " -> " + id + " " + e.Label + "(" + e.Description + ")");
                    }

                }
                else
                {
                    notFoundCount++;
                    Log(i++ + ": " + before + " -> ERROR did not found");
                }
                RefreshCount();
            }
            RefreshCount();
            Log("Alle Elemente geladen!");
        }
        /// <summary>
        /// Runs on the thread pool. The entity is added only when initData returned true and an
        /// equal entity is not yet listed; otherwise any equal entry is removed.
        /// </summary>
        private async Task<Entity> AddResourceElementById(List<Entity> EntityList, string id, bool withWikipediaImage = false, bool blurImage = false)
        {
            return await Task.Run(async () => {
                var entity = Entity.getEntity(id);
                bool bad = await entity.initData();
                entity.withWikipediaImage = withWikipediaImage;
                entity.BlurImage = blurImage;
                entity.BlurImage = blurImage;
                bad = bad && !EntityList.Contains(entity);

                // Checked before adding or removing, so an entity without an image leaves the list
                // untouched and only raises noImageCount.
                if (onlyWithImage && string.IsNullOrEmpty(entity.ImageURL))
                {
                    Log("No Image " + entity.Label);
                    noImageCount++;
                    return null;
                }

                if (bad)
                {
                    EntityList.Add(entity);
                }
                else
                {
                    EntityList.Remove(entity);
                }
                // Scans the ResourceEntity field, which is the same list as EntityList for the
                // only caller, and puts newly enabled entities at the front.
                foreach (var item in ResourceEntity)
                {
                    if (!ResultsEntities.Contains(item))
                    {
                        if (item.IsEnabaled)
                        {
                            ResultsEntities.Insert(0, item);
                        }
                    }
                }
                drawResultEntity();
                return entity;
            });
        }
        /// <summary>
        /// Initializes the results again. A call is awaited when more than one is running or for
        /// the second-to-last item; with 5 results, counter reaches 4 at the fourth. Others run
        /// without being awaited, and errors from awaited ones are swallowed.
        /// </summary>
        private async void drawResultEntity()
        {

            int counter = 0;
            // A copy, as lookups on other threads insert while this loop awaits.
            foreach (var item in ResultsEntities.ToList())
            {
                try
                {
                    if (runningCount > 1 || ResultsEntities.Count - 1 == ++counter)
                    {
                        await InitEntity(item);
                    }
                    else
                    {
                        InitEntity(item);
                    }
                }
                catch (Exception)
                {
                }
            }
            refreshResultEntity();
        }
        private async Task<bool> InitEntity(Entity entity)
        {
            runningCount++;
            await entity.initData();
            refreshResultEntity();
            runningCount--;
            return true;
        }
        /// <summary>
        /// An empty or unparsable minimum weight counts as 0. Only initialized entities meeting the
        /// weight, and also having an image while ONLY_WITH_IMAGE holds, count as strong enough.
        /// </summary>
        private void refreshResultEntity()
        {
            int weight = 0;
            string minw = MinWeightEditor.Text;
            if (string.IsNullOrEmpty(minw)) minw = "0";
            try
            {
                weight = int.Parse(minw);
            }
            catch (Exception)
            {

            }
            isStrongEnoughCount = 0;
            foreach (var item in ResultsEntities)
            {
                if (item.init)
                {
                    bool isImage = !string.IsNullOrEmpty(item.ImageURL);
                    if (item.getWeight() >= weight && (!ONLY_WITH_IMAGE || isImage))
                    {
                        isStrongEnoughCount++;
                    }
                }
                // The label updates after each item, so an empty result list never updates it
                // here.
                RefreshCount(isStrongEnoughCount);
            }
        }
        /// <summary>
        /// -1 keeps the current strong-enough count; the label is built on the main thread from the
        /// live counters.
        /// </summary>
        private void RefreshCount(int newStrongEnough = -1)
        {
            isStrongEnoughCount = newStrongEnough == -1 ? isStrongEnoughCount : newStrongEnough;
            Device.BeginInvokeOnMainThread(() =>
            {
                QuizElementCountLabel.Text = "alle: " + all + "; geladen:" + ResultsEntities.Count + "; starkGenug:" + isStrongEnoughCount + "; noimage: " + noImageCount + "; notfound:" + notFoundCount;
            });
        }
        private void LanguageSwitch_Toggled(object sender, ToggledEventArgs e)
        {
            isEnglish = e.Value;
        }
        /// <summary>
        /// After confirmation, empties the whole output folder, including earlier category files
        /// and logs.
        /// </summary>
        private async void FolderDelete_Clicked(object sender, EventArgs e)
        {
            if (await DisplayAlert("Delete?", "Delete old stuff", "Yes", "No"))
            {
                string path = PlatformTools.GetPath("");
                clearFolder(path);
            }
        }
        /// <summary>
        /// Sets the editors directly, so it must run on the main thread. It does not reset
        /// noImageCount, notFoundCount or globalCount, so these keep growing over the page's
        /// lifetime.
        /// </summary>
        private void Reset()
        {
            CategoryNameEditor.Text = "";
            FreeTextEditor.Text = "";
            ResourceEntity = new List<Entity>();
            ResultsEntities = new List<Entity>();
            ResultsEditor.Text = "";
            LogEditor.Text = "";
            QuizElementCountLabel.Text = "";
            runningCount = 0;
            isStrongEnoughCount = 0;
            all = 0;
        }


    }
}
