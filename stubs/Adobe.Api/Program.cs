// Plain stand-in of Adobe's IMS token endpoint (ims/token/v3) and User Management API (v2/usermanagement), see
// Adobe.Api.csproj: the calls that the Adobe connector's AdobeTokenService and AdobeUmapiClient make. A token (a JWT
// naming its client_id) is issued for the client credentials of the seed; the API takes only a token issued here, with
// the same client id as X-Api-Key, for the seed's organization. Product profiles (groups) are listed with their licence
// quota and member count, users with the profiles they are in (pages of `pageSize`, lastPage). The action endpoint runs
// each command's steps on the user it names (by e-mail): createEnterpriseID / createFederatedID (a taken
// address kept with ignoreIfAlreadyExists, refused without it), add / remove products (an add past a profile's quota is
// refused), remove "all", removeFromOrg (the user leaves the organization); a command that fails leaves its user as it
// was and is reported in errors (result partial or error). The organization comes from a seed file (the `Seed` setting,
// e.g. --Seed adobe.json: {"orgId":"ABC@AdobeOrg","clientId":"cid","clientSecret":"sec","profiles":[{"name":"All Apps",
// "product":"Creative Cloud All Apps","quota":2}],"users":[{"email":"ann@contoso.test","firstName":"Ann",
// "profiles":["All Apps"]}]}); kept in memory for the life of the process.
// Start: dotnet run --project stubs/Adobe.Api --urls http://127.0.0.1:8163 --Seed <file> (then Connectors:Adobe:TokenEndpoint
// http://127.0.0.1:8163/ims/token/v3 and Connectors:Adobe:UmapiBaseUrl http://127.0.0.1:8163).
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Adobe.Api;

public static class Program
{
    public static void Main(string[] args) => CreateApp(args).Run();

    public static WebApplication CreateApp(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        var org = new AdobeOrganization();
        if (builder.Configuration["Seed"] is { Length: > 0 } seed)
            org.Load(File.ReadAllText(seed));
        builder.Services.AddSingleton(org);
        var app = builder.Build();

        app.MapPost("/ims/token/v3", async (HttpRequest request, AdobeOrganization o) =>
        {
            var form = await request.ReadFormAsync();
            if (form["grant_type"] != "client_credentials")
                return Results.Json(new { error = "unsupported_grant_type" }, statusCode: 400);
            if (form["client_id"] != o.ClientId || form["client_secret"] != o.ClientSecret)
                return Results.Json(new { error = "invalid_client", error_description = "invalid client_id or client_secret" }, statusCode: 401);
            var scope = form["scope"].ToString();
            var token = Segment(new { alg = "none" }) + "." + Segment(new { client_id = o.ClientId, scope, @as = "ims-na1", jti = Guid.NewGuid() }) + ".";
            lock (o)
                o.Tokens.Add(token);
            return Results.Json(new { access_token = token, token_type = "bearer", expires_in = 86399 });
        });

        var api = app.MapGroup("/v2/usermanagement");
        api.AddEndpointFilter(async (context, next) =>
        {
            var request = context.HttpContext.Request;
            var o = context.HttpContext.RequestServices.GetRequiredService<AdobeOrganization>();
            var auth = request.Headers.Authorization.ToString();
            bool known;
            lock (o)
                known = auth.StartsWith("Bearer ", StringComparison.Ordinal) && o.Tokens.Contains(auth[7..]);
            if (!known)
                return Results.Json(new { error_code = "401013", message = "Oauth token is not valid" }, statusCode: 401);
            if (request.Headers["X-Api-Key"] != o.ClientId)
                return Results.Json(new { error_code = "403003", message = "Api Key is invalid" }, statusCode: 403);
            return (string?)request.RouteValues["orgId"] == o.OrgId
                ? await next(context)
                : Results.Json(new { error_code = "403023", message = "The organization is not one this credential manages" }, statusCode: 403);
        });

        api.MapGet("/groups/{orgId}/{page:int}", (AdobeOrganization o, int page) => o.Locked(() =>
        {
            var (items, last) = Page(o.Profiles, page, o.PageSize);
            return Results.Json(new
            {
                lastPage = last, result = "success",
                groups = items.Select(p => new
                {
                    groupName = p.Name, type = "PRODUCT_PROFILE", productName = p.Product,
                    licenseQuota = p.Quota?.ToString() ?? "UNLIMITED", memberCount = o.Users.Count(u => u.Profiles.Contains(p.Name)),
                }).ToArray(),
            });
        }));
        api.MapGet("/users/{orgId}/{page:int}", (AdobeOrganization o, int page) => o.Locked(() =>
        {
            var (items, last) = Page(o.Users, page, o.PageSize);
            return Results.Json(new
            {
                lastPage = last, result = "success",
                users = items.Select(u => new
                {
                    email = u.Email, username = u.Email, firstname = u.FirstName, lastname = u.LastName, status = "active",
                    type = u.Type, domain = u.Email.Split('@')[^1], groups = u.Profiles.ToArray(),
                }).ToArray(),
            });
        }));
        api.MapPost("/action/{orgId}", (AdobeOrganization o, JsonArray commands) => o.Locked(() =>
        {
            var errors = new List<object>();
            for (var i = 0; i < commands.Count; i++)
                if (o.Run(commands[i]!.AsObject()) is { } error)
                    errors.Add(new { index = i, step = error.Step, user = commands[i]!["user"]?.GetValue<string>(), errorCode = error.Code, message = error.Message });
            var completed = commands.Count - errors.Count;
            return Results.Json(new
            {
                completed, notCompleted = errors.Count, completedInTestMode = 0,
                result = errors.Count == 0 ? "success" : completed > 0 ? "partial" : "error", errors,
            });
        }));
        return app;
    }

    private static (List<T> Items, bool Last) Page<T>(List<T> all, int page, int size) =>
        (all.Skip(page * size).Take(size).ToList(), (page + 1) * size >= all.Count);

    private static string Segment(object value) =>
        Convert.ToBase64String(JsonSerializer.SerializeToUtf8Bytes(value)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
}

/// <summary>The one organization: its credentials, product profiles and users.</summary>
public sealed class AdobeOrganization
{
    public string OrgId { get; private set; } = "";
    public string ClientId { get; private set; } = "";
    public string ClientSecret { get; private set; } = "";
    public int PageSize { get; private set; } = 200;
    public HashSet<string> Tokens { get; } = [];
    public List<AdobeProfile> Profiles { get; } = [];
    public List<AdobeUser> Users { get; } = [];

    public void Load(string json)
    {
        var seed = JsonNode.Parse(json)!;
        OrgId = seed["orgId"]?.GetValue<string>() ?? "";
        ClientId = seed["clientId"]?.GetValue<string>() ?? "";
        ClientSecret = seed["clientSecret"]?.GetValue<string>() ?? "";
        PageSize = seed["pageSize"]?.GetValue<int>() ?? PageSize;
        foreach (var p in seed["profiles"]?.AsArray() ?? [])
            Profiles.Add(new AdobeProfile(p!["name"]!.GetValue<string>(), p["product"]?.GetValue<string>() ?? p["name"]!.GetValue<string>(), p["quota"]?.GetValue<int>()));
        foreach (var u in seed["users"]?.AsArray() ?? [])
        {
            var user = new AdobeUser { Email = u!["email"]!.GetValue<string>(), FirstName = u["firstName"]?.GetValue<string>() ?? "", LastName = u["lastName"]?.GetValue<string>() ?? "", Type = u["type"]?.GetValue<string>() ?? "enterpriseID" };
            user.Profiles.UnionWith((u["profiles"]?.AsArray() ?? []).Select(n => n!.GetValue<string>()));
            Users.Add(user);
        }
    }

    /// <summary>A user by its e-mail, which is also its user name here.</summary>
    public AdobeUser? Find(string key) => Users.FirstOrDefault(u => u.Email.Equals(key, StringComparison.OrdinalIgnoreCase));

    /// <summary>Runs one command's steps on a copy of its user and keeps the copy only when every step succeeded.</summary>
    public (string Step, string Code, string Message)? Run(JsonObject command)
    {
        var key = command["user"]?.GetValue<string>() ?? "";
        var existing = Find(key);
        var user = existing?.Copy();
        var steps = command["do"]?.AsArray() ?? [];
        for (var s = 0; s < steps.Count; s++)
        {
            var (verb, arg) = steps[s]!.AsObject().Single();
            switch (verb)
            {
                case "createEnterpriseID" or "createFederatedID":
                    if (user != null)
                    {
                        if (arg?["option"]?.GetValue<string>() == "ignoreIfAlreadyExists")
                            continue;
                        return (verb, "error.user.already_exists", $"User {key} already exists in the organization.");
                    }
                    user = new AdobeUser
                    {
                        Email = arg?["email"]?.GetValue<string>() ?? key, FirstName = arg?["firstname"]?.GetValue<string>() ?? "",
                        LastName = arg?["lastname"]?.GetValue<string>() ?? "", Type = verb == "createFederatedID" ? "federatedID" : "enterpriseID",
                    };
                    continue;
            }
            if (user == null)
                return (verb, "error.user.nonexistent", $"User {key} does not exist in the organization.");
            switch (verb)
            {
                case "add":
                    foreach (var name in (arg?["product"]?.AsArray() ?? []).Select(n => n!.GetValue<string>()))
                    {
                        if (Profiles.FirstOrDefault(p => p.Name.Equals(name, StringComparison.OrdinalIgnoreCase)) is not { } profile)
                            return (verb, "error.group.not_found", $"Product profile {name} was not found.");
                        if (user.Profiles.Add(profile.Name) && profile.Quota is { } quota && Users.Count(u => u != existing && u.Profiles.Contains(profile.Name)) + 1 > quota)
                            return (verb, "error.group.license_quota_exceeded", $"Product profile {profile.Name} has no licences left ({quota} of {quota} assigned).");
                    }
                    break;
                case "remove" when arg is JsonValue v && v.GetValue<string>() == "all":
                    user.Profiles.Clear();
                    break;
                case "remove":
                    foreach (var name in (arg?["product"]?.AsArray() ?? []).Select(n => n!.GetValue<string>()))
                        user.Profiles.RemoveWhere(p => p.Equals(name, StringComparison.OrdinalIgnoreCase));
                    break;
                case "removeFromOrg":
                    user = null;
                    break;
                default:
                    return (verb, "error.command.unknown", $"The step {verb} is not known.");
            }
        }
        var at = existing != null ? Users.IndexOf(existing) : Users.Count;
        if (existing != null)
            Users.RemoveAt(at);
        if (user != null)
            Users.Insert(at, user);
        return null;
    }

    public IResult Locked(Func<IResult> action)
    {
        lock (this)
            return action();
    }
}

public sealed record AdobeProfile(string Name, string Product, int? Quota);

public sealed class AdobeUser
{
    public string Email { get; init; } = "";
    public string FirstName { get; init; } = "";
    public string LastName { get; init; } = "";
    public string Type { get; init; } = "enterpriseID";
    public HashSet<string> Profiles { get; } = new(StringComparer.OrdinalIgnoreCase);

    public AdobeUser Copy()
    {
        var copy = new AdobeUser { Email = Email, FirstName = FirstName, LastName = LastName, Type = Type };
        copy.Profiles.UnionWith(Profiles);
        return copy;
    }
}
