// Stand-in of Microsoft's cloud (see MicrosoftCloud.Api.csproj): the one tenant that it serves, kept in a JSON file.
// {"id": tenant id, "displayName", "application": {"appId", "secret", "certificate": base64 DER (optional)},
//  "users": [...], "groups": [...], "domains": [...], "subscribedSkus": [...], ...}: each collection is a list of Graph
// objects (an "id" each), named as Graph's URL names them; members/owners of a group are kept as ids in "_members" and
// "_owners" (fields starting with "_" are the stand-in's own and are not answered). Each change is written back.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace MicrosoftCloud.Api;

public sealed class Tenant
{
    private readonly string? _file;
    private readonly object _lock = new();
    public JsonObject Data { get; }
    /// <summary>Access tokens issued, with when each ends.</summary>
    public Dictionary<string, DateTime> Tokens { get; } = new();

    public Tenant(string? file)
    {
        _file = file;
        Data = file != null && File.Exists(file) ? JsonNode.Parse(File.ReadAllText(file))!.AsObject() : new JsonObject();
        Data["id"] ??= Guid.NewGuid().ToString();
        Data["displayName"] ??= "Contoso";
        Data["application"] ??= new JsonObject { ["appId"] = Guid.NewGuid().ToString(), ["secret"] = "secret" };
        if (!Domains.Any())
            Domains.Add(new JsonObject { ["id"] = "contoso.onmicrosoft.com", ["isDefault"] = true, ["isInitial"] = true, ["isVerified"] = true,
                ["authenticationType"] = "Managed", ["supportedServices"] = new JsonArray("Email", "OfficeCommunicationsOnline") });
    }

    public string Id => (string)Data["id"]!;
    public JsonObject Application => Data["application"]!.AsObject();

    /// <summary>A collection by its Graph name, made empty when the file has none.</summary>
    public JsonArray Collection(string name) => (Data[name] ??= new JsonArray()).AsArray();
    public JsonArray Domains => Collection("domains");
    public JsonArray Users => Collection("users");

    public JsonObject? Find(string collection, string id) => Collection(collection).OfType<JsonObject>()
        .FirstOrDefault(o => string.Equals((string?)o["id"], id, StringComparison.OrdinalIgnoreCase)
            || collection == "users" && string.Equals((string?)o["userPrincipalName"], id, StringComparison.OrdinalIgnoreCase));

    /// <summary>Any directory object (user, group, service principal, …) by id.</summary>
    public JsonObject? FindObject(string id) => new[] { "users", "groups", "servicePrincipals", "applications", "devices" }
        .Select(c => Find(c, id)).FirstOrDefault(o => o != null);

    /// <summary>The tenant is named by its id or one of its domains.</summary>
    public bool IsNamed(string tenant) => string.Equals(tenant, Id, StringComparison.OrdinalIgnoreCase)
        || Domains.Any(d => string.Equals((string?)d!["id"], tenant, StringComparison.OrdinalIgnoreCase));

    public T Locked<T>(Func<T> work)
    {
        lock (_lock)
            return work();
    }

    public void Save()
    {
        if (_file != null)
            File.WriteAllText(_file, Data.ToJsonString(new JsonSerializerOptions { WriteIndented = true }));
    }
}
