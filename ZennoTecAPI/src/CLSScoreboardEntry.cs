/*
 * One ranked scoreboard row, together with the player who scored it.
 */
using System;
using System.Json;

namespace ZennoTec.API
{
    public class CLSScoreboardEntry : CLSObject
    {
        public Int32 Rank { get; }
        public Double Value { get; }
        public CLSPlayer Player { get; }
        public DateTime Timestamp { get; }

        internal CLSScoreboardEntry(JsonObject entryJson)
        {
            Value = entryJson["value"];
            Timestamp = DateTime.Parse(entryJson["timestamp"]);
            Rank = entryJson["rank"];

            // A nested player object is required, and its own fields follow CLSPlayer's rules.
            var playerJson = (JsonObject)entryJson["player"];
            Player = new CLSPlayer(playerJson);
        }
    }
}
