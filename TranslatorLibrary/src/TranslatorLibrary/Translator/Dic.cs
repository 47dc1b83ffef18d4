/*
 * Holds a fixed set of texts as static string properties of Dic, each set by its initializer to an
 * English phrase. Setters are private, so code outside Dic can read these values but not assign
 * them. Some values pack several words separated by semicolons. Others carry a leading or trailing
 * space or colon that shapes the text when other text is joined to them.
 */
using System;

namespace TranslatorLibrary.Translator
{
    /// <summary>
    /// Dic is never instantiated for its values: all properties are static, and their initializers
    /// run once when the type is first used.
    /// </summary>
    public class Dic
    {
        /// <summary>
        /// Bare word with no punctuation; PleaseFinish and PleaseWait carry their own punctuation.
        /// </summary>
        public static string Please
        {
            get; private set;
        } = "Please";


        public static string StartGame
        {
            get; private set;
        } = "Start Game";

        /// <summary>
        /// Stored with a lowercase first letter, unlike most neighbouring values; the text is shown
        /// exactly as written here.
        /// </summary>
        public static string OtherApps
        {
            get; private set;
        } = "other Apps";

        public static string Language
        {
            get; private set;
        } = "Language";

        public static string Settings
        {
            get; private set;
        } = "Settings";

        public static string Game
        {
            get; private set;
        } = "Game";

        public static string Games
        {
            get; private set;
        } = "Games";

        public static string Quiz
        {
            get; private set;
        } = "Quiz";

        public static string Highscore
        {
            get; private set;
        } = "Highscore";

        public static string Smartphone
        {
            get; private set;
        } = "Smartphone";

        public static string Apps
        {
            get; private set;
        } = "Apps";


        /// <summary>
        /// Levels and Level are separate properties; nothing derives the plural from the singular.
        /// </summary>
        public static string Levels
        {
            get; private set;
        } = "Levels";

        public static string Level
        {
            get; private set;
        } = "Level";

        /// <summary>
        /// A whole sentence with an exclamation mark, unlike the single words before it.
        /// </summary>
        public static string RecommendApp
        {
            get; private set;
        } = "Our recommended Apps!";

        /// <summary>
        /// Six alternatives joined by semicolons: splitting on ';' gives Yes, correctly, true,
        /// right, exactly and perfectly, with letter case kept as written and no spaces to trim.
        /// </summary>
        public static string YesStrings
        {
            get; private set;
        } = "Yes;correctly;true;right;exactly;perfectly";

        /// <summary>
        /// Same layout as YesStrings: splitting on ';' gives six entries, from No to mistaken, with
        /// capitals on the first four only.
        /// </summary>
        public static string NoStrings
        {
            get; private set;
        } = "No;Incorrect;Wrong;False;untrue;mistaken";


        /// <summary>
        /// SkipQuestion, ToSlow and TimeOver are full sentences ending in an exclamation mark, so
        /// they need no added punctuation.
        /// </summary>
        public static string SkipQuestion
        {
            get; private set;
        } = "You skipped the question!";

        public static string ToSlow
        {
            get; private set;
        } = "You were too slow!";

        public static string TimeOver
        {
            get; private set;
        } = "Your time is over!";

        public static string WrongAnswer
        {
            get; private set;
        } = "Wrong answer!";

        public static string NewRank
        {
            get; private set;
        } = "New Rank!";

        public static string YouRisen
        {
            get; private set;
        } = "You have risen up!";

        /// <summary>
        /// Lowercase single word, in the same style as Sad, Award, Amazing and Winner further down.
        /// </summary>
        public static string Victory
        {
            get; private set;
        } = "victory";

        public static string OK
        {
            get; private set;
        } = "OK";

        /// <summary>
        /// No closing punctuation, unlike WrongAnswer with its exclamation mark.
        /// </summary>
        public static string RightAnswer
        {
            get; private set;
        } = "Right answer";

        public static string OldRecord
        {
            get; private set;
        } = "Your old record";

        public static string TotalPoints
        {
            get; private set;
        } = "Total points";

        /// <summary>
        /// StartGame and StartLevel are distinct values that share the first word Start.
        /// </summary>
        public static string StartLevel
        {
            get; private set;
        } = "Start Level";

        public static string Email
        {
            get; private set;
        } = "Email";

        /// <summary>
        /// Full question ending in a question mark; QuestionOrProblems is a shorter, separate
        /// question.
        /// </summary>
        public static string AnyProblems
        {
            get; private set;
        } = "Do you have any questions, ideas, problems or suggestions?";

        public static string SendMail
        {
            get; private set;
        } = "Send mail";

        public static string Rate
        {
            get; private set;
        } = "Rate";

        public static string Infos
        {
            get; private set;
        } = "Infos";

        public static string LikeOurApp
        {
            get; private set;
        } = "Do you like our App?";

        public static string QuestionOrProblems
        {
            get; private set;
        } = "Do you have questions or criticism?";

        public static string ILike
        {
            get; private set;
        } = "I like";

        public static string ThankYou
        {
            get; private set;
        } = "Thank you!";

        public static string HaveCriticim
        {
            get; private set;
        } = "I have criticism!";

        public static string RateOurApp
        {
            get; private set;
        } = "Would you like to rate our App?";

        public static string RateThisApp
        {
            get; private set;
        } = "Rate this App!";

        public static string NotNow
        {
            get; private set;
        } = "Not now!";

        public static string WeAreSorry
        {
            get; private set;
        } = "We are sorry!";

        public static string SendImprovement
        {
            get; private set;
        } = "Would you like to send us suggestions for improvement?";

        /// <summary>
        /// ProblemWith and SuggestionFor end in a colon with no trailing space, so text joined
        /// directly after them touches the colon.
        /// </summary>
        public static string ProblemWith
        {
            get; private set;
        } = "Problem With:";

        public static string SuggestionFor
        {
            get; private set;
        } = "Suggestion for:";

        public static string LevelIsLocked
        {
            get; private set;
        } = "Level is locked!";

        /// <summary>
        /// Ends in a colon and a space, so appended text such as Level 2 reads Please finish first:
        /// Level 2 without extra spacing.
        /// </summary>
        public static string PleaseFinish
        {
            get; private set;
        } = "Please finish first: ";

        public static string EnableGiphy
        {
            get; private set;
        } = "Enable Giphy Views.";

        /// <summary>
        /// Ends with a colon and holds the word Highscore in brackets as part of the text itself.
        /// </summary>
        public static string YourPublicName
        {
            get; private set;
        } = "Your public name (Highscore):";

        public static string YourLanguage
        {
            get; private set;
        } = "Choose your language:";

        /// <summary>
        /// Upper case with a trailing space: WelcomeTo followed by Quiz gives WELCOME TO Quiz.
        /// </summary>
        public static string WelcomeTo
        {
            get; private set;
        } = "WELCOME TO ";

        public static string PleaseWait
        {
            get; private set;
        } = "Please wait!";

        /// <summary>
        /// The minimum of 3 letters exists here only as text; Dic itself checks no name length.
        /// </summary>
        public static string CharsAreStillNeeded
        {
            get; private set;
        } = "Your name must include at least 3 letters.";

        public static string Cancel
        {
            get; private set;
        } = "cancel";

        /// <summary>
        /// Two words separated by a semicolon; splitting on ';' gives Speed and Fast.
        /// </summary>
        public static string SpeedFast
        {
            get; private set;
        } = "Speed;Fast";

        public static string Sorry
        {
            get; private set;
        } = "sorry";

        public static string Time
        {
            get; private set;
        } = "time";

        public static string OhNo
        {
            get; private set;
        } = "oh no";

        /// <summary>
        /// Holds the same text as ComingSoon further down; the two are independent properties and
        /// changing one leaves the other as it is.
        /// </summary>
        public static string CommingSoon
        {
            get; private set;
        } = "coming soon";

        public static string AtLeast
        {
            get; private set;
        } = "At least";

        public static string IWantRate
        {
            get; private set;
        } = "I want to rate";

        /// <summary>
        /// Lowercase and without a closing period; OnlyAvailableInExclusiveMode holds a capitalised
        /// variant ending in a period.
        /// </summary>
        public static string ExclusiveOnly
        {
            get; private set;
        } = "only available in the exclusive mode";

        public static string AppLanguage
        {
            get; private set;
        } = "App language";

        /// <summary>
        /// A separate property from EnableGiphy above, with different wording and punctuation.
        /// </summary>
        public static string ShowGifs
        {
            get; private set;
        } = "Show giphy-images.";

        public static string Sound
        {
            get; private set;
        } = "Sound";

        public static string EnableAppSound
        {
            get; private set;
        } = "Enable App Sound";

        public static string Music
        {
            get; private set;
        } = "Music";

        public static string EnableBackgroundMusic
        {
            get; private set;
        } = "Enable background-music.";


        /// <summary>
        /// Label only; unlike Sound and Music it has no matching Enable text in Dic.
        /// </summary>
        public static string Vibration
        {
            get; private set;
        } = "Vibration";

        public static string SetAppLanguage
        {
            get; private set;
        } = "Set app language.";

        public static string TTS
        {
            get; private set;
        } = "Text to speech";

        public static string EnableTTS
        {
            get; private set;
        } = "Enable Text to Speech.";

        public static string Notification
        {
            get; private set;
        } = "Notification";

        public static string GetAppNews
        {
            get; private set;
        } = "Get App News.";

        /// <summary>
        /// Starts a run of label and description pairs: AdFree, DarkModeSheme, GiphyHardcore,
        /// TTSHardcore, Export, Font and Color each have a property with the same name plus
        /// Description.
        /// </summary>
        public static string AdFree
        {
            get; private set;
        } = "Ad free";

        public static string AdFreeDescription
        {
            get; private set;
        } = "You will see no more advertisement in our App.";

        public static string DarkModeSheme
        {
            get; private set;
        } = "Dark color scheme";
        
        public static string DarkModeShemeDescription
        {
            get; private set;
        } = "Dark mode is better for eyes and battery";

        public static string GiphyHardcore
        {
            get; private set;
        } = "Giphy-hardcore";

        public static string GiphyHardcoreDescription
        {
            get; private set;
        } = "Show giphies everywhere";

        public static string TTSHardcore
        {
            get; private set;
        } = "Text to speech Hardcore";

        public static string TTSHardcoreDescription
        {
            get; private set;
        } = "Text to speech everywhere";


        public static string Export
        {
            get; private set;
        } = "Export";

        public static string ExportDescription
        {
            // The trailing space after the period is part of the stored value.
            get; private set;
        } = "Export your Account, Rank and Points. ";

        public static string Font
        {
            get; private set;
        } = "Font";

        public static string FontDescription
        {
            get; private set;
        } = "Set custom AppFont";

        public static string Color
        {
            get; private set;
        } = "Color";

        public static string ColorDescription
        {
            get; private set;
        } = "Set custom app-color";

        public static string Points
        {
            get; private set;
        } = "Points";

        public static string Rank
        {
            get; private set;
        } = "Rank";

        public static string CloseApp
        {
            get; private set;
        } = "Close App";

        /// <summary>
        /// Ends in a question mark, so it pairs naturally with the Yes, No and Maybe values that
        /// follow.
        /// </summary>
        public static string OpenAppInBrowser
        {
            get; private set;
        } = "Want to show in your browser?";

        /// <summary>
        /// Same text as the first entry of YesStrings, but a separate property.
        /// </summary>
        public static string Yes
        {
            get; private set;
        } = "Yes";

        public static string No
        {
            get; private set;
        } = "No";

        public static string Maybe
        {
            get; private set;
        } = "Maybe";


        /// <summary>
        /// NoQuestionAnsweredCorrectly and NotSoGood hold negative messages; the nearby single
        /// lowercase words are kept apart from these full sentences.
        /// </summary>
        public static string NoQuestionAnsweredCorrectly
        {
            get; private set;
        } = "No question correctly answered!";

        public static string NewRecord
        {
            get; private set;
        } = "New record!";

        public static string Sad
        {
            get; private set;
        } = "sad";

        public static string Award
        {
            get; private set;
        } = "award";

        public static string APerfectRound
        {
            get; private set;
        } = "A perfect round!";

        public static string Amazing
        {
            get; private set;
        } = "amazing!";

        public static string Unlocked
        {
            get; private set;
        } = "unlocked";

        public static string Winner
        {
            get; private set;
        } = "winner";

        public static string NotSoGood
        {
            get; private set;
        } = "Not good!";

        public static string ImageSpecial
        {
            get; private set;
        } = "Image special";

        public static string Random
        {
            get; private set;
        } = "random";

        /// <summary>
        /// WhatYouSee combines the wording of WhoDoYouSee and WhatDoYouSee into one question with a
        /// capital W on both Who and What.
        /// </summary>
        public static string WhatYouSee
        {
            get; private set;
        } = "Who or What do you see?";

        public static string WhoDoYouSee
        {
            get; private set;
        } = "Who do you see?";

        public static string WhatDoYouSee
        {
            get; private set;
        } = "What do you see?";

        public static string WhichPictureSuits
        {
            get; private set;
        } = "Which picture suits?";

        /// <summary>
        /// The name says hear, and the text asks who or what, matching the style of WhatYouSee.
        /// </summary>
        public static string WhatDoYouHear
        {
            get; private set;
        } = "Who or what do you hear?";

        public static string ReachedPoints
        {
            get; private set;
        } = "reached points";

        /// <summary>
        /// PointsToNextRank, YourRank and TotalRanks carry no colon; the caller adds any separator
        /// before a number.
        /// </summary>
        public static string PointsToNextRank
        {
            get; private set;
        } = "Points to the next rank";

        public static string YourRank
        {
            get; private set;
        } = "Your rank";

        public static string TotalRanks
        {
            get; private set;
        } = "Total ranks";

        public static string UnlockedLevels
        {
            get; private set;
        } = "Unlocked levels";

        public static string TotalLevels
        {
            get; private set;
        } = "Total levels";

        /// <summary>
        /// The text says rounds, not level rounds; go by the value when choosing where to show it.
        /// </summary>
        public static string PlayedLevelRounds
        {
            get; private set;
        } = "Played rounds";

        public static string Question
        {
            get; private set;
        } = "Question";

        public static string Questions
        {
            get; private set;
        } = "Questions";

        public static string Loading
        {
            get; private set;
        } = "Loading";

        public static string Special
        {
            get; private set;
        } = "Special";

        public static string TimeSpentInOurApp
        {
            get; private set;
        } = "Time spent in our app.";

        public static string TermsOfService
        {
            get; private set;
        } = "Terms of service";

        /// <summary>
        /// Reset and AllDataWillDeleted are separate texts: a short label and a full warning
        /// sentence.
        /// </summary>
        public static string Reset
        {
            get; private set;
        } = "Reset";

        public static string AllDataWillDeleted
        {
            get; private set;
        } = "All data will be deleted irrevocably!";

        /// <summary>
        /// Eight short answers follow, TTSYes through TTSBad, each a single capitalised word with
        /// an exclamation mark: four agreeing and four disagreeing.
        /// </summary>
        public static string TTSYes
        {
            get; private set;
        } = "Yes!";

        public static string TTSTrue
        {
            get; private set;
        } = "True!";

        public static string TTSGood
        {
            get; private set;
        } = "Good!";

        public static string TTSRight
        {
            get; private set;
        } = "Right!";

        public static string TTSNo
        {
            get; private set;
        } = "No!";

        public static string TTSWrong
        {
            get; private set;
        } = "Wrong!";

        public static string TTSFalse
        {
            get; private set;
        } = "False!";

        public static string TTSBad
        {
            get; private set;
        } = "Bad!";


        /// <summary>
        /// ExitGame and RepeatLevel are short labels with no closing punctuation.
        /// </summary>
        public static string ExitGame
        {
            get; private set;
        } = "Exit game";

        public static string RepeatLevel
        {
            get; private set;
        } = "Repeat level";

        /// <summary>
        /// The text names only terms and conditions and says nothing about starting.
        /// </summary>
        public static string AcceptAgbAndStart
        {
            get; private set;
        } = "Accept terms and conditions";

        public static string YouLeaveTheApp
        {
            get; private set;
        } = "You have left the app!";

        public static string Advertising
        {
            get; private set;
        } = "Advertisement";

        public static string Continue
        {
            get; private set;
        } = "Continue";

        public static string PremiumNoAds
        {
            get; private set;
        } = "Premium (no more advertisement)";


        /// <summary>
        /// Ad1 to Ad4 pair by number with Ad1Giph to Ad4Giph below; each Ad value is a whole
        /// sentence, each Giph value a single word.
        /// </summary>
        public static string Ad1
        {
            get; private set;
        } = "Do you like advertising? We neither! Please support us!";


        public static string Ad2
        {
            get; private set;
        } = "No advertising! Dark mode! New App Colors! More TextToSpeech! More Giphy fun!";

        public static string Ad3
        {
            get; private set;
        } = "We ask for a small donation!";

        public static string Ad4
        {
            get; private set;
        } = "Please help us! We would be glad!";


        /// <summary>
        /// Holds the same text as the Support property further down, but the two are independent.
        /// </summary>
        public static string Ad1Giph
        {
            get; private set;
        } = "Support";

        public static string Ad2Giph
        {
            get; private set;
        } = "cool";

        public static string Ad3Giph
        {
            get; private set;
        } = "donation";

        public static string Ad4Giph
        {
            get; private set;
        } = "please";


        public static string TryPremium
        {
            get; private set;
        } = "Try PREMIUM";

        public static string RateLater
        {
            get; private set;
        } = "Rate later.";

        public static string Support
        {
            get; private set;
        } = "Support";

        /// <summary>
        /// Capitalised and ends in a period, unlike ExclusiveOnly.
        /// </summary>
        public static string OnlyAvailableInExclusiveMode
        {
            get; private set;
        } = "Only available in exclusive mode.";

        public static string Version
        {
            get; private set;
        } = "version";

        public static string Test
        {
            get; private set;
        } = "test";

        public static string App
        {
            get; private set;
        } = "app";

        public static string QuizContent
        {
            get; private set;
        } = "Quiz content";

        /// <summary>
        /// Sports through Flag hold single capitalised category words, with Federal States the only
        /// two-word value.
        /// </summary>
        public static string Sports
        {
            get; private set;
        } = "Sports";

        public static string Soccer
        {
            get; private set;
        } = "Soccer";

        public static string History
        {
            get; private set;
        } = "History";


        public static string Politics
        {
            get; private set;
        } = "Politics";

        public static string Presidents
        {
            get; private set;
        } = "Presidents";

        public static string Geography
        {
            get; private set;
        } = "Geography";

        public static string Cities
        {
            get; private set;
        } = "Cities";

        public static string FederalStates
        {
            get; private set;
        } = "Federal States";

        public static string Capitals
        {
            get; private set;
        } = "Capitals";

        public static string Flag
        {
            get; private set;
        } = "Flag";

        /// <summary>
        /// Preview values are numbered 01 to 04 and then 06 to 10; each is a short exclamation.
        /// </summary>
        public static string Preview_01
        {
            get; private set;
        } = "Test your knowledge!";

        public static string Preview_02
        {
            get; private set;
        } = "Rise up to new ranks!";

        public static string Preview_03
        {
            get; private set;
        } = "Unlock new levels!";

        public static string Preview_04
        {
            get; private set;
        } = "Many question types!";

        public static string Preview_06
        {
            get; private set;
        } = "Many players Worldwide!";

        public static string Preview_07
        {
            get; private set;
        } = "Online highscore!";

        /// <summary>
        /// The 30 is fixed text and is not computed from any count of languages.
        /// </summary>
        public static string Preview_08
        {
            get; private set;
        } = "30 languages available!";

        public static string Preview_09
        {
            get; private set;
        } = "Huge knowledge database!";

        public static string Preview_10
        {
            get; private set;
        } = "Amazing user experience!";

        public static string Categories
        {
            get; private set;
        } = "Categories";


        public static string Elements
        {
            get; private set;
        } = "Elements";

        public static string HugeAmountOfFactsAndPictures
        {
            get; private set;
        } = "Huge amount of facts and pictures!";

        public static string YouHaveToRestart
        {
            get; private set;
        } = "You have to restart the app to apply all changes.";

        /// <summary>
        /// Lowercase single word; Infos above is a separate, capitalised value.
        /// </summary>
        public static string Info
        {
            get; private set;
        } = "info";

        /// <summary>
        /// Same text as CommingSoon above.
        /// </summary>
        public static string ComingSoon
        {
            get; private set;
        } = "coming soon";

        public static string Images
        {
            get; private set;
        } = "Images";

        public static string Knowledge
        {
            get; private set;
        } = "Knowledge";

        public static string Guess
        {
            get; private set;
        } = "guess";

        public static string Free
        {
            get; private set;
        } = "free";

        /// <summary>
        /// YourName and ChangeYourName differ by the closing colon, which only YourName has.
        /// </summary>
        public static string YourName
        {
            get; private set;
        } = "Your name:";

        public static string ChangeYourName
        {
            get; private set;
        } = "Change your name";

        public static string AllUsers
        {
            get; private set;
        } = "All players:";

        /// <summary>
        /// The value reads Your rank: with a colon, while YourRank holds the same words without
        /// one; go by the value, not the name.
        /// </summary>
        public static string YourHighscore
        {
            get; private set;
        } = "Your rank:";

        public static string LastButNotLeast
        {
            get; private set;
        } = "Last but not least:";

        public static string TheEnd
        {
            get; private set;
        } = "The End";

        public static string TheWorstPlayer
        {
            get; private set;
        } = "the worst player";

        /// <summary>
        /// The colon form of Highscore; the plain Highscore property has no colon.
        /// </summary>
        public static string HighscoreDotDot
        {
            get; private set;
        } = "Highscore:";

        /// <summary>
        /// LockedLevles and UnlockedLevles capitalise Levels, while UnlockedLevels holds Unlocked
        /// levels in lowercase; they are three separate properties.
        /// </summary>
        public static string LockedLevles
        {
            get; private set;
        } = "Locked Levels";

        public static string CurrentLevel
        {
            get; private set;
        } = "Current Level";

        public static string UnlockedLevles
        {
            get; private set;
        } = "Unlocked Levels";

        public static string NoInternetConnection
        {
            get; private set;
        } = "No internet connection available.";

        public static string RankBefore
        {
            get; private set;
        } = "Rank before:";

        /// <summary>
        /// New Rank: with a colon, distinct from NewRank, which ends in an exclamation mark
        /// instead.
        /// </summary>
        public static string YourNewRank
        {
            get; private set;
        } = "New Rank:";

        public static string Team
        {
            get; private set;
        } = "Team";

        public static string Trivia
        {
            get; private set;
        } = "Trivia";

        public static string Puzzle
        {
            get; private set;
        } = "Puzzle";

        public static string Brain
        {
            get; private set;
        } = "Brain";


        public static string Riddle
        {
            get; private set;
        } = "Riddle";

        public static string Play
        {
            get; private set;
        } = "Play";

        public static string Gamble
        {
            get; private set;
        } = "gamble";

        public static string ForKids
        {
            get; private set;
        } = "for kids";

        public static string ArticleOfTheDay
        {
            get; private set;
        } = "Article of the Day.";

        /// <summary>
        /// First of ten Purchase_State values, from Purchased to Unknown, each a separate message
        /// for one state.
        /// </summary>
        public static string Purchase_State_Purchased
        {
            get; private set;
        } = "Purchased!";
        public static string Purchase_State_Caneled
        {
            get; private set;
        } = "Purchase was canceled!";
        public static string Purchase_State_Refunded
        {
            get; private set;
        } = "Purchase was refunded!";
        /// <summary>
        /// The value ends in two periods, exactly as stored.
        /// </summary>
        public static string Purchase_State_Purchasing
        {
            get; private set;
        } = "In the process of being processed..";
        public static string Purchase_State_Failed
        {
            get; private set;
        } = "Transaction has failed!";

        public static string Purchase_State_Restored
        {
            get; private set;
        } = "Purchase was restored!";

        public static string Purchase_State_Deferred
        {
            get; private set;
        } = "Waiting for external action.";
        public static string Purchase_State_FreeTrial
        {
            get; private set;
        } = "In free trial.";

        public static string Purchase_State_PaymentPending
        {
            get; private set;
        } = "Pending Purchase.";


        /// <summary>
        /// A general apology rather than a state-specific message.
        /// </summary>
        public static string Purchase_State_Unknown
        {
            get; private set;
        } = "Sorry, something went wrong.";

        public static string NoMoreAdvertising
        {
            get; private set;
        } = "No more advertising!";

        public static string NoAds
        {
            get; private set;
        } = "Support us and you will never see advertising again!";

        /// <summary>
        /// The name says buy, but the value reads Unlock now!; go by the value.
        /// </summary>
        public static string BuyNow
        {
            get; private set;
        } = "Unlock now!";


        public static string ILoveAds
        {
            get; private set;
        } = "I want to keep watching commercials!";


        public static string YouWillNeverSeeAnotherAdAgain
        {
            get; private set;
        } = "You will never see another ad again!";


        public static string NotPurchased
        {
            get; private set;
        } = "Not purchased";

        /// <summary>
        /// Ends in a period, unlike most short action labels in Dic.
        /// </summary>
        public static string TryAgain
        {
            get; private set;
        } = "Try again.";
    }
}
