/*
 * Stand-in for the OAuth statistics service that BelveVex.Tools.Highscore uses: client
 * credentials give a bearer token; users hold values under rank keys, ranked by value, and the
 * leaderboard and the section around a user are read from them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json.Nodes;

namespace Servers
{
    class Statistics
    {
        class User { public string Id, Name; public Dictionary<string, long> Values = new Dictionary<string, long>(); }

        readonly string clientId, clientSecret;
        readonly HashSet<string> tokens = new HashSet<string>();
        readonly List<User> users = new List<User>();

        public Statistics(string clientId, string clientSecret)
        {
            this.clientId = clientId;
            this.clientSecret = clientSecret;
        }

        public Reply Handle(Request r)
        {
            string call = string.Join("/", r.Path);
            if (call == "oauth/access_token" && r.Method == "POST")
            {
                var form = r.Form;
                // A grant_type other than client_credentials also gets invalid_client with status
                // 401, where OAuth 2.0 answers unsupported_grant_type with status 400.
                if (form.GetValueOrDefault("grant_type") != "client_credentials" || form.GetValueOrDefault("client_id") != clientId || form.GetValueOrDefault("client_secret") != clientSecret)
                    return Reply.Of(new JsonObject { ["error"] = "invalid_client" }, 401);
                string token = Guid.NewGuid().ToString("N");
                tokens.Add(token);
                // Although expires_in says 3600 seconds, a token stays valid in this stub for as
                // long as the program runs.
                return Reply.Of(new JsonObject { ["access_token"] = token, ["token_type"] = "bearer", ["expires_in"] = 3600 });
            }
            // An unknown token gets access_denied in the body and no WWW-Authenticate header; RFC
            // 6750 calls that case invalid_token and reports it in that header.
            if (r.Authorization == null || !r.Authorization.StartsWith("Bearer ") || !tokens.Contains(r.Authorization.Substring(7)))
                return Reply.Of(new JsonObject { ["error"] = "access_denied" }, 401);

            var p = r.Path;
            if (p.Length == 2 && p[0] == "v1" && p[1] == "statistics" && r.Method == "POST")
            {
                var body = r.Json;
                var user = new User { Id = Guid.NewGuid().ToString("N").Substring(0, 24), Name = (string)body["name"] };
                Set(user, body);
                users.Add(user);
                return Reply.Of(UserJson(user, "values"));
            }
            if (p.Length == 3 && p[0] == "v1" && p[1] == "statistics")
            {
                var user = users.FirstOrDefault(u => u.Id == p[2]);
                if (user == null)
                    return Reply.NotFound;
                if (r.Method == "PUT")
                {
                    Set(user, r.Json);
                    return Reply.Of(UserJson(user, "values"));
                }
                return Reply.Of(UserJson(user, "statistics"));
            }
            if (p.Length == 3 && p[0] == "v1" && p[1] == "gtdleaderboard" && r.Method == "POST")
            {
                int limit = (int?)r.Json?["limit"] ?? 100;
                return Reply.Of(new JsonObject { ["data"] = new JsonArray(Ranked(p[2]).Take(limit).Select(x => Row(x.user, x.rank, p[2])).ToArray()) });
            }
            if (p.Length == 5 && p[0] == "v1" && p[1] == "statistics" && p[3] == "section")
            {
                var ranked = Ranked(p[4]);
                int i = ranked.FindIndex(x => x.user.Id == p[2]);
                if (i < 0)
                    return Reply.NotFound;
                return Reply.Of(new JsonObject
                {
                    ["better_ranks"] = new JsonObject { ["data"] = new JsonArray(ranked.Skip(Math.Max(0, i - 2)).Take(i - Math.Max(0, i - 2)).Select(x => Row(x.user, x.rank, p[4])).ToArray()) },
                    ["user_rank"] = Row(ranked[i].user, ranked[i].rank, p[4]),
                    ["worse_ranks"] = new JsonObject { ["data"] = new JsonArray(ranked.Skip(i + 1).Take(2).Select(x => Row(x.user, x.rank, p[4])).ToArray()) }
                });
            }
            return Reply.NotFound;
        }

        static void Set(User user, JsonObject body)
        {
            foreach (var kv in body["values"]?.AsObject() ?? new JsonObject())
                user.Values[kv.Key] = (long)kv.Value;
        }

        List<(User user, int rank)> Ranked(string key) =>
            users.Where(u => u.Values.ContainsKey(key)).OrderByDescending(u => u.Values[key]).Select((u, i) => (u, i + 1)).ToList();

        static JsonObject Row(User u, int rank, string key) => new JsonObject { ["name"] = u.Name, ["value"] = u.Values[key], ["rank"] = rank };

        JsonObject UserJson(User user, string listName) => new JsonObject
        {
            ["_id"] = user.Id,
            ["name"] = user.Name,
            [listName] = new JsonArray(user.Values.Keys.Select(k => (JsonNode)new JsonObject { ["key"] = k, ["value"] = user.Values[k], ["rank"] = Ranked(k).First(x => x.user == user).rank }).ToArray())
        };
    }
}
