/*
 * Holds one player's progress toward one achievement, read from a claim JSON object. Unlike the
 * other result types, its properties have public setters, so callers can change them after
 * construction.
 */
using System;
using System.Json;

namespace ZennoTec.API
{
    public class CLSAchievementClaim : CLSObject
    {
        public String PlayerApiReference { get; set; }
        public String AchievementApiReference { get; set; }
        public Double Progress { get; set; }
        public Boolean Done { get; set; }
        public DateTime Updated { get; set; }

        internal CLSAchievementClaim(JsonObject claimJson)
        {
            PlayerApiReference = claimJson["playerReference"];
            AchievementApiReference = claimJson["achievementReference"];
            // The JSON value must be a number here and a boolean for done, or the implicit
            // conversion throws.
            Progress = claimJson["progress"];
            Done = claimJson["done"];
            Updated = DateTime.Parse(claimJson["updated"]);
        }
    }
}
