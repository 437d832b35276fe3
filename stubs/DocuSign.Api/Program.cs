// Plain stand-in of DocuSign's account server (oauth/token, oauth/userinfo) and eSignature REST API (restapi/v2.1/accounts/
// {accountId}), see DocuSign.Api.csproj: the calls that the DocuSign connector's DocuSignTokenService,
// DocuSignAccountContextService and DocuSignApiClient make. A token is issued for a signed assertion (JWT bearer grant)
// whose issuer is the seed's integration key and whose subject is the id of an administrator of the account (the RS256
// signature is checked when the seed holds the key's public half; an administrator who has not consented is answered
// consent_required); the API takes only a token issued here. userinfo names the one account with this host as its
// base_uri; the account summary gives the plan and its seat cap, billing_plan the price per seat. Users are listed
// (start_position, count, email), read by id, made (ActivationSent; a taken address answered USER_ALREADY_EXISTS_IN_ACCOUNT,
// one past the seat cap ACCOUNT_LACKS_SEATS), closed (DELETE users) and reactivated (PUT users, refused past the seat cap
// too); a user holds a seat until closed. Permission profiles and groups are the seed's. The account comes from a seed
// file (the `Seed` setting, e.g. --Seed docusign.json: {"accountId":"1a2b...guid","accountName":"Contoso",
// "integrationKey":"ik","publicKey":"-----BEGIN PUBLIC KEY-----...","plan":"Business Pro","seats":3,"perSeatPrice":40,
// "permissionProfiles":["DocuSign Sender"],"groups":["Everyone"],"users":[{"userId":"guid","email":"admin@contoso.test",
// "userName":"Admin","admin":true}]}); kept in memory for the life of the process.
// Start: dotnet run --project stubs/DocuSign.Api --urls http://127.0.0.1:8162 --Seed <file> (then
// Connectors:DocuSign:ProductionAuthServer and DemoAuthServer http://127.0.0.1:8162).
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace DocuSign.Api;

public static class Program
{
    public static void Main(string[] args) => CreateApp(args).Run();

    public static WebApplication CreateApp(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        var account = new DocuSignAccount();
        if (builder.Configuration["Seed"] is { Length: > 0 } seed)
            account.Load(File.ReadAllText(seed));
        builder.Services.AddSingleton(account);
        var app = builder.Build();

        app.MapPost("/oauth/token", async (HttpRequest request, DocuSignAccount a) =>
        {
            var form = await request.ReadFormAsync();
            if (form["grant_type"] != "urn:ietf:params:oauth:grant-type:jwt-bearer")
                return Results.Json(new { error = "unsupported_grant_type" }, statusCode: 400);
            var claims = a.Verify(form["assertion"].ToString());
            if (claims == null || claims["iss"]?.GetValue<string>() != a.IntegrationKey)
                return Results.Json(new { error = "invalid_grant", error_description = "no_valid_keys_or_signatures" }, statusCode: 400);
            lock (a)
            {
                var admin = a.Users.FirstOrDefault(u => u.Admin && u.UserId.Equals(claims["sub"]?.GetValue<string>(), StringComparison.OrdinalIgnoreCase));
                if (admin == null || admin.Status == "Closed")
                    return Results.Json(new { error = "invalid_grant", error_description = "user_not_found" }, statusCode: 400);
                if (!admin.Consented)
                    return Results.Json(new { error = "consent_required" }, statusCode: 400);
                var token = Guid.NewGuid().ToString("N");
                a.Tokens[token] = admin;
                return Results.Json(new { access_token = token, token_type = "Bearer", expires_in = 3600, scope = claims["scope"]?.GetValue<string>() ?? "" });
            }
        });

        app.MapGet("/oauth/userinfo", (HttpRequest request, DocuSignAccount a) => a.Locked(() =>
            a.Caller(request) is not { } admin ? Unauthorized() : Results.Json(new
            {
                sub = admin.UserId, name = admin.UserName, email = admin.Email,
                accounts = new[] { new { account_id = a.AccountId, is_default = true, account_name = a.AccountName, base_uri = $"{request.Scheme}://{request.Host}" } },
            })));

        var api = app.MapGroup("/restapi/v2.1/accounts/{accountId}");
        api.AddEndpointFilter(async (context, next) =>
        {
            var a = context.HttpContext.RequestServices.GetRequiredService<DocuSignAccount>();
            bool known;
            lock (a)
                known = a.Caller(context.HttpContext.Request) != null;
            if (!known)
                return Unauthorized();
            return (string?)context.HttpContext.Request.RouteValues["accountId"] == a.AccountId
                ? await next(context)
                : Error(400, "ACCOUNT_NOT_AUTHORIZED", "The account is not one this user can reach.");
        });

        api.MapGet("", (DocuSignAccount a) => a.Locked(() => Results.Json(new
        {
            accountIdGuid = a.AccountId, accountName = a.AccountName, planName = a.Plan, currencyCode = "USD",
            seatsAllowed = a.Seats.ToString(), seatsInUse = a.SeatsInUse.ToString(),
        })));
        api.MapGet("/billing_plan", (DocuSignAccount a) => a.Locked(() =>
            Results.Json(new { billingPlan = new { planName = a.Plan, currencyCode = "USD", perSeatPrice = a.PerSeatPrice.ToString(System.Globalization.CultureInfo.InvariantCulture), paymentCycle = "monthly" } })));
        api.MapGet("/permission_profiles", (DocuSignAccount a) =>
            Results.Json(new { permissionProfiles = a.Profiles.Select(p => new { permissionProfileId = p.Key, permissionProfileName = p.Value }).ToArray() }));
        api.MapGet("/groups", (DocuSignAccount a) =>
            Results.Json(new { groups = a.Groups.Select(g => new { groupId = g.Key, groupName = g.Value }).ToArray() }));

        api.MapGet("/users", (DocuSignAccount a, int? start_position, int? count, string? email) => a.Locked(() =>
        {
            var all = a.Users.Where(u => email == null || u.Email.Equals(email, StringComparison.OrdinalIgnoreCase)).ToList();
            var start = Math.Max(0, start_position ?? 0);
            var page = all.Skip(start).Take(Math.Clamp(count ?? 100, 1, 100)).Select(u => u.Json(a)).ToArray();
            return Results.Json(new { users = page, resultSetSize = page.Length.ToString(), totalSetSize = all.Count.ToString(), startPosition = start.ToString(), endPosition = (start + page.Length - 1).ToString() });
        }));
        api.MapGet("/users/{userId}", (DocuSignAccount a, string userId) => a.Locked(() =>
            a.Find(userId) is { } u ? Results.Json(u.Json(a)) : Error(404, "USER_NOT_FOUND", "The user was not found.")));
        api.MapPost("/users", (DocuSignAccount a, JsonObject body) => a.Locked(() =>
        {
            var results = new JsonArray();
            foreach (var member in body["newUsers"]?.AsArray() ?? [])
            {
                var email = member?["email"]?.GetValue<string>();
                var userName = member?["userName"]?.GetValue<string>();
                if (string.IsNullOrWhiteSpace(email) || string.IsNullOrWhiteSpace(userName))
                    results.Add(ItemError(email, "INVALID_USERNAME_FOR_USER", "A user needs an email and a userName."));
                else if (a.Users.Any(u => u.Status != "Closed" && u.Email.Equals(email, StringComparison.OrdinalIgnoreCase)))
                    results.Add(ItemError(email, "USER_ALREADY_EXISTS_IN_ACCOUNT", "The user already exists in this account."));
                else if (a.SeatsInUse >= a.Seats)
                    results.Add(ItemError(email, "ACCOUNT_LACKS_SEATS", $"All {a.Seats} seats of the account are taken."));
                else
                {
                    var profile = member!["permissionProfileId"]?.GetValue<string>();
                    var user = a.Add(Guid.NewGuid().ToString(), email, userName, member["firstName"]?.GetValue<string>(), member["lastName"]?.GetValue<string>(),
                        "ActivationSent", profile != null && a.Profiles.ContainsKey(profile) ? profile : a.Profiles.Keys.FirstOrDefault(), false);
                    foreach (var g in member["groupList"]?.AsArray() ?? [])
                        if (g?["groupId"]?.GetValue<string>() is { } groupId && a.Groups.ContainsKey(groupId))
                            user.Groups.Add(groupId);
                    results.Add(JsonNode.Parse(System.Text.Json.JsonSerializer.Serialize(new { userId = user.UserId, email = user.Email, userName = user.UserName, userStatus = user.Status })));
                }
            }
            return Results.Json(new JsonObject { ["newUsers"] = results }, statusCode: 201);
        }));
        // Closing a user gives its seat back; the record stays, as Closed.
        api.MapDelete("/users", (DocuSignAccount a, [Microsoft.AspNetCore.Mvc.FromBody] JsonObject body) => a.Locked(() => Results.Json(new JsonObject
        {
            ["users"] = Each(a, body, u =>
            {
                u.Status = "Closed";
                return null;
            }),
        })));
        api.MapPut("/users", (DocuSignAccount a, JsonObject body) => a.Locked(() => Results.Json(new JsonObject
        {
            ["users"] = Each(a, body, u =>
            {
                if (u.Status != "Closed")
                    return null;
                if (a.SeatsInUse >= a.Seats)
                    return ("ACCOUNT_LACKS_SEATS", $"All {a.Seats} seats of the account are taken.");
                u.Status = "ActivationSent";
                return null;
            }),
        })));
        return app;
    }

    /// <summary>Runs <paramref name="change"/> on each user that the body's users list names; an error per unknown user.</summary>
    private static JsonArray Each(DocuSignAccount a, JsonObject body, Func<DocuSignUser, (string Code, string Message)?> change)
    {
        var results = new JsonArray();
        foreach (var item in body["users"]?.AsArray() ?? [])
        {
            var id = item?["userId"]?.GetValue<string>() ?? "";
            if (a.Find(id) is not { } user)
                results.Add(ItemError(null, "USER_NOT_FOUND", $"The user {id} was not found.", id));
            else if (change(user) is { } error)
                results.Add(ItemError(user.Email, error.Code, error.Message, id));
            else
                results.Add(JsonNode.Parse(System.Text.Json.JsonSerializer.Serialize(new { userId = user.UserId, email = user.Email, userStatus = user.Status })));
        }
        return results;
    }

    private static JsonNode ItemError(string? email, string code, string message, string? userId = null) =>
        JsonNode.Parse(System.Text.Json.JsonSerializer.Serialize(new { userId, email, errorDetails = new { errorCode = code, message } }))!;

    private static IResult Error(int status, string code, string message) => Results.Json(new { errorCode = code, message }, statusCode: status);

    private static IResult Unauthorized() => Error(401, "USER_AUTHENTICATION_FAILED", "The access token is not valid.");
}

/// <summary>The one account: its plan, seat cap, keys, permission profiles, groups and users.</summary>
public sealed class DocuSignAccount
{
    public string AccountId { get; private set; } = Guid.Empty.ToString();
    public string AccountName { get; private set; } = "";
    public string IntegrationKey { get; private set; } = "";
    public string? PublicKey { get; private set; }
    public string Plan { get; private set; } = "";
    public int Seats { get; private set; }
    public decimal PerSeatPrice { get; private set; }
    public Dictionary<string, string> Profiles { get; } = [];
    public Dictionary<string, string> Groups { get; } = [];
    public Dictionary<string, DocuSignUser> Tokens { get; } = [];
    public List<DocuSignUser> Users { get; } = [];

    /// <summary>Every user that is not closed holds a seat, invited or active.</summary>
    public int SeatsInUse => Users.Count(u => u.Status != "Closed");

    public void Load(string json)
    {
        var seed = JsonNode.Parse(json)!;
        AccountId = seed["accountId"]?.GetValue<string>() ?? AccountId;
        AccountName = seed["accountName"]?.GetValue<string>() ?? "";
        IntegrationKey = seed["integrationKey"]?.GetValue<string>() ?? "";
        PublicKey = seed["publicKey"]?.GetValue<string>();
        Plan = seed["plan"]?.GetValue<string>() ?? "";
        Seats = seed["seats"]?.GetValue<int>() ?? 0;
        PerSeatPrice = seed["perSeatPrice"]?.GetValue<decimal>() ?? 0m;
        var n = 0;
        foreach (var p in seed["permissionProfiles"]?.AsArray() ?? [])
            Profiles[(++n).ToString()] = p!.GetValue<string>();
        foreach (var g in seed["groups"]?.AsArray() ?? [])
            Groups[(++n).ToString()] = g!.GetValue<string>();
        foreach (var u in seed["users"]?.AsArray() ?? [])
            Add(u!["userId"]?.GetValue<string>() ?? Guid.NewGuid().ToString(), u["email"]!.GetValue<string>(), u["userName"]?.GetValue<string>() ?? "",
                u["firstName"]?.GetValue<string>(), u["lastName"]?.GetValue<string>(), u["status"]?.GetValue<string>() ?? "Active",
                Profiles.Keys.FirstOrDefault(), u["admin"]?.GetValue<bool>() ?? false, u["consented"]?.GetValue<bool>() ?? true);
    }

    public DocuSignUser Add(string userId, string email, string userName, string? firstName, string? lastName, string status, string? profileId, bool admin, bool consented = true)
    {
        var user = new DocuSignUser { UserId = userId, Email = email, UserName = userName, FirstName = firstName, LastName = lastName, Status = status, ProfileId = profileId, Admin = admin, Consented = consented, Created = DateTime.UtcNow };
        Users.Add(user);
        return user;
    }

    public DocuSignUser? Find(string userId) => Users.FirstOrDefault(u => u.UserId.Equals(userId, StringComparison.OrdinalIgnoreCase));

    /// <summary>The administrator whose token the request carries.</summary>
    public DocuSignUser? Caller(HttpRequest request)
    {
        var auth = request.Headers.Authorization.ToString();
        return auth.StartsWith("Bearer ", StringComparison.Ordinal) && Tokens.TryGetValue(auth[7..], out var admin) ? admin : null;
    }

    /// <summary>The claims of a compact RS256 JWT, its signature checked against the seed's public key where one is given.</summary>
    public JsonObject? Verify(string jwt)
    {
        var parts = jwt.Split('.');
        if (parts.Length != 3)
            return null;
        try
        {
            if (PublicKey != null)
            {
                using var rsa = RSA.Create();
                rsa.ImportFromPem(PublicKey);
                if (!rsa.VerifyData(Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]), Base64Url(parts[2]), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
                    return null;
            }
            return JsonNode.Parse(Base64Url(parts[1])) as JsonObject;
        }
        catch (Exception e) when (e is FormatException or CryptographicException or System.Text.Json.JsonException)
        {
            return null;
        }
    }

    private static byte[] Base64Url(string text)
    {
        var s = text.Replace('-', '+').Replace('_', '/');
        return Convert.FromBase64String(s.PadRight(s.Length + (4 - s.Length % 4) % 4, '='));
    }

    public IResult Locked(Func<IResult> action)
    {
        lock (this)
            return action();
    }
}

public sealed class DocuSignUser
{
    public string UserId { get; init; } = "";
    public string Email { get; init; } = "";
    public string UserName { get; init; } = "";
    public string? FirstName { get; init; }
    public string? LastName { get; init; }
    public string Status { get; set; } = "Active";
    public string? ProfileId { get; init; }
    public bool Admin { get; init; }
    public bool Consented { get; init; }
    public List<string> Groups { get; } = [];
    public DateTime Created { get; init; }

    public object Json(DocuSignAccount a) => new
    {
        userId = UserId, email = Email, userName = UserName, firstName = FirstName, lastName = LastName, userStatus = Status,
        userType = "CompanyUser", isAdmin = Admin ? "True" : "False", permissionProfileId = ProfileId,
        permissionProfileName = ProfileId != null && a.Profiles.TryGetValue(ProfileId, out var p) ? p : null,
        groupList = Groups.Select(g => new { groupId = g, groupName = a.Groups[g] }).ToArray(), createdDateTime = Created.ToString("o"),
    };
}
