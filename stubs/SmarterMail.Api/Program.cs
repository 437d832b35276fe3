// Plain stand-in of SmarterMail's web API (see SmarterMail.Api.csproj): the api/v1 calls that the SmarterMail100
// provider makes for sign-in, domains, domain aliases, users and aliases, kept in memory; credentials are not checked.
// A refusal answers 400 with { success: false, message } as SmarterMail does. DKIM and mailing lists are not answered.
// Start: dotnet run --project stubs/SmarterMail.Api --urls http://127.0.0.1:9998 (the provider's default ServiceUrl).
using System.Text.Json.Nodes;

namespace SmarterMail.Api;

public static class Program
{
    public static void Main(string[] args) => CreateApp(args).Run();

    public static WebApplication CreateApp(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Services.AddSingleton<MailHost>();
        var app = builder.Build();

        app.MapPost("/api/v1/auth/authenticate-user", (MailHost mail) => MailHost.Ok(new JsonObject { ["accessToken"] = mail.Token(null) }));

        var sysadmin = app.MapGroup("/api/v1/settings/sysadmin");
        sysadmin.MapGet("domains", (MailHost mail) => mail.Locked(() => MailHost.Ok(new JsonObject
        {
            ["domains"] = new JsonArray(mail.Domains.Values.Select(d => (JsonNode)new JsonObject { ["name"] = d.Name, ["userCount"] = d.Users.Count }).ToArray()),
        })));
        sysadmin.MapPost("domain-put", (MailHost mail, JsonObject body) => mail.Locked(() =>
        {
            var data = body["domainData"]!.AsObject();
            var name = (string)data["name"]!;
            if (mail.Domains.ContainsKey(name))
                return MailHost.Fail("The domain already exists.");
            var domain = new MailDomain { Name = name, Settings = (JsonObject)data.DeepClone() };
            var admin = (string?)body["adminUsername"] ?? "postmaster";
            domain.Settings["mainDomainAdmin"] = admin;
            domain.Users[admin] = new JsonObject { ["userName"] = admin, ["isEnabled"] = true, ["isDomainAdmin"] = true, ["password"] = body["adminPassword"]?.DeepClone() };
            mail.Domains[name] = domain;
            return MailHost.Ok();
        }));
        sysadmin.MapGet("domain-settings/{domain}", (MailHost mail, string domain) =>
            mail.OnDomain(domain, d => MailHost.Ok(new JsonObject { ["domainSettings"] = d.Settings.DeepClone() })));
        sysadmin.MapPost("domain-settings/{domain}", (MailHost mail, string domain, JsonObject body) =>
            mail.OnDomain(domain, d => { MailHost.Merge(d.Settings, body["domainSettings"]!.AsObject()); return MailHost.Ok(); }));
        sysadmin.MapPost("domain-delete/{domain}/{deleteFiles}", (MailHost mail, string domain) =>
            mail.OnDomain(domain, d => { mail.Domains.Remove(d.Name); return MailHost.Ok(); }));
        sysadmin.MapPost("manage-domain/{domain}", (MailHost mail, string domain) =>
            mail.OnDomain(domain, d => MailHost.Ok(new JsonObject { ["impersonateAccessToken"] = mail.Token(d.Name) })));

        // The domain's own API: the domain is the one whose token the request carries.
        var domains = app.MapGroup("/api/v1/settings/domain");
        domains.MapGet("domain-aliases", (MailHost mail, HttpRequest request) => mail.OnTokenDomain(request, d =>
            MailHost.Ok(new JsonObject { ["domainAliasData"] = new JsonArray(d.DomainAliases.Select(a => (JsonNode)new JsonObject { ["name"] = a }).ToArray()) })));
        domains.MapPost("domain-alias-put/{alias}", (MailHost mail, HttpRequest request, string alias) => mail.OnTokenDomain(request, d =>
            mail.Domains.ContainsKey(alias) || !d.DomainAliases.Add(alias) ? MailHost.Fail("The domain alias is taken.") : MailHost.Ok()));
        domains.MapPost("domain-alias-delete/{alias}", (MailHost mail, HttpRequest request, string alias) => mail.OnTokenDomain(request, d =>
            d.DomainAliases.Remove(alias) ? MailHost.Ok() : MailHost.Fail("The domain alias was not found.")));

        domains.MapGet("list-users", (MailHost mail, HttpRequest request) => mail.OnTokenDomain(request, d =>
            MailHost.Ok(new JsonObject { ["userData"] = new JsonArray(d.Users.Values.Select(MailHost.WithoutPassword).ToArray()) })));
        domains.MapPost("get-user", (MailHost mail, HttpRequest request, JsonObject body) => mail.OnTokenDomain(request, d =>
            d.Users.TryGetValue(MailHost.LocalPart((string)body["email"]!), out var user)
                ? MailHost.Ok(new JsonObject { ["userData"] = MailHost.WithoutPassword(user) }) : MailHost.Fail("The user was not found.")));
        domains.MapPost("user-put", (MailHost mail, HttpRequest request, JsonObject body) => mail.OnTokenDomain(request, d =>
        {
            var user = (JsonObject)body["userData"]!.DeepClone();
            var name = (string)user["userName"]!;
            if (d.Users.ContainsKey(name) || d.Aliases.ContainsKey(name))
                return MailHost.Fail("The address is already in use.");
            if ((int?)d.Settings["maxUsers"] is > 0 and var max && d.Users.Count >= max)
                return MailHost.Fail("The domain has reached its maximum number of users.");
            if (string.IsNullOrEmpty((string?)user["password"]))
                return MailHost.Fail("A password is required.");
            d.Users[name] = user;
            return MailHost.Ok();
        }));
        domains.MapPost("post-user", (MailHost mail, HttpRequest request, JsonObject body) => mail.OnTokenDomain(request, d =>
        {
            if (!d.Users.TryGetValue(MailHost.LocalPart((string)body["email"]!), out var user))
                return MailHost.Fail("The user was not found.");
            MailHost.Merge(user, body["userData"]!.AsObject());
            return MailHost.Ok();
        }));
        domains.MapPost("user-delete/{email}", (MailHost mail, HttpRequest request, string email) => mail.OnTokenDomain(request, d =>
            d.Users.Remove(MailHost.LocalPart(email)) ? MailHost.Ok() : MailHost.Fail("The user was not found.")));

        domains.MapGet("aliases", (MailHost mail, HttpRequest request) => mail.OnTokenDomain(request, d =>
            MailHost.Ok(new JsonObject { ["aliases"] = new JsonArray(d.Aliases.Values.Select(a => a.DeepClone()).ToArray()) })));
        domains.MapPost("alias-put", (MailHost mail, HttpRequest request, JsonObject body) => mail.OnTokenDomain(request, d =>
        {
            var alias = (JsonObject)body["alias"]!.DeepClone();
            var name = (string)alias["name"]!;
            if (d.Users.ContainsKey(name))
                return MailHost.Fail("The address is already in use.");
            d.Aliases[name] = alias;
            return MailHost.Ok();
        }));
        domains.MapPost("alias-delete/{name}", (MailHost mail, HttpRequest request, string name) => mail.OnTokenDomain(request, d =>
            d.Aliases.Remove(name) ? MailHost.Ok() : MailHost.Fail("The alias was not found.")));
        return app;
    }
}

/// <summary>A domain: its settings as made and changed, users and aliases by name (the address's local part).</summary>
public sealed class MailDomain
{
    public string Name { get; set; } = "";

    public JsonObject Settings { get; set; } = new();

    public Dictionary<string, JsonObject> Users { get; } = new(StringComparer.OrdinalIgnoreCase);

    public Dictionary<string, JsonObject> Aliases { get; } = new(StringComparer.OrdinalIgnoreCase);

    public HashSet<string> DomainAliases { get; } = new(StringComparer.OrdinalIgnoreCase);
}

/// <summary>The host's domains by name regardless of case, and the tokens it gave (a domain's, or the administrator's: null).</summary>
public sealed class MailHost
{
    private readonly Dictionary<string, string?> _tokens = new();

    public Dictionary<string, MailDomain> Domains { get; } = new(StringComparer.OrdinalIgnoreCase);

    public T Locked<T>(Func<T> read) { lock (Domains) return read(); }

    public string Token(string? domain) => Locked(() => { var token = Guid.NewGuid().ToString("N"); _tokens[token] = domain; return token; });

    public IResult OnDomain(string name, Func<MailDomain, IResult> use) =>
        Locked(() => Domains.TryGetValue(name, out var domain) ? use(domain) : Fail("The domain was not found."));

    public IResult OnTokenDomain(HttpRequest request, Func<MailDomain, IResult> use) => Locked(() =>
        _tokens.TryGetValue(request.Headers.Authorization.ToString().Replace("Bearer ", ""), out var name) && name != null
            ? OnDomain(name, use) : Results.Json(new { success = false, message = "Not signed in to a domain." }, statusCode: 401));

    public static IResult Ok(JsonObject? reply = null)
    {
        reply ??= new JsonObject();
        reply["success"] = true;
        return Results.Json(reply);
    }

    public static IResult Fail(string message) => Results.Json(new { success = false, message }, statusCode: 400);

    public static string LocalPart(string address) => address.Split('@')[0];

    public static JsonNode WithoutPassword(JsonObject user)
    {
        var copy = (JsonObject)user.DeepClone();
        copy.Remove("password");
        return copy;
    }

    /// <summary>Sets each value given on the target, keeping the others.</summary>
    public static void Merge(JsonObject target, JsonObject changes)
    {
        foreach (var (key, value) in changes)
            target[key] = value?.DeepClone();
    }
}
