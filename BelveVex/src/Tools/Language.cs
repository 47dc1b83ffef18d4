/*
 * Defines the supported languages as fixed static instances. Each carries codes, names in several
 * forms, a country and a group of related variants. The constructor appends each language to its
 * own SimilarLangs group, so a main language's group holds its regional variants and then itself.
 * getLangByString maps a two-letter code to a main instance, and All lists the main languages.
 */
using System.Collections.Generic;

namespace BelveVex.Tools
{
    public class Language
    {
        /// <summary>
        /// The regional variants are declared before the main languages that list them. Static
        /// initializers run in text order, so a later field would still be null when L_EN or L_FR
        /// builds its list.
        /// </summary>
        public static readonly Language L_EN_Mexiko = new Language("en", "English", "english", "es-419", "Spanisch (Mexiko)", "USA", null, 1, true, "mx");
        public static readonly Language L_EN_UK = new Language("en", "English", "english", "en-GB", "Englisch (GB)", "USA", null, 0, true, "co.uk");
        public static readonly Language L_EN_Australia = new Language("en", "English", "english", "en-AU", "Englisch (Australien)", "USA", null, 1, true, "com.au");
        public static readonly Language L_EN_Canada = new Language("en", "English", "english", "en-CA", "Englisch (Kanada)", "USA", null, 0, true, "ca");
        public static readonly Language L_FR_Canada = new Language("fr", "French", "français", "fr-CA", "Französisch (Kanada)", "Frankreich", null, 0, true, "ca");

        public static readonly Language L_AR = new Language("ar", "Arabic", "العربية", "ar", "Arabisch", "Vereinigte Arabische Emirate", null, 0, false, "ae");
        public static readonly Language L_ZH = new Language("zh", "Chinese", "中国", "zh-cn", "Chinesisch (Vereinfacht)", "China", null, 0, false, "cn");
        public static readonly Language L_CS = new Language("cs", "Czech", "český jazyk", "cs-CZ", "Tschechisch", "Tschechien", null, 0, false, "com");
        public static readonly Language L_DA = new Language("da", "Danish", "dansk", "da-DK", "Dänisch", "Dänemark", null, 0, false, "com");
        public static readonly Language L_NL = new Language("nl", "Dutch", "nederlands", "nl-NL", "Niederländisch", "Niederlande", null, 0, false, "nl");
        /// <summary>
        /// After construction, L_EN.SimilarLangs holds Mexiko, UK, Australia, Canada and then L_EN
        /// itself.
        /// </summary>
        public static readonly Language L_EN = new Language("en", "English", "english", "en-US", "Englisch (USA)", "USA", new List<Language>() { L_EN_Mexiko, L_EN_UK, L_EN_Australia, L_EN_Canada }, 0, false, "com");
        public static readonly Language L_FR = new Language("fr", "French", "français", "fr-FR", "Französisch", "Frankreich", new List<Language>() { L_FR_Canada }, 0, false, "fr");
        public static readonly Language L_DE = new Language("de", "German", "deutsch", "de-DE", "Deutsch", "Deutschland", null, 0, false, "de");
        public static readonly Language L_EL = new Language("el", "Greek", "ελληνικά", "el-GR", "Griechisch", "Griechenland", null, 0, false, "com");
        public static readonly Language L_HI = new Language("hi", "Hindi", "हिन्दी", "hi-IN", "Hindi", "Indien", null, 0, false, "in");
        public static readonly Language L_IT = new Language("it", "Italian", "italiano", "it-IT", "Italienisch", "Italien", null, 0, false, "it");
        public static readonly Language L_JA = new Language("ja", "Japanese", "日本の", "ja-JP", "Japanisch", "Japan", null, 0, false, "jp");
        public static readonly Language L_KO = new Language("ko", "Korean", "한국의", "ko-KR", "Koreanisch", "Südkorea", null, 0, false, "com");
        public static readonly Language L_MS = new Language("ms", "Malaysian", "بهاسا ملايو\u200E", "ms-MY", "Malaiisch", "Malaysia", null, 0, false, "sg");
        public static readonly Language L_PL = new Language("pl", "Polish", "język polski", "pl-PL", "Polnisch", "Polen", null, 0, false, "com");
        public static readonly Language L_PT = new Language("pt", "Portuguese", "português", "pt-BR", "Portugiesisch (Brasilien)", "Brasilien", null, 0, false, "com.br");
        public static readonly Language L_RO = new Language("ro", "Romanian", "românesc", "ro", "Rumänisch", "Rumänien", null, 0, false, "com");
        public static readonly Language L_RU = new Language("ru", "Russian", "русский", "ru-RU", "Russisch", "Russland", null, 0, false, "com");
        public static readonly Language L_ES = new Language("es", "Spanish", "español", "es-US", "Spanisch (Mexiko)", "Spanien", null, 0, false, "es");
        public static readonly Language L_SV = new Language("sv", "Swedish", "svenska", "sv-SE", "Schwedisch", "Schweden", null, 0, false, "com");
        public static readonly Language L_TR = new Language("tr", "Turkish", "Türkçe", "tr-TR", "Türkisch", "Türkei", null, 0, false, "tr");

        /// <summary>
        /// Holds twenty main languages. L_AR and the regional variants are not in it, although
        /// getLangByString can return L_AR.
        /// </summary>
        public static List<Language> All = new List<Language>() { L_EN, L_DE, L_ZH, L_CS, L_DA, L_NL, L_FR, L_EL, L_HI, L_IT, L_JA, L_KO, L_MS, L_PL, L_PT, L_RO, L_RU, L_ES, L_SV, L_TR };
        /// <summary>
        /// Always contains at least the language itself; a language without variants has a
        /// one-element list.
        /// </summary>
        public List<Language> SimilarLangs;
        public int Key;
        /// <summary>
        /// True only for the regional variants.
        /// </summary>
        public bool SubLang;
        /// <summary>
        /// ShortString is the two-letter code. ShortStringC is the locale code, such as "en-GB", or
        /// the plain code when no locale is given.
        /// </summary>
        public string ShortString { get; private set; }
        public string ShortStringC { get; private set; }
        public string LongString { get; private set; }
        public string ITunesString { get; private set; }
        public string NativeString { get; private set; }
        public string Description { get; private set; }
        public string Country { get; private set; }
        /// <summary>
        /// Takes the part after the dash in the locale, such as "GB" from "en-GB". "ar" maps to
        /// "sa" and "ro" maps to "ro".
        /// </summary>
        public string ShourCountry { get; private set; }

        readonly string url;

        /// <summary>
        /// "en" gives "com", "ja" gives "co.jp", and any other language the domain it was built
        /// with, such as "com.br" for Portuguese.
        /// </summary>
        public string Domain
        {
            get
            {
                switch (ShortString)
                {
                    case "en": return "com";
                    case "ja": return "co.jp";
                    default: return url;
                }
            }
        }

        /// <summary>
        /// Private, so the static fields are the only instances. A similarLangs list passed in is
        /// changed in place when the new instance is added to it.
        /// </summary>
        Language(string lang, string longString, string native, string langLoc, string iTunesString, string country, List<Language> similarLangs = null, int key = 0, bool subLang = false, string url = "com")
        {
            ShortString = lang;
            ShortStringC = langLoc == null ? lang : langLoc;
            if (langLoc.Contains("-"))
                ShourCountry = langLoc.Split('-')[1];
            else if (langLoc == "ar")
                ShourCountry = "sa";
            else if (langLoc == "ro")
                ShourCountry = "ro";
            LongString = longString;
            // Only this lowercased copy feeds Description; LongString keeps the original casing.
            // German gives "german | deutsch". For English the lowercased name equals the native
            // one, so Description is just "english".
            longString = longString.ToLower();
            NativeString = native;
            Description = longString + (longString == native ? "" : " | " + native);
            ITunesString = iTunesString;
            Country = country;
            if (similarLangs == null)
                similarLangs = new List<Language> { this };
            else similarLangs.Add(this);
            SimilarLangs = similarLangs;
            Key = key;
            SubLang = subLang;
            this.url = url;
        }

        /// <summary>
        /// Both "std" and any unknown code fall back to L_EN. Regional variants are never returned,
        /// because every case maps to a main instance.
        /// </summary>
        public static Language getLangByString(string shortString)
        {
            switch (shortString)
            {
                case "std":
                case "en": return L_EN;
                case "de": return L_DE;
                case "da": return L_DA;
                case "ja": return L_JA;
                case "es": return L_ES;
                case "fr": return L_FR;
                case "it": return L_IT;
                case "pt": return L_PT;
                case "ru": return L_RU;
                case "ko": return L_KO;
                case "hi": return L_HI;
                case "ms": return L_MS;
                case "tr": return L_TR;
                case "nl": return L_NL;
                case "ar": return L_AR;
                case "pl": return L_PL;
                case "zh": return L_ZH;
                case "el": return L_EL;
                case "cs": return L_CS;
                case "sv": return L_SV;
                case "ro": return L_RO;
                default: return L_EN;
            }
        }
    }
}
