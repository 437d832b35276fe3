// Stand-in of Graph's reports over the tenant's data (see MicrosoftCloud.Api.csproj):
// - Secure Score (security/secureScores): one score a day (newest first, $top days), each from the tenant's control
//   profiles (security/secureScoreControlProfiles) as they stood that day: a control scores its maxScore when its last
//   controlStateUpdates state by then is ThirdParty or Reviewed (resolved), else 0; deprecated controls don't count. The
//   comparative averages are over the tenants that the stand-in serves (this one); the user counts and enabled services
//   come from the tenant's users, licences and SKUs;
// - the usage reports getOffice365ActiveUserDetail and getOffice365ServicesUserCounts (CSV, period D7/D30/D90/D180):
//   per user the licences held (from the SKUs' service plans) and the last activity per service from the user's
//   sign-ins (auditLogs/signIns, by the application signed in to) within the period.
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;

namespace MicrosoftCloud.Api;

public static class Reports
{
    private static readonly string[] Resolved = ["ThirdParty", "Reviewed"];

    /// <summary>The services of the usage reports: the service plan name's start, the applications signed in to.</summary>
    private static readonly (string Name, string Plan, string[] Apps)[] Services =
    [
        ("Exchange", "EXCHANGE", ["Office 365 Exchange Online", "Outlook"]), ("OneDrive", "SHAREPOINT", ["OneDrive", "OneDrive SyncEngine"]),
        ("SharePoint", "SHAREPOINT", ["Office 365 SharePoint Online", "SharePoint Online"]), ("Skype For Business", "MCO", ["Skype for Business Online"]),
        ("Yammer", "YAMMER", ["Yammer"]), ("Teams", "TEAMS", ["Microsoft Teams"]),
    ];

    public static void Map(WebApplication app, Tenant tenant)
    {
        app.MapGet("/{version:regex(^(v1\\.0|beta)$)}/security/secureScores", (HttpRequest r) =>
            Graph.Refused(tenant, r) ?? tenant.Locked(() => SecureScores(tenant, r)));
        app.MapGet("/{version:regex(^(v1\\.0|beta)$)}/reports/{report:regex(^(getOffice365ActiveUserDetail|getOffice365ServicesUserCounts)\\(period='[^']*'\\)$)}",
            (HttpRequest r, string report) => Graph.Refused(tenant, r) ?? tenant.Locked(() => Usage(tenant, report)));
    }

    private static string? Text(JsonNode? o, string path) => Filter.Value(o, path)?.ToString();

    // ---- Secure Score ----

    private static IResult SecureScores(Tenant tenant, HttpRequest r)
    {
        var days = int.TryParse(r.Query["$top"], out var top) ? Math.Max(top, 0) : 90;
        var profiles = tenant.Collection("security/secureScoreControlProfiles").OfType<JsonObject>()
            .Where(p => (bool?)p["deprecated"] != true).ToList();
        var users = tenant.Users.OfType<JsonObject>().ToList();
        var skus = tenant.Collection("subscribedSkus").OfType<JsonObject>().Where(s => Text(s, "capabilityStatus") is null or "Enabled").ToList();
        var enabled = skus.SelectMany(s => s["servicePlans"] as JsonArray ?? []).Select(p => Text(p, "servicePlanName") ?? "")
            .Select(n => n.StartsWith("EXCHANGE") ? "HasExchange" : n.StartsWith("SHAREPOINT") ? "HasSharePoint" : n.StartsWith("MCO") ? "HasLync"
                : n.StartsWith("YAMMER") ? "HasYammer" : n.StartsWith("TEAMS") ? "HasTeams" : null)
            .OfType<string>().Distinct().Order().ToList();
        if (enabled.Contains("HasSharePoint"))
            enabled.Add("HasOD4B");
        var value = new JsonArray();
        for (var d = 0; d < days; d++)
        {
            var day = DateTime.UtcNow.Date.AddDays(-d);
            var end = day.AddDays(1);
            var controls = profiles.Select(p => new
            {
                Name = Text(p, "id"), Category = Text(p, "controlCategory"), Max = (double?)p["maxScore"] ?? 0,
                Score = Resolved.Contains(StateOn(p, end)) ? (double?)p["maxScore"] ?? 0 : 0,
            }).ToList();
            var current = controls.Sum(c => c.Score);
            var max = controls.Sum(c => c.Max);
            var identity = controls.Where(c => c.Category == "Identity").ToList();
            double Percent(double score, double of) => of == 0 ? 0 : Math.Round(score * 100 / of, 2);
            JsonObject Average(string basis) => new()
            {
                ["basis"] = basis, ["averageScore"] = Percent(current, max),
                ["identityScore"] = Percent(identity.Sum(c => c.Score), identity.Sum(c => c.Max)),
                ["seatSizeRangeLowerValue"] = basis == "TotalSeats" ? users.Count : null,
                ["seatSizeRangeUpperValue"] = basis == "TotalSeats" ? users.Count : null,
            };
            value.Add(new JsonObject
            {
                ["id"] = $"{tenant.Id}_{day:yyyy-MM-dd}",
                ["azureTenantId"] = tenant.Id,
                ["createdDateTime"] = day.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture),
                ["activeUserCount"] = users.Count(u => (bool?)u["accountEnabled"] != false),
                ["licensedUserCount"] = users.Count(u => (u["assignedLicenses"] as JsonArray)?.Count > 0),
                ["currentScore"] = current,
                ["maxScore"] = max,
                ["enabledServices"] = new JsonArray(enabled.Select(e => (JsonNode)e).ToArray()),
                ["averageComparativeScores"] = new JsonArray(Average("AllTenants"), Average("TotalSeats")),
                ["controlScores"] = new JsonArray(controls.Select(c => (JsonNode)new JsonObject
                    { ["controlCategory"] = c.Category, ["controlName"] = c.Name, ["score"] = c.Score }).ToArray()),
            });
        }
        return Results.Json(new JsonObject { ["@odata.context"] = "https://graph.microsoft.com/v1.0/$metadata#security/secureScores", ["value"] = value });
    }

    /// <summary>A control's state by the time given: its last state update before it (Default without one).</summary>
    private static string StateOn(JsonObject profile, DateTime before) => (profile["controlStateUpdates"] as JsonArray ?? []).OfType<JsonObject>()
        .Select(u => (At: DateTime.TryParse(Text(u, "updatedDateTime"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var at) ? at : DateTime.MinValue, State: Text(u, "state")))
        .Where(u => u.At < before).OrderBy(u => u.At).LastOrDefault().State ?? "Default";

    // ---- usage reports ----

    private static IResult Usage(Tenant tenant, string report)
    {
        var period = report[(report.IndexOf('\'') + 1)..report.LastIndexOf('\'')];
        if (period is not ("D7" or "D30" or "D90" or "D180"))
            return Graph.Error(400, "BadRequest", $"Invalid period '{period}'. Supported values are D7, D30, D90 and D180.");
        var refresh = DateTime.UtcNow.Date.AddDays(-1);
        var since = refresh.AddDays(1 - int.Parse(period[1..], CultureInfo.InvariantCulture));
        var skus = tenant.Collection("subscribedSkus").OfType<JsonObject>().ToList();
        var signIns = tenant.Collection("auditLogs/signIns").OfType<JsonObject>().ToList();
        var rows = tenant.Users.OfType<JsonObject>().Where(u => Text(u, "userType") != "Guest").Select(u =>
        {
            var held = (u["assignedLicenses"] as JsonArray ?? []).OfType<JsonObject>()
                .Select(l => (License: l, Sku: skus.FirstOrDefault(s => string.Equals(Text(s, "skuId"), Text(l, "skuId"), StringComparison.OrdinalIgnoreCase))))
                .Where(x => x.Sku != null).ToList();
            var plans = held.SelectMany(x => (x.Sku!["servicePlans"] as JsonArray ?? []).OfType<JsonObject>()
                .Where(p => !(x.License["disabledPlans"] as JsonArray ?? []).Any(d => (string?)d == Text(p, "servicePlanId")))
                .Select(p => Text(p, "servicePlanName") ?? "")).ToList();
            var mine = signIns.Where(s => string.Equals(Text(s, "userPrincipalName"), Text(u, "userPrincipalName"), StringComparison.OrdinalIgnoreCase)
                && Text(s, "status/errorCode") is null or "0" && DateTime.TryParse(Text(s, "createdDateTime"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var at)
                && at >= since && at < refresh.AddDays(1)).ToList();
            return new
            {
                User = u,
                Has = Services.Select(s => plans.Any(p => p.StartsWith(s.Plan, StringComparison.OrdinalIgnoreCase))).ToArray(),
                Last = Services.Select(s => mine.Where(x => s.Apps.Contains(Text(x, "appDisplayName"), StringComparer.OrdinalIgnoreCase))
                    .Select(x => DateTime.Parse(Text(x, "createdDateTime")!, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal)).DefaultIfEmpty().Max()).ToArray(),
                Products = held.Select(x => Text(x.Sku, "skuPartNumber")).ToArray(),
            };
        }).ToList();
        var csv = new StringBuilder();
        string Day(DateTime d) => d == default ? "" : d.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
        if (report.StartsWith("getOffice365ActiveUserDetail"))
        {
            csv.AppendLine("Report Refresh Date,User Principal Name,Display Name,Is Deleted,Deleted Date,"
                + string.Join(',', Services.Select(s => $"Has {s.Name} License")) + ","
                + string.Join(',', Services.Select(s => $"{s.Name} Last Activity Date")) + ","
                + string.Join(',', Services.Select(s => $"{s.Name} License Assign Date")) + ",Assigned Products");
            foreach (var row in rows)
                csv.AppendLine(string.Join(',', new[] { Day(refresh), Text(row.User, "userPrincipalName"), Quote(Text(row.User, "displayName")), "False", "" }
                    .Concat(row.Has.Select(h => h ? "True" : "False")).Concat(row.Last.Select(Day))
                    .Concat(row.Has.Select(h => h ? Day(DateTime.TryParse(Text(row.User, "createdDateTime"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var c) ? c : refresh) : ""))
                    .Append(Quote(string.Join('+', row.Products)))));
        }
        else
        {
            csv.AppendLine("Report Refresh Date," + string.Join(',', Services.Select(s => $"{s.Name} Active,{s.Name} Inactive"))
                + ",Office 365 Active,Office 365 Inactive,Report Period");
            var cells = Services.Select((_, i) => $"{rows.Count(x => x.Has[i] && x.Last[i] != default)},{rows.Count(x => x.Has[i] && x.Last[i] == default)}");
            var licensed = rows.Where(x => x.Has.Any(h => h)).ToList();
            csv.AppendLine($"{Day(refresh)},{string.Join(',', cells)},{licensed.Count(x => x.Last.Any(l => l != default))},{licensed.Count(x => x.Last.All(l => l == default))},{period[1..]}");
        }
        return Results.Text("\uFEFF" + csv, "application/octet-stream", Encoding.UTF8);
    }

    private static string Quote(string? s) => s != null && (s.Contains(',') || s.Contains('"')) ? $"\"{s.Replace("\"", "\"\"")}\"" : s ?? "";
}
