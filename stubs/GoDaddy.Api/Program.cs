// Plain stand-in of GoDaddy's REST API (see GoDaddy.Api.csproj): the v1 calls that the domain registrar provider
// (GoDaddyRegistrar) makes, over shoppers and domains kept in memory. A request without "sso-key <key>:<secret>"
// credentials is refused (their values are not checked); a domain's calls need the X-Shopper-Id of the shopper that
// holds it. A name is unavailable when a shopper holds it or it is in the Taken setting (names held at other
// registrars, comma-separated; those can be transferred in); a purchase needs every required contact field and the
// consent to the agreements of its top-level domain.
// Start: dotnet run --project stubs/GoDaddy.Api --urls http://127.0.0.1:8060 [--Taken taken.com,other.net]
using System.Globalization;
using System.Text.Json.Nodes;

namespace GoDaddy.Api;

public static class Program
{
    public static void Main(string[] args) => CreateApp(args).Run();

    public static WebApplication CreateApp(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        var taken = (builder.Configuration["Taken"] ?? "").Split(',', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries);
        builder.Services.AddSingleton(new Registry(taken));
        var app = builder.Build();
        app.Use(async (context, next) =>
        {
            var auth = context.Request.Headers.Authorization.ToString();
            var pair = auth.StartsWith("sso-key ", StringComparison.Ordinal) ? auth[8..].Split(':', 2) : [];
            if (pair.Length != 2 || pair[0].Length == 0 || pair[1].Length == 0)
                await Error(401, "UNABLE_TO_AUTHENTICATE", "Unable to authenticate credentials").ExecuteAsync(context);
            else
                await next();
        });

        app.MapGet("/v1/domains/tlds", (Registry r) => Results.Json(Registry.Tlds.Select(t => new { name = t.Key, type = "GENERIC" })));
        app.MapGet("/v1/domains/agreements", (string? tlds, bool? privacy, bool? forTransfer) =>
            Results.Json(Registry.Agreements(privacy == true).Select(a => new { agreementKey = a.Key, title = a.Title, url = a.Url, content = a.Title })));
        app.MapGet("/v1/domains/available", (Registry r, string domain, bool? forTransfer) => r.Locked(() =>
        {
            var name = domain.Trim().ToLowerInvariant();
            if (!Registry.Tlds.TryGetValue(Registry.Tld(name), out var price))
                return Error(422, "UNSUPPORTED_TLD", $"The top-level domain of {name} is not sold.");
            var available = forTransfer == true ? r.Taken.Contains(name) : !r.IsTaken(name);
            return Results.Json(new { domain = name, available, price = (long)(price * 1_000_000m), currency = "USD", period = 1, definitive = true });
        }));
        app.MapGet("/v1/domains/suggest", (Registry r, HttpRequest request, string query, int? limit) => r.Locked(() =>
        {
            var word = new string(query.ToLowerInvariant().Split('.')[0].Where(c => char.IsLetterOrDigit(c) || c == '-').ToArray());
            var tlds = request.Query["tlds"].Where(t => t != null && Registry.Tlds.ContainsKey(t)).ToArray();
            var names = new[] { word, word + "online", "my" + word, "get" + word }.Where(w => w.Length > 0)
                .SelectMany(w => (tlds.Length > 0 ? tlds : Registry.Tlds.Keys.ToArray()).Select(t => w + "." + t))
                .Where(n => !r.IsTaken(n)).Take(limit ?? 10);
            return Results.Json(names.Select(n => new { domain = n }));
        }));
        app.MapPost("/v1/domains/contacts/validate", (JsonObject body) =>
        {
            var missing = new[] { "contactRegistrant", "contactAdmin", "contactTech", "contactBilling" }
                .Where(k => body[k] != null).SelectMany(k => Registry.MissingFields(body[k], k)).ToArray();
            return missing.Length > 0 ? Invalid(missing) : Results.NoContent();
        });
        app.MapPost("/v1/domains/purchase/validate", (Registry r, JsonObject body) => r.Locked(() => r.CheckPurchase(body) ?? Results.NoContent()));
        app.MapPost("/v1/domains/purchase", (Registry r, HttpRequest request, JsonObject body) => r.Locked(() =>
        {
            if (r.Shopper(request) == null)
                return Error(403, "ACCESS_DENIED", "Authenticated user is not allowed access: a known shopper is required.");
            if (r.CheckPurchase(body) is { } refused)
                return refused;
            var name = body["domain"]!.GetValue<string>().Trim().ToLowerInvariant();
            var period = body["period"]?.GetValue<int>() ?? 1;
            var domain = new Domain(name, r.Shopper(request)!, ++r.LastId, r.Now, r.Now.AddYears(period))
            {
                RenewAuto = body["renewAuto"]?.GetValue<bool>() ?? true,
                Privacy = body["privacy"]?.GetValue<bool>() ?? false,
                NameServers = Strings(body["nameServers"]) is { Length: > 0 } ns ? ns : ["ns1.registrar.test", "ns2.registrar.test"],
            };
            foreach (var role in Registry.ContactRoles)
                domain.Contacts[role] = body[role]?.DeepClone() ?? body["contactRegistrant"]!.DeepClone();
            domain.Records.AddRange(domain.NameServers.Select(n => new JsonObject { ["type"] = "NS", ["name"] = "@", ["data"] = n, ["ttl"] = 3600 }));
            r.Domains[name] = domain;
            return Results.Json(new { orderId = r.Order(), itemCount = 1, total = (long)(Registry.Tlds[Registry.Tld(name)] * period * 1_000_000m), currency = "USD" });
        }));
        app.MapGet("/v1/domains", (Registry r, HttpRequest request) => r.Locked(() =>
            Results.Json(r.Domains.Values.Where(d => d.Shopper == r.Shopper(request)).OrderBy(d => d.Name).Select(d => d.Json()))));

        var domains = app.MapGroup("/v1/domains/{domain}");
        domains.MapGet("", (Registry r, HttpRequest request, string domain) => r.Locked(() => r.Own(request, domain, out var d) ?? Results.Json(d!.Json())));
        domains.MapPatch("", (Registry r, HttpRequest request, string domain, JsonObject body) => r.Locked(() =>
        {
            if (r.Own(request, domain, out var d) is { } refused)
                return refused;
            if (body["locked"] != null)
                d!.Locked = body["locked"]!.GetValue<bool>();
            if (body["renewAuto"] != null)
                d!.RenewAuto = body["renewAuto"]!.GetValue<bool>();
            if (body["nameServers"] != null)
            {
                var ns = Strings(body["nameServers"]);
                if (ns.Length == 0)
                    return Invalid([new Field("nameServers", "MISSING", "is required")]);
                d!.NameServers = ns;
            }
            return Results.NoContent();
        }));
        domains.MapDelete("", (Registry r, HttpRequest request, string domain) => r.Locked(() =>
            r.Own(request, domain, out var d) ?? Remove(r, d!)));
        domains.MapPatch("contacts", (Registry r, HttpRequest request, string domain, JsonObject body) => r.Locked(() =>
        {
            if (r.Own(request, domain, out var d) is { } refused)
                return refused;
            var missing = Registry.ContactRoles.Where(k => body[k] != null).SelectMany(k => Registry.MissingFields(body[k], k)).ToArray();
            if (missing.Length > 0)
                return Invalid(missing);
            foreach (var role in Registry.ContactRoles.Where(k => body[k] != null))
                d!.Contacts[role] = body[role]!.DeepClone();
            return Results.NoContent();
        }));
        domains.MapPost("renew", (Registry r, HttpRequest request, string domain, JsonObject body) => r.Locked(() =>
        {
            if (r.Own(request, domain, out var d) is { } refused)
                return refused;
            var period = body["period"]?.GetValue<int>() ?? 1;
            if (period < 1 || period > 10 || d!.Expires.AddYears(period) > DateTime.UtcNow.AddYears(10))
                return Invalid([new Field("period", "INVALID_PERIOD", "a domain is registered for ten years at most")]);
            d.Expires = d.Expires.AddYears(period);
            return Results.Json(new { orderId = r.Order(), itemCount = 1, total = (long)(Registry.Tlds[Registry.Tld(d.Name)] * period * 1_000_000m), currency = "USD" });
        }));
        domains.MapPost("transfer", (Registry r, HttpRequest request, string domain, JsonObject body) => r.Locked(() =>
        {
            var name = domain.Trim().ToLowerInvariant();
            if (r.Shopper(request) == null)
                return Error(403, "ACCESS_DENIED", "A known shopper is required.");
            if (!r.Taken.Contains(name))
                return Error(422, "DOMAIN_NOT_TRANSFERABLE", $"{name} is not held at another registrar.");
            if (string.IsNullOrEmpty(body["authCode"]?.GetValue<string>()))
                return Invalid([new Field("authCode", "MISSING", "is required")]);
            if (Registry.ConsentMissing(body, false) is { } consent)
                return consent;
            r.Taken.Remove(name);
            var period = body["period"]?.GetValue<int>() ?? 1;
            r.Domains[name] = new Domain(name, r.Shopper(request)!, ++r.LastId, r.Now, r.Now.AddYears(period))
            {
                Status = "PENDING_TRANSFER",
                RenewAuto = body["renewAuto"]?.GetValue<bool>() ?? true,
                Privacy = body["privacy"]?.GetValue<bool>() ?? false,
                NameServers = ["ns1.registrar.test", "ns2.registrar.test"],
            };
            return Results.Json(new { orderId = r.Order(), itemCount = 1, total = 0, currency = "USD" });
        }));
        domains.MapPost("privacy/purchase", (Registry r, HttpRequest request, string domain, JsonObject body) => r.Locked(() =>
        {
            if (r.Own(request, domain, out var d) is { } refused)
                return refused;
            if (Registry.ConsentMissing(body, true) is { } consent)
                return consent;
            d!.Privacy = true;
            return Results.Json(new { orderId = r.Order(), itemCount = 1, total = 9_990_000, currency = "USD" });
        }));
        domains.MapDelete("privacy", (Registry r, HttpRequest request, string domain) => r.Locked(() =>
        {
            if (r.Own(request, domain, out var d) is { } refused)
                return refused;
            d!.Privacy = false;
            return Results.NoContent();
        }));
        domains.MapGet("records/{type?}/{name?}", (Registry r, HttpRequest request, string domain, string? type, string? name, int? offset, int? limit) => r.Locked(() =>
        {
            if (r.Own(request, domain, out var d) is { } refused)
                return refused;
            var found = d!.Records.Where(x => Matches(x, type, name)).Skip(offset ?? 0).Take(limit ?? int.MaxValue);
            return Results.Json(found.Select(x => x.DeepClone()).ToArray());
        }));
        domains.MapPut("records/{type?}/{name?}", (Registry r, HttpRequest request, string domain, string? type, string? name, JsonArray body) => r.Locked(() =>
        {
            if (r.Own(request, domain, out var d) is { } refused)
                return refused;
            var records = body.Select(x => x!.AsObject()).ToList();
            foreach (var x in records)
            {
                x["type"] ??= type;
                x["name"] ??= name;
                if (string.IsNullOrEmpty(x["type"]?.GetValue<string>()) || string.IsNullOrEmpty(x["data"]?.GetValue<string>()))
                    return Invalid([new Field("records", "INVALID_BODY", "each record needs its type and data")]);
                if (!Matches(x, type, name))
                    return Invalid([new Field("records", "MISMATCH", "a record is not of the type and name of the request")]);
            }
            d!.Records.RemoveAll(x => Matches(x, type, name));
            d.Records.AddRange(records.Select(x => (JsonObject)x.DeepClone()));
            return Results.Ok();
        }));

        app.MapPost("/v1/shoppers/subaccount", (Registry r, JsonObject body) => r.Locked(() =>
        {
            var missing = new[] { "email", "nameFirst", "nameLast", "password" }.Where(f => string.IsNullOrWhiteSpace(body[f]?.ToString()))
                .Select(f => new Field(f, "MISSING", "is required")).ToArray();
            if (missing.Length > 0)
                return Invalid(missing);
            var id = (++r.LastId).ToString(CultureInfo.InvariantCulture);
            body.Remove("password");
            r.Shoppers[id] = body;
            return Results.Json(new { shopperId = id, customerId = Guid.NewGuid().ToString() });
        }));
        app.MapPost("/v1/shoppers/{shopperId}", (Registry r, string shopperId, JsonObject body) => r.Locked(() =>
        {
            if (!r.Shoppers.TryGetValue(shopperId, out var shopper))
                return Error(404, "NOT_FOUND", $"Shopper {shopperId} is not found.");
            foreach (var (key, value) in body)
                shopper[key] = value?.DeepClone();
            return Results.Json(new { shopperId });
        }));
        return app;
    }

    private static IResult Remove(Registry r, Domain d)
    {
        r.Domains.Remove(d.Name);
        return Results.NoContent();
    }

    private static bool Matches(JsonNode record, string? type, string? name) =>
        (type == null || string.Equals(record["type"]?.GetValue<string>(), type, StringComparison.OrdinalIgnoreCase))
        && (name == null || string.Equals(record["name"]?.GetValue<string>(), name, StringComparison.OrdinalIgnoreCase));

    internal static string[] Strings(JsonNode? node) =>
        (node as JsonArray ?? []).Select(n => n?.ToString() ?? "").Where(n => n.Length > 0).ToArray();

    internal static IResult Error(int status, string code, string message) =>
        Results.Json(new { code, message }, statusCode: status);

    internal static IResult Invalid(IEnumerable<Field> fields) =>
        Results.Json(new
        {
            code = "INVALID_BODY",
            message = "Request body doesn't fulfill schema, see details in `fields`",
            fields = fields.Select(f => new { path = f.Path, pathRelated = f.Path, code = f.Code, message = f.Message }),
        }, statusCode: 422);
}

public record Field(string Path, string Code, string Message);

/// <summary>A registered domain: its shopper, dates, switches, name servers, contacts by role and DNS records.</summary>
public class Domain(string name, string shopper, long id, DateTime createdAt, DateTime expires)
{
    public string Name { get; } = name;
    public string Shopper { get; } = shopper;
    public long Id { get; } = id;
    public DateTime CreatedAt { get; } = createdAt;
    public DateTime Expires { get; set; } = expires;
    public string Status { get; set; } = "ACTIVE";
    public bool Locked { get; set; } = true;
    public bool RenewAuto { get; set; }
    public bool Privacy { get; set; }
    public string[] NameServers { get; set; } = [];
    public Dictionary<string, JsonNode> Contacts { get; } = new();
    public List<JsonObject> Records { get; } = new();

    public JsonObject Json()
    {
        var json = new JsonObject
        {
            ["domainId"] = Id, ["domain"] = Name, ["status"] = Status,
            ["createdAt"] = CreatedAt.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture),
            ["expires"] = Expires.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture),
            ["locked"] = Locked, ["renewAuto"] = RenewAuto, ["privacy"] = Privacy,
            ["nameServers"] = new JsonArray(NameServers.Select(n => (JsonNode)n).ToArray()),
        };
        foreach (var (role, contact) in Contacts)
            json[role] = contact.DeepClone();
        return json;
    }
}

/// <summary>The registrar's data: top-level domains and prices, shoppers, domains and the names held elsewhere.</summary>
public class Registry(IEnumerable<string> taken)
{
    public static readonly Dictionary<string, decimal> Tlds = new() { ["com"] = 11.99m, ["net"] = 13.99m, ["org"] = 12.99m, ["io"] = 39.99m, ["test"] = 1.00m };
    public static readonly string[] ContactRoles = ["contactRegistrant", "contactAdmin", "contactTech", "contactBilling"];
    private static readonly string[] RequiredFields = ["nameFirst", "nameLast", "email", "phone"];
    private static readonly string[] RequiredAddress = ["address1", "city", "state", "postalCode", "country"];

    private readonly object _gate = new();
    public HashSet<string> Taken { get; } = new(taken.Select(t => t.ToLowerInvariant()));
    public Dictionary<string, Domain> Domains { get; } = new(StringComparer.OrdinalIgnoreCase);
    public Dictionary<string, JsonObject> Shoppers { get; } = new();
    public long LastId { get; set; } = 1000;

    /// <summary>The time of the request being answered, read once so that a registration's dates agree.</summary>
    public DateTime Now { get; private set; }

    public IResult Locked(Func<IResult> work)
    {
        lock (_gate)
        {
            Now = DateTime.UtcNow;
            return work();
        }
    }

    public static string Tld(string name) => name[(name.IndexOf('.') + 1)..];

    public bool IsTaken(string name) => Taken.Contains(name) || Domains.ContainsKey(name);

    public string Order() => (++LastId).ToString(CultureInfo.InvariantCulture);

    public static (string Key, string Title, string Url)[] Agreements(bool privacy) => privacy
        ? [("DNRA", "Domain Name Registration Agreement", "/legal/dnra"), ("DNPA", "Domains by Proxy Agreement", "/legal/dnpa")]
        : [("DNRA", "Domain Name Registration Agreement", "/legal/dnra")];

    /// <summary>The shopper that the request names, null when it names none that is known.</summary>
    public string? Shopper(HttpRequest request)
    {
        var id = request.Headers["X-Shopper-Id"].ToString();
        return id.Length > 0 && Shoppers.ContainsKey(id) ? id : null;
    }

    /// <summary>Null when the request's shopper holds the domain (given out), else the refusal.</summary>
    public IResult? Own(HttpRequest request, string name, out Domain? domain)
    {
        if (!Domains.TryGetValue(name.Trim(), out domain) || domain.Shopper != Shopper(request))
        {
            domain = null;
            return Program.Error(404, "NOT_FOUND", $"Domain {name} is not found for the shopper.");
        }
        return null;
    }

    public static IEnumerable<Field> MissingFields(JsonNode? contact, string role) =>
        RequiredFields.Where(f => string.IsNullOrWhiteSpace(contact?[f]?.ToString())).Select(f => new Field($"{role}.{f}", "MISSING", "is required"))
            .Concat(RequiredAddress.Where(f => string.IsNullOrWhiteSpace(contact?["addressMailing"]?[f]?.ToString()))
                .Select(f => new Field($"{role}.addressMailing.{f}", "MISSING", "is required")));

    public static IResult? ConsentMissing(JsonObject body, bool privacy)
    {
        var keys = Program.Strings(body["consent"]?["agreementKeys"]);
        var missing = Agreements(privacy).Where(a => !keys.Contains(a.Key)).Select(a => a.Key).ToArray();
        return missing.Length == 0 && !string.IsNullOrEmpty(body["consent"]?["agreedBy"]?.ToString())
            ? null
            : Program.Invalid([new Field("consent.agreementKeys", "MISSING_AGREEMENT", "the agreements to consent to: " + string.Join(", ", Agreements(privacy).Select(a => a.Key)))]);
    }

    /// <summary>The refusal of a purchase: an unsold or taken name, a bad period, a missing contact field or consent.</summary>
    public IResult? CheckPurchase(JsonObject body)
    {
        var name = body["domain"]?.GetValue<string>()?.Trim().ToLowerInvariant() ?? "";
        if (name.Length == 0)
            return Program.Invalid([new Field("domain", "MISSING", "is required")]);
        if (!Tlds.ContainsKey(Tld(name)))
            return Program.Error(422, "UNSUPPORTED_TLD", $"The top-level domain of {name} is not sold.");
        if (IsTaken(name))
            return Program.Error(422, "UNAVAILABLE_DOMAIN", $"{name} is not available.");
        var period = body["period"]?.GetValue<int>() ?? 1;
        if (period < 1 || period > 10)
            return Program.Invalid([new Field("period", "INVALID_PERIOD", "is one to ten years")]);
        var missing = (body["contactRegistrant"] == null ? new[] { new Field("contactRegistrant", "MISSING", "is required") } : [])
            .Concat(ContactRoles.Where(k => body[k] != null).SelectMany(k => MissingFields(body[k], k))).ToArray();
        if (missing.Length > 0)
            return Program.Invalid(missing);
        return ConsentMissing(body, body["privacy"]?.GetValue<bool>() ?? false);
    }
}
