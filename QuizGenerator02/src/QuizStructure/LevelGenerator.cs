/*
 * Builds, orders, numbers and saves the full list of quiz levels across all categories. For each
 * category, Generate first resets and fills the static QuestionSet.Questionable. It then turns
 * image, group, mixed, per-property and per-entity question lists into levels of growing size
 * through GenerateLevelFromQuestion and AddLevel. AddLevel raises NewLevelEvent for each level it
 * keeps. The category lists are then taken in turn by a rotating slot into one list, numbered from
 * 1 and converted to JSON. That JSON is written to quiz.json and read back into the returned Level
 * objects. Finished and a main-thread alert mark the end.
 */
using QuizGenerator02.Structure;
using QuizGenerator02.Tools;
using LannoTia;
using LannoTia.Tools;
using BelveVex;
using BelveVex.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace QuizGenerator02.QuizStructure
{
    internal class LevelGenerator
    {
        /// <summary>
        /// Filled only by AddLevel(Level). Generate declares a local list with the same name, which
        /// hides this field inside Generate.
        /// </summary>
        private List<Level> output;

        /// <summary>
        /// Raised for each level AddLevel keeps, while levels are being built. These objects are
        /// not the ones returned, because Generate rebuilds its result from JSON.
        /// </summary>
        public event GenerateNewLevelDelegate NewLevelEvent;

        /// <summary>
        /// Receives the final numbered list after quiz.json has been written.
        /// </summary>
        public event FinishedEventDelegate Finished;

        /// <summary>
        /// Flattens the sets, keeping set order and question order.
        /// </summary>
        private List<Question> ToQuestions(List<QuestionSet> sets)
        {
            var qs = new List<Question>();
            foreach (var set in sets)
            {
                qs.AddRange(set.Questions);
            }
            return qs;
        }

        /// <summary>
        /// Keeps each right-answer entity once, in order of first appearance, using List.Contains
        /// equality.
        /// </summary>
        private List<Entity> GetEntities(List<Question> qs)
        {
            var output = new List<Entity>();
            foreach (var q in qs)
            {
                if (!output.Contains(q.RightAnswerEntity))
                {
                    output.Add(q.RightAnswerEntity);
                }
            }
            return output;
        }

        public async Task<List<Level>> Generate(ContentPage cp)
        {
            var AllStdLevels = new Dictionary<Category, List<Level>>();
            var AllImageLevels = new Dictionary<Category, List<Level>>();
            var AllGroupLevels = new Dictionary<Category, List<Level>>();
            var AllPropsLevels = new Dictionary<Category, List<Level>>();
            var AllEntityLevels = new Dictionary<Category, List<Level>>();

            foreach (Category cat in Category.AllCategories)
            {
                // Cleared before InitQuestionable so that the previous category's list is not used
                // for this one.
                QuestionSet.Questionable = null;
                int ans = await QuestionSet.InitQuestionable(cp, cat);

                // Image levels are built before the ans check, so a category with ans 0 still gets
                // image levels and nothing else.
                var imgLevel = new List<Level>();
                var questions = ToQuestions(QuestionSet.GetImageQuestionSets(cat, false));
                GenerateLevelFromQuestion(ref imgLevel, questions, TranslatorLibrary.Translator.Dic.ImageSpecial, Level.QType.image, 1.25, 4);
                imgLevel.Sort((a, b) => a.Difficulty - b.Difficulty);
                if (imgLevel.Count > 0)
                {
                    AllImageLevels.Add(cat, imgLevel);
                }

                if (ans == 0)
                {
                    continue;
                }

                // Collects properties that have exactly one value on at least one quiz entity,
                // once each. Properties listed in Questionable or NotQuestionableList are left
                // out.
                var singleValueProps = new List<Propertie>();
                foreach (var ent in cat.Entities)
                {
                    if (Config.NoQuizEntities.Contains(ent.Id))
                    {
                        continue;
                    }
                    foreach (KeyValuePair<Propertie, List<Value>> kv in ent.CLAIMS)
                    {
                        if (QuestionSet.Questionable != null && QuestionSet.Questionable.Any(a => a.Id == kv.Key.Id))
                        {
                            continue;
                        }
                        if (kv.Value.Count == 1 && !singleValueProps.Contains(kv.Key) && !Config.NotQuestionableList.Contains(kv.Key.Id))
                        {
                            singleValueProps.Add(kv.Key);
                        }
                    }
                }


                var PartLevels = new List<List<Level>>();
                foreach (var prop in singleValueProps)
                {
                    // Only properties listed in withGroupsIds give group levels. Their entities
                    // are grouped by that single value.
                    if (Config.withGroupsIds.Contains(prop.Id))
                    {
                        var groups = new Dictionary<Value, List<Entity>>();
                        foreach (var ent in cat.Entities)
                        {
                            if (Config.NoQuizEntities.Contains(ent.Id))
                            {
                                continue;
                            }
                            if (ent.CLAIMS.ContainsKey(prop) && ent.CLAIMS[prop].Count == 1)
                            {
                                if (groups.ContainsKey(ent.CLAIMS[prop][0]))
                                {
                                    groups[ent.CLAIMS[prop][0]].Add(ent);
                                }
                                else
                                {
                                    groups.Add(ent.CLAIMS[prop][0], new List<Entity>() { ent });
                                }
                            }
                        }
                        var pLevels = new List<List<Level>>();
                        int maxCount = 0;
                        foreach (var group in groups)
                        {
                            if (group.Value.Count > maxCount)
                            {
                                maxCount = group.Value.Count;
                            }
                        }
                        foreach (var group in groups)
                        {
                            // Keeps groups with at least two entities that are smaller than the
                            // largest group, or the group when it is the only one. Sizes 5, 3 and
                            // 1 keep only the 3-entity group. Groups tied for the largest size are
                            // all skipped.
                            if (group.Value.Count > 1 && (group.Value.Count < maxCount || groups.Count == 1))
                            {
                                var levels0 = new List<Level>();
                                var questionsI = ToQuestions(QuestionSet.GetImageQuestionSets(group.Value, false));
                                var questionsG = ToQuestions(QuestionSet.GetPropertieQuestionSet(group.Value, false, prop));
                                // The group's property questions and image questions are mixed
                                // into one list, and its levels are named by the property label
                                // and the shared value.
                                var qs = Shuffle.ShuffleEvenly(new List<List<Question>>() { questionsG, questionsI });
                                if (qs.Count != 0)
                                {
                                    GenerateLevelFromQuestion(ref levels0, qs, prop.Label + " " + group.Key, Level.QType.groupSpecial, 1.5, 10);
                                    pLevels.Add(levels0);
                                }
                            }
                        }
                        PartLevels.Add(Shuffle.ShuffleStartDiverse(pLevels));
                    }
                }
                // The result is appended to PartLevels after being built from it; only groupLevels
                // is stored for the category.
                var groupLevels = Shuffle.ShuffleStartDiverse(PartLevels);
                PartLevels.Add(groupLevels);

                // Mixed levels combine the category's property questions with the image questions
                // built above.
                var propertyQuestions = ToQuestions(QuestionSet.GetPropertieQuestionSet(cat, false));
                var mixedQuestions = Shuffle.ShuffleEvenly(new List<List<Question>>() { propertyQuestions, questions });
                var stdLevels = new List<Level>();
                GenerateLevelFromQuestion(ref stdLevels, mixedQuestions, TranslatorLibrary.Translator.Dic.Random, Level.QType.mixed, 1.25, 4);

                // Splits the property questions into one list per asked property.
                var PrpSeparatedLevel = new Dictionary<Propertie, List<Question>>();
                foreach (Question q in propertyQuestions)
                {
                    if (PrpSeparatedLevel.ContainsKey(q.Prop))
                    {
                        PrpSeparatedLevel[q.Prop].Add(q);
                    }
                    else
                    {
                        PrpSeparatedLevel.Add(q.Prop, new List<Question>() { q });
                    }
                }

                var propertyLevels = new List<List<Level>>();
                foreach (KeyValuePair<Propertie, List<Question>> kv in PrpSeparatedLevel)
                {
                    var levels0 = new List<Level>();
                    // The growth factor rises with the number of properties, 1.25^n: with 3
                    // properties it is about 1.95, giving fewer and faster-growing levels for each
                    // property.
                    GenerateLevelFromQuestion(ref levels0, kv.Value, kv.Key.Label, Level.QType.propertieSpecial, Math.Pow(1.25, PrpSeparatedLevel.Count), 4);
                    levels0.Sort((a, b) => a.Difficulty - b.Difficulty);
                    propertyLevels.Add(levels0);
                }


                var shuffledPropertyLevels = Shuffle.ShuffleStartDiverse(propertyLevels);
                var entityLevels = new List<Level>();
                foreach (Entity e in cat.Entities)
                {
                    // One candidate level per entity. AddLevel drops entities with two or fewer
                    // questions.
                    AddLevel(ref entityLevels, new QuestionSet(e, false, null).Questions, Level.QType.entitSpecial, e.Label);
                }
                entityLevels.Sort((a, b) => a.Difficulty - b.Difficulty);

                stdLevels.Sort((a, b) => a.Difficulty - b.Difficulty);

                AllStdLevels.Add(cat, stdLevels);
                AllGroupLevels.Add(cat, groupLevels);
                AllPropsLevels.Add(cat, shuffledPropertyLevels);
                AllEntityLevels.Add(cat, entityLevels);
            }

            List<Level> output = new List<Level>();
            int rotation = 0;
            bool hasMore;
            int emptyPasses = 0;
            do
            {
                hasMore = false;
                foreach (var cat in Category.AllCategories)
                {
                    var levelList = new List<Level>();
                    // rotation increases across categories as well as rounds, so each category's
                    // slot moves on one step per visit. Slots 0, 3 and 5 take image levels,
                    // giving image levels three turns in seven.
                    int slot = rotation++ % 7;

                    switch (slot)
                    {
                        case 0:
                            // A category missing from a dictionary gives null, and that slot
                            // yields nothing this visit.
                            levelList = AllImageLevels.ContainsKey(cat) ? AllImageLevels[cat] : null;
                            break;
                        case 1:
                            levelList = AllGroupLevels.ContainsKey(cat) ? AllGroupLevels[cat] : null;
                            break;
                        case 2:
                            levelList = AllStdLevels.ContainsKey(cat) ? AllStdLevels[cat] : null;
                            break;
                        case 3:
                            levelList = AllImageLevels.ContainsKey(cat) ? AllImageLevels[cat] : null;
                            break;
                        case 4:
                            levelList = AllPropsLevels.ContainsKey(cat) ? AllPropsLevels[cat] : null;
                            break;
                        case 5:
                            levelList = AllImageLevels.ContainsKey(cat) ? AllImageLevels[cat] : null;
                            break;
                        case 6:
                            levelList = AllEntityLevels.ContainsKey(cat) ? AllEntityLevels[cat] : null;
                            break;
                    }

                    // Taking the first element yields the easiest remaining level, since the lists
                    // were sorted by Difficulty. The loop stops after seven passes in a row in
                    // which no list gave a level, so each category's every slot was looked at.
                    if (levelList != null && levelList.Count > 0)
                    {
                        output.Add(levelList[0]);
                        // Removing from the stored list is what moves each category through its
                        // levels over later rounds.
                        levelList.Remove(levelList[0]);
                        hasMore = true;
                    }
                }
                emptyPasses = hasMore ? 0 : emptyPasses + 1;
            } while (emptyPasses < 7);

            var joutput = new Newtonsoft.Json.Linq.JArray();

            int i = 0;
            foreach (var l in output)
            {
                // Numbers start at 1 in interleaved order; Level.Record and the unlock logic key
                // on these numbers.
                l.Nr = ++i;
                joutput.Add(l.ToJObject());
            }

            // The list is rebuilt from the JSON, so the returned levels match what loading
            // quiz.json later gives, including question order.
            output.Clear();

            foreach (Newtonsoft.Json.Linq.JObject jl in joutput)
            {
                output.Add(await Level.GetLevel(jl));
            }

            var filename = PlatformTools.GetPath("quiz.json");
            EVRERENFiles.OverwriteIfChanges(filename, joutput.ToString());
            Log.Trace("filename: " + filename);

            Finished?.Invoke(output);


            // DisplayAlert must run on the UI thread. i now holds the number of levels.
            Device.BeginInvokeOnMainThread(() =>
            {
                cp.DisplayAlert("Fertig", "level: " + i, "OK");
            });


            return output;
        }

        /// <summary>
        /// Walks the questions cyclically and cuts a level each time the chunk reaches minQs,
        /// growing minQs by factor up to 25 and by 10 after that. It stops when a chunk would hold
        /// at least 75% of all the questions. With 20 questions, factor 1.25 and minQs 4, the
        /// levels hold 4, 5, 7, 8, 10 and 13 questions, the later ones wrapping to the start, and
        /// then one last level with all 20.
        /// </summary>
        private void GenerateLevelFromQuestion(ref List<Level> levels, List<Question> questions, string name, Level.QType type, double factor = 1.25, double minQs = 4)
        {
            if (questions.Count == 0)
            {
                return;
            }
            int qPos = 0;
            var qs = new List<Question>();
            while (true)
            {
                qs.Add(questions[qPos % questions.Count]);
                if (qs.Count >= minQs)
                {
                    if (qs.Count >= questions.Count * 0.75)
                    {
                        break;
                    }
                    AddLevel(ref levels, qs, type);
                    qs = new List<Question>();
                    if (minQs <= 25)
                    {
                        minQs *= factor;
                    }
                    else
                    {
                        minQs += 10;
                    }
                }
                qPos++;
            }
            // The stopped chunk is dropped and replaced by a level with every question. When the
            // chunk already holds as many questions as the list, the full level is added only if
            // no level was made.
            if (qs.Count < questions.Count)
            {
                AddLevel(ref levels, questions, type);
            }
            else
            {
                if (levels.Count == 0)
                {
                    AddLevel(ref levels, questions, type);

                }
            }
        }

        /// <summary>
        /// Builds one level with the given name plus " XXL" and adds it to the output field through
        /// AddLevel(Level).
        /// </summary>
        private void AddLevels(string name, List<QuestionSet> set, Level.QType type)
        {
            AddLevel(new Level(set, type, name + " XXL"));
        }

        private void AddLevels(string name, List<Question> qs, Level.QType type)
        {
            AddLevels(name, new List<QuestionSet>() { new QuestionSet(qs) }, type);
        }

        /// <summary>
        /// The Level constructor runs InitLevel, so the questions are reordered. A level with two
        /// or fewer questions is dropped without raising an event.
        /// </summary>
        private void AddLevel(ref List<Level> level, List<Question> qs, Level.QType type, string name = "")
        {
            var l = new Level(new List<QuestionSet>() { new QuestionSet(qs) }, type, name);
            if (l.Questions.Count > 2)
            {
                level.Add(l);
                NewLevelEvent?.Invoke(l);
            }
        }

        /// <summary>
        /// Adds to the output field and raises NewLevelEvent, with no minimum size check.
        /// </summary>
        private void AddLevel(Level l)
        {
            output.Add(l);
            NewLevelEvent?.Invoke(l);
        }

        public delegate void GenerateNewLevelDelegate(Level level);

        public delegate void FinishedEventDelegate(List<Level> levels);
    }
}
