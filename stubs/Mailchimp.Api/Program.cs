// Plain stand-in of Mailchimp's Marketing API 3.0 (see Mailchimp.Api.csproj): the calls that the Enterprise Server's
// Mailchimp sync makes. A list's members are listed (count, offset) and added or updated by PUT on
// lists/{list_id}/members/{subscriber_hash} (the MD5 of the lower-cased address, checked against the body's
// email_address as Mailchimp does; status_if_new for a new member, merge_fields FNAME/LNAME kept). An unknown list is 404,
// a request whose Basic password is not the account's API key is 401, in Mailchimp's problem-detail form. The account
// comes from a seed file (the `Seed` setting, e.g. --Seed mailchimp.json: {"apiKey":"k-us1","lists":[{"id":"a1b2c3",
// "name":"Customers","members":[{"email":"old@contoso.test","status":"subscribed"}]}]}); kept in memory for the life of
// the process.
// Start: dotnet run --project stubs/Mailchimp.Api --urls http://127.0.0.1:8165 --Seed <file> (then
// Connectors:Mailchimp:ApiBaseUrl http://127.0.0.1:8165/3.0).
using System.Security.Cryptography;
using System.Text;
using System.Text.Json.Nodes;

namespace Mailchimp.Api;

public static class Program
{
    public static void Main(string[] args) => CreateApp(args).Run();

    public static WebApplication CreateApp(string[] args)
    {
        var builder = WebApplication.CreateBuilder(args);
        var account = builder.Configuration["Seed"] is { Length: > 0 } seed ? JsonNode.Parse(File.ReadAllText(seed))!.AsObject() : new JsonObject();
        var key = account["apiKey"]?.GetValue<string>() ?? "";
        var lists = (account["lists"]?.AsArray() ?? []).Select(l => l!.AsObject()).ToDictionary(
            l => l["id"]!.GetValue<string>(),
            l => (Name: l["name"]?.GetValue<string>() ?? "", Members: (l["members"]?.AsArray() ?? []).Select(m => Member(m!["email"]!.GetValue<string>(),
                m["status"]?.GetValue<string>() ?? "subscribed", m["merge_fields"]?.AsObject())).ToList()));
        var app = builder.Build();
        app.Use(async (context, next) =>
        {
            var auth = context.Request.Headers.Authorization.ToString();
            var password = "";
            if (auth.StartsWith("Basic ", StringComparison.Ordinal))
            {
                try { password = Encoding.UTF8.GetString(Convert.FromBase64String(auth[6..])).Split(':', 2).ElementAtOrDefault(1) ?? ""; }
                catch (FormatException) { }
            }
            if (key.Length == 0 || password != key)
                await Problem(401, "API Key Invalid", "Your API key may be invalid, or you've attempted to access the wrong datacenter.").ExecuteAsync(context);
            else
                await next();
        });

        var api = app.MapGroup("/3.0/lists/{listId}/members");
        api.MapGet("", (string listId, int? count, int? offset) =>
        {
            if (!lists.TryGetValue(listId, out var list))
                return Problem(404, "Resource Not Found", "The requested resource could not be found.");
            lock (list.Members)
                return Results.Json(new
                {
                    members = list.Members.Skip(offset ?? 0).Take(Math.Clamp(count ?? 10, 1, 1000)).Select(m => m.DeepClone()).ToArray(),
                    list_id = listId, total_items = list.Members.Count,
                });
        });
        api.MapPut("{hash}", (string listId, string hash, JsonObject body) =>
        {
            if (!lists.TryGetValue(listId, out var list))
                return Problem(404, "Resource Not Found", "The requested resource could not be found.");
            var email = body["email_address"]?.GetValue<string>() ?? "";
            if (!email.Contains('@'))
                return Problem(400, "Invalid Resource", "Please provide a valid email address.");
            if (Hash(email) != hash.ToLowerInvariant())
                return Problem(400, "Invalid Resource", "The resource submitted could not be validated: the subscriber hash does not match the email address.");
            lock (list.Members)
            {
                var member = list.Members.FirstOrDefault(m => m["id"]!.GetValue<string>() == hash);
                if (member == null)
                {
                    member = Member(email, body["status_if_new"]?.GetValue<string>() ?? body["status"]?.GetValue<string>() ?? "subscribed", null);
                    list.Members.Add(member);
                }
                else if (body["status"]?.GetValue<string>() is { } status)
                    member["status"] = status;
                if (body["merge_fields"] is JsonObject fields)
                    foreach (var (name, value) in fields)
                        member["merge_fields"]![name] = value?.DeepClone();
                member["last_changed"] = DateTime.UtcNow.ToString("s") + "+00:00";
                return Results.Json(member.DeepClone());
            }
        });
        return app;
    }

    private static string Hash(string email) => Convert.ToHexStringLower(MD5.HashData(Encoding.UTF8.GetBytes(email.ToLowerInvariant())));

    private static JsonObject Member(string email, string status, JsonObject? fields) => new()
    {
        ["id"] = Hash(email), ["email_address"] = email, ["status"] = status,
        ["merge_fields"] = fields?.DeepClone() ?? new JsonObject(), ["last_changed"] = DateTime.UtcNow.ToString("s") + "+00:00",
    };

    private static IResult Problem(int status, string title, string detail) =>
        Results.Json(new { type = "https://mailchimp.com/developer/marketing/docs/errors/", title, status, detail }, statusCode: status, contentType: "application/problem+json");
}
