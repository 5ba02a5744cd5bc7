// Stand-in for the store servers the game asks (the recommendation server and the app-info
// server, both under .example): one small HTTP server on 127.0.0.1 answering from a catalog file.
//   GET  .../apps.json?app_ids=a,b          {"items": [app info of each id in the catalog]}
//   POST .../recommendations.json           {"items": [catalog apps not in package_names, at most limit]}
//   GET  /icons/<package>.png               a blank placeholder PNG
// Settings: STORE_PORT (default 8765) and STORE_CATALOG (default store.json beside the program).
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;

public class StoreServer : IDisposable
{
    static readonly byte[] BlankPng = Convert.FromBase64String(
        "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mP8/5+hHgAHggJ/PchI7wAAAABJRU5ErkJggg==");

    readonly HttpListener listener = new HttpListener();
    readonly JsonArray catalog;
    public string Url { get; private set; }

    public StoreServer(int port, string catalogPath)
    {
        catalog = JsonNode.Parse(File.ReadAllText(catalogPath))["apps"].AsArray();
        Url = "http://127.0.0.1:" + port;
        listener.Prefixes.Add(Url + "/");
        listener.Start();
        new Thread(Serve) { IsBackground = true }.Start();
    }

    public static int Main(string[] args)
    {
        var port = int.Parse(Environment.GetEnvironmentVariable("STORE_PORT") ?? "8765");
        var catalogPath = Environment.GetEnvironmentVariable("STORE_CATALOG") ?? Path.Combine(AppContext.BaseDirectory, "store.json");
        using (var server = new StoreServer(port, catalogPath))
        {
            Console.WriteLine("store server at " + server.Url + " (Ctrl+C ends it)");
            Thread.Sleep(Timeout.Infinite);
        }
        return 0;
    }

    void Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = listener.GetContext(); }
            catch (Exception) { return; }
            try { Answer(context); }
            catch (Exception e) { Reply(context, 400, "text/plain", Encoding.UTF8.GetBytes(e.Message)); }
        }
    }

    void Answer(HttpListenerContext context)
    {
        var request = context.Request;
        var path = request.Url.AbsolutePath;
        if (request.HttpMethod == "GET" && path.StartsWith("/icons/"))
        {
            Reply(context, 200, "image/png", BlankPng);
        }
        else if (request.HttpMethod == "GET" && path.EndsWith("/apps.json"))
        {
            var ids = (request.QueryString["app_ids"] ?? "").Split(',');
            var items = catalog.Where(app => ids.Contains((string)app["package_name"])).Select(AppInfo);
            ReplyJson(context, new JsonObject { ["items"] = new JsonArray(items.ToArray()) });
        }
        else if (request.HttpMethod == "POST" && path.EndsWith("/recommendations.json"))
        {
            JsonNode body;
            using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) body = JsonNode.Parse(reader.ReadToEnd());
            var installed = body["package_names"].AsArray().Select(p => (string)p).ToList();
            var limit = (int)body["limit"];
            var items = catalog.Select(app => (string)app["package_name"]).Where(p => !installed.Contains(p)).Take(limit)
                .Select(p => (JsonNode)JsonValue.Create(p));
            ReplyJson(context, new JsonObject { ["items"] = new JsonArray(items.ToArray()) });
        }
        else
        {
            Reply(context, 404, "text/plain", Encoding.UTF8.GetBytes("not found"));
        }
    }

    JsonNode AppInfo(JsonNode app)
    {
        var info = app.DeepClone().AsObject();
        info["icon_url"] = "https://apps-api.example/icons/" + (string)app["package_name"] + ".png";
        return info;
    }

    static void ReplyJson(HttpListenerContext context, JsonNode json)
    {
        Reply(context, 200, "application/json", Encoding.UTF8.GetBytes(json.ToJsonString()));
    }

    static void Reply(HttpListenerContext context, int status, string type, byte[] body)
    {
        context.Response.StatusCode = status;
        context.Response.ContentType = type;
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }

    public void Dispose()
    {
        listener.Stop();
    }
}
