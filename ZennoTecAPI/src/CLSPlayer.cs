/*
 * Player record read from response JSON, whether as a direct result or nested inside a scoreboard
 * entry. The player reference and name are required.
 */
using System;
using System.Json;

namespace ZennoTec.API
{
    public class CLSPlayer : CLSObject
    {
        public String PlayerApiReference { get; }
        public String PlayerKey { get; }
        public String Name { get; }
        public String CountryCode { get; }

        internal CLSPlayer(JsonObject playerJson)
        {
            PlayerApiReference = playerJson["playerReference"];
            Name = playerJson["name"];

            // Country code and player key are optional. Each stays null when its key is absent
            // from the JSON.
            if (playerJson.ContainsKey("countryCode"))
                CountryCode = playerJson["countryCode"];

            if (playerJson.ContainsKey("playerKey"))
                PlayerKey = playerJson["playerKey"];
        }
    }
}
