// Plain stand-in of Anthropic's Admin API (v1/organizations/...), see Claude.Api.csproj: the calls that the Claude
// connector's ClaudeOrganizationContextService and ClaudeAdminApiClient make. Every request needs the seed's Admin API key
// in x-api-key and an anthropic-version header. The organization (me) is the seed's; members are listed (limit,
// after_id, email), read by id, re-roled and removed (an owner, primary owner or membership admin refused); invitations
// are listed, made (an address already a member or invited refused, and any past the organization's seats: members and
// pending invitations each hold one) and withdrawn; groups (rbac_groups) and workspaces are the seed's; the cost report
// has no data, as nothing is used here. The organization comes from a seed file (the `Seed` setting, e.g. --Seed
// claude.json: {"id":"org-1","name":"Contoso","adminKey":"sk-ant-admin01-x","seats":3,"groups":["Engineering"],
// "workspaces":["Default"],"members":[{"email":"owner@contoso.test","name":"Olga Owner","role":"primary_owner"}]});
// kept in memory for the life of the process.
// Start: dotnet run --project stubs/Claude.Api --urls http://127.0.0.1:8164 --Seed <file> (then Connectors:Claude:ApiBaseUrl
// http://127.0.0.1:8164).
using System.Text.Json.Nodes;

namespace Claude.Api;

public static class Program
{
    private static readonly string[] Administrative = ["owner", "primary_owner", "membership_admin"];
    private static readonly string[] Roles = ["user", "managed", "developer", "billing", "admin", "claude_code_user", .. Administrative];

    public static void Main(string[] args) => CreateApp(args).Run();

    public static WebApplication CreateApp(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        var org = new ClaudeOrganization();
        if (builder.Configuration["Seed"] is { Length: > 0 } seed)
            org.Load(File.ReadAllText(seed));
        builder.Services.AddSingleton(org);
        var app = builder.Build();

        var api = app.MapGroup("/v1/organizations");
        api.AddEndpointFilter(async (context, next) =>
        {
            var request = context.HttpContext.Request;
            var o = context.HttpContext.RequestServices.GetRequiredService<ClaudeOrganization>();
            if (string.IsNullOrEmpty(request.Headers["x-api-key"]) || request.Headers["x-api-key"] != o.AdminKey)
                return Error(401, "authentication_error", "invalid x-api-key");
            if (string.IsNullOrEmpty(request.Headers["anthropic-version"]))
                return Error(400, "invalid_request_error", "anthropic-version: header is required");
            return await next(context);
        });

        api.MapGet("/me", (ClaudeOrganization o) => Results.Json(new { id = o.Id, type = "organization", name = o.Name }));

        api.MapGet("/users", (ClaudeOrganization o, int? limit, string? after_id, string? email) => o.Locked(() =>
            List(o.Members.Where(m => email == null || m.Email.Equals(email, StringComparison.OrdinalIgnoreCase)).ToList(), m => m.Id, m => m.Json(), limit, after_id)));
        api.MapGet("/users/{id}", (ClaudeOrganization o, string id) => o.Locked(() =>
            o.Member(id) is { } m ? Results.Json(m.Json()) : Error(404, "not_found_error", $"User {id} not found")));
        api.MapPost("/users/{id}", (ClaudeOrganization o, string id, JsonObject body) => o.Locked(() =>
        {
            if (o.Member(id) is not { } m)
                return Error(404, "not_found_error", $"User {id} not found");
            var role = body["role"]?.GetValue<string>();
            if (role is null || !Roles.Contains(role) || Administrative.Contains(role))
                return Error(400, "invalid_request_error", $"role: '{role}' can not be given through the API");
            if (Administrative.Contains(m.Role))
                return Error(400, "invalid_request_error", $"The role of a member with the '{m.Role}' role can not be changed through the API");
            m.Role = role;
            return Results.Json(m.Json());
        }));
        api.MapDelete("/users/{id}", (ClaudeOrganization o, string id) => o.Locked(() =>
        {
            if (o.Member(id) is not { } m)
                return Error(404, "not_found_error", $"User {id} not found");
            if (Administrative.Contains(m.Role))
                return Error(400, "invalid_request_error", $"A member with the '{m.Role}' role can not be removed through the API");
            o.Members.Remove(m);
            return Results.Json(new { id, type = "user_deleted" });
        }));

        api.MapGet("/invites", (ClaudeOrganization o, int? limit, string? after_id) => o.Locked(() =>
            List(o.Invites, i => i.Id, i => i.Json(), limit, after_id)));
        api.MapPost("/invites", (ClaudeOrganization o, JsonObject body) => o.Locked(() =>
        {
            var email = body["email"]?.GetValue<string>()?.Trim();
            var role = body["role"]?.GetValue<string>();
            if (string.IsNullOrEmpty(email) || !email.Contains('@'))
                return Error(400, "invalid_request_error", "email: a valid email address is required");
            if (role is null || !Roles.Contains(role) || Administrative.Contains(role))
                return Error(400, "invalid_request_error", $"role: '{role}' can not be given through the API");
            if (o.Members.Any(m => m.Email.Equals(email, StringComparison.OrdinalIgnoreCase)))
                return Error(400, "invalid_request_error", $"{email} is already a member of the organization");
            if (o.Invites.Any(i => i.Status == "pending" && i.Email.Equals(email, StringComparison.OrdinalIgnoreCase)))
                return Error(400, "invalid_request_error", $"{email} already has a pending invite");
            if (o.SeatsInUse >= o.Seats)
                return Error(400, "invalid_request_error", $"The organization has no seats left: all {o.Seats} are held by members and pending invites");
            foreach (var g in body["rbac_group_ids"]?.AsArray() ?? [])
                if (!o.Groups.ContainsKey(g!.GetValue<string>()))
                    return Error(404, "not_found_error", $"Group {g} not found");
            var invite = new ClaudeInvite { Id = "invite_" + Guid.NewGuid().ToString("N")[..24], Email = email, Role = role, InvitedAt = DateTime.UtcNow };
            o.Invites.Add(invite);
            return Results.Json(invite.Json());
        }));
        api.MapDelete("/invites/{id}", (ClaudeOrganization o, string id) => o.Locked(() =>
        {
            if (o.Invites.FirstOrDefault(i => i.Id == id) is not { } invite)
                return Error(404, "not_found_error", $"Invite {id} not found");
            o.Invites.Remove(invite);
            return Results.Json(new { id, type = "invite_deleted" });
        }));

        api.MapGet("/rbac_groups", (ClaudeOrganization o) =>
            Results.Json(new { data = o.Groups.Select(g => new { id = g.Key, type = "rbac_group", name = g.Value, source_type = "manual" }).ToArray(), next_page = (string?)null }));
        api.MapGet("/rbac_roles", () =>
            Results.Json(new { data = Roles.Select(r => new { id = "role_" + r, name = r }).ToArray(), next_page = (string?)null }));
        api.MapGet("/workspaces", (ClaudeOrganization o) =>
            Results.Json(new { data = o.Workspaces.Select(w => new { id = w.Key, type = "workspace", name = w.Value, archived_at = (string?)null }).ToArray(), has_more = false, last_id = o.Workspaces.Keys.LastOrDefault() }));
        api.MapGet("/analytics/{report}", () => Results.Json(new { data = Array.Empty<object>(), next_page = (string?)null, data_refreshed_at = (string?)null }));
        return app;
    }

    /// <summary>A page of a list endpoint, after the item <paramref name="afterId"/> names.</summary>
    private static IResult List<T>(List<T> all, Func<T, string> id, Func<T, object> json, int? limit, string? afterId)
    {
        var start = afterId == null ? 0 : all.FindIndex(x => id(x) == afterId) + 1;
        var page = all.Skip(start).Take(Math.Clamp(limit ?? 20, 1, 1000)).ToList();
        return Results.Json(new
        {
            data = page.Select(json).ToArray(), has_more = start + page.Count < all.Count,
            first_id = page.Count > 0 ? id(page[0]) : null, last_id = page.Count > 0 ? id(page[^1]) : null,
        });
    }

    private static IResult Error(int status, string type, string message) =>
        Results.Json(new { type = "error", error = new { type, message } }, statusCode: status);
}

/// <summary>The one organization: its key, seats, groups, workspaces, members and invitations.</summary>
public sealed class ClaudeOrganization
{
    public string Id { get; private set; } = "org";
    public string Name { get; private set; } = "";
    public string AdminKey { get; private set; } = "";
    public int Seats { get; private set; }
    public Dictionary<string, string> Groups { get; } = [];
    public Dictionary<string, string> Workspaces { get; } = [];
    public List<ClaudeMember> Members { get; } = [];
    public List<ClaudeInvite> Invites { get; } = [];

    /// <summary>Members and pending invitations each hold a seat.</summary>
    public int SeatsInUse => Members.Count + Invites.Count(i => i.Status == "pending");

    public void Load(string json)
    {
        var seed = JsonNode.Parse(json)!;
        Id = seed["id"]?.GetValue<string>() ?? Id;
        Name = seed["name"]?.GetValue<string>() ?? "";
        AdminKey = seed["adminKey"]?.GetValue<string>() ?? "";
        Seats = seed["seats"]?.GetValue<int>() ?? 0;
        var n = 0;
        foreach (var g in seed["groups"]?.AsArray() ?? [])
            Groups[$"rbac_group_{++n:D6}"] = g!.GetValue<string>();
        foreach (var w in seed["workspaces"]?.AsArray() ?? [])
            Workspaces[$"wrkspc_{++n:D6}"] = w!.GetValue<string>();
        foreach (var m in seed["members"]?.AsArray() ?? [])
            Members.Add(new ClaudeMember
            {
                Id = $"user_{++n:D6}", Email = m!["email"]!.GetValue<string>(), Name = m["name"]?.GetValue<string>() ?? "",
                Role = m["role"]?.GetValue<string>() ?? "user", AddedAt = DateTime.UtcNow,
            });
    }

    public ClaudeMember? Member(string id) => Members.FirstOrDefault(m => m.Id == id);

    public IResult Locked(Func<IResult> action)
    {
        lock (this)
            return action();
    }
}

public sealed class ClaudeMember
{
    public string Id { get; init; } = "";
    public string Email { get; init; } = "";
    public string Name { get; init; } = "";
    public string Role { get; set; } = "user";
    public DateTime AddedAt { get; init; }

    public object Json() => new { id = Id, type = "user", email = Email, name = Name, role = Role, added_at = AddedAt.ToString("o") };
}

public sealed class ClaudeInvite
{
    public string Id { get; init; } = "";
    public string Email { get; init; } = "";
    public string Role { get; init; } = "user";
    public string Status { get; init; } = "pending";
    public DateTime InvitedAt { get; init; }

    public object Json() => new
    {
        id = Id, type = "invite", email = Email, role = Role, status = Status,
        invited_at = InvitedAt.ToString("o"), expires_at = InvitedAt.AddDays(21).ToString("o"),
    };
}
