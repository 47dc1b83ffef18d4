/*
 * Tests preferences, language texts, a page and the main colour against the app's classes loaded
 * into this test process, without an app process. Every class in the collection shares one app and
 * one preference store, so several tests set their changed values back at the end.
 */
using System.Linq;
using LannoTia;
using LannoTia.Tools;
using TranslatorLibrary;
using Translator = TranslatorLibrary.Translator;
using Xamarin.Forms;
using Xunit;

namespace QuizApp.Tests
{
    /// <summary>
    /// xUnit runs the classes of one collection one after another, which these tests need because
    /// they share static app state.
    /// </summary>
    [Collection("in-process")]
    public class PrefsTests
    {
        /// <summary>
        /// Ensure is empty. Calling it runs the static constructor of InProcessApp, which sets up
        /// the app once for the whole process.
        /// </summary>
        public PrefsTests() => InProcessApp.Ensure();

        [Fact]
        public void PreferencesReadInTheFormsThePagesUse()
        {
            RSPrefs.Debug.Set(true);
            RSPrefs.AppPoints.Set(41);
            RSPrefs.UserName.Set("Ann");
            // The preference properties convert implicitly to their value types, which is the form
            // the pages read them in.
            bool debug = RSPrefs.Debug;
            long points = RSPrefs.AppPoints;
            string name = RSPrefs.UserName;
            Assert.True(debug);
            Assert.Equal(42, points + 1);
            Assert.Equal("Highscore Ann", "Highscore " + RSPrefs.UserName);

            // GetLong returns the given fallback for a key that was never set.
            Assert.Equal(-1, RSPrefs.GetLong("GIFFYnothing", -1));
            RSPrefs.SetValue("GIFFYsomething", 5);
            Assert.Equal(5, RSPrefs.GetLong("GIFFYsomething", -1));

            RSPrefs.Restart.Set(false);
            // The second argument of Set marks whether the change needs a restart: false leaves
            // Restart as it was, true sets it.
            RSPrefs.UserName.Set("Bob", false);
            Assert.False(RSPrefs.Restart);
            RSPrefs.UserName.Set("Bob", true);
            Assert.True(RSPrefs.Restart);
            RSPrefs.Restart.Set(false);
            RSPrefs.Debug.Set(false);
        }

        [Fact]
        public void TextsFollowTheStoredLanguage()
        {
            RSPrefs.CurrentLanguage.Set("de");
            // Init must run after the language changes. Both Translator.Dic and the application
            // resource are expected to follow it.
            TranslationResource.DicSettings.Init();
            Assert.Equal("Spiel starten", Translator.Dic.StartGame);
            Assert.Equal("Spiel starten", Application.Current.Resources["StartGame"]);
            Assert.Equal("Quiz", Translator.Dic.Quiz);

            RSPrefs.CurrentLanguage.Set("en");
            TranslationResource.DicSettings.Init();
            Assert.Equal("Start Game", Translator.Dic.StartGame);
            Assert.Equal("Start Game", Application.Current.Resources["StartGame"]);
        }

        /// <summary>
        /// Walks the element tree depth-first through LogicalChildren, yielding the element itself
        /// before its children.
        /// </summary>
        static System.Collections.Generic.IEnumerable<Element> All(Element e) => new[] { e }.Concat(((IElementController)e).LogicalChildren.SelectMany(All));

        [Fact]
        public void TheRegisterPageCountsTheLettersANameStillNeeds()
        {
            // The page is built and edited inside Host.Loop.Invoke, the main loop on which the app
            // was created.
            FormsHost.Host.Loop.Invoke(() =>
            {
                var page = new QuizGenerator02.Pages.RegisterPage();
                var name = All(page).OfType<Entry>().Single();
                Label Hint() => All(page).OfType<Label>().Single(l => l.TextColor == Color.Red);
                // The red hint starts with the number of letters still missing: 3 when empty, 1
                // for "ab", and the hint is empty at 3 letters.
                Assert.Equal("3 Your name must include at least 3 letters.", Hint().Text);
                name.Text = "ab";
                Assert.Equal("1 Your name must include at least 3 letters.", Hint().Text);
                name.Text = "abc";
                Assert.Equal("", Hint().Text);
            });
        }

        [Fact]
        public void TheColourFallsBackToTheAppResource()
        {
            // With an empty stored colour, MainColor falls back to the app resource, and
            // SetColor("") then stores that colour in ARGB form. The last line restores it.
            RSPrefs.AppColor.Set("");
            Assert.Equal(Color.FromHex("#9999FF"), Config.MainColor);
            Config.SetColor("");
            Assert.Equal("#FF9999FF", RSPrefs.AppColor.Get());
            Config.SetColor("#ff0000");
            Assert.Equal(Color.FromHex("#ff0000"), Application.Current.Resources["MainColor"]);
            Assert.Equal(Color.FromHex("#ff0000"), RSPrefs.mainColor);
            Assert.Equal(Color.FromHex("#ff0000"), Config.MainColor);
            Config.SetColor("#FF9999FF");
        }
    }
}
