/*
 * Models one quiz level: its ordered questions, the state of a running round, and a best score and
 * unlock state kept in RSPrefs. A level is built in one of two ways. The constructors take
 * question sets and reorder them through InitLevel. GetLevel reads a JSON object, and Init fills
 * the static AllLevels from a JSON array. During play, Reset clears the round, NextQuestion hands
 * out questions in order, AnswerRight counts points, and GetResult compares the round with the
 * stored record. The Record setter that GetResult calls adds to the app's point total and raises
 * the unlock value. The display properties derive colours, labels and a preview image from qType,
 * Nr and that unlock value.
 */
using Newtonsoft.Json.Linq;
using QuizGenerator02.Structure;
using QuizGenerator02.Tools;
using LannoTia;
using LannoTia.Tools;
using BelveVex;
using BelveVex.Tools;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using TranslatorLibrary;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace QuizGenerator02.QuizStructure
{
    public class Level
    {
        /// <summary>
        /// Filled by Init, which replaces the whole list on each call.
        /// </summary>
        public static List<Level> AllLevels;

        /// <summary>
        /// The current level is the one whose Nr equals the stored unlock value, that is, the next
        /// level to be won.
        /// </summary>
        public bool CurrentLevel => RSPrefs.LevelUnlock.Get() == Nr;
        public Xamarin.Forms.Color CurrentLevelColor => CurrentLevel ? Config.MainColor : Xamarin.Forms.Color.White;
        public Xamarin.Forms.Color CurrentLevelTextColor => CurrentLevel ? Xamarin.Forms.Color.White : Xamarin.Forms.Color.Black;

        /// <summary>
        /// Source question sets. GetLevel sets them to a single set wrapping the loaded questions,
        /// and ShortString reports their count.
        /// </summary>
        private QuestionSet[] sets;

        /// <summary>
        /// Correct answers in the running round: raised by AnswerRight, cleared by Reset and read
        /// by GetResult.
        /// </summary>
        public long currentPoints = 0;

        public List<Question> Questions { get; set; } = new List<Question>();

        /// <summary>
        /// The label depends only on qType: three kinds share Special. ToJObject writes it out, but
        /// GetLevel does not read it back.
        /// </summary>
        public string Name { get
            {
                switch (qType)
                {
                    case QType.entitSpecial:
                        return Translator.Dic.Special;
                    case QType.groupSpecial:
                        return Translator.Dic.Special;
                    case QType.image:
                        return Translator.Dic.ImageSpecial;
                    case QType.mixed:
                        return Translator.Dic.Random;
                    case QType.propertieSpecial:
                        return Translator.Dic.Special;
                }
                return "";
            }
        }
        public long Nr { get; set; }
        public string ReadableNr => Nr <= 0 ? "" : Translator.Dic.Level[0] + " " + Nr;

        /// <summary>
        /// Builds a new list on every access, one right-answer entity per question in question
        /// order, with duplicates kept.
        /// </summary>
        public List<Entity> Entities
        {
            get
            {
                var entities = new List<Entity>();
                foreach (Question q in Questions)
                {
                    entities.Add(q.RightAnswerEntity);
                }
                return entities;
            }
        }

        /// <summary>
        /// Needs at least one question, because it indexes the first entity.
        /// </summary>
        public bool ShowSmiley => Entities[0].ShowSmiley;
        private Xamarin.Forms.ImageSource previewImageSource;

        /// <summary>
        /// For example, a mixed level with record 5 and 12 questions shows the Random label, a line
        /// break, then "5 / 12" and the Points word.
        /// </summary>
        public string QDescription => $"{TypeTranslation}\n{Record} / {Questions.Count} {Translator.Dic.Points}";

        /// <summary>
        /// LevelGenerator sorts levels by this value, so a longer level counts as harder.
        /// </summary>
        public int Difficulty => Questions.Count;

        /// <summary>
        /// Overwritten by the "qtime" value in GetLevel.
        /// </summary>
        public int questionTime = 15;

        /// <summary>
        /// Index of the question NextQuestion returns next.
        /// </summary>
        public int CurrentQuestionNr { get; set; } = 0;

        /// <summary>
        /// Starts a new round; the stored Record is left unchanged.
        /// </summary>
        public void Reset()
        {
            currentPoints = 0;
            CurrentQuestionNr = 0;
        }

        /// <summary>
        /// The first image found is cached. The search starts at entity index Nr modulo the entity
        /// count, so levels over the same entities tend to show different images: Nr 7 with 4
        /// entities tries indexes 3, 0, 1, 2. If no right answer has an image, wrong answers are
        /// tried. If nothing is found, the result stays null and the search runs again on the next
        /// access.
        /// </summary>
        public Xamarin.Forms.ImageSource PreviewImage
        {
            get
            {
                if (previewImageSource == null)
                {
                    for (int i = 0; i < Entities.Count; i++)
                    {
                        if (previewImageSource != null)
                        {
                            break;
                        }
                        SetImage(Entities[(int)((Nr + i) % Entities.Count)]);
                    }
                    if (previewImageSource == null)
                    {
                        foreach (var question in Questions)
                        {
                            foreach (var entity in question.WrongAnswerEntities)
                            {
                                // The break leaves only the inner loop; later questions' loops
                                // then stop at once because the image is already set.
                                if (previewImageSource != null)
                                {
                                    break;
                                }
                                SetImage(entity);
                            }
                        }
                    }
                }

                // Entities with an empty or null Image are skipped, so the search goes on to the
                // next candidate.
                void SetImage(Entity i)
                {
                    if (!string.IsNullOrEmpty(i.Image))
                    {
                        previewImageSource = i.ImageSource;
                    }
                }
                return previewImageSource;
            }
        }

        /// <summary>
        /// Static, so it is computed once and shared by every level.
        /// </summary>
        private static long displayWidth=0;

        /// <summary>
        /// Green when every question has been answered correctly. Red when Nr is at or above the
        /// unlock value, meaning the current or a locked level. Orange otherwise. With an unlock
        /// value of 5, level 5 is red and a partly scored level 4 is orange.
        /// </summary>
        public Xamarin.Forms.Color BGColor
        {
            get
            {
                if (Record == Questions.Count)
                {
                    return Xamarin.Forms.Color.FromHex("#aaffaa");
                }
                return Nr >= RSPrefs.LevelUnlock.Get() ? Xamarin.Forms.Color.FromHex("#ff8888") : Xamarin.Forms.Color.FromHex("#ffb95e");
            }
        }

        /// <summary>
        /// The category name, the NEW marker on the level to play next, then the score or, on a
        /// locked level, the level to finish first.
        /// </summary>
        public string DescriptionString => (Questions.First().RightAnswerEntity.Cat?.Name ?? "") + (Nr == (long)RSPrefs.LevelUnlock ? " >NEW<" : "")
                + (IsUnlocked ? $"\n{Record}/{Questions.Count}" : $" ({Questions.Count}Q)\nfinish Level {Nr-1} first!");

        /// <summary>
        /// Width in device-independent units: 1080 pixels at density 2.5 gives 432.
        /// </summary>
        public long DisplayWidth { get {
                displayWidth = displayWidth == 0? (long)(DeviceDisplay.MainDisplayInfo.Width / DeviceDisplay.MainDisplayInfo.Density): displayWidth;
                return displayWidth;
                    }
        }

        /// <summary>
        /// Same mapping as Name, except that any other value falls back to Random instead of an
        /// empty string.
        /// </summary>
        public string TypeTranslation
        {
            get
            {
                if (qType == QType.mixed)
                {
                    return Translator.Dic.Random;
                }
                if (qType == QType.entitSpecial)
                {
                    return Translator.Dic.Special;
                }
                if (qType == QType.propertieSpecial)
                {
                    return Translator.Dic.Special;
                }
                if (qType == QType.image)
                {
                    return Translator.Dic.ImageSpecial;
                }
                if (qType == QType.groupSpecial)
                {
                    return Translator.Dic.Special;
                }
                return Translator.Dic.Random;
            }
        }

        /// <summary>
        /// Throws on a level with no questions, because of First().
        /// </summary>
        public string ShortString
        {
            get
            {
                return Name + "(" + (Questions.First().RightAnswerEntity.Cat?.Name ?? "keine Category?!") + "): (" + Questions.Count + " Fragen " + sets.Length + "Sets) Difficulty:" + Difficulty;
            }
        }

        /// <summary>
        /// Each array element must be a JSON object. The levels are awaited one after another, so
        /// AllLevels keeps the file order.
        /// </summary>
        public static async Task Init(string jTxt)
        {
            AllLevels = new List<Level>();

            var levelsJson = JArray.Parse(jTxt);

            foreach (JObject levelJson in levelsJson)
            {
                AllLevels.Add(await Level.GetLevel(levelJson));
            }
        }


        /// <summary>
        /// GetLevel matches the JSON "type" string against these names, so renaming a member stops
        /// saved levels of that type from mapping to it.
        /// </summary>
        public enum QType { mixed, entitSpecial, propertieSpecial, image, groupSpecial };

        public QType qType;

        /// <summary>
        /// Prefix of the preference key: level 3's record is stored under "RecordL3".
        /// </summary>
        private const string RecKey = "RecordL";

        public long Record
        {
            get
            {
                return RSPrefs.GetLong(RecKey + Nr, 0);
            }
            // Only a higher value is stored. The point total grows by the difference only, so a
            // record raised from 5 to 8 adds 3. The level counts as passed at NeedPoints or at
            // most one wrong answer. The unlock value only moves forward, to Nr + 1, so replaying
            // an earlier level never lowers it.
            private set
            {
                long oldVal = Record;
                if (value > oldVal)
                {
                    RSPrefs.AppPoints.Set((long)RSPrefs.AppPoints + value - oldVal);
                    if (value >= NeedPoints || value >= Questions.Count - 1)
                    {
                        if ((long)RSPrefs.LevelUnlock <= Nr)
                        {
                            RSPrefs.LevelUnlock.Set(Nr + 1);
                        }
                    }
                    RSPrefs.SetValue(RecKey + Nr, value);
                }
            }
        }

        /// <summary>
        /// A snapshot of Record taken by GetResult before it may raise the record, so callers can
        /// show the previous best.
        /// </summary>
        public long OldRecord { get; private set; }

        /// <summary>
        /// 69% of the question count, truncated: 10 questions need 6, and 4 questions need 2.
        /// </summary>
        public long NeedPoints => (long)(Questions.Count * 0.69f);

        /// <summary>
        /// The Preview flag unlocks every level.
        /// </summary>
        public bool IsUnlocked => (long)RSPrefs.LevelUnlock >= Nr || (bool)RSPrefs.Preview;

        /// <summary>
        /// Locked levels are grey. Otherwise MainColor is darkened by type, from a factor of 0.5
        /// for mixed down to 0.4 for group levels.
        /// </summary>
        public Xamarin.Forms.Color LevelColor
        {
            get
            {
                if (!IsUnlocked)
                    return Xamarin.Forms.Color.LightGray;
                var rgb = Config.MainColor;
                switch (qType)
                {
                    case QType.mixed:
                        return Xamarin.Forms.Color.FromRgb(rgb.R * 0.5, rgb.G * 0.5, rgb.B * 0.5);
                    case QType.entitSpecial:
                        return Xamarin.Forms.Color.FromRgb(rgb.R * 0.475, rgb.G * 0.475, rgb.B * 0.475);
                    case QType.propertieSpecial:
                        return Xamarin.Forms.Color.FromRgb(rgb.R * 0.45, rgb.G * 0.45, rgb.B * 0.45);
                    case QType.image:
                        return Xamarin.Forms.Color.FromRgb(rgb.R * 0.425, rgb.G * 0.425, rgb.B * 0.425);
                    case QType.groupSpecial:
                        return Xamarin.Forms.Color.FromRgb(rgb.R * 0.4, rgb.G * 0.4, rgb.B * 0.4);
                }
                return Xamarin.Forms.Color.FromRgb(rgb.R * 0.5, rgb.G * 0.5, rgb.B * 0.5);
            }
        }

        public string FAChar
        {
            get
            {
                switch (qType)
                {
                    case QType.mixed:
                        return FAChars.random;
                    case QType.entitSpecial:
                        return FAChars.diamond;
                    case QType.propertieSpecial:
                        return FAChars.star;
                    case QType.image:
                        return FAChars.image;
                    case QType.groupSpecial:
                        return FAChars.file;
                }
                return FAChars.question;
            }
        }

        /// <summary>
        /// Used only by GetLevel, which fills the fields itself.
        /// </summary>
        private Level()
        {

        }

        public Level(List<QuestionSet> list, QType levelType, string name = null)
        {
            qType = levelType;
            sets = list.ToArray();
            InitLevel();
        }
        public Level(string name, QType type, int roundL, params QuestionSet[] sets)
        {
            OldRecord = Record;
            this.sets = sets;
            InitLevel();

            qType = type;
        }

        /// <summary>
        /// Collects the questions of all sets and groups them by Question.Type, one list per type.
        /// ShuffleStartDiverse builds the order from these lists. In Preview mode they are then
        /// sorted by descending weight; the factor of -1 turns OrderBy into a descending order.
        /// </summary>
        public void InitLevel()
        {
            List<Question> list = new List<Question>();

            foreach (QuestionSet set in sets)
            {
                list.AddRange(set.Questions);
            }

            var byType = new Dictionary<Question.QuestionType, List<Question>>();

            foreach (Question q in list)
            {
                if (byType.ContainsKey(q.Type))
                {
                    byType[q.Type].Add(q);
                }
                else
                {
                    byType.Add(q.Type, new List<Question>() { q });
                }
            }
            var typeLists = byType.Select(kv => kv.Value).ToList();

            Questions = Shuffle.ShuffleStartDiverse(typeLists, true);


            if ((bool)RSPrefs.Preview)
            {
                Questions = Questions.OrderBy(q => q.RightAnswerEntity.getWeight() * -1).ToList();
            }
        }




        /// <summary>
        /// The checks run in order. Messages pile up, separated by new lines, while each later
        /// match overwrites the title and the button. With 10 questions, an old record of 4 and 10
        /// points, all three messages appear, ending with the Winner title and thumbs_up.
        /// newHighScore also becomes true for a perfect or passing round that does not beat the
        /// record.
        /// </summary>
        public (string title, string leftButton, string result, bool HighScore) GetResult()
        {
            string ResultString = "";
            var title = Translator.Dic.Maybe;
            var leftButton = FAChars.thumbs_down;

            bool newHighScore = false;

            OldRecord = Record;

            // A round with no points only gets the Sad message.
            if (currentPoints==0)
            {
                if (!string.IsNullOrEmpty(ResultString))
                {
                    ResultString += "\n";
                }
                ResultString += Translator.Dic.NoQuestionAnsweredCorrectly;
                title = Translator.Dic.Sad;
                leftButton = FAChars.sad_tear;
            }

            // Record is set before the unlock check below. That check reads currentPoints, so the
            // order does not change its outcome.
            if (currentPoints > Record)
            {
                if (!string.IsNullOrEmpty(ResultString))
                {
                    ResultString += "\n";
                }
                ResultString += Translator.Dic.NewRecord;
                title = Translator.Dic.Award;
                leftButton = FAChars.award;
                Record = currentPoints;
                newHighScore = true;
            }
            if (currentPoints == Questions.Count)
            {
                if (!string.IsNullOrEmpty(ResultString))
                {
                    ResultString += "\n";
                }
                ResultString += Translator.Dic.APerfectRound;
                title = Translator.Dic.Amazing;
                leftButton = FAChars.rocket;
                newHighScore = true;
            }
            // The unlock message follows the Record setter's rule: NeedPoints or at most one
            // wrong.
            if (currentPoints >= NeedPoints || currentPoints+1 >= Questions.Count)
            {
                if (!string.IsNullOrEmpty(ResultString))
                {
                    ResultString += "\n";
                }
                ResultString += Translator.Dic.Level + " " + (Nr + 1) + " " + Translator.Dic.Unlocked + "!";
                title = Translator.Dic.Winner;
                leftButton = FAChars.thumbs_up;
                newHighScore = true;
            }
            // NotSoGood is used only when no other message applies.
            if (string.IsNullOrEmpty(ResultString))
            {
                ResultString += Translator.Dic.NotSoGood;
            }
            return (title, leftButton, ResultString, newHighScore);
        }

        public void AnswerWrong()
        {
        }
        public void AnswerRight()
        {
            currentPoints += 1;
        }

        /// <summary>
        /// Returns null once every question has been handed out. The post-increment moves to the
        /// next question.
        /// </summary>
        public Question NextQuestion()
        {
            if (CurrentQuestionNr >= Questions.Count)
            {
                return null;
            }
            return Questions[CurrentQuestionNr++];
        }

        /// <summary>
        /// Reads "nr", "qtime", "type" and the "qs" array. An unknown type name leaves qType at its
        /// default, mixed. The questions keep their stored order, because InitLevel is not run
        /// here.
        /// </summary>
        public static async Task<Level> GetLevel(JObject j)
        {
            Level level = new Level();

            level.Nr = (int)j.GetValue("nr");
            level.questionTime = (int)j.GetValue("qtime");
            string typeName = (string)j.GetValue("type");
            foreach (QType type in Enum.GetValues(typeof(QType)))
            {
                if (type.ToString() == typeName)
                {
                    level.qType = type;
                }
            }
            var jQs = (JArray)j.GetValue("qs");

            foreach (JObject q in jQs)
            {
                level.Questions.Add(await Question.GetQuestion(q));
            }
            level.sets = new QuestionSet[] { new QuestionSet(level.Questions) };

            return level;
        }

        /// <summary>
        /// The counterpart of GetLevel: it writes the fields GetLevel reads, plus "name".
        /// </summary>
        public JObject ToJObject()
        {
            JObject j = new JObject();
            JArray qs = new JArray();
            foreach (Question q in Questions)
            {
                qs.Add(q.ToJObject());
            }
            j.Add("qs", qs);
            j.Add("name", Name);
            j.Add("nr", Nr);
            j.Add("type", qType.ToString());
            j.Add("qtime", questionTime);
            return j;
        }

        public string ToShortString()
        {
            return ShortString;
        }

        /// <summary>
        /// The short summary followed by one line per question.
        /// </summary>
        public override string ToString()
        {
            StringBuilder output = new StringBuilder(ToShortString() + "\n\n");
            foreach (Question question in Questions)
            {
                output.Append(question.ToString() + "\n");
            }

            return output.ToString();
        }
    }
}
