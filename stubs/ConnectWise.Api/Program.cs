// Plain stand-in of ConnectWise Manage's REST API (see ConnectWise.Api.csproj): the boards, companies and tickets lists
// (and their counts) that the ticket board routing page and the ticket dashboard read through the Enterprise Server
// (GET service/boards, company/companies, service/tickets with page, pageSize, orderBy and simple conditions joined by
// "and"), over records that POSTs to the same paths store (the host gives each its id). Kept in memory for the life of
// the process; a request without Basic credentials is refused (401), their value is not checked.
// Sync.cs: the contacts, sites and priorities of the ConnectWise sync task.
// Start: dotnet run --project stubs/ConnectWise.Api --urls http://127.0.0.1:8159 (then the ConnectWise policy's API url,
// http://127.0.0.1:8159/v4_6_release/apis/3.0/).
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace ConnectWise.Api;

public static partial class Program
{
    private static readonly string[] Paths = ["service/boards", "company/companies", "service/tickets"];

    public static void Main(string[] args) => CreateApp(args).Run();

    public static WebApplication CreateApp(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        var store = Paths.ToDictionary(p => p, _ => new List<JsonObject>());
        var app = builder.Build();
        app.Use(async (context, next) =>
        {
            if (!context.Request.Headers.Authorization.ToString().StartsWith("Basic ", StringComparison.Ordinal))
                await Results.Json(new { code = "Unauthorized", message = "Basic credentials are required." }, statusCode: 401).ExecuteAsync(context);
            else
                await next();
        });

        var api = app.MapGroup("/v4_6_release/apis/3.0");
        foreach (var path in Paths)
        {
            var rows = store[path];
            api.MapGet(path, (string? conditions, string? orderBy, int? page, int? pageSize) =>
            {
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
            api.MapGet(path + "/count", (string? conditions) =>
            {
                lock (rows)
                    return Results.Json(new { count = rows.Count(r => Matches(r, conditions)) });
            });
            api.MapPost(path, (JsonObject record) =>
            {
                lock (rows)
                {
                    record["id"] = rows.Count + 1;
                    rows.Add(record);
                    return Results.Json(record.DeepClone(), statusCode: 201);
                }
            });
        }
        MapSync(api);
        return app;
    }

    /// <summary>Conditions of the form <c>field=value</c> (a number, true/false, a quoted string or a [date]; also
    /// <c>!=</c>, <c>&gt;=</c>, <c>&lt;=</c>; a field of a nested record as <c>board/name</c>) joined by "and"; a flag
    /// the record does not hold reads as false; other conditions (<c>like</c>) are not checked.</summary>
    private static bool Matches(JsonObject row, string? conditions)
    {
        if (string.IsNullOrWhiteSpace(conditions))
            return true;
        foreach (var part in Regex.Split(conditions, @"\s+and\s+", RegexOptions.IgnoreCase))
        {
            var m = Regex.Match(part.Trim().Trim('(', ')'), @"^([\w/]+)\s*(!=|>=|<=|=)\s*(.+)$");
            if (!m.Success)
                continue;
            JsonNode? field = row;
            foreach (var name in m.Groups[1].Value.Split('/'))
                field = (field as JsonObject)?.FirstOrDefault(p => p.Key.Equals(name, StringComparison.OrdinalIgnoreCase)).Value;
            var want = m.Groups[3].Value.Trim().Trim('"', '[', ']');
            var have = field?.ToString() ?? (want is "true" or "false" ? "false" : null);
            var order = string.Compare(have, want, StringComparison.OrdinalIgnoreCase);
            var ok = m.Groups[2].Value switch { "!=" => order != 0, ">=" => have != null && order >= 0, "<=" => have != null && order <= 0, _ => order == 0 };
            if (!ok)
                return false;
        }
        return true;
    }
}
