/*
 * Groups generated questions into sets and decides which properties may be asked about. Image sets
 * come from GetImageQuestionSets, which chunks the entities that have an image into growing
 * groups; property sets come from GetPropertieQuestionSet, one per entity, through the constructor
 * that finds wrong answers with disjoint values. InitQuestionable should run before property sets
 * are built: it fills the static Questionable list, which the property constructor uses as a
 * filter, while a null list lets every property through on Config.IsQuestionable alone.
 */
using System;
using System.Linq;
using System.Text;
using System.Collections.Generic; //List

using QuizGenerator02.Structure;
using System.Threading.Tasks;
using LannoTia.Tools;
using Xamarin.Forms;

namespace QuizGenerator02.QuizStructure
{
    public class QuestionSet
    {
        public enum SetType
        {
            entity,
            images
        }
        /// <summary>
        /// Only the image constructor sets this to images; every other set keeps the default,
        /// entity.
        /// </summary>
        private SetType type;
        public List<Question> Questions {
            get
            {
                return questions;
            }
            private set
            {
                questions = value;
            }
        }

        public static List<QuestionSet> GetPropertieQuestionSet(Category cat, bool infinity = false, Propertie without = null)
        {
            // This overload always asks property-to-entity questions as well.
            return GetPropertieQuestionSet(cat.Entities, infinity, without,true);
        }
        public static List<QuestionSet> GetPropertieQuestionSet(List<Entity> entities, bool infinity = false, Propertie without = null,bool askPropertieToEntitie = true)
        {
            List<QuestionSet> qs = new List<QuestionSet>();
            // Each entity gets its own set, which holds no questions if none of its properties
            // finds three wrong answers.
            foreach (Entity entity in entities)
            {
                qs.Add(new QuestionSet(entity, askPropertieToEntitie, without));
            }
            return qs;
        }

        public static List<QuestionSet> GetImageQuestionSets(Category cat, bool infinity = false)
        {
            return GetImageQuestionSets(cat.Entities, infinity);
        }

        public static List<QuestionSet> GetImageQuestionSets(List<Entity> entities, bool infinity = false)
        {
            List<QuestionSet> qs = new List<QuestionSet>();
            // Heaviest entities first; the filter keeps that order, so the earlier, smaller sets
            // take the heaviest entities.
            List<Entity> sortedEntities = entities.OrderBy(a => -1 * a.getWeight()).ToList();
            sortedEntities = sortedEntities.Where(a => !string.IsNullOrEmpty(a.Image)).ToList();
            int maxEntities = 4;
            int ct = 0;
            List<Entity> currentList = new List<Entity>();
            foreach (Entity e in sortedEntities)
            {
                currentList.Add(e);
                ct++;
                // Without infinity, a set is closed when it reaches maxEntities, which then grows
                // by one, so sets hold 4, 5, 6, … entities. The last entity always closes a set,
                // because ct counts every entity taken so far. With infinity, only that condition
                // closes a set, so all entities go into one.
                if (currentList.Count == maxEntities && !infinity || ct == sortedEntities.Count)
                {
                    // E.g. 12 entities without infinity give sets of 4, 5 and 3; a set of three or
                    // fewer gets no questions, as the list constructor needs more than three
                    // entities.
                    qs.Add(new QuestionSet(currentList));
                    currentList = new List<Entity>();
                    maxEntities++;
                }
            }
            return qs;
        }

        private List<Question> questions = new List<Question>();

        /// <summary>
        /// Both bounds are 3: the search stops at three wrong answers and a question is only made
        /// with exactly three.
        /// </summary>
        private int minWrongAnswers = 3;
        private int maxWrongAnswers = 3;

        public QuestionSet(List<Question> questions)
        {
            Questions = questions;
        }

        public QuestionSet(List<Entity> answers)
        {
            type = SetType.images;
            int offset = 0;
            // More than three entries leave each question's random pick at least three others to
            // choose from, when the entries are distinct.
            if (answers.Count > 3)
            {
                foreach (Entity entity in answers)
                {
                    // Alternates ImageToName and NameToImage by position; every entity is the
                    // right answer once, with the whole list as the pool of wrong answers.
                    Questions.Add(new Question((offset++ % 2 == 0) ? Question.QuestionType.ImageToName : Question.QuestionType.NameToImage, entity, answers));
                }
            }
        }

        /// <summary>
        /// When set, the property constructor skips every property whose id is not in this list.
        /// </summary>
        public static List<Propertie> Questionable { get; set; }

        public static async Task<int> InitQuestionable(ContentPage cp, Category cat)
        {
            try { 
            // Rebuilt from scratch on each call.
            Questionable = new List<Propertie>();
            // Maps each property to value lists that share no value with one another, gathered
            // over all entities of the category.
            Dictionary<Propertie, List<List<Value>>> d = new Dictionary<Propertie, List<List<Value>>>();
            foreach (Entity e in cat.Entities)
            {
                foreach (KeyValuePair<Propertie, List<Value>> kv in e.CLAIMS)
                {
                    if (d.ContainsKey(kv.Key))
                    {
                        // newList turns true when the claim shares any value with a list already
                        // kept, and the claim is then skipped; e.g. [A], [B], [A, C], [D] keeps
                        // three lists, since [A, C] shares A.
                        bool newList = false;
                        foreach(List<Value> subList in d[kv.Key])
                        {
                            foreach (Value value in subList)
                            {
                                if (kv.Value.Contains(value))
                                {
                                    newList = true;
                                }
                            }
                        }
                        if (!newList)
                            d[kv.Key].Add(kv.Value);
                    }
                    else
                        d.Add(kv.Key, new List<List<Value>> { kv.Value });
                }
            }
            foreach (KeyValuePair<Propertie, List<List<Value>>> kv in d)
            {
                // Four disjoint lists are needed so that one right answer and three wrong answers
                // can all differ.
                if (kv.Value.Count >= 4 && !Config.NotQuestionableList.Contains(kv.Key.Id))
                {
                    // The alert text lists each kept value list with its size and labels.
                    StringBuilder sb = new StringBuilder("Answers: " + kv.Value.Count);
                    foreach (List<Value> values in kv.Value)
                    {
                        sb.Append("\n" + values.Count + ": ");
                        foreach (Value v in values)
                        {
                            sb.Append(v.Label + ", ");
                        }
                    }
                    if (!Questionable.Contains(kv.Key))
                    {
                        // Forced ids are taken without asking; otherwise the user decides in an
                        // alert, and the awaited dialogs appear one at a time.
                        bool isQuestion = Config.ForceQuestionableList.Contains(kv.Key.Id);
                        if (!isQuestion)
                            isQuestion = await cp.DisplayAlert(kv.Key.Label + " (" + kv.Key.Id + ") " + cat.Name, sb.ToString(), "IsQuestion", "Dont Ask");
                        // A refusal adds the id to Config.NotQuestionableList, so later calls skip
                        // the property without asking again.
                        if (isQuestion)
                        {
                            Questionable.Add(kv.Key);
                        }
                        else
                            Config.NotQuestionableList.Add(kv.Key.Id); 
                    }
                }
            }
            }catch(Exception e)
            {
                // Errors are only logged; the count of properties gathered up to that point is
                // still returned.
                Log.Trace(e.Message +" " +e.StackTrace);
            }
            return Questionable.Count;
        }

        /// <summary>
        /// Builds questions about askOnly for each qualifying property: an EntityToProps question
        /// with three wrong value lists, plus a PropToEntities question with the same wrong
        /// entities when askPropertieToEntities is true.
        /// </summary>
        public QuestionSet(Entity askOnly, bool askPropertieToEntities, Propertie without = null)
        {
            foreach (KeyValuePair<Propertie, List<Value>> kv in askOnly.CLAIMS)
            {
                Propertie inputProp = kv.Key;
                if (Config.IsQuestionable(inputProp.Id))
                {
                    // without is compared with ==, and properties missing from a set Questionable
                    // list are skipped by id.
                    if (inputProp == without)
                        continue;
                    if (Questionable != null && !Questionable.Any(a => a.Id == inputProp.Id))
                        continue;
                    List<Value> inputValues = kv.Value;
                    List<List<Value>> wrongValues = new List<List<Value>>();
                    Random rng = new Random();
                    // Shuffles the category's entities so that the wrong answers are drawn in
                    // random order.
                    List<Entity> newList = askOnly.Cat.Entities.OrderBy(a => rng.Next()).ToList();
                    List<Entity> wrongEntities = new List<Entity>();
                    foreach (Entity subEntity in newList)
                    {
                        // A candidate must be another entity with a claim for the same property.
                        if (subEntity.Id != askOnly.Id && subEntity.CLAIMS.ContainsKey(inputProp))
                        {
                            bool anyValue = false;
                            List<Value> values = subEntity.CLAIMS[inputProp];
                            // The candidate is rejected if any of its values appears among the
                            // right answer's values or in a wrong list already taken, so no two
                            // answer options share a value.
                            foreach (Value valueI in values)
                            {
                                if (inputValues.Contains(valueI))
                                    anyValue = true;
                                else
                                {
                                    foreach (List<Value> subValues in wrongValues)
                                    {
                                        if (subValues.Contains(valueI))
                                        {
                                            anyValue = true;
                                            break;
                                        }
                                    }
                                }
                                if (anyValue)
                                    break;
                            }
                            if (!anyValue)
                            {
                                wrongEntities.Add(subEntity);
                                wrongValues.Add(values);
                                if (wrongValues.Count >= maxWrongAnswers)
                                    break;
                            }
                        }
                    }
                    // Fewer than three disjoint candidates means no question for this property.
                    if (wrongValues.Count == minWrongAnswers)
                    {
                        Questions.Add(new Question(Question.QuestionType.EntityToProps, askOnly, inputProp, wrongValues, wrongEntities));
                        if (askPropertieToEntities && wrongEntities.Count >= 3)
                        {
                            Questions.Add(new Question(askOnly, inputProp, wrongEntities));
                        }
                    }
                }
            }
        }

        public override string ToString()
        {
            StringBuilder s = new StringBuilder();
            // The header names the set type and question count, then each question follows,
            // numbered from 1.
            s.Append(" QSetType: " + type + " (" + Questions.Count + "Fragen)\n\n\n\n");
            int ct = 1;
            foreach (Question q in Questions)
            {
                s.Append(ct++ + ": " + q.ToString() + "\n\n");
            }
            return s.ToString();
        }

    }
}
