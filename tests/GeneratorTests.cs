/*
 * Tests of the level and category generators in the app run with the UWP platform, and of reading
 * generated JSON back into the data classes in this test process. The constructor loads the app's
 * data in-process through InProcessApp and Initialize.Init; the "in-process" collection makes
 * xUnit run these tests one after another, not in parallel. LoadBack builds a Category from JSON
 * and then takes it out of Category.AllCategories, so the shared list keeps only the loaded
 * categories.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;
using QuizGenerator02.QuizStructure;
using QuizGenerator02.Structure;
using QuizGenerator02.Tools;
using Xunit;

namespace QuizApp.Tests
{
    [Collection("in-process")]
    public class GeneratorTests
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so this setup runs before every test.
        /// </summary>
        public GeneratorTests()
        {
            InProcessApp.Ensure();
            Initialize.Init().Wait();
            InProcessApp.Settle();
        }

        static Category LoadBack(string json, params string[] pictures)
        {
            // Appends the given resource names to Initialize.resourceNames; nothing here removes
            // them again, so the array grows with each call.
            Initialize.resourceNames = Initialize.resourceNames.Concat(pictures).ToArray();
            var category = new Category(json);
            category.initCategory().Wait();
            InProcessApp.Settle();
            // Without this removal, CategoryJsonRoundTrips' Single lookup of "Capitals" would fail
            // once a reloaded copy of that name stayed in the list.
            Category.AllCategories.Remove(category);
            return category;
        }

        [Fact]
        public void A14_LevelGeneratorAsksAndWritesLevelsThatLoadBack()
        {
            // QUIZ_PLATFORM=UWP makes DeviceInfo.Platform report UWP in the app.
            using var app = new AppProcess(AppProcess.Prefs("Debug"), platform: "UWP");
            app.Tap("<gamepad>");
            app.WaitFor("country (P17) Capitals");
            // Each property prompt is answered in turn: IsQuestion for P17 and P27, Dont Ask for
            // P30.
            app.Tap("IsQuestion");
            app.WaitFor("continent (P30) Capitals");
            app.Tap("Dont Ask");
            app.WaitFor("country of citizenship (P27) Painters");
            app.Tap("IsQuestion");
            // The number of levels written is read from "level: n" on the finished screen.
            int count = int.Parse(System.Text.RegularExpressions.Regex.Match(app.WaitFor("-- Fertig"), @"level: (\d+)").Groups[1].Value);
            app.Tap("OK");
            System.Threading.Thread.Sleep(2000);
            app.Tap("+");
            app.WaitFor("\n1:  Type: ImageToName; D:0; IMAGE;  R: ");

            string json = File.ReadAllText(Path.Combine(app.Files, "quiz.json"));
            var levels = JArray.Parse(json);
            // The levels must be numbered 1 to count, in order.
            Assert.Equal(Enumerable.Range(1, count), levels.Select(l => (int)l["nr"]));
            var props = levels.SelectMany(l => l["qs"]).Select(q => (string)q["p"]).Where(p => p != null).Distinct().ToList();
            Assert.NotEmpty(props);
            Assert.All(props, p => Assert.Contains(p, new[] { "P17", "P27", "P135" }));
            Assert.All(levels, l => Assert.True(l["qs"].Count() > 2));
            // The screen's question total must equal the number of questions in the written file.
            app.WaitFor(" Q:" + levels.Sum(l => l["qs"].Count()) + " ~");

            string original = new StreamReader(typeof(QuizData.QuizData).Assembly.GetManifestResourceStream("QuizData.Data.quiz.json")).ReadToEnd();
            // Loads the generated levels into the shared Level state, then reloads the embedded
            // quiz.json, so later tests see the levels the app ships with.
            Level.Init(json).Wait();
            Assert.Equal(count, Level.AllLevels.Count);
            Assert.All(Level.AllLevels.SelectMany(l => l.Questions), q => Assert.NotEqual("", q.RightAnswerEntity.Label));
            Level.Init(original).Wait();
        }

        [Fact]
        public void A15_CategoryGeneratorSearchesGeneratesAndDeletes()
        {
            using var app = new AppProcess(AppProcess.Prefs("Debug"), platform: "UWP");
            app.Tap("<rocket>");
            app.Tap("> Generate Category >");
            app.WaitFor("CategoryName eintragen!");
            app.Tap("OK");
            app.WaitFor("-- Fertig");
            app.Tap("OK");

            app.Tap("Example");
            app.WaitFor("___Cats___");
            app.Tap("Search");
            app.WaitFor("alle: 6; geladen:5; starkGenug:5; noimage: 0; notfound:1");
            app.Tap("> Generate Category >");
            app.WaitFor("-- Fertig");
            app.Tap("OK");
            var cats = JObject.Parse(File.ReadAllText(Path.Combine(app.Files, "cat_001_Cats.json")));
            Assert.Equal(20, cats.Properties().Count(p => p.Name.StartsWith("name_")));
            Assert.Equal("Cats", (string)cats["name_de"]);
            var ids = cats["elements"].Select(e => (string)e["id"]).ToList();
            Assert.Equal(5, ids.Count);
            // Every element of the generated category needs an "img<id>.jpg" file in the app's
            // files folder.
            Assert.All(ids, id => Assert.True(File.Exists(Path.Combine(app.Files, "img" + id + ".jpg"))));
            var loaded = LoadBack(cats.ToString(), ids.Select(id => "QuizData.Data.img" + id + ".jpg").ToArray());
            Assert.Equal(new[] { "Chartreux", "Chausie", "Cornish Rex", "Devon Rex", "Donskoy" }, loaded.Entities.Select(e => e.Label));
            Assert.Equal("France", loaded.Entities[0].CLAIMS.Single(kv => kv.Key.Id == "P495").Value.Single().Label);

            string wiki = "https://de.wikipedia.org/wiki/";
            // The whole list goes as one input line, with each newline written as a backslash and
            // an n, because Send ends the line at a real newline.
            app.Send("type " + app.NumberAfter("Namen auf Deutsch!") + " " + "Cities#4#true#false\\n" + string.Join("\\n", new[] { "Wien", "Prag", "Warschau", "Lissabon", "Athen" }.Select(t => wiki + t))
                + "\\n\\nBreeds#0#true#true\\n" + string.Join("\\n", new[] { "Chartreux", "Chausie", "Cornish_Rex", "Devon_Rex", "Don_Sphynx", "Europäisch_Kurzhaar" }.Select(t => wiki + t)) + "\\n\\n");
            app.Tap("Generate All Cagegories");
            app.WaitFor("-- Fertig", 60);
            app.Tap("OK");
            var cities = JObject.Parse(File.ReadAllText(Path.Combine(app.Files, "cat_002_Cities.json")));
            // Ordering by length, then text, puts shorter ids first: Q270 and Q597 come before
            // Q1085 and Q1741.
            Assert.Equal(new[] { "Q270", "Q597", "Q1085", "Q1741" }, cities["elements"].Select(e => (string)e["id"]).OrderBy(i => i.Length).ThenBy(i => i));
            var breeds = JObject.Parse(File.ReadAllText(Path.Combine(app.Files, "cat_003_Breeds.json")))["elements"].Select(e => (string)e["id"]);
            Assert.Equal(5, breeds.Count());
            Assert.DoesNotContain("Q900006", breeds);

            app.Send("type " + app.NumberAfter("Namen auf Deutsch!") + " Vienna");
            app.Tap("Search");
            app.WaitFor("alle: 1; geladen:1;");

            app.Tap("DeleteUWPFolder");
            app.Tap("Yes");
            app.WaitForOutput("", 1);
            // Polls for up to 50 × 100 ms, five seconds, for the folder to be emptied.
            for (int i = 0; i < 50 && Directory.GetFiles(app.Files).Length > 0; i++)
                System.Threading.Thread.Sleep(100);
            Assert.Empty(Directory.GetFiles(app.Files));
        }

        [Fact]
        public void CategoryJsonRoundTrips()
        {
            // Single throws unless exactly one loaded category is named Capitals.
            var capitals = Category.AllCategories.Single(c => c.Name == "Capitals");
            var names = new Dictionary<string, string> { ["de"] = "Hauptstädte" };
            // Writes Capitals to JSON with a German name, loads it back, and compares labels,
            // claim counts and weights element by element.
            var again = LoadBack(capitals.getJSONObject(names).ToString());
            Assert.Equal(capitals.Entities.Select(e => e.Label), again.Entities.Select(e => e.Label));
            Assert.Equal(capitals.Entities.Select(e => e.CLAIMS.Count), again.Entities.Select(e => e.CLAIMS.Count));
            Assert.Equal(capitals.Entities.Select(e => e.getWeight()), again.Entities.Select(e => e.getWeight()));
        }
    }
}
