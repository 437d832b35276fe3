// Plain stand-in of Microsoft's cloud (see MicrosoftCloud.Api.csproj) for the Microsoft Online provider: the sign-in
// (client credentials of the tenant's application, by secret or by a certificate's signed assertion, as MSAL and the
// provider's OAuth2Utils send them; the authority's discovery documents) and the Graph calls of the provider's user,
// licence, domain, guest and group paths (Graph.cs), over one tenant kept in a JSON file (Tenant.cs).
// Intune.cs answers the Intune, Windows Autopilot and conditional access calls that do more than a collection's.
// Start: dotnet run --project stubs/MicrosoftCloud.Api --urls http://127.0.0.1:5670 --Tenant <file>.json; Core.Server
// then reaches it with MicrosoftCloud__Login and MicrosoftCloud__Graph set to http://127.0.0.1:5670.
// Defender's incidents, sign-in logs and audit log queries (Security.cs; MicrosoftCloud__Security too), Secure Score and usage reports (Reports.cs).
// Service principals, consents and users' Teams apps (Applications.cs); authentication methods and Verified ID (Identity.cs).
// Azure.cs answers Resource Manager's subscriptions, PartnerCenter.cs the partner's refresh-token sign-in and Partner Center's /v1.
// PartnerSignIn.cs: the interactive sign-in (authorize page, the code redeemed, the id token's metadata and keys).
// AzureSettings.cs answers the Azure settings page's device registration policy.
// Pim.cs answers Privileged Identity Management's assignment requests of groups and Entra roles.
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.Json.Nodes;

namespace MicrosoftCloud.Api;

public static class Program
{
    public static void Main(string[] args) => CreateApp(args).Run();

    public static WebApplication CreateApp(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        var tenant = new Tenant(builder.Configuration["Tenant"]);
        builder.Services.AddSingleton(tenant);
        var app = builder.Build();

        // The authority's documents, which an OpenID client reads before it asks for a token.
        app.MapGet("/common/discovery/instance", (HttpRequest r) => Results.Json(new
        {
            tenant_discovery_endpoint = $"{Base(r)}/{tenant.Id}/v2.0/.well-known/openid-configuration",
            api_version = "1.1",
            metadata = new[] { new { preferred_network = r.Host.Value, preferred_cache = r.Host.Value, aliases = new[] { r.Host.Value } } },
        }));
        app.MapGet("/{name}/v2.0/.well-known/openid-configuration", (HttpRequest r, string name) => tenant.IsNamed(name) || name is "common" or "organizations"
            ? Results.Json(new
            {
                issuer = $"{Base(r)}/{tenant.Id}/v2.0",
                token_endpoint = $"{Base(r)}/{tenant.Id}/oauth2/v2.0/token",
                authorization_endpoint = $"{Base(r)}/{tenant.Id}/oauth2/v2.0/authorize",
                jwks_uri = $"{Base(r)}/{tenant.Id}/discovery/v2.0/keys",
                token_endpoint_auth_methods_supported = new[] { "client_secret_post", "private_key_jwt", "client_secret_basic" },
                tenant_region_scope = "EU",
            })
            : TokenError("invalid_tenant", $"AADSTS90002: Tenant '{name}' not found.", 400));

        // Client credentials (v2.0 takes a scope, v1 a resource): a token for the tenant's application.
        app.MapPost("/{name}/oauth2/v2.0/token", (HttpRequest r, string name) => Token(tenant, r, name));
        app.MapPost("/{name}/oauth2/token", (HttpRequest r, string name) => Token(tenant, r, name));

        Intune.Map(app, tenant);
        Security.Map(app, tenant);
        Reports.Map(app, tenant);
        Applications.Map(app, tenant);
        Identity.Map(app, tenant);
        Azure.Map(app, tenant);
        PartnerSignIn.Map(app, tenant);
        PartnerCenter.Map(app, tenant);
        AzureSettings.Map(app, tenant);
        Pim.Map(app, tenant);
        Graph.Map(app, tenant);
        return app;
    }

    private static string Base(HttpRequest r) => $"{r.Scheme}://{r.Host}";

    private static IResult TokenError(string error, string description, int status) =>
        Results.Json(new { error, error_description = description, error_codes = new[] { 0 } }, statusCode: status);

    private static async Task<IResult> Token(Tenant tenant, HttpRequest request, string name)
    {
        var form = await request.ReadFormAsync();
        var app = tenant.Application;
        var clientId = (string?)form["client_id"];
        if (!tenant.IsNamed(name))
            return TokenError("invalid_request", $"AADSTS90002: Tenant '{name}' not found.", 400);
        if ((string?)form["grant_type"] != "client_credentials")
            return TokenError("unsupported_grant_type", "AADSTS70003: The app requested an unsupported grant type.", 400);
        if (!string.Equals(clientId, (string?)app["appId"], StringComparison.OrdinalIgnoreCase))
            return TokenError("unauthorized_client", $"AADSTS700016: Application with identifier '{clientId}' was not found in the directory.", 400);
        var assertion = (string?)form["client_assertion"];
        var valid = assertion != null ? AssertionIsValid(assertion, clientId!, (string?)app["certificate"])
            : (string?)form["client_secret"] is { Length: > 0 } secret && secret == (string?)app["secret"];
        if (!valid)
            return TokenError("invalid_client", "AADSTS7000215: Invalid client secret provided.", 401);
        var token = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
        tenant.Locked(() => tenant.Tokens[token] = DateTime.UtcNow.AddHours(1));
        return Results.Json(new { token_type = "Bearer", expires_in = 3599, ext_expires_in = 3599, access_token = token });
    }

    /// <summary>A client assertion: a JWT that the application signed with its certificate, issued by and about itself.</summary>
    private static bool AssertionIsValid(string assertion, string clientId, string? certificate)
    {
        if (certificate == null)
            return false;
        var parts = assertion.Split('.');
        if (parts.Length != 3)
            return false;
        var header = JsonNode.Parse(Base64UrlDecode(parts[0]))!;
        var claims = JsonNode.Parse(Base64UrlDecode(parts[1]))!;
        if ((string?)claims["iss"] != clientId || (string?)claims["sub"] != clientId
            || DateTimeOffset.FromUnixTimeSeconds((long)claims["exp"]!) < DateTimeOffset.UtcNow)
            return false;
        using var key = X509CertificateLoader.LoadCertificate(Convert.FromBase64String(certificate)).GetRSAPublicKey();
        var padding = (string?)header["alg"] == "PS256" ? RSASignaturePadding.Pss : RSASignaturePadding.Pkcs1;
        return key!.VerifyData(Encoding.ASCII.GetBytes(parts[0] + "." + parts[1]), Base64UrlDecode(parts[2]), HashAlgorithmName.SHA256, padding);
    }

    private static byte[] Base64UrlDecode(string s) =>
        Convert.FromBase64String(s.Replace('-', '+').Replace('_', '/').PadRight(s.Length + (4 - s.Length % 4) % 4, '='));
}
