/*
 * Read-only achievement definition built from one JSON object of an API response. CLSApiContext
 * creates it by reflection through the internal constructor.
 */
using System;
using System.Json;

namespace ZennoTec.API
{
    public class CLSAchievement : CLSObject
    {
        public string Name { get; }
        public string Description { get; }
        public string Icon { get; }
        public bool AllowMultiple { get; }
        public string Type { get; }
        public double TargetProgress { get; }
        public string AchievementApiReference { get; }
        public DateTime TimestampCreate { get; }

        /// <summary>
        /// Every key read here is required, because the JsonObject indexer throws on a missing key
        /// and each implicit JsonValue conversion throws if the JSON type does not match.
        /// </summary>
        internal CLSAchievement(JsonObject achievementJson)
        {
            Name = achievementJson["name"];
            Description = achievementJson["description"];
            Icon = achievementJson["icon"];
            AllowMultiple = achievementJson["allowMultiple"];
            Type = achievementJson["type"];
            TargetProgress = achievementJson["targetProgress"];
            AchievementApiReference = achievementJson["achievementReference"];
            // This is parsed with the current culture's date rules, and a malformed string throws
            // FormatException.
            TimestampCreate = DateTime.Parse(achievementJson["timestampCreate"]);
        }
    }
}
