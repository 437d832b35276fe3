// Plain stand-in of Cloudflare's API (see Cloudflare.Api.csproj): the zone and DNS record calls that the Cloudflare
// provider's CloudflareApiClient makes under client/v4/, answered in the API's envelope (success, errors, result)
// over zones and records kept in memory; a request without a Bearer token is refused, its value is not checked.
// Start: dotnet run --project stubs/Cloudflare.Api --urls http://127.0.0.1:8056 (then the service's ApiUrl,
// http://127.0.0.1:8056/client/v4/).
using System.Text.Json.Nodes;

namespace Cloudflare.Api;

public static class Program
{
    public static void Main(string[] args) => CreateApp(args).Run();

    public static WebApplication CreateApp(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Services.AddSingleton<CloudflareZones>();
        var app = builder.Build();
        app.Use(async (context, next) =>
        {
            if (!context.Request.Headers.Authorization.ToString().StartsWith("Bearer ", StringComparison.Ordinal))
                await Error(9109, "Invalid access token", 403).ExecuteAsync(context);
            else
                await next();
        });

        var zones = app.MapGroup("/client/v4/zones");
        zones.MapGet("", (CloudflareZones cf, string? name) =>
            cf.Locked(() => Ok(cf.Zones.Values.Where(z => name == null || z.Name.Equals(name, StringComparison.OrdinalIgnoreCase))
                .Select(z => z.Info()).ToArray())));
        zones.MapPost("", (CloudflareZones cf, JsonObject body) => cf.Locked(() =>
        {
            var name = body["name"]?.GetValue<string>() ?? "";
            if (name.Length == 0 || string.IsNullOrEmpty(body["account"]?["id"]?.GetValue<string>()))
                return Error(1049, "Invalid zone name or account.");
            if (cf.Zones.Values.Any(z => z.Name.Equals(name, StringComparison.OrdinalIgnoreCase)))
                return Error(1061, $"{name} already exists");
            var zone = new CloudflareZone(NewId(), name.ToLowerInvariant());
            cf.Zones.Add(zone.Id, zone);
            return Ok(zone.Info());
        }));
        zones.MapDelete("{zoneId}", (CloudflareZones cf, string zoneId) =>
            cf.Locked(() => cf.Zones.Remove(zoneId) ? Ok(new { id = zoneId }) : NoZone()));

        zones.MapGet("{zoneId}/dns_records", (CloudflareZones cf, string zoneId) =>
            cf.Locked(() => cf.Zones.TryGetValue(zoneId, out var zone) ? Ok(zone.Records.Select(r => r.DeepClone()).ToArray()) : NoZone()));
        zones.MapPost("{zoneId}/dns_records", (CloudflareZones cf, string zoneId, JsonObject record) => cf.Locked(() =>
        {
            if (!cf.Zones.TryGetValue(zoneId, out var zone))
                return NoZone();
            if (string.IsNullOrEmpty(record["type"]?.GetValue<string>()))
                return Error(9000, "DNS record type is invalid.");
            // The caller names the record relative to the zone ("@" for its apex); the API keeps and gives full names.
            var name = record["name"]?.GetValue<string>() ?? "@";
            record["name"] = name == "@" || name.Length == 0 ? zone.Name
                : name.Equals(zone.Name, StringComparison.OrdinalIgnoreCase) || name.EndsWith("." + zone.Name, StringComparison.OrdinalIgnoreCase) ? name
                : name + "." + zone.Name;
            record["id"] = NewId();
            zone.Records.Add(record);
            return Ok(record.DeepClone());
        }));
        zones.MapDelete("{zoneId}/dns_records/{recordId}", (CloudflareZones cf, string zoneId, string recordId) => cf.Locked(() =>
            !cf.Zones.TryGetValue(zoneId, out var zone) ? NoZone()
            : zone.Records.RemoveAll(r => r["id"]?.GetValue<string>() == recordId) > 0 ? Ok(new { id = recordId })
            : Error(81044, "Record does not exist.", 404)));
        return app;
    }

    private static string NewId() => Guid.NewGuid().ToString("N");

    private static IResult Ok(object result) =>
        Results.Json(new { success = true, errors = Array.Empty<object>(), messages = Array.Empty<object>(), result });

    private static IResult Error(int code, string message, int status = 400) =>
        Results.Json(new { success = false, errors = new[] { new { code, message } }, messages = Array.Empty<object>(), result = (object?)null }, statusCode: status);

    private static IResult NoZone() => Error(1001, "Invalid zone identifier", 404);
}

/// <summary>A zone: its id, name and records (kept as the caller sent them, with their id and full name).</summary>
public sealed record CloudflareZone(string Id, string Name)
{
    public List<JsonObject> Records { get; } = new();

    public object Info() => new { id = Id, name = Name, status = "active" };
}

/// <summary>The zones by id.</summary>
public sealed class CloudflareZones
{
    public Dictionary<string, CloudflareZone> Zones { get; } = new();

    public T Locked<T>(Func<T> call) { lock (this) return call(); }
}
