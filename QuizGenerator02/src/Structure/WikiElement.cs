/*
 * Represents one Wikidata entity for quiz generation. It holds per-language labels, descriptions,
 * Wikipedia links and aliases, its filtered claims as lists of values per property, and an image
 * reference. It is filled in one of two ways. initData() downloads the entity JSON by Id and, when
 * WithClaims is set, resolves claims through Propertie.GetPropertie and Value.GetValue while
 * dropping unhelpful ones. initData(JObject) reads back the compact object that getJSONObject
 * writes. Listeners follow progress through LoadTitelEvent, LoadPropertie and FinshedLoadingEvent,
 * and the text getters fall back from Config.MainLanguage to English.
 */
using Newtonsoft.Json.Linq;
using QuizData;
using QuizGenerator02.Tools;
using LannoTia.Tools;
using BelveVex.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Reflection;
using System.Web;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace QuizGenerator02.Structure
{
    public abstract class WikiElement
    {
        public bool init = false;
        public JObject inputJObject;

        /// <summary>
        /// Lowercase fragments matched against a property's lowercased English label while claims
        /// load; any match drops every statement of that property. Matching is by substring, so
        /// spaces matter: " id" needs a word before id, as in "viaf id" (which "viaf" also
        /// catches), and "iso " needs a word after iso.
        /// </summary>
        private readonly string[] withoutClaim = { "located in time zone", "viaf", "lcauth", "gnd", " id", "isni", "iso ", "wikimedia portal", "described by source", "ipa transcription", "discography", "different from" };
        private bool enabled = true;
        /// <summary>
        /// Every set, even to the same value, raises IsEnabledEvent after the field changes, so
        /// handlers read the new value.
        /// </summary>
        public bool IsEnabaled
        {
            get => enabled;
            set { enabled = value; IsEnabledEvent?.Invoke(); }
        }

        private static string[] rn;
        private static Assembly assembly;

        /// <summary>
        /// initData() can fill many languages, while initData(JObject) keeps only English and
        /// Config.MainLanguage; most getters below read only those two unless a language is passed
        /// in.
        /// </summary>
        private Dictionary<Language, string> LABELS = new Dictionary<Language, string>();
        private Dictionary<Language, string> DESCRIPTIONS = new Dictionary<Language, string>();
        private Dictionary<Language, string> WIKILINKS = new Dictionary<Language, string>();

        /// <summary>
        /// Maps each property to the values kept for it; a download adds a property only when at
        /// least one value passed the filters.
        /// </summary>
        public Dictionary<Propertie, List<Value>> CLAIMS = new Dictionary<Propertie, List<Value>>();
        private Dictionary<Language, List<string>> ALIASES = new Dictionary<Language, List<string>>();

        public bool Succ { get; set; }

        public string Id { get; set; }

        public bool WithClaims { get; set; }

        public string Json { get; set; }
        public string Type { get; set; }
        private long siteLinkCount = 0;

        public string Label => GetLabel(false);
        public string SpecialLabel => Config.ShortAppName + " - " + GetLabel(false);
        public string Description => GetDescription(false);

        public string Alias => GetAliases();

        /// <summary>
        /// claimsCount counts claim properties seen in downloaded JSON before any filtering; weight
        /// comes only from cached JSON, and zero there means getWeight derives it.
        /// </summary>
        private long claimsCount;
        private long imageCount;
        private long weight;

        public bool HasImage => true;

        private string imageId;
        private string imageUrlWikiPedia;
        /// <summary>
        /// Static, so one measured width is shared by all elements.
        /// </summary>
        private static long displayWidth;

        /// <summary>
        /// Embedded resource name built on the same img{Id}.jpg file name that SaveImage writes.
        /// </summary>
        public string Image => "QuizData.Data.img" + Id + ".jpg";
        public ImageSource ImageSource
        {
            get
            {
                // The resource assembly is found once through a QuizData instance and kept in a
                // static field for all elements.
                if (WikiElement.assembly == null)
                    WikiElement.assembly = new QuizData.QuizData().GetType().GetTypeInfo().Assembly;

                return ImageSource.FromResource(Image, WikiElement.assembly);
            }
        }
        public string ShortString => getShortLabel();

        public long DisplayWidth
        {
            get
            {
                // Device pixels divided by density give device-independent units; for example,
                // 1080 px at density 3 gives 360. A zero cache triggers the measurement, so a
                // display that reports zero is measured again on each read.
                displayWidth = displayWidth == 0 ? (long)(DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density) : displayWidth;
                return displayWidth;
            }
        }

        public bool BlurImage { get; set; }
        /// <summary>
        /// Lets the image getter search Wikipedia page images when no Commons file name is known.
        /// </summary>
        public bool withWikipediaImage;

        /// <summary>
        /// Resolves the image in this order: imageId; then, only with withWikipediaImage, the
        /// cached Wikipedia URL, English Wikipedia, German Wikipedia, and finally every linked
        /// language. A miss caches nothing, so each read of a missing image repeats the web
        /// requests.
        /// </summary>
        private string image
        {
            get
            {
                // Asks one language's Wikipedia API for the page image of the linked article at
                // 300 pixels. The title is the text after the last slash of the stored link, so a
                // link ending in Berlin asks for Berlin. WIKIPEDIA_URL can replace the base, with
                // {0} taking the language short string.
                string GetURL(Language wikiLang)
                {
                    if (!WIKILINKS.ContainsKey(wikiLang))
                        return null;

                    string wikiLink = WIKILINKS[wikiLang];
                    string wikiLinkEnd = wikiLink.Substring(wikiLink.LastIndexOf("/") + 1);
                    string url = string.Format(Environment.GetEnvironmentVariable("WIKIPEDIA_URL") ?? "https://{0}.wikipedia.org", wikiLang.ShortString) + "/w/api.php?action=query&titles=" + wikiLinkEnd + "&prop=pageimages&format=json&pithumbsize=300";

                    using WebClient web = new WebClient();
                    string s;
                    try
                    {
                        s = web.DownloadString(url);
                    }
                    catch (WebException)
                    {
                        // No connection or a failed request finds no image.
                        return null;
                    }
                    // The first text starting with http, up to the next quote, is taken as the
                    // image URL and cached in imageUrlWikiPedia, so later reads skip the request.
                    if (s.Contains("http"))
                    {
                        imageUrlWikiPedia = s.Substring(s.IndexOf("http"));
                        imageUrlWikiPedia = imageUrlWikiPedia.Substring(0, imageUrlWikiPedia.IndexOf("\""));
                        return imageUrlWikiPedia;
                    }

                    return null;
                }

                if (!string.IsNullOrEmpty(imageId))
                    return imageId;

                if (withWikipediaImage)
                {
                    if (!string.IsNullOrEmpty(imageUrlWikiPedia))
                        return imageUrlWikiPedia;

                    foreach (var wikiLang in new Language[] { Language.L_EN, Language.L_DE })
                    {
                        string url = GetURL(wikiLang);
                        if (!string.IsNullOrEmpty(url))
                            return url;
                    }

                    foreach (var wikiLang in WIKILINKS.Keys.ToList())
                    {
                        string url = GetURL(wikiLang);
                        if (!string.IsNullOrEmpty(url))
                            return url;
                    }
                }

                return null;
            }
        }

        /// <summary>
        /// Builds the Wikidata page of Id with a media fragment for imageId; with no imageId the
        /// fragment ends right after File:.
        /// </summary>
        public string WIKIDataURL => "https://www.wikidata.org/wiki/" + Id + "#/media/File:" + imageId;
        /// <summary>
        /// Returns an empty string when the image getter finds nothing; reading it may start the
        /// Wikipedia requests of that getter.
        /// </summary>
        public string ImageURL
        {
            get
            {
                string found = image;
                if (string.IsNullOrEmpty(found))
                {
                    return "";
                }

                // The Commons file page of imageId, or the Wikipedia image when only that was found.
                return string.IsNullOrEmpty(imageId) ? found : "https://commons.wikimedia.org/wiki/File:" + imageId;
            }
        }
        public string WikipediaURL
        {
            get
            {
                return "";
            }
        }

        /// <summary>
        /// In this class only initData(JObject) sets it.
        /// </summary>
        public bool IsHuman { get; private set; }

        /// <summary>
        /// During a download LoadTitelEvent fires twice, after labels and after descriptions, and
        /// LoadPropertie fires once per kept property. FinshedLoadingEvent ends every initData()
        /// call except one whose download returned null.
        /// </summary>
        public event MyEventDeleteage LoadTitelEvent;
        public event IsEnabledDeleteage IsEnabledEvent;
        public event MyEventPropertieDelegate LoadPropertie;
        public event FinishedLoading FinshedLoadingEvent;

        public WikiElement()
        {

        }

        /// <summary>
        /// Only stores the object; initData(JObject) reads it when called with null.
        /// </summary>
        public WikiElement(JObject jObject)
        {
            this.inputJObject = jObject;
        }

        /// <summary>
        /// Restores the element from the compact object written by getJSONObject. A call with no
        /// arguments binds to the parameterless overload instead, so inputJObject is used only when
        /// null is passed explicitly. The labels, descs and wikilinks keys must be present;
        /// aliases, claims, weight and image are optional.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> initData(JObject jObject = null)
        {
            if (jObject == null)
                jObject = inputJObject;

            // A quoted Q5 or Q56682555 anywhere in the serialized object, including a claim value
            // id, marks the element as human.
            if (jObject.ToString().Contains("\"Q5\"") || jObject.ToString().Contains("\"Q56682555\""))
                IsHuman = true;

            if (jObject.ContainsKey("weight"))
                weight = (long)jObject.GetValue("weight");

            if (jObject.ContainsKey("image"))
                imageId = (string)jObject.GetValue("image");

            Id = (string)jObject.GetValue("id");

            // Only English and Config.MainLanguage are kept, and the loop stops at the main
            // language, so an English entry that comes after it in the object is not read.
            // Descriptions, links and aliases below follow the same pattern.
            foreach (var label in (JObject)jObject.GetValue("labels"))
            {
                Language lang = Language.getLangByString(label.Key);

                if (lang == Language.L_EN || lang == Config.MainLanguage)
                {
                    LABELS[lang] = (string)label.Value;

                    if (lang == Config.MainLanguage)
                        break;
                }
            }


            foreach (var desc in (JObject)jObject.GetValue("descs"))
            {
                Language lang = Language.getLangByString(desc.Key);
                if (lang == Config.MainLanguage || lang == Language.L_EN)
                {
                    DESCRIPTIONS[lang] = (string)desc.Value;

                    if (lang == Config.MainLanguage)
                        break;
                }
            }

            foreach (var link in (JObject)jObject.GetValue("wikilinks"))
            {
                Language lang = Language.getLangByString(link.Key);
                if (lang == Config.MainLanguage || lang == Language.L_EN)
                {
                    WIKILINKS[lang] = (string)link.Value;

                    if (lang == Config.MainLanguage)
                        break;
                }
            }

            if (jObject.ContainsKey("aliases"))
            {
                foreach (var alias in (JObject)jObject.GetValue("aliases"))
                {
                    Language lang = Language.getLangByString(alias.Key);
                    if (lang == Config.MainLanguage || lang == Language.L_EN)
                    {
                        List<string> aliasList = new List<string>();
                        foreach (var aliasName in (JArray)alias.Value)
                        {
                            aliasList.Add((string)aliasName);
                        }

                        ALIASES[lang] = aliasList;

                        if (lang == Config.MainLanguage)
                            break;
                    }
                }
            }

            // Value ids and property ids are resolved one by one, awaiting each lookup. No
            // LoadPropertie event is raised here; a later initData() call replays them.
            if (jObject.ContainsKey("claims"))
            {
                JObject jClaims = (JObject)jObject.GetValue("claims");

                foreach (var claim in jClaims)
                {
                    string propertieId = claim.Key;
                    JArray valueIds = (JArray)claim.Value;

                    List<Value> values = new List<Value>();

                    foreach (var valueId in valueIds)
                    {                        
                        values.Add(await Value.GetValue((string)valueId, null));
                    }

                    Propertie propertie = await Propertie.GetPropertie(propertieId);

                    CLAIMS[propertie] = values;
                }
            }
            // Marks the element as loaded, so a later initData() skips the download and only
            // replays LoadPropertie for the restored claims.
            init = true;

            return true;
        }
        
        /// <summary>
        /// With a type, the id becomes the English label and the type the English description until
        /// a load overwrites them.
        /// </summary>
        protected WikiElement(string id, bool withClaims, string type = null)
        {
            this.Id = id;
            this.WithClaims = withClaims;

            if (type != null)
            {
                LABELS[Language.L_EN] = id;
                DESCRIPTIONS[Language.L_EN] = type;
            }
        }

        /// <summary>
        /// Downloads and parses the entity once; later calls skip the network and replay
        /// LoadPropertie for every stored claim, so new listeners still get them. Failures inside
        /// the outer try are logged, return false and still mark the element as loaded, so a failed
        /// load is not retried. Only a null download returns early, leaving init false and raising
        /// no FinshedLoadingEvent.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> initData()
        {
            if (!init)
            {
                try
                {
                    string html = await HttpTool.getStringFromUrl(WikiDataTools.JsonById(Id));

                    if (html == null)
                        return false;

                    JObject result = JObject.Parse(html);
                    // The entity object sits under entities, keyed by its own Id.
                    JObject jObject = (JObject)result.SelectToken("entities").SelectToken(Id);

                    // Reading pageid as a number makes a response without a numeric pageid fail
                    // through the outer catch.
                    _ = (long)jObject.SelectToken("pageid");
                    Type = (string)jObject.SelectToken("type");

                    JObject nameJson = (JObject)jObject.SelectToken("labels");

                    string nameEn = "";
                    // An English label is required: without one, the outer catch sets the English
                    // label to Id and Succ stays false.
                    if (nameJson.ContainsKey("en"))
                    {
                        nameEn = (string)nameJson.SelectToken("en").SelectToken("value");
                        LABELS[Language.L_EN] = nameEn;
                    }
                    else
                    {
                        Succ = false; throw new Exception("There is no English Label");
                    }

                    foreach (Language l in Language.All)
                    {
                        if (nameJson.ContainsKey(l.ShortString))
                        {
                            string name = (string)nameJson.SelectToken(l.ShortString).SelectToken("value");

                            // Labels equal to the English one are not stored, so GetLabel falls
                            // back to English for them and gives the same text.
                            if (name != nameEn)
                            {
                                LABELS[l] = name;
                            }
                        }
                    }
                    LoadTitelEvent?.Invoke();


                    JObject descriptionJson = (JObject)jObject.SelectToken("descriptions");

                    foreach (Language l in Language.All)
                    {
                        if (descriptionJson.ContainsKey(l.ShortString))
                        {
                            string desc = (string)descriptionJson.SelectToken(l.ShortString).SelectToken("value");
                            // Only the text before the first parenthesis is kept, untrimmed, so
                            // "city (Germany)" becomes "city " with its trailing space.
                            if (desc.Contains("("))
                            {
                                desc = desc.Split('(')[0];
                            }
                            DESCRIPTIONS[l] = desc;
                        }
                    }

                    LoadTitelEvent?.Invoke();

                    // Aliases, sitelinks and claims are read only when WithClaims is set; alias
                    // errors are logged and the load continues.
                    if (WithClaims)
                    {
                        try
                        {
                            JObject aliasesJson = (JObject)jObject.SelectToken("aliases");
                            foreach (Language l in Language.All)
                            {
                                if (aliasesJson.ContainsKey(l.ShortString))
                                {
                                    JArray langAliases = (JArray)aliasesJson.SelectToken(l.ShortString);
                                    List<string> alias = new List<string>();
                                    foreach (JObject aliasObject in langAliases)
                                    {
                                        alias.Add((string)aliasObject.SelectToken("value"));
                                    }
                                    ALIASES[l] = alias;
                                }
                            }
                        }
                        catch (Exception e)
                        {
                            Log.Trace(e.Message);
                        }

                        JObject wikiindex = (JObject)jObject.GetValue("sitelinks");
                        if (wikiindex != null)
                        {
                            foreach (Language l in Language.All)
                            {
                                try
                                {
                                    // Sitelink keys are the language short string plus wiki, as in
                                    // enwiki; a failure for one language is logged and the other
                                    // languages still load.
                                    string langCombi = l.ShortString + "wiki";
                                    if (wikiindex.ContainsKey(langCombi))
                                    {
                                        string wikiLink = (string)((JObject)wikiindex.GetValue(langCombi)).GetValue("url");
                                        WIKILINKS.Add(l, wikiLink);
                                    }
                                }
                                catch (Exception e)
                                {
                                    Log.Trace("sitelinkerror: " + e.Message);
                                }
                            }
                        }


                        // claims maps each property id to a statement array. Enumerating it yields
                        // each property, enumerating a property yields its single array, and the
                        // innermost loop walks the statements. claimsCount counts properties
                        // before any filtering.
                        JToken jClaims = jObject.SelectToken("claims");
                        foreach (var jClaim in jClaims)
                        {
                            claimsCount++;
                            foreach (var claim in jClaim)
                            {
                                Propertie propertie = null;
                                List<Value> values = new List<Value>();

                                foreach (var statement in claim)
                                {
                                    try
                                    {
                                        JObject mainsnak = (JObject)statement.SelectToken("mainsnak");

                                        string propertyId = (string)mainsnak.SelectToken("property");

                                        Log.Trace(propertyId);

                                        // The property is resolved from the first statement that
                                        // reaches this point and reused for the rest; if it cannot
                                        // be resolved, the next statement tries again.
                                        if (propertie == null)
                                        {
                                            propertie = await Propertie.GetPropertie(propertyId);

                                            if (propertie == null)
                                                continue;
                                        }

                                        // The image property is turned into imageId and is never a
                                        // fact. Only jpg, jpeg and png names, in any case, are
                                        // taken, and a later matching file overwrites an earlier
                                        // one. Spaces become underscores before URL encoding,
                                        // matching how Commons file names are written.
                                        if (propertyId == "P18")
                                        {
                                            string img = (string)((JObject)mainsnak.GetValue("datavalue")).GetValue("value");

                                            string lower = img.ToLower();
                                            if (!lower.EndsWith("jpg") && !lower.EndsWith("jpeg") && !lower.EndsWith("png"))
                                                continue;

                                            img = img.Replace(" ", "_");
                                            img = HttpUtility.UrlEncode(img);
                                            imageId = img;

                                            continue;
                                        }

                                        bool skip = false;

                                        // The filter uses the English property label, so the same
                                        // properties are dropped whatever Config.MainLanguage is.
                                        string propertyLabel = propertie.GetLabel(true);

                                        foreach (var excluded in withoutClaim)
                                        {
                                            if (propertyLabel.ToLower().Contains(excluded))
                                            {
                                                skip = true; break;
                                            }
                                        }

                                        if (StringTools.IsDigitsOnly(propertyLabel, true))
                                        {
                                            skip = true;
                                        }

                                        if (skip)
                                        {
                                            Log.Trace("dont use: " + propertyLabel);
                                            continue;
                                        }

                                        // A statement without a datavalue fails at the next step
                                        // and is only logged by the catch below, which skips that
                                        // statement.
                                        JObject datavalue = (JObject)mainsnak.SelectToken("datavalue");

                                        string typeString = (string)datavalue.SelectToken("type");

                                        Value v = null;

                                        // Entity values are looked up by their id alone. Other
                                        // types pass the raw value with its type name, and a
                                        // failing conversion leaves v null, so the statement is
                                        // skipped.
                                        if (typeString.ToLower() == "wikibase-entityid")
                                        {
                                            v = await Value.GetValue((string)datavalue.SelectToken("value").SelectToken("id"), null);
                                        }
                                        else if (datavalue.ContainsKey("value"))
                                        {
                                            try
                                            {
                                                v = await Value.GetValue((string)datavalue.SelectToken("value"), typeString);
                                            }
                                            catch (Exception)
                                            {
                                                Log.Trace("problem with claim type : " + typeString);
                                            }
                                        }
              
                                        if (v != null)
                                        {
                                            string valueLabel = v.GetLabel(true).ToLower();

                                            // Drops values that repeat the element's own name or
                                            // are image files. For an element labelled Berlin, a
                                            // value Berlin-Mitte contains berlin and is skipped.
                                            // The contains check uses English labels; the
                                            // similarity check uses the main-language label.
                                            if (valueLabel.Contains(GetLabel(true).ToLower()) || valueLabel.EndsWith(".jpg") || valueLabel.EndsWith(".svg"))
                                            {
                                                continue;
                                            }

                                            if (StringTools.IsSimilar(valueLabel, GetLabel()))
                                                continue;

                                            values.Add(v);
                                        }
                                        v = null;
                                    }
                                    catch (Exception e)
                                    {
                                        Log.Trace(e.ToString());
                                    }
                                }

                                // A property is added and announced only when some value survived,
                                // so a download never stores an empty value list.
                                if (propertie != null && values.Count > 0)
                                {
                                    CLAIMS.Add(propertie, values);
                                    LoadPropertie?.Invoke(propertie, values);
                                }
                                propertie = null;
                            }
                        }
                    }
                    Succ = true;
                }
                catch (Exception exception)
                {
                    Log.Trace(exception.StackTrace);

                    // Keeps Label and ToString readable after a failure by using the id as the
                    // English label.
                    if (!LABELS.ContainsKey(Language.L_EN))
                        LABELS.Add(Language.L_EN, Id);

                    Succ = false;
                }
            }
            else
            {
                foreach (var claim in CLAIMS)
                {
                    LoadPropertie?.Invoke(claim.Key, claim.Value);
                }
            }
            Log.Trace("Init Data! Succ: " + Succ + "; " + this.ToString());

            FinshedLoadingEvent?.Invoke();

            // Set even after a failure, which stops further downloads for this element.
            init = true;

            return Succ;
        }

        

        /// <summary>
        /// Saves the image as img{Id}.jpg with the BlurImage flag. A value containing http is used
        /// directly as a URL; any other value is a Commons file name sent to thumb.php at width
        /// 300, and COMMONS_URL can replace that base. Each use of image re-runs the getter, which
        /// may repeat web requests when nothing is cached.
        /// </summary>
        public void SaveImage()
        {
            if (!string.IsNullOrEmpty(image))
            {
                if (image.Contains("http"))
                {
                    PlatformTools.SaveImageFromUrl(image, "img" + Id + ".jpg", BlurImage);
                }
                else
                {
                    PlatformTools.SaveImageFromUrl((Environment.GetEnvironmentVariable("COMMONS_URL") ?? "https://commons.wikimedia.org") + "/w/thumb.php?width=300&f=" + image, "img" + Id + ".jpg", BlurImage);
                }

                Log.Trace("imageUrl: " + image);
            }
        }

        public delegate void MyEventDeleteage();
        public delegate void IsEnabledDeleteage();
        public delegate void MyEventPropertieDelegate(Propertie propertie, List<Value> values);
        public delegate void FinishedLoading();

        /// <summary>
        /// A stored weight above zero wins. Otherwise the counters are summed with images counted
        /// ten times; for example, 12 claims, 30 site links and 1 image give 12 + 30 + 10 = 52.
        /// </summary>
        public long getWeight()
        {
            if (weight > 0)
            {
                return weight;
            }
            else
            {
                return claimsCount + siteLinkCount + imageCount * 10;
            }
        }

        /// <summary>
        /// Builds an abbreviation of at most three letters from the main-language label. Labels of
        /// two characters or fewer are uppercased whole. Longer ones give the initial of each word,
        /// after parentheses are removed and hyphens and dots become spaces, so "Bosnia and
        /// Herzegovina" gives BAH and Berlin gives B.
        /// </summary>
        public string getShortLabel()
        {
            string label = "";

            if (Label.Length <= 2)
            {
                label = Label.ToUpper();
            }
            else
            {
                foreach (string s in GetLabel().Replace("(", "").Replace(")", "").ToUpper().Replace("-", " ").Replace(".", " ").Split(' '))
                {
                    if (s.Length > 0)
                    {
                        label += s.Substring(0, 1);
                    }
                }
            }

            // Equal letters are folded into a superscript count: Coca-Cola gives CC and then C²,
            // TTT becomes T³, AAB becomes A²B and ABB becomes AB²; a pattern such as ABA stays
            // unchanged.
            if (label.Length > 3)
            {
                label = label.Substring(0, 3);
            }

            if (label.Length == 2)
            {
                if (label[0] == label[1])
                {
                    label = label[0] + "²";
                }
            }
            else if (label.Length == 3)
            {
                if (label[0] == label[1] && label[0] == label[2])
                {
                    label = label[0] + "³";
                }
                else if (label[0] == label[1])
                {
                    label = label[0] + "²" + label[2];
                }
                else if (label[1] == label[2])
                {
                    // ToString on the first character is needed because adding two chars would add
                    // their codes as numbers instead of joining them.
                    label = label[0].ToString() + label[1] + "²";
                }
            }

            return label;

        }

        /// <summary>
        /// Joins the aliases, the short label and ToString into one text separated by spaces.
        /// </summary>
        public string GetFulltext()
        {
            return GetAliases() + " " + ShortString + " " + ToString();
        }

        /// <summary>
        /// Returns the StdLanguage label (Config.MainLanguage by default) unless forceEnglish is
        /// set, then the English label unless forceMainLanguage is set, otherwise an empty string.
        /// With German as main language and only an English label, the English one is returned;
        /// with forceMainLanguage the result is empty.
        /// </summary>
        public string GetLabel(bool forceEnglish = false, bool forceMainLanguage = false, Language StdLanguage = null)
        {
            if (StdLanguage == null)
                StdLanguage = Config.MainLanguage;

            if (!forceEnglish)
            {
                if (LABELS.ContainsKey(StdLanguage))
                {
                    return LABELS[StdLanguage];
                }
            }


            if (LABELS.ContainsKey(Language.L_EN) && !forceMainLanguage)
            {
                return LABELS[Language.L_EN];
            }

            return "";
        }
        /// <summary>
        /// Uses the same fallback as GetLabel, but returns null rather than an empty string when
        /// nothing matches, so callers must handle null.
        /// </summary>
        public string GetDescription(bool forceEnglish = false, bool forceMainLanguage = false, Language l = null)
        {
            if (l == null)
                l = Config.MainLanguage;

            if (DESCRIPTIONS.ContainsKey(l) && !forceEnglish)
            {
                return DESCRIPTIONS[l];
            }

            if (DESCRIPTIONS.ContainsKey(Language.L_EN) && !forceMainLanguage)
            {
                return DESCRIPTIONS[Language.L_EN];
            }

            return null;

        }

        /// <summary>
        /// Applies the same main-language-then-English order to the stored Wikipedia link, with no
        /// language parameter; returns null when neither exists.
        /// </summary>
        public string GetWikisite(bool forceEnglish = false, bool forceMainLanguage = false)
        {
            if (WIKILINKS.ContainsKey(Config.MainLanguage) && !forceEnglish)
            {
                return WIKILINKS[Config.MainLanguage];
            }

            if (WIKILINKS.ContainsKey(Language.L_EN) && !forceMainLanguage)
            {
                return WIKILINKS[Language.L_EN];
            }

            return null;
        }

        /// <summary>
        /// Collects main-language aliases, skipped when the main language is English, then English
        /// aliases not already present, ignoring case. An alias is kept only when its simple() form
        /// is new and not contained in the simplified label. At most limit aliases are joined with
        /// newlines. For the label New York City, NYC is kept, while New York, simplified to
        /// newyorc, lies inside newyorccity and is dropped.
        /// </summary>
        public string GetAliases(int limit = int.MaxValue)
        {
            List<string> aliases = new List<string>();

            if (ALIASES.ContainsKey(Config.MainLanguage) && Config.MainLanguage != Language.L_EN)
            {
                aliases.AddRange(ALIASES[Config.MainLanguage]);
            }

            if (ALIASES.ContainsKey(Language.L_EN))
            {
                foreach (string alias in ALIASES[Language.L_EN])
                {
                    if (!aliases.Contains(alias, StringComparer.OrdinalIgnoreCase))
                    {
                        aliases.Add(alias);
                    }
                }
            }

            if (aliases == null)
                return "";

            List<string> compare = new List<string>();
            List<string> usedAlias = new List<string>();

            foreach (string alias in aliases)
            {
                if (!compare.Contains(simple(alias)) && !simple(Label).Contains(simple(alias)))
                {
                    usedAlias.Add(alias);
                    compare.Add(this.simple(alias));

                    if (usedAlias.Count >= limit)
                        break;
                }
            }

            string result = "";
            foreach (string alias in usedAlias)
            {
                if (result != "")
                    result += "\n";

                result += alias;
            }


            return result;
        }
        /// <summary>
        /// Normalizes text for alias comparison. It lowercases, cuts at the first parenthesis,
        /// removes spaces, hyphens, dots and quote marks, and folds a few accented letters, ß to ss
        /// and k to c, so New York becomes newyorc.
        /// </summary>
        private string simple(string org)
        {
            org = org.ToLower();
            if (org.Contains("("))
            {
                org = org.Split('(')[0];
            }

            foreach (char c in new char[] { ' ', '-', '\'', '´', '`', '.', '’', '"', '„', '“' })
            {
                org = org.Replace(c.ToString(), "");
            }
            org = org.Replace('á', 'a').Replace('é', 'e').Replace('í', 'i').Replace('ó', 'o').Replace('ú', 'u').Replace("ß", "ss").Replace('k', 'c').Replace('ý', 'y').Replace('ş', 's');
            return org;
        }

        /// <summary>
        /// Lists the id, main-language label and description, then one line per property with each
        /// value quoted and followed by a semicolon.
        /// </summary>
        public override string ToString()
        {
            string claims = "";

            foreach (Propertie p in CLAIMS.Keys)
            {
                string values = "";
                foreach (Value v in CLAIMS[p])
                {
                    values += "'" + v.ToString() + "'; ";
                }
                claims += p + " = " + values + "\n";
            }

            return
                "id: " + Id + " label:" + GetLabel() + "; description; " + GetDescription() +
                "\nClaims:" + claims;
        }

        /// <summary>
        /// Writes the compact form that initData(JObject) reads back: id, labels, descs, wikilinks
        /// and, when any exist, aliases. A full element (isValueOrProp false) also gets weight, the
        /// image file name, and claims as property id to an array of value ids. A Propertie written
        /// in compact form gets its Uses count instead. Claims hold only ids; getAllJSONValues and
        /// getAllJSONProperties produce the matching compact objects.
        /// </summary>
        public JObject getJSONObject(bool isValueOrProp = false)
        {
            JObject jo = new JObject();


            jo.Add("id", Id);

            if (!isValueOrProp)
            {
                // getWeight is written here, so a computed weight becomes the stored weight on
                // reload.
                jo.Add("weight", getWeight());

                jo.Add("image", imageId);

                JObject claims = new JObject();
                foreach (Propertie p in CLAIMS.Keys)
                {
                    p.getJSONObject(false);
                    JArray array = new JArray();

                    foreach (Value v in CLAIMS[p])
                    {
                        array.Add(v.Id);
                    }
                    claims.Add(p.Id, array);
                }

                jo.Add("claims", claims);
            }
            else if (this is Propertie)
            {
                jo.Add("uses", ((Propertie)this).Uses);
            }

            JObject labels = new JObject();
            foreach (Language key in LABELS.Keys)
            {
                labels.Add(key.ShortString, LABELS[key]);
            }
            jo.Add("labels", labels);

            JObject descs = new JObject();
            foreach (Language key in DESCRIPTIONS.Keys)
            {
                descs.Add(key.ShortString, DESCRIPTIONS[key]);
            }
            jo.Add("descs", descs);

            JObject links = new JObject();
            foreach (Language key in WIKILINKS.Keys)
            {
                links.Add(key.ShortString, WIKILINKS[key]);
            }
            jo.Add("wikilinks", links);

            JObject aliases = new JObject();
            foreach (Language key in ALIASES.Keys)
            {
                JArray array = new JArray();
                foreach (string s in ALIASES[key])
                {
                    array.Add(s);
                }
                aliases.Add(key.ShortString, array);
            }

            if (ALIASES.Count > 0)
                jo.Add("aliases", aliases);

            return jo;
        }


        /// <summary>
        /// Collects each value referenced by the claims once, keyed by id, in compact form without
        /// its own claims.
        /// </summary>
        public JObject getAllJSONValues()
        {
            JObject jo = new JObject();
            foreach (Propertie p in CLAIMS.Keys)
            {
                foreach (Value v in CLAIMS[p])
                {
                    if (!jo.ContainsKey(v.Id))
                    {
                        jo.Add(v.Id, v.getJSONObject(true));
                    }
                }
            }

            return jo;
        }

        /// <summary>
        /// Collects each property used as a claim key once, keyed by id, in compact form, which for
        /// a Propertie adds its Uses count.
        /// </summary>
        public JObject getAllJSONProperties()
        {
            JObject jo = new JObject();
            foreach (Propertie p in CLAIMS.Keys)
            {

                if (!jo.ContainsKey(p.Id))
                {
                    jo.Add(p.Id, p.getJSONObject(true));
                }
            }


            return jo;
        }
    }
}
