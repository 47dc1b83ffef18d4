/*
 * Holds one leaderboard row: rank, display value and player name. A row is built from a service
 * JSON object or from plain numbers, and the class supplies the colors and text used to show it.
 */
using Newtonsoft.Json.Linq;
using TranslatorLibrary;

namespace BelveVex.Tools
{
    public class HighscoreEntry
    {        
        string username;

        /// <summary>
        /// Static. Holds the rank of the most recently built entry flagged as the player's own.
        /// </summary>
        public static long UserRank { get; private set; }
        public long Rank { get; private set; }
        public string RankString { get { return Rank.ToString(); } }
        public string Value { get; private set; }

        public string UserName { get { return username; } }

        public string Color { get; set; }
        static long displayWidth;
        public long DisplayWidth { get { displayWidth = displayWidth == 0 ? (long)(Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Width / Xamarin.Essentials.DeviceDisplay.MainDisplayInfo.Density) : displayWidth; return displayWidth; } }

        /// <summary>
        /// The top three ranks get fixed colors first. Next the player's own row gets its
        /// highlight, and every other row uses the striping Color set by the caller.
        /// </summary>
        public string BGColor
        {
            get
            {
                if (Rank == 1)
                    return "#FFD700";
                if (Rank == 2)
                    return "#C0C0C0";
                if (Rank == 3)
                    return "#cd7f32";
                if (MyRank)
                    return "#add8e6";
                return Color;
            }
        }
        public bool MyRank { get; private set; }

        public HighscoreEntry(JObject jObject, bool myRank = false)
        {
            Rank = (long)jObject.GetValue("rank");
            Value = (string)jObject.GetValue("value");
            username = (string)jObject.GetValue("name");
            MyRank = myRank;
            if (myRank)
                UserRank = Rank;
        }

        public HighscoreEntry(long rank, long value, string userName, bool myRank = false)
        {
            Rank = rank;
            // Appends the points text from Translator.Dic, so 120 becomes "120 " followed by that
            // text.
            Value = value + " " + Translator.Dic.Points;
            username = userName;
            MyRank = myRank;
            if (myRank)
                UserRank = Rank;
        }

        public bool Equals(HighscoreEntry other)
        {
            // Compares names only, so two rows of one player at different ranks count as equal.
            return UserName == other.UserName;
        }

        public override string ToString()
        {
            return Rank + "# " + Value + " - " + UserName + (MyRank ? " (" + Translator.Dic.YourRank + ")" : "");
        }
    }
}
