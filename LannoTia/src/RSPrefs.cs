/*
 * The app's persisted preferences. Every value is kept under its own name in the device
 * preferences, so it survives a restart; the typed wrappers convert to and from the stored text
 * and let callers use a value directly as bool, long or string.
 */
using Xamarin.Essentials;
using Xamarin.Forms;

namespace LannoTia
{
    /// <summary>
    /// Every preference is a static field, so any code can read or write it through RSPrefs without
    /// an instance.
    /// </summary>
    public class RSPrefs
    {
        /// <summary>
        /// Base of the typed wrappers. It holds only the key and the default as text. Nothing is
        /// cached, so two wrappers built with the same key always see the same stored value.
        /// </summary>
        public abstract class RSValue
        {
            protected RSValue(string key, string defValue) { Key = key; DefValue = defValue; }
            public string Key { get; }
            protected string DefValue { get; }
            /// <summary>
            /// Each read goes to the device preferences again and returns DefValue while the key
            /// has never been set. Each write stores the text under Key at once.
            /// </summary>
            protected string Text { get => Preferences.Get(Key, DefValue); set => Preferences.Set(Key, value); }
            public override string ToString() => Text;
        }

        public class RSBool : RSValue
        {
            public RSBool(string key, bool defValue = false) : base(key, defValue.ToString()) { }
            /// <summary>
            /// A failed parse yields false even when the default is true. For example, stored text
            /// "yes" reads as false.
            /// </summary>
            public bool Get() => bool.TryParse(Text, out var b) && b;
            public void Set(bool value) => Text = value.ToString();
            /// <summary>
            /// Lets a wrapper stand directly in a condition, as in if (RSPrefs.Debug), and each use
            /// reads the stored value again.
            /// </summary>
            public static implicit operator bool(RSBool v) => v.Get();
        }

        public class RSLong : RSValue
        {
            public RSLong(string key, long defValue = 0) : base(key, defValue.ToString()) { }
            /// <summary>
            /// Unparsable stored text falls back to the default. For example, stored "abc" with a
            /// default of 1 gives 1.
            /// </summary>
            public long Get() => long.TryParse(Text, out var l) ? l : long.Parse(DefValue);
            public void Set(long value) => Text = value.ToString();
            public static implicit operator long(RSLong v) => v.Get();
        }

        public class RSString : RSValue
        {
            public RSString(string key, string defValue = "") : base(key, defValue) { }
            public string Get() => Text;
            public void Set(string value) => Text = value;

            /// <summary>
            /// With restart true the start page is rebuilt the next time it appears.
            /// </summary>
            public void Set(string value, bool restart)
            {
                Text = value;
                // StartPage.OnAppearing checks this flag, clears it and puts a new StartPage in
                // place.
                if (restart)
                    Restart.Set(true);
            }

            public static implicit operator string(RSString v) => v.Get();
        }

        /// <summary>
        /// A plain static field, so unlike the wrappers below it is not persisted and is lost on
        /// restart.
        /// </summary>
        public static Color mainColor;

        /// <summary>
        /// Each key is the field name through nameof. Renaming a field therefore changes its stored
        /// key, and a value saved under the old name is no longer read.
        /// </summary>
        public static RSBool AcceptAgbs = new RSBool(nameof(AcceptAgbs));
        public static RSBool AmazonAffiliateConfiremd = new RSBool(nameof(AmazonAffiliateConfiremd));
        public static RSBool DarkMode = new RSBool(nameof(DarkMode));
        public static RSBool Debug = new RSBool(nameof(Debug));
        public static RSBool Exclusive = new RSBool(nameof(Exclusive));
        public static RSBool Font = new RSBool(nameof(Font));
        public static RSBool Giphy = new RSBool(nameof(Giphy));
        public static RSBool GiphyHardcore = new RSBool(nameof(GiphyHardcore));
        /// <summary>
        /// Music, Sound, TTS and Vibration default to true; the other switches default to false.
        /// </summary>
        public static RSBool Music = new RSBool(nameof(Music), true);
        public static RSBool Preview = new RSBool(nameof(Preview));
        public static RSBool Purchased = new RSBool(nameof(Purchased));
        public static RSBool Rated = new RSBool(nameof(Rated));
        public static RSBool Restart = new RSBool(nameof(Restart));
        public static RSBool Save = new RSBool(nameof(Save));
        public static RSBool ShowSmiley = new RSBool(nameof(ShowSmiley));
        public static RSBool Sound = new RSBool(nameof(Sound), true);
        public static RSBool TTS = new RSBool(nameof(TTS), true);
        public static RSBool TTSHardcore = new RSBool(nameof(TTSHardcore));
        public static RSBool Vibration = new RSBool(nameof(Vibration), true);

        public static RSLong AppPoints = new RSLong(nameof(AppPoints));
        public static RSLong AppPointsSend = new RSLong(nameof(AppPointsSend));
        public static RSLong ArticleOfTheDayCounter = new RSLong(nameof(ArticleOfTheDayCounter));
        /// <summary>
        /// Defaults to 1, and StartPage treats 1 as meaning that only the first level is open.
        /// </summary>
        public static RSLong LevelUnlock = new RSLong(nameof(LevelUnlock), 1);
        public static RSLong PreviewLangaugeCount = new RSLong(nameof(PreviewLangaugeCount));
        public static RSLong PurchaseState = new RSLong(nameof(PurchaseState));
        public static RSLong Rank = new RSLong(nameof(Rank));

        public static RSString AppColor = new RSString(nameof(AppColor));
        /// <summary>
        /// Defaults to "en" until a language is chosen.
        /// </summary>
        public static RSString CurrentLanguage = new RSString(nameof(CurrentLanguage), "en");
        public static RSString PlayerApiReference = new RSString(nameof(PlayerApiReference));
        public static RSString PlayerKey = new RSString(nameof(PlayerKey));
        public static RSString PurchaseId = new RSString(nameof(PurchaseId));
        public static RSString PurchaseToken = new RSString(nameof(PurchaseToken));
        public static RSString UserName = new RSString(nameof(UserName));

        /// <summary>
        /// Both helpers build a throwaway RSLong, so any key can be read or written as a number. In
        /// SetValue the default is irrelevant because it is only used on reads.
        /// </summary>
        public static long GetLong(string key, long defValue) => new RSLong(key, defValue).Get();

        public static void SetValue(string key, long value) => new RSLong(key).Set(value);
    }
}
