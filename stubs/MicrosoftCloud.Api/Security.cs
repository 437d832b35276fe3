// Stand-in of Microsoft's security APIs (see MicrosoftCloud.Api.csproj) over the tenant's Graph data:
// - Microsoft 365 Defender's incidents (api.security.microsoft.com /api/incidents): each incident is the group of the
//   tenant's alerts (Graph's security/alerts_v2) that name its incidentId; its severity is its highest alert's, it is
//   Active while an alert is new, InProgress while one is in progress, else Resolved; a status set on an incident is set
//   on its alerts, its comments, assignee and classification are kept in Graph's security/incidents;
// - the sign-in logs (auditLogs/signIns): interactive sign-ins only unless the filter names signInEventTypes, as Graph;
// - Purview's audit log queries (beta security/auditLog/queries): a query is made notStarted, has run (succeeded) when it
//   is read again, and its records are the tenant's directory audits (auditLogs/directoryAudits) and sign-ins of its period;
// - Defender for Endpoint's machines (api.securitycenter.microsoft.com /api/machines, $filter as OData's), each with its
//   vulnerabilities and security recommendations: the tenant's "securityCenter/machines" hold the devices with the software
//   installed on each ("_software": vendor, name, version), "securityCenter/vulnerabilities" the CVEs with the products they
//   touch ("_products": vendor, name, fixedVersion); a machine is exposed to a CVE when it runs a touched product below its
//   fixed version, its exposure level is its worst CVE's severity, and each product it is exposed on is one "Update" recommendation
//   (api/recommendations: the tenant's, each once);
//   a machine offboarded (POST machines/{id}/offboard) keeps the action in "securityCenter/machineActions" and turns Inactive; a
//   second offboarding is refused.
using System.Text.Json.Nodes;

namespace MicrosoftCloud.Api;

public static class Security
{
    private const string Alerts = "security/alerts_v2", Incidents = "security/incidents", SignIns = "auditLogs/signIns",
        Queries = "security/auditLog/queries", Audits = "auditLogs/directoryAudits";

    /// <summary>Next links name Graph's own address, as Graph's do (Core.Server's address map sends them here).</summary>
    private const string GraphBase = "https://graph.microsoft.com";

    private static readonly string[] Severities = ["informational", "low", "medium", "high"];

    public static void Map(WebApplication app, Tenant tenant)
    {
        app.MapGet("/api/incidents", (HttpRequest r) => Checked(tenant, r, () => IncidentList(tenant, r)));
        app.MapGet("/api/incidents/{id}", (HttpRequest r, string id) => Checked(tenant, r, () =>
            Incident(tenant, id) is { } i ? Results.Json(i) : IncidentMissing(id)));
        app.MapMethods("/api/incidents/{id}", ["PATCH"], async (HttpRequest r, string id) =>
        {
            var body = await JsonNode.ParseAsync(r.Body) as JsonObject ?? new JsonObject();
            return Checked(tenant, r, () => ChangeIncident(tenant, id, body));
        });
        app.MapGet("/{version:regex(^(v1\\.0|beta)$)}/auditLogs/signIns", (HttpRequest r, string version) => Checked(tenant, r, () => SignInList(tenant, r, version)));
        app.MapPost("/beta/security/auditLog/queries", async (HttpRequest r) =>
        {
            var body = await JsonNode.ParseAsync(r.Body) as JsonObject;
            return Checked(tenant, r, () => MakeQuery(tenant, body));
        });
        app.MapGet("/beta/security/auditLog/queries/{id}", (HttpRequest r, string id) => Checked(tenant, r, () => ReadQuery(tenant, id)));
        app.MapGet("/beta/security/auditLog/queries/{id}/records", (HttpRequest r, string id) => Checked(tenant, r, () => Records(tenant, r, id)));
        app.MapGet("/api/machines", (HttpRequest r) => Checked(tenant, r, () => MachineList(tenant, r)));
        app.MapGet("/api/machines/{id}", (HttpRequest r, string id) => Checked(tenant, r, () =>
            tenant.Find(Machines, id) is { } m ? Results.Json(MachineOf(tenant, m)) : MachineMissing(id)));
        app.MapGet("/api/machines/{id}/vulnerabilities", (HttpRequest r, string id) => Checked(tenant, r, () =>
            tenant.Find(Machines, id) is { } m ? Values("Vulnerabilities", Exposures(tenant, m).Select(e => e.Cve).Distinct().Select(c => VulnerabilityOf(tenant, c))) : MachineMissing(id)));
        app.MapPost("/api/machines/{id}/offboard", (HttpContext c, string id) => Graph.Answer(tenant, c, body => Offboard(tenant, id, body)));
        app.MapGet("/api/recommendations", (HttpRequest r) => Checked(tenant, r, () => TenantRecommendations(tenant, r)));
        app.MapGet("/api/machines/{id}/recommendations", (HttpRequest r, string id) => Checked(tenant, r, () =>
            tenant.Find(Machines, id) is { } m ? Values("Recommendations", RecommendationsOf(tenant, m)) : MachineMissing(id)));
    }

    private static IResult Checked(Tenant tenant, HttpRequest r, Func<IResult> work) =>
        Graph.Refused(tenant, r) ?? tenant.Locked(work);

    private static string? Text(JsonNode? o, string path) => Filter.Value(o, path)?.ToString();

    private static IResult IncidentMissing(string id) => Graph.Error(404, "ResourceNotFound", $"Incident {id} was not found");

    // ---- incidents from the alerts ----

    private static IEnumerable<IGrouping<string, JsonObject>> AlertGroups(Tenant tenant) => tenant.Collection(Alerts).OfType<JsonObject>()
        .Where(a => !string.IsNullOrEmpty(Text(a, "incidentId"))).GroupBy(a => Text(a, "incidentId")!);

    private static string Capital(string? s) => string.IsNullOrEmpty(s) ? "" : char.ToUpperInvariant(s[0]) + s[1..];

    private static JsonObject? Incident(Tenant tenant, string id) =>
        AlertGroups(tenant).FirstOrDefault(g => g.Key == id) is { } group ? IncidentOf(tenant, group) : null;

    private static JsonObject IncidentOf(Tenant tenant, IGrouping<string, JsonObject> alerts)
    {
        var own = tenant.Find(Incidents, alerts.Key);
        var statuses = alerts.Select(a => Text(a, "status") ?? "new").ToList();
        var status = statuses.Contains("new") ? "Active" : statuses.Contains("inProgress") ? "InProgress" : "Resolved";
        var severity = alerts.Select(a => Array.IndexOf(Severities, (Text(a, "severity") ?? "").ToLowerInvariant())).Max();
        var created = alerts.Select(a => Text(a, "createdDateTime") ?? "").Min();
        return new JsonObject
        {
            ["incidentId"] = long.TryParse(alerts.Key, out var n) ? JsonValue.Create(n) : JsonValue.Create(alerts.Key),
            ["incidentUri"] = $"https://security.microsoft.com/incidents/{alerts.Key}",
            ["incidentName"] = Text(own, "displayName") ?? Text(alerts.OrderBy(a => Text(a, "createdDateTime")).First(), "title"),
            ["createdTime"] = created,
            ["lastUpdateTime"] = alerts.Select(a => Text(a, "lastUpdateDateTime") ?? Text(a, "createdDateTime") ?? "").Max(),
            ["assignedTo"] = Text(own, "assignedTo"),
            ["classification"] = Text(own, "classification") ?? "Unknown",
            ["determination"] = Text(own, "determination") ?? "NotAvailable",
            ["status"] = status,
            ["severity"] = severity < 0 ? "UnSpecified" : Capital(Severities[severity]),
            ["tags"] = new JsonArray(),
            ["comments"] = own?["comments"]?.DeepClone() ?? new JsonArray(),
            ["alerts"] = new JsonArray(alerts.Select(a => (JsonNode)AlertOf(a)).ToArray()),
        };
    }

    /// <summary>An alert as the incidents API gives it (Defender's names for Graph's alert fields).</summary>
    private static JsonObject AlertOf(JsonObject a) => new()
    {
        ["alertId"] = Text(a, "id"),
        ["providerAlertId"] = Text(a, "providerAlertId") ?? Text(a, "id"),
        ["incidentId"] = long.TryParse(Text(a, "incidentId"), out var n) ? n : (long?)null,
        ["serviceSource"] = Capital(Text(a, "serviceSource")),
        ["creationTime"] = Text(a, "createdDateTime"),
        ["lastUpdatedTime"] = Text(a, "lastUpdateDateTime") ?? Text(a, "createdDateTime"),
        ["resolvedTime"] = Text(a, "resolvedDateTime"),
        ["title"] = Text(a, "title"),
        ["description"] = Text(a, "description"),
        ["category"] = Text(a, "category"),
        ["status"] = Text(a, "status") switch { "inProgress" => "InProgress", "resolved" => "Resolved", _ => "New" },
        ["severity"] = Capital(Text(a, "severity")),
        ["detectionSource"] = Text(a, "detectionSource"),
        ["assignedTo"] = Text(a, "assignedTo"),
        ["devices"] = new JsonArray((a["evidence"] as JsonArray ?? []).OfType<JsonObject>()
            .Where(e => Text(e, "@odata.type")?.EndsWith("deviceEvidence") == true)
            .Select(e => (JsonNode)new JsonObject
            {
                ["mdatpDeviceId"] = Text(e, "mdeDeviceId"), ["aadDeviceId"] = Text(e, "azureAdDeviceId"),
                ["deviceDnsName"] = Text(e, "deviceDnsName"), ["osPlatform"] = Text(e, "osPlatform"),
            }).ToArray()),
        ["entities"] = new JsonArray((a["evidence"] as JsonArray ?? []).OfType<JsonObject>()
            .Where(e => Text(e, "@odata.type")?.EndsWith("userEvidence") == true)
            .Select(e => (JsonNode)new JsonObject
            {
                ["entityType"] = "User", ["userPrincipalName"] = Text(e, "userAccount/userPrincipalName"),
                ["accountName"] = Text(e, "userAccount/accountName"), ["aadUserId"] = Text(e, "userAccount/azureAdUserId"),
            }).ToArray()),
    };

    private static IResult IncidentList(Tenant tenant, HttpRequest r)
    {
        var list = AlertGroups(tenant).Select(g => IncidentOf(tenant, g)).OrderByDescending(i => (string?)i["createdTime"]).ToList();
        if (r.Query["$filter"].ToString() is { Length: > 0 } filter)
        {
            try { list = list.Where(Filter.Parse(filter)).ToList(); }
            catch (FormatException e) { return Graph.Error(400, "BadRequest", $"Invalid filter clause: {e.Message}"); }
        }
        var top = int.TryParse(r.Query["$top"], out var t) ? t : 100;
        var answer = new JsonObject
        {
            ["@odata.context"] = "https://api.security.microsoft.com/api/$metadata#Incidents",
            ["value"] = new JsonArray(list.Take(top).Select(i => (JsonNode)i).ToArray()),
        };
        if (r.Query["$count"] == "true")
            answer["@odata.count"] = list.Count;
        return Results.Json(answer);
    }

    /// <summary>PATCH: status (set on the incident's alerts), assignee, classification, determination, a comment.</summary>
    private static IResult ChangeIncident(Tenant tenant, string id, JsonObject body)
    {
        var alerts = tenant.Collection(Alerts).OfType<JsonObject>().Where(a => Text(a, "incidentId") == id).ToList();
        if (alerts.Count == 0)
            return IncidentMissing(id);
        if (Text(body, "status") is { } status)
        {
            var v2 = status.ToLowerInvariant() switch { "active" => "new", "inprogress" => "inProgress", "resolved" => "resolved", _ => null };
            if (v2 == null)
                return Graph.Error(400, "InvalidRequestBody", $"Status '{status}' is not valid");
            foreach (var a in alerts)
            {
                a["status"] = v2;
                a["lastUpdateDateTime"] = DateTime.UtcNow.ToString("o");
                a["resolvedDateTime"] = v2 == "resolved" ? DateTime.UtcNow.ToString("o") : null;
            }
        }
        var own = tenant.Find(Incidents, id);
        if (own == null)
            tenant.Collection(Incidents).Add(own = new JsonObject { ["id"] = id });
        foreach (var name in new[] { "assignedTo", "classification", "determination" })
            if (Text(body, name) is { } value)
                own[name] = value;
        if (Text(body, "comment") is { Length: > 0 } comment)
            ((own["comments"] ??= new JsonArray()).AsArray()).Add(new JsonObject
                { ["comment"] = comment, ["createdBy"] = "API-App", ["createdTime"] = DateTime.UtcNow.ToString("o") });
        tenant.Save();
        return Results.Json(Incident(tenant, id));
    }

    // ---- sign-in logs ----

    private static IResult SignInList(Tenant tenant, HttpRequest r, string version)
    {
        var filter = r.Query["$filter"].ToString();
        IEnumerable<JsonObject> list = tenant.Collection(SignIns).OfType<JsonObject>();
        // Without a signInEventTypes clause Graph answers the interactive sign-ins only.
        if (!filter.Contains("signInEventTypes", StringComparison.OrdinalIgnoreCase))
            list = list.Where(s => s["signInEventTypes"] is not JsonArray types || types.Any(t => (string?)t == "interactiveUser"));
        if (filter.Length > 0)
        {
            try { list = list.Where(Filter.Parse(filter)); }
            catch (FormatException e) { return Graph.Error(400, "BadRequest", $"Invalid filter clause: {e.Message}"); }
        }
        return Page(r, list.OrderByDescending(s => Text(s, "createdDateTime")).ToList(), $"{GraphBase}/{version}/auditLogs/signIns", 1000);
    }

    /// <summary>One page ($top, at most <paramref name="most"/>) with Graph's next link (its $skiptoken) when more follow.</summary>
    private static IResult Page(HttpRequest r, List<JsonObject> list, string url, int most)
    {
        var skip = int.TryParse(r.Query["$skiptoken"], out var k) ? k : 0;
        var top = Math.Min(int.TryParse(r.Query["$top"], out var t) ? t : 100, most);
        var answer = new JsonObject { ["value"] = new JsonArray(list.Skip(skip).Take(top).Select(o => (JsonNode)o.DeepClone()).ToArray()) };
        if (skip + top < list.Count)
        {
            var query = string.Join('&', r.Query.Where(p => p.Key != "$skiptoken").Select(p => $"{p.Key}={Uri.EscapeDataString(p.Value!)}"));
            answer["@odata.nextLink"] = $"{url}?{query}&$skiptoken={skip + top}";
        }
        return Results.Json(answer);
    }

    // ---- audit log queries ----

    private static IResult MakeQuery(Tenant tenant, JsonObject? body)
    {
        if (!DateTimeOffset.TryParse(Text(body, "filterStartDateTime"), out var from) || !DateTimeOffset.TryParse(Text(body, "filterEndDateTime"), out var to))
            return Graph.Error(400, "BadRequest", "filterStartDateTime and filterEndDateTime are required.");
        if (to <= from)
            return Graph.Error(400, "BadRequest", "filterEndDateTime must be later than filterStartDateTime.");
        var query = new JsonObject
        {
            ["id"] = Guid.NewGuid().ToString(),
            ["displayName"] = Text(body, "displayName"),
            ["filterStartDateTime"] = from.UtcDateTime.ToString("o"),
            ["filterEndDateTime"] = to.UtcDateTime.ToString("o"),
            ["status"] = "notStarted",
        };
        foreach (var list in new[] { "operationFilters", "userPrincipalNameFilters", "recordTypeFilters", "objectIdFilters" })
            query[list] = Filter.Value(body, list)?.DeepClone() ?? new JsonArray();
        tenant.Collection(Queries).Add(query);
        tenant.Save();
        return Results.Json(query, statusCode: 201);
    }

    /// <summary>A query runs once it was made: the next read finds it succeeded.</summary>
    private static IResult ReadQuery(Tenant tenant, string id)
    {
        if (tenant.Find(Queries, id) is not { } query)
            return Graph.Error(404, "NotFound", $"Audit log query '{id}' was not found.");
        if ((string?)query["status"] == "notStarted")
        {
            query["status"] = "succeeded";
            tenant.Save();
        }
        return Results.Json(query.DeepClone());
    }

    private static IResult Records(Tenant tenant, HttpRequest r, string id)
    {
        if (tenant.Find(Queries, id) is not { } query)
            return Graph.Error(404, "NotFound", $"Audit log query '{id}' was not found.");
        if ((string?)query["status"] != "succeeded")
            return Graph.Error(400, "BadRequest", "The query has not completed yet.");
        var from = DateTimeOffset.Parse((string)query["filterStartDateTime"]!);
        var to = DateTimeOffset.Parse((string)query["filterEndDateTime"]!);
        var audits = tenant.Collection(Audits).OfType<JsonObject>().Select(a => new JsonObject
        {
            ["id"] = Text(a, "id"), ["createdDateTime"] = Text(a, "activityDateTime"), ["auditLogRecordType"] = "azureActiveDirectory",
            ["operation"] = Text(a, "activityDisplayName"), ["organizationId"] = tenant.Id, ["service"] = "AzureActiveDirectory",
            ["userId"] = Text(a, "initiatedBy/user/id"), ["userPrincipalName"] = Text(a, "initiatedBy/user/userPrincipalName"),
            ["clientIp"] = Text(a, "initiatedBy/user/ipAddress"), ["objectId"] = (a["targetResources"] as JsonArray)?.FirstOrDefault()?["id"]?.ToString(),
            ["auditData"] = a.DeepClone(),
        });
        var signIns = tenant.Collection(SignIns).OfType<JsonObject>().Select(s => new JsonObject
        {
            ["id"] = Text(s, "id"), ["createdDateTime"] = Text(s, "createdDateTime"), ["auditLogRecordType"] = "azureActiveDirectoryStsLogon",
            ["operation"] = Text(s, "status/errorCode") is null or "0" ? "UserLoggedIn" : "UserLoginFailed", ["organizationId"] = tenant.Id,
            ["service"] = "AzureActiveDirectory", ["userId"] = Text(s, "userId"), ["userPrincipalName"] = Text(s, "userPrincipalName"),
            ["clientIp"] = Text(s, "ipAddress"), ["objectId"] = Text(s, "appId"), ["auditData"] = s.DeepClone(),
        });
        bool In(JsonObject o, string list, string field) => query[list] is not JsonArray { Count: > 0 } values
            || values.Any(v => string.Equals((string?)v, Text(o, field), StringComparison.OrdinalIgnoreCase));
        var records = audits.Concat(signIns)
            .Where(o => DateTimeOffset.TryParse(Text(o, "createdDateTime"), out var at) && at >= from && at <= to)
            .Where(o => In(o, "operationFilters", "operation") && In(o, "userPrincipalNameFilters", "userPrincipalName")
                && In(o, "recordTypeFilters", "auditLogRecordType") && In(o, "objectIdFilters", "objectId"))
            .OrderBy(o => Text(o, "createdDateTime")).ToList();
        return Page(r, records, $"{GraphBase}/beta/security/auditLog/queries/{id}/records", 999);
    }

    // ---- Defender for Endpoint's machines ----

    private const string Machines = "securityCenter/machines", Cves = "securityCenter/vulnerabilities";
    private static readonly string[] CveSeverities = ["Low", "Medium", "High", "Critical"];

    private static IResult MachineMissing(string id) => Results.Json(new { error = new { code = "ResourceNotFound", message = $"Machine {id} was not found", target = Guid.NewGuid() } }, statusCode: 404);

    private static IResult Values(string set, IEnumerable<JsonObject> values) => Results.Json(new JsonObject
    {
        ["@odata.context"] = $"https://api.securitycenter.microsoft.com/api/$metadata#{set}",
        ["value"] = new JsonArray(values.Select(v => (JsonNode)v).ToArray()),
    });

    private static Version? VersionOf(string? v) => Version.TryParse(v, out var version) ? version : null;

    /// <summary>The CVEs that a machine is exposed to, each with the installed product that exposes it.</summary>
    private static List<(JsonObject Cve, JsonObject Software)> Exposures(Tenant tenant, JsonObject machine) =>
        (from software in (machine["_software"] as JsonArray ?? []).OfType<JsonObject>()
         from cve in tenant.Collection(Cves).OfType<JsonObject>()
         where (cve["_products"] as JsonArray ?? []).OfType<JsonObject>().Any(p =>
             string.Equals(Text(p, "vendor"), Text(software, "vendor"), StringComparison.OrdinalIgnoreCase)
             && string.Equals(Text(p, "name"), Text(software, "name"), StringComparison.OrdinalIgnoreCase)
             && VersionOf(Text(software, "version")) is { } installed && VersionOf(Text(p, "fixedVersion")) is { } fixedIn && installed < fixedIn)
         select (cve, software)).ToList();

    private static JsonObject MachineOf(Tenant tenant, JsonObject machine)
    {
        var worst = Exposures(tenant, machine).Select(e => Array.IndexOf(CveSeverities, Capital(Text(e.Cve, "severity")))).DefaultIfEmpty(-1).Max();
        var copy = new JsonObject();
        foreach (var (k, v) in machine)
            if (!k.StartsWith('_'))
                copy[k] = v?.DeepClone();
        copy["exposureLevel"] = worst < 0 ? "None" : worst >= 2 ? "High" : CveSeverities[worst];
        return copy;
    }

    private static IResult MachineList(Tenant tenant, HttpRequest r)
    {
        var list = tenant.Collection(Machines).OfType<JsonObject>().Select(m => MachineOf(tenant, m)).ToList();
        if (r.Query["$filter"].ToString() is { Length: > 0 } filter)
        {
            try { list = list.Where(Filter.Parse(filter)).ToList(); }
            catch (FormatException e) { return Results.Json(new { error = new { code = "InvalidRequestBody", message = $"Invalid filter: {e.Message}" } }, statusCode: 400); }
        }
        var skip = int.TryParse(r.Query["$skip"], out var k) ? k : 0;
        var top = int.TryParse(r.Query["$top"], out var t) ? t : 10000;
        return Values("Machines", list.Skip(skip).Take(top));
    }

    /// <summary>The offboard machine action, done at once: the machine stops reporting (Inactive).</summary>
    private static IResult Offboard(Tenant tenant, string id, JsonObject? body)
    {
        if (tenant.Find(Machines, id) is not { } machine)
            return MachineMissing(id);
        if (tenant.Collection("securityCenter/machineActions").OfType<JsonObject>().Any(a => Text(a, "machineId") == id && Text(a, "type") == "Offboard"))
            return Results.Json(new { error = new { code = "ActiveRequestAlreadyExists", message = $"Machine {id} is already offboarded", target = Guid.NewGuid() } }, statusCode: 400);
        var now = DateTime.UtcNow.ToString("o");
        var action = new JsonObject
        {
            ["id"] = Guid.NewGuid().ToString(), ["type"] = "Offboard", ["requestor"] = (string?)tenant.Application["appId"],
            ["requestorComment"] = Text(body, "Comment"), ["status"] = "Succeeded", ["machineId"] = id, ["computerDnsName"] = Text(machine, "computerDnsName"),
            ["creationDateTimeUtc"] = now, ["lastUpdateDateTimeUtc"] = now,
        };
        tenant.Collection("securityCenter/machineActions").Add(action);
        machine["healthStatus"] = "Inactive";
        tenant.Save();
        return Results.Json(action.DeepClone(), statusCode: 201);
    }

    /// <summary>A CVE as the API gives it, with the number of the tenant's machines exposed to it.</summary>
    private static JsonObject VulnerabilityOf(Tenant tenant, JsonObject cve)
    {
        var copy = new JsonObject();
        foreach (var (k, v) in cve)
            if (!k.StartsWith('_'))
                copy[k] = v?.DeepClone();
        copy["name"] ??= Text(cve, "id");
        copy["exposedMachines"] = tenant.Collection(Machines).OfType<JsonObject>().Count(m => Exposures(tenant, m).Any(e => e.Cve == cve));
        return copy;
    }

    /// <summary>The tenant's recommendations: each machine's, once ($filter as OData's).</summary>
    private static IResult TenantRecommendations(Tenant tenant, HttpRequest r)
    {
        var list = tenant.Collection(Machines).OfType<JsonObject>().SelectMany(m => RecommendationsOf(tenant, m))
            .GroupBy(o => Text(o, "id")).Select(g => g.First()).OrderByDescending(o => (double?)o["severityScore"]).ToList();
        if (r.Query["$filter"].ToString() is { Length: > 0 } filter)
        {
            try { list = list.Where(Filter.Parse(filter)).ToList(); }
            catch (FormatException e) { return Results.Json(new { error = new { code = "InvalidRequestBody", message = $"Invalid filter: {e.Message}" } }, statusCode: 400); }
        }
        return Values("Recommendations", list);
    }

    /// <summary>One "Update" recommendation for each product that exposes the machine, its weaknesses the product's CVEs there.</summary>
    private static IEnumerable<JsonObject> RecommendationsOf(Tenant tenant, JsonObject machine) =>
        Exposures(tenant, machine).GroupBy(e => (Vendor: Text(e.Software, "vendor")!.ToLowerInvariant(), Name: Text(e.Software, "name")!.ToLowerInvariant()))
            .Select(g =>
            {
                string Title(string s) => string.Join(' ', s.Split('_', ' ').Select(Capital));
                var fixedIn = g.SelectMany(e => (e.Cve["_products"] as JsonArray ?? []).OfType<JsonObject>()
                        .Where(p => string.Equals(Text(p, "name"), g.Key.Name, StringComparison.OrdinalIgnoreCase)).Select(p => VersionOf(Text(p, "fixedVersion"))))
                    .OfType<Version>().Max();
                var exposed = tenant.Collection(Machines).OfType<JsonObject>().Count(m => Exposures(tenant, m).Any(e =>
                    string.Equals(Text(e.Software, "name"), g.Key.Name, StringComparison.OrdinalIgnoreCase)));
                return new JsonObject
                {
                    ["id"] = $"va-_-{g.Key.Vendor}-_-{g.Key.Name}",
                    ["productName"] = g.Key.Name,
                    ["recommendationName"] = $"Update {Title(g.Key.Vendor)} {Title(g.Key.Name)}",
                    ["weaknesses"] = g.Select(e => Text(e.Cve, "id")).Distinct().Count(),
                    ["vendor"] = g.Key.Vendor,
                    ["recommendedVersion"] = fixedIn?.ToString(),
                    ["recommendationCategory"] = "Application",
                    ["subCategory"] = "",
                    ["severityScore"] = g.Max(e => (double?)e.Cve["cvssV3"] ?? 0),
                    ["publicExploit"] = g.Any(e => (bool?)e.Cve["publicExploit"] == true),
                    ["activeAlert"] = false,
                    ["associatedThreats"] = new JsonArray(),
                    ["remediationType"] = "Update",
                    ["status"] = "Active",
                    ["totalMachineCount"] = tenant.Collection(Machines).Count,
                    ["exposedMachinesCount"] = exposed,
                    ["relatedComponent"] = Title(g.Key.Name),
                };
            }).OrderByDescending(o => (double?)o["severityScore"]);
}
