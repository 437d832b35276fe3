// Plain stand-in of Zoom's Server-to-Server OAuth token endpoint (oauth/token) and REST API (v2/), see Zoom.Api.csproj:
// the calls that the Zoom connector's ZoomTokenService and ZoomApiClient make. A token is issued for the account's id
// to the client id and secret of the seed (Basic credentials; a wrong account id is refused with 400, wrong credentials
// with 401); the API takes only a token it issued. Users are listed by status (page_size, next_page_token), read by id
// or e-mail, made (a taken e-mail refused with 409), given a licence type (type 2, a paid seat, refused with 400 when
// the account's paid seats are all taken), activated or deactivated, and disassociated or deleted; Zoom Phone users are
// those whose seed names calling plans. The account comes from a seed file (the `Seed` setting, e.g. --Seed zoom.json:
// {"accountId":"acc1","clientId":"cid","clientSecret":"sec","paidSeats":2,"users":[{"email":"a@x.test","type":2,
// "callingPlans":[{"type":200,"name":"US/CA Metered"}]}]}); kept in memory for the life of the process.
// Start: dotnet run --project stubs/Zoom.Api --urls http://127.0.0.1:8160 --Seed <file> (then Connectors:Zoom:TokenEndpoint
// http://127.0.0.1:8160/oauth/token and Connectors:Zoom:ApiBaseUrl http://127.0.0.1:8160/v2).
using System.Text;
using System.Text.Json.Nodes;

namespace Zoom.Api;

public static class Program
{
    public static void Main(string[] args) => CreateApp(args).Run();

    public static WebApplication CreateApp(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        var account = new ZoomAccount();
        if (builder.Configuration["Seed"] is { Length: > 0 } seed)
            account.Load(File.ReadAllText(seed));
        builder.Services.AddSingleton(account);
        var app = builder.Build();

        app.MapPost("/oauth/token", (HttpRequest request, ZoomAccount acc, string? grant_type, string? account_id) => acc.Locked(() =>
        {
            var basic = request.Headers.Authorization.ToString();
            if (!basic.StartsWith("Basic ", StringComparison.Ordinal))
                return Results.Json(new { reason = "Invalid client_id or client_secret", error = "invalid_client" }, statusCode: 401);
            var pair = Encoding.UTF8.GetString(Convert.FromBase64String(basic[6..])).Split(':', 2);
            if ((acc.ClientId != null && pair[0] != acc.ClientId) || (acc.ClientSecret != null && (pair.Length < 2 || pair[1] != acc.ClientSecret)))
                return Results.Json(new { reason = "Invalid client_id or client_secret", error = "invalid_client" }, statusCode: 401);
            if (grant_type != "account_credentials" || string.IsNullOrEmpty(account_id) || account_id != acc.AccountId)
                return Results.Json(new { reason = "Invalid account_id", error = "invalid_request" }, statusCode: 400);
            var token = Guid.NewGuid().ToString("N");
            acc.Tokens.Add(token);
            return Results.Json(new
            {
                access_token = token, token_type = "bearer", expires_in = 3600,
                scope = "user:read:admin user:write:admin phone:read:admin", api_url = $"{request.Scheme}://{request.Host}",
            });
        }));

        var api = app.MapGroup("/v2");
        api.AddEndpointFilter(async (context, next) =>
        {
            var auth = context.HttpContext.Request.Headers.Authorization.ToString();
            var acc = context.HttpContext.RequestServices.GetRequiredService<ZoomAccount>();
            bool known;
            lock (acc.Tokens)
                known = auth.StartsWith("Bearer ", StringComparison.Ordinal) && acc.Tokens.Contains(auth[7..]);
            return known ? await next(context) : Results.Json(new { code = 124, message = "Invalid access token." }, statusCode: 401);
        });

        api.MapGet("/users", (ZoomAccount acc, int? page_size, string? status, string? next_page_token) => acc.Locked(() =>
        {
            var all = acc.Users.Where(u => u.Status == (status ?? "active")).ToList();
            var size = Math.Clamp(page_size ?? 30, 1, 300);
            var start = int.TryParse(next_page_token, out var s) ? s : 0;
            var page = all.Skip(start).Take(size).Select(u => u.Json()).ToArray();
            return Results.Json(new
            {
                page_size = size, total_records = all.Count, users = page,
                next_page_token = start + size < all.Count ? (start + size).ToString() : "",
            });
        }));
        api.MapGet("/users/{user}", (ZoomAccount acc, string user) =>
            acc.Locked(() => acc.Find(user) is { } u ? Results.Json(u.Json()) : NotFound()));
        api.MapPost("/users", (ZoomAccount acc, JsonObject body) => acc.Locked(() =>
        {
            var info = body["user_info"];
            var email = info?["email"]?.GetValue<string>();
            var action = body["action"]?.GetValue<string>();
            if (string.IsNullOrWhiteSpace(email) || action is not ("create" or "custCreate" or "autoCreate" or "ssoCreate"))
                return Results.Json(new { code = 300, message = "Validation Failed." }, statusCode: 400);
            if (acc.Find(email) != null)
                return Results.Json(new { code = 1005, message = $"User already in the account: {email}" }, statusCode: 409);
            var type = info!["type"]?.GetValue<int>() ?? 1;
            if (type == 2 && acc.PaidSeatsLeft <= 0)
                return NoSeat();
            var user = acc.Add(email, info["first_name"]?.GetValue<string>(), info["last_name"]?.GetValue<string>(), type,
                action == "create" ? "pending" : "active");
            return Results.Json(new { id = user.Id, email = user.Email, first_name = user.FirstName, last_name = user.LastName, type = user.Type }, statusCode: 201);
        }));
        api.MapMethods("/users/{user}", ["PATCH"], (ZoomAccount acc, string user, JsonObject body) => acc.Locked(() =>
        {
            if (acc.Find(user) is not { } u)
                return NotFound();
            if (body["type"]?.GetValue<int>() is { } type)
            {
                if (type is not (1 or 2))
                    return Results.Json(new { code = 300, message = "Invalid user type." }, statusCode: 400);
                if (type == 2 && u.Type != 2 && acc.PaidSeatsLeft <= 0)
                    return NoSeat();
                u.Type = type;
            }
            u.FirstName = body["first_name"]?.GetValue<string>() ?? u.FirstName;
            u.LastName = body["last_name"]?.GetValue<string>() ?? u.LastName;
            return Results.NoContent();
        }));
        api.MapPut("/users/{user}/status", (ZoomAccount acc, string user, JsonObject body) => acc.Locked(() =>
        {
            if (acc.Find(user) is not { } u)
                return NotFound();
            switch (body["action"]?.GetValue<string>())
            {
                case "activate":
                    u.Status = "active";
                    break;
                case "deactivate":
                    u.Status = "inactive";
                    break;
                default:
                    return Results.Json(new { code = 300, message = "Invalid action." }, statusCode: 400);
            }
            return Results.NoContent();
        }));
        // disassociate takes the user out of the account (its Zoom identity stays elsewhere); delete removes it. Either
        // way the account no longer lists it and its seat is free.
        api.MapDelete("/users/{user}", (ZoomAccount acc, string user, string? action) => acc.Locked(() =>
        {
            if (acc.Find(user) is not { } u)
                return NotFound();
            if (action is not (null or "disassociate" or "delete"))
                return Results.Json(new { code = 300, message = "Invalid action." }, statusCode: 400);
            acc.Users.Remove(u);
            return Results.NoContent();
        }));
        api.MapGet("/phone/users", (ZoomAccount acc, int? page_size, string? next_page_token) => acc.Locked(() =>
        {
            var all = acc.Users.Where(u => u.CallingPlans.Count > 0).ToList();
            var size = Math.Clamp(page_size ?? 30, 1, 100);
            var start = int.TryParse(next_page_token, out var s) ? s : 0;
            return Results.Json(new
            {
                page_size = size, total_records = all.Count,
                users = all.Skip(start).Take(size).Select(u => new { id = u.Id, email = u.Email, calling_plans = u.CallingPlans.Select(p => new { type = p.Type, name = p.Name }) }).ToArray(),
                next_page_token = start + size < all.Count ? (start + size).ToString() : "",
            });
        }));
        return app;
    }

    private static IResult NotFound() => Results.Json(new { code = 1001, message = "User does not exist." }, statusCode: 404);

    private static IResult NoSeat() =>
        Results.Json(new { code = 2034, message = "Your request was not accepted because the account has no paid licences left." }, statusCode: 400);
}

/// <summary>The one account: its credentials, its paid seats and its users.</summary>
public sealed class ZoomAccount
{
    private readonly object _lock = new();
    private int _next;
    public string AccountId { get; private set; } = "account";
    public string? ClientId { get; private set; }
    public string? ClientSecret { get; private set; }
    public int PaidSeats { get; private set; }
    public HashSet<string> Tokens { get; } = [];
    public List<ZoomUser> Users { get; } = [];

    /// <summary>Paid seats not held: every licensed user holds one, whatever its status.</summary>
    public int PaidSeatsLeft => PaidSeats - Users.Count(u => u.Type == 2);

    public void Load(string json)
    {
        var seed = JsonNode.Parse(json)!;
        AccountId = seed["accountId"]?.GetValue<string>() ?? AccountId;
        ClientId = seed["clientId"]?.GetValue<string>();
        ClientSecret = seed["clientSecret"]?.GetValue<string>();
        PaidSeats = seed["paidSeats"]?.GetValue<int>() ?? 0;
        foreach (var u in seed["users"]?.AsArray() ?? [])
        {
            var user = Add(u!["email"]!.GetValue<string>(), u["firstName"]?.GetValue<string>(), u["lastName"]?.GetValue<string>(),
                u["type"]?.GetValue<int>() ?? 1, u["status"]?.GetValue<string>() ?? "active");
            foreach (var p in u["callingPlans"]?.AsArray() ?? [])
                user.CallingPlans.Add((p!["type"]!.GetValue<int>(), p["name"]?.GetValue<string>() ?? ""));
        }
    }

    public ZoomUser Add(string email, string? firstName, string? lastName, int type, string status)
    {
        var user = new ZoomUser { Id = "z" + (++_next).ToString("D6"), Email = email, FirstName = firstName, LastName = lastName, Type = type, Status = status };
        Users.Add(user);
        return user;
    }

    /// <summary>A user by its id or its e-mail, as Zoom's users/{userId} takes either.</summary>
    public ZoomUser? Find(string idOrEmail) =>
        Users.FirstOrDefault(u => u.Id == idOrEmail || u.Email.Equals(idOrEmail, StringComparison.OrdinalIgnoreCase));

    public IResult Locked(Func<IResult> action)
    {
        lock (_lock)
            lock (Tokens)
                return action();
    }
}

public sealed class ZoomUser
{
    public string Id { get; init; } = "";
    public string Email { get; init; } = "";
    public string? FirstName { get; set; }
    public string? LastName { get; set; }
    public int Type { get; set; }
    public string Status { get; set; } = "active";
    public List<(int Type, string Name)> CallingPlans { get; } = [];

    public object Json() => new { id = Id, email = Email, first_name = FirstName ?? "", last_name = LastName ?? "", type = Type, status = Status };
}
