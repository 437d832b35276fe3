// Stand-in of Microsoft Graph's Privileged Identity Management assignment requests (see MicrosoftCloud.Api.csproj), over
// the same tenant: a request to assign (or update) a user's active membership of a group, or its active Entra role, makes
// (or changes) the assignment instance that the instances list answers, with the start and end of its schedule; a group's
// assignment makes the user a member of the group until it is removed; a removal request takes both away. A principal
// that is not a user of the tenant, or a group that it doesn't hold, is refused.
using System.Text.Json.Nodes;

namespace MicrosoftCloud.Api;

public static class Pim
{
    private const string V = "/{version:regex(^(v1\\.0|beta)$)}";
    private const string Groups = "identityGovernance/privilegedAccess/group/assignmentSchedule";
    private const string Roles = "roleManagement/directory/roleAssignmentSchedule";

    public static void Map(WebApplication app, Tenant tenant)
    {
        foreach (var (prefix, target) in new[] { (Groups, "groupId"), (Roles, "roleDefinitionId") })
        {
            app.MapPost(V + "/" + prefix + "Requests", Task<IResult> (HttpContext context) =>
                Graph.Answer(tenant, context, body => Request(tenant, prefix + "Instances", target, body)));
            app.MapGet(V + "/" + prefix + "Instances", Task<IResult> (HttpContext context) =>
                Graph.Answer(tenant, context, _ => Instances(tenant, prefix + "Instances", context.Request.Query["$filter"].ToString())));
        }
    }

    private static IResult Request(Tenant tenant, string instances, string target, JsonObject? body)
    {
        var (action, principal, key) = ((string?)body?["action"], (string?)body?["principalId"], (string?)body?[target]);
        if (tenant.Find("users", principal ?? "") == null)
            return Graph.Error(400, "InvalidPrincipal", $"The principal '{principal}' was not found in the tenant.");
        var group = target == "groupId" ? tenant.Find("groups", key ?? "") : null;
        if (string.IsNullOrEmpty(key) || target == "groupId" && group == null)
            return Graph.Error(404, "ResourceNotFound", $"The resource '{key}' was not found.");
        var list = tenant.Collection(instances);
        var existing = list.OfType<JsonObject>().FirstOrDefault(o => (string?)o["principalId"] == principal && (string?)o[target] == key);
        switch (action)
        {
            case "adminAssign" when existing != null:
                return Graph.Error(400, "RoleAssignmentExists", "The assignment already exists.");
            case "adminUpdate" or "adminRemove" when existing == null:
                return Graph.Error(404, "RoleAssignmentDoesNotExist", "The assignment does not exist.");
            case "adminAssign" or "adminUpdate":
                var schedule = body!["scheduleInfo"] as JsonObject;
                var start = DateTimeOffset.TryParse((string?)schedule?["startDateTime"], out var s) ? s : DateTimeOffset.UtcNow;
                var expiration = schedule?["expiration"];
                DateTimeOffset? end = DateTimeOffset.TryParse((string?)expiration?["endDateTime"], out var e) ? e
                    : (string?)expiration?["duration"] is { Length: > 0 } duration ? start + System.Xml.XmlConvert.ToTimeSpan(duration) : null;
                if (existing == null)
                    list.Add(existing = new JsonObject { ["id"] = Guid.NewGuid().ToString(), ["principalId"] = principal, [target] = key });
                existing["accessId"] = (string?)body["accessId"];
                existing["directoryScopeId"] = (string?)body["directoryScopeId"];
                existing["assignmentType"] = "assigned";
                existing["memberType"] = "direct";
                existing["startDateTime"] = start.UtcDateTime.ToString("o");
                existing["endDateTime"] = end?.UtcDateTime.ToString("o");
                if (group != null && !(group["_members"] as JsonArray ?? []).Any(m => (string?)m == principal))
                    ((group["_members"] ??= new JsonArray()) as JsonArray)!.Add(principal);
                break;
            case "adminRemove":
                list.Remove(existing);
                if (group?["_members"] is JsonArray members && members.FirstOrDefault(m => (string?)m == principal) is { } member)
                    members.Remove(member);
                break;
            default:
                return Graph.Error(400, "BadRequest", $"The action '{action}' is not supported.");
        }
        tenant.Save();
        var answer = body!.DeepClone().AsObject();
        answer["id"] = Guid.NewGuid().ToString();
        answer["status"] = "Provisioned";
        answer["createdDateTime"] = DateTime.UtcNow.ToString("o");
        return Results.Json(answer, statusCode: 201);
    }

    /// <summary>The instances that the filter keeps, each with its principal (and group) expanded.</summary>
    private static IResult Instances(Tenant tenant, string instances, string filter)
    {
        Func<JsonObject, bool> test;
        try { test = filter.Length == 0 ? _ => true : Filter.Parse(filter); }
        catch (FormatException ex) { return Graph.Error(400, "BadRequest", $"Invalid filter clause: {ex.Message}"); }
        var value = tenant.Collection(instances).OfType<JsonObject>().Where(test).Select(o =>
        {
            var copy = o.DeepClone().AsObject();
            copy["principal"] = tenant.Find("users", (string?)o["principalId"] ?? "")?.DeepClone();
            if ((string?)o["groupId"] is { } group)
                copy["group"] = tenant.Find("groups", group)?.DeepClone();
            return (JsonNode)copy;
        }).ToArray();
        return Results.Json(new JsonObject { ["value"] = new JsonArray(value) });
    }
}
