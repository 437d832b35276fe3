// Plain stand-in of the Simple DNS Plus HTTP API (see SimpleDns.HttpApi.csproj): the /v2/ calls that the SimpleDNS
// provider's SimpleDnsApiClient makes, over zones and records kept in memory; credentials are not checked.
// Start: dotnet run --project stubs/SimpleDns.HttpApi --urls http://127.0.0.1:8053 (the provider's default SimpleDnsUrl).
using System.Text.Json;

namespace SimpleDns.HttpApi;

public static class Program
{
    public static void Main(string[] args) => CreateApp(args).Run();

    public static WebApplication CreateApp(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Services.AddSingleton<DnsZones>();
        var app = builder.Build();

        var zones = app.MapGroup("/v2/zones");
        zones.MapGet("", (DnsZones dns) => dns.Names());
        zones.MapPost("", (DnsZones dns, DnsZone zone) => dns.Add(zone) ? Results.Ok() : Results.Conflict());
        zones.MapGet("{zone}", (DnsZones dns, string zone) => dns.Find(zone) is { } z ? Results.Ok(new { z.Name, z.Config }) : Results.NotFound());
        zones.MapPatch("{zone}", (DnsZones dns, string zone, JsonElement config) => dns.Change(zone, z => z.Config = config));
        zones.MapDelete("{zone}", (DnsZones dns, string zone) => dns.Remove(zone) ? Results.Ok() : Results.NotFound());
        zones.MapPost("{zone}/transfer", (DnsZones dns, string zone) => dns.Find(zone) is null ? Results.NotFound() : Results.Ok());

        zones.MapGet("{zone}/records", (DnsZones dns, string zone) => dns.Find(zone) is { } z ? Results.Ok(dns.Locked(() => z.Records.ToArray())) : Results.NotFound());
        zones.MapPost("{zone}/records", (DnsZones dns, string zone, DnsRecord record) =>
            dns.Change(zone, z => { var added = record with { Id = dns.NextId() }; z.Records.Add(added); return added; }));
        zones.MapPatch("{zone}/records/{id}", (DnsZones dns, string zone, string id, DnsRecord record) =>
            dns.Change(zone, z => z.Records.FindIndex(r => r.Id == id) is var i and >= 0 ? z.Records[i] = record with { Id = id } : null));
        zones.MapDelete("{zone}/records/{id}", (DnsZones dns, string zone, string id) =>
            dns.Change(zone, z => z.Records.RemoveAll(r => r.Id == id) > 0 ? id : null));
        return app;
    }
}

/// <summary>A record as the API gives it: the FQDN with its trailing dot, the data in zone-file form; the id is the host's.</summary>
public sealed record DnsRecord(string? Id, string Name, string Type, string Data, int Ttl);

/// <summary>A zone: its name, the configuration it was made or patched with, its records.</summary>
public sealed class DnsZone
{
    public string Name { get; set; } = "";

    public JsonElement? Config { get; set; }

    public List<DnsRecord> Records { get; } = new();
}

/// <summary>The host's zones, by name regardless of case.</summary>
public sealed class DnsZones
{
    private readonly Dictionary<string, DnsZone> _zones = new(StringComparer.OrdinalIgnoreCase);
    private int _lastId;

    public T Locked<T>(Func<T> read) { lock (_zones) return read(); }

    public string NextId() => Interlocked.Increment(ref _lastId).ToString();

    public string[] Names() => Locked(() => _zones.Keys.ToArray());

    public DnsZone? Find(string name) => Locked(() => _zones.GetValueOrDefault(name));

    public bool Add(DnsZone zone) => Locked(() => _zones.TryAdd(zone.Name, zone));

    public bool Remove(string name) => Locked(() => _zones.Remove(name));

    /// <summary>Changes the zone: 404 when there is none or the change finds nothing (returns null), else 200 with what it returns.</summary>
    public IResult Change(string name, Func<DnsZone, object?> change) => Locked(() =>
        _zones.TryGetValue(name, out var zone) && change(zone) is { } result ? Results.Ok(result) : Results.NotFound());
}
