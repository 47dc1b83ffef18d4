/*
 * Holds one multiple-choice quiz question: a right answer entity, a list of wrong answer entities,
 * an optional property and, for property questions, lists of wrong answer values. Questions are
 * built either by the constructors, which QuestionSet calls, or by GetQuestion from a JSON object
 * whose short keys ToJObject writes, so those two must keep the same keys. GetQuestionText and
 * GetDontShowInAnswerText turn the stored parts into display text according to Type, and
 * FormatString gives a debug summary.
 */
using System.Collections.Generic; //List
using Xamarin.Forms;
using LannoTia.Tools;
using Newtonsoft.Json.Linq;
using System.Threading.Tasks;
using System.Linq;
using System.Text;

using static TranslatorLibrary.Translator.Dic;
using QuizGenerator02.Structure;

namespace QuizGenerator02.QuizStructure
{
    public class Question
    {
        /// <summary>
        /// One generator for all questions, so questions made in quick succession differ.
        /// </summary>
        static readonly System.Random random = new System.Random();

        /// <summary>
        /// ToJObject stores the ToString of these names and GetQuestion matches it back without
        /// regard to case, so renaming a member stops saved questions of that type from loading
        /// with it.
        /// </summary>
        public enum QuestionType
        {
            EntityToProps,
            PropToEntities,
            ImageToName,
            NameToImage,
            MapToEntitie,
            SoundToEntitie
        }

        /// <summary>
        /// Starts empty; the random-pick constructor fills it, while the other constructors and
        /// GetQuestion replace or append to it.
        /// </summary>
        public List<Entity> WrongAnswerEntities { get; set; } = new List<Entity>();

        public QuestionType Type { get; private set; }

        public Entity RightAnswerEntity { get; set; }

        public Propertie Prop { get; set; }

        /// <summary>
        /// When built by QuestionSet, entry i holds the claimed values of WrongAnswerEntities[i];
        /// it stays null for questions built without values, which ToJObject and GetQuestion treat
        /// as an absent 'v' key.
        /// </summary>
        private List<List<Value>> Values { get; set; }

        /// <summary>
        /// Set by the five-argument constructor and by GetQuestion; the other constructors leave it
        /// at 0.
        /// </summary>
        public long Difficult { get; private set; }

        public Question(QuestionType type, Entity entity, List<Entity> entities)
        {
            Type = type;
            RightAnswerEntity = entity;

            // Starts at a random index and walks the list circularly, skipping the right answer by
            // reference, until three wrong entities are taken, so the wrong answers are
            // consecutive entries of the list. It needs at least one other entity, and with fewer
            // than three others entries repeat; QuestionSet only calls it with more than three
            // entities.
            int offset = random.Next(0, entities.Count);
            while (true)
            {
                Entity e = entities[offset++ % entities.Count];
                if (e != RightAnswerEntity)
                {
                    WrongAnswerEntities.Add(e);
                    if (WrongAnswerEntities.Count == 3)
                        break;
                }
            }
        }

        /// <summary>
        /// Rebuilds a question written by ToJObject: 'd' difficulty, 't' type name, optional 'p'
        /// property id, 'r' right entity id, 'w' wrong entity ids and optional 'v' lists of value
        /// ids. The property and the values are fetched asynchronously, one after another.
        /// </summary>
        public static async Task<Question> GetQuestion(JObject json)
        {
            Question q = new Question();
            q.Difficult = (long)json.GetValue("d");

            string typeName = (string)json.GetValue("t");
            // If no member name matches, Type keeps its default, EntityToProps, the first enum
            // member.
            foreach (QuestionType type in System.Enum.GetValues(typeof(QuestionType)))
            {
                if (type.ToString().ToLower() == typeName.ToLower())
                    q.Type = type;
            }

            if (json.ContainsKey("p"))
                q.Prop = await Propertie.GetPropertie((string)json.GetValue("p"));
            q.RightAnswerEntity = Entity.getEntity((string)json.GetValue("r"));
            foreach (JToken wrongId in (JArray)json.GetValue("w"))
            {
                q.WrongAnswerEntities.Add(Entity.getEntity(wrongId.ToString()));
            }
            if (json.ContainsKey("v"))
            {
                JArray valueLists = (JArray)json.GetValue("v");
                // Keeps the nesting: each inner JSON array becomes one value list, in the same
                // order.
                q.Values = new List<List<Value>>();
                foreach (JToken valueList in valueLists)
                {
                    List<Value> values = new List<Value>();
                    foreach (JToken valueId in (JArray)valueList)
                    {
                        values.Add(await Value.GetValue((string)valueId));
                    }
                    q.Values.Add(values);
                }
            }
            return q;
        }

        /// <summary>
        /// Used by GetQuestion, which fills every property itself.
        /// </summary>
        private Question() { }

        public Question(QuestionType type, Entity entity, Propertie propertie, List<List<Value>> answers, List<Entity> wrongAnswerEntities)
        {
            Type = type;
            RightAnswerEntity = entity;
            Prop = propertie;
            Values = answers;
            WrongAnswerEntities = wrongAnswerEntities;
            // Difficulty adds the weights of the wrong entities, the property's weight and the
            // number of wrong value lists; e.g. entity weights 2, 3 and 5, property weight 4 and
            // three lists give 10 + 4 + 3 = 17.
            Difficult = EntityListWeight(WrongAnswerEntities)+propertie.getWeight()+answers.Count;
        }

        /// <summary>
        /// Asks which entity has the given property values; it stores no Values and leaves
        /// Difficult at 0.
        /// </summary>
        public Question(Entity entity, Propertie propertie, List<Entity> wrongAnswerEntities)
        {
            Type = QuestionType.PropToEntities;
            RightAnswerEntity = entity;
            Prop = propertie;
            WrongAnswerEntities = wrongAnswerEntities;
        }

        private static long EntityListWeight(List<Entity> entities)
        {
            return entities.Sum(item => item.getWeight());
        }

        public string GetDontShowInAnswerText()
        {
            // Returns the text the question already shows about the right answer: the entity name,
            // the property name or the first claimed value, by type. Any exception, such as a null
            // Prop or a missing claim, yields null, as do the other types.
            try
            {
                if (Type == QuestionType.NameToImage)
                    return RightAnswerEntity.Label;
                else if (Type == QuestionType.EntityToProps)
                    return Prop.Label;
                else if (Type == QuestionType.PropToEntities)
                    return RightAnswerEntity.CLAIMS[Prop].First().Label;
                else
                    return null;
            }
            catch (System.Exception)
            {
                return null;
            }
        }

        public string GetQuestionText()
        {
            string questionText = "";
            if (Type == QuestionType.ImageToName)
            {
                // Asks who or what is seen from the right entity's IsHuman flag, but falls back to
                // the neutral WhatYouSee when any wrong answer differs in that flag, since the
                // wording would otherwise single out the right answer.
                if (RightAnswerEntity.IsHuman)
                    questionText = WhoDoYouSee;
                else
                    questionText = WhatDoYouSee;
                foreach (Entity e in WrongAnswerEntities)
                {
                    if (RightAnswerEntity.IsHuman != e.IsHuman)
                    {
                        questionText = WhatYouSee;
                        break;
                    }
                }
            }
            else if (Type == QuestionType.NameToImage)
            {
                questionText = WhichPictureSuits + "\n'" + RightAnswerEntity.Label + "'";
            }
            else if (Type == QuestionType.EntityToProps)
            {
                questionText = RightAnswerEntity.Label + " '" + Prop.Label + "' ?";
            }
            else if (Type == QuestionType.PropToEntities)
            {
                // One value is quoted alone; several are joined by NiceString with a quote, a line
                // break and '&', so each value stands quoted on its own line.
                List<Value> values = RightAnswerEntity.CLAIMS[Prop];
                if (RightAnswerEntity.CLAIMS[Prop].Count == 1)
                    questionText = Prop.Label + " '" + values.First().Label + "' ?";
                else
                    questionText = Prop.Label + " '" + Value.NiceString(values, "'\n& '") + "' ?";
            }
            else if (Type == QuestionType.SoundToEntitie)
            {
                questionText = WhatDoYouHear;
            }
            else if (Type == QuestionType.MapToEntitie)
            {
                questionText = RightAnswerEntity.Label + " - " + Prop.Label + "?";
            }
            return questionText;
        }

        public JObject ToJObject()
        {
            // Writes the short keys GetQuestion reads; 'p' and 'v' are left out when Prop or
            // Values is null, and GetQuestion then leaves those unset.
            JObject json = new JObject();
            json.Add("d", Difficult);
            json.Add("t", Type.ToString());
            if (Prop != null)
                json.Add("p", Prop.Id);
            json.Add("r", RightAnswerEntity.Id);
            JArray wrongIds = new JArray();
            foreach (Entity e in WrongAnswerEntities)
            {
                wrongIds.Add(e.Id);
            }
            json.Add("w", wrongIds);
            if (Values != null)
            {
                JArray valueLists = new JArray();
                foreach (List<Value> subList in Values)
                {
                    JArray valueIds = new JArray();
                    foreach (Value v in subList)
                    {
                        valueIds.Add(v.Id);
                    }
                    valueLists.Add(valueIds);
                }
                json.Add("v", valueLists);
            }
            return json;
        }

        public override string ToString()
        {
            return FormatString();
        }

        public string FormatString(bool small = false)
        {
            // small joins the parts with '; ' for a one-line summary instead of line breaks.
            string br = small ? "; " : "\n";
            StringBuilder s = new StringBuilder();
            s.Append(" Type: " + Type.ToString() + "; D:" + Difficult + br);
            // Numbers the wrong answers F1, F2, … across whichever loop below runs.
            int ct = 1;
            // MapToEntitie and SoundToEntitie have no case, so only the header line is written for
            // them.
            switch (Type)
            {
                case QuestionType.EntityToProps:
                    // Shows the right answer's claimed values as R, then each wrong value list.
                    s.Append(RightAnswerEntity.GetLabel() + br + Prop.GetLabel() + br + " R:" + Value.NiceString(RightAnswerEntity.CLAIMS[Prop]) + br);
                    foreach (List<Value> values in Values)
                    {
                        s.Append(" F" + ct++ + ": " + Value.NiceString(values) + br);
                    }
                    break;
                case QuestionType.PropToEntities:
                    // Here the values are the question and the entities are the answers, so R and
                    // F name entities.
                    s.Append(Prop.GetLabel() + br+Value.NiceString(RightAnswerEntity.CLAIMS[Prop])+br+" R: "+ RightAnswerEntity.GetLabel() + br);
                    foreach (Entity entity in WrongAnswerEntities)
                    {
                        s.Append(" F" + ct++ + ": " + entity.Label + br);
                    }
                    break;
                case QuestionType.ImageToName:
                case QuestionType.NameToImage:
                    s.Append("IMAGE" + br + " R: " + RightAnswerEntity.GetLabel() + br);
                    foreach (Entity entity in WrongAnswerEntities)
                    {
                        s.Append(" F" + ct++ + ": " + entity.Label + br);
                    }
                    break;
            }
            return s.ToString();
        }

        /// <summary>
        /// Shows only the wrong-entity part of the difficulty sum.
        /// </summary>
        private string DebugDifficult() { return "(e:" + EntityListWeight(WrongAnswerEntities) + ")"; }
    }
}
