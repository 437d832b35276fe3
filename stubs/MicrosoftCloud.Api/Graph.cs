// Stand-in of Microsoft Graph (see MicrosoftCloud.Api.csproj), v1.0 and beta alike, for a bearer token that the
// stand-in's sign-in issued: a collection's objects listed ($filter, $search, $orderby, $top with next links, $count),
// read, made, changed and deleted, and the calls that do more than that: the organization and its verified domains,
// users (checked as Graph checks them; deleted ones kept in deletedItems and restorable; their photo), licences (assignLicense
// counted against the SKU's prepaid units, licenseDetails, subscribedSkus with the units used), domains (added,
// their DNS records, verified, their references), groups' members and owners, a user's groups, guest invitations,
// a user's registered devices (the devices whose "_registeredOwners" name it) and its sessions revoked; administrative
// units and their members;
// Microsoft 365 Backup's lists (solutions/backupRestore/<name>, a type cast keeping the objects of its "@odata.type")
// and its restore point search.
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace MicrosoftCloud.Api;

public static class Graph
{
    private static readonly Dictionary<string, string> Types = new()
    {
        ["users"] = "user", ["groups"] = "group", ["servicePrincipals"] = "servicePrincipal", ["applications"] = "application",
        ["devices"] = "device", ["domains"] = "domain", ["subscribedSkus"] = "subscribedSku", ["organization"] = "organization",
    };

    private static readonly HashSet<string> Namespaces = ["deviceManagement", "identity", "identityGovernance", "security", "policies",
        "reports", "admin", "auditLogs", "identityProtection", "appCatalogs", "teamwork", "solutions", "informationProtection", "deviceAppManagement",
        "tenantRelationships"];

    public static void Map(WebApplication app, Tenant tenant)
    {
        app.Map("/{version:regex(^(v1\\.0|beta)$)}/{**path}", async (HttpContext context, string version, string path) =>
        {
            if (Refused(tenant, context.Request) is { } refused)
                return refused;
            JsonObject? body = null;
            byte[]? raw = null;
            if ((context.Request.ContentLength > 0 || context.Request.Headers.TransferEncoding.Count > 0) && context.Request.HasJsonContentType())
                body = await JsonNode.ParseAsync(context.Request.Body) as JsonObject;
            else if (context.Request.ContentLength > 0 || context.Request.Headers.TransferEncoding.Count > 0)
            {
                using var bytes = new MemoryStream();
                await context.Request.Body.CopyToAsync(bytes);
                raw = bytes.ToArray();
            }
            var segments = Regex.Replace(path, @"\('([^']*)'\)", "/$1").Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
            var result = tenant.Locked(() => new Call(tenant, context.Request, version, segments, body, raw).Answer());
            app.Logger.LogInformation("{Method} {Path}{Query} -> {Status}", context.Request.Method, context.Request.Path, context.Request.QueryString,
                (result as IStatusCodeHttpResult)?.StatusCode);
            return result;
        });
    }

    /// <summary>The token checked, the JSON body read, the work done under the tenant's lock.</summary>
    public static async Task<IResult> Answer(Tenant tenant, HttpContext context, Func<JsonObject?, IResult> work)
    {
        if (Refused(tenant, context.Request) is { } refused)
            return refused;
        JsonObject? body = null;
        if (context.Request.ContentLength > 0 || context.Request.Headers.TransferEncoding.Count > 0)
            body = await JsonNode.ParseAsync(context.Request.Body) as JsonObject;
        return tenant.Locked(() => work(body));
    }

    /// <summary>assignLicense on a user of the tenant (Partner Center's licence updates of a customer's user come here).</summary>
    public static IResult AssignLicense(Tenant tenant, HttpRequest request, string userId, JsonObject body) =>
        new Call(tenant, request, "v1.0", ["users", userId, "assignLicense"], body, null).Answer();

    /// <summary>A request without a live token that the stand-in's sign-in issued is refused, as each of Microsoft's APIs refuses it.</summary>
    public static IResult? Refused(Tenant tenant, HttpRequest request)
    {
        var auth = request.Headers.Authorization.ToString();
        var token = auth.StartsWith("Bearer ", StringComparison.OrdinalIgnoreCase) ? auth[7..].Trim() : "";
        return tenant.Locked(() => tenant.Tokens.TryGetValue(token, out var until) && until > DateTime.UtcNow) ? null
            : Error(401, "InvalidAuthenticationToken", token.Length == 0 ? "Access token is empty." : "Access token validation failure. Invalid audience.");
    }

    public static IResult Error(int status, string code, string message) => Results.Json(new
    {
        error = new { code, message, innerError = new { date = DateTime.UtcNow, request_id = Guid.NewGuid() } },
    }, statusCode: status);

    /// <summary>One request: its segments read from the front.</summary>
    private sealed class Call(Tenant tenant, HttpRequest request, string version, string[] s, JsonObject? body, byte[]? raw)
    {
        private string Method => request.Method;
        private string Base => $"{request.Scheme}://{request.Host}/{version}";

        public IResult Answer()
        {
            if (s.Length == 0)
                return NotFound("");
            // Graph's namespaces hold collections (deviceManagement/managedDevices, identity/conditionalAccess, …): both name one.
            // directory/administrativeUnits is Graph's other name of administrativeUnits.
            if (s.Length >= 2 && s[0] == "directory" && s[1] == "administrativeUnits")
                s = s[1..];
            if (s.Length >= 3 && s[1] is "conditionalAccess" or "backupRestore")
                s = [s[0] + "/" + s[1] + "/" + s[2], .. s[3..]];
            else if (s.Length >= 2 && Namespaces.Contains(s[0]))
                s = [s[0] + "/" + s[1], .. s[2..]];
            switch (s[0])
            {
                case "organization":
                    return Organization();
                case "invitations" when Method == "POST":
                    return Invite();
                case "directory" when s.Length >= 2 && s[1] == "deletedItems":
                    return Deleted();
                case "subscribedSkus" when Method == "GET":
                    return s.Length == 1 ? List("subscribedSkus", Skus()) : One(Skus().FirstOrDefault(k => (string?)k["id"] == s[1]), "subscribedSkus");
                case "directoryObjects" when s.Length == 2 && Method == "GET":
                    return One(tenant.FindObject(s[1]), null);
                case "solutions/backupRestore/restorePoints" when s.Length == 2 && s[1] == "search" && Method == "POST":
                    return SearchRestorePoints();
                case var c when s.Length == 2 && s[1].StartsWith("microsoft.graph.", StringComparison.Ordinal) && Method == "GET":
                    return List(c, tenant.Collection(c).OfType<JsonObject>());
                case "directoryObjects" when s.Length == 2 && s[1] == "getByIds" && Method == "POST":
                    return List(null, body?["ids"]?.AsArray().Select(i => tenant.FindObject((string)i!)).OfType<JsonObject>() ?? []);
            }
            var collection = s[0];
            if (collection == "users")
                foreach (var user in tenant.Users.OfType<JsonObject>())
                    user["assignedPlans"] = new JsonArray(AssignedPlans(user).ToArray());
            if (s.Length == 1)
                return Method switch { "GET" => List(collection, tenant.Collection(collection).OfType<JsonObject>()), "POST" => Create(collection), _ => NotAllowed() };
            var item = tenant.Find(collection, s[1]);
            if (item == null)
                return Error(404, "Request_ResourceNotFound", $"Resource '{s[1]}' does not exist or one of its queried reference-property objects are not present.");
            if (s.Length == 2)
                return Method switch { "GET" => One(item, collection), "PATCH" => Change(collection, item), "DELETE" => Delete(collection, item), _ => NotAllowed() };
            return (collection, s[2], Method) switch
            {
                ("users", "assignLicense", "POST") => AssignLicense(item),
                ("users", "licenseDetails", "GET") => List(null, LicenseDetails(item)),
                ("users", "memberOf" or "transitiveMemberOf", "GET") => List(null, Groups().Where(g => Ids(g, "_members").Contains((string)item["id"]!))),
                ("users", "ownedObjects", "GET") => List(null, Groups().Where(g => Ids(g, "_owners").Contains((string)item["id"]!))),
                ("users", "manager", _) => Manager(item),
                ("users", "registeredDevices", "GET") => List("devices", tenant.Collection("devices").OfType<JsonObject>().Where(d => Ids(d, "_registeredOwners").Contains((string)item["id"]!))),
                ("users", "revokeSignInSessions", "POST") => RevokeSessions(item),
                ("users", "photo", _) => Photo(item),
                ("domains", "verify", "POST") => Verify(item),
                ("domains", "verificationDnsRecords", "GET") => List(null, VerificationRecords(item)),
                ("domains", "serviceConfigurationRecords", "GET") => List(null, ServiceRecords(item)),
                ("domains", "domainNameReferences", "GET") => List(null, References((string)item["id"]!)),
                ("groups", "members" or "owners", _) or ("administrativeUnits", "members", _) => Links(item, "_" + s[2]),
                _ => Nested(collection, item),
            };
        }

        private IResult NotFound(string segment) => Error(400, "BadRequest", $"Resource not found for the segment '{segment}'.");
        private IResult NotAllowed() => Error(405, "Request_BadRequest", "Specified HTTP method is not allowed for the request target.");
        private static IResult Bad(string message) => Error(400, "Request_BadRequest", message);

        /// <summary>The answer's copy of an object: without the stand-in's own fields, with its Graph type.</summary>
        private static JsonObject Out(JsonObject o, string? collection)
        {
            var copy = new JsonObject();
            if (collection != null && Types.TryGetValue(collection, out var type))
                copy["@odata.type"] = "#microsoft.graph." + type;
            foreach (var (k, v) in o)
                if (!k.StartsWith('_'))
                    copy[k] = v?.DeepClone();
            if (copy["passwordProfile"] is JsonObject profile)
                profile.Remove("password");
            return copy;
        }

        // The organization is kept as one object, not a collection.
        private static string? TypeOf(JsonObject o, Tenant t) => Types.Keys.FirstOrDefault(c => t.Data[c] is JsonArray list && list.Contains(o));

        private IResult One(JsonObject? o, string? collection) => o == null
            ? Error(404, "Request_ResourceNotFound", $"Resource '{s.Last()}' does not exist or one of its queried reference-property objects are not present.")
            : Results.Json(Out(o, collection ?? TypeOf(o, tenant)));

        private IResult List(string? collection, IEnumerable<JsonObject> items)
        {
            var q = request.Query;
            var list = items.ToList();
            // A type cast segment (…/members/microsoft.graph.user) keeps objects of that type.
            if (s.Last().StartsWith("microsoft.graph.", StringComparison.Ordinal))
                list = list.Where(o => (string?)o["@odata.type"] == "#" + s.Last()
                    || (collection ?? TypeOf(o, tenant)) is { } c && Types.GetValueOrDefault(c) == s.Last()[16..]).ToList();
            if (q["$filter"].ToString() is { Length: > 0 } filter)
            {
                Func<JsonObject, bool> test;
                try { test = Filter.Parse(filter); }
                catch (FormatException e) { return Bad($"Invalid filter clause: {e.Message}"); }
                list = list.Where(test).ToList();
            }
            if (q["$search"].ToString().Trim('"') is { Length: > 0 } search)
                list = list.Where(o => search.Split(" OR ").Any(term => term.Trim('"').Split(':', 2) is [var p, var v]
                    && Filter.Value(o, p)?.ToString().Contains(v, StringComparison.OrdinalIgnoreCase) == true)).ToList();
            if (q["$orderby"].ToString() is { Length: > 0 } order)
            {
                var parts = order.Split(' ');
                list = (parts.Length > 1 && parts[1] == "desc" ? list.OrderByDescending(o => Filter.Value(o, parts[0])?.ToString())
                    : list.OrderBy(o => Filter.Value(o, parts[0])?.ToString())).ToList();
            }
            var skip = int.TryParse(q["$skiptoken"], out var k) ? k : 0;
            var top = int.TryParse(q["$top"], out var t) ? t : 100;
            var page = new JsonArray(list.Skip(skip).Take(top).Select(o => (JsonNode)Out(o, collection ?? TypeOf(o, tenant))).ToArray());
            var answer = new JsonObject { ["@odata.context"] = $"{Base}/$metadata#{string.Join('/', s)}", ["value"] = page };
            if (q["$count"] == "true")
                answer["@odata.count"] = list.Count;
            if (skip + top < list.Count)
            {
                var query = string.Join('&', q.Where(p => p.Key != "$skiptoken").Select(p => $"{p.Key}={Uri.EscapeDataString(p.Value!)}"));
                answer["@odata.nextLink"] = $"{Base}/{string.Join('/', s.Select(Uri.EscapeDataString))}?{query}&$skiptoken={skip + top}";
            }
            return Results.Json(answer);
        }

        private IResult Create(string collection)
        {
            if (body == null)
                return Bad("Empty Payload. JSON content expected.");
            var o = new JsonObject();
            foreach (var (k, v) in body)
                if (!k.Contains("@odata.bind"))
                    o[k] = v?.DeepClone();
            if (collection == "users" && CheckUser(o, null) is { } refused)
                return refused;
            if (collection == "domains")
            {
                if (tenant.Find("domains", (string?)o["id"] ?? "") != null)
                    return Bad("Another object with the same value for property id already exists.");
                o["isVerified"] = false;
                o["isDefault"] = false;
                o["authenticationType"] ??= "Managed";
                o["supportedServices"] = new JsonArray();
                o["_code"] = "MS=ms" + Random.Shared.Next(10000000, 99999999);
            }
            else
                o["id"] = Guid.NewGuid().ToString();
            o["createdDateTime"] ??= DateTime.UtcNow.ToString("o");
            if (collection == "users")
            {
                o["assignedLicenses"] ??= new JsonArray();
                o["userType"] ??= "Member";
                o["mail"] ??= null;
            }
            if (collection == "groups")
            {
                if (string.IsNullOrWhiteSpace((string?)o["displayName"]) || string.IsNullOrWhiteSpace((string?)o["mailNickname"]))
                    return Bad("Invalid value specified for property 'displayName' of resource 'Group'.");
                if (Ids(body, "members@odata.bind").Concat(Ids(body, "owners@odata.bind")).FirstOrDefault(i => tenant.FindObject(i) == null) is { } missing)
                    return Error(404, "Request_ResourceNotFound", $"Resource '{missing}' does not exist or one of its queried reference-property objects are not present.");
                o["mail"] = o["mailEnabled"]?.GetValue<bool>() == true ? $"{o["mailNickname"]}@{DefaultDomain()}" : null;
                o["_members"] = new JsonArray(Ids(body, "members@odata.bind").Select(i => (JsonNode)i).ToArray());
                o["_owners"] = new JsonArray(Ids(body, "owners@odata.bind").Select(i => (JsonNode)i).ToArray());
            }
            tenant.Collection(collection).Add(o);
            tenant.Save();
            return Results.Json(Out(o, collection), statusCode: 201);
        }

        /// <summary>Graph's checks of a user made or changed: the names it must have, a verified domain, a free principal name.</summary>
        private IResult? CheckUser(JsonObject o, JsonObject? current)
        {
            foreach (var name in new[] { "displayName", "userPrincipalName", "mailNickname" })
                if (current == null || o.ContainsKey(name))
                    if (string.IsNullOrWhiteSpace((string?)o[name]))
                        return Bad($"Invalid value specified for property '{name}' of resource 'User'.");
            if (current == null && (o["accountEnabled"] == null || string.IsNullOrEmpty((string?)o["passwordProfile"]?["password"])))
                return Bad($"Property '{(o["accountEnabled"] == null ? "accountEnabled" : "passwordProfile")}' is required for a new user.");
            if ((string?)o["userPrincipalName"] is { } upn)
            {
                var domain = upn.Split('@').Last();
                if (!upn.Contains('@') || !tenant.Domains.Any(d => (string?)d!["id"] == domain.ToLowerInvariant() && d["isVerified"]?.GetValue<bool>() == true))
                    return Bad("The domain portion of the userPrincipalName property is invalid. You must use one of the verified domain names in your organization.");
                if (tenant.Users.OfType<JsonObject>().Any(u => u != current && string.Equals((string?)u["userPrincipalName"], upn, StringComparison.OrdinalIgnoreCase)))
                    return Bad("Another object with the same value for property userPrincipalName already exists.");
            }
            return null;
        }

        private IResult Change(string collection, JsonObject item)
        {
            if (body == null)
                return Bad("Empty Payload. JSON content expected.");
            if (collection == "users" && CheckUser(body, item) is { } refused)
                return refused;
            foreach (var (k, v) in body)
                if (k != "id" && !k.Contains('@'))
                    item[k] = v?.DeepClone();
            tenant.Save();
            return Results.NoContent();
        }

        private IResult Delete(string collection, JsonObject item)
        {
            if (collection == "domains")
            {
                if ((bool?)item["isDefault"] == true || References((string)item["id"]!).Any())
                    return Bad($"Domain '{item["id"]}' cannot be deleted because it is referenced by other objects in the tenant.");
            }
            tenant.Collection(collection).Remove(item);
            if (collection is "users" or "groups")
            {
                item["deletedDateTime"] = DateTime.UtcNow.ToString("o");
                item["_type"] = collection;
                tenant.Collection("deletedItems").Add(item);
                foreach (var g in Groups())
                    foreach (var list in new[] { "_members", "_owners" })
                        g[list] = new JsonArray(Ids(g, list).Where(i => i != (string?)item["id"]).Select(i => (JsonNode)i).ToArray());
            }
            tenant.Save();
            return Results.NoContent();
        }

        /// <summary>directory/deletedItems/microsoft.graph.user, …/{id}, …/{id}/restore.</summary>
        private IResult Deleted()
        {
            var deleted = tenant.Collection("deletedItems");
            if (s.Length == 3 && s[2].StartsWith("microsoft.graph.", StringComparison.Ordinal))
                return List(null, deleted.OfType<JsonObject>().Where(o => Types.GetValueOrDefault((string)o["_type"]!) == s[2][16..]));
            var item = s.Length >= 3 ? deleted.OfType<JsonObject>().FirstOrDefault(o => (string?)o["id"] == s[2]) : null;
            if (item == null)
                return Error(404, "Request_ResourceNotFound", $"Resource '{(s.Length >= 3 ? s[2] : "")}' does not exist or one of its queried reference-property objects are not present.");
            if (s.Length == 3 && Method == "GET")
                return Results.Json(Out(item, (string)item["_type"]!));
            if (s.Length == 3 && Method == "DELETE")
            {
                deleted.Remove(item);
                tenant.Save();
                return Results.NoContent();
            }
            if (s.Length == 4 && s[3] == "restore" && Method == "POST")
            {
                var type = (string)item["_type"]!;
                if (type == "users" && tenant.Users.OfType<JsonObject>().Any(u => (string?)u["userPrincipalName"] == (string?)item["userPrincipalName"]))
                    return Bad("Another object with the same value for property userPrincipalName already exists.");
                deleted.Remove(item);
                item.Remove("deletedDateTime");
                item.Remove("_type");
                tenant.Collection(type).Add(item);
                tenant.Save();
                return Results.Json(Out(item, type));
            }
            return NotFound(s.Last());
        }

        private IEnumerable<JsonObject> Groups() => tenant.Collection("groups").OfType<JsonObject>();

        /// <summary>The ids of a list of ids or of odata.id / odata.bind addresses (their last segment).</summary>
        private static IEnumerable<string> Ids(JsonObject o, string name) =>
            (o[name] as JsonArray ?? []).Select(i => ((string)i!).TrimEnd('/').Split('/').Last()).Select(i => Regex.Replace(i, @"^.*\('([^']*)'\)$", "$1"));

        private string DefaultDomain() => (string)tenant.Domains.First(d => (bool?)d!["isDefault"] == true)!["id"]!;

        /// <summary>A group's members or owners: listed, one added by reference, one removed by reference.</summary>
        private IResult Links(JsonObject group, string list)
        {
            var ids = (group[list] ??= new JsonArray()).AsArray();
            if (Method == "GET" && (s.Length == 3 || s[3].StartsWith("microsoft.graph.", StringComparison.Ordinal)))
                return List(null, ids.Select(i => tenant.FindObject((string)i!)).OfType<JsonObject>());
            if (Method == "POST" && s.Length == 4 && s[3] == "$ref")
            {
                var id = ((string?)body?["@odata.id"] ?? "").TrimEnd('/').Split('/').Last();
                if (tenant.FindObject(id) == null)
                    return Error(404, "Request_ResourceNotFound", $"Resource '{id}' does not exist or one of its queried reference-property objects are not present.");
                if (ids.Any(i => (string?)i == id))
                    return Bad($"One or more added object references already exist for the following modified properties: '{list[1..]}'.");
                ids.Add(id);
                tenant.Save();
                return Results.NoContent();
            }
            if (Method == "DELETE" && s.Length == 5 && s[4] == "$ref")
            {
                var found = ids.FirstOrDefault(i => (string?)i == s[3]);
                if (found == null)
                    return Error(404, "Request_ResourceNotFound", $"Resource '{s[3]}' does not exist or one of its queried reference-property objects are not present.");
                ids.Remove(found);
                tenant.Save();
                return Results.NoContent();
            }
            return NotFound(s.Last());
        }

        /// <summary>A user's photo: its bytes kept in "_photo", read (none: Graph's ImageNotFound), put and deleted.</summary>
        private IResult Photo(JsonObject user)
        {
            var photo = (string?)user["_photo"];
            switch (Method)
            {
                case "GET" when photo == null:
                    return Error(404, "ImageNotFound", "Exception of type 'Microsoft.Fast.Profile.Core.Exception.ImageNotFoundException' was thrown.");
                case "GET" when s.Length == 4 && s[3] == "$value":
                    return Results.Bytes(Convert.FromBase64String(photo), "image/jpeg");
                case "GET":
                    return Results.Json(new JsonObject { ["id"] = "default", ["height"] = 0, ["width"] = 0 });
                case "PUT" or "PATCH" when s.Length == 4 && s[3] == "$value" && raw is { Length: > 0 }:
                    user["_photo"] = Convert.ToBase64String(raw);
                    break;
                case "DELETE":
                    user.Remove("_photo");
                    break;
                default:
                    return Bad("The photo's content is missing.");
            }
            tenant.Save();
            return Results.NoContent();
        }

        private IResult Manager(JsonObject user)
        {
            if (Method == "GET" && s.Length == 3)
                return One(tenant.FindObject((string?)user["_manager"] ?? ""), "users");
            if (Method == "PUT" && s.Length == 4 && s[3] == "$ref")
                user["_manager"] = ((string?)body?["@odata.id"] ?? "").Split('/').Last();
            else if (Method == "DELETE" && s.Length == 4)
                user.Remove("_manager");
            else
                return NotFound(s.Last());
            tenant.Save();
            return Results.NoContent();
        }

        /// <summary>The user's refresh tokens and sessions end now: those issued before are no longer valid.</summary>
        private IResult RevokeSessions(JsonObject user)
        {
            user["signInSessionsValidFromDateTime"] = DateTime.UtcNow.ToString("o");
            tenant.Save();
            return Results.Json(new JsonObject { ["value"] = true });
        }

        /// <summary>
        /// Backup's restore point search: for each protection unit asked, its latest (or oldest) restore point of the
        /// tenant's "solutions/backupRestore/restorePoints" ({"id", "protectionDateTime", "expirationDateTime",
        /// "protectionUnit": {"id"}}) within the protection time period.
        /// </summary>
        private IResult SearchRestorePoints()
        {
            var period = body?["protectionTimePeriod"];
            DateTime When(JsonNode? n) => n == null ? DateTime.MinValue : DateTime.Parse((string)n!, null, System.Globalization.DateTimeStyles.AdjustToUniversal);
            var (from, to) = (When(period?["startDateTime"]), period?["endDateTime"] == null ? DateTime.MaxValue : When(period["endDateTime"]));
            var oldest = (string?)body?["restorePointPreference"] == "oldest";
            var results = new JsonArray();
            var none = new JsonArray();
            foreach (var unit in (body?["protectionUnitIds"] as JsonArray ?? []).Select(i => (string)i!))
            {
                var points = tenant.Collection("solutions/backupRestore/restorePoints").OfType<JsonObject>()
                    .Where(p => (string?)p["protectionUnit"]?["id"] == unit && When(p["protectionDateTime"]) is var t && t >= from && t <= to)
                    .OrderBy(p => When(p["protectionDateTime"])).ToList();
                if (points.Count == 0)
                    none.Add(unit);
                else
                    results.Add(new JsonObject { ["protectionUnitId"] = unit, ["restorePoint"] = Out(oldest ? points[0] : points[^1], null) });
            }
            return Results.Json(new JsonObject { ["searchResponseId"] = Guid.NewGuid().ToString(), ["searchResults"] = results, ["noResultProtectionUnitIds"] = none });
        }

        /// <summary>A nested list kept on the object (e.g. authentication/methods): listed, added to, one removed.</summary>
        private IResult Nested(string collection, JsonObject item)
        {
            var rest = s[2..];
            var parentKey = "_" + string.Join('/', rest[..^1]);
            var found = rest.Length > 1 ? (item[parentKey] as JsonArray)?.OfType<JsonObject>().FirstOrDefault(o => (string?)o["id"] == rest[^1]) : null;
            var id = found != null || (Method is "PATCH" or "DELETE" && rest.Length > 1) ? rest[^1] : null;
            var list = (item[id != null ? parentKey : "_" + string.Join('/', rest)] ??= new JsonArray()).AsArray();
            switch (Method)
            {
                case "GET" when id == null:
                    return List(null, list.OfType<JsonObject>());
                case "GET":
                    return One(found, null);
                case "POST" when body != null:
                    var o = body.DeepClone().AsObject();
                    o["id"] ??= Guid.NewGuid().ToString();
                    list.Add(o);
                    tenant.Save();
                    return Results.Json(Out(o, null), statusCode: 201);
                case "PATCH" when found != null && body != null:
                    foreach (var (k, v) in body)
                        found[k] = v?.DeepClone();
                    tenant.Save();
                    return Results.NoContent();
                case "DELETE" when found != null:
                    list.Remove(found);
                    tenant.Save();
                    return Results.NoContent();
            }
            return found == null && id != null ? One(null, null) : NotFound(s.Last());
        }

        /// <summary>The SKUs with the units used: the licences of the tenant's users (deleted users' are freed).</summary>
        private IEnumerable<JsonObject> Skus() => tenant.Collection("subscribedSkus").OfType<JsonObject>().Select(k =>
        {
            k["consumedUnits"] = Used((string)k["skuId"]!);
            return k;
        });

        private int Used(string skuId) => tenant.Users.OfType<JsonObject>()
            .Count(u => (u["assignedLicenses"] as JsonArray ?? []).Any(l => string.Equals((string?)l!["skuId"], skuId, StringComparison.OrdinalIgnoreCase)));

        private IResult AssignLicense(JsonObject user)
        {
            var add = body?["addLicenses"] as JsonArray ?? [];
            var remove = (body?["removeLicenses"] as JsonArray ?? []).Select(r => (string)r!).ToList();
            var assigned = (user["assignedLicenses"] ??= new JsonArray()).AsArray();
            var skus = Skus().ToList();
            foreach (var license in add.OfType<JsonObject>())
            {
                var skuId = (string?)license["skuId"];
                var sku = skus.FirstOrDefault(k => string.Equals((string?)k["skuId"], skuId, StringComparison.OrdinalIgnoreCase));
                if (sku == null)
                    return Bad($"License {skuId} does not correspond to a valid company License.");
                var held = assigned.Any(l => string.Equals((string?)l!["skuId"], skuId, StringComparison.OrdinalIgnoreCase));
                if (!held && (int)sku["consumedUnits"]! >= (int?)sku["prepaidUnits"]?["enabled"])
                    return Bad($"Subscription with SKU {skuId} does not have any available licenses.");
            }
            if (add.Count > 0 && string.IsNullOrEmpty((string?)user["usageLocation"]))
                return Bad("License assignment cannot be done for user with invalid usage location.");
            foreach (var r in remove.Concat(add.Select(l => (string)l!["skuId"]!)).ToList())
                foreach (var l in assigned.Where(l => string.Equals((string?)l!["skuId"], r, StringComparison.OrdinalIgnoreCase)).ToList())
                    assigned.Remove(l);
            foreach (var license in add)
                assigned.Add(new JsonObject { ["skuId"] = (string)license!["skuId"]!, ["disabledPlans"] = license["disabledPlans"]?.DeepClone() ?? new JsonArray() });
            tenant.Save();
            return Results.Json(Out(user, "users"));
        }

        private IEnumerable<JsonObject> LicenseDetails(JsonObject user) =>
            (user["assignedLicenses"] as JsonArray ?? []).OfType<JsonObject>().Select(l =>
            {
                var sku = tenant.Collection("subscribedSkus").OfType<JsonObject>().FirstOrDefault(k => (string?)k["skuId"] == (string?)l["skuId"]);
                var disabled = (l["disabledPlans"] as JsonArray ?? []).Select(p => (string?)p).ToHashSet();
                return new JsonObject
                {
                    ["id"] = $"{user["id"]}_{l["skuId"]}", ["skuId"] = (string?)l["skuId"], ["skuPartNumber"] = (string?)sku?["skuPartNumber"],
                    ["servicePlans"] = new JsonArray((sku?["servicePlans"] as JsonArray ?? []).OfType<JsonObject>().Select(p => (JsonNode)new JsonObject
                    {
                        ["servicePlanId"] = (string?)p["servicePlanId"], ["servicePlanName"] = (string?)p["servicePlanName"], ["appliesTo"] = "User",
                        ["provisioningStatus"] = disabled.Contains((string?)p["servicePlanId"]) ? "Disabled" : "Success",
                    }).ToArray()),
                };
            });

        /// <summary>The service plans of a user's licences, but those disabled, under the service that each belongs to.</summary>
        private IEnumerable<JsonNode> AssignedPlans(JsonObject user) => LicenseDetails(user).SelectMany(l => l["servicePlans"]!.AsArray().OfType<JsonObject>())
            .Where(p => (string?)p["provisioningStatus"] != "Disabled").Select(p => (JsonNode)new JsonObject
            {
                ["servicePlanId"] = (string?)p["servicePlanId"], ["capabilityStatus"] = "Enabled", ["assignedDateTime"] = (string?)user["createdDateTime"],
                ["service"] = ((string?)p["servicePlanName"] ?? "").Split('_')[0] switch
                {
                    "EXCHANGE" => "exchange", "SHAREPOINTENTERPRISE" or "SHAREPOINTSTANDARD" => "SharePoint", "TEAMS1" => "TeamspaceAPI",
                    "MCOSTANDARD" => "MicrosoftCommunicationsOnline", var other => other,
                },
            });

        private IResult Verify(JsonObject domain)
        {
            domain["isVerified"] = true;
            domain["supportedServices"] = new JsonArray("Email", "OfficeCommunicationsOnline");
            tenant.Save();
            return Results.Json(Out(domain, "domains"));
        }

        private static JsonObject Record(string type, string label, string service, params (string Key, JsonNode? Value)[] fields)
        {
            var o = new JsonObject
            {
                ["@odata.type"] = "#microsoft.graph.domainDns" + type + "Record", ["id"] = Guid.NewGuid().ToString(), ["isOptional"] = false,
                ["label"] = label, ["recordType"] = type, ["supportedService"] = service, ["ttl"] = 3600,
            };
            foreach (var (k, v) in fields)
                o[k] = v;
            return o;
        }

        private IEnumerable<JsonObject> VerificationRecords(JsonObject domain)
        {
            var name = (string)domain["id"]!;
            var code = (string?)domain["_code"] ?? "";
            yield return Record("Txt", name, "Email", ("text", code));
            yield return Record("Mx", name, "Email", ("mailExchange", $"{code.Replace("=", "")}.msv1.invalid"), ("preference", 32767));
        }

        private IEnumerable<JsonObject> ServiceRecords(JsonObject domain)
        {
            var name = (string)domain["id"]!;
            yield return Record("Mx", name, "Email", ("mailExchange", name.Replace('.', '-') + ".mail.protection.outlook.com"), ("preference", 0));
            yield return Record("Txt", name, "Email", ("text", "v=spf1 include:spf.protection.outlook.com -all"));
            yield return Record("CName", "autodiscover." + name, "Email", ("canonicalName", "autodiscover.outlook.com"));
        }

        private IEnumerable<JsonObject> References(string domain) =>
            tenant.Users.OfType<JsonObject>().Where(u => ((string?)u["userPrincipalName"])?.EndsWith("@" + domain, StringComparison.OrdinalIgnoreCase) == true)
                .Concat(Groups().Where(g => ((string?)g["mail"])?.EndsWith("@" + domain, StringComparison.OrdinalIgnoreCase) == true));

        private IResult Organization()
        {
            var org = (tenant.Data["organization"] ??= new JsonObject()).AsObject();
            if (Method == "PATCH" && s.Length == 2 && body != null)
            {
                foreach (var (k, v) in body)
                    if (k != "id")
                        org[k] = v?.DeepClone();
                tenant.Save();
                return Results.NoContent();
            }
            var answer = Out(org, "organization");
            answer["id"] = tenant.Id;
            answer["displayName"] = (string?)tenant.Data["displayName"];
            answer["onPremisesSyncEnabled"] ??= null;
            answer["verifiedDomains"] = new JsonArray(tenant.Domains.OfType<JsonObject>().Where(d => (bool?)d["isVerified"] == true).Select(d => (JsonNode)new JsonObject
            {
                ["name"] = (string?)d["id"], ["isDefault"] = (bool?)d["isDefault"] ?? false, ["isInitial"] = (bool?)d["isInitial"] ?? false,
                ["type"] = (string?)d["authenticationType"] ?? "Managed", ["capabilities"] = string.Join(", ", (d["supportedServices"] as JsonArray ?? []).Select(x => (string?)x)),
            }).ToArray());
            if (s.Length == 2)
                return s[1] == tenant.Id ? Results.Json(answer) : One(null, null);
            return Results.Json(new JsonObject { ["@odata.context"] = $"{Base}/$metadata#organization", ["value"] = new JsonArray(answer) });
        }

        private IResult Invite()
        {
            var email = (string?)body?["invitedUserEmailAddress"];
            if (string.IsNullOrWhiteSpace(email) || !email.Contains('@'))
                return Bad("The invited user email address is invalid.");
            if (string.IsNullOrWhiteSpace((string?)body!["inviteRedirectUrl"]))
                return Bad("Invalid value specified for property 'inviteRedirectUrl' of resource 'Invitation'.");
            var guest = tenant.Users.OfType<JsonObject>().FirstOrDefault(u => string.Equals((string?)u["mail"], email, StringComparison.OrdinalIgnoreCase) && (string?)u["userType"] == "Guest");
            if (guest == null)
            {
                var initial = (string)tenant.Domains.OfType<JsonObject>().FirstOrDefault(d => (bool?)d["isInitial"] == true)?["id"]! ?? DefaultDomain();
                guest = new JsonObject
                {
                    ["id"] = Guid.NewGuid().ToString(), ["displayName"] = (string?)body["invitedUserDisplayName"] ?? email, ["mail"] = email,
                    ["userPrincipalName"] = email.Replace('@', '_') + "#EXT#@" + initial, ["userType"] = "Guest", ["accountEnabled"] = true,
                    ["externalUserState"] = "PendingAcceptance", ["externalUserStateChangeDateTime"] = DateTime.UtcNow.ToString("o"),
                    ["creationType"] = "Invitation", ["createdDateTime"] = DateTime.UtcNow.ToString("o"), ["assignedLicenses"] = new JsonArray(),
                    ["otherMails"] = new JsonArray(email), ["mailNickname"] = email.Replace('@', '_') + "#EXT#",
                };
                tenant.Users.Add(guest);
                tenant.Save();
            }
            var answer = body.DeepClone().AsObject();
            answer["id"] = Guid.NewGuid().ToString();
            answer["inviteRedeemUrl"] = $"{request.Scheme}://{request.Host}/redeem?tenant={tenant.Id}&user={guest["id"]}";
            answer["status"] = (string?)guest["externalUserState"] == "Accepted" ? "Completed" : "PendingAcceptance";
            answer["invitedUser"] = new JsonObject { ["id"] = (string?)guest["id"] };
            return Results.Json(answer, statusCode: 201);
        }
    }
}
