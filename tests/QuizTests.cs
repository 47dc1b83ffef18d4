/*
 * Checks the quiz model in the in-process app after Initialize.Init has loaded the bundled data:
 * categories and entities, levels, question sets built from images or properties, level scoring
 * against the stored record, and the shuffles that order answers. The constructor runs before
 * every test, so the data is loaded and the main loop settled each time.
 */
using System.Collections.Generic;
using System.Linq;
using BelveVex.Structure;
using LannoTia;
using Newtonsoft.Json.Linq;
using QuizGenerator02.QuizStructure;
using QuizGenerator02.Structure;
using QuizGenerator02.Tools;
using Xunit;

namespace QuizApp.Tests
{
    [Collection("in-process")]
    public class QuizTests
    {
        /// <summary>
        /// Init is waited on synchronously, then Settle runs the work left waiting on the main
        /// loop, so a test starts with complete data.
        /// </summary>
        public QuizTests()
        {
            InProcessApp.Ensure();
            Initialize.Init().Wait();
            InProcessApp.Settle();
        }

        /// <summary>
        /// Looked up on each use, so it reflects whatever AllCategories holds at that moment.
        /// </summary>
        static Category Capitals => Category.AllCategories.Single(c => c.Name == "Capitals");

        static Entity Berlin => Entity.GetEntityById("Q64");

        [Fact]
        public void TheDataLoadsWithEveryEntity()
        {
            // Sorting the name:count strings makes the check independent of load order.
            Assert.Equal(new[] { "Capitals:11", "Painters:10", "Ranks:6" }, Category.AllCategories.Select(c => c.Name + ":" + c.Entities.Count).OrderBy(s => s));
            Assert.True(Entity.GetEntityById("Q5582").IsHuman);
            Assert.Equal("Germany", Berlin.CLAIMS.Single(kv => kv.Key.Id == "P17").Value.Single().Label);
            Assert.Equal("country", Berlin.CLAIMS.Keys.First().Label);

            Assert.Equal(3, Level.AllLevels.Count);
            Assert.Equal(new[] { "Berlin", "Paris", "Tokyo", "Cairo" }, Level.AllLevels[0].Questions.Select(q => q.RightAnswerEntity.Label));
            Assert.Same(Capitals, Level.AllLevels[0].Questions[0].RightAnswerEntity.Cat);
            Assert.Contains(Module.AllModules, m => m.ShortAppName.Get() == "Painters" && m.names[BelveVex.Tools.Language.L_DE].Get() == "Maler");
        }

        [Fact]
        public void ImageSetsAskEveryPictureWithThreeOthers()
        {
            var sets = QuestionSet.GetImageQuestionSets(Capitals);
            // Eleven capitals yield sets of 4, 5 and 0 questions. With two painters added, the
            // thirteen entities yield 4, 5 and 4.
            Assert.Equal(new[] { 4, 5, 0 }, sets.Select(s => s.Questions.Count));
            var painters = Category.AllCategories.Single(c => c.Name == "Painters").Entities;
            Assert.Equal(new[] { 4, 5, 4 }, QuestionSet.GetImageQuestionSets(Capitals.Entities.Concat(painters.Take(2)).ToList()).Select(s => s.Questions.Count));
            var first = sets[0].Questions;
            Assert.Equal(new[] { Question.QuestionType.ImageToName, Question.QuestionType.NameToImage }, first.Take(2).Select(q => q.Type));
            Assert.Equal("Berlin", first[0].RightAnswerEntity.Label);
            // Every question needs three distinct wrong answers, none of them the right one.
            Assert.All(sets.SelectMany(s => s.Questions), q =>
            {
                Assert.Equal(3, q.WrongAnswerEntities.Distinct().Count());
                Assert.DoesNotContain(q.RightAnswerEntity, q.WrongAnswerEntities);
            });
        }

        [Fact]
        public void PropertySetsOfferThreeWrongAnswersWithDisjointValues()
        {
            // Questionable is static and may still hold a value from another test in this shared
            // process, so it is cleared first.
            QuestionSet.Questionable = null;
            // Berlin yields two questions per property, EntityToProps then PropToEntities, for P17
            // and then P30.
            var questions = new QuestionSet(Berlin, true).Questions;
            Assert.Equal(new[] { "EntityToProps P17", "PropToEntities P17", "EntityToProps P30", "PropToEntities P30" }, questions.Select(q => q.Type + " " + q.Prop.Id));
            foreach (var q in questions.Where(q => q.Type == Question.QuestionType.EntityToProps))
            {
                var right = Berlin.CLAIMS[q.Prop].Select(v => v.Id);
                // The wrong answers are read back from the serialized question: key "v" holds
                // three lists of value ids, one per wrong answer.
                var wrong = ((JArray)q.ToJObject()["v"]).Select(l => l.Select(v => (string)v).ToList()).ToList();
                Assert.Equal(3, wrong.Count);
                Assert.Equal(3, q.WrongAnswerEntities.Count);
                var all = wrong.SelectMany(l => l).Concat(right).ToList();
                // No id may appear twice across the wrong lists and the right values, so no wrong
                // answer shares a value with the right one or with another wrong one.
                Assert.Equal(all.Count, all.Distinct().Count());
            }
            Assert.Equal("continent 'Europe' ?", questions[3].GetQuestionText());
        }

        [Fact]
        public void LevelScoringKeepsTheRecordAndUnlocksTheNextLevel()
        {
            // One set of four questions, needing 2 points. Nr 7 ties the level to the stored
            // RecordL7 key and to LevelUnlock 7.
            var level = new Level(QuestionSet.GetImageQuestionSets(Capitals).Take(1).ToList(), Level.QType.image) { Nr = 7 };
            Assert.Equal(2, level.NeedPoints);
            RSPrefs.LevelUnlock.Set(7);
            RSPrefs.SetValue("RecordL7", 0);
            RSPrefs.AppPoints.Set(10);

            // Two right answers beat the record of 0. The record becomes 2, AppPoints rises by the
            // record's gain from 10 to 12, and LevelUnlock moves from 7 to 8.
            level.AnswerRight();
            level.AnswerRight();
            var result = level.GetResult();
            Assert.True(result.HighScore);
            Assert.Equal("winner", result.title);
            Assert.Equal("New record!\nLevel 8 unlocked!", result.result);
            Assert.Equal(2, level.Record);
            Assert.Equal(12, RSPrefs.AppPoints.Get());
            Assert.Equal(8, RSPrefs.LevelUnlock.Get());

            // After Reset, one right answer is below both NeedPoints and the record, so there is
            // no highscore, no points and the record stays 2.
            level.Reset();
            level.AnswerRight();
            result = level.GetResult();
            Assert.False(result.HighScore);
            Assert.Equal("Not good!", result.result);
            Assert.Equal(2, level.Record);
            Assert.Equal(12, RSPrefs.AppPoints.Get());

            // With LevelUnlock already at 9, four right answers give a perfect round and a record
            // of 4. That adds the gain of 2 (12 to 14) and leaves LevelUnlock at 9, though the
            // text still names level 8.
            RSPrefs.LevelUnlock.Set(9);
            level.Reset();
            for (int i = 0; i < 4; i++)
                level.AnswerRight();
            result = level.GetResult();
            Assert.Equal("winner", result.title);
            Assert.Equal("New record!\nA perfect round!\nLevel 8 unlocked!", result.result);
            Assert.Equal(9, RSPrefs.LevelUnlock.Get());
            Assert.Equal(14, RSPrefs.AppPoints.Get());
            // Restoring LevelUnlock to 1 keeps later tests in the shared process from starting
            // with levels unlocked.
            RSPrefs.LevelUnlock.Set(1);
        }

        [Fact]
        public void ACategoryLoadedAgainKeepsItsEntitiesOnce()
        {
            // Reads the ranks data straight from the embedded resources of the QuizData assembly.
            string text = new System.IO.StreamReader(typeof(QuizData.QuizData).Assembly.GetManifestResourceStream("QuizData.Data.cat_000_Rang.json")).ReadToEnd();
            var ranks = new Category(text);
            ranks.initCategory().Wait();
            // A second init with a language code must not duplicate entities or register the
            // category twice. The category is removed afterwards so later tests see the original
            // list.
            ranks.initCategory("de").Wait();
            InProcessApp.Settle();
            Assert.Equal(6, ranks.Entities.Count);
            Assert.Single(Category.AllCategories, c => c == ranks);
            Category.AllCategories.Remove(ranks);
        }

        [Fact]
        public void ShuffleSpreadsShortListsAndStartsDiverse()
        {
            // Called with false, the order is fixed and can be compared exactly: the two B are
            // spread among ten A as AAABAAABAAAA.
            var spread = Shuffle.ShuffleEvenly(new List<List<string>> { Enumerable.Repeat("A", 10).ToList(), new List<string> { "B", "B" } }, false);
            Assert.Equal("AAABAAABAAAA", string.Concat(spread));
            // One item from each list comes first (ABC), then the rest follow (ACA).
            var diverse = Shuffle.ShuffleStartDiverse(new List<List<string>> { new List<string> { "A", "A", "A" }, new List<string> { "B" }, new List<string> { "C", "C" } }, false);
            Assert.Equal("ABCACA", string.Concat(diverse));
            // With the default argument only the length is checked: all nine items are kept.
            Assert.Equal(9, Shuffle.ShuffleEvenly(new List<List<int>> { new List<int> { 1, 1, 1, 1 }, new List<int> { 2, 2 }, new List<int> { 3, 3, 3 } }).Count);
        }
    }
}
