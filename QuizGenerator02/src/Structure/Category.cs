/*
 * Builds a quiz topic from one JSON text and keeps every loaded topic in a shared static
 * collection. initCategory parses the text in the chosen language, loads its values and properties
 * before its elements, picks two featured entities by weight, and passes the entities through the
 * filtering Entities setter. Position follows TargetPosition through a timed easing loop, and each
 * step raises change events for binding. getJSONObject writes the name, its translations and the
 * entities' elements, properties and values back to JSON.
 */
using QuizGenerator02.Tools;
using LannoTia;
using LannoTia.Pages;
using LannoTia.Tools;
using Newtonsoft.Json.Linq;
using QuizData;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace QuizGenerator02.Structure
{
    public class Category : INotifyPropertyChanged
    {
        #region private fields' 

        /// <summary>
        /// Read and incremented on every initCategory call, including calls that return early, so
        /// each call hands out the next CategoryNr.
        /// </summary>
        private static int categoryCount = 0;
        /// <summary>
        /// Loaded on first use of ImageThemeSource and kept for all instances.
        /// </summary>
        private static System.Reflection.Assembly assembly = null;
        private static ObservableCollection<Category> allCategories = new ObservableCollection<Category>();
        private string name;
        public DateTime? createTime;

        #region Position

        private double postion;
        private double targetPosition;
        private double positionFast;
        #endregion
        private bool isRunning;
        private string jsonTxt;
        private bool isInit;

        #endregion

        private Dictionary<string, Propertie> AllProperties = new Dictionary<string, Propertie>();
        private Dictionary<string, Value> AllValues = new Dictionary<string, Value>();

        private List<Entity> entities = new List<Entity>();
        public bool IsHuman { get; private set; } = false;

        public Dictionary<string, string> Names = new Dictionary<string, string>();

        #region Lables

        public String Name => name;

        /// <summary>
        /// Entity count followed by a translated word, for example "12 " plus the word.
        /// </summary>
        public String Description => (Entities.Count.ToString() + " " + TranslatorLibrary.Translator.Dic.Elements);

        /// <summary>
        /// Reads FirstE, so it needs at least one entity to have loaded.
        /// </summary>
        public ImageSource ImageSource => FirstE.ImageSource;
        #endregion


        public int CategoryNr { get; set; }

        #region position StoryBoard Binding

        /// <summary>
        /// Setting a target starts the easing loop, which moves Position toward this value.
        /// </summary>
        public double TargetPosition
        {
            set
            {
                targetPosition = value;
                OnPropertyChanged("TargetPosition");
                StartTimer();
            }
            get => targetPosition;
        }

        /// <summary>
        /// PositionFast is always kept at 1.25 times Position, so a Position of 40 gives 50.
        /// </summary>
        public double Position
        {
            set
            {
                postion = value;
                PositionFast = postion * 1.25;
                OnPropertyChanged("Position");

            }
            get => postion;
        }

        public double PositionFast
        {
            set
            {
                positionFast = value;
                OnPropertyChanged("PositionFast");

            }
            get => positionFast;
        }


        /// <summary>
        /// Every 30 ms Position moves by the remaining gap divided by 1.75, about 57 percent of it.
        /// From 0 to 100 it goes 57.1, then 75.5, and so on, and the gap drops below 0.1 after nine
        /// steps, roughly 270 ms. The isRunning flag keeps a second loop from starting, and the
        /// running loop reads TargetPosition again on each pass, so a new target set during the run
        /// is followed.
        /// </summary>
        private async void StartTimer()
        {
            if (!isRunning)
            {
                isRunning = true;
                while (Math.Abs(Position - TargetPosition) > 0.1)
                {
                    await Task.Delay(30);
                    if (Position < TargetPosition)
                    {
                        Position += (TargetPosition - Position) / 1.75;
                    }
                    else
                    {
                        Position -= (Position - TargetPosition) / 1.75;
                    }

                }
                // Snaps to the exact target once it is within 0.1.
                Position = TargetPosition;
                isRunning = false;
            }
        }


        #endregion

        public ImageSource ImageThemeSource
        {
            get
            {
                if (assembly == null)
                    assembly = new QuizData.QuizData().GetType().GetTypeInfo().Assembly;

                // The resource name is built from CategoryNr, so topic 3 loads
                // "QuizData.theme_3.png".
                return ImageSource.FromResource("QuizData.theme_" + CategoryNr + ".png", assembly);
            }
        }

        /// <summary>
        /// The setter appends to the held list rather than replacing it, and a null value adds
        /// nothing. Afterwards every held entity, old and new, gets this topic as its Cat.
        /// </summary>
        public List<Entity> Entities
        {
            set
            {
                foreach (Entity e in value ?? new List<Entity>())
                {
                    try
                    {
                        // Keeps only entities whose Image is a known resource name, unless the app
                        // runs on UWP, where all are kept.
                        if (Initialize.resourceNames.Contains(e.Image) || Device.RuntimePlatform == "UWP")
                        {
                            entities.Add(e);
                        }
                    }
                    catch (Exception)
                    {
                        // If the check throws, the entity is kept.
                        entities.Add(e);
                    }

                }

                foreach (Entity entity in entities)
                {
                    entity.Cat = this;
                }
            }
            get => entities;
        }

        public Entity FirstE { set; get; }

        public Entity SecondE { set; get; }

        public static ObservableCollection<Category> AllCategories => allCategories;

        /// <summary>
        /// AllCategories returns the new empty collection from then on. Code that still holds the
        /// old collection keeps it.
        /// </summary>
        public static void Reset()
        {
            allCategories = new ObservableCollection<Category>();
        }

        #region initCategory


        public Category(String jsonTxt)
        {
            this.jsonTxt = jsonTxt;
        }

        /// <summary>
        /// Sets the topic up from its JSON. A call without forceLang returns early once the topic
        /// has loaded, unless the Preview preference is on.
        /// </summary>
        public async Task<bool> initCategory(string forceLang = null, RSPage page = null, DateTime? createtime = null)
        {
            // Decided by a substring search of the raw text before parsing, so a match anywhere in
            // the JSON sets IsHuman.
            if (jsonTxt.Contains("\"Q5\"") || jsonTxt.Contains("\"Q56682555\""))
            {
                IsHuman = true;
            }
            bool showS = RSPrefs.ShowSmiley.Get() && IsHuman;
            CategoryNr = categoryCount++;
            createTime = createtime;
            Timer t = new Timer(true);
            t.Start();
            if (forceLang == null && isInit && !RSPrefs.Preview.Get())
            {
                return true;
            }
            // The raw text is kept, so a later forced-language or preview load can read it again.
            JObject jCategory = JObject.Parse(jsonTxt);

            string lang = forceLang == null ? RSPrefs.CurrentLanguage.Get() : forceLang;
            // For language "de" the key "name_de" is used, falling back to "name".
            if (jCategory.ContainsKey("name_" + lang))
            {
                name = (string)jCategory.GetValue("name_" + lang);
            }
            else
            {
                name = (string)jCategory.GetValue("name");
            }

            // All values, then all properties, are processed before any element is read.
            JArray values = (JArray)jCategory.GetValue("values");
            foreach (JToken value in values)
            {
                await Value.getValue((JObject)value);
            }
            JArray properties = (JArray)jCategory.GetValue("properties");
            foreach (JToken property in properties)
            {
                await Propertie.getPropertie((JObject)property);
            }


            JArray elements = (JArray)jCategory.GetValue("elements");
            List<Entity> entities = new List<Entity>();
            foreach (JObject element in elements)
            {
                try
                {
                    Entity enti = await Entity.getEntity(element);
                    enti.ShowSmiley = showS || enti.BlurImage;
                    entities.Add(enti);
                    // The first two entities fill the featured slots. After that, an entity takes
                    // FirstE only if its weight beats FirstE's weight plus a random 1 to 9, and
                    // the old FirstE moves to SecondE. With FirstE at 100 and a roll of 4, a
                    // weight of 105 wins and 104 does not. These slots are not cleared between
                    // calls.
                    if (FirstE == null)
                    {
                        FirstE = enti;
                    }
                    else if (SecondE == null)
                    {
                        SecondE = enti;
                    }
                    else
                    {
                        long max = FirstE.getWeight() + new Random().Next(1, 10);
                        if (enti.getWeight() > max)
                        {
                            SecondE = FirstE;
                            FirstE = enti;
                        }

                    }

                }
                catch (Exception x)
                {
                    // A failing element is logged and skipped, and the rest still load.
                    Log.Trace(x.Message);
                }
            }
            // Sorting by label happens only for loads in the default language. Forced-language
            // loads keep the JSON order.
            if (String.IsNullOrEmpty(forceLang))
            {
                entities.Sort((e1, e2) =>
                {
                    return e1.GetLabel().CompareTo(e2.GetLabel());
                });
            }
            // The setter appends and filters, so the entities of an earlier load are let go first.
            this.entities.Clear();
            Entities = entities;
            isInit = true;
            try
            {
                // The shared collection is changed on the UI thread. If dispatching throws, the
                // topic is added directly on the current thread. A topic loaded again is not added
                // twice.
                Device.BeginInvokeOnMainThread(() =>
                {
                    if (!allCategories.Contains(this))
                        allCategories.Add(this);
                });
            }
            catch (Exception)
            {
                if (!allCategories.Contains(this))
                    allCategories.Add(this);
            }
            t.Print("Init Category time: " + Name, true, true);
            
            return true;
        }

        #endregion

        /// <summary>
        /// Builds a topic from entities already in hand, with no JSON. isInit stays false and
        /// CategoryNr stays 0 unless it is set.
        /// </summary>
        public Category(String name, List<Entity> entities)
        {
            this.name = name;
            Entities = entities;
        }

        #region public functions

        public static Category getCategoryByToken(JToken categoryToken)
        {
            Category cat = new Category("test", null);

            return cat;
        }

        /// <summary>
        /// Each entry of names becomes a "name_" key. Properties and values are gathered from all
        /// entities, and each is added only when the array's Contains check does not find it.
        /// </summary>
        public JObject getJSONObject(Dictionary<string, string> names)
        {
            JObject jo = new JObject();
            jo.Add("name", name);
            foreach (KeyValuePair<string,string> n in names)
            {
                jo.Add("name_" + n.Key, n.Value);
            }
            
            JArray valueArr = new JArray();
            JArray propertyArr = new JArray();
            JArray entityArr = new JArray();
            foreach (Entity e in Entities)
            {
                entityArr.Add(e.getJSONObject(false));
                foreach (KeyValuePair<string, JToken> prop in e.getAllJSONProperties())
                {
                    if (!propertyArr.Contains(prop.Value))
                        propertyArr.Add(prop.Value);
                }
                foreach (KeyValuePair<string, JToken> value in e.getAllJSONValues())
                {
                    if (!valueArr.Contains(value.Value))
                        valueArr.Add(value.Value);
                }
            }
            jo.Add("elements", entityArr);
            jo.Add("properties", propertyArr);
            jo.Add("values", valueArr);
            return jo;
        }

        #endregion
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged(string propertyName)
        {
            // Reads the handler into a local first, so an unsubscribe between the null check and
            // the call cannot cause a null invocation.
            PropertyChangedEventHandler handler = PropertyChanged;
            handler?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public override String ToString()
        {
            // Shows "-" when no creation time was passed to initCategory.
            return "Category: " + Name + " " + (createTime == null ? "-" : createTime.Value.ToLongTimeString());
        }
    }
}
