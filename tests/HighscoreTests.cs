/*
 * Seeds a scoreboard on the local servers over HTTP, then drives an app process through the
 * highscore page and checks its ranks, paging and renaming. The seeding must finish before the app
 * starts, so every post blocks until it has a reply. A second test points the app at servers that
 * are already shut down and expects the apology notice.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Text.Json.Nodes;
using Xunit;

namespace QuizApp.Tests
{
    public class HighscoreTests
    {
        /// <summary>
        /// Adds the shared API key to the body and posts it as UTF-8 JSON under the servers' URL.
        /// Blocking on Result keeps the calls strictly in order.
        /// </summary>
        static JsonNode Post(Servers servers, string call, JsonObject body)
        {
            body["ApiKey"] = Servers.ApiKey;
            using var client = new HttpClient();
            var reply = client.PostAsync(servers.Url + "zennotec/api/" + call, new StringContent(body.ToJsonString(), Encoding.UTF8, "application/json")).Result;
            return JsonNode.Parse(reply.Content.ReadAsStringAsync().Result);
        }

        /// <summary>
        /// The reference and key from the register reply are what allow the insert call to store a
        /// score for that player.
        /// </summary>
        static void AddPlayer(Servers servers, string name, double value)
        {
            var p = Post(servers, "player/register", new JsonObject { ["Name"] = name })["player"];
            Post(servers, "scoreboard/" + Servers.Scoreboard + "/insert", new JsonObject { ["PlayerReference"] = (string)p["playerReference"], ["PlayerKey"] = (string)p["playerKey"], ["Value"] = value, ["Timestamp"] = "2026-01-01T00:00:00" });
        }

        [Fact]
        public void A6_HighscoreBoardPagesRanksAndRenames()
        {
            using var servers = new Servers();
            // Eleven scores from 101 to 111 all beat the app's 50 points, so the app player is
            // expected at rank 12, as the tapped label says.
            for (int i = 1; i <= 11; i++)
                AddPlayer(servers, "Seed" + i, 100 + i);
            using var app = new AppProcess(AppProcess.Prefs("AppPoints=50"), servers: servers);

            app.Tap("Points: 50 Rank: 12");
            var board = app.WaitFor("==== Highscore Player12 ====");
            Assert.Contains("Seed11 / 111 Points / 1", board.Replace("\n", " / "));
            Assert.Contains("'the worst player' / 50 Points / 12", app.WaitFor("the worst player").Replace("\n", " / "));
            // Seed2 holds rank 10 with 102 points. It must not be on the first view, and the two
            // taps on "more" page onward to the end.
            Assert.DoesNotContain("Seed2\n", board);

            app.Tap("more)");
            app.Tap("more)");
            var end = app.WaitFor("The End");
            Assert.Contains("Player12\n50 Points\n12", end);

            app.Type("___Player12___", "Alice with a name that is much longer than forty characters");
            // The typed name is expected to be cut to its first 40 characters, both in the row and
            // in the header.
            var renamed = app.WaitFor("Seed1\n101 Points\n11\nAlice with a name that is much longer th\n50 Points\n12");
            Assert.Contains("==== Highscore Alice with a name that is much longer th ====", renamed);
            Assert.DoesNotContain("Please wait!", renamed);
        }

        [Fact]
        public void A6_UnreachableServerGivesTheSorryNotice()
        {
            // Disposing first kills the server process while Url and Settings still point at it,
            // so the app's requests find nothing listening.
            var servers = new Servers();
            servers.Dispose();
            using var app = new AppProcess(AppProcess.Prefs(), servers: servers);
            app.Tap("Points: 0 Rank: -");
            app.WaitFor("We are sorry!");
        }
    }
}
