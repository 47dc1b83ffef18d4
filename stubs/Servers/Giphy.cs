/*
 * Stand-in for the Giphy search API: finds the GIFs of data/giphy.json whose title or tags hold
 * the search word, and answers a page of them with the pagination Giphy gives.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;

namespace Servers
{
    class Giphy
    {
        readonly JsonArray gifs = JsonNode.Parse(File.ReadAllText(Path.Combine(Program.DataFolder, "giphy.json"))).AsArray();

        public Reply Handle(Request r)
        {
            if (string.Join("/", r.Path) != "v1/gifs/search")
                return Reply.NotFound;
            string q = r.Query.GetValueOrDefault("q", "").ToLowerInvariant();
            int offset = int.Parse(r.Query.GetValueOrDefault("offset", "0")), limit = int.Parse(r.Query.GetValueOrDefault("limit", "25"));
            var found = gifs.Where(g => ((string)g["title"]).ToLowerInvariant().Contains(q) || g["tags"].AsArray().Any(t => (string)t == q)).ToList();
            // Each result has only type, id, title and the fixed_width image, whose width and
            // height are numbers here, where Giphy's API gives them as strings.
            var page = found.Skip(offset).Take(limit).Select(g => (JsonNode)new JsonObject
            {
                ["type"] = "gif",
                ["id"] = (string)g["id"],
                ["title"] = (string)g["title"],
                ["images"] = new JsonObject { ["fixed_width"] = new JsonObject { ["url"] = "https://media.giphy.com/media/" + (string)g["id"] + "/200w.gif", ["width"] = (int)g["width"], ["height"] = (int)g["height"] } }
            }).ToArray();
            return Reply.Of(new JsonObject
            {
                ["data"] = new JsonArray(page),
                ["pagination"] = new JsonObject { ["total_count"] = found.Count, ["count"] = page.Length, ["offset"] = offset },
                ["meta"] = new JsonObject { ["status"] = 200, ["msg"] = "OK" }
            });
        }
    }
}
