// Stand-in of Azure Resource Manager (see MicrosoftCloud.Api.csproj) for the tenant application's token: the
// subscriptions that the tenant file's "azure/subscriptions" holds ({"subscriptionId", "displayName", "state", ...}),
// listed and read in Resource Manager's shapes, renamed; a subscription's resources ("azure/resources", each with its
// Resource Manager id "/subscriptions/<id>/resourceGroups/<group>/providers/<type>/<name>" and "type"), listed with
// the resourceType filter that the callers send.
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace MicrosoftCloud.Api;

public static class Azure
{
    public static void Map(WebApplication app, Tenant tenant)
    {
        app.MapGet("/subscriptions", (HttpRequest r) => Graph.Refused(tenant, r) ?? tenant.Locked(() =>
        {
            var all = tenant.Collection("azure/subscriptions").OfType<JsonObject>().Select(s => Out(tenant, s)).ToArray();
            return Results.Json(new JsonObject { ["value"] = new JsonArray(all), ["count"] = new JsonObject { ["type"] = "Total", ["value"] = all.Length } });
        }));
        app.MapGet("/subscriptions/{id}", (HttpRequest r, string id) => Graph.Refused(tenant, r)
            ?? tenant.Locked(() => Find(tenant, id) is { } s ? Results.Json(Out(tenant, s)) : NotFound(id)));
        app.MapPost("/subscriptions/{id}/providers/Microsoft.Subscription/rename", async (HttpRequest r, string id) =>
        {
            if (Graph.Refused(tenant, r) is { } refused)
                return refused;
            var name = (string?)(await JsonNode.ParseAsync(r.Body))?["subscriptionName"];
            return tenant.Locked(() =>
            {
                if (Find(tenant, id) is not { } s)
                    return NotFound(id);
                if (string.IsNullOrWhiteSpace(name))
                    return Error(400, "InvalidSubscriptionName", "The subscription name is required.");
                s["displayName"] = name;
                tenant.Save();
                return Results.Json(new { subscriptionId = id });
            });
        });
        app.MapGet("/subscriptions/{id}/resources", (HttpRequest r, string id) => Graph.Refused(tenant, r) ?? tenant.Locked(() =>
        {
            if (Find(tenant, id) == null)
                return NotFound(id);
            var type = Regex.Match(r.Query["$filter"].ToString(), @"resourceType eq '([^']*)'").Groups[1].Value;
            var resources = tenant.Collection("azure/resources").OfType<JsonObject>()
                .Where(o => ((string?)o["id"] ?? "").StartsWith($"/subscriptions/{id}/", StringComparison.OrdinalIgnoreCase))
                .Where(o => type.Length == 0 || string.Equals((string?)o["type"], type, StringComparison.OrdinalIgnoreCase))
                .Select(o => o.DeepClone()).ToArray();
            return Results.Json(new JsonObject { ["value"] = new JsonArray(resources) });
        }));
    }

    private static JsonObject? Find(Tenant tenant, string id) => tenant.Collection("azure/subscriptions").OfType<JsonObject>()
        .FirstOrDefault(s => string.Equals((string?)s["subscriptionId"], id, StringComparison.OrdinalIgnoreCase));

    /// <summary>A subscription as Resource Manager answers it: its id is its path, its tenant the stand-in's.</summary>
    private static JsonObject Out(Tenant tenant, JsonObject s)
    {
        var copy = s.DeepClone().AsObject();
        copy["id"] = "/subscriptions/" + s["subscriptionId"];
        copy["tenantId"] ??= tenant.Id;
        copy["state"] ??= "Enabled";
        copy["authorizationSource"] ??= "RoleBased";
        return copy;
    }

    private static IResult NotFound(string id) => Error(404, "SubscriptionNotFound", $"The subscription '{id}' could not be found.");

    private static IResult Error(int status, string code, string message) => Results.Json(new { error = new { code, message } }, statusCode: status);
}
