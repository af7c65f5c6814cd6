// Stand-in for the game's web server (the remote config host and the game API behind
// Def.get_net_url), in process: GOS_Helper.NetRequestUrl calls Handle, which answers JSON text or
// throws (a failed request). Its data is kept in persistentDataPath/server.json, read on each request.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;

internal static class GameServer
{
    private static string DataPath { get { return Path.Combine(Application.persistentDataPath, "server.json"); } }

    public static string Handle(string url, Dictionary<string, object> p)
    {
        if (url.EndsWith("config.json", StringComparison.Ordinal))
        {
            string text = File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ServerConfig", "config.json")).Trim();
            return text.StartsWith("[") ? text : "[" + text + "]";
        }
        string gsn = Str(p, "gsn");
        var db = Load();
        var app = Table(Table(db, "apps"), Str(p, "appId"));
        var data = new Dictionary<string, object>();
        switch (Str(p, "pg"))
        {
            case "game_save":
                Table(app, "saves")[gsn] = Str(p, "contents");
                Save(db);
                break;
            case "game_load":
                data["contents"] = Table(app, "saves").TryGetValue(gsn, out var c) ? c : "";
                break;
            case "rank_bestscore":
            {
                string text = Str(p, "point");
                var ranks = Table(app, "ranks");
                var entry = ranks.TryGetValue(gsn, out var old) ? (Dictionary<string, object>)old : null;
                if (entry == null || ParsePoint(text) > Convert.ToDouble(entry["best"]))
                    entry = new Dictionary<string, object> { { "best", ParsePoint(text) }, { "accPoint", text } };
                entry["nickname"] = Str(p, "nickname");
                entry["country"] = "US";
                ranks[gsn] = entry;
                Save(db);
                var sorted = Sorted(app);
                data["rank"] = (long)(sorted.FindIndex(e => e.Key == gsn) + 1);
                data["accPoint"] = entry["accPoint"];
                break;
            }
            case "rank_realnumber":
            {
                var sorted = Sorted(app);
                int mine = sorted.FindIndex(e => e.Key == gsn);
                data["rank"] = (long)(mine + 1);
                data["accPoint"] = mine < 0 ? "0" : sorted[mine].Value["accPoint"];
                int number = int.Parse(Str(p, "number"));
                var top = new List<object>();
                for (int i = 0; i < sorted.Count && i < number; i++)
                {
                    var e = sorted[i].Value;
                    top.Add(new Dictionary<string, object> { { "rank", (long)(i + 1) }, { "accPoint", e["accPoint"] },
                        { "nickname", e["nickname"] }, { "country", e["country"] } });
                }
                data["top"] = top;
                break;
            }
            case "shop_receipt":
                data["result"] = GOS_Helper.Instance.RedeemToken(Str(p, "purchaseToken")) ? 1L : 0L;
                break;
        }
        return MiniJSON.Json.Serialize(new Dictionary<string, object> { { "result", "success" }, { "data", data } });
    }

    private static string Str(Dictionary<string, object> p, string key)
    {
        return p[key].ToString();
    }

    private static double ParsePoint(string text)
    {
        return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? d : double.Parse(text);
    }

    private static List<KeyValuePair<string, Dictionary<string, object>>> Sorted(Dictionary<string, object> app)
    {
        return Table(app, "ranks").Select(e => new KeyValuePair<string, Dictionary<string, object>>(e.Key, (Dictionary<string, object>)e.Value))
            .OrderByDescending(e => Convert.ToDouble(e.Value["best"])).ThenBy(e => e.Key, StringComparer.Ordinal).ToList();
    }

    private static Dictionary<string, object> Table(Dictionary<string, object> parent, string key)
    {
        if (!(parent.TryGetValue(key, out var t) && t is Dictionary<string, object> d))
            parent[key] = d = new Dictionary<string, object>();
        return d;
    }

    private static Dictionary<string, object> Load()
    {
        if (!File.Exists(DataPath)) return new Dictionary<string, object>();
        return MiniJSON.Json.Deserialize(File.ReadAllText(DataPath)) as Dictionary<string, object>
            ?? throw new InvalidDataException("server.json is not a JSON object");
    }

    private static void Save(Dictionary<string, object> db)
    {
        File.WriteAllText(DataPath, MiniJSON.Json.Serialize(db));
    }
}
