/*
 * Holds level, points and rank as static state with starting values and maps the current rank to
 * an Entity from a category's list. InitRanks has to supply that list before the rank properties
 * are read.
 */
using System.Collections.Generic;

namespace QuizGenerator02.Structure
{
    class Rank
    {
        private static long maxLevel = 100;
        private static long maxPoints = 1000;
        private static long currentPoints = 100;
        private static long currentMaxPoints = 150;
        private static long currentLevel = 10;
        private static List<Entity> ranks = new List<Entity>();
        private static int currentRank = 11;
        private static int maxRank = 80;
        private static long displayWidth = 0;

        public static long MaxLevel
        { get => maxLevel; set => maxLevel = value; }
        public static long MaxPoints
        { get => maxPoints; set => maxPoints = value; }

        public static long CurrentPoints
        { get => currentPoints; set => currentPoints = value; }
        /// <summary>
        /// The next-level threshold is 80 percent of CurrentMaxPoints, truncated: the default 150
        /// gives 120.
        /// </summary>
        public static long NextLevelPoints => (long)(CurrentMaxPoints * 0.8f); public static long CurrentMaxPoints { get => currentMaxPoints; set => currentMaxPoints = value; }
        public static long CurrentLevel { get => currentLevel; set => currentLevel = value; }

        //Ranks
        public static int CurrentRank { get => currentRank; set => currentRank = value; }
        /// <summary>
        /// Clamps the index to the last entry: rank 11 with 5 ranks returns entry 4; an empty list
        /// yields index -1 and throws.
        /// </summary>
        public static Entity CurrentRankEntity => ranks[currentRank >= ranks.Count ? ranks.Count - 1 : currentRank];
        /// <summary>
        /// Includes every rank up to and including the clamped current one, so rank 2 yields three
        /// entries.
        /// </summary>
        public static List<Entity> OldRanks => ranks.GetRange(0, (currentRank >= ranks.Count ? ranks.Count - 1 : currentRank) + 1);

        public static int MaxRank { get => maxRank; set => maxRank = value; }

        //Level-up/Level-Down Events
        public event NewLevelDelegate NewLevelEvent;
        public event NewLevelDelegate NewRankEvent;

        //Delegates
        public delegate void NewLevelDelegate();
        public delegate void NewRankDelegate();

        public long DisplayWidth
        {
            get
            {
                // Zero means not yet measured; pixel width divided by density gives
                // device-independent units, which are cached after the first read.
                displayWidth = displayWidth == 0 ? (long)(Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Width / Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Density) : displayWidth;
                return displayWidth;
            }
        }
        public static void InitRanks(Category rankCat)
        {
            ranks = rankCat.Entities;
        }

        public static void AddPointsGetPointsToAdd(int level, int points)
        {
            // Looks up a key such as LEVEL3 for level 3, defaulting to 0.
            long maxLevelPoints = LannoTia.RSPrefs.GetLong("LEVEL" + level, 0);
        }
    }
}
