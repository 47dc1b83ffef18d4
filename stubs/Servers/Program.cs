/*
 * Stand-in for the web services the app calls, in one small program on 127.0.0.1: the ZennoTec
 * highscore API, the OAuth statistics service, Wikidata, Wikipedia and Commons, Giphy search and a
 * translation service that cannot translate and gives the text back. Each service works on its own state or on the files in data/; the first
 * part of the path picks the service, e.g. http://127.0.0.1:5080/zennotec/api/key.
 * Options: --port N (0 picks a free one), --zennotec-key KEY, --scoreboard REFERENCE,
 * --client-id ID, --client-secret SECRET.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Servers
{
    public class Request
    {
        public string Method;
        public string[] Path;
        public Dictionary<string, string> Query;
        public string Body;
        public string Authorization;

        public JsonObject Json => JsonNode.Parse(Body) as JsonObject;

        public Dictionary<string, string> Form => Parse(Body);

        public static Dictionary<string, string> Parse(string text) => (text ?? "").TrimStart('?').Split('&', StringSplitOptions.RemoveEmptyEntries)
            .Select(p => p.Split('=', 2)).GroupBy(p => WebUtility.UrlDecode(p[0])).ToDictionary(g => g.Key, g => WebUtility.UrlDecode(g.First().Length > 1 ? g.First()[1] : ""));
    }

    public class Reply
    {
        public int Status = 200;
        public string ContentType = "application/json";
        public byte[] Body;

        public static Reply Of(JsonNode json, int status = 200) => new Reply { Status = status, Body = Encoding.UTF8.GetBytes(json.ToJsonString()) };

        public static Reply NotFound => new Reply { Status = 404, Body = Encoding.UTF8.GetBytes("{\"error\":\"not found\"}") };
    }

    public static class Program
    {
        public static Dictionary<string, string> Options = new Dictionary<string, string>();

        public static string Url { get; private set; }

        public static string DataFolder => Path.Combine(AppContext.BaseDirectory, "data");

        public static string Option(string name, string def) => Options.TryGetValue(name, out var v) ? v : def;

        public static void Main(string[] args)
        {
            for (int i = 0; i + 1 < args.Length; i += 2)
                Options[args[i].TrimStart('-')] = args[i + 1];
            int port = int.Parse(Option("port", "5080"));
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port + "/";
            var wiki = new Wiki();
            var services = new Dictionary<string, Func<Request, Reply>>
            {
                ["zennotec"] = new ZennoTec(Option("zennotec-key", "00000000-0000-0000-0000-000000000001"), Option("scoreboard", "00000000-0000-0000-0000-0000000000b1")).Handle,
                ["globalstats"] = new Statistics(Option("client-id", "quiz-client"), Option("client-secret", "quiz-secret")).Handle,
                ["giphy"] = new Giphy().Handle,
                ["wikidata"] = wiki.Wikidata,
                ["wikipedia"] = wiki.Wikipedia,
                ["commons"] = wiki.Commons,
                ["translate"] = wiki.Translate,
            };
            var listener = new HttpListener();
            listener.Prefixes.Add(Url);
            listener.Start();
            Console.WriteLine("listening on " + Url);
            while (true)
            {
                var context = listener.GetContext();
                Task.Run(() => Serve(context, services));
            }
        }

        static void Serve(HttpListenerContext context, Dictionary<string, Func<Request, Reply>> services)
        {
            Reply reply;
            try
            {
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                var path = context.Request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries).Select(WebUtility.UrlDecode).ToArray();
                var request = new Request
                {
                    Method = context.Request.HttpMethod,
                    Path = path.Skip(1).ToArray(),
                    Query = Request.Parse(context.Request.Url.Query),
                    Body = body,
                    Authorization = context.Request.Headers["Authorization"]
                };
                // Every handler runs under this one lock, so the services, which keep their state
                // in plain collections, see one request at a time, where the real services answer
                // requests side by side.
                lock (services)
                    reply = path.Length > 0 && services.TryGetValue(path[0], out var service) ? service(request) : Reply.NotFound;
            }
            catch (Exception e)
            {
                reply = new Reply { Status = 500, Body = Encoding.UTF8.GetBytes(e.Message) };
            }
            context.Response.StatusCode = reply.Status;
            context.Response.ContentType = reply.ContentType;
            context.Response.OutputStream.Write(reply.Body);
            context.Response.Close();
        }
    }
}
