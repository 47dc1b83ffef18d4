/*
 * Uses OAuth client credentials to store one player's value under a rank key on a statistics web
 * service and to read leaderboards from it. Init must run first, because every later request sends
 * the stored token as a Bearer header. GetNewUserKey then creates the player record and sets
 * userId, which SetRankValue, GetRank and GetEntries all use. Every request except the token
 * request goes through WebRequests.GetWSResponse, which returns an empty string on failure.
 * GetEntries merges the top list with the section around the player into HighscoreEntry rows ready
 * for display.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;

namespace BelveVex.Tools
{
    public class Highscore
    {                
        static readonly string URL = Environment.GetEnvironmentVariable("STATISTICS_API_URL") ?? "https://api.globalstats.io/";

        string clientId;
        string clientSecret;
        public string userId;
        /// <summary>
        /// Static, so the last name passed to GetNewUserKey is shared by every instance.
        /// </summary>
        public static string username;
        string token;
        long expiredTickMs;
        /// <summary>
        /// These hold the last value SetRankValue sent successfully, the rank returned for it and
        /// the rank key and user it was sent for.
        /// </summary>
        long cacheRankValue = 0;
        long cacheRank = 0;
        string cacheFor;

        public Highscore(string clientId = "YOUR_CLIENT_ID", string clientSecret = "YOUR_CLIENT_SECRET")
        {
            this.clientId = clientId;
            this.clientSecret = clientSecret;
        }

        public async Task<string> Init()
        {
            token = await GetToken();
            return token;
        }

        public async Task<long> SetRankValue(string rankKey, long rankValue, string uId = null)
        {
            try
            {
                if (uId == null)
                    uId = userId;
                string sentFor = rankKey + "/" + uId;

                // Sending the same value again for the same key and user returns the cached rank
                // without a request.
                if (cacheRankValue == rankValue && cacheFor == sentFor)
                    return cacheRank;

                JObject jObject = new JObject();
                JObject jValues = new JObject();
                jValues.Add(rankKey, rankValue);
                jObject.Add("values", jValues);

                // The body is {"values": {rankKey: rankValue}}, and the rank is read from the
                // first element of the response's values array. An empty response makes Parse
                // throw, so the method returns -1 and leaves the cache unchanged.
                JObject resultObj = JObject.Parse(await WebRequests.GetWSResponse(URL + "/v1/statistics/" + uId, WebRequests.WS_METHOD_PUT, "Bearer " + token, jObject));
                JArray valueList = (JArray)resultObj.GetValue("values");
                JObject resultValues = (JObject)valueList.First;
                long rank = (long)resultValues.GetValue("rank");
                cacheRank = rank;
                cacheRankValue = rankValue;
                cacheFor = sentFor;
                return rank;
            }
            catch (Exception)
            {
                return -1;
            }
        }


        /// <summary>
        /// There is no catch here: a failed or empty response throws to the caller.
        /// </summary>
        public async Task<long> GetRank(string rankKey)
        {
            JObject resultObj = JObject.Parse(await WebRequests.GetWSResponse(URL + "/v1/statistics/" + userId, WebRequests.WS_METHOD_GET, "Bearer " + token));
            JArray statistics = (JArray)resultObj.GetValue("statistics");
            JObject rankObj = (JObject)statistics.First;
            return (long)rankObj.GetValue("rank");
        }

        public async Task<(string, long)> GetNewUserKey(string uname, string rankKey, long rankValue = 0)
        {
            // The static name is set before the request, so it changes even if the call fails.
            username = uname;
            JObject jObject = new JObject();
            jObject.Add("name", username);
            JObject pValues = new JObject();
            pValues.Add(rankKey, rankValue);
            jObject.Add("values", pValues);

            JObject result = JObject.Parse(await WebRequests.GetWSResponse(URL + "/v1/statistics/", WebRequests.WS_METHOD_POST, "Bearer " + token, jObject));

            // Stores the new record's id for later calls; the tuple pairs it with the starting
            // rank.
            userId = (string)result.GetValue("_id");

            JArray valueList = (JArray)result.GetValue("values");
            JObject resultValues = (JObject)valueList.First;

            return (userId, (long)resultValues.GetValue("rank"));
        }

        public async Task<List<HighscoreEntry>> GetEntries(string rankKey, int limit = 100)
        {
            JObject jObject = new JObject();
            jObject.Add("limit", limit);

            EntryList data;
            data.entries = new List<HighscoreEntry>();

            string topResult = await WebRequests.GetWSResponse(URL + "/v1/gtdleaderboard/" + rankKey + "/", WebRequests.WS_METHOD_POST, "Bearer " + token, jObject);
            if (!string.IsNullOrEmpty(topResult))
            {
                JObject result = JObject.Parse(topResult);
                // The first request fills in up to limit rows of the top list.
                foreach (JObject o in (JArray)result.GetValue("data"))
                {
                    AddHighscoreEntry(o, false, ref data);
                }
            }

            // The second request returns the ranks just better and just worse than the player,
            // plus the player's own row. Only that row is flagged as the player's.
            string sectionResult = await WebRequests.GetWSResponse(URL + "/v1/statistics/" + userId + "/section/" + rankKey, WebRequests.WS_METHOD_GET, "Bearer " + token);
            if (!string.IsNullOrEmpty(sectionResult))
            {
                JObject result = JObject.Parse(sectionResult);

                JObject betterRanks = (JObject)result.GetValue("better_ranks");
                // AddHighscoreEntry skips a row whose name and rank already appear, so rows found
                // in both requests are listed once.
                foreach (JObject o in (JArray)betterRanks.GetValue("data"))
                {
                    AddHighscoreEntry(o, false, ref data);
                }

                AddHighscoreEntry((JObject)result.GetValue("user_rank"), true, ref data);

                JObject worseRanks = (JObject)result.GetValue("worse_ranks");
                foreach (JObject o in (JArray)worseRanks.GetValue("data"))
                {
                    AddHighscoreEntry(o, false, ref data);
                }


                // Sorting and striping happen only when the section request returned content.
                // Otherwise the top list comes back in service order with no Color set.
                data.entries.Sort((HighscoreEntry e1, HighscoreEntry e2) => (int)(e1.Rank - e2.Rank));
                int colorid = 0;
                foreach (HighscoreEntry e in data.entries)
                {
                    // After sorting, even positions get the first color and odd positions the
                    // second.
                    e.Color = (colorid++ % 2 == 0 ? "#ececec" : "#ffffff");
                }

            }
            return data.entries;
        }

        private async Task<string> GetToken()
        {
            try
            {
                using (HttpClient client = new HttpClient())
                {
                    FormUrlEncodedContent reqContent = new FormUrlEncodedContent(
                    new Dictionary<string, string>
                    {
                    {"grant_type", "client_credentials"},
                    {"scope", "endpoint_client"},
                    {"client_id", clientId},
                    {"client_secret", clientSecret}
                    });

                    HttpResponseMessage response = await client.PostAsync(URL + "oauth/access_token", reqContent);
                    string result = await response.Content.ReadAsStringAsync();

                    JObject resultJson = JObject.Parse(result);
                    // expires_in is in seconds, so 3600 adds 3,600,000 ms to the current tick
                    // count.
                    expiredTickMs = Environment.TickCount + (((int)resultJson.GetValue("expires_in")) * 1000);
                    return (string)resultJson.GetValue("access_token");
                }

            }
            catch (Exception)
            {
                // Any failure leaves the token null, including a response that lacks these fields.
                return null;
            }

        }

        static void AddHighscoreEntry(JObject j, bool myRank, ref EntryList data)
        {
            HighscoreEntry entry = new HighscoreEntry(j, myRank);

            // Matches on name and rank together, so one name at two ranks is kept twice.
            if (!data.entries.Any(d => d.UserName == entry.UserName && d.Rank == entry.Rank))
                data.entries.Add(entry);
        }

        private struct EntryList
        {
            public List<HighscoreEntry> entries;
        }
    }
}
