/*
 * Integration tests for the ZennoTec API client (CLSApiContext) and the CLHighscore wrapper. Each
 * test points the client at a server through the ZENNOTEC_API_URL environment variable: a full
 * server from Servers, a one-reply HttpListener, or an address where no server answers. All tests
 * run one at a time because they share process-wide environment variables, the current culture and
 * the static lastRequest field.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using BelveVex.Tools;
using Xunit;
using ZennoTec.API;
using ZennoTec.API.Exceptions;

namespace QuizApp.Tests
{
    /// <summary>
    /// Turning off parallel runs for this collection stops tests from overwriting each other's
    /// environment variables and lastRequest while a request is in flight.
    /// </summary>
    [CollectionDefinition("in-process", DisableParallelization = true)]
    public class InProcess { }

    [Collection("in-process")]
    public class ZennoTecTests
    {
        /// <summary>
        /// The URL is passed only through the environment, so it is set just before each context is
        /// built; key defaults to the key the test servers accept.
        /// </summary>
        static CLSApiContext Context(string url, string key = Servers.ApiKey)
        {
            Environment.SetEnvironmentVariable("ZENNOTEC_API_URL", url);
            return new CLSApiContext(key);
        }

        [Fact]
        public async Task L1_EveryCallWorksAgainstTheServer()
        {
            using var servers = new Servers();
            var api = Context(servers.Url + "zennotec/api/");
            Assert.True(await api.ValidateKeyAsync());
            Assert.Equal("Tree Quiz", (await api.GetProjectAsync()).Name);

            var ann = await api.RegisterPlayerAsync("Ann");
            var bob = await api.RegisterPlayerAsync();
            Assert.Equal("Ann", (await api.GetPlayerAsync(ann.PlayerApiReference)).Name);
            await api.ReportPlayerActivity(ann);
            Assert.Equal("DE", (await api.UpdatePlayerAsync(bob, "Bob", "DE")).CountryCode);

            // Bob's 30 outranks Ann's 20. Ann's later 10 still comes back as rank 2, and the board
            // keeps two entries with Ann at 20, so her lower score does not replace her higher
            // one.
            await api.InsertScoreboardRecordAsync(Servers.Scoreboard, ann, 20);
            var entry = await api.InsertScoreboardRecordAsync(Servers.Scoreboard, bob, 30);
            Assert.Equal(1, entry.Rank);
            Assert.Equal(2, (await api.InsertScoreboardRecordAsync(Servers.Scoreboard, ann, 10)).Rank);
            Assert.Equal(2, (await api.GetScoreboardAsync(Servers.Scoreboard)).TotalEntries);
            // Starting at offset 1 skips Bob at rank 1, so only Ann's entry comes back.
            var board = await api.GetScoreboardResultsAsync(Servers.Scoreboard, 1, 5);
            Assert.Equal(new[] { "Ann" }, board.Entries.Select(e => e.Player.Name));
            Assert.Equal(20, board.Entries.First().Value);
            Assert.Equal(30, (await api.GetScoreboardResultsAsync(Servers.Scoreboard, bob.PlayerApiReference)).Entries.Single().Value);

            var achievements = await api.GetAchievementsAsync();
            var collector = achievements.Single(a => a.Name == "Collector");
            Assert.Equal("Collector", (await api.GetAchievementAsync(collector.AchievementApiReference)).Name);
            // A claim at 40 leaves Collector unfinished and a claim at 60 completes it. Afterwards
            // Ann has one claim and Bob has none for that achievement.
            Assert.False((await api.ClaimAchievementAsync(ann.PlayerApiReference, ann.PlayerKey, collector.AchievementApiReference, 40)).Done);
            Assert.True((await api.ClaimAchievementAsync(ann.PlayerApiReference, ann.PlayerKey, collector.AchievementApiReference, 60)).Done);
            Assert.Single(await api.GetAchievementClaimsAsync(ann.PlayerApiReference));
            Assert.Empty(await api.GetAchievementClaimsAsync(bob.PlayerApiReference, collector.AchievementApiReference));
        }

        [Fact]
        public async Task ServerErrorsBecomeTheirExceptions()
        {
            var api = Context(Servers.Shared.Url + "zennotec/api/");
            // With a random key, ValidateKeyAsync answers false, while GetProjectAsync throws for
            // the same kind of key.
            Assert.False(await Context(Servers.Shared.Url + "zennotec/api/", Guid.NewGuid().ToString()).ValidateKeyAsync());
            await Assert.ThrowsAsync<CLSInvalidApiKeyException>(() => Context(Servers.Shared.Url + "zennotec/api/", Guid.NewGuid().ToString()).GetProjectAsync());
            await Assert.ThrowsAsync<CLSInvalidReferenceException>(() => api.GetPlayerAsync(Guid.NewGuid().ToString()));
            var player = await api.RegisterPlayerAsync();
            // A wrong player key has no exception type of its own, so it surfaces as the base
            // CLSApiException carrying the server's text.
            var e = await Assert.ThrowsAsync<CLSApiException>(() => api.UpdatePlayerAsync(player.PlayerApiReference, "wrong key", "x"));
            Assert.Equal("invalid player-key", e.Message);
        }

        /// <summary>
        /// Written by the listener thread in WithReply and read by a test after the call returns,
        /// so it holds the body of the most recent request.
        /// </summary>
        static string lastRequest;

        /// <summary>
        /// A server that gives the same reply to every request and keeps the last request.
        /// </summary>
        static async Task<T> WithReply<T>(string reply, Func<CLSApiContext, Task<T>> call)
        {
            var listener = new HttpListener();
            // A random port in 20000–39999 keeps successive listeners on different ports.
            int port = new Random().Next(20000, 40000);
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            var serve = Task.Run(() =>
            {
                while (listener.IsListening)
                {
                    try
                    {
                        // GetContext blocks until a request arrives. When listener.Stop runs, it
                        // throws; the catch swallows that, and IsListening then ends the loop.
                        var c = listener.GetContext();
                        lastRequest = new StreamReader(c.Request.InputStream).ReadToEnd();
                        c.Response.OutputStream.Write(Encoding.UTF8.GetBytes(reply));
                        c.Response.Close();
                    }
                    catch (Exception) { }
                }
            });
            // Stopping in finally ends the serving loop whether the call returns or throws.
            try { return await call(Context("http://127.0.0.1:" + port + "/")); }
            finally { listener.Stop(); }
        }

        /// <summary>
        /// Named errors map to their own exception types. Any other error text, or a missing error,
        /// gives the base type. A success reply without a project, or a reply without success,
        /// gives CLSInvalidResponseException.
        /// </summary>
        [Theory]
        [InlineData("{\"success\":false,\"error\":\"Internal Error\"}", typeof(CLSInternalErrorException))]
        [InlineData("{\"success\":false,\"error\":\"invalid api-reference\"}", typeof(CLSInvalidReferenceException))]
        [InlineData("{\"success\":false,\"error\":\"quota exceeded\"}", typeof(CLSApiException))]
        [InlineData("{\"success\":false}", typeof(CLSApiException))]
        [InlineData("{\"success\":true}", typeof(CLSInvalidResponseException))]
        [InlineData("{\"project\":{\"name\":\"x\"}}", typeof(CLSInvalidResponseException))]
        public async Task RepliesMapToTheClientsExceptions(string reply, Type exception)
        {
            var e = await Assert.ThrowsAnyAsync<CLSApiException>(() => WithReply(reply, api => api.GetProjectAsync()));
            // ThrowsAnyAsync also accepts subclasses, so the exact type is checked here.
            Assert.Equal(exception, e.GetType());
        }

        [Fact]
        public async Task AScoreboardWithoutEntriesAndTimestampsInAnotherCalendar()
        {
            var board = await WithReply("{\"scoreboard\":{\"scoreboardReference\":\"" + Servers.Scoreboard + "\",\"name\":\"x\",\"description\":\"\",\"totalEntries\":0,\"playerUnique\":true}}", api => api.GetScoreboardAsync(Servers.Scoreboard));
            Assert.Equal("x", board.Name);
            // A reply that has no entries field leaves Entries null rather than empty.
            Assert.Null(board.Entries);

            var culture = CultureInfo.CurrentCulture;
            // Thai culture uses the Buddhist calendar, where 2026 is 2569. Parsing and sending
            // under it shows that timestamps ignore the current culture.
            CultureInfo.CurrentCulture = new CultureInfo("th-TH");
            try
            {
                var entry = await WithReply("{\"entry\":{\"rank\":1,\"value\":5,\"timestamp\":\"2026-12-18T10:00:00\",\"player\":{\"playerReference\":\"" + Servers.ApiKey + "\",\"name\":\"Ann\"}}}",
                    api => api.InsertScoreboardRecordAsync(Servers.Scoreboard, Servers.ApiKey, "key", 5));
                Assert.Equal(2026, entry.Timestamp.Year);
            }
            finally { CultureInfo.CurrentCulture = culture; }
            // The body was serialized under th-TH, so this Gregorian year in ISO form shows the
            // outgoing Timestamp is formatted independently of culture.
            Assert.Matches("\"Timestamp\": *\"" + DateTime.Now.Year + "-\\d\\d-\\d\\dT\\d\\d:\\d\\d:\\d\\d\"", lastRequest);
        }

        [Fact]
        public async Task ChecksRunBeforeAnyRequest()
        {
            Assert.Throws<CLSInvalidApiKeyException>(() => new CLSApiContext("short"));
            // No server is expected at this address. These calls pass only because argument checks
            // throw before any request is made.
            var api = Context("http://127.0.0.1:9/");
            await Assert.ThrowsAsync<ArgumentOutOfRangeException>(() => api.GetPlayerAsync("not-a-guid"));
            await Assert.ThrowsAsync<ArgumentOutOfRangeException>(() => api.GetScoreboardResultsAsync(Servers.Scoreboard, -1));
            // The offset must be non-negative and the count may not exceed 1000.
            await Assert.ThrowsAsync<ArgumentOutOfRangeException>(() => api.GetScoreboardResultsAsync(Servers.Scoreboard, 0, 1001));
            await Assert.ThrowsAsync<ArgumentNullException>(() => api.InsertScoreboardRecordAsync(Servers.Scoreboard, null, 1));
        }

        [Fact]
        public async Task CLHighscoreAnswersNullOrZeroWhenTheServerFails()
        {
            // CLHighscore builds its context from these environment variables. Against an
            // unreachable server, each call gives null, or 0 for a count, instead of throwing.
            Environment.SetEnvironmentVariable("ZENNOTEC_API_KEY", Servers.ApiKey);
            Environment.SetEnvironmentVariable("ZENNOTEC_API_URL", "http://127.0.0.1:9/");
            Assert.Null(await CLHighscore.GetApiContext());
            Assert.Null(await CLHighscore.InsertHighscoreRank(5, Guid.NewGuid().ToString(), "key"));
            Assert.Null(await CLHighscore.GetUserHighscore(Guid.NewGuid().ToString()));
            Assert.Null(await CLHighscore.GetEntries());
            Assert.Null(await CLHighscore.LastUser(Guid.NewGuid().ToString()));
            Assert.Equal(0, await CLHighscore.GetEntriesCount(Guid.NewGuid().ToString()));
        }
    }
}
