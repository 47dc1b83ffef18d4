/*
 * Lets the game submit a player's points to a ZennoTec scoreboard and read ranked pages
 * back. Every call first gets the one CLSApiContext that GetApiContext builds from the fixed key
 * and, once the key is validated, reuses. Most methods catch every exception and return null or
 * 0, so callers must check the result. LastUser gets its count from GetEntriesCount, which reads TotalEntries from a
 * one-row GetUserHighscore query; EntriesArroundUser takes that last rank as its upper bound.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ZennoTec.API;

namespace BelveVex.Tools
{
    public class CLHighscore
    {
        public static readonly string apiKey = Environment.GetEnvironmentVariable("ZENNOTEC_API_KEY") ?? "YOUR_API_KEY";
        public static readonly string highscoreApiKey = Environment.GetEnvironmentVariable("ZENNOTEC_SCOREBOARD") ?? "YOUR_SCOREBOARD_KEY";
        static CLSApiContext apiContext;
        //creates a new or returns the old ApiContext
        public static async Task<CLSApiContext> GetApiContext()
        {
            try
            {
                if (apiContext != null)
                    return apiContext;
                var context = new CLSApiContext(apiKey);
                // Returns null when the key fails validation, or when construction or validation
                // throws; only a validated context is kept.
                return await context.ValidateKeyAsync() ? apiContext = context : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        //inserts a new highscore entry into the CLSApi
        public static async Task<CLSScoreboardEntry> InsertHighscoreRank(long points, string playerApiReference, string playerKey)
        {
            try
            {
                CLSApiContext context = await GetApiContext();
                if (context != null)
                {
                    // The returned player is not used. If the lookup throws, the catch below makes
                    // the whole insert return null.
                    await context.GetPlayerAsync(playerApiReference); //making sure player exists
                    return await context.InsertScoreboardRecordAsync(highscoreApiKey, playerApiReference, playerKey, points);
                }
                return null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        //Gets the highscore of a player
        public static async Task<CLSScoreboard> GetUserHighscore(string playerApiReference)
        {
            try
            {
                CLSApiContext apic = await GetApiContext();
                // Offset 0 and limit 1 ask for a single row. GetEntriesCount uses only the
                // scoreboard's TotalEntries. If the context is null, the null-conditional gives a
                // null task, awaiting it throws, and the catch returns null.
                return await apic?.GetScoreboardResultsAsync(highscoreApiKey, playerApiReference, 0, 1);
            }
            catch (Exception)
            {
                return null;
            }
        }

        //Get Scoreboard entries
        public static async Task<CLSScoreboard> GetEntries(int limit = 8, int offset = 0)
        {
            try
            {
                List<CLSScoreboardEntry> entries = new List<CLSScoreboardEntry>();
                CLSApiContext apic = await GetApiContext();

                // Here offset comes before limit. The defaults fetch the first 8 rows, and a null
                // context ends in the catch with null.
                CLSScoreboard search = await apic.GetScoreboardResultsAsync(highscoreApiKey, offset, limit);

                entries.AddRange(search.Entries);
                return search;
            }
            catch (Exception)
            {
                return null;
            }
        }

        //Get all Entries with a diff of -3 / +2 of the entry given
        public static async Task<(int last, List<CLSScoreboardEntry> entries)> EntriesArroundUser(CLSScoreboardEntry entry, int last)
        {
            // Builds a window from three ranks above the entry to two below it, with the start
            // raised to at least 5 and the end capped at last. Rank 20 with last 50 gives 17..22
            // and fetches 5 rows from offset 17. Rank 60 gives 57..50, fetches nothing and returns
            // 57. There is no catch here, so service errors reach the caller.
            int entryRank = entry.Rank;
            int userRange = entryRank - 3;
            userRange = userRange < 5 ? 5 : userRange;
            int userRangeTop = entryRank + 2;
            userRangeTop = userRangeTop > last ? last : userRangeTop;

            List<CLSScoreboardEntry> entries = new List<CLSScoreboardEntry>();
            if (userRange < userRangeTop)
            {
                CLSApiContext apic = await GetApiContext();
                CLSScoreboard search = await apic.GetScoreboardResultsAsync(highscoreApiKey, userRange, userRangeTop - userRange);
                entries.AddRange(search.Entries);
            }
            // Returns the larger bound, which is the window's end whenever a fetch happened.
            return (Math.Max(userRange, userRangeTop), entries);
        }

        //Gets the last enrty needed for the paging
        public static async Task<CLSScoreboardEntry> LastUser(string playerApiReference)
        {
            try
            {
                CLSApiContext apic = await GetApiContext();
                // A count of zero, including any failure, gives offset -1 below. An empty result
                // makes entries[0] throw, and the method returns null.
                int count = await GetEntriesCount(playerApiReference);
                CLSScoreboard search = await apic.GetScoreboardResultsAsync(highscoreApiKey, count - 1, 1);
                List<CLSScoreboardEntry> entries = new List<CLSScoreboardEntry>(search.Entries);

                return entries[0];
            }
            catch (Exception)
            {
                return null;
            }
        }

        //gets a count on how many entires there are
        public static async Task<int> GetEntriesCount(string playerApiReference)
        {
            try
            {
                CLSScoreboard scoreboard = await GetUserHighscore(playerApiReference);
                // Any failure ends in the catch and yields 0, including a null scoreboard from
                // GetUserHighscore.
                return scoreboard.TotalEntries;
            }
            catch (Exception)
            {
                return 0;
            }
        }

    }
}
