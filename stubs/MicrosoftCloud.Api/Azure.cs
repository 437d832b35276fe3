// Stand-in of Azure Resource Manager (see MicrosoftCloud.Api.csproj) for the tenant application's token: the
// subscriptions that the tenant file's "azure/subscriptions" holds ({"subscriptionId", "displayName", "state", ...}),
// listed and read in Resource Manager's shapes, renamed; a subscription's resources ("azure/resources", each with its
// Resource Manager id "/subscriptions/<id>/resourceGroups/<group>/providers/<type>/<name>" and "type"), listed with
// the resourceType filter that the callers send. A subscription's resources of one type listed at its scope (the
// Monitor's action groups, activity log and metric alerts, scheduled query rules are resources of the file like any other);
// resource providers read and registered (kept in the subscription's "_providers"). Cost Management's query and Advisor's
// recommendations are worked out from the resources: each resource's "_usage" ({"date", "quantity", "cost", "currency",
// "meter", "meterCategory", "unit"} a day) summed over the query's period, grouped as asked; each resource's
// "_recommendations" ({"category", "impact", "problem", "solution", "annualSavingsAmount", "savingsCurrency"}) given as
// Advisor's recommendations on it. Resource groups ("azure/resourceGroups") listed, checked (HEAD), made with their
// location; a resource PUT into an existing group is made or replaced (its id, name and type from its path), an alert
// rule only when every action group it names is a resource of the file.
using System.Globalization;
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
        app.MapGet("/subscriptions/{id}/providers/{ns}", (HttpRequest r, string id, string ns) => Graph.Refused(tenant, r)
            ?? tenant.Locked(() => Find(tenant, id) is { } s ? Results.Json(Provider(s, ns)) : NotFound(id)));
        app.MapPost("/subscriptions/{id}/providers/{ns}/register", (HttpRequest r, string id, string ns) => Graph.Refused(tenant, r) ?? tenant.Locked(() =>
        {
            if (Find(tenant, id) is not { } s)
                return NotFound(id);
            var registered = (s["_providers"] ??= new JsonArray()).AsArray();
            if (!registered.Any(p => string.Equals((string?)p, ns, StringComparison.OrdinalIgnoreCase)))
                registered.Add(ns);
            tenant.Save();
            return Results.Json(Provider(s, ns));
        }));
        // A resource type listed at the subscription's scope; Advisor's recommendations are the resources' own.
        app.MapGet("/subscriptions/{id}/providers/{ns}/{type}", (HttpRequest r, string id, string ns, string type) => Graph.Refused(tenant, r) ?? tenant.Locked(() =>
        {
            if (Find(tenant, id) == null)
                return NotFound(id);
            if (string.Equals($"{ns}/{type}", "Microsoft.Advisor/recommendations", StringComparison.OrdinalIgnoreCase))
                return Results.Json(new JsonObject { ["value"] = new JsonArray(Recommendations(tenant, id, r.Query["$filter"].ToString()).ToArray()) });
            var resources = Resources(tenant, id).Where(o => string.Equals((string?)o["type"], $"{ns}/{type}", StringComparison.OrdinalIgnoreCase))
                .Select(o => (JsonNode)Public(o)).ToArray();
            return Results.Json(new JsonObject { ["value"] = new JsonArray(resources) });
        }));
        app.MapGet("/subscriptions/{id}/resourcegroups", (HttpRequest r, string id) => Graph.Refused(tenant, r) ?? tenant.Locked(() => Find(tenant, id) == null ? NotFound(id)
            : Results.Json(new JsonObject { ["value"] = new JsonArray(Groups(tenant, id).Select(g => (JsonNode)g.DeepClone()).ToArray()) })));
        app.MapMethods("/subscriptions/{id}/resourcegroups/{group}", ["HEAD"], (HttpRequest r, string id, string group) => Graph.Refused(tenant, r)
            ?? tenant.Locked(() => Results.StatusCode(Groups(tenant, id).Any(g => Same(g["name"], group)) ? 204 : 404)));
        app.MapPut("/subscriptions/{id}/resourcegroups/{group}", async (HttpRequest r, string id, string group) =>
        {
            if (Graph.Refused(tenant, r) is { } refused)
                return refused;
            var location = (string?)(await JsonNode.ParseAsync(r.Body))?["location"];
            return tenant.Locked(() =>
            {
                if (Find(tenant, id) == null)
                    return NotFound(id);
                if (string.IsNullOrWhiteSpace(location))
                    return Error(400, "LocationRequired", "The location property is required for this definition.");
                var made = Groups(tenant, id).FirstOrDefault(g => Same(g["name"], group));
                if (made == null)
                    tenant.Collection("azure/resourceGroups").Add(made = new JsonObject { ["id"] = $"/subscriptions/{id}/resourceGroups/{group}", ["name"] = group,
                        ["type"] = "Microsoft.Resources/resourceGroups", ["location"] = location, ["properties"] = new JsonObject { ["provisioningState"] = "Succeeded" } });
                tenant.Save();
                return Results.Json(made.DeepClone(), statusCode: 201);
            });
        });
        app.MapPut("/subscriptions/{id}/resourcegroups/{group}/providers/{ns}/{type}/{name}", async (HttpRequest r, string id, string group, string ns, string type, string name) =>
        {
            if (Graph.Refused(tenant, r) is { } refused)
                return refused;
            var body = await JsonNode.ParseAsync(r.Body) as JsonObject;
            return tenant.Locked(() =>
            {
                if (Find(tenant, id) == null)
                    return NotFound(id);
                if (Groups(tenant, id).FirstOrDefault(g => Same(g["name"], group)) is not { } rg)
                    return Error(404, "ResourceGroupNotFound", $"Resource group '{group}' could not be found.");
                if (body == null)
                    return Error(400, "InvalidRequestContent", "The request content was invalid and could not be deserialized.");
                var resources = tenant.Collection("azure/resources");
                if (ActionGroupIds(body).FirstOrDefault(a => !resources.OfType<JsonObject>().Any(o => Same(o["id"], a) && Same(o["type"], "Microsoft.Insights/actionGroups"))) is { } missing)
                    return Error(400, "BadRequest", $"The action group '{missing}' is not a resource of the subscription.");
                var resourceId = $"/subscriptions/{id}/resourceGroups/{rg["name"]}/providers/{ns}/{type}/{name}";
                var o = body.DeepClone().AsObject();
                o["id"] = resourceId;
                o["name"] = name;
                o["type"] = $"{ns}/{type}";
                if (resources.OfType<JsonObject>().FirstOrDefault(x => Same(x["id"], resourceId)) is { } old)
                    resources.Remove(old);
                resources.Add(o);
                tenant.Save();
                return Results.Json(Public(o));
            });
        });
        app.MapPost("/subscriptions/{id}/providers/Microsoft.CostManagement/query", async (HttpRequest r, string id) =>
        {
            if (Graph.Refused(tenant, r) is { } refused)
                return refused;
            var body = await JsonNode.ParseAsync(r.Body) as JsonObject;
            return tenant.Locked(() => Find(tenant, id) == null ? NotFound(id) : body?["timePeriod"] is not JsonObject period
                ? Error(400, "BadRequest", "The query needs a timePeriod.")
                : Results.Json(new JsonObject { ["id"] = $"/subscriptions/{id}/providers/Microsoft.CostManagement/query/{Guid.NewGuid()}",
                    ["type"] = "Microsoft.CostManagement/query", ["properties"] = Costs(tenant, id, body, period) }));
        });
    }

    private static IEnumerable<JsonObject> Groups(Tenant tenant, string subscriptionId) => tenant.Collection("azure/resourceGroups").OfType<JsonObject>()
        .Where(g => ((string?)g["id"] ?? "").StartsWith($"/subscriptions/{subscriptionId}/", StringComparison.OrdinalIgnoreCase));

    private static bool Same(JsonNode? a, string b) => string.Equals((string?)a, b, StringComparison.OrdinalIgnoreCase);

    /// <summary>The action groups that an alert rule names: its "actionGroupId" values and the ids of its "actionGroups" lists.</summary>
    private static IEnumerable<string> ActionGroupIds(JsonNode? node) => node switch
    {
        JsonObject o => o.SelectMany(p => p.Key == "actionGroupId" && p.Value is JsonValue v ? [(string)v!]
            : p.Key == "actionGroups" && p.Value is JsonArray a && a.All(e => e is JsonValue) ? a.Select(e => (string)e!) : ActionGroupIds(p.Value)),
        JsonArray a => a.SelectMany(ActionGroupIds),
        _ => [],
    };

    private static IEnumerable<JsonObject> Resources(Tenant tenant, string subscriptionId) => tenant.Collection("azure/resources").OfType<JsonObject>()
        .Where(o => ((string?)o["id"] ?? "").StartsWith($"/subscriptions/{subscriptionId}/", StringComparison.OrdinalIgnoreCase));

    /// <summary>A resource as Resource Manager answers it: without the stand-in's own "_" fields.</summary>
    private static JsonObject Public(JsonObject o)
    {
        var copy = new JsonObject();
        foreach (var (k, v) in o)
            if (!k.StartsWith('_'))
                copy[k] = v?.DeepClone();
        return copy;
    }

    private static JsonObject Provider(JsonObject subscription, string ns) => new()
    {
        ["id"] = $"/subscriptions/{subscription["subscriptionId"]}/providers/{ns}", ["namespace"] = ns,
        ["registrationState"] = (subscription["_providers"] as JsonArray ?? []).Any(p => string.Equals((string?)p, ns, StringComparison.OrdinalIgnoreCase))
            ? "Registered" : "NotRegistered",
        ["resourceTypes"] = new JsonArray(),
    };

    /// <summary>A resource group, the segment after "resourceGroups" of a resource's id.</summary>
    private static string Group(string resourceId)
    {
        var parts = resourceId.Split('/');
        var at = Array.FindIndex(parts, p => p.Equals("resourceGroups", StringComparison.OrdinalIgnoreCase));
        return at >= 0 && at + 1 < parts.Length ? parts[at + 1] : "";
    }

    /// <summary>Each resource's recommendations in Advisor's shape (a "Category eq '…'" filter kept).</summary>
    private static IEnumerable<JsonNode> Recommendations(Tenant tenant, string subscriptionId, string filter)
    {
        var category = Regex.Match(filter, @"Category eq '([^']*)'", RegexOptions.IgnoreCase).Groups[1].Value;
        foreach (var resource in Resources(tenant, subscriptionId))
        {
            var n = 0;
            foreach (var rec in (resource["_recommendations"] as JsonArray ?? []).OfType<JsonObject>())
            {
                n++;
                if (category.Length > 0 && !string.Equals((string?)rec["category"], category, StringComparison.OrdinalIgnoreCase))
                    continue;
                var name = $"{resource["name"]}-{n}";
                var extended = new JsonObject();
                if (rec["annualSavingsAmount"] != null)
                    extended["annualSavingsAmount"] = Convert.ToString((decimal)rec["annualSavingsAmount"]!, CultureInfo.InvariantCulture);
                if (rec["savingsCurrency"] != null)
                    extended["savingsCurrency"] = (string?)rec["savingsCurrency"];
                yield return new JsonObject
                {
                    ["id"] = $"{resource["id"]}/providers/Microsoft.Advisor/recommendations/{name}", ["name"] = name,
                    ["type"] = "Microsoft.Advisor/recommendations",
                    ["properties"] = new JsonObject
                    {
                        ["category"] = (string?)rec["category"], ["impact"] = (string?)rec["impact"] ?? "Medium",
                        ["impactedField"] = (string?)resource["type"], ["impactedValue"] = (string?)resource["name"],
                        ["lastUpdated"] = DateTime.UtcNow.Date.ToString("o"),
                        ["shortDescription"] = new JsonObject { ["problem"] = (string?)rec["problem"], ["solution"] = (string?)rec["solution"] },
                        ["extendedProperties"] = extended, ["resourceMetadata"] = new JsonObject { ["resourceId"] = (string?)resource["id"] },
                    },
                };
            }
        }
    }

    /// <summary>
    /// Cost Management's query over the resources' daily usage in [from, to): one row (granularity "None") or one a day
    /// ("Daily"), split by the grouping's dimension (ResourceGroup, ResourceGroupName, ResourceId, ResourceType,
    /// MeterCategory, ServiceName) or tag; the aggregation's column (Cost, CostUSD), then the day, the group, the currency.
    /// </summary>
    private static JsonObject Costs(Tenant tenant, string subscriptionId, JsonObject body, JsonObject period)
    {
        var from = DateTime.Parse((string)period["from"]!, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
        var to = DateTime.Parse((string)period["to"]!, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal);
        var daily = string.Equals((string?)body["dataset"]?["granularity"], "Daily", StringComparison.OrdinalIgnoreCase);
        var cost = (string?)body["dataset"]?["aggregation"]?["totalCost"]?["name"] ?? "Cost";
        var grouping = (body["dataset"]?["grouping"] as JsonArray)?.OfType<JsonObject>().FirstOrDefault();
        var (groupType, groupName) = ((string?)grouping?["type"], (string?)grouping?["name"]);
        string? GroupOf(JsonObject resource, JsonObject usage) => groupName == null ? null
            : string.Equals(groupType, "TagKey", StringComparison.OrdinalIgnoreCase) ? (string?)resource["tags"]?[groupName]
            : groupName.ToLowerInvariant() switch
            {
                "resourcegroup" or "resourcegroupname" => Group((string)resource["id"]!),
                "resourceid" => ((string)resource["id"]!).ToLowerInvariant(),
                "resourcetype" => (string?)resource["type"],
                "metercategory" or "servicename" => (string?)usage["meterCategory"],
                _ => null,
            };
        var lines = Resources(tenant, subscriptionId).SelectMany(res => (res["_usage"] as JsonArray ?? []).OfType<JsonObject>().Select(u => (res, u)))
            .Select(x => (x.res, x.u, day: DateTime.Parse((string)x.u["date"]!, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal).Date))
            .Where(x => x.day >= from.Date && x.day < to)
            .GroupBy(x => (day: daily ? x.day : (DateTime?)null, group: GroupOf(x.res, x.u), currency: (string?)x.u["currency"] ?? "USD"))
            .Select(g => (g.Key, total: g.Sum(x => (decimal)x.u["cost"]!)));
        var columns = new JsonArray(new JsonObject { ["name"] = cost, ["type"] = "Number" });
        if (daily)
            columns.Add(new JsonObject { ["name"] = "UsageDate", ["type"] = "Number" });
        if (groupName != null)
            columns.Add(new JsonObject { ["name"] = groupName, ["type"] = "String" });
        columns.Add(new JsonObject { ["name"] = "Currency", ["type"] = "String" });
        var rows = new JsonArray();
        foreach (var (key, total) in lines.OrderBy(l => l.Key.day).ThenBy(l => l.Key.group))
        {
            var row = new JsonArray(total);
            if (daily)
                row.Add(long.Parse(key.day!.Value.ToString("yyyyMMdd", CultureInfo.InvariantCulture), CultureInfo.InvariantCulture));
            if (groupName != null)
                row.Add(key.group);
            row.Add(key.currency);
            rows.Add(row);
        }
        return new JsonObject { ["nextLink"] = null, ["columns"] = columns, ["rows"] = rows };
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
