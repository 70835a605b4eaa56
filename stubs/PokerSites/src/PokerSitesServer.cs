// Stands in for the poker rooms' servers the project's clients call: PartyPoker web service, Winamax audit, PokerStars audit download, GG PokerCraft.
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.Hosting;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Threading.Tasks;

namespace PokerSites
{
    /// <summary>
    /// Answers from the files under DataFolder, for the accounts in the settings:
    /// PartyPoker/audits.json (the account's audit rows) and PartyPoker/hands/*.json (one web hand each);
    /// Winamax/{GameType}.csv (tournament history as the room exports it: ';', "dd/MM/yyyy HH:mm");
    /// PokerStars/{name}.csv (an audit, sent as a zip locked with PokerStars:Password);
    /// PokerCraft/player.json, PokerCraft/tournaments.json and the GG hand histories PokerCraft/HandHistories/*.txt.
    /// </summary>
    public static class PokerSitesServer
    {
        public static void Main(string[] args) => Build(args).Run();

        /// <summary>Starts the server (e.g. "--urls", "http://127.0.0.1:0", "--DataFolder", folder); the bound address is in Urls.</summary>
        public static WebApplication Start(params string[] args)
        {
            WebApplication app = Build(args);
            app.Start();
            return app;
        }

        public static WebApplication Build(string[] args)
        {
            WebApplication app = WebApplication.CreateBuilder(args).Build();
            IConfiguration config = app.Configuration;
            string data = Path.Combine(app.Environment.ContentRootPath, config["DataFolder"] ?? "data");
            var sessions = new ConcurrentDictionary<string, string>();
            var archives = new ConcurrentDictionary<string, byte[]>();

            // PartyPoker web service: sign-in (gzip answer, SSOKey cookie), hands metadata and details (gzip), audits (plain).
            app.MapPost("/login", async (HttpContext c) =>
            {
                JObject body = JObject.Parse(await new StreamReader(c.Request.Body).ReadToEndAsync());
                IConfigurationSection user = config.GetSection("PartyPoker");
                bool ok = (string)body["userName"] == user["UserName"] && (string)body["password"] == user["Password"];
                string key = Guid.NewGuid().ToString("N");
                if (ok)
                {
                    sessions[key] = user["UserName"];
                    c.Response.Cookies.Append("SSOKey", key);
                }
                await Gzip(c, ok
                    ? (object)new { Authenticated = true, errorCode = 0, EncSSOKey = key, ScreenName = user["ScreenName"], UserName = user["UserName"], ResponseData = new { SCREEN_NAME = user["ScreenName"], USER_NAME = user["UserName"] } }
                    : new { Authenticated = false, errorCode = 1 });
            });
            app.MapGet("/hands", async (HttpContext c) =>
            {
                if (!SignedIn(c, sessions)) { c.Response.StatusCode = 401; return; }
                await Gzip(c, Hands(data).Select(h => new { RoundNumber = (long)h["RoundReference"]["RoundNumber"], Start = (long)h["Time"]["Start"] }));
            });
            app.MapGet("/hands/{round:long}", async (HttpContext c, long round) =>
            {
                if (!SignedIn(c, sessions)) { c.Response.StatusCode = 401; return; }
                JObject hand = Hands(data).FirstOrDefault(h => (long)h["RoundReference"]["RoundNumber"] == round);
                if (hand == null) { c.Response.StatusCode = 404; return; }
                await Gzip(c, hand);
            });
            app.MapGet("/audits", (HttpContext c, DateTime from, DateTime to) =>
            {
                if (!SignedIn(c, sessions))
                    return Results.Unauthorized();
                JArray rows = JArray.Parse(Text(Path.Combine(data, "PartyPoker", "audits.json"), "[]"));
                return Results.Content(new JArray(rows.Where(x => (DateTime)x["Date"] >= from && (DateTime)x["Date"] <= to)).ToString(), "application/json");
            });

            // Winamax: sign-in by e-mail, password, birth date and pincode; the tournament history of the days asked, as CSV.
            app.MapPost("/account/login", async (HttpContext c) =>
            {
                JObject body = JObject.Parse(await new StreamReader(c.Request.Body).ReadToEndAsync());
                IConfigurationSection user = config.GetSection("Winamax");
                if ((string)body["email"] != user["Email"] || (string)body["password"] != user["Password"]
                    || ((DateTime)body["birthDate"]).Date != DateTime.Parse(user["BirthDate"], CultureInfo.InvariantCulture) || (int)body["pincode"] != int.Parse(user["Pincode"]))
                    return Results.Content(JsonConvert.SerializeObject("Wrong e-mail, password, birth date or pincode."), "application/json", null, 401);
                string token = Guid.NewGuid().ToString("N");
                sessions[token] = user["Email"];
                return Results.Content(JsonConvert.SerializeObject(new { token }), "application/json");
            });
            app.MapGet("/account/history", (HttpContext c, DateTime from, DateTime to, string type) =>
            {
                if (!sessions.ContainsKey(c.Request.Headers.Authorization.ToString().Replace("Bearer ", "")))
                    return Results.Unauthorized();
                string path = Path.Combine(data, "Winamax", type + ".csv");
                string[] lines = File.Exists(path) ? File.ReadAllLines(path) : new string[0];
                var days = lines.Skip(1).Where(x =>
                {
                    DateTime start = DateTime.ParseExact(x.Split(';')[3], "dd/MM/yyyy HH:mm", CultureInfo.InvariantCulture).Date;
                    return start >= from.Date && start <= to.Date;
                });
                return Results.Text(string.Join("\n", lines.Take(1).Concat(days)), "text/csv");
            });

            // PokerStars: the audit the e-mailed link names, zipped and locked with the account's password.
            app.MapGet("/audit/{name}", (string name) =>
            {
                string path = Path.Combine(data, "PokerStars", Path.GetFileName(name) + ".csv");
                if (!File.Exists(path))
                    return Results.NotFound();
                using (var zip = new Ionic.Zip.ZipFile { Password = config["PokerStars:Password"] })
                using (var ms = new MemoryStream())
                {
                    zip.AddFile(path, "");
                    zip.Save(ms);
                    return Results.File(ms.ToArray(), "application/zip", name + ".zip");
                }
            });

            // GG PokerCraft: the API key as bearer token; player info, Spin & Gold sessions by FromTime, hand-history archives.
            app.MapGet("/api/player/info", (HttpContext c) => !ApiKey(c, config) ? Results.Unauthorized()
                : Text(Path.Combine(data, "PokerCraft", "player.json"), null) is string player ? Results.Text(player, "application/json") : Results.NotFound());
            app.MapGet("/api/tournaments/spin-and-go", (HttpContext c, long fromTime, long toTime) =>
            {
                if (!ApiKey(c, config))
                    return Results.Unauthorized();
                JArray all = JArray.Parse(Text(Path.Combine(data, "PokerCraft", "tournaments.json"), "[]"));
                return Results.Text(new JObject { ["Tournaments"] = new JArray(all.Where(x => (long)x["FromTime"] >= fromTime && (long)x["FromTime"] <= toTime)) }.ToString(), "application/json");
            });
            app.MapPost("/api/hand-histories/download-urls", async (HttpContext c) =>
            {
                if (!ApiKey(c, config))
                    return Results.Unauthorized();
                JObject body = JObject.Parse(await new StreamReader(c.Request.Body).ReadToEndAsync());
                string[] files = Files(Path.Combine(data, "PokerCraft", "HandHistories"), "*.txt");
                var urls = body["TourneyIds"].Select(id => files.Where(f => File.ReadAllText(f).Contains("Tournament #" + id + ",")).ToList())
                    .Where(x => x.Count > 0)
                    .Select(x =>
                    {
                        string key = Guid.NewGuid().ToString("N");
                        using (var ms = new MemoryStream())
                        {
                            using (var zip = new ZipArchive(ms, ZipArchiveMode.Create))
                                x.ForEach(f => zip.CreateEntryFromFile(f, Path.GetFileName(f)));
                            archives[key] = ms.ToArray();
                        }
                        return $"{c.Request.Scheme}://{c.Request.Host}/hh/{key}.zip";
                    });
                return Results.Text(JsonConvert.SerializeObject(urls.ToList()), "application/json");
            });
            app.MapGet("/hh/{key}.zip", (string key) => archives.TryGetValue(key, out byte[] zip) ? Results.File(zip, "application/zip") : Results.NotFound());

            return app;
        }

        private static JObject[] Hands(string data) =>
            Files(Path.Combine(data, "PartyPoker", "hands"), "*.json").Select(f => JObject.Parse(File.ReadAllText(f))).ToArray();

        /// <summary>A file missing from the data folder (or no data folder at all) is answered as nothing found.</summary>
        private static string Text(string path, string none) => File.Exists(path) ? File.ReadAllText(path) : none;

        private static string[] Files(string folder, string pattern) => Directory.Exists(folder) ? Directory.GetFiles(folder, pattern) : new string[0];

        private static bool SignedIn(HttpContext c, ConcurrentDictionary<string, string> sessions) =>
            c.Request.Cookies.TryGetValue("SSOKey", out string key) && sessions.ContainsKey(key);

        private static bool ApiKey(HttpContext c, IConfiguration config) => c.Request.Headers.Authorization.ToString() == "Bearer " + config["PokerCraft:ApiKey"];

        private static async Task Gzip(HttpContext c, object value)
        {
            byte[] text = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(value));
            c.Response.ContentType = "application/json";
            c.Response.Headers.ContentEncoding = "gzip";
            using (var ms = new MemoryStream())
            {
                using (var gzip = new GZipStream(ms, CompressionMode.Compress))
                    gzip.Write(text, 0, text.Length);
                await c.Response.Body.WriteAsync(ms.ToArray());
            }
        }
    }
}
