// Plain stand-in of Slack's Web API (api/) and SCIM API (scim/v2/), see Slack.Api.csproj: the calls that the Slack
// connector's SlackApiClient makes to read a workspace (auth.test, users.list, team.billing.info, team.billableInfo)
// and to provision its people (SCIM Users: listed, found by email or id, made, reactivated by PATCH, deactivated by
// DELETE). The workspace (team id, name, plan) and any people already in it come from a seed file (the `Seed` setting,
// e.g. --Seed slack.json: {"teamId":"T1","team":"Acme","plan":"plus","users":[{"email":"a@acme.test","givenName":"Ann"}]});
// people made through SCIM join them. Kept in memory for the life of the process; a request without a Bearer token is
// refused (not_authed), its value is not checked.
// Start: dotnet run --project stubs/Slack.Api --urls http://127.0.0.1:8158 --Seed <file> (then Connectors:Slack:ApiBaseUrl
// http://127.0.0.1:8158/api and Connectors:Slack:ScimBaseUrl http://127.0.0.1:8158/scim/v2).
using System.Text.Json;
using System.Text.Json.Nodes;

namespace Slack.Api;

public static class Program
{
    public static void Main(string[] args) => CreateApp(args).Run();

    public static WebApplication CreateApp(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        var workspace = new SlackWorkspace();
        if (builder.Configuration["Seed"] is { Length: > 0 } seed)
            workspace.Load(File.ReadAllText(seed));
        builder.Services.AddSingleton(workspace);
        var app = builder.Build();
        app.Use(async (context, next) =>
        {
            if (!context.Request.Headers.Authorization.ToString().StartsWith("Bearer ", StringComparison.Ordinal))
                await (context.Request.Path.StartsWithSegments("/scim")
                    ? Results.Json(ScimError("Unauthorized"), statusCode: 401)
                    : Results.Json(new { ok = false, error = "not_authed" })).ExecuteAsync(context);
            else
                await next();
        });

        // Web API: GET with a query string or POST with a form; every answer is HTTP 200 with "ok".
        app.MapMethods("/api/{method}", ["GET", "POST"], (SlackWorkspace ws, string method) => ws.Locked(() => method switch
        {
            "auth.test" => Results.Json(new { ok = true, team_id = ws.TeamId, team = ws.Team, url = $"https://{ws.Team}.slack.test/", user = "admin", user_id = "U0" }),
            "users.list" => Results.Json(new
            {
                ok = true,
                members = ws.Users.Select(u => new
                {
                    id = u.Id, name = u.UserName, deleted = !u.Active, is_bot = false,
                    profile = new { email = u.Email, first_name = u.GivenName ?? "", last_name = u.FamilyName ?? "" },
                }).ToArray(),
                response_metadata = new { next_cursor = "" },
            }),
            "team.billing.info" => Results.Json(new { ok = true, plan = ws.Plan }),
            "team.billableInfo" => Results.Json(new
            {
                ok = true,
                billable_info = ws.Users.ToDictionary(u => u.Id, u => new { billing_active = u.Active }),
                response_metadata = new { next_cursor = "" },
            }),
            _ => Results.Json(new { ok = false, error = "unknown_method" }),
        }));

        var scim = app.MapGroup("/scim/v2/Users");
        scim.MapGet("", (SlackWorkspace ws, string? filter, int? startIndex, int? count) => ws.Locked(() =>
        {
            var users = ws.Users.AsEnumerable();
            // The one filter the connector sends: email eq "address".
            if (filter != null)
            {
                var email = filter.StartsWith("email eq ", StringComparison.OrdinalIgnoreCase) ? filter[9..].Trim().Trim('"').Replace("\\\"", "\"") : null;
                users = users.Where(u => email != null && u.Email.Equals(email, StringComparison.OrdinalIgnoreCase));
            }
            var all = users.ToList();
            var page = all.Skip(Math.Max(1, startIndex ?? 1) - 1).Take(Math.Max(0, count ?? 100)).Select(u => u.Scim()).ToArray();
            return Results.Json(new { schemas = new[] { "urn:ietf:params:scim:api:messages:2.0:ListResponse" }, totalResults = all.Count, itemsPerPage = page.Length, startIndex = startIndex ?? 1, Resources = page });
        }));
        scim.MapGet("{id}", (SlackWorkspace ws, string id) =>
            ws.Locked(() => ws.Find(id) is { } u ? Results.Json(u.Scim()) : Results.Json(ScimError("User not found"), statusCode: 404)));
        scim.MapPost("", (SlackWorkspace ws, JsonObject body) => ws.Locked(() =>
        {
            var email = body["emails"]?.AsArray().Select(e => e?["value"]?.GetValue<string>()).FirstOrDefault(v => !string.IsNullOrEmpty(v));
            var userName = body["userName"]?.GetValue<string>();
            if (string.IsNullOrEmpty(email) || string.IsNullOrEmpty(userName))
                return Results.Json(ScimError("userName and an email are required"), statusCode: 400);
            if (ws.Users.Any(u => u.Email.Equals(email, StringComparison.OrdinalIgnoreCase) || u.UserName == userName))
                return Results.Json(ScimError("A user with this email or userName already exists"), statusCode: 409);
            var user = ws.Add(email, userName, body["name"]?["givenName"]?.GetValue<string>(), body["name"]?["familyName"]?.GetValue<string>(),
                body["active"]?.GetValue<bool>() ?? true);
            return Results.Json(user.Scim(), statusCode: 201);
        }));
        scim.MapPatch("{id}", (SlackWorkspace ws, string id, JsonObject body) => ws.Locked(() =>
        {
            if (ws.Find(id) is not { } user)
                return Results.Json(ScimError("User not found"), statusCode: 404);
            foreach (var op in body["Operations"]?.AsArray() ?? [])
                if (op?["path"]?.GetValue<string>() == "active")
                    user.Active = op["value"]?.GetValue<bool>() ?? user.Active;
            return Results.Json(user.Scim());
        }));
        scim.MapDelete("{id}", (SlackWorkspace ws, string id) => ws.Locked(() =>
        {
            if (ws.Find(id) is not { } user)
                return Results.Json(ScimError("User not found"), statusCode: 404);
            user.Active = false;
            return Results.NoContent();
        }));
        return app;
    }

    private static object ScimError(string description) =>
        new { schemas = new[] { "urn:ietf:params:scim:api:messages:2.0:Error" }, Errors = new { description, code = 0 } };
}

/// <summary>The one workspace and its people.</summary>
public sealed class SlackWorkspace
{
    private readonly object _lock = new();
    public string TeamId { get; private set; } = "T0";
    public string Team { get; private set; } = "";
    public string Plan { get; private set; } = "";
    public List<SlackUser> Users { get; } = [];

    public void Load(string json)
    {
        var seed = JsonNode.Parse(json)!;
        TeamId = seed["teamId"]?.GetValue<string>() ?? TeamId;
        Team = seed["team"]?.GetValue<string>() ?? Team;
        Plan = seed["plan"]?.GetValue<string>() ?? Plan;
        foreach (var u in seed["users"]?.AsArray() ?? [])
        {
            var email = u!["email"]!.GetValue<string>();
            Add(email, u["userName"]?.GetValue<string>() ?? email.Split('@')[0], u["givenName"]?.GetValue<string>(),
                u["familyName"]?.GetValue<string>(), u["active"]?.GetValue<bool>() ?? true);
        }
    }

    public SlackUser Add(string email, string userName, string? givenName, string? familyName, bool active)
    {
        var user = new SlackUser { Id = "U" + (Users.Count + 1).ToString("D8"), Email = email, UserName = userName, GivenName = givenName, FamilyName = familyName, Active = active, Created = DateTime.UtcNow };
        Users.Add(user);
        return user;
    }

    public SlackUser? Find(string id) => Users.FirstOrDefault(u => u.Id == id);

    public IResult Locked(Func<IResult> action)
    {
        lock (_lock)
            return action();
    }
}

public sealed class SlackUser
{
    public string Id { get; init; } = "";
    public string Email { get; init; } = "";
    public string UserName { get; init; } = "";
    public string? GivenName { get; init; }
    public string? FamilyName { get; init; }
    public bool Active { get; set; }
    public DateTime Created { get; init; }

    public object Scim() => new
    {
        schemas = new[] { "urn:ietf:params:scim:schemas:core:2.0:User" },
        id = Id, userName = UserName, active = Active,
        name = new { givenName = GivenName, familyName = FamilyName },
        emails = new[] { new { value = Email, primary = true } },
        meta = new { created = Created.ToString("o") },
    };
}
