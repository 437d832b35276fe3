// Plain stand-in of ManageEngine ServiceDesk Plus Cloud's REST API v3 and of the Zoho accounts server that issues its
// OAuth tokens (see ManageEngine.ServiceDeskPlus.csproj): the calls that the Enterprise Server's ServiceDesk Plus and
// ConnectWise sync makes. The token endpoint (oauth/v2/token, refresh_token grant) gives an access token for a client id,
// secret and refresh token of the seed, else answers {"error":"invalid_code"} as Zoho does. A portal's requests
// (app/<portal>/api/v3/requests, or api/v3/requests for the seed's portal "") are listed by list_info (row_count,
// start_index, search_criteria "is" on a field such as technician.email_id) and changed by PUT (status, priority, urgency
// by name, technician by email_id; the last update time moves); a request's notes are listed and added. input_data is
// taken from the query or the form, as ServiceDesk Plus takes it; a call without an access token issued here is 401, an
// unknown request 404. The desk comes from a seed file (the `Seed` setting, e.g. --Seed sdp.json:
// {"clients":[{"clientId":"c","clientSecret":"s","refreshToken":"r"}],"portals":{"acme":[{"subject":"Printer jams",
// "description":"...","status":"Open","priority":"High","urgency":"High","technician":"tech@msp.test",
// "notes":["Paper tray checked"]}]}}); kept in memory for the life of the process.
// Start: dotnet run --project stubs/ManageEngine.ServiceDeskPlus --urls http://127.0.0.1:8167 --Seed <file> (then the
// ManageEngine policy's API domain and accounts server URL http://127.0.0.1:8167).
using System.Text.Json.Nodes;

namespace ManageEngine.ServiceDeskPlus;

public static class Program
{
    public static void Main(string[] args) => CreateApp(args).Run();

    public static WebApplication CreateApp(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        var seed = builder.Configuration["Seed"] is { Length: > 0 } file ? JsonNode.Parse(File.ReadAllText(file))!.AsObject() : new JsonObject();
        var clients = (seed["clients"]?.AsArray() ?? []).Select(c => (Id: Text(c, "clientId"), Secret: Text(c, "clientSecret"), Refresh: Text(c, "refreshToken"))).ToList();
        var tokens = new HashSet<string>();
        long lastId = 1000;
        var portals = (seed["portals"]?.AsObject() ?? []).ToDictionary(p => p.Key, p => (p.Value?.AsArray() ?? []).Select(r => new JsonObject
        {
            ["id"] = (++lastId).ToString(), ["subject"] = Text(r, "subject"), ["description"] = Text(r, "description"),
            ["status"] = new JsonObject { ["name"] = Text(r, "status") is { Length: > 0 } s ? s : "Open" },
            ["priority"] = new JsonObject { ["name"] = Text(r, "priority") }, ["urgency"] = new JsonObject { ["name"] = Text(r, "urgency") },
            ["technician"] = new JsonObject { ["email_id"] = Text(r, "technician") }, ["last_updated_time"] = Now(),
            ["notes"] = new JsonArray((r?["notes"]?.AsArray() ?? []).Select(n => (JsonNode)Note(++lastId, n?.ToString() ?? "")).ToArray()),
        }).ToList());
        var app = builder.Build();

        app.MapPost("/oauth/v2/token", (HttpRequest http) =>
        {
            var form = http.Form;
            var client = clients.FirstOrDefault(c => c.Id == form["client_id"] && c.Secret == form["client_secret"]);
            if (form["grant_type"] != "refresh_token" || client.Id == null || client.Refresh != form["refresh_token"])
                return Results.Json(new { error = "invalid_code" });
            var token = Guid.NewGuid().ToString("N");
            lock (tokens)
                tokens.Add(token);
            return Results.Json(new { access_token = token, token_type = "Bearer", expires_in = 3600, api_domain = $"{http.Scheme}://{http.Host}" });
        });

        app.Use(async (context, next) =>
        {
            var auth = context.Request.Headers.Authorization.ToString();
            bool known;
            lock (tokens)
                known = auth.StartsWith("Zoho-oauthtoken ", StringComparison.Ordinal) && tokens.Contains(auth[16..]);
            if (context.Request.Path.Value?.Contains("/api/v3/") == true && !known)
                await Failed(401, 4001, "The OAuth token is invalid or expired.").ExecuteAsync(context);
            else
                await next();
        });

        foreach (var (prefix, fixedPortal) in new[] { ("/app/{portal}/api/v3/requests", (string?)null), ("/api/v3/requests", "") })
        {
            var api = app.MapGroup(prefix);
            List<JsonObject>? Desk(HttpContext context) => portals.GetValueOrDefault(fixedPortal ?? context.Request.RouteValues["portal"]?.ToString() ?? "");

            api.MapGet("", async (HttpContext context) =>
            {
                if (Desk(context) is not { } requests)
                    return Failed(404, 4007, "No such portal.");
                var list = (await Input(context.Request))?["list_info"];
                var start = Math.Max(1, (int?)list?["start_index"] ?? 1);
                var rows = Math.Clamp((int?)list?["row_count"] ?? 10, 1, 100);
                var criteria = list?["search_criteria"] is JsonArray a ? a : list?["search_criteria"] is JsonObject o ? [o.DeepClone()] : [];
                lock (requests)
                {
                    var found = requests.Where(r => criteria.All(c => c?["condition"]?.ToString() is not ("is" or null)
                        || string.Equals(Field(r, c?["field"]?.ToString() ?? ""), c?["value"]?.ToString(), StringComparison.OrdinalIgnoreCase))).ToList();
                    var page = found.Skip(start - 1).Take(rows).Select(r => { var copy = r.DeepClone().AsObject(); copy.Remove("notes"); return copy; }).ToArray();
                    return Results.Json(new { requests = page, list_info = new { has_more_rows = start - 1 + rows < found.Count, row_count = page.Length, start_index = start }, response_status = Ok() });
                }
            });
            api.MapPut("{id}", async (HttpContext context, string id) =>
            {
                if (Desk(context)?.FirstOrDefault(r => r["id"]!.ToString() == id) is not { } request)
                    return Failed(404, 4007, "Invalid request id.");
                var changes = (await Input(context.Request))?["request"]?.AsObject() ?? [];
                lock (request)
                {
                    foreach (var (name, key) in new[] { ("status", "name"), ("priority", "name"), ("urgency", "name"), ("technician", "email_id") })
                        if (changes[name]?[key]?.ToString() is { } value)
                            request[name] = new JsonObject { [key] = value };
                    request["last_updated_time"] = Now();
                    var copy = request.DeepClone().AsObject();
                    copy.Remove("notes");
                    return Results.Json(new { request = copy, response_status = Ok() });
                }
            });
            api.MapGet("{id}/notes", (HttpContext context, string id) =>
            {
                if (Desk(context)?.FirstOrDefault(r => r["id"]!.ToString() == id) is not { } request)
                    return Failed(404, 4007, "Invalid request id.");
                lock (request)
                    return Results.Json(new { notes = request["notes"]!.DeepClone(), response_status = Ok() });
            });
            api.MapPost("{id}/notes", async (HttpContext context, string id) =>
            {
                if (Desk(context)?.FirstOrDefault(r => r["id"]!.ToString() == id) is not { } request)
                    return Failed(404, 4007, "Invalid request id.");
                var text = (await Input(context.Request))?["note"]?["description"]?.ToString();
                if (string.IsNullOrWhiteSpace(text))
                    return Failed(400, 4012, "The note needs a description.");
                lock (request)
                {
                    var note = Note(Interlocked.Increment(ref lastId), text);
                    request["notes"]!.AsArray().Add(note);
                    request["last_updated_time"] = Now();
                    return Results.Json(new { note = note.DeepClone(), response_status = Ok() }, statusCode: 201);
                }
            });
        }
        return app;
    }

    /// <summary>The input_data of the call: the query's, else the form's.</summary>
    private static async Task<JsonNode?> Input(HttpRequest request)
    {
        var data = request.Query["input_data"].ToString();
        if (data.Length == 0 && request.HasFormContentType)
            data = (await request.ReadFormAsync())["input_data"].ToString();
        return data.Length == 0 ? null : JsonNode.Parse(data);
    }

    /// <summary>A field of a request by its dotted path (technician.email_id, status.name).</summary>
    private static string? Field(JsonObject request, string path)
    {
        JsonNode? node = request;
        foreach (var name in path.Split('.'))
            node = node is JsonObject o ? o[name] : null;
        return node?.ToString();
    }

    private static JsonObject Note(long id, string text) => new() { ["id"] = id.ToString(), ["description"] = text, ["created_time"] = Now() };

    private static JsonObject Now() => new()
    {
        ["value"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds().ToString(), ["display_value"] = DateTime.UtcNow.ToString("MMM d, yyyy hh:mm tt"),
    };

    private static string Text(JsonNode? node, string name) => node?[name]?.ToString() ?? "";

    private static object Ok() => new[] { new { status_code = 2000, status = "success" } };

    private static IResult Failed(int http, int code, string message) =>
        Results.Json(new { response_status = new { status_code = 4000, status = "failed", messages = new[] { new { status_code = code, type = "failed", message } } } }, statusCode: http);
}
