// Stand-in of Microsoft Graph's Intune, Windows Autopilot and conditional access calls (see MicrosoftCloud.Api.csproj)
// that do more than Graph.cs's generic collections, over the same tenant: policies, profiles, apps and conditional
// access policies made with the names the service requires (refused without); a policy's or app's assignments kept on
// it (listed, added, removed, replaced by its assign action; a group target must be a group of the tenant); a settings
// catalog policy's settings listed and the policy replaced; managed devices synced and retired; Autopilot devices
// imported (the imported record completes at once, or fails when the serial number is already registered) into
// Autopilot identities and Entra devices, each identity's profile assignment status taken from the deployment profiles
// assigned to groups that hold its Entra device.
using System.Text.Json.Nodes;

namespace MicrosoftCloud.Api;

public static class Intune
{
    private const string V = "/{version:regex(^(v1\\.0|beta)$)}";
    private const string Ns = "{ns:regex(^(deviceManagement|deviceAppManagement)$)}";

    /// <summary>The collections whose objects take assignments, with the name property that the service requires.</summary>
    private static readonly Dictionary<string, string> Named = new()
    {
        ["deviceManagement/windowsAutopilotDeploymentProfiles"] = "displayName", ["deviceManagement/configurationPolicies"] = "name",
        ["deviceManagement/deviceCompliancePolicies"] = "displayName", ["deviceManagement/windowsFeatureUpdateProfiles"] = "displayName",
        ["deviceManagement/deviceConfigurations"] = "displayName", ["deviceAppManagement/mobileApps"] = "displayName",
        ["deviceManagement/deviceEnrollmentConfigurations"] = "displayName",
    };

    public static void Map(WebApplication app, Tenant tenant)
    {
        // An Autopilot identity read answers the profile assigned to it now.
        app.Use(async (context, next) =>
        {
            if (context.Request.Method == "GET" && context.Request.Path.Value?.Contains("/deviceManagement/windowsAutopilotDeviceIdentities") == true)
                tenant.Locked(() => { Assess(tenant); return 0; });
            await next();
        });

        app.MapPost(V + "/" + Ns + "/{collection}", async (HttpContext context, string ns, string collection) =>
            await Graph.Answer(tenant, context, body => Make(tenant, ns + "/" + collection, body)));
        app.MapPost(V + "/identity/conditionalAccess/policies", async (HttpContext context, string version) =>
            await Graph.Answer(tenant, context, body => Make(tenant, "identity/conditionalAccess/policies", body)));
        app.MapPut(V + "/deviceManagement/configurationPolicies/{id}", async (HttpContext context, string id) =>
            await Graph.Answer(tenant, context, body => Replace(tenant, "deviceManagement/configurationPolicies", id, body)));
        app.MapGet(V + "/deviceManagement/configurationPolicies/{id}/settings", async (HttpContext context, string id) =>
            await Graph.Answer(tenant, context, _ => Find(tenant, "deviceManagement/configurationPolicies", id) is { } policy
                ? Results.Json(new JsonObject { ["value"] = policy["settings"]?.DeepClone() ?? new JsonArray() }) : Missing(id)));
        app.MapPost(V + "/" + Ns + "/{collection}/{id}/assign", async (HttpContext context, string ns, string collection, string id) =>
            await Graph.Answer(tenant, context, body => Assign(tenant, ns + "/" + collection, id, body)));
        app.MapMethods(V + "/" + Ns + "/{collection}/{id}/assignments/{assignment?}", ["GET", "POST", "DELETE"],
            async (HttpContext context, string ns, string collection, string id, string? assignment) =>
                await Graph.Answer(tenant, context, body => Assignments(tenant, context.Request.Method, ns + "/" + collection, id, assignment, body)));
        app.MapPost(V + "/deviceManagement/managedDevices/{id}/{action:regex(^(syncDevice|retire)$)}", async (HttpContext context, string id, string action) =>
            await Graph.Answer(tenant, context, _ => DeviceAction(tenant, id, action)));
    }

    private static IResult Bad(string message) => Graph.Error(400, "BadRequest", message);

    private static IResult Missing(string id) =>
        Graph.Error(404, "ResourceNotFound", $"Resource '{id}' does not exist or one of its queried reference-property objects are not present.");

    private static JsonObject? Find(Tenant tenant, string collection, string id) => tenant.Find(collection, id);

    private static IResult Make(Tenant tenant, string collection, JsonObject? body)
    {
        if (body == null)
            return Bad("Empty Payload. JSON content expected.");
        if (collection == "deviceManagement/importedWindowsAutopilotDeviceIdentities")
            return Import(tenant, body);
        var name = collection == "identity/conditionalAccess/policies" ? "displayName" : Named.GetValueOrDefault(collection);
        if (name != null && string.IsNullOrWhiteSpace((string?)body[name]))
            return Bad($"Invalid value specified for property '{name}' of resource '{collection.Split('/').Last()}'.");
        if (collection == "identity/conditionalAccess/policies")
        {
            if (body["conditions"] is not JsonObject)
                return Bad("1010: Conditions are required for a conditional access policy.");
            if ((string?)body["state"] is not ("enabled" or "disabled" or "enabledForReportingButNotEnforced"))
                return Bad($"Invalid value specified for property 'state' of resource 'ConditionalAccessPolicy'.");
        }
        var o = body.DeepClone().AsObject();
        o["id"] = Guid.NewGuid().ToString();
        o["createdDateTime"] = DateTime.UtcNow.ToString("o");
        o["lastModifiedDateTime"] = DateTime.UtcNow.ToString("o");
        if (collection == "deviceManagement/configurationPolicies")
            o["settings"] = Numbered(body["settings"] as JsonArray);
        tenant.Collection(collection).Add(o);
        tenant.Save();
        return Results.Json(o, statusCode: 201);
    }

    /// <summary>A settings catalog policy replaced whole (its settings too), keeping its id and assignments.</summary>
    private static IResult Replace(Tenant tenant, string collection, string id, JsonObject? body)
    {
        var policy = Find(tenant, collection, id);
        if (policy == null)
            return Missing(id);
        if (body == null || string.IsNullOrWhiteSpace((string?)body["name"]))
            return Bad("Invalid value specified for property 'name' of resource 'configurationPolicies'.");
        foreach (var key in policy.Select(p => p.Key).Where(k => k is not ("id" or "createdDateTime" or "assignments")).ToList())
            policy.Remove(key);
        foreach (var (k, v) in body)
            if (k is not ("id" or "settings" or "assignments") && !k.StartsWith('@'))
                policy[k] = v?.DeepClone();
        policy["settings"] = Numbered(body["settings"] as JsonArray);
        policy["lastModifiedDateTime"] = DateTime.UtcNow.ToString("o");
        tenant.Save();
        return Results.Json(policy);
    }

    private static JsonArray Numbered(JsonArray? settings) => new((settings ?? []).OfType<JsonObject>().Select((s, i) =>
    {
        var copy = s.DeepClone().AsObject();
        copy["id"] = i.ToString();
        return (JsonNode)copy;
    }).ToArray());

    /// <summary>An assignment as the service keeps it; its target's group must be the tenant's.</summary>
    private static (JsonObject? Assignment, IResult? Refused) Assignment(Tenant tenant, string owner, JsonObject? given)
    {
        var target = given?["target"] as JsonObject;
        if (target == null)
            return (null, Bad("Invalid value specified for property 'target' of resource 'assignment'."));
        var groupId = (string?)target["groupId"];
        if (groupId != null && tenant.Find("groups", groupId) == null)
            return (null, Bad($"Group '{groupId}' was not found in the tenant."));
        var a = given!.DeepClone().AsObject();
        a["id"] = $"{owner}_{groupId ?? ((string?)target["@odata.type"])?.Split('.').Last() ?? "target"}";
        return (a, null);
    }

    /// <summary>The assign action: the object's assignments replaced by those given.</summary>
    private static IResult Assign(Tenant tenant, string collection, string id, JsonObject? body)
    {
        var item = Find(tenant, collection, id);
        if (item == null)
            return Missing(id);
        var key = collection == "deviceAppManagement/mobileApps" ? "mobileAppAssignments" : "assignments";
        if (body?[key] is not JsonArray givenList)
            return Bad($"The request body of the assign action needs '{key}'.");
        var list = new JsonArray();
        foreach (var given in givenList.OfType<JsonObject>())
        {
            var (a, refused) = Assignment(tenant, id, given);
            if (refused != null)
                return refused;
            if (!list.OfType<JsonObject>().Any(x => (string?)x["id"] == (string?)a!["id"]))
                list.Add(a);
        }
        item["assignments"] = list;
        tenant.Save();
        return Results.Json(new JsonObject { ["value"] = list.DeepClone() });
    }

    /// <summary>An object's assignments listed, one read, added or removed.</summary>
    private static IResult Assignments(Tenant tenant, string method, string collection, string id, string? assignment, JsonObject? body)
    {
        var item = Find(tenant, collection, id);
        if (item == null)
            return Missing(id);
        var list = (item["assignments"] ??= new JsonArray()).AsArray();
        var found = assignment == null ? null : list.OfType<JsonObject>().FirstOrDefault(a => (string?)a["id"] == assignment);
        switch (method)
        {
            case "GET" when assignment == null:
                return Results.Json(new JsonObject { ["value"] = list.DeepClone() });
            case "POST" when assignment == null:
                var (a, refused) = Assignment(tenant, id, body);
                if (refused != null)
                    return refused;
                if (list.OfType<JsonObject>().Any(x => (string?)x["id"] == (string?)a!["id"]))
                    return Bad($"An assignment of '{id}' to this target already exists.");
                list.Add(a);
                tenant.Save();
                return Results.Json(a, statusCode: 201);
            case "GET" when found != null:
                return Results.Json(found);
            case "DELETE" when found != null:
                list.Remove(found);
                tenant.Save();
                return Results.NoContent();
        }
        return Missing(assignment ?? id);
    }

    /// <summary>A managed device's remote actions: a sync is the device checking in now; a retire is pending until the device takes it.</summary>
    private static IResult DeviceAction(Tenant tenant, string id, string action)
    {
        var device = Find(tenant, "deviceManagement/managedDevices", id);
        if (device == null)
            return Missing(id);
        if ((string?)device["managementState"] is "retirePending" or "retireIssued")
            return Bad($"The device '{id}' is being retired; no other action may be sent to it.");
        if (action == "syncDevice")
            device["lastSyncDateTime"] = DateTime.UtcNow.ToString("o");
        else
            device["managementState"] = "retirePending";
        tenant.Save();
        return Results.NoContent();
    }

    /// <summary>
    /// An Autopilot import: the record kept with its state; a device not yet registered becomes an Autopilot identity
    /// with an Entra device of its own, one whose serial number is registered fails with the service's error.
    /// </summary>
    private static IResult Import(Tenant tenant, JsonObject body)
    {
        var serial = (string?)body["serialNumber"];
        if (string.IsNullOrWhiteSpace(serial) || string.IsNullOrWhiteSpace((string?)body["hardwareIdentifier"]))
            return Bad("Invalid value specified for property 'serialNumber' or 'hardwareIdentifier' of resource 'importedWindowsAutopilotDeviceIdentity'.");
        var o = body.DeepClone().AsObject();
        o["id"] = Guid.NewGuid().ToString();
        o["importId"] ??= Guid.NewGuid().ToString();
        var identities = tenant.Collection("deviceManagement/windowsAutopilotDeviceIdentities");
        if (identities.OfType<JsonObject>().Any(i => string.Equals((string?)i["serialNumber"], serial, StringComparison.OrdinalIgnoreCase)))
            o["state"] = new JsonObject { ["deviceImportStatus"] = "error", ["deviceRegistrationId"] = "", ["deviceErrorCode"] = 806, ["deviceErrorName"] = "ZtdDeviceAlreadyAssigned" };
        else
        {
            var deviceId = Guid.NewGuid().ToString();
            tenant.Collection("devices").Add(new JsonObject
            {
                ["id"] = Guid.NewGuid().ToString(), ["deviceId"] = deviceId, ["displayName"] = serial, ["accountEnabled"] = true,
                ["operatingSystem"] = "Windows", ["registrationDateTime"] = DateTime.UtcNow.ToString("o"), ["enrollmentProfileName"] = null,
                ["physicalIds"] = new JsonArray($"[ZTDID]:{o["id"]}", $"[OrderId]:{(string?)body["groupTag"]}"),
            });
            identities.Add(new JsonObject
            {
                ["id"] = Guid.NewGuid().ToString(), ["serialNumber"] = serial, ["groupTag"] = (string?)body["groupTag"] ?? "",
                ["productKey"] = (string?)body["productKey"] ?? "", ["userPrincipalName"] = (string?)body["assignedUserPrincipalName"] ?? "",
                ["purchaseOrderIdentifier"] = "", ["manufacturer"] = "", ["model"] = "", ["enrollmentState"] = "notContacted",
                ["azureActiveDirectoryDeviceId"] = deviceId, ["deploymentProfileAssignmentStatus"] = "notAssigned",
                ["deploymentProfileAssignedDateTime"] = "0001-01-01T00:00:00Z", ["lastContactedDateTime"] = "0001-01-01T00:00:00Z",
            });
            o["state"] = new JsonObject { ["deviceImportStatus"] = "complete", ["deviceRegistrationId"] = deviceId, ["deviceErrorCode"] = 0, ["deviceErrorName"] = "" };
        }
        tenant.Collection("deviceManagement/importedWindowsAutopilotDeviceIdentities").Add(o);
        tenant.Save();
        return Results.Json(o, statusCode: 201);
    }

    /// <summary>Each Autopilot identity's profile: that of a deployment profile assigned to a group holding its Entra device (or to all devices).</summary>
    private static void Assess(Tenant tenant)
    {
        var changed = false;
        var profiles = tenant.Collection("deviceManagement/windowsAutopilotDeploymentProfiles").OfType<JsonObject>().ToList();
        foreach (var identity in tenant.Collection("deviceManagement/windowsAutopilotDeviceIdentities").OfType<JsonObject>())
        {
            var device = tenant.Collection("devices").OfType<JsonObject>().FirstOrDefault(d => (string?)d["deviceId"] == (string?)identity["azureActiveDirectoryDeviceId"]);
            var profile = profiles.FirstOrDefault(p => (p["assignments"] as JsonArray ?? []).OfType<JsonObject>().Any(a =>
                ((string?)a["target"]?["@odata.type"])?.EndsWith("allDevicesAssignmentTarget") == true
                || device != null && (string?)a["target"]?["groupId"] is { } g && tenant.Find("groups", g)?["_members"] is JsonArray members
                    && members.Any(m => (string?)m == (string?)device["id"])));
            var status = profile == null ? "notAssigned" : "assignedUnkownSyncState";
            if ((string?)identity["deploymentProfileAssignmentStatus"] == status && (string?)identity["_profile"] == (string?)profile?["id"])
                continue;
            identity["deploymentProfileAssignmentStatus"] = status;
            identity["_profile"] = (string?)profile?["id"];
            identity["deploymentProfileAssignedDateTime"] = profile == null ? "0001-01-01T00:00:00Z" : DateTime.UtcNow.ToString("o");
            changed = true;
        }
        if (changed)
            tenant.Save();
    }
}
