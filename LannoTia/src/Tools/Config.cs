/*
 * Holds app-wide settings: fixed texts and keys, per-platform ad IDs, the persisted language and
 * theme colour, and the property-ID lists that decide which properties may become quiz questions.
 * Language and colour are read from and written back to RSPrefs. A cached language and the
 * MainColor application resource act as fallbacks. Init needs Application.Current to exist,
 * because the colour code reads and writes its resource dictionary.
 */
using System;
using System.Collections.Generic;
using BelveVex.Tools;
using TranslatorLibrary;
using Xamarin.Forms;


namespace LannoTia.Tools
{
    public class Config
    {
        /// <summary>
        /// Built once, when Config is first used, so it keeps the wording of the dictionary active
        /// at that moment.
        /// </summary>
        public static readonly string YourRank = Translator.Dic.YourRank + ": ";
        
        public static readonly string ShortAppName = "Tree";

        public static readonly string GiphyAPIKey = "YOUR_GIPHY_API_KEY"; //https://developers.giphy.com/dashboard/
        public static readonly string AppleAppId = "";

        public static readonly string RankKey = "YOUR_RANK_KEY";

        public static readonly string Email = "app@app-provider.example";

        private static readonly string AdMobAndroidAppKey = "YOUR_ADMOB_ANDROID_APP_ID";
        private static readonly string AdMobAndroidBannerKey = "YOUR_ADMOB_ANDROID_BANNER_ID";
        private static readonly string AdMobAndroidInterstitialKey = "YOUR_ADMOB_ANDROID_INTERSTITIAL_ID";

        private static readonly string AdMobiOSAppKey = "YOUR_ADMOB_IOS_APP_ID";
        private static readonly string AdMobiOSBannerKey = "YOUR_ADMOB_IOS_BANNER_ID";
        private static readonly string AdMobiOSInterstitialKey = "YOUR_ADMOB_IOS_INTERSTITIAL_ID";


        /// <summary>
        /// Every platform other than iOS, Android included, gets the Android IDs; the same rule
        /// holds for the banner and interstitial keys.
        /// </summary>
        public static string AdAppKey
        {
            get { if (Device.RuntimePlatform == "iOS") return AdMobiOSAppKey; return AdMobAndroidAppKey; }
        }
        public static string AdBannerKey
        {
            get { if (Device.RuntimePlatform == "iOS") return AdMobiOSBannerKey; return AdMobAndroidBannerKey; }
        }
        public static string AdInterstitialKey
        {
            get { if (Device.RuntimePlatform == "iOS") return AdMobiOSInterstitialKey; return AdMobAndroidInterstitialKey; }
        }

        public static readonly List<string> TestDevices = new List<string> { "YOUR_TEST_DEVICE_ID" };

        /// <summary>
        /// Cache behind MainLanguage, null until the first read or set.
        /// </summary>
        static Language mainLanguage = null;
        public static Language MainLanguage
        {
            get
            {
                try
                {
                    // Reads the stored preference only while the cache is null. If the lookup
                    // throws, English is cached and returned, so later reads do not retry.
                    return mainLanguage = mainLanguage ?? Language.getLangByString(RSPrefs.CurrentLanguage.Get());
                }
                catch (Exception) { return mainLanguage = Language.L_EN; }
            }
            // Updates the cache and persists the short code. The value must be non-null because
            // its ShortString is read.
            set { mainLanguage = value; RSPrefs.CurrentLanguage.Set(value.ShortString); }
        }



        /// <summary>
        /// Applies the stored colour first, then mirrors MainColor into RSPrefs.mainColor, then
        /// initialises the translation settings.
        /// </summary>
        public static void Init()
        {
            SetColor(RSPrefs.AppColor.Get());
            RSPrefs.mainColor = MainColor;
            TranslatorLibrary.TranslationResource.DicSettings.Init();
        }

        public static void SetColor(string hex)
        {
            // An empty value falls back to the current MainColor. On first run that comes from the
            // MainColor resource, so that colour becomes the persisted one.
            hex = String.IsNullOrEmpty(hex) ? ColorTools.GetHexString(MainColor) : hex;
            RSPrefs.AppColor.Set(hex);
            RSPrefs.mainColor = Color.FromHex(hex);
            // Replacing the resource entry makes views bound to MainColor through DynamicResource
            // repaint in the new colour.
            Application.Current.Resources["MainColor"] = Color.FromHex(hex);
        }

        public static Xamarin.Forms.Color MainColor
        {
            // The stored preference wins. Otherwise the resource must hold a Color, or the cast
            // throws.
            get { return !String.IsNullOrEmpty(RSPrefs.AppColor) ? Color.FromHex(RSPrefs.AppColor) : (Xamarin.Forms.Color)Application.Current.Resources["MainColor"]; }
        }


        /// <summary>
        /// A property is questionable unless its ID appears here. Only membership matters, so an ID
        /// listed twice counts once.
        /// </summary>
        public static List<string> NotQuestionableList = new List<string> { "P31", "P279", "P136", "P105", "P225", "P171", "P141", "P935", "P910", "P373", "P1412", "P1050", "P172", "P136", "P19", "P26", "P69", "P22", "P551", "P735", "P25", "P40", "P20", "P119", "P1365", "P1435", "P150", "P84", "P190", "P708", "P1435", "P3373", "P1038", "P1066", "P802", "P108", "P485", "P735", "P793", "P361", "P138", "P825", "P78", "P140", "P410", "P509", "P184", "P185", "P53", "P1001", "P127", "P88", "P131", "P1830", "P166", "P669" };
        public static List<string> ForceQuestionableList = new List<string> { "P39", "P527", "P937", "P101", "P641", "P413", "P149", "P106", "P264", "P276", "P800", "P135", "P36", "P85", "P102" };
        public static List<string> NoQuizEntities = new List<string> { "" };

        public static List<string> withGroupsIds = new List<string> { "P21" };

        public static bool IsQuestionable(string propertieId)
        {
            // Matches exactly and case-sensitively against this one list. Any ID not in it,
            // including null, counts as questionable.
            return !NotQuestionableList.Contains(propertieId);
        }

    }
}
