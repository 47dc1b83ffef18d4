/*
 * Stand-in for Wikidata, Wikipedia and Commons, as far as the app asks them: an entity's JSON by
 * id, the id of a Wikipedia article, an article's page image and a picture's thumbnail. All of it
 * comes from the small entity store data/wikidata.json and the pictures in data/commons/.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace Servers
{
    class Wiki
    {
        readonly JsonObject store = JsonNode.Parse(File.ReadAllText(Path.Combine(Program.DataFolder, "wikidata.json"))).AsObject();

        static string Title(string t) => t.Replace('_', ' ');

        string IdOfArticle(string site, string title) =>
            store.FirstOrDefault(e => e.Value["sitelinks"]?[site] is JsonNode t && Title((string)t) == Title(title)).Key;

        static JsonObject Texts(JsonNode texts) => new JsonObject((texts?.AsObject() ?? new JsonObject())
            .Select(kv => KeyValuePair.Create(kv.Key, (JsonNode)new JsonObject { ["language"] = kv.Key, ["value"] = (string)kv.Value })));

        JsonObject Entity(string id)
        {
            var e = store[id];
            var claims = new JsonObject();
            foreach (var c in e["claims"]?.AsObject() ?? new JsonObject())
                claims[c.Key] = new JsonArray(c.Value.AsArray().Select(v => (JsonNode)new JsonObject
                {
                    // Each statement has only mainsnak, type and rank, without Wikidata's
                    // statement id, datatype, qualifiers and references; a value starting with Q
                    // becomes an item, and any other value becomes a string.
                    ["mainsnak"] = new JsonObject
                    {
                        ["snaktype"] = "value",
                        ["property"] = c.Key,
                        ["datavalue"] = ((string)v).StartsWith("Q")
                            ? new JsonObject { ["type"] = "wikibase-entityid", ["value"] = new JsonObject { ["entity-type"] = "item", ["id"] = (string)v } }
                            : new JsonObject { ["type"] = "string", ["value"] = (string)v }
                    },
                    ["type"] = "statement",
                    ["rank"] = "normal"
                }).ToArray());
            return new JsonObject
            {
                ["pageid"] = Math.Abs(id.GetHashCode() % 1000000),
                ["type"] = (string)e["type"] ?? "item",
                ["id"] = id,
                ["labels"] = Texts(e["labels"]),
                ["descriptions"] = Texts(e["descriptions"]),
                ["aliases"] = new JsonObject((e["aliases"]?.AsObject() ?? new JsonObject()).Select(kv => KeyValuePair.Create(kv.Key,
                    (JsonNode)new JsonArray(kv.Value.AsArray().Select(a => (JsonNode)new JsonObject { ["language"] = kv.Key, ["value"] = (string)a }).ToArray())))),
                ["sitelinks"] = new JsonObject((e["sitelinks"]?.AsObject() ?? new JsonObject()).Select(kv => KeyValuePair.Create(kv.Key, (JsonNode)new JsonObject
                {
                    ["site"] = kv.Key,
                    ["title"] = Title((string)kv.Value),
                    ["url"] = "https://" + kv.Key.Replace("wiki", "") + ".wikipedia.org/wiki/" + (string)kv.Value
                }))),
                ["claims"] = claims
            };
        }

        public Reply Wikidata(Request r)
        {
            string path = string.Join("/", r.Path);
            if (path.StartsWith("wiki/Special:EntityData/") && path.EndsWith(".json"))
            {
                string id = path.Substring(24, path.Length - 29);
                return store.ContainsKey(id) ? Reply.Of(new JsonObject { ["entities"] = new JsonObject { [id] = Entity(id) } }) : Reply.NotFound;
            }
            if (path == "w/api.php" && r.Query.GetValueOrDefault("action") == "wbgetentities")
            {
                string site = r.Query.GetValueOrDefault("sites"), title = r.Query.GetValueOrDefault("titles", "");
                string id = IdOfArticle(site, title);
                return Reply.Of(new JsonObject
                {
                    ["entities"] = new JsonObject { [id ?? "-1"] = id != null ? Entity(id) : new JsonObject { ["site"] = site, ["title"] = title, ["missing"] = "" } },
                    ["success"] = 1
                });
            }
            return Reply.NotFound;
        }

        public Reply Wikipedia(Request r)
        {
            if (r.Path.Length != 3 || r.Path[1] != "w" || r.Path[2] != "api.php" || r.Query.GetValueOrDefault("prop") != "pageimages")
                return Reply.NotFound;
            string title = r.Query.GetValueOrDefault("titles", "");
            string id = IdOfArticle(r.Path[0] + "wiki", title);
            var page = new JsonObject { ["pageid"] = id == null ? -1 : Math.Abs(id.GetHashCode() % 1000000), ["ns"] = 0, ["title"] = Title(title) };
            string file = id == null ? null : (string)store[id]["claims"]?["P18"]?[0];
            if (file != null)
            {
                // Always 300 by 225 whatever the picture, where Wikipedia's thumbnail size follows
                // the picture's aspect ratio.
                page["thumbnail"] = new JsonObject { ["source"] = Program.Url + "commons/w/thumb.php?width=300&f=" + Uri.EscapeDataString(file), ["width"] = 300, ["height"] = 225 };
                page["pageimage"] = file;
            }
            else if (id == null)
                page["missing"] = "";
            return Reply.Of(new JsonObject { ["batchcomplete"] = "", ["query"] = new JsonObject { ["pages"] = new JsonObject { [(string)page["pageid"].ToString()] = page } } });
        }

        public Reply Commons(Request r)
        {
            string file = Path.Combine(Program.DataFolder, "commons", Path.GetFileName(r.Query.GetValueOrDefault("f", "")));
            if (string.Join("/", r.Path) != "w/thumb.php" || !File.Exists(file))
                return Reply.NotFound;
            // The width is ignored and the whole file is sent, marked image/jpeg whatever its
            // format; Commons scales the picture to the width asked for.
            return new Reply { ContentType = "image/jpeg", Body = File.ReadAllBytes(file) };
        }

        /// <summary>
        /// The translation service: it cannot translate, so it gives the text back as it came.
        /// </summary>
        public Reply Translate(Request r) => Reply.Of(new JsonObject
        {
            ["data"] = new JsonObject { ["translations"] = new JsonArray(new JsonObject { ["translatedText"] = r.Query.GetValueOrDefault("q", ""), ["detectedSourceLanguage"] = r.Query.GetValueOrDefault("source") }) }
        });
    }
}
