/*
 * Scoreboard metadata and an optional page of ranked entries, read from one JSON object. Each
 * entry is built straight from the nested JSON, not through reflection.
 */
using System;
using System.Collections.Generic;
using System.Json;
using System.Linq;

namespace ZennoTec.API
{
    public class CLSScoreboard : CLSObject
    {
        public String ScoreboardApiReference { get; }
        public String Name { get; }
        public String Description { get; }
        public Boolean PlayerUnique { get; }
        public Int32 TotalEntries { get; }

        public IReadOnlyCollection<CLSScoreboardEntry> Entries { get; }

        internal CLSScoreboard(JsonObject scoreboardJson)
        {
            ScoreboardApiReference = scoreboardJson["scoreboardReference"];
            Name = scoreboardJson["name"];
            Description = scoreboardJson["description"];
            TotalEntries = scoreboardJson["totalEntries"];
            PlayerUnique = scoreboardJson["playerUnique"];

            // Entries stays null when the key is absent. A non-array value throws on the cast, and
            // a non-object element throws in Cast.
            var entriesJson = scoreboardJson.ContainsKey("entries") ? (JsonArray)scoreboardJson["entries"] : null;
            Entries = entriesJson?.Cast<JsonObject>().Select(e => new CLSScoreboardEntry(e)).ToList().AsReadOnly();
        }
    }
}
