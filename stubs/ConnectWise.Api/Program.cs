// Plain stand-in of ConnectWise Manage's REST API (see ConnectWise.Api.csproj): the lists that the Enterprise Server reads
// (boards, companies, contacts, tickets and their notes, schedule entries, priorities, documents: GET <path> with page,
// pageSize, orderBy and simple conditions joined by "and", GET <path>/count, GET <path>/<id>), over records that POSTs to
// the same paths store (the host gives each its id) and that PATCH <path>/<id> replaces values of. Kept in memory for the
// life of the process; a request without Basic credentials is refused (401), their value is not checked.
// Start: dotnet run --project stubs/ConnectWise.Api --urls http://127.0.0.1:8159 (then the ConnectWise policy's API url,
// http://127.0.0.1:8159/v4_6_release/apis/3.0/).
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace ConnectWise.Api;

public static class Program
{
    public static void Main(string[] args) => CreateApp(args).Run();

    public static WebApplication CreateApp(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        var store = new Dictionary<string, List<JsonObject>>();
        List<JsonObject> Rows(string path) { lock (store) return store.TryGetValue(path, out var r) ? r : store[path] = []; }
        // "service/tickets/5" is record 5 of "service/tickets"; null when the last part is no number.
        (List<JsonObject> Rows, int Id)? Record(string path)
            => path.LastIndexOf('/') is var i and > 0 && int.TryParse(path[(i + 1)..], out var id) ? (Rows(path[..i]), id) : null;
        var app = builder.Build();
        app.Use(async (context, next) =>
        {
            if (!context.Request.Headers.Authorization.ToString().StartsWith("Basic ", StringComparison.Ordinal))
                await Results.Json(new { code = "Unauthorized", message = "Basic credentials are required." }, statusCode: 401).ExecuteAsync(context);
            else
                await next();
        });

        var api = app.MapGroup("/v4_6_release/apis/3.0");
        api.MapGet("{**path}", (string path, string? conditions, string? orderBy, int? page, int? pageSize) =>
        {
            if (path.EndsWith("/count", StringComparison.Ordinal))
            {
                var counted = Rows(path[..^6]);
                lock (counted)
                    return Results.Json(new { count = counted.Count(r => Matches(r, conditions)) });
            }
            if (Record(path) is (var records, var id))
            {
                lock (records)
                    return records.FirstOrDefault(r => (int?)r["id"] == id) is { } found
                        ? Results.Json(found.DeepClone())
                        : Results.Json(new { code = "NotFound", message = $"{path} was not found." }, statusCode: 404);
            }
            var rows = Rows(path);
            lock (rows)
            {
                var list = rows.Where(r => Matches(r, conditions)).ToList();
                if (!string.IsNullOrWhiteSpace(orderBy))
                {
                    var field = orderBy.Split(' ')[0];
                    list = orderBy.EndsWith(" desc", StringComparison.OrdinalIgnoreCase)
                        ? list.OrderByDescending(r => r[field]?.ToString()).ToList()
                        : list.OrderBy(r => r[field]?.ToString()).ToList();
                }
                var size = Math.Clamp(pageSize ?? 25, 1, 1000);
                return Results.Json(list.Skip((Math.Max(1, page ?? 1) - 1) * size).Take(size).Select(r => r.DeepClone()).ToArray());
            }
        });
        api.MapPost("{**path}", (string path, JsonObject record) =>
        {
            var rows = Rows(path);
            lock (rows)
            {
                record["id"] = rows.Count + 1;
                rows.Add(record);
                return Results.Json(record.DeepClone(), statusCode: 201);
            }
        });
        // A JSON patch of "replace" operations; a path such as "status/name" sets the value inside the nested record.
        api.MapMethods("{**path}", ["PATCH"], (string path, JsonArray operations) =>
        {
            if (Record(path) is not (var records, var id))
                return Results.NotFound();
            lock (records)
            {
                if (records.FirstOrDefault(r => (int?)r["id"] == id) is not { } record)
                    return Results.NotFound();
                foreach (var op in operations.OfType<JsonObject>())
                {
                    var names = (op["path"]?.ToString() ?? "").Trim('/').Split('/');
                    var target = record;
                    foreach (var name in names[..^1])
                        target = target[name] as JsonObject ?? (JsonObject)(target[name] = new JsonObject());
                    target[names[^1]] = op["value"]?.DeepClone();
                }
                return Results.Json(record.DeepClone());
            }
        });
        return app;
    }

    /// <summary>Conditions of the form <c>field=value</c> (a number, true/false, a quoted string or a [date]; also
    /// <c>!=</c>, <c>&gt;=</c>, <c>&lt;=</c>, <c>in (a, b)</c>; a field of a nested record as <c>board/name</c>, of any item
    /// of a nested list as <c>communicationItems/value</c>) joined by "and"; a flag the record does not hold reads as
    /// false; other conditions (<c>like</c>) are not checked.</summary>
    private static bool Matches(JsonObject row, string? conditions)
    {
        if (string.IsNullOrWhiteSpace(conditions))
            return true;
        foreach (var part in Regex.Split(conditions, @"\s+and\s+", RegexOptions.IgnoreCase))
        {
            var m = Regex.Match(part.Trim().Trim('(', ')'), @"^([\w/]+)\s*(!=|>=|<=|=|\s+in\s+)\s*(.+)$", RegexOptions.IgnoreCase);
            if (!m.Success)
                continue;
            IEnumerable<JsonNode?> fields = [row];
            foreach (var name in m.Groups[1].Value.Split('/'))
                fields = fields.SelectMany(f => f is JsonArray items ? items.ToArray() : [f])
                    .Select(f => (f as JsonObject)?.FirstOrDefault(p => p.Key.Equals(name, StringComparison.OrdinalIgnoreCase)).Value).ToList();
            var op = m.Groups[2].Value.Trim().ToLowerInvariant();
            var wants = (op == "in" ? m.Groups[3].Value.Trim('(', ')').Split(',') : [m.Groups[3].Value]).Select(w => w.Trim().Trim('"', '[', ']')).ToList();
            bool Holds(JsonNode? field, string want)
            {
                var have = field?.ToString() ?? (want is "true" or "false" ? "false" : null);
                var order = string.Compare(have, want, StringComparison.OrdinalIgnoreCase);
                return op switch { "!=" => order != 0, ">=" => have != null && order >= 0, "<=" => have != null && order <= 0, _ => order == 0 };
            }
            if (!fields.DefaultIfEmpty(null).Any(f => wants.Any(w => Holds(f, w))))
                return false;
        }
        return true;
    }
}
