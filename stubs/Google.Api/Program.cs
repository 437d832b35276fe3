// Plain stand-in of Google's OAuth token endpoint (token), the Admin SDK Directory API (admin/directory/v1/users), the
// Enterprise License Manager API (apps/licensing/v1), the Reseller API's subscriptions (apps/reseller/v1) and the Domain
// Shared Contacts API (m8/feeds, SharedContacts.cs), see
// Google.Api.csproj: the calls that the Google connector's GoogleTokenService and GoogleApiClient make with Drive and SSO
// off. A token is issued for a service account's signed assertion (JWT bearer grant) whose issuer is the seed's service
// account and whose subject is the seed's administrator (the RS256 signature is checked when the seed holds the account's
// public key); the APIs take only a token issued here. Users are listed, read by id or primary e-mail, made (a taken
// address refused with 409), suspended or restored, and deleted (with their licences); licences are listed per product,
// assigned (to a user named by id or e-mail; refused with 412 when the SKU's purchased seats are all taken) and released;
// the subscriptions give the seats purchased per SKU. The tenant comes from a seed file (the `Seed` setting, e.g.
// --Seed google.json: {"domain":"contoso.test","serviceAccountEmail":"sa@p.iam.gserviceaccount.com",
// "adminEmail":"admin@contoso.test","publicKey":"-----BEGIN PUBLIC KEY-----...","subscriptions":[{"skuId":"1010020028",
// "seats":2}],"users":[{"email":"ann@contoso.test","givenName":"Ann","familyName":"Ames","skus":["1010020028"]}]});
// kept in memory for the life of the process.
// Start: dotnet run --project stubs/Google.Api --urls http://127.0.0.1:8161 --Seed <file> (then Connectors:Google:TokenEndpoint
// http://127.0.0.1:8161/token and Connectors:Google:DirectoryBaseUrl, LicensingBaseUrl, ResellerBaseUrl http://127.0.0.1:8161).
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace Google.Api;

public static class Program
{
    public const string WorkspaceProduct = "Google-Apps";

    public static void Main(string[] args) => CreateApp(args).Run();

    public static WebApplication CreateApp(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        var tenant = new GoogleTenant();
        if (builder.Configuration["Seed"] is { Length: > 0 } seed)
            tenant.Load(File.ReadAllText(seed));
        builder.Services.AddSingleton(tenant);
        var app = builder.Build();

        app.MapPost("/token", async (HttpRequest request, GoogleTenant t) =>
        {
            var form = await request.ReadFormAsync();
            if (form["grant_type"] == "refresh_token")
                return SharedContacts.Refresh(t, form) is { } refreshed ? Results.Json(new { access_token = refreshed, token_type = "Bearer", expires_in = 3599 })
                    : TokenError("invalid_grant", "Bad Request");
            if (form["grant_type"] != "urn:ietf:params:oauth:grant-type:jwt-bearer")
                return TokenError("unsupported_grant_type", "Invalid grant_type");
            var claims = t.Verify(form["assertion"].ToString());
            if (claims == null)
                return TokenError("invalid_grant", "Invalid JWT Signature.");
            if (!t.ServiceAccountEmail.Equals(claims["iss"]?.GetValue<string>(), StringComparison.OrdinalIgnoreCase))
                return TokenError("invalid_grant", "Invalid issuer: the service account is not known");
            if (!t.AdminEmail.Equals(claims["sub"]?.GetValue<string>(), StringComparison.OrdinalIgnoreCase))
                return TokenError("unauthorized_client", "Client is unauthorized to retrieve access tokens using this method, or client not authorized for any of the scopes requested.");
            var token = "ya29." + Guid.NewGuid().ToString("N");
            lock (t)
                t.Tokens.Add(token);
            return Results.Json(new { access_token = token, token_type = "Bearer", expires_in = 3599, scope = claims["scope"]?.GetValue<string>() ?? "" });
        });

        var api = app.MapGroup("");
        api.AddEndpointFilter(async (context, next) =>
        {
            var auth = context.HttpContext.Request.Headers.Authorization.ToString();
            var t = context.HttpContext.RequestServices.GetRequiredService<GoogleTenant>();
            bool known;
            lock (t)
                known = auth.StartsWith("Bearer ", StringComparison.Ordinal) && t.Tokens.Contains(auth[7..]);
            return known ? await next(context) : Error(401, "Request had invalid authentication credentials.");
        });

        var users = api.MapGroup("/admin/directory/v1/users");
        users.MapGet("", (GoogleTenant t, string? customer, int? maxResults, string? pageToken) => t.Locked(() =>
        {
            if (customer != "my_customer")
                return Error(400, "Bad Request");
            var (page, next) = Page(t.Users, maxResults ?? 100, 500, pageToken);
            return Results.Json(new { kind = "admin#directory#users", users = page.Select(u => u.Json()).ToArray(), nextPageToken = next });
        }));
        users.MapGet("{key}", (GoogleTenant t, string key) =>
            t.Locked(() => t.Find(key) is { } u ? Results.Json(u.Json()) : Error(404, "Resource Not Found: userKey")));
        users.MapPost("", (GoogleTenant t, JsonObject body) => t.Locked(() =>
        {
            var email = body["primaryEmail"]?.GetValue<string>();
            var given = body["name"]?["givenName"]?.GetValue<string>();
            var family = body["name"]?["familyName"]?.GetValue<string>();
            if (string.IsNullOrWhiteSpace(email) || string.IsNullOrWhiteSpace(given) || string.IsNullOrWhiteSpace(family) || body["password"] == null)
                return Error(400, "Invalid Input: primaryEmail, name and password are required");
            if (!email.EndsWith("@" + t.Domain, StringComparison.OrdinalIgnoreCase))
                return Error(400, "Invalid Input: the domain of primaryEmail is not a domain of this account");
            if (t.Find(email) != null)
                return Error(409, "Entity already exists.");
            var user = t.Add(email, given, family, false, body["orgUnitPath"]?.GetValue<string>() ?? "/");
            return Results.Json(user.Json(), statusCode: 201);
        }));
        users.MapMethods("{key}", ["PATCH", "PUT"], (GoogleTenant t, string key, JsonObject body) => t.Locked(() =>
        {
            if (t.Find(key) is not { } u)
                return Error(404, "Resource Not Found: userKey");
            if (body["suspended"] is { } suspended)
                u.Suspended = suspended.GetValue<bool>();
            return Results.Json(u.Json());
        }));
        users.MapDelete("{key}", (GoogleTenant t, string key) => t.Locked(() =>
        {
            if (t.Find(key) is not { } u)
                return Error(404, "Resource Not Found: userKey");
            t.Users.Remove(u);
            t.Licences.RemoveAll(l => l.Email.Equals(u.Email, StringComparison.OrdinalIgnoreCase));
            return Results.NoContent();
        }));

        var licensing = api.MapGroup("/apps/licensing/v1/product/{product}");
        licensing.MapGet("/users", (GoogleTenant t, string product, string? customerId, int? maxResults, string? pageToken) => t.Locked(() =>
        {
            if (!t.IsCustomer(customerId))
                return Error(404, "Customer does not exist.");
            var (page, next) = Page(t.Licences.Where(l => l.Product == product).ToList(), maxResults ?? 100, 1000, pageToken);
            return Results.Json(new { kind = "licensing#licenseAssignmentList", items = page.Select(l => l.Json()).ToArray(), nextPageToken = next });
        }));
        licensing.MapPost("/sku/{sku}/user", (GoogleTenant t, string product, string sku, JsonObject body) => t.Locked(() =>
        {
            if (t.Find(body["userId"]?.GetValue<string>() ?? "") is not { } u)
                return Error(404, "User does not exist.");
            if (t.Licences.Any(l => l.Product == product && l.Sku == sku && l.Email.Equals(u.Email, StringComparison.OrdinalIgnoreCase)))
                return Error(409, "User already has a license for the specified product and SKU.");
            if (t.SeatsLeft(product, sku) <= 0)
                return Error(412, "Not enough licenses available: all purchased seats of this SKU are assigned.");
            var licence = new GoogleLicence(product, sku, u.Email);
            t.Licences.Add(licence);
            return Results.Json(licence.Json());
        }));
        licensing.MapDelete("/sku/{sku}/user/{key}", (GoogleTenant t, string product, string sku, string key) => t.Locked(() =>
        {
            var email = t.Find(key)?.Email ?? key;
            var removed = t.Licences.RemoveAll(l => l.Product == product && l.Sku == sku && l.Email.Equals(email, StringComparison.OrdinalIgnoreCase));
            return removed > 0 ? Results.NoContent() : Error(404, "User does not have a license for specified sku and product");
        }));

        api.MapSharedContacts();

        api.MapGet("/apps/reseller/v1/customers/{customer}/subscriptions", (GoogleTenant t, string customer) => t.Locked(() =>
            !t.IsCustomer(customer) ? Error(404, "Customer does not exist.") : Results.Json(new
            {
                kind = "reseller#subscriptions",
                subscriptions = t.Subscriptions.Select(s => new
                {
                    kind = "reseller#subscription", customerId = t.Domain, skuId = s.Key, plan = new { planName = "ANNUAL_MONTHLY_PAY" },
                    seats = new { numberOfSeats = s.Value, licensedNumberOfSeats = t.Licences.Count(l => l.Product == WorkspaceProduct && l.Sku == s.Key) },
                    status = "ACTIVE",
                }).ToArray(),
            })));
        return app;
    }

    private static (List<T> Page, string? Next) Page<T>(List<T> all, int size, int max, string? pageToken)
    {
        size = Math.Clamp(size, 1, max);
        var start = int.TryParse(pageToken, out var s) ? s : 0;
        return (all.Skip(start).Take(size).ToList(), start + size < all.Count ? (start + size).ToString() : null);
    }

    private static IResult Error(int code, string message) =>
        Results.Json(new { error = new { code, message, errors = new[] { new { message, domain = "global" } } } }, statusCode: code);

    private static IResult TokenError(string error, string description) =>
        Results.Json(new { error, error_description = description }, statusCode: 400);
}

/// <summary>The one Workspace tenant: its domain, service account, administrator, subscriptions, users and licences.</summary>
public sealed class GoogleTenant
{
    private int _next;
    public string Domain { get; private set; } = "example.test";
    public string ServiceAccountEmail { get; private set; } = "";
    public string AdminEmail { get; private set; } = "";
    public string? PublicKey { get; private set; }
    public HashSet<string> Tokens { get; } = [];
    public Dictionary<string, int> Subscriptions { get; } = [];
    public List<GoogleUser> Users { get; } = [];
    public List<GoogleLicence> Licences { get; } = [];
    public List<GoogleContact> Contacts { get; } = [];
    public JsonObject? ContactsClient { get; private set; }

    public void Load(string json)
    {
        var seed = JsonNode.Parse(json)!;
        Domain = seed["domain"]?.GetValue<string>() ?? Domain;
        ServiceAccountEmail = seed["serviceAccountEmail"]?.GetValue<string>() ?? "";
        AdminEmail = seed["adminEmail"]?.GetValue<string>() ?? "";
        PublicKey = seed["publicKey"]?.GetValue<string>();
        foreach (var s in seed["subscriptions"]?.AsArray() ?? [])
            Subscriptions[s!["skuId"]!.GetValue<string>()] = s["seats"]?.GetValue<int>() ?? 0;
        ContactsClient = seed["contactsClient"]?.AsObject();
        foreach (var c in seed["sharedContacts"]?.AsArray() ?? [])
            AddContact(c!["email"]!.GetValue<string>(), c["givenName"]?.GetValue<string>() ?? "", c["familyName"]?.GetValue<string>() ?? "");
        foreach (var u in seed["users"]?.AsArray() ?? [])
        {
            var user = Add(u!["email"]!.GetValue<string>(), u["givenName"]?.GetValue<string>() ?? "", u["familyName"]?.GetValue<string>() ?? "",
                u["suspended"]?.GetValue<bool>() ?? false, "/");
            foreach (var sku in u["skus"]?.AsArray() ?? [])
                Licences.Add(new GoogleLicence(Program.WorkspaceProduct, sku!.GetValue<string>(), user.Email));
        }
    }

    public GoogleUser Add(string email, string givenName, string familyName, bool suspended, string orgUnitPath)
    {
        var user = new GoogleUser { Id = (100000000000000000000m + ++_next).ToString(), Email = email, GivenName = givenName, FamilyName = familyName, Suspended = suspended, OrgUnitPath = orgUnitPath, Created = DateTime.UtcNow };
        Users.Add(user);
        return user;
    }

    public GoogleContact AddContact(string email, string givenName, string familyName)
    {
        var contact = new GoogleContact((++_next).ToString("x12"), email, givenName, familyName);
        Contacts.Add(contact);
        return contact;
    }

    /// <summary>A user by its id or its primary e-mail, as the userKey of the Directory API takes either.</summary>
    public GoogleUser? Find(string key) =>
        Users.FirstOrDefault(u => u.Id == key || u.Email.Equals(key, StringComparison.OrdinalIgnoreCase));

    public bool IsCustomer(string? customer) => customer == "my_customer" || string.Equals(customer, Domain, StringComparison.OrdinalIgnoreCase);

    /// <summary>Seats of a Workspace SKU not assigned; a SKU that no subscription names has none.</summary>
    public int SeatsLeft(string product, string sku) =>
        product == Program.WorkspaceProduct && Subscriptions.TryGetValue(sku, out var seats)
            ? seats - Licences.Count(l => l.Product == product && l.Sku == sku)
            : 0;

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

public sealed class GoogleUser
{
    public string Id { get; init; } = "";
    public string Email { get; init; } = "";
    public string GivenName { get; init; } = "";
    public string FamilyName { get; init; } = "";
    public bool Suspended { get; set; }
    public string OrgUnitPath { get; init; } = "/";
    public DateTime Created { get; init; }

    public object Json() => new
    {
        kind = "admin#directory#user", id = Id, primaryEmail = Email, name = new { givenName = GivenName, familyName = FamilyName, fullName = $"{GivenName} {FamilyName}" },
        suspended = Suspended, archived = false, orgUnitPath = OrgUnitPath, creationTime = Created.ToString("o"), lastLoginTime = "1970-01-01T00:00:00.000Z",
    };
}

public sealed record GoogleLicence(string Product, string Sku, string Email)
{
    public object Json() => new { kind = "licensing#licenseAssignment", productId = Product, skuId = Sku, userId = Email, selfLink = "" };
}
