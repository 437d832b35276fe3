// Stand-in of Microsoft's cloud (see MicrosoftCloud.Api.csproj): applications and their consents, and Teams apps.
// A service principal is made for an application that the tenant's file knows ("applications": its own and the
// multi-tenant apps it may consent to), once; an OAuth2 permission grant (a consent) links two of the tenant's service
// principals, for all users or one, once; a user's Teams apps (users/{id}/teamwork/installedApps) are apps of the
// tenant's catalogue ("appCatalogs/teamsApps", each with its "appDefinitions"), installed once. Listing, reading and
// changing these stay Graph.cs's generic collection work. Client secrets are added to and removed from applications and
// service principals (addPassword, removePassword).
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace MicrosoftCloud.Api;

public static class Applications
{
    private const string Version = "/{version:regex(^(v1\\.0|beta)$)}";

    public static void Map(WebApplication app, Tenant tenant)
    {
        app.MapPost(Version + "/servicePrincipals", Task<IResult> (HttpContext c) => Graph.Answer(tenant, c, body => NewServicePrincipal(tenant, body)));
        app.MapPost(Version + "/oauth2PermissionGrants", Task<IResult> (HttpContext c) => Graph.Answer(tenant, c, body => NewGrant(tenant, body)));
        app.MapPost(Version + "/{kind:regex(^(applications|servicePrincipals)$)}/{id}/{action:regex(^(addPassword|removePassword)$)}", Task<IResult> (HttpContext c, string kind, string id, string action) =>
            Graph.Answer(tenant, c, body => Password(tenant, kind, id, action, body)));
        app.Map(Version + "/users/{user}/teamwork/installedApps/{**rest}", (HttpContext c, string user, string? rest) =>
            Graph.Answer(tenant, c, body => InstalledApps(tenant, c.Request, user, rest, body)));
    }

    private static IResult Bad(string message) => Graph.Error(400, "Request_BadRequest", message);

    private static IResult Created(JsonObject o, string type)
    {
        var copy = o.DeepClone().AsObject();
        copy["@odata.type"] = "#microsoft.graph." + type;
        return Results.Json(copy, statusCode: 201);
    }

    private static JsonObject? ServicePrincipal(Tenant tenant, string? id) =>
        tenant.Collection("servicePrincipals").OfType<JsonObject>().FirstOrDefault(p => (string?)p["id"] == id);

    private static IResult NewServicePrincipal(Tenant tenant, JsonObject? body)
    {
        var appId = (string?)body?["appId"];
        if (string.IsNullOrWhiteSpace(appId))
            return Bad("Invalid value specified for property 'appId' of resource 'ServicePrincipal'.");
        var application = tenant.Collection("applications").OfType<JsonObject>().FirstOrDefault(a => string.Equals((string?)a["appId"], appId, StringComparison.OrdinalIgnoreCase));
        if (application == null)
            return Bad($"The appId '{appId}' of the service principal does not reference a valid application object.");
        if (tenant.Collection("servicePrincipals").OfType<JsonObject>().Any(p => string.Equals((string?)p["appId"], appId, StringComparison.OrdinalIgnoreCase)))
            return Graph.Error(409, "Request_MultipleObjectsWithSameKeyValue", "The service principal cannot be created, updated, or restored because the service principal name " + appId + " is already in use.");
        var sp = new JsonObject
        {
            ["id"] = Guid.NewGuid().ToString(), ["appId"] = (string?)application["appId"], ["displayName"] = (string?)application["displayName"],
            ["appDisplayName"] = (string?)application["displayName"], ["accountEnabled"] = true, ["servicePrincipalType"] = "Application",
            ["appOwnerOrganizationId"] = (string?)application["_ownerTenantId"] ?? tenant.Id, ["servicePrincipalNames"] = new JsonArray(appId),
            ["oauth2PermissionScopes"] = application["api"]?["oauth2PermissionScopes"]?.DeepClone() ?? new JsonArray(),
            ["appRoles"] = application["appRoles"]?.DeepClone() ?? new JsonArray(), ["createdDateTime"] = DateTime.UtcNow.ToString("o"),
        };
        tenant.Collection("servicePrincipals").Add(sp);
        tenant.Save();
        return Created(sp, "servicePrincipal");
    }

    /// <summary>A delegated consent: the client's and the resource's principals must be there, the user too for one user's.</summary>
    private static IResult NewGrant(Tenant tenant, JsonObject? body)
    {
        if (body == null)
            return Bad("Empty Payload. JSON content expected.");
        foreach (var key in new[] { "clientId", "resourceId" })
            if (ServicePrincipal(tenant, (string?)body[key]) == null)
                return Graph.Error(404, "Request_ResourceNotFound", $"Resource '{body[key]}' does not exist or one of its queried reference-property objects are not present.");
        var type = (string?)body["consentType"];
        var principal = (string?)body["principalId"];
        if (type is not ("AllPrincipals" or "Principal") || type == "Principal" && tenant.Find("users", principal ?? "") == null
            || type == "AllPrincipals" && principal != null)
            return Bad("Invalid value specified for property 'consentType' or 'principalId' of resource 'OAuth2PermissionGrant'.");
        if (string.IsNullOrWhiteSpace((string?)body["scope"]))
            return Bad("Invalid value specified for property 'scope' of resource 'OAuth2PermissionGrant'.");
        if (tenant.Collection("oauth2PermissionGrants").OfType<JsonObject>().Any(g => (string?)g["clientId"] == (string?)body["clientId"]
                && (string?)g["resourceId"] == (string?)body["resourceId"] && (string?)g["consentType"] == type && (string?)g["principalId"] == principal))
            return Graph.Error(409, "Request_MultipleObjectsWithSameKeyValue", "Permission entry already exists.");
        var grant = new JsonObject
        {
            ["id"] = Guid.NewGuid().ToString("N"), ["clientId"] = (string?)body["clientId"], ["consentType"] = type, ["principalId"] = principal,
            ["resourceId"] = (string?)body["resourceId"], ["scope"] = (string?)body["scope"],
        };
        tenant.Collection("oauth2PermissionGrants").Add(grant);
        tenant.Save();
        return Created(grant, "oAuth2PermissionGrant");
    }

    /// <summary>
    /// A client secret added to an application or service principal (its text answered this once, its hint the text's
    /// first three characters, two years unless the body's passwordCredential names its end), or one removed by keyId.
    /// </summary>
    private static IResult Password(Tenant tenant, string kind, string id, string action, JsonObject? body)
    {
        var owner = tenant.Find(kind, id);
        if (owner == null)
            return Graph.Error(404, "Request_ResourceNotFound", $"Resource '{id}' does not exist or one of its queried reference-property objects are not present.");
        var credentials = (owner["passwordCredentials"] ??= new JsonArray()).AsArray();
        if (action == "removePassword")
        {
            var found = credentials.OfType<JsonObject>().FirstOrDefault(p => string.Equals((string?)p["keyId"], (string?)body?["keyId"], StringComparison.OrdinalIgnoreCase));
            if (found == null)
                return Bad("No password credential found with the keyId.");
            credentials.Remove(found);
            tenant.Save();
            return Results.NoContent();
        }
        var asked = body?["passwordCredential"] as JsonObject;
        var secret = Convert.ToBase64String(Guid.NewGuid().ToByteArray()).TrimEnd('=').Replace('+', '-').Replace('/', '_') + "~" + Guid.NewGuid().ToString("N")[..8];
        var credential = new JsonObject
        {
            ["keyId"] = Guid.NewGuid().ToString(), ["displayName"] = (string?)asked?["displayName"], ["hint"] = secret[..3],
            ["startDateTime"] = DateTime.UtcNow.ToString("o"), ["endDateTime"] = (string?)asked?["endDateTime"] ?? DateTime.UtcNow.AddYears(2).ToString("o"),
        };
        credentials.Add(credential);
        tenant.Save();
        var answer = credential.DeepClone().AsObject();
        answer["secretText"] = secret;
        answer["@odata.type"] = "#microsoft.graph.passwordCredential";
        return Results.Json(answer);
    }

    /// <summary>A user's installed Teams apps: listed (with $filter), one installed from the catalogue, one removed.</summary>
    private static IResult InstalledApps(Tenant tenant, HttpRequest request, string userId, string? rest, JsonObject? body)
    {
        var user = tenant.Find("users", userId);
        if (user == null)
            return Graph.Error(404, "Request_ResourceNotFound", $"Resource '{userId}' does not exist or one of its queried reference-property objects are not present.");
        var installed = (user["_teamwork/installedApps"] ??= new JsonArray()).AsArray();
        var id = (rest ?? "").Trim('/');
        switch (request.Method)
        {
            case "GET" when id.Length == 0:
                var list = installed.OfType<JsonObject>();
                if (request.Query["$filter"].ToString() is { Length: > 0 } filter)
                {
                    try { list = list.Where(Filter.Parse(filter)); }
                    catch (FormatException e) { return Bad($"Invalid filter clause: {e.Message}"); }
                }
                return Results.Json(new JsonObject { ["value"] = new JsonArray(list.Select(a => a.DeepClone()).ToArray()) });
            case "POST" when id.Length == 0:
                var appId = Regex.Match((string?)body?["teamsApp@odata.bind"] ?? "", @"teamsApps(?:/|\(')([^/')]+)").Groups[1].Value;
                var app = tenant.Collection("appCatalogs/teamsApps").OfType<JsonObject>().FirstOrDefault(a => (string?)a["id"] == appId);
                if (app == null)
                    return Graph.Error(404, "NotFound", $"The Teams app '{appId}' was not found in the app catalog.");
                if (installed.OfType<JsonObject>().Any(a => (string?)a["teamsApp"]?["id"] == appId))
                    return Graph.Error(409, "Conflict", "The app is already installed for this user.");
                var definition = (app["appDefinitions"] as JsonArray)?.OfType<JsonObject>().LastOrDefault();
                var installation = new JsonObject
                {
                    ["id"] = Convert.ToBase64String(Guid.NewGuid().ToByteArray()).TrimEnd('='),
                    ["teamsApp"] = new JsonObject { ["id"] = appId, ["externalId"] = (string?)app["externalId"], ["displayName"] = (string?)app["displayName"], ["distributionMethod"] = (string?)app["distributionMethod"] },
                    ["teamsAppDefinition"] = definition?.DeepClone(),
                };
                installed.Add(installation);
                tenant.Save();
                return Results.Json(installation, statusCode: 201);
            case "GET" or "DELETE":
                var found = installed.OfType<JsonObject>().FirstOrDefault(a => (string?)a["id"] == id);
                if (found == null)
                    return Graph.Error(404, "NotFound", $"The app installation '{id}' was not found.");
                if (request.Method == "GET")
                    return Results.Json(found.DeepClone());
                installed.Remove(found);
                tenant.Save();
                return Results.NoContent();
        }
        return Graph.Error(405, "Request_BadRequest", "Specified HTTP method is not allowed for the request target.");
    }
}
