/*
 * Stand-in for the ZennoTec highscore API: one project with its key, players with their keys,
 * scoreboards whose ranks come from the entries, achievements and their claims. Every call is a
 * POST of a JSON body carrying the ApiKey; errors are replied as {"success": false, "error": ...}.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace Servers
{
    class ZennoTec
    {
        class Player { public string Reference, Key, Name, CountryCode; }
        class Entry { public Player Player; public double Value; public DateTime Timestamp; }
        class Board { public string Reference, Name, Description; public bool PlayerUnique; public List<Entry> Entries = new List<Entry>(); }
        class Claim { public Player Player; public JsonObject Achievement; public double Progress; public bool Done; public DateTime Updated; }

        class ApiError : Exception { public ApiError(string error) : base(error) { } }

        readonly string key;
        readonly JsonObject project;
        readonly DateTime created = DateTime.Now;
        /// <summary>
        /// Players, entries and claims live only in these collections, and the only scoreboard is
        /// the one seeded in the constructor, so everything registered or inserted is gone when the
        /// program stops.
        /// </summary>
        readonly Dictionary<string, Player> players = new Dictionary<string, Player>();
        readonly Dictionary<string, Board> boards = new Dictionary<string, Board>();
        readonly Dictionary<string, JsonObject> achievements = new Dictionary<string, JsonObject>();
        readonly List<Claim> claims = new List<Claim>();

        public ZennoTec(string key, string scoreboard)
        {
            this.key = key;
            var seed = JsonNode.Parse(File.ReadAllText(Path.Combine(Program.DataFolder, "zennotec.json")));
            project = seed["project"].AsObject();
            var b = seed["scoreboard"];
            boards[scoreboard] = new Board { Reference = scoreboard, Name = (string)b["name"], Description = (string)b["description"], PlayerUnique = (bool)b["playerUnique"] };
            foreach (var a in seed["achievements"].AsArray())
                achievements[(string)a["reference"]] = a.AsObject();
        }

        static string Time(DateTime t) => t.ToString("yyyy-MM-ddTHH:mm:ss");

        public Reply Handle(Request r)
        {
            try
            {
                if (r.Path.Length < 2 || r.Path[0] != "api")
                    return Reply.NotFound;
                JsonObject body;
                try { body = r.Json; }
                catch (Exception) { throw new ApiError("internal error"); }
                if ((string)body?["ApiKey"] != key)
                    throw new ApiError("invalid api-key");
                var result = Call(string.Join("/", r.Path.Skip(1)), body);
                if (result == null)
                    return Reply.NotFound;
                result["success"] = true;
                return Reply.Of(result);
            }
            catch (Exception e)
            {
                return Reply.Of(new JsonObject { ["success"] = false, ["error"] = e is ApiError ? e.Message : "internal error" });
            }
        }

        JsonObject Call(string call, JsonObject body)
        {
            string[] parts = call.Split('/');
            switch (call)
            {
                case "key":
                    return new JsonObject();
                case "project":
                    return new JsonObject { ["project"] = new JsonObject { ["name"] = (string)project["name"], ["description"] = (string)project["description"], ["projectReference"] = key, ["timestampCreate"] = Time(created) } };
                case "player":
                    return new JsonObject { ["player"] = PlayerJson(FindPlayer(body), false) };
                case "player/register":
                    var p = new Player { Reference = Guid.NewGuid().ToString(), Key = Guid.NewGuid().ToString("N"), Name = (string)body["Name"] ?? "Player" + (players.Count + 1) };
                    players[p.Reference] = p;
                    return new JsonObject { ["player"] = PlayerJson(p, true) };
                case "player/active":
                    CheckKey(FindPlayer(body), body);
                    return new JsonObject();
                case "player/update":
                    var u = CheckKey(FindPlayer(body), body);
                    u.Name = (string)body["Name"] ?? u.Name;
                    u.CountryCode = (string)body["CountryCode"] ?? u.CountryCode;
                    return new JsonObject { ["player"] = PlayerJson(u, false) };
                case "scoreboard":
                    return new JsonObject { ["scoreboard"] = BoardJson(FindBoard((string)body["ScoreboardReference"]), null) };
                case "achievement":
                    if (body["AchievementReference"] == null)
                        return new JsonObject { ["achievements"] = new JsonArray(achievements.Values.Select(AchievementJson).ToArray()) };
                    return new JsonObject { ["achievement"] = AchievementJson(FindAchievement(body)) };
                case "achievement/claims":
                    var owner = FindPlayer(body);
                    var filter = body["AchievementReference"] == null ? null : FindAchievement(body);
                    return new JsonObject { ["claims"] = new JsonArray(claims.Where(c => c.Player == owner && (filter == null || c.Achievement == filter)).Select(ClaimJson).ToArray()) };
                case "achievement/claim":
                    var claimer = CheckKey(FindPlayer(body), body);
                    var achievement = FindAchievement(body);
                    var claim = claims.FirstOrDefault(c => c.Player == claimer && c.Achievement == achievement && (!c.Done || !(bool)achievement["allowMultiple"]));
                    if (claim == null)
                        claims.Add(claim = new Claim { Player = claimer, Achievement = achievement });
                    claim.Progress = Math.Min((double)achievement["targetProgress"], claim.Progress + ((double?)body["Progress"] ?? (double)achievement["targetProgress"]));
                    claim.Done = claim.Progress >= (double)achievement["targetProgress"];
                    claim.Updated = DateTime.Now;
                    return new JsonObject { ["claim"] = ClaimJson(claim) };
            }
            if (parts.Length == 3 && parts[0] == "scoreboard" && parts[2] == "results")
            {
                var board = FindBoard(parts[1]);
                var of = body["PlayerReference"] == null ? null : FindPlayer(body);
                return new JsonObject { ["scoreboard"] = BoardJson(board, Ranked(board).Where(e => of == null || e.entry.Player == of).Skip((int)body["Offset"]).Take((int)body["Limit"])) };
            }
            if (parts.Length == 3 && parts[0] == "scoreboard" && parts[2] == "insert")
            {
                var board = FindBoard(parts[1]);
                var player = CheckKey(FindPlayer(body), body);
                double value = (double)body["Value"];
                var entry = board.PlayerUnique ? board.Entries.FirstOrDefault(e => e.Player == player) : null;
                if (entry == null)
                    board.Entries.Add(entry = new Entry { Player = player, Value = value, Timestamp = DateTime.Now });
                else if (value > entry.Value)
                {
                    entry.Value = value;
                    entry.Timestamp = DateTime.Now;
                }
                return new JsonObject { ["entry"] = EntryJson(Ranked(board).First(e => e.entry == entry)) };
            }
            return null;
        }

        static IEnumerable<(Entry entry, int rank)> Ranked(Board board) =>
            board.Entries.OrderByDescending(e => e.Value).ThenBy(e => e.Timestamp).Select((e, i) => (e, i + 1)).ToList();

        Player FindPlayer(JsonObject body) => players.TryGetValue((string)body["PlayerReference"] ?? "", out var p) ? p : throw new ApiError("invalid api-reference");

        static Player CheckKey(Player p, JsonObject body) => (string)body["PlayerKey"] == p.Key ? p : throw new ApiError("invalid player-key");

        Board FindBoard(string reference) => boards.TryGetValue(reference ?? "", out var b) ? b : throw new ApiError("invalid api-reference");

        JsonObject FindAchievement(JsonObject body) => achievements.TryGetValue((string)body["AchievementReference"] ?? "", out var a) ? a : throw new ApiError("invalid api-reference");

        static JsonObject PlayerJson(Player p, bool withKey)
        {
            var o = new JsonObject { ["playerReference"] = p.Reference, ["name"] = p.Name, ["countryCode"] = p.CountryCode };
            if (withKey)
                o["playerKey"] = p.Key;
            return o;
        }

        static JsonObject BoardJson(Board b, IEnumerable<(Entry entry, int rank)> entries)
        {
            var o = new JsonObject { ["scoreboardReference"] = b.Reference, ["name"] = b.Name, ["description"] = b.Description, ["playerUnique"] = b.PlayerUnique, ["totalEntries"] = b.Entries.Count };
            o["entries"] = entries == null ? null : new JsonArray(entries.Select(EntryJson).ToArray());
            return o;
        }

        static JsonNode EntryJson((Entry entry, int rank) e) => new JsonObject { ["rank"] = e.rank, ["value"] = e.entry.Value, ["timestamp"] = Time(e.entry.Timestamp), ["player"] = PlayerJson(e.entry.Player, false) };

        JsonNode AchievementJson(JsonObject a) => new JsonObject
        {
            ["name"] = (string)a["name"], ["description"] = (string)a["description"], ["icon"] = (string)a["icon"], ["allowMultiple"] = (bool)a["allowMultiple"],
            ["type"] = (string)a["type"], ["targetProgress"] = (double)a["targetProgress"], ["achievementReference"] = (string)a["reference"], ["timestampCreate"] = Time(created)
        };

        static JsonNode ClaimJson(Claim c) => new JsonObject
        {
            ["playerReference"] = c.Player.Reference, ["achievementReference"] = (string)c.Achievement["reference"], ["progress"] = c.Progress, ["done"] = c.Done, ["updated"] = Time(c.Updated)
        };
    }
}
