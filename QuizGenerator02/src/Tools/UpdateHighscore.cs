/*
 * Keeps the player's points in step with the online scoreboard. On first use it registers a player
 * and stores the returned reference, key and name, which the later calls need. It sends the local
 * points only if they differ from the value the server last confirmed, then reads the player's
 * scoreboard and stores the confirmed value and rank. Any exception is logged and reported as
 * false.
 */
using System;
using System.Threading.Tasks;
using BelveVex.Tools;
using System.Linq;
using LannoTia;
using LannoTia.Tools;
using LannoTia.Views;
using Xamarin.Forms;

namespace QuizGenerator02.Tools
{
    /// <summary>
    /// Keeps the player's points and rank in step with the ZennoTec scoreboard.
    /// </summary>
    public static class UpdateHighscore
    {
        /// <summary>
        /// Returns false when the scoreboard cannot be read.
        /// </summary>
        public async static Task<bool> Update()
        {
            try
            {
                if (string.IsNullOrEmpty(RSPrefs.PlayerKey.Get()))
                {
                    ZennoTec.API.CLSPlayer newPlayer = await (await CLHighscore.GetApiContext()).RegisterPlayerAsync();
                    string apiRef = newPlayer.PlayerApiReference;
                    string playerKey = newPlayer.PlayerKey;
                    string userName = newPlayer.Name;

                    RSPrefs.PlayerApiReference.Set(apiRef, false);
                    RSPrefs.PlayerKey.Set(playerKey, false);
                    RSPrefs.UserName.Set(userName, false);
                }

                ZennoTec.API.CLSScoreboardEntry entry = null;
                long newHighscore = RSPrefs.AppPoints.Get();
                // AppPointsSend holds the value the server last confirmed, so points that have not
                // changed are not sent again.
                if (newHighscore != RSPrefs.AppPointsSend.Get())
                {
                    entry = await CLHighscore.InsertHighscoreRank(newHighscore, RSPrefs.PlayerApiReference.Get(), RSPrefs.PlayerKey.Get());
                }

                ZennoTec.API.CLSScoreboard highscore = await CLHighscore.GetUserHighscore(RSPrefs.PlayerApiReference.Get());

                // A null scoreboard returns false and leaves the stored points and rank unchanged,
                // even after a successful insert.
                if (highscore == null)
                {
                    return false;
                }

                // The scoreboard's first entry takes precedence; the insert result is used only
                // when the scoreboard has no entries.
                if (highscore.Entries.Count > 0)
                {
                    entry = highscore.Entries.First();
                }

                if (entry != null)
                {
                    RSPrefs.AppPointsSend.Set((long)entry.Value);
                    RSPrefs.Rank.Set(entry.Rank);
                }

                return true;
            }
            catch (Exception e)
            {
                Log.Trace(e.Message);
                return false;
            }
        }
    }
}
