// Stand-in of Microsoft's cloud (see MicrosoftCloud.Api.csproj): a user's Entra authentication methods
// (users/{id}/authentication/…: all methods listed with their types, e-mail and phone methods added and removed, a
// mobile phone's SMS sign-in switched, a temporary access pass issued once, other kinds removed) and the Verified ID
// request service (verifiableCredentials/createIssuanceRequest; the wallet's side: the request fetched, then the PIN
// given back, each reported to the request's callback with its state and api-key header, as Verified ID reports them).
// Methods are kept on the user as "_authentication/<kind>" lists, issuance requests in the tenant's "_issuanceRequests".
// Also the user's per-user MFA state (authentication/requirements) and the users' registration details report
// (reports/authenticationMethods/userRegistrationDetails), computed from the methods.
using System.Net.Http.Json;
using System.Security.Cryptography;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace MicrosoftCloud.Api;

public static class Identity
{
    /// <summary>Method kinds by their URL name, with their Graph type.</summary>
    private static readonly Dictionary<string, string> Kinds = new()
    {
        ["emailMethods"] = "emailAuthenticationMethod", ["phoneMethods"] = "phoneAuthenticationMethod",
        ["temporaryAccessPassMethods"] = "temporaryAccessPassAuthenticationMethod", ["fido2Methods"] = "fido2AuthenticationMethod",
        ["microsoftAuthenticatorMethods"] = "microsoftAuthenticatorAuthenticationMethod", ["softwareOathMethods"] = "softwareOathAuthenticationMethod",
        ["windowsHelloForBusinessMethods"] = "windowsHelloForBusinessAuthenticationMethod", ["passwordMethods"] = "passwordAuthenticationMethod",
    };

    /// <summary>Graph's fixed ids: the e-mail method's and one per phone type.</summary>
    private const string EmailId = "3ddfcfc8-9383-446f-83cc-3ab9be4be18f", PasswordId = "28c10230-6103-485e-b985-444c60001490";
    private static readonly Dictionary<string, string> PhoneIds = new()
    {
        ["mobile"] = "3179e48a-750b-4051-897c-87b9720928f7", ["alternateMobile"] = "b6332ec1-7057-4abe-9331-3d72feddfe41", ["office"] = "e37fc753-ff3b-4958-9484-eaa9425c82bc",
    };

    private static readonly HttpClient Http = new();

    public static void Map(WebApplication app, Tenant tenant)
    {
        app.Map("/{version:regex(^(v1\\.0|beta)$)}/users/{user}/authentication/{**rest}", (HttpContext context, string user, string rest) =>
            Graph.Answer(tenant, context, body => Methods(tenant, context.Request.Method, user, rest.Split('/', StringSplitOptions.RemoveEmptyEntries), body)));
        app.MapGet("/{version:regex(^(v1\\.0|beta)$)}/reports/authenticationMethods/userRegistrationDetails", Task<IResult> (HttpContext context) =>
            Graph.Answer(tenant, context, _ => Registrations(tenant)));
        app.MapPost("/v1.0/verifiableCredentials/createIssuanceRequest", Task<IResult> (HttpContext context) =>
            Graph.Answer(tenant, context, body => Issue(tenant, context.Request, body)));
        // The wallet's side: it reads the request (reported as request_retrieved), then answers with the PIN.
        app.MapGet("/v1.0/verifiableCredentials/request/{id}", (string id) => Wallet(tenant, id, null));
        app.MapPost("/v1.0/verifiableCredentials/request/{id}/issue", async (string id, HttpRequest r) =>
            await Wallet(tenant, id, (string?)(await JsonNode.ParseAsync(r.Body))?["pin"] ?? ""));
    }

    private static JsonArray List(JsonObject user, string kind) => (user["_authentication/" + kind] ??= new JsonArray()).AsArray();

    private static JsonObject Out(JsonObject method, string kind)
    {
        var copy = new JsonObject { ["@odata.type"] = "#microsoft.graph." + Kinds[kind] };
        foreach (var (k, v) in method)
            if (!k.StartsWith('_'))
                copy[k] = v?.DeepClone();
        return copy;
    }

    private static IResult Methods(Tenant tenant, string method, string userId, string[] s, JsonObject? body)
    {
        var user = tenant.Find("users", userId);
        if (user == null)
            return Graph.Error(404, "Request_ResourceNotFound", $"Resource '{userId}' does not exist or one of its queried reference-property objects are not present.");
        // Every user signs in with a password: that method is always there and can't be removed.
        if (List(user, "passwordMethods").Count == 0)
            List(user, "passwordMethods").Add(new JsonObject { ["id"] = PasswordId, ["createdDateTime"] = (string?)user["createdDateTime"] });
        // Per-user MFA (beta authentication/requirements): kept on the user as "_perUserMfaState", disabled until set.
        if (s is ["requirements"])
        {
            if (method == "PATCH" && (string?)body?["perUserMfaState"] is { } state)
            {
                if (state is not ("disabled" or "enabled" or "enforced"))
                    return Graph.Error(400, "badRequest", $"Invalid value '{state}' for perUserMfaState.");
                user["_perUserMfaState"] = state;
                tenant.Save();
                return Results.NoContent();
            }
            return method == "GET" ? Results.Json(new JsonObject { ["perUserMfaState"] = (string?)user["_perUserMfaState"] ?? "disabled" })
                : Graph.Error(405, "Request_BadRequest", "Specified HTTP method is not allowed for the request target.");
        }
        if (s is ["methods"] && method == "GET")
            return Results.Json(new JsonObject
            {
                ["value"] = new JsonArray(Kinds.Keys.SelectMany(k => List(user, k).OfType<JsonObject>().Select(m => (JsonNode)Out(m, k))).ToArray()),
            });
        if (s.Length == 0 || !Kinds.ContainsKey(s[0]))
            return Graph.Error(400, "BadRequest", $"Resource not found for the segment '{(s.Length > 0 ? s[0] : "authentication")}'.");
        var kind = s[0];
        var list = List(user, kind);
        if (s.Length == 1)
            return method switch
            {
                "GET" => Results.Json(new JsonObject { ["value"] = new JsonArray(list.OfType<JsonObject>().Select(m => (JsonNode)Out(m, kind)).ToArray()) }),
                "POST" => Add(tenant, user, kind, list, body ?? new JsonObject()),
                _ => Graph.Error(405, "Request_BadRequest", "Specified HTTP method is not allowed for the request target."),
            };
        var found = list.OfType<JsonObject>().FirstOrDefault(m => (string?)m["id"] == s[1]);
        if (found == null)
            return Graph.Error(404, "itemNotFound", $"The requested authentication method '{s[1]}' was not found.");
        switch (method, s.Length > 2 ? s[2] : null)
        {
            case ("GET", null):
                return Results.Json(Out(found, kind));
            case ("DELETE", null) when kind == "passwordMethods":
                return Graph.Error(400, "badRequest", "The password method of a user can't be deleted.");
            case ("DELETE", null):
                list.Remove(found);
                tenant.Save();
                return Results.NoContent();
            case ("POST", "enableSmsSignIn" or "disableSmsSignIn") when kind == "phoneMethods":
                if ((string?)found["phoneType"] != "mobile")
                    return Graph.Error(400, "badRequest", "SMS sign-in can only be enabled on a mobile phone method.");
                found["smsSignInState"] = s[2] == "enableSmsSignIn" ? "ready" : "notEnabled";
                tenant.Save();
                return Results.NoContent();
        }
        return Graph.Error(400, "BadRequest", $"Resource not found for the segment '{s.Last()}'.");
    }

    /// <summary>
    /// The users' registration details report: a user is MFA registered (and capable) with any method but the password,
    /// its methods named as the report names them, the first its default.
    /// </summary>
    private static IResult Registrations(Tenant tenant)
    {
        var names = new Dictionary<string, string>
        {
            ["emailMethods"] = "email", ["phoneMethods"] = "mobilePhone", ["temporaryAccessPassMethods"] = "temporaryAccessPass", ["fido2Methods"] = "passKeyDeviceBound",
            ["microsoftAuthenticatorMethods"] = "microsoftAuthenticatorPush", ["softwareOathMethods"] = "softwareOneTimePasscode", ["windowsHelloForBusinessMethods"] = "windowsHelloForBusiness",
        };
        var rows = tenant.Users.OfType<JsonObject>().Select(u =>
        {
            var methods = names.Where(n => (u["_authentication/" + n.Key] as JsonArray)?.Count > 0).Select(n => n.Value).ToArray();
            return (JsonNode)new JsonObject
            {
                ["id"] = (string?)u["id"], ["userPrincipalName"] = (string?)u["userPrincipalName"], ["userDisplayName"] = (string?)u["displayName"],
                ["isMfaRegistered"] = methods.Length > 0, ["isMfaCapable"] = methods.Length > 0,
                ["methodsRegistered"] = new JsonArray(methods.Select(m => (JsonNode)m).ToArray()), ["defaultMfaMethod"] = methods.FirstOrDefault() ?? "none",
            };
        }).ToArray();
        return Results.Json(new JsonObject { ["value"] = new JsonArray(rows) });
    }

    private static IResult Add(Tenant tenant, JsonObject user, string kind, JsonArray list, JsonObject body)
    {
        JsonObject method;
        switch (kind)
        {
            case "emailMethods":
                var email = (string?)body["emailAddress"];
                if (string.IsNullOrWhiteSpace(email) || !Regex.IsMatch(email, @"^[^@\s]+@[^@\s]+\.[^@\s]+$"))
                    return Graph.Error(400, "badRequest", "Invalid email address.");
                if (list.Count > 0)
                    return Graph.Error(409, "conflict", "The user already has an email authentication method.");
                method = new JsonObject { ["id"] = EmailId, ["emailAddress"] = email };
                break;
            case "phoneMethods":
                var type = (string?)body["phoneType"] ?? "mobile";
                var number = (string?)body["phoneNumber"];
                if (!PhoneIds.TryGetValue(type, out var phoneId))
                    return Graph.Error(400, "badRequest", $"Invalid phone type '{type}'.");
                // Graph takes "+<country code> <number>" (an extension after "x" for an office phone).
                if (string.IsNullOrWhiteSpace(number) || !Regex.IsMatch(number, @"^\+\d{1,3} \d{4,14}(x\d+)?$"))
                    return Graph.Error(400, "badRequest", "Invalid phone number. Phone numbers must be in the format '+<country code> <number>x<extension>'.");
                if (list.OfType<JsonObject>().Any(m => (string?)m["phoneType"] == type))
                    return Graph.Error(409, "conflict", $"The user already has a phone method of type '{type}'.");
                method = new JsonObject { ["id"] = phoneId, ["phoneNumber"] = number, ["phoneType"] = type, ["smsSignInState"] = "notEnabled" };
                break;
            case "temporaryAccessPassMethods":
                var minutes = (int?)body["lifetimeInMinutes"] ?? 60;
                if (minutes is < 10 or > 43200)
                    return Graph.Error(400, "badRequest", "The lifetime of a Temporary Access Pass must be between 10 and 43200 minutes.");
                if (list.Count > 0)
                    return Graph.Error(400, "badRequest", "The user already has a Temporary Access Pass.");
                var start = (string?)body["startDateTime"] is { } at ? DateTimeOffset.Parse(at) : DateTimeOffset.UtcNow;
                method = new JsonObject
                {
                    ["id"] = Guid.NewGuid().ToString(), ["createdDateTime"] = DateTime.UtcNow.ToString("o"), ["startDateTime"] = start.UtcDateTime.ToString("o"),
                    ["lifetimeInMinutes"] = minutes, ["isUsableOnce"] = (bool?)body["isUsableOnce"] ?? false, ["isUsable"] = start <= DateTimeOffset.UtcNow,
                    ["methodUsabilityReason"] = start <= DateTimeOffset.UtcNow ? "EnabledByPolicy" : "NotYetValid",
                };
                list.Add(method);
                tenant.Save();
                // The pass itself is answered once, when it is made.
                var answer = Out(method, kind);
                answer["temporaryAccessPass"] = RandomNumberGenerator.GetString("ABCDEFGHJKLMNPQRSTUVWXYZabcdefghijkmnopqrstuvwxyz23456789!@#$%&*", 12);
                return Results.Json(answer, statusCode: 201);
            default:
                return Graph.Error(405, "Request_BadRequest", "Specified HTTP method is not allowed for the request target.");
        }
        list.Add(method);
        tenant.Save();
        return Results.Json(Out(method, kind), statusCode: 201);
    }

    private static JsonArray Requests(Tenant tenant) => tenant.Collection("_issuanceRequests");

    /// <summary>An issuance request of the tenant's credential: its callback, state and PIN kept until the wallet answers.</summary>
    private static IResult Issue(Tenant tenant, HttpRequest request, JsonObject? body)
    {
        string? Missing(params string[] paths) => paths.FirstOrDefault(p => string.IsNullOrWhiteSpace(Filter.Value(body, p)?.ToString()));
        var missing = body == null ? "body" : Missing("authority", "type", "manifest", "callback/url", "callback/state");
        if (missing != null)
            return Results.Json(new { requestId = Guid.NewGuid(), date = DateTime.UtcNow, error = new { code = "badRequest", message = "The request is invalid.",
                innererror = new { code = "badOrMissingField", message = $"Missing or invalid field '{missing.Replace('/', '.')}'.", target = missing } } }, statusCode: 400);
        var id = Guid.NewGuid().ToString();
        var expiry = DateTimeOffset.UtcNow.AddMinutes(5).ToUnixTimeSeconds();
        Requests(tenant).Add(new JsonObject { ["id"] = id, ["expiry"] = expiry, ["request"] = body!.DeepClone(), ["status"] = "request_created" });
        tenant.Save();
        var url = $"openid-vc://?request_uri={Uri.EscapeDataString($"{request.Scheme}://{request.Host}/v1.0/verifiableCredentials/request/{id}")}";
        return Results.Json(new { requestId = id, url, expiry, qrCode = "data:image/png;base64," }, statusCode: 201);
    }

    private static async Task<IResult> Wallet(Tenant tenant, string id, string? pin)
    {
        var (request, answer) = tenant.Locked<(JsonObject?, IResult?)>(() =>
        {
            var found = Requests(tenant).OfType<JsonObject>().FirstOrDefault(r => (string?)r["id"] == id);
            if (found == null || (long)found["expiry"]! < DateTimeOffset.UtcNow.ToUnixTimeSeconds())
                return (null, Results.Json(new { error = new { code = "badRequest", message = "The request is not found or has expired." } }, statusCode: 400));
            if (pin != null && (string?)found["status"] != "request_retrieved")
                return (null, Results.Json(new { error = new { code = "badRequest", message = "The request was not retrieved or was answered already." } }, statusCode: 400));
            var wanted = (string?)found["request"]?["pin"]?["value"];
            found["status"] = pin == null ? "request_retrieved" : wanted == null || pin == wanted ? "issuance_successful" : "issuance_error";
            tenant.Save();
            return (found.DeepClone().AsObject(), null);
        });
        if (answer != null)
            return answer;
        var callback = request!["request"]!["callback"]!;
        var message = new HttpRequestMessage(HttpMethod.Post, (string)callback["url"]!)
        {
            Content = JsonContent.Create(new JsonObject
            {
                ["requestId"] = id, ["requestStatus"] = (string?)request["status"], ["state"] = (string?)callback["state"],
                ["error"] = (string?)request["status"] == "issuance_error" ? new JsonObject { ["code"] = "badOrMissingField", ["message"] = "The PIN is wrong." } : null,
            }),
        };
        foreach (var (k, v) in callback["headers"] as JsonObject ?? [])
            message.Headers.TryAddWithoutValidation(k, (string?)v);
        var sent = await Http.SendAsync(message);
        return Results.Json(new { requestId = id, requestStatus = (string?)request["status"], callbackStatus = (int)sent.StatusCode });
    }
}
