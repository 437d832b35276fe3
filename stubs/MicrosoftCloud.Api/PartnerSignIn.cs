// Stand-in of the Microsoft identity platform's interactive sign-in (see MicrosoftCloud.Api.csproj), as the portal's
// Azure CSP policy page asks for it: the authorize page (…/oauth2/authorize, v1 and v2.0) shows a sign-in form for
// the tenant's users (user principal name and the password that the user's passwordProfile holds; an account that is
// not enabled is refused), then answers the application's redirect address with a code and an id token (response_mode
// form_post, or the query); the token endpoint redeems a code once, for the application that asked for it with its
// secret and the same redirect address, with a new refresh token that the tenant's application keeps in
// "refreshTokens" (the refresh_token grant of PartnerCenter.cs takes it from there). The id token is signed with a
// key made at start, which the tenant's metadata (…/.well-known/openid-configuration, v1) and keys document name; the
// password sign-in stands for the user's multi-factor sign-in too (its "amr" holds "pwd" and "mfa"). Graph's users delta
// query answers the provider's check of the partner's token.
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace MicrosoftCloud.Api;

public static class PartnerSignIn
{
    private static readonly RSA Key = RSA.Create(2048);
    private static readonly string KeyId = Convert.ToHexString(SHA256.HashData(Key.ExportRSAPublicKey()))[..16];

    /// <summary>Codes issued and not yet redeemed: the application, redirect address, user and when the code ends.</summary>
    private static readonly Dictionary<string, (string ClientId, string RedirectUri, JsonObject User, DateTime Until)> Codes = new();

    public static void Map(WebApplication app, Tenant tenant)
    {
        // The code's redemption goes to the token endpoints that Program.cs answers, so it is taken before them.
        app.Use(async (context, next) =>
        {
            var r = context.Request;
            if (HttpMethods.IsPost(r.Method) && r.HasFormContentType && Regex.IsMatch(r.Path.Value ?? "", "^/[^/]+/oauth2/(v2\\.0/)?token$")
                && (string?)(await r.ReadFormAsync())["grant_type"] == "authorization_code")
            {
                await Redeem(tenant, r, r.Path.Value!.Split('/')[1], await r.ReadFormAsync()).ExecuteAsync(context);
                return;
            }
            await next();
        });

        app.MapGet("/{name}/.well-known/openid-configuration", (HttpRequest r, string name) => tenant.IsNamed(name) || name is "common" or "organizations"
            ? Results.Json(new
            {
                issuer = $"{Base(r)}/{tenant.Id}",
                authorization_endpoint = $"{Base(r)}/{tenant.Id}/oauth2/authorize",
                token_endpoint = $"{Base(r)}/{tenant.Id}/oauth2/token",
                jwks_uri = $"{Base(r)}/{tenant.Id}/discovery/keys",
                response_modes_supported = new[] { "query", "fragment", "form_post" },
                id_token_signing_alg_values_supported = new[] { "RS256" },
            })
            : Results.Json(new { error = "invalid_tenant", error_description = $"AADSTS90002: Tenant '{name}' not found." }, statusCode: 400));
        foreach (var keys in new[] { "/{name}/discovery/keys", "/{name}/discovery/v2.0/keys" })
            app.MapGet(keys, () =>
            {
                var p = Key.ExportParameters(false);
                return Results.Json(new { keys = new[] { new { kty = "RSA", use = "sig", kid = KeyId, alg = "RS256", n = B64(p.Modulus!), e = B64(p.Exponent!) } } });
            });

        // The partner's token checked by the provider (VerifyRefreshToken): Graph's users delta query, the tenant's users
        // (with $select) in one page that ends with its delta link.
        app.MapGet("/{version:regex(^(v1\\.0|beta)$)}/users/delta", (HttpRequest r, string version) => Graph.Refused(tenant, r) ?? tenant.Locked(() =>
        {
            var select = r.Query["$select"].ToString().Split(',', StringSplitOptions.RemoveEmptyEntries);
            var users = tenant.Users.OfType<JsonObject>().Select(u =>
            {
                var copy = new JsonObject();
                foreach (var (k, v) in u)
                    if (!k.StartsWith('_') && k != "passwordProfile" && (select.Length == 0 || k == "id" || select.Contains(k, StringComparer.OrdinalIgnoreCase)))
                        copy[k] = v?.DeepClone();
                return (JsonNode)copy;
            }).ToArray();
            return Results.Json(new JsonObject
            {
                ["@odata.context"] = $"{Base(r)}/{version}/$metadata#users(id)",
                ["value"] = new JsonArray(users),
                ["@odata.deltaLink"] = $"{Base(r)}/{version}/users/delta?$deltatoken={B64(RandomNumberGenerator.GetBytes(16))}",
            });
        }));

        foreach (var path in new[] { "/{name}/oauth2/authorize", "/{name}/oauth2/v2.0/authorize" })
        {
            app.MapGet(path, (HttpRequest r, string name) => Form(tenant, name, r.Query.ToDictionary(q => q.Key, q => q.Value.ToString()), null));
            app.MapPost(path, async (HttpRequest r, string name) =>
            {
                var form = (await r.ReadFormAsync()).ToDictionary(q => q.Key, q => q.Value.ToString());
                return tenant.Locked(() => SignIn(tenant, r, name, form));
            });
        }
    }

    private static string Base(HttpRequest r) => $"{r.Scheme}://{r.Host}";

    private static string B64(byte[] bytes) => Convert.ToBase64String(bytes).TrimEnd('=').Replace('+', '-').Replace('/', '_');

    private static string Get(Dictionary<string, string> values, string key) => values.TryGetValue(key, out var v) ? v : "";

    /// <summary>The sign-in form: the request's parameters carried in hidden fields, the user name from login_hint.</summary>
    private static IResult Form(Tenant tenant, string name, Dictionary<string, string> request, string? error)
    {
        if (!tenant.IsNamed(name) && name is not ("common" or "organizations"))
            return Results.Content($"<p>AADSTS90002: Tenant '{WebUtility.HtmlEncode(name)}' not found.</p>", "text/html", statusCode: 400);
        if (!string.Equals(Get(request, "client_id"), (string?)tenant.Application["appId"], StringComparison.OrdinalIgnoreCase))
            return Results.Content($"<p>AADSTS700016: Application with identifier '{WebUtility.HtmlEncode(Get(request, "client_id"))}' was not found in the directory.</p>",
                "text/html", statusCode: 400);
        var hidden = string.Concat(request.Where(p => p.Key is not ("username" or "password"))
            .Select(p => $"<input type=\"hidden\" name=\"{WebUtility.HtmlEncode(p.Key)}\" value=\"{WebUtility.HtmlEncode(p.Value)}\">"));
        var user = request.TryGetValue("username", out var u) ? u : Get(request, "login_hint");
        var html = $"""
            <!DOCTYPE html><html><head><title>Sign in to your account</title></head><body>
            <h1>Sign in</h1>{(error == null ? "" : $"<p id=\"error\" style=\"color:red\">{WebUtility.HtmlEncode(error)}</p>")}
            <form method="post">{hidden}
            <input id="username" name="username" value="{WebUtility.HtmlEncode(user)}" placeholder="Email">
            <input id="password" name="password" type="password" placeholder="Password">
            <button id="signin" type="submit">Sign in</button></form></body></html>
            """;
        return Results.Content(html, "text/html");
    }

    /// <summary>The form posted: the user's password checked, then a code (and an id token when asked) sent to the redirect address.</summary>
    private static IResult SignIn(Tenant tenant, HttpRequest r, string name, Dictionary<string, string> form)
    {
        var user = tenant.Find("users", Get(form, "username"));
        if (user == null)
            return Form(tenant, name, form, "AADSTS50034: The user account does not exist in this directory.");
        if ((string?)user["passwordProfile"]?["password"] is not { Length: > 0 } password || password != Get(form, "password"))
            return Form(tenant, name, form, "AADSTS50126: Error validating credentials due to invalid username or password.");
        if (user["accountEnabled"]?.GetValue<bool>() == false)
            return Form(tenant, name, form, "AADSTS50057: The user account is disabled.");
        var redirect = Get(form, "redirect_uri");
        if (!Uri.TryCreate(redirect, UriKind.Absolute, out _))
            return Form(tenant, name, form, "AADSTS50011: The redirect URI specified in the request is not valid.");
        var clientId = Get(form, "client_id");
        var answer = new Dictionary<string, string> { ["state"] = Get(form, "state"), ["session_state"] = Guid.NewGuid().ToString() };
        var types = Get(form, "response_type").Split(' ', '+');
        if (types.Contains("code"))
        {
            var code = B64(RandomNumberGenerator.GetBytes(32));
            Codes[code] = (clientId, redirect, user, DateTime.UtcNow.AddMinutes(10));
            answer["code"] = code;
        }
        if (types.Contains("id_token"))
            answer["id_token"] = IdToken(tenant, r, clientId, user, Get(form, "nonce"));
        if (Get(form, "response_mode") != "form_post")
            return Results.Redirect(redirect + (redirect.Contains('?') ? "&" : "?") + string.Join("&", answer.Select(p => $"{p.Key}={Uri.EscapeDataString(p.Value)}")));
        var fields = string.Concat(answer.Select(p => $"<input type=\"hidden\" name=\"{p.Key}\" value=\"{WebUtility.HtmlEncode(p.Value)}\">"));
        return Results.Content($"<!DOCTYPE html><html><body onload=\"document.forms[0].submit()\"><form method=\"post\" action=\"{WebUtility.HtmlEncode(redirect)}\">{fields}</form></body></html>",
            "text/html");
    }

    /// <summary>An id token for the user, signed with the stand-in's key, issued by the tenant's v2.0 issuer.</summary>
    private static string IdToken(Tenant tenant, HttpRequest r, string clientId, JsonObject user, string nonce)
    {
        var now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        var header = new JsonObject { ["typ"] = "JWT", ["alg"] = "RS256", ["kid"] = KeyId };
        var claims = new JsonObject
        {
            ["aud"] = clientId, ["iss"] = $"{Base(r)}/{tenant.Id}/v2.0", ["iat"] = now, ["nbf"] = now, ["exp"] = now + 3600,
            ["amr"] = new JsonArray("pwd", "mfa"), ["name"] = (string?)user["displayName"], ["oid"] = (string?)user["id"],
            ["preferred_username"] = (string?)user["userPrincipalName"], ["sub"] = (string?)user["id"], ["tid"] = tenant.Id, ["ver"] = "2.0",
        };
        if (nonce.Length > 0)
            claims["nonce"] = nonce;
        var signed = B64(Encoding.UTF8.GetBytes(header.ToJsonString())) + "." + B64(Encoding.UTF8.GetBytes(claims.ToJsonString()));
        return signed + "." + B64(Key.SignData(Encoding.ASCII.GetBytes(signed), HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1));
    }

    private static IResult TokenError(string error, string description) =>
        Results.Json(new { error, error_description = description, error_codes = new[] { 0 } }, statusCode: 400);

    /// <summary>The authorization_code grant: the code once, for its application (with the secret) and redirect address.</summary>
    private static IResult Redeem(Tenant tenant, HttpRequest r, string name, IFormCollection form) => tenant.Locked(() =>
    {
        var app = tenant.Application;
        if (!tenant.IsNamed(name) && name is not ("common" or "organizations"))
            return TokenError("invalid_request", $"AADSTS90002: Tenant '{name}' not found.");
        if (!string.Equals((string?)form["client_id"], (string?)app["appId"], StringComparison.OrdinalIgnoreCase))
            return TokenError("unauthorized_client", $"AADSTS700016: Application with identifier '{form["client_id"]}' was not found in the directory.");
        if ((string?)form["client_secret"] is not { Length: > 0 } secret || secret != (string?)app["secret"])
            return TokenError("invalid_client", "AADSTS7000215: Invalid client secret provided.");
        var code = (string?)form["code"] ?? "";
        if (!Codes.Remove(code, out var issued) || issued.Until < DateTime.UtcNow || !string.Equals(issued.ClientId, (string?)form["client_id"], StringComparison.OrdinalIgnoreCase))
            return TokenError("invalid_grant", "AADSTS70000: Provided grant is invalid or malformed.");
        if (issued.RedirectUri != (string?)form["redirect_uri"])
            return TokenError("invalid_grant", "AADSTS500112: The reply address does not match the reply address that was provided when requesting the authorization code.");
        var refresh = B64(RandomNumberGenerator.GetBytes(48));
        ((app["refreshTokens"] ??= new JsonArray()) as JsonArray)!.Add(refresh);
        var access = Convert.ToBase64String(RandomNumberGenerator.GetBytes(32));
        var until = DateTime.UtcNow.AddHours(1);
        tenant.Tokens[access] = until;
        tenant.Save();
        return Results.Json(new
        {
            token_type = "Bearer", expires_in = 3599, ext_expires_in = 3599, expires_on = new DateTimeOffset(until).ToUnixTimeSeconds().ToString(),
            access_token = access, refresh_token = refresh, resource = (string?)form["resource"], scope = (string?)form["scope"],
            id_token = IdToken(tenant, r, issued.ClientId, issued.User, ""),
        });
    });
}
