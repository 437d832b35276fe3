// Stand-in of Microsoft's cloud (see MicrosoftCloud.Api.csproj): the calls of the organization's Azure settings page that
// do more than a collection's. The tenant's device registration policy (Graph's singleton policies/deviceRegistrationPolicy,
// kept as one object under that name in the tenant's file): read, and replaced by PUT, which keeps its id, name and
// description and takes a whole number of devices per user. The authorization policy (policies/authorizationPolicy, kept
// the same way): read, and changed by PATCH, a nested object's fields merged into it (its user consent's grant policies).
using System.Text.Json.Nodes;

namespace MicrosoftCloud.Api;

public static class AzureSettings
{
    private const string Policy = "policies/deviceRegistrationPolicy";
    private const string Authorization = "policies/authorizationPolicy";

    public static void Map(WebApplication app, Tenant tenant)
    {
        app.MapMethods("/{version:regex(^(v1\\.0|beta)$)}/" + Policy, ["GET", "PUT"], Task<IResult> (HttpContext c) =>
            Graph.Answer(tenant, c, body => c.Request.Method == "GET" ? Read(tenant) : Replace(tenant, body)));
        app.MapMethods("/{version:regex(^(v1\\.0|beta)$)}/" + Authorization, ["GET", "PATCH"], Task<IResult> (HttpContext c) =>
            Graph.Answer(tenant, c, body => tenant.Data[Authorization] is not JsonObject policy
                ? Graph.Error(404, "Request_ResourceNotFound", "The tenant has no authorization policy.")
                : c.Request.Method == "GET" ? Results.Json(policy.DeepClone()) : Merge(tenant, policy, body)));
    }

    private static IResult Merge(Tenant tenant, JsonObject policy, JsonObject? body)
    {
        void Into(JsonObject target, JsonObject changes)
        {
            foreach (var (key, value) in changes)
                if (value is JsonObject nested && target[key] is JsonObject held)
                    Into(held, nested);
                else if (key != "id")
                    target[key] = value?.DeepClone();
        }
        Into(policy, body ?? new JsonObject());
        tenant.Save();
        return Results.NoContent();
    }

    private static IResult Read(Tenant tenant) => tenant.Data[Policy] is JsonObject policy
        ? Results.Json(policy.DeepClone())
        : Graph.Error(404, "Request_ResourceNotFound", "The tenant has no device registration policy.");

    private static IResult Replace(Tenant tenant, JsonObject? body)
    {
        if (tenant.Data[Policy] is not JsonObject policy)
            return Graph.Error(404, "Request_ResourceNotFound", "The tenant has no device registration policy.");
        if (body == null || body["userDeviceQuota"] is not JsonValue quota || !quota.TryGetValue<int>(out var devices) || devices < 1)
            return Graph.Error(400, "Request_BadRequest", "Invalid value specified for property 'userDeviceQuota' of resource 'DeviceRegistrationPolicy'.");
        var kept = new[] { "id", "displayName", "description" };
        foreach (var (key, value) in body)
            if (!kept.Contains(key) && !key.StartsWith('@'))
                policy[key] = value?.DeepClone();
        tenant.Save();
        return Results.Json(policy.DeepClone());
    }
}
