using System.Globalization;
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json.Nodes;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.EmailSecurity;

namespace TalleRex.Core.Providers.EmailSecurity.SpamExperts;

/// <summary>
/// Email security over the filtering service's HTTP API: a call is a GET of api/&lt;object&gt;/&lt;action&gt;/ with its
/// arguments as name/value path segments (arrays as JSON), with the service's user and password as Basic credentials;
/// the answer is JSON, {"messages": {"success": [..], "error": [..]}, "result": ..}. The service's settings (as the
/// SpamExperts editor saves them): url (host, or a full address), schema (https when empty), user, password; the
/// daily report's language, format, includeextraspamtable and frequency.
/// </summary>
public class SpamExpertsFilter : HostingServiceProviderBase, IEmailSecurity
{
    private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(100) };

    public override bool IsInstalled() => true;

    #region The API call

    /// <summary>The API's address from the settings' schema and url.</summary>
    public static Uri BaseUri(string schema, string url)
    {
        if (string.IsNullOrWhiteSpace(url))
            throw new InvalidOperationException("The email security service's url is not set.");
        url = url.Trim().TrimEnd('/');
        if (!url.Contains("://", StringComparison.Ordinal))
            url = (string.IsNullOrWhiteSpace(schema) ? "https" : schema.Trim()) + "://" + url;
        return new Uri(url + "/api/");
    }

    /// <summary>The path of a call: its object and action, then its arguments (a null one left out).</summary>
    public static string CallPath(string call, params (string Name, object Value)[] args)
    {
        var path = new StringBuilder(call.Trim('/')).Append('/');
        foreach (var (name, value) in args)
        {
            if (value == null)
                continue;
            var text = value switch
            {
                string[] list => new JsonArray(list.Select(v => (JsonNode)v).ToArray()).ToJsonString(),
                bool b => b ? "1" : "0",
                DateTime d => d.ToUniversalTime().ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture),
                IFormattable f => f.ToString(null, CultureInfo.InvariantCulture),
                _ => value.ToString(),
            };
            path.Append(name).Append('/').Append(Uri.EscapeDataString(text)).Append('/');
        }
        return args.Any(a => a.Name == "format" && a.Value != null) ? path.ToString() : path.Append("format/json/").ToString();
    }

    private (HttpStatusCode Status, JsonNode Answer) Send(string call, params (string Name, object Value)[] args) =>
        Send(ProviderSettings["schema"], ProviderSettings["url"], ProviderSettings["user"], ProviderSettings["password"], CallPath(call, args));

    private static (HttpStatusCode Status, JsonNode Answer) Send(string schema, string url, string user, string password, string path)
    {
        using var request = new HttpRequestMessage(HttpMethod.Get, new Uri(BaseUri(schema, url), path));
        request.Headers.Authorization = new AuthenticationHeaderValue("Basic",
            Convert.ToBase64String(Encoding.UTF8.GetBytes((user ?? "") + ":" + (password ?? ""))));
        using var response = Http.Send(request);
        var text = new StreamReader(response.Content.ReadAsStream()).ReadToEnd();
        JsonNode answer = null;
        try
        {
            answer = string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text);
        }
        catch (System.Text.Json.JsonException)
        {
            answer = new JsonObject { ["messages"] = new JsonObject { ["error"] = new JsonArray(text.Trim()) } };
        }
        return (response.StatusCode, answer);
    }

    private static string[] Messages(JsonNode answer, string kind) =>
        (answer?["messages"]?[kind] as JsonArray ?? []).Select(m => m?.ToString() ?? "").ToArray();

    /// <summary>The call's result; throws the service's error messages on any failure.</summary>
    private JsonNode Result(string call, params (string Name, object Value)[] args)
    {
        var (status, answer) = Send(call, args);
        if ((int)status >= 300)
            throw Failure(status, answer);
        return answer?["result"];
    }

    private static Exception Failure(HttpStatusCode status, JsonNode answer)
    {
        var errors = Messages(answer, "error");
        return new InvalidOperationException(errors.Length > 0 ? string.Join(" ", errors) : $"The email security service answered {(int)status} ({status}).");
    }

    /// <summary>A change: Success with its message, InUse when the service answers that the name is taken (409).</summary>
    private EmailSecurityResult Change(string call, params (string Name, object Value)[] args)
    {
        var (status, answer) = Send(call, args);
        if (status == HttpStatusCode.Conflict)
            return new EmailSecurityResult { Status = EmailSecurityStatus.InUse, Result = string.Join(" ", Messages(answer, "error")) };
        if ((int)status >= 300)
            throw Failure(status, answer);
        return new EmailSecurityResult
        {
            Status = EmailSecurityStatus.Success,
            Result = answer?["result"] is JsonValue v ? v.ToString() : string.Join(" ", Messages(answer, "success")),
        };
    }

    private static string S(JsonNode node, string name) => node?[name]?.ToString();

    private static string[] Strings(JsonNode node) => (node as JsonArray ?? []).Select(n => n?.ToString()).Where(n => n != null).ToArray();

    private static EmailSecurityUser ToUser(JsonNode u) => u == null ? null : new EmailSecurityUser
    {
        Id = u["id"]?.GetValue<int>() ?? 0,
        Username = S(u, "username"),
        Domain = S(u, "domain"),
        Email = S(u, "email"),
        Role = string.Equals(S(u, "role"), "email", StringComparison.OrdinalIgnoreCase) ? EmailSecurityUserRole.Email : EmailSecurityUserRole.Domain,
    };

    private static string RoleName(EmailSecurityUserRole role) => role == EmailSecurityUserRole.Email ? "email" : "domain";

    private static string ListName(EmailSecurityListType list) => list == EmailSecurityListType.Blacklist ? "blacklist" : "whitelist";

    #endregion

    /// <summary>The form's connection (not yet saved) answers the service's version call with its credentials.</summary>
    public bool TestConnection(string schema, string url, string user, string password)
    {
        try
        {
            var (status, _) = Send(schema, url, user, password, CallPath("version/get"));
            return status == HttpStatusCode.OK;
        }
        catch (Exception e) when (e is HttpRequestException or InvalidOperationException or UriFormatException or TaskCanceledException)
        {
            return false;
        }
    }

    /// <summary>Adds the domain with its destinations, then its domain user with the password and e-mail when a password is given.</summary>
    public EmailSecurityResult AddDomain(string domain, string password, string email, string[] destinations)
    {
        var added = Change("domain/add", ("domain", domain), ("destinations", destinations ?? []));
        if (added.Status != EmailSecurityStatus.Success || string.IsNullOrEmpty(password))
            return added;
        return SetDomainUser(domain, password, email);
    }

    public EmailSecurityResult DeleteDomain(string domain) => Change("domain/remove", ("domain", domain));

    public EmailSecurityResult AddEmail(string name, string domain, string password) =>
        Change("emailusers/add", ("username", name), ("domain", domain), ("password", password));

    public EmailSecurityResult DeleteEmail(string email) => Change("emailusers/remove", ("username", email));

    public EmailSecurityResult SetDomainUserPassword(string name, string password) =>
        Change("domainuser/setpassword", ("username", name), ("password", password));

    public EmailSecurityResult SetDomainDestinations(string name, string[] destinations) =>
        Change("domain/edit", ("domain", name), ("destinations", destinations ?? []));

    /// <summary>The users of the role (of the domain when one is given); with a filter, those whose address or name it holds.</summary>
    public EmailSecurityUser[] GetUsers(EmailSecurityUserRole role, string domain, string[] filter)
    {
        var users = (Result("user/list", ("role", RoleName(role)), ("domain", string.IsNullOrEmpty(domain) ? null : domain)) as JsonArray ?? [])
            .Select(ToUser).ToArray();
        if (filter is not { Length: > 0 })
            return users;
        var wanted = new HashSet<string>(filter, StringComparer.OrdinalIgnoreCase);
        return users.Where(u => wanted.Contains(u.Email ?? "") || wanted.Contains(u.Username ?? "")).ToArray();
    }

    /// <summary>The panel's address that signs the user in with a new ticket.</summary>
    public EmailSecurityResult GetAuthticket(string name)
    {
        var ticket = Change("authticket/create", ("username", name));
        if (ticket.Status == EmailSecurityStatus.Success)
            ticket.Result = new Uri(BaseUri(ProviderSettings["schema"], ProviderSettings["url"]), "../?authticket=" + Uri.EscapeDataString(ticket.Result)).ToString();
        return ticket;
    }

    public string[] GetDomainDestinations(string name) => Strings(Result("domain/getroute", ("domain", name)));

    public EmailSecurityDomainLists GetDomainLists(string domain)
    {
        var lists = Result("senderlist/get", ("domain", domain));
        return new EmailSecurityDomainLists { Whitelist = Strings(lists?["whitelist"]), Blacklist = Strings(lists?["blacklist"]) };
    }

    public EmailSecurityResult ChangeDomainListEntry(string domain, EmailSecurityListType listType, string address, bool add) =>
        Change(add ? "senderlist/add" : "senderlist/remove", ("domain", domain), ("list", ListName(listType)), ("sender", address));

    public EmailSecurityMailLogResult SearchMailLog(EmailSecurityMailLogQuery query)
    {
        var found = Result("maillog/search", ("domain", query?.Domain), ("sender", NullIfEmpty(query?.Sender)), ("recipient", NullIfEmpty(query?.Recipient)),
            ("since", query?.Since), ("until", query?.Until), ("offset", query?.Offset ?? 0), ("limit", query?.Limit > 0 ? query.Limit : 100));
        return new EmailSecurityMailLogResult
        {
            Total = found?["total"]?.GetValue<int>() ?? 0,
            Records = (found?["records"] as JsonArray ?? []).Select(r => new EmailSecurityMailLogRecord
            {
                Date = DateTime.TryParse(S(r, "date"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal | DateTimeStyles.AssumeUniversal, out var d) ? d : default,
                Sender = S(r, "sender"),
                Recipient = S(r, "recipient"),
                Subject = S(r, "subject"),
                Status = S(r, "status"),
            }).ToArray(),
        };
    }

    private static string NullIfEmpty(string value) => string.IsNullOrEmpty(value) ? null : value;

    /// <summary>The user by id, else by name; null when the service has none.</summary>
    public EmailSecurityUser GetUser(int? id, string username)
    {
        var (status, answer) = Send("user/get", ("id", id), ("username", id == null ? username : null));
        if (status == HttpStatusCode.NotFound)
            return null;
        if ((int)status >= 300)
            throw Failure(status, answer);
        return ToUser(answer?["result"]);
    }

    public EmailSecurityResult SetDomainUser(string domain, string password, string email) =>
        Change("domainuser/set", ("domain", domain), ("password", password), ("email", NullIfEmpty(email)));

    public EmailSecurityResult SetDomainAdminContact(string domain, string email) =>
        Change("domainadmincontact/set", ("domain", domain), ("email", email ?? ""));

    public EmailSecurityResult GetDomainAdminContact(string domain) => Change("domainadmincontact/get", ("domain", domain));

    public EmailSecurityResult SetDomainContact(string domain, string email) =>
        Change("domaincontact/set", ("domain", domain), ("email", email ?? ""));

    public EmailSecurityEmailAlias[] GetEmailAlias(string domain) =>
        (Result("emailalias/list", ("domain", domain)) as JsonArray ?? [])
            .Select(a => new EmailSecurityEmailAlias { Domain = domain, LocalPart = S(a, "localpart"), Alias = S(a, "alias") }).ToArray();

    public EmailSecurityResult AddEmailAlias(string domain, string localpart, string alias) =>
        Change("emailalias/add", ("domain", domain), ("localpart", localpart), ("alias", alias));

    public EmailSecurityResult RemoveEmailAlias(string domain, string localpart, string alias) =>
        Change("emailalias/remove", ("domain", domain), ("localpart", localpart), ("alias", alias));

    /// <summary>
    /// Turns on the recipient's protection report to the destination, in the language, format and extra spam table
    /// of the service's settings; a frequency of None or NotSet takes the service's (its frequency setting, by number).
    /// </summary>
    public EmailSecurityResult EnableDailyRecipientProtectionReportWithServiceSettings(string domain, string recipient, string destination, EmailSecurityRecipientProtectionReportFrequencyEnum frequency)
    {
        if (frequency is EmailSecurityRecipientProtectionReportFrequencyEnum.None or EmailSecurityRecipientProtectionReportFrequencyEnum.NotSet)
        {
            var setting = ProviderSettings.GetInt("frequency");
            frequency = setting > (int)EmailSecurityRecipientProtectionReportFrequencyEnum.Disabled
                        && Enum.IsDefined(typeof(EmailSecurityRecipientProtectionReportFrequencyEnum), setting)
                ? (EmailSecurityRecipientProtectionReportFrequencyEnum)setting
                : EmailSecurityRecipientProtectionReportFrequencyEnum.Report_Enabled;
        }
        return Change("protectionreport/set", ("domain", domain), ("recipient", recipient), ("destination", destination),
            ("frequency", frequency.ToString()), ("language", NullIfEmpty(ProviderSettings["language"])),
            ("format", NullIfEmpty(ProviderSettings["format"])), ("extraspamtable", ProviderSettings.GetBool("includeextraspamtable")));
    }

    public EmailSecurityResult DisableRecipientProtectionReport(string domain, string recipient) =>
        Change("protectionreport/remove", ("domain", domain), ("recipient", recipient));

    /// <summary>The recipient's report, null when it has none.</summary>
    public EmailSecurityRecipientProtectionReport GetRecipientProtectionReport(string domain, string recipient)
    {
        var (status, answer) = Send("protectionreport/get", ("domain", domain), ("recipient", recipient));
        if (status == HttpStatusCode.NotFound)
            return null;
        if ((int)status >= 300)
            throw Failure(status, answer);
        var r = answer?["result"];
        return r == null ? null : new EmailSecurityRecipientProtectionReport
        {
            Domain = domain,
            Recipient = recipient,
            Destination = S(r, "destination"),
            Frequency = Enum.TryParse<EmailSecurityRecipientProtectionReportFrequencyEnum>(S(r, "frequency"), true, out var f) ? f : EmailSecurityRecipientProtectionReportFrequencyEnum.NotSet,
            LanguageCode = S(r, "language"),
            IncludeExtraSpamTable = S(r, "extraspamtable") is "1" or "true" or "True",
            ReportFormat = S(r, "format"),
            ReportTemplate = S(r, "template"),
            IsEnabled = true,
        };
    }

    public string GetProtectionReportTemplate(string domain) => Result("protectionreport/template", ("domain", domain))?.ToString();
}
