// Stand-in of Microsoft's cloud (see MicrosoftCloud.Api.csproj): the calls of the organization's Azure settings page that
// do more than a collection's. The tenant's device registration policy (Graph's singleton policies/deviceRegistrationPolicy,
// kept as one object under that name in the tenant's file): read, and replaced by PUT, which keeps its id, name and
// description and takes a whole number of devices per user.
using System.Text.Json.Nodes;

namespace MicrosoftCloud.Api;

public static class AzureSettings
{
    private const string Policy = "policies/deviceRegistrationPolicy";

    public static void Map(WebApplication app, Tenant tenant)
    {
        app.MapMethods("/{version:regex(^(v1\\.0|beta)$)}/" + Policy, ["GET", "PUT"], Task<IResult> (HttpContext c) =>
            Graph.Answer(tenant, c, body => c.Request.Method == "GET" ? Read(tenant) : Replace(tenant, body)));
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
