// The Domain Shared Contacts API (m8/feeds/contacts/{domain}/full, GData 3.0) of the Google stand-in (see Program.cs),
// which the Enterprise Server's shared contacts sync reaches at Connectors:Google:ContactsBaseUrl: the domain's contacts
// listed (alt=json, max-results, start-index), added from an Atom entry (gd:name, gd:email) and deleted through their
// edit link; a feed of another domain than the tenant's is refused (403). Its access tokens come from /token for the
// seed's OAuth client ("contactsClient": {"clientId","clientSecret","refreshToken"}) by the refresh_token grant; the
// seed's "sharedContacts" ([{"email","givenName","familyName"}]) are there from the start.
using System.Text.Json.Nodes;
using System.Xml.Linq;

namespace Google.Api;

public static class SharedContacts
{
    private static readonly XNamespace Atom = "http://www.w3.org/2005/Atom";
    private static readonly XNamespace Gd = "http://schemas.google.com/g/2005";

    /// <summary>An access token for the seed's OAuth client and its refresh token; null when they don't match.</summary>
    public static string? Refresh(GoogleTenant t, IFormCollection form)
    {
        var client = t.ContactsClient;
        if (client == null || form["client_id"] != client["clientId"]?.GetValue<string>() || form["client_secret"] != client["clientSecret"]?.GetValue<string>()
            || form["refresh_token"] != client["refreshToken"]?.GetValue<string>())
            return null;
        var token = "ya29." + Guid.NewGuid().ToString("N");
        lock (t)
            t.Tokens.Add(token);
        return token;
    }

    public static void MapSharedContacts(this RouteGroupBuilder api)
    {
        var feed = api.MapGroup("/m8/feeds/contacts/{domain}/full");
        feed.MapGet("", (HttpRequest request, GoogleTenant t, string domain, int? maxResults, int? startIndex) => t.Locked(() =>
        {
            if (!domain.Equals(t.Domain, StringComparison.OrdinalIgnoreCase))
                return Results.Text("Domain cannot be accessed", statusCode: 403);
            var max = int.TryParse(request.Query["max-results"], out var m) ? m : 25;
            var start = int.TryParse(request.Query["start-index"], out var s) ? Math.Max(1, s) : 1;
            var entries = t.Contacts.Skip(start - 1).Take(Math.Max(1, max)).Select(c => new JsonObject
            {
                ["id"] = new JsonObject { ["$t"] = $"http://www.google.com/m8/feeds/contacts/{t.Domain}/base/{c.Id}" },
                ["gd$name"] = new JsonObject
                {
                    ["gd$fullName"] = new JsonObject { ["$t"] = $"{c.GivenName} {c.FamilyName}".Trim() },
                    ["gd$givenName"] = new JsonObject { ["$t"] = c.GivenName }, ["gd$familyName"] = new JsonObject { ["$t"] = c.FamilyName },
                },
                ["gd$email"] = new JsonArray(new JsonObject { ["address"] = c.Email, ["primary"] = "true", ["rel"] = "http://schemas.google.com/g/2005#work" }),
                ["link"] = new JsonArray(new JsonObject { ["rel"] = "edit", ["type"] = "application/atom+xml", ["href"] = $"{request.Scheme}://{request.Host}{request.PathBase}{request.Path}/{c.Id}" }),
            }).ToArray<JsonNode?>();
            return Results.Json(new JsonObject
            {
                ["version"] = "1.0",
                ["feed"] = new JsonObject { ["openSearch$totalResults"] = new JsonObject { ["$t"] = t.Contacts.Count.ToString() }, ["entry"] = new JsonArray(entries) },
            });
        }));
        feed.MapPost("", async (HttpRequest request, GoogleTenant t, string domain) =>
        {
            XElement entry;
            try { entry = XElement.Parse(await new StreamReader(request.Body).ReadToEndAsync()); }
            catch (System.Xml.XmlException) { return Results.Text("Parse error", statusCode: 400); }
            var email = entry.Elements(Gd + "email").Select(e => (string?)e.Attribute("address")).FirstOrDefault(a => a != null);
            var name = entry.Element(Gd + "name");
            return t.Locked(() =>
            {
                if (!domain.Equals(t.Domain, StringComparison.OrdinalIgnoreCase))
                    return Results.Text("Domain cannot be accessed", statusCode: 403);
                if (string.IsNullOrWhiteSpace(email))
                    return Results.Text("Missing email address", statusCode: 400);
                var c = t.AddContact(email, (string?)name?.Element(Gd + "givenName") ?? "", (string?)name?.Element(Gd + "familyName") ?? "");
                var created = new XElement(Atom + "entry", new XAttribute(XNamespace.Xmlns + "gd", Gd),
                    new XElement(Atom + "id", $"http://www.google.com/m8/feeds/contacts/{t.Domain}/base/{c.Id}"),
                    new XElement(Gd + "name", new XElement(Gd + "givenName", c.GivenName), new XElement(Gd + "familyName", c.FamilyName)),
                    new XElement(Gd + "email", new XAttribute("address", c.Email), new XAttribute("primary", "true")));
                return Results.Text(created.ToString(), "application/atom+xml", statusCode: 201);
            });
        });
        feed.MapDelete("{id}", (GoogleTenant t, string domain, string id) => t.Locked(() =>
            !domain.Equals(t.Domain, StringComparison.OrdinalIgnoreCase) ? Results.Text("Domain cannot be accessed", statusCode: 403)
            : t.Contacts.RemoveAll(c => c.Id == id) > 0 ? Results.Ok() : Results.Text("Contact not found", statusCode: 404)));
    }
}

public sealed record GoogleContact(string Id, string Email, string GivenName, string FamilyName);
