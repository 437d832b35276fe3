// Plain stand-in of Keeper's SCIM provisioning service (api/rest/scim/v2/{node}/Users), see Keeper.Scim.csproj: the
// calls that the Keeper connector's KeeperScimClient makes (a node's people listed by page, one read by id, one made,
// one locked or unlocked by PATCH of "active"). The organization comes from a seed file (the `Seed` setting, e.g.
// --Seed keeper.json: {"token":"scim-token","licences":5,"domains":["contoso.test"],
// "nodes":{"1001":[{"email":"ann@contoso.test","givenName":"Ann","active":true}]}}): a request must carry its token
// (401 otherwise), a node it doesn't name is unknown (404), a person is made only on its reserved domains (412), while
// licences are left (428) and where the address isn't in use yet (409). Kept in memory for the life of the process.
// Start: dotnet run --project stubs/Keeper.Scim --urls http://127.0.0.1:8166 --Seed <file> (then Connectors:Keeper:BaseUrl
// http://127.0.0.1:8166).
using System.Text.Json.Nodes;

namespace Keeper.Scim;

public static class Program
{
    public static void Main(string[] args) => CreateApp(args).Run();

    public static WebApplication CreateApp(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        var keeper = new KeeperOrganization(builder.Configuration["Seed"] is { Length: > 0 } seed ? File.ReadAllText(seed) : "{}");
        builder.Services.AddSingleton(keeper);
        var app = builder.Build();
        app.Use(async (context, next) =>
        {
            if (context.Request.Headers.Authorization.ToString() != "Bearer " + keeper.Token)
                await Results.Json(Error("Invalid or missing bearer token"), statusCode: 401).ExecuteAsync(context);
            else
                await next();
        });

        var users = app.MapGroup("/api/rest/scim/v2/{node}/Users");
        users.MapGet("", (string node, int? startIndex, int? count) => keeper.Locked(node, people =>
        {
            var page = people.Skip(Math.Max(1, startIndex ?? 1) - 1).Take(Math.Max(0, count ?? 100)).Select(u => u.Scim()).ToArray();
            // SCIM names the list "Resources", which the web defaults would write as "resources".
            return Results.Json(new { schemas = new[] { "urn:ietf:params:scim:api:messages:2.0:ListResponse" }, totalResults = people.Count, itemsPerPage = page.Length, startIndex = startIndex ?? 1, Resources = page },
                new System.Text.Json.JsonSerializerOptions());
        }));
        users.MapGet("{id}", (string node, string id) => keeper.Locked(node, people =>
            people.FirstOrDefault(u => u.Id == id) is { } user ? Results.Json(user.Scim()) : Results.Json(Error("User not found"), statusCode: 404)));
        users.MapPost("", (string node, JsonObject body) => keeper.Locked(node, people =>
        {
            var email = body["userName"]?.GetValue<string>() ?? "";
            if (!email.Contains('@'))
                return Results.Json(Error("userName must be an email address"), statusCode: 400);
            if (keeper.Nodes.Values.SelectMany(n => n).Any(u => u.Email.Equals(email, StringComparison.OrdinalIgnoreCase)))
                return Results.Json(Error("Email already in use"), statusCode: 409);
            if (!keeper.Domains.Contains(email.Split('@')[^1], StringComparer.OrdinalIgnoreCase))
                return Results.Json(Error("Domain is not reserved"), statusCode: 412);
            if (keeper.Nodes.Values.Sum(n => n.Count(u => u.Active)) >= keeper.Licences)
                return Results.Json(Error("No licenses available"), statusCode: 428);
            var user = keeper.Add(people, email, body["name"]?["givenName"]?.GetValue<string>(), body["name"]?["familyName"]?.GetValue<string>(), true);
            return Results.Json(user.Scim(), statusCode: 201);
        }));
        users.MapPatch("{id}", (string node, string id, JsonObject body) => keeper.Locked(node, people =>
        {
            if (people.FirstOrDefault(u => u.Id == id) is not { } user)
                return Results.Json(Error("User not found"), statusCode: 404);
            foreach (var op in body["Operations"]?.AsArray() ?? [])
                if (op?["path"]?.GetValue<string>() == "active")
                    user.Active = op["value"]?.GetValue<bool>() ?? user.Active;
            return Results.Json(user.Scim());
        }));
        return app;
    }

    private static object Error(string detail) =>
        new { schemas = new[] { "urn:ietf:params:scim:api:messages:2.0:Error" }, detail };
}

/// <summary>The one Keeper organization: its token, licences, reserved domains and its nodes' people.</summary>
public sealed class KeeperOrganization
{
    private readonly object _lock = new();
    private int _next;
    public string Token { get; }
    public int Licences { get; }
    public string[] Domains { get; }
    public Dictionary<string, List<KeeperUser>> Nodes { get; } = [];

    public KeeperOrganization(string json)
    {
        var seed = JsonNode.Parse(json)!;
        Token = seed["token"]?.GetValue<string>() ?? "";
        Licences = seed["licences"]?.GetValue<int>() ?? int.MaxValue;
        Domains = seed["domains"]?.AsArray().Select(d => d!.GetValue<string>()).ToArray() ?? [];
        foreach (var (node, people) in seed["nodes"]?.AsObject() ?? [])
        {
            Nodes[node] = [];
            foreach (var u in people!.AsArray())
                Add(Nodes[node], u!["email"]!.GetValue<string>(), u["givenName"]?.GetValue<string>(), u["familyName"]?.GetValue<string>(), u["active"]?.GetValue<bool>() ?? true);
        }
    }

    public KeeperUser Add(List<KeeperUser> people, string email, string? givenName, string? familyName, bool active)
    {
        var user = new KeeperUser { Id = (++_next).ToString(), Email = email, GivenName = givenName, FamilyName = familyName, Active = active, Created = DateTime.UtcNow };
        people.Add(user);
        return user;
    }

    public IResult Locked(string node, Func<List<KeeperUser>, IResult> action)
    {
        lock (_lock)
            return Nodes.TryGetValue(node, out var people) ? action(people) : Results.Json(new { detail = $"Node {node} not found" }, statusCode: 404);
    }
}

public sealed class KeeperUser
{
    public string Id { get; init; } = "";
    public string Email { get; init; } = "";
    public string? GivenName { get; init; }
    public string? FamilyName { get; init; }
    public bool Active { get; set; }
    public DateTime Created { get; init; }

    public object Scim() => new
    {
        schemas = new[] { "urn:ietf:params:scim:schemas:core:2.0:User" },
        id = Id, userName = Email, active = Active,
        name = new { givenName = GivenName, familyName = FamilyName },
        emails = new[] { new { value = Email, primary = true } },
        meta = new { created = Created.ToString("o") },
    };
}
