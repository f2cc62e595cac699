// Stand-in, on loopback, for the servers the app talks to: the app backend (/Index/...), the asset
// host (/AppAssetBundleBuilder/..., files from assets/) and Baidu's token, dialogue, text-to-speech
// and speech recognition services. It answers from data.json beside it and keeps what devices send
// in a state file. Recognising speech would outgrow its callers: a recording that holds sound is
// answered with the transcript in data.json, and speech is plain silence as long as the text.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
using System.Web;

public class StandInServer
{
    public const int DefaultPort = 8765;
    private static readonly System.Text.Json.JsonSerializerOptions jsonOptions = new System.Text.Json.JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    /// <summary>Each request's method, decoded path and query, and body, in the order they came.</summary>
    public readonly List<string> requests = new List<string>();
    /// <summary>While set, every request is answered 503, as by a server that is down.</summary>
    public volatile bool down;
    /// <summary>What the server answers from, read from data.json.</summary>
    public readonly JsonNode data;
    private readonly HttpListener listener = new HttpListener();
    private readonly string folder = AppContext.BaseDirectory;
    private readonly string stateFile;
    private readonly JsonObject devices;

    private StandInServer(int port, string stateFile)
    {
        data = JsonNode.Parse(File.ReadAllText(Path.Combine(folder, "data.json")));
        this.stateFile = stateFile;
        devices = File.Exists(stateFile) ? JsonNode.Parse(File.ReadAllText(stateFile)).AsObject() : new JsonObject();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
    }

    public static StandInServer Start(int port, string stateFile)
    {
        StandInServer server = new StandInServer(port, stateFile);
        server.listener.Start();
        new Thread(server.Serve) { IsBackground = true }.Start();
        return server;
    }

    private void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context = listener.GetContext();
            string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
            string path = context.Request.Url.AbsolutePath;
            string line = context.Request.HttpMethod + " " + WebUtility.UrlDecode(context.Request.Url.PathAndQuery);
            Console.WriteLine("server: " + line);
            lock (requests)
            {
                requests.Add(line + " " + body);
            }
            int status = down ? 503 : 200;
            byte[] answer;
            try
            {
                answer = down ? new byte[0] : Answer(path, context.Request.QueryString, body);
            }
            catch (Exception e)
            {
                Console.WriteLine("server: " + e.Message);
                answer = null;
            }
            if (answer == null)
            {
                status = 404;
                answer = Encoding.UTF8.GetBytes("not found");
            }
            context.Response.StatusCode = status;
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
        }
    }

    private byte[] Answer(string path, NameValueCollection query, string body)
    {
        if (path.StartsWith("/AppAssetBundleBuilder/"))
        {
            string file = Path.Combine(folder, "assets", path.Substring("/AppAssetBundleBuilder/".Length));
            return File.Exists(file) ? File.ReadAllBytes(file) : null;
        }
        switch (path)
        {
            case "/Index/Member/get_configs":
                return Register(query["uid"]);
            case "/Index/Member/quit_record":
                return Record(query["uid"], "quit_times", query["quittime"]);
            case "/Index/Member/appspeak_content":
                return Record(query["uid"], "speak_contents", query["speak_content"]);
            case "/Index/Member/appresource_version":
                return Json(data["versions"]);
            case "/Index/Member/appdef_rolescene":
                return Encoding.UTF8.GetBytes((string)data["rolescene"]);
            case "/Index/Index/base_appspeech":
                return Json(data["speech"]);
            case "/Index/Index/appchat_speak":
                return Chat(query["query_key"], query["original_word"]);
            case "/Index/Member/app_update_version":
                return Update(HttpUtility.ParseQueryString(body)["version_code"]);
            case "/oauth/2.0/token":
                return Json(new JsonObject { ["access_token"] = "24." + Guid.NewGuid().ToString("N"), ["expires_in"] = 2592000 });
            case "/rpc/2.0/solution/v1/unit_utterance":
                return Utterance(JsonNode.Parse(body));
            case "/text2audio":
                return new byte[(query["tex"] ?? string.Empty).Length * 3200];
            case "/server_api":
                return Recognise(JsonNode.Parse(body));
        }
        return null;
    }

    /// <summary>Gives a device its number on its first start and counts its starts.</summary>
    private byte[] Register(string uid)
    {
        if (string.IsNullOrEmpty(uid))
        {
            return Encoding.UTF8.GetBytes("请勿非法操作");
        }
        JsonObject device = Device(uid);
        device["log_number"] = (int)device["log_number"] + 1;
        Save();
        return Json(new JsonObject { ["number"] = (string)device["number"], ["log_number"] = (int)device["log_number"] });
    }

    private byte[] Record(string number, string list, string value)
    {
        JsonObject device = devices.Select(d => d.Value.AsObject()).FirstOrDefault(d => (string)d["number"] == number);
        if (device == null)
        {
            return Encoding.UTF8.GetBytes("0");
        }
        ((JsonArray)(device[list] ?? (device[list] = new JsonArray()))).Add(value);
        Save();
        return Encoding.UTF8.GetBytes("1");
    }

    private JsonObject Device(string uid)
    {
        if (devices[uid] == null)
        {
            devices[uid] = new JsonObject { ["number"] = (10001 + devices.Count).ToString(), ["log_number"] = 0 };
        }
        return devices[uid].AsObject();
    }

    private void Save()
    {
        File.WriteAllText(stateFile, devices.ToJsonString());
    }

    /// <summary>The backend's line for an intent (and the slot word, where the entry names one); empty fields for an unknown one.</summary>
    private byte[] Chat(string queryKey, string originalWord)
    {
        JsonNode entry = data["chat"].AsArray().FirstOrDefault(c => (string)c["query_key"] == queryKey && (c["original_word"] == null || (string)c["original_word"] == originalWord));
        JsonObject answer = new JsonObject();
        foreach (string field in new[] { "query_speak", "act_name", "change_role", "change_action" })
        {
            answer[field] = (string)entry?[field] ?? string.Empty;
        }
        return Json(answer);
    }

    private byte[] Update(string versionCode)
    {
        JsonNode newest = data["update"];
        if (Version.Parse((string)newest["version_code"]) <= Version.Parse(versionCode))
        {
            return Json(new JsonObject { ["code"] = "304", ["msg"] = "已是最新版本" });
        }
        return Json(new JsonObject { ["code"] = "200", ["msg"] = "有新版本", ["data"] = newest.DeepClone() });
    }

    /// <summary>
    /// Matches the query against the intents' keywords: satisfy with the intent and its slot,
    /// clarify when an intent with a slot lacks it, failure when nothing matches. The session id
    /// carries on.
    /// </summary>
    private byte[] Utterance(JsonNode request)
    {
        string query = (string)request["query"] ?? string.Empty;
        string session = (string)request["session_id"];
        JsonNode intent = data["intents"].AsArray().FirstOrDefault(i => i["keywords"].AsArray().Any(k => query.Contains((string)k)));
        string actType = "failure";
        string say = (string)data["failure_say"];
        JsonArray candidates = new JsonArray();
        if (intent != null)
        {
            JsonArray slots = new JsonArray();
            JsonNode slot = intent["slot"];
            string word = slot == null ? null : slot["values"].AsArray().Select(v => (string)v).FirstOrDefault(query.Contains);
            if (word != null)
            {
                slots.Add(new JsonObject { ["type"] = (string)slot["type"], ["original_word"] = word, ["normalized_word"] = word });
            }
            actType = slot != null && word == null ? "clarify" : "satisfy";
            say = (string)(actType == "clarify" ? slot["ask"] : intent["say"]) ?? string.Empty;
            candidates.Add(new JsonObject { ["intent"] = (string)intent["intent"], ["slots"] = slots });
        }
        JsonObject result = new JsonObject
        {
            ["session_id"] = string.IsNullOrEmpty(session) ? "session-" + Guid.NewGuid().ToString("N") : session,
            ["action_list"] = new JsonArray(new JsonObject { ["action_type"] = new JsonObject { ["act_type"] = actType }, ["say"] = say }),
            ["qu_res"] = new JsonObject { ["intent_candidates"] = candidates },
        };
        return Json(new JsonObject { ["error_code"] = 0, ["result"] = result });
    }

    /// <summary>
    /// Refuses a recording whose len is not the length of its decoded speech, or that holds less
    /// than a quarter second louder than a hundredth of full scale; answers the transcript otherwise.
    /// </summary>
    private byte[] Recognise(JsonNode request)
    {
        byte[] speech = Convert.FromBase64String((string)request["speech"]);
        if (speech.Length != (int)request["len"])
        {
            return Json(new JsonObject { ["err_no"] = 3300, ["err_msg"] = "speech length invalid" });
        }
        int loud = Enumerable.Range(0, speech.Length / 2).Count(i => Math.Abs((int)BitConverter.ToInt16(speech, i * 2)) > 327);
        if (loud < (int)request["rate"] / 4)
        {
            return Json(new JsonObject { ["err_no"] = 3301, ["err_msg"] = "speech quality error." });
        }
        return Json(new JsonObject { ["err_no"] = 0, ["err_msg"] = "success.", ["result"] = new JsonArray((string)data["transcript"]) });
    }

    private static byte[] Json(JsonNode node)
    {
        return Encoding.UTF8.GetBytes(node.ToJsonString(jsonOptions));
    }
}
