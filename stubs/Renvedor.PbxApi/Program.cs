// Plain stand-in of the Renvedor PBX API (see Renvedor.PbxApi.csproj): the proxyapi.php requests that the Renvedor
// provider makes (MANAGEDB tenants, extensions, DIDs and DID destinations; tenant SETTINGs; COUNTCALLS), over rows
// kept in memory as the API's columns. Extensions and DIDs are made as on the PBX's own API (object=extension or
// object=DID, action=add, tenant=CODE, a jsondata form of their columns). The key must be present, its value is not
// checked; a refused request answers false.
// Start: dotnet run --project stubs/Renvedor.PbxApi --urls http://127.0.0.1:8055 (then the service's ServerUrl).
using System.Text.Json;

namespace Renvedor.PbxApi;

public static class Program
{
    public static void Main(string[] args) => CreateApp(args).Run();

    public static WebApplication CreateApp(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Services.AddSingleton<PbxRows>();
        var app = builder.Build();
        app.MapMethods("/proxyapi.php", ["GET", "POST"], async (HttpRequest request, PbxRows pbx) =>
        {
            var q = request.Query;
            var form = request.HasFormContentType && (await request.ReadFormAsync()).TryGetValue("jsondata", out var json)
                ? JsonSerializer.Deserialize<Dictionary<string, string>>(json.ToString()) ?? new() : new();
            if (string.IsNullOrEmpty(q["key"]))
                return Results.Json(false);
            lock (pbx)
                return Results.Json(Answer(pbx, q, form));
        });
        return app;
    }

    private static object Answer(PbxRows pbx, IQueryCollection q, Dictionary<string, string> form)
    {
        string tenant = q["tenant"].ToString(), objectId = q["objectid"].ToString();
        switch (q["reqtype"].ToString())
        {
            case "COUNTCALLS":
                return 0;
            case "SETTING" when pbx.Tenants.Values.Any(t => t["te_code"] == tenant):
                pbx.Settings[(tenant, q["code"].ToString())] = q["value"].ToString();
                return true;
            case "MANAGEDB":
                break;
            default:
                return false;
        }
        var kind = q["object"].ToString().ToUpperInvariant();
        var rows = kind switch { "TENANT" => pbx.Tenants, "EXTENSION" => pbx.Extensions, "DID" => pbx.Dids, _ => null };
        var action = q["action"].ToString().ToLowerInvariant();
        if (kind == "DESTINATION")
            return Array.Empty<object>();
        if (rows is null || (kind != "TENANT" && !pbx.Tenants.Values.Any(t => t["te_code"] == tenant)))
            return false;
        var idColumn = kind switch { "TENANT" => "te_id", "EXTENSION" => "ex_id", _ => "di_id" };
        bool Mine(Dictionary<string, string> row) => kind == "TENANT" || row["tenant"] == tenant;
        var row = rows.GetValueOrDefault(objectId) is { } found && Mine(found) ? found : null;
        switch (action)
        {
            case "list":
                return rows.Values.Where(Mine).ToArray();
            case "get":
                return (object?)row ?? false;
            case "add":
                if (kind == "TENANT" && pbx.Tenants.Values.Any(t => t["te_code"] == form.GetValueOrDefault("te_code")))
                    return false;
                var id = (++pbx.LastId).ToString();
                rows[id] = new Dictionary<string, string>(form) { [idColumn] = id };
                if (kind != "TENANT")
                    rows[id]["tenant"] = tenant;
                return new { newid = id };
            case "update":
                if (row is null)
                    return false;
                foreach (var (column, value) in form)
                    row[column] = value;
                return new { error = 0 };
            case "delete":
                return row is not null && rows.Remove(objectId) ? new { error = 0 } : false;
            default:
                return false;
        }
    }
}

/// <summary>The PBX's rows by id (tenants, extensions, DIDs; extensions and DIDs name their tenant's code) and tenant settings.</summary>
public sealed class PbxRows
{
    public int LastId;
    public Dictionary<string, Dictionary<string, string>> Tenants { get; } = new();
    public Dictionary<string, Dictionary<string, string>> Extensions { get; } = new();
    public Dictionary<string, Dictionary<string, string>> Dids { get; } = new();
    public Dictionary<(string Tenant, string Code), string> Settings { get; } = new();
}
