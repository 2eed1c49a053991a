// Stand-in for the game's server: serves the data in data/ and keeps what the game posts in memory.
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

var builder = WebApplication.CreateBuilder(args);
builder.Logging.AddFilter("Microsoft.AspNetCore", LogLevel.Warning);
var app = builder.Build();

var dataDir = Path.Combine(AppContext.BaseDirectory, "data");
var users = new Dictionary<string, JsonObject>();
var readIds = new HashSet<string>();
var reports = new List<Dictionary<string, string>>();
var records = new Dictionary<string, Dictionary<string, string>>();
var gate = new object();

app.Map("/{**path}", async (HttpContext ctx) =>
{
    var p = new Dictionary<string, string>();
    foreach (var q in ctx.Request.Query) p[q.Key] = q.Value.ToString();
    if (ctx.Request.HasFormContentType)
        foreach (var f in await ctx.Request.ReadFormAsync()) p[f.Key] = f.Value.ToString();
    var name = (ctx.Request.Path.Value ?? "").TrimEnd('/').Split('/')[^1];
    if (name.EndsWith(".png"))
    {
        Console.WriteLine($"{ctx.Request.Method} {name} 200");
        ctx.Response.ContentType = "image/png";
        await ctx.Response.Body.WriteAsync(Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAIAAAACCAIAAAD91JpzAAAADklEQVR4nGP4DwYMEAoAU7oL9ZisIGcAAAAASUVORK5CYII="));
        return;
    }
    int status;
    JsonObject body;
    lock (gate) (status, body) = Handle(name, p);
    var code = body["code"]?.ToString();
    Console.WriteLine($"{ctx.Request.Method} {name} {status}" + (code == "200" ? "" : " code=" + code) + (body["msg"]?.ToString() is string m && m != "ok" ? " " + m : "")
        + (ctx.Request.HasFormContentType ? " " + string.Join("&", p.Select(kv => kv.Key + "=" + kv.Value)) : ""));
    ctx.Response.StatusCode = status;
    ctx.Response.ContentType = "application/json";
    await ctx.Response.WriteAsync(body.ToJsonString());
});

app.Run();

(int, JsonObject) Handle(string name, Dictionary<string, string> p)
{
    string uid = Get(p, "userId"), device = Get(p, "deviceId");
    switch (name)
    {
        case "leveldata_v3":
        case "challengedata_v2":
            if (Md5(Md5(Get(p, "ts")) + "YOUR_TOKEN_SALT").Substring(4, 12) != Get(p, "token"))
                return (200, Reply("403", msg: "invalid token"));
            var words = Load(name == "leveldata_v3" ? "leveldata" : "challenge");
            // Challenge days are counted from the day of the request, the first three days before it.
            if (name == "challengedata_v2")
                for (int i = 0; i < words["items"].AsArray().Count; i++)
                    words["items"][i]["date"] = DateTime.Now.AddDays(i - 3).ToString("yyyyMMdd");
            return (200, Num(Get(p, "version")) < Num(words["version"]?.ToString())
                ? Reply("200", words) : Reply("200", msg: "up to date"));
        case "combinedata":
            var combined = Load("combinedata");
            combined["discount"] = Load("discounts");
            return (200, Reply("200", combined));
        case "discounts":
            return (200, Reply("200", Load("discounts")));
        case "notifidata":
            return (200, Reply(200, Load("notifications")));
        case "getuserdata":
            if (uid == "") return (200, Reply(400, msg: "userId missing"));
            return (200, users.TryGetValue(uid, out var saved)
                ? Reply(200, saved.DeepClone()) : Reply(200, msg: "no data"));
        case "saveuserdata":
            if (uid == "" || Get(p, "levelNo") == "") return (200, Reply(400, msg: "userId and levelNo needed"));
            if (Md5(uid + Get(p, "levelNo") + Get(p, "goldCoins") + Get(p, "extraHits")).Substring(4, 12) != Get(p, "token"))
                return (200, Reply(403, msg: "invalid token"));
            users[uid] = new JsonObject
            {
                ["levelNo"] = Num(Get(p, "levelNo")),
                ["goldCoins"] = Num(Get(p, "goldCoins")),
                ["extraHits"] = Num(Get(p, "extraHits")),
                ["extraWords"] = Get(p, "extraWords")
            };
            return (200, Reply(200));
        case "getmessages":
            var unread = new JsonArray();
            foreach (var m in Load("messages").AsArray().ToList())
            {
                var id = m?["id"]?.ToString();
                if (!readIds.Contains("d:" + device + ":" + id) && (uid == "" || !readIds.Contains("u:" + uid + ":" + id)))
                    unread.Add(m.DeepClone());
            }
            return (200, Reply("200", unread));
        case "messagereaded":
            if (Get(p, "messageId") == "") return (200, Reply("400", msg: "messageId missing"));
            foreach (var id in Get(p, "messageId").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
            {
                readIds.Add("d:" + device + ":" + id);
                if (uid != "") readIds.Add("u:" + uid + ":" + id);
            }
            return (200, Reply("200"));
        case "friendsrank":
            return (200, uid == "" ? Reply("400", msg: "userId missing") : Reply("200", Rank(uid)));
        case "iapreport":
            if (device == "" || Get(p, "goods") == "") return (400, Reply(400, msg: "deviceId and goods needed"));
            reports.Add(p);
            return (200, Reply(200));
        case "iapnum":
            var n = reports.Count(r => Get(r, "status") == "success" && (r["deviceId"] == device || (uid != "" && Get(r, "userId") == uid)));
            return (200, Reply(200, new JsonObject { ["iapnum"] = n }));
        case "challengerecord":
            if (uid == "") return (200, Reply("400", msg: "userId missing"));
            if (!records.TryGetValue(uid, out var days)) records[uid] = days = new Dictionary<string, string>();
            foreach (var r in Get(p, "records").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                days[r.Split(':')[0]] = r;
            return (200, Reply("200", msg: days.Count + " days stored"));
        default:
            return (404, Reply("404", msg: "unknown path"));
    }
}

JsonObject Rank(string uid)
{
    var all = new Dictionary<string, JsonObject>();
    foreach (var f in Load("friends").AsArray()) all[f["userId"].ToString()] = f.DeepClone().AsObject();
    foreach (var (id, u) in users)
    {
        if (!all.TryGetValue(id, out var f)) all[id] = f = new JsonObject { ["userId"] = id, ["name"] = id, ["picture"] = "" };
        f["level"] = u["levelNo"].GetValue<int>();
    }
    if (!all.ContainsKey(uid)) all[uid] = new JsonObject { ["userId"] = uid, ["name"] = uid, ["level"] = 1, ["picture"] = "" };
    var ranked = all.Values.OrderByDescending(x => x["level"].GetValue<int>()).ThenBy(x => x["userId"].ToString()).ToList();
    var rankList = new JsonArray();
    for (int i = 0; i < ranked.Count; i++)
    {
        ranked[i]["num"] = i + 1;
        rankList.Add(ranked[i]);
    }
    return new JsonObject { ["me"] = all[uid].DeepClone(), ["rankList"] = rankList, ["total"] = ranked.Count };
}

JsonObject Reply(JsonNode code, JsonNode data = null, string msg = "ok")
{
    var o = new JsonObject { ["code"] = code, ["msg"] = msg };
    if (data != null) o["data"] = data;
    return o;
}

JsonNode Load(string file) => JsonNode.Parse(File.ReadAllText(Path.Combine(dataDir, file + ".json")));

static string Get(Dictionary<string, string> p, string key) => p.TryGetValue(key, out var v) ? v : "";

static int Num(string s) => int.TryParse(s, out var n) ? n : 0;

static string Md5(string s) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(s))).ToLowerInvariant();
