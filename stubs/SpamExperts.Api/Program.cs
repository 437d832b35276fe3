// Plain stand-in of the SpamExperts filtering service's HTTP API (see SpamExperts.Api.csproj): the calls that the email
// security provider (SpamExpertsFilter) makes, GET api/<object>/<action>/ with name/value path segments, answered as
// {"messages": {"success": [..], "error": [..]}, "result": ..} over domains and users kept in memory. A request
// without Basic credentials (a user and a password, not checked further) is refused with 401; a name already taken
// answers 409, one that is missing 404.
// Start: dotnet run --project stubs/SpamExperts.Api --urls http://127.0.0.1:8061 [--MailLog <file.json>] (the domains' filtered
// mail that the mail log search answers besides what the process keeps: an array of {domain, date, sender, recipient, subject, status}).
using System.Text;
using System.Text.Json.Nodes;

namespace SpamExperts.Api;

public static class Program
{
    public static void Main(string[] args) => CreateApp(args).Run();

    public static WebApplication CreateApp(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        builder.Services.AddSingleton<Filter>();
        var app = builder.Build();
        app.Use(async (context, next) =>
        {
            var auth = context.Request.Headers.Authorization.ToString();
            string[] pair = [];
            if (auth.StartsWith("Basic ", StringComparison.Ordinal))
            {
                try { pair = Encoding.UTF8.GetString(Convert.FromBase64String(auth[6..])).Split(':', 2); }
                catch (FormatException) { }
            }
            if (pair.Length != 2 || pair[0].Length == 0 || pair[1].Length == 0)
                await Answer(401, error: "Authentication required.").ExecuteAsync(context);
            else
                await next();
        });
        app.MapGet("/api/{**path}", (Filter filter, HttpContext context) =>
        {
            // The raw target, so that a value holding an escaped "/" stays one segment.
            var raw = context.Features.Get<Microsoft.AspNetCore.Http.Features.IHttpRequestFeature>()!.RawTarget.Split('?')[0];
            var parts = raw[(raw.IndexOf("/api/", StringComparison.Ordinal) + 5)..].Split('/', StringSplitOptions.RemoveEmptyEntries).Select(Uri.UnescapeDataString).ToArray();
            if (parts.Length < 2)
                return Answer(404, error: "Unknown call.");
            var args = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (var i = 2; i + 1 < parts.Length; i += 2)
                args[parts[i]] = parts[i + 1];
            lock (filter)
                return filter.Run(parts[0].ToLowerInvariant() + "/" + parts[1].ToLowerInvariant(), args);
        });
        return app;
    }

    internal static IResult Answer(int status = 200, JsonNode? result = null, string? success = null, string? error = null) =>
        Results.Json(new JsonObject
        {
            ["messages"] = new JsonObject
            {
                ["success"] = success == null ? new JsonArray() : new JsonArray(success),
                ["error"] = error == null ? new JsonArray() : new JsonArray(error),
            },
            ["result"] = result,
        }, statusCode: status);
}

internal class User
{
    public int Id { get; init; }
    public string Username { get; init; } = "";
    public string Domain { get; init; } = "";
    public string? Email { get; set; }
    public string Role { get; init; } = "domain";
    public string? Password { get; set; }

    public JsonObject Json() => new() { ["id"] = Id, ["username"] = Username, ["domain"] = Domain, ["email"] = Email, ["role"] = Role };
}

internal class FilteredDomain(string name, string[] destinations)
{
    public string Name { get; } = name;
    public string[] Destinations { get; set; } = destinations;
    public string? AdminContact { get; set; }
    public string? Contact { get; set; }
    public List<string> Whitelist { get; } = new();
    public List<string> Blacklist { get; } = new();
    public List<(string LocalPart, string Alias)> Aliases { get; } = new();
    public Dictionary<string, JsonObject> Reports { get; } = new(StringComparer.OrdinalIgnoreCase);
    public List<JsonObject> Log { get; } = new();
}

/// <summary>The service's data and its calls.</summary>
internal class Filter(IConfiguration configuration)
{
    private readonly Dictionary<string, FilteredDomain> _domains = new(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// The mail that the service has filtered for the domain, as the JSON file that the MailLog setting names holds it
    /// (an array of records with domain, date, sender, recipient, subject and status; read again on each search).
    /// </summary>
    private IEnumerable<JsonObject> FiledLog(string domain) =>
        configuration["MailLog"] is { Length: > 0 } file && File.Exists(file)
            ? (JsonNode.Parse(File.ReadAllText(file)) as JsonArray ?? []).OfType<JsonObject>()
                .Where(r => string.Equals(r["domain"]?.ToString(), domain, StringComparison.OrdinalIgnoreCase))
            : [];
    private readonly List<User> _users = new();
    private int _lastId;

    private static IResult Ok(JsonNode? result = null, string? message = null) => Program.Answer(result: result, success: message);
    private static IResult Fail(int status, string message) => Program.Answer(status, error: message);

    private static string[] Destinations(string? json)
    {
        try { return (JsonNode.Parse(json ?? "[]") as JsonArray ?? []).Select(n => n?.ToString().Trim() ?? "").Where(n => n.Length > 0).ToArray(); }
        catch (System.Text.Json.JsonException) { return []; }
    }

    private User? FindUser(string? username) =>
        _users.FirstOrDefault(u => string.Equals(u.Username, username, StringComparison.OrdinalIgnoreCase));

    public IResult Run(string call, Dictionary<string, string> a)
    {
        string Arg(string name) => a.TryGetValue(name, out var v) ? v.Trim() : "";
        FilteredDomain? domain = _domains.GetValueOrDefault(Arg("domain"));
        IResult NoDomain() => Fail(404, $"Domain {Arg("domain")} is not filtered here.");

        switch (call)
        {
            case "version/get":
                return Ok("stand-in 1.0");

            case "domain/add":
            {
                var name = Arg("domain").ToLowerInvariant();
                var destinations = Destinations(Arg("destinations"));
                if (name.Length == 0 || !name.Contains('.'))
                    return Fail(400, "A domain name is required.");
                if (_domains.ContainsKey(name))
                    return Fail(409, $"Domain {name} already exists.");
                if (destinations.Length == 0)
                    return Fail(400, "A domain needs at least one destination.");
                _domains[name] = new FilteredDomain(name, destinations);
                _users.Add(new User { Id = ++_lastId, Username = name, Domain = name, Role = "domain" });
                return Ok(message: $"Domain {name} has been added.");
            }
            case "domain/remove":
                if (domain == null)
                    return NoDomain();
                _domains.Remove(domain.Name);
                _users.RemoveAll(u => u.Domain.Equals(domain.Name, StringComparison.OrdinalIgnoreCase));
                return Ok(message: $"Domain {domain.Name} has been removed.");
            case "domain/getroute":
                return domain == null ? NoDomain() : Ok(new JsonArray(domain.Destinations.Select(d => (JsonNode)d).ToArray()));
            case "domain/edit":
            {
                if (domain == null)
                    return NoDomain();
                var destinations = Destinations(Arg("destinations"));
                if (destinations.Length == 0)
                    return Fail(400, "A domain needs at least one destination.");
                domain.Destinations = destinations;
                return Ok(message: $"The destinations of {domain.Name} have been changed.");
            }

            case "domainuser/set":
            case "domainuser/setpassword":
            {
                var name = call == "domainuser/set" ? Arg("domain") : Arg("username");
                var user = _users.FirstOrDefault(u => u.Role == "domain" && u.Username.Equals(name, StringComparison.OrdinalIgnoreCase));
                if (user == null)
                    return Fail(404, $"Domain {name} is not filtered here.");
                if (Arg("password").Length == 0)
                    return Fail(400, "A password is required.");
                user.Password = Arg("password");
                if (call == "domainuser/set" && a.ContainsKey("email"))
                    user.Email = Arg("email");
                return Ok(message: $"The domain user {user.Username} has been saved.");
            }

            case "emailusers/add":
            {
                if (domain == null)
                    return NoDomain();
                var local = Arg("username").Split('@')[0].ToLowerInvariant();
                if (local.Length == 0)
                    return Fail(400, "A user name is required.");
                var address = local + "@" + domain.Name;
                if (FindUser(address) != null)
                    return Fail(409, $"User {address} already exists.");
                _users.Add(new User { Id = ++_lastId, Username = address, Domain = domain.Name, Email = address, Role = "email", Password = Arg("password") });
                return Ok(message: $"User {address} has been added.");
            }
            case "emailusers/remove":
            {
                var user = FindUser(Arg("username"));
                if (user == null || user.Role != "email")
                    return Fail(404, $"User {Arg("username")} is not found.");
                _users.Remove(user);
                foreach (var d in _domains.Values)
                    d.Reports.Remove(user.Username);
                return Ok(message: $"User {user.Username} has been removed.");
            }

            case "user/list":
                return Ok(new JsonArray(_users
                    .Where(u => !a.ContainsKey("role") || u.Role.Equals(Arg("role"), StringComparison.OrdinalIgnoreCase))
                    .Where(u => !a.ContainsKey("domain") || u.Domain.Equals(Arg("domain"), StringComparison.OrdinalIgnoreCase))
                    .OrderBy(u => u.Username).Select(u => (JsonNode)u.Json()).ToArray()));
            case "user/get":
            {
                var user = a.ContainsKey("id") ? _users.FirstOrDefault(u => u.Id.ToString() == Arg("id")) : FindUser(Arg("username"));
                return user == null ? Fail(404, "The user is not found.") : Ok(user.Json());
            }
            case "authticket/create":
            {
                var user = FindUser(Arg("username"));
                return user == null ? Fail(404, $"User {Arg("username")} is not found.") : Ok(Convert.ToHexString(Guid.NewGuid().ToByteArray()).ToLowerInvariant());
            }

            case "senderlist/get":
                return domain == null ? NoDomain() : Ok(new JsonObject
                {
                    ["whitelist"] = new JsonArray(domain.Whitelist.Select(s => (JsonNode)s).ToArray()),
                    ["blacklist"] = new JsonArray(domain.Blacklist.Select(s => (JsonNode)s).ToArray()),
                });
            case "senderlist/add":
            case "senderlist/remove":
            {
                if (domain == null)
                    return NoDomain();
                var list = Arg("list") == "blacklist" ? domain.Blacklist : domain.Whitelist;
                var sender = Arg("sender").ToLowerInvariant();
                if (sender.Length == 0)
                    return Fail(400, "A sender is required.");
                if (call == "senderlist/add")
                {
                    if (list.Contains(sender))
                        return Fail(409, $"{sender} is on the list already.");
                    list.Add(sender);
                }
                else if (!list.Remove(sender))
                    return Fail(404, $"{sender} is not on the list.");
                return Ok(message: "The list has been changed.");
            }

            case "maillog/search":
            {
                if (domain == null)
                    return NoDomain();
                var found = domain.Log.Concat(FiledLog(domain.Name)).Where(r => (Arg("sender").Length == 0 || r["sender"]?.ToString() == Arg("sender"))
                                                  && (Arg("recipient").Length == 0 || r["recipient"]?.ToString() == Arg("recipient"))).ToList();
                var offset = int.TryParse(Arg("offset"), out var o) ? o : 0;
                var limit = int.TryParse(Arg("limit"), out var l) ? l : 100;
                return Ok(new JsonObject
                {
                    ["total"] = found.Count,
                    ["records"] = new JsonArray(found.Skip(offset).Take(limit).Select(r => r.DeepClone()).ToArray()),
                });
            }

            case "domainadmincontact/set":
                if (domain == null)
                    return NoDomain();
                domain.AdminContact = Arg("email").Length == 0 ? null : Arg("email");
                return Ok(message: "The administrator contact has been saved.");
            case "domainadmincontact/get":
                return domain == null ? NoDomain() : Ok(domain.AdminContact ?? "");
            case "domaincontact/set":
                if (domain == null)
                    return NoDomain();
                domain.Contact = Arg("email").Length == 0 ? null : Arg("email");
                return Ok(message: "The contact has been saved.");
            case "domaincontact/get":
                return domain == null ? NoDomain() : Ok(domain.Contact ?? "");

            case "emailalias/list":
                return domain == null ? NoDomain()
                    : Ok(new JsonArray(domain.Aliases.Select(x => (JsonNode)new JsonObject { ["localpart"] = x.LocalPart, ["alias"] = x.Alias }).ToArray()));
            case "emailalias/add":
            case "emailalias/remove":
            {
                if (domain == null)
                    return NoDomain();
                var alias = (Arg("localpart").ToLowerInvariant(), Arg("alias").ToLowerInvariant());
                if (call == "emailalias/add")
                {
                    if (alias.Item1.Length == 0 || alias.Item2.Length == 0)
                        return Fail(400, "A local part and an alias are required.");
                    if (domain.Aliases.Contains(alias))
                        return Fail(409, $"The alias {alias.Item2} exists already.");
                    domain.Aliases.Add(alias);
                }
                else if (!domain.Aliases.Remove(alias))
                    return Fail(404, $"The alias {alias.Item2} is not found.");
                return Ok(message: "The aliases have been changed.");
            }

            case "protectionreport/set":
            {
                if (domain == null)
                    return NoDomain();
                if (FindUser(Arg("recipient")) is not { Role: "email" })
                    return Fail(404, $"User {Arg("recipient")} is not found.");
                domain.Reports[Arg("recipient")] = new JsonObject
                {
                    ["destination"] = Arg("destination").Length == 0 ? Arg("recipient") : Arg("destination"),
                    ["frequency"] = Arg("frequency"), ["language"] = Arg("language"), ["format"] = Arg("format"),
                    ["extraspamtable"] = Arg("extraspamtable"), ["template"] = "default",
                };
                return Ok(message: $"The protection report of {Arg("recipient")} has been enabled.");
            }
            case "protectionreport/remove":
                if (domain == null)
                    return NoDomain();
                return domain.Reports.Remove(Arg("recipient")) ? Ok(message: "The protection report has been disabled.") : Fail(404, "No protection report is set.");
            case "protectionreport/get":
                if (domain == null)
                    return NoDomain();
                return domain.Reports.TryGetValue(Arg("recipient"), out var report) ? Ok(report.DeepClone()) : Fail(404, "No protection report is set.");
            case "protectionreport/template":
                return domain == null ? NoDomain() : Ok($"Protection report of {domain.Name}: the messages held for you since the last report.");
        }
        return Fail(404, $"Unknown call {call}.");
    }
}
