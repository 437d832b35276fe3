using System.Globalization;
using System.Net;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.DNS;
using TalleRex.Providers.Base.DomainRegistrar;
using TalleRex.Providers.Base.DomainRegistrar.Godaddy;

namespace TalleRex.Core.Providers.DomainRegistrar.GoDaddy;

/// <summary>
/// The domain registrar over GoDaddy's REST API (v1): the account's key and secret as "sso-key" credentials, the
/// shopper (the customer account that holds the domains) in X-Shopper-Id. The Enterprise Server sends the account of
/// its policy in the settings: ApiUrl, ApiKey, ApiSecret, Environment and NameServers (";"-separated); with no ApiUrl
/// the environment's own address is used.
/// </summary>
public class GoDaddyRegistrar : HostingServiceProviderBase, IDomainRegistrar
{
    public const string TestApiUrl = "https://api.ote-godaddy.com/";
    public const string ProductionApiUrl = "https://api.godaddy.com/";

    private static readonly HttpClient Http = new() { Timeout = TimeSpan.FromSeconds(100) };
    private static readonly JsonSerializerOptions Json = new() { PropertyNamingPolicy = JsonNamingPolicy.CamelCase };

    public override bool IsInstalled() => true;

    private GodaddySettings Account => new()
    {
        ApiUrl = ProviderSettings["ApiUrl"],
        ApiKey = ProviderSettings["ApiKey"],
        ApiSecret = ProviderSettings["ApiSecret"],
        Environment = Enum.TryParse<DomainRegistrarEnv>(ProviderSettings["Environment"], true, out var env) ? env : DomainRegistrarEnv.Production,
        NameServers = (ProviderSettings["NameServers"] ?? "").Split(';', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries),
    };

    /// <summary>The API's address: the one the account gives, else its environment's.</summary>
    public static Uri BaseUri(GodaddySettings account)
    {
        var url = string.IsNullOrWhiteSpace(account.ApiUrl)
            ? account.Environment == DomainRegistrarEnv.Test ? TestApiUrl : ProductionApiUrl
            : account.ApiUrl.Trim();
        return new Uri(url.EndsWith('/') ? url : url + "/");
    }

    #region The API call

    private JsonNode Call(HttpMethod method, string path, object body = null, string shopperId = null) =>
        Call(Account, method, path, body, shopperId);

    /// <summary>
    /// One request; answers the JSON body (null when empty) and throws the API's error (its message and the fields
    /// that it names) on a failure status.
    /// </summary>
    private static JsonNode Call(GodaddySettings account, HttpMethod method, string path, object body, string shopperId)
    {
        if (string.IsNullOrEmpty(account.ApiKey) || string.IsNullOrEmpty(account.ApiSecret))
            throw new InvalidOperationException("The domain registrar's API key and secret are not set.");
        using var request = new HttpRequestMessage(method, new Uri(BaseUri(account), path));
        request.Headers.Authorization = new AuthenticationHeaderValue("sso-key", account.ApiKey + ":" + account.ApiSecret);
        request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        if (!string.IsNullOrEmpty(shopperId))
            request.Headers.Add("X-Shopper-Id", shopperId);
        if (body != null)
            request.Content = new StringContent(body is JsonNode node ? node.ToJsonString() : JsonSerializer.Serialize(body, Json), Encoding.UTF8, "application/json");
        using var response = Http.Send(request);
        var text = new StreamReader(response.Content.ReadAsStream()).ReadToEnd();
        var answer = string.IsNullOrWhiteSpace(text) ? null : JsonNode.Parse(text);
        if (!response.IsSuccessStatusCode)
            throw new InvalidOperationException(ErrorText(response.StatusCode, answer));
        return answer;
    }

    /// <summary>"message (field: message; ...)" of an error answer.</summary>
    public static string ErrorText(HttpStatusCode status, JsonNode answer)
    {
        var message = answer?["message"]?.GetValue<string>() ?? $"The domain registrar answered {(int)status} ({status}).";
        var fields = (answer?["fields"] as JsonArray ?? [])
            .Select(f => $"{f?["path"]?.GetValue<string>()}: {f?["message"]?.GetValue<string>()}").ToArray();
        return fields.Length == 0 ? message : $"{message} ({string.Join("; ", fields)})";
    }

    private static string Q(string value) => Uri.EscapeDataString(value ?? "");

    private static string D(string domain) => Q(domain?.Trim().ToLowerInvariant());

    private static string Tld(string domain) => domain?.Trim().TrimEnd('.')[(domain.Trim().TrimEnd('.').IndexOf('.') + 1)..].ToLowerInvariant();

    #endregion

    #region Shapes

    private static JsonObject ContactJson(Contact c) => c == null ? null : new JsonObject
    {
        ["nameFirst"] = c.NameFirst, ["nameMiddle"] = c.NameMiddle, ["nameLast"] = c.NameLast,
        ["organization"] = c.Organization, ["jobTitle"] = c.JobTitle, ["email"] = c.Email,
        ["phone"] = c.Phone, ["fax"] = c.Fax,
        ["addressMailing"] = new JsonObject
        {
            ["address1"] = c.Address1, ["address2"] = c.Address2, ["city"] = c.City,
            ["state"] = c.State, ["postalCode"] = c.PostalCode, ["country"] = c.Country,
        },
    };

    private static string S(JsonNode node, string name) => node?[name] is JsonValue v && v.TryGetValue<string>(out var s) ? s : node?[name]?.ToString();

    private static RegistredDomain ToDomain(JsonNode d) => new()
    {
        Domain = S(d, "domain"),
        DomainId = d?["domainId"]?.GetValue<long>() ?? 0,
        Status = S(d, "status"),
        CreatedAt = DateTime.TryParse(S(d, "createdAt"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var c) ? c : null,
        Expires = DateTime.TryParse(S(d, "expires"), CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out var e) ? e : null,
        Locked = d?["locked"]?.GetValue<bool>() ?? false,
        RenewAuto = d?["renewAuto"]?.GetValue<bool>() ?? false,
        Privacy = d?["privacy"]?.GetValue<bool>() ?? false,
        NameServers = (d?["nameServers"] as JsonArray ?? []).Select(n => n!.GetValue<string>()).ToArray(),
    };

    private static JsonObject RecordJson(DnsRecord r)
    {
        var json = new JsonObject
        {
            ["type"] = r.RecordType.ToString(),
            ["name"] = string.IsNullOrEmpty(r.RecordName) ? "@" : r.RecordName,
            ["data"] = r.RecordData,
            ["ttl"] = r.TimeToLive > 0 ? (int)r.TimeToLive : 3600,
        };
        if (r.RecordType == DnsRecordType.MX)
            json["priority"] = r.MxPriority;
        if (r.RecordType == DnsRecordType.SRV)
        {
            json["priority"] = r.SrvPriority;
            json["weight"] = r.SrvWeight;
            json["port"] = r.SrvPort;
        }
        return json;
    }

    private static DnsRecord ToRecord(JsonNode r)
    {
        var type = Enum.TryParse<DnsRecordType>(S(r, "type"), true, out var t) ? t : DnsRecordType.Other;
        var priority = r?["priority"]?.GetValue<int>() ?? 0;
        return new DnsRecord
        {
            RecordType = type,
            RecordName = S(r, "name"),
            RecordData = S(r, "data"),
            TimeToLive = (uint)(r?["ttl"]?.GetValue<int>() ?? 0),
            MxPriority = type == DnsRecordType.MX ? priority : 0,
            SrvPriority = type == DnsRecordType.SRV ? priority : 0,
            SrvWeight = r?["weight"]?.GetValue<int>() ?? 0,
            SrvPort = r?["port"]?.GetValue<int>() ?? 0,
        };
    }

    private static JsonArray Records(DnsRecord[] records) => new((records ?? []).Select(r => (JsonNode)RecordJson(r)).ToArray());

    /// <summary>The consent to the agreements of the domain's top-level domain, given now by the registrant.</summary>
    private JsonObject Consent(string domain, bool privacy, bool forTransfer, string agreedBy) => new()
    {
        ["agreementKeys"] = new JsonArray(GetAgreements(domain, privacy, forTransfer).Select(a => (JsonNode)a.AgreementKey).ToArray()),
        ["agreedBy"] = string.IsNullOrEmpty(agreedBy) ? "unknown" : agreedBy,
        ["agreedAt"] = DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture),
    };

    /// <summary>The purchase of the domain with the registrant as every contact.</summary>
    private JsonObject Purchase(string domain, Contact registrant, bool autoRenew, int periodYears, bool privacy)
    {
        var body = new JsonObject
        {
            ["domain"] = domain?.Trim().ToLowerInvariant(),
            ["consent"] = Consent(domain, privacy, false, registrant?.Email),
            ["contactRegistrant"] = ContactJson(registrant),
            ["contactAdmin"] = ContactJson(registrant),
            ["contactTech"] = ContactJson(registrant),
            ["contactBilling"] = ContactJson(registrant),
            ["period"] = periodYears,
            ["privacy"] = privacy,
            ["renewAuto"] = autoRenew,
        };
        var nameServers = Account.NameServers;
        if (nameServers.Length > 0)
            body["nameServers"] = new JsonArray(nameServers.Select(n => (JsonNode)n).ToArray());
        return body;
    }

    #endregion

    public void TestSettings(GodaddySettings stgs) => Call(stgs, HttpMethod.Get, "v1/domains/tlds", null, null);

    public DomainAvailableResult CheckDomain(string domain, bool forTransfer)
    {
        var answer = Call(HttpMethod.Get, $"v1/domains/available?domain={D(domain)}&checkType=FULL&forTransfer={(forTransfer ? "true" : "false")}");
        return new DomainAvailableResult
        {
            Domain = S(answer, "domain"),
            Available = answer?["available"]?.GetValue<bool>() ?? false,
            // The API gives prices in millionths of the currency.
            Price = (answer?["price"]?.GetValue<long>() ?? 0) / 1_000_000m,
            Currency = S(answer, "currency"),
            Period = answer?["period"]?.GetValue<int>() ?? 0,
        };
    }

    public void ValidateContact(Contact contact, string domain) =>
        Call(HttpMethod.Post, $"v1/domains/contacts/validate?marketId=en-US", new JsonObject
        {
            ["domains"] = new JsonArray(domain?.Trim().ToLowerInvariant()),
            ["contactRegistrant"] = ContactJson(contact),
        });

    public void ValidatePurchase(string domain, Contact registrant, bool autoRenew, int periodYears, bool privacy) =>
        Call(HttpMethod.Post, "v1/domains/purchase/validate", Purchase(domain, registrant, autoRenew, periodYears, privacy));

    public void UpdateAllContacts(string shopperId, string domain, Contact registrant) =>
        UpdateContacts(shopperId, domain, registrant, registrant, registrant, registrant);

    public void UpdateContacts(string shopperId, string domain, Contact contactRegistrant, Contact contactAdmin, Contact contactTech, Contact contactBilling)
    {
        var body = new JsonObject();
        foreach (var (name, contact) in new[] { ("contactRegistrant", contactRegistrant), ("contactAdmin", contactAdmin), ("contactTech", contactTech), ("contactBilling", contactBilling) })
            if (contact != null)
                body[name] = ContactJson(contact);
        Call(HttpMethod.Patch, $"v1/domains/{D(domain)}/contacts", body, shopperId);
    }

    public void DeleteDomain(string shopperId, string domain) => Call(HttpMethod.Delete, $"v1/domains/{D(domain)}", null, shopperId);

    public void UpdateDomain(string shopperId, string domain, bool? locked, string[] nameServers, bool? renewAuto, string subaccountId)
    {
        var body = new JsonObject();
        if (locked != null)
            body["locked"] = locked;
        if (nameServers != null)
            body["nameServers"] = new JsonArray(nameServers.Select(n => (JsonNode)n).ToArray());
        if (renewAuto != null)
            body["renewAuto"] = renewAuto;
        if (!string.IsNullOrEmpty(subaccountId))
            body["subaccountId"] = subaccountId;
        Call(HttpMethod.Patch, $"v1/domains/{D(domain)}", body, shopperId);
    }

    public RegistredDomain GetRegistredDomain(string shopperId, string domain) =>
        ToDomain(Call(HttpMethod.Get, $"v1/domains/{D(domain)}", null, shopperId));

    public RegistredDomain[] GetRegistredDomains(string shopperId) =>
        (Call(HttpMethod.Get, "v1/domains", null, shopperId) as JsonArray ?? []).Select(ToDomain).ToArray();

    public string OrderDomainRenewal(string user, string domain, int period) =>
        S(Call(HttpMethod.Post, $"v1/domains/{D(domain)}/renew", new JsonObject { ["period"] = period }, user), "orderId");

    public string OrderDomainTransfer(string shopperId, string domain, int period, bool renewAuto, bool privacy, string authInfo, string registratorName) =>
        S(Call(HttpMethod.Post, $"v1/domains/{D(domain)}/transfer", new JsonObject
        {
            ["authCode"] = authInfo,
            ["period"] = period,
            ["renewAuto"] = renewAuto,
            ["privacy"] = privacy,
            ["consent"] = Consent(domain, privacy, true, registratorName),
        }, shopperId), "orderId");

    public void DeleteDomainPrivacy(string shopperId, string domain) => Call(HttpMethod.Delete, $"v1/domains/{D(domain)}/privacy", null, shopperId);

    public string OrderDomainPrivacy(string shopperId, string domain, string registratorName) =>
        S(Call(HttpMethod.Post, $"v1/domains/{D(domain)}/privacy/purchase",
            new JsonObject { ["consent"] = Consent(domain, true, false, registratorName) }, shopperId), "orderId");

    public DnsRecord[] GetDnsRecords(string shopperId, string domain, DnsRecordType? type, string name, int? offset, int? limit)
    {
        var path = $"v1/domains/{D(domain)}/records";
        if (type != null)
            path += "/" + type;
        if (type != null && !string.IsNullOrEmpty(name))
            path += "/" + Q(name);
        var query = new List<string>();
        if (offset != null)
            query.Add("offset=" + offset);
        if (limit != null)
            query.Add("limit=" + limit);
        if (query.Count > 0)
            path += "?" + string.Join("&", query);
        return (Call(HttpMethod.Get, path, null, shopperId) as JsonArray ?? []).Select(ToRecord).ToArray();
    }

    public void UpdateDnsRecords(string shopperId, string domain, DnsRecordType type, string name, DnsRecord[] records) =>
        Call(HttpMethod.Put, $"v1/domains/{D(domain)}/records/{type}/{Q(string.IsNullOrEmpty(name) ? "@" : name)}", Records(records), shopperId);

    public void UpdateAllDnsRecords(string shopperId, string domain, DnsRecord[] records) =>
        Call(HttpMethod.Put, $"v1/domains/{D(domain)}/records", Records(records), shopperId);

    public void UpdateDnsRecordsByType(string shopperId, string domain, DnsRecordType type, DnsRecord[] records) =>
        Call(HttpMethod.Put, $"v1/domains/{D(domain)}/records/{type}", Records(records), shopperId);

    /// <summary>The registrar registers a domain for one to ten years.</summary>
    public int[] GetAvailablePeriods() => Enumerable.Range(1, 10).ToArray();

    public TopLevelDomain[] GetAvailableTopLevelDomains() =>
        (Call(HttpMethod.Get, "v1/domains/tlds") as JsonArray ?? [])
            .Select(t => new TopLevelDomain { Name = S(t, "name"), Type = S(t, "type") }).ToArray();

    public DomainAgreement[] GetAgreements(string domain, bool privacy, bool forTransfer) =>
        (Call(HttpMethod.Get, $"v1/domains/agreements?tlds={Q(Tld(domain))}&privacy={(privacy ? "true" : "false")}&forTransfer={(forTransfer ? "true" : "false")}") as JsonArray ?? [])
            .Select(a => new DomainAgreement { AgreementKey = S(a, "agreementKey"), Title = S(a, "title"), Url = S(a, "url"), Content = S(a, "content") }).ToArray();

    public string CreateShopper(Shopper shopper, string password) =>
        S(Call(HttpMethod.Post, "v1/shoppers/subaccount", new JsonObject
        {
            ["email"] = shopper.Email, ["nameFirst"] = shopper.NameFirst, ["nameLast"] = shopper.NameLast,
            ["marketId"] = shopper.MarketId, ["externalId"] = shopper.ExternalId, ["password"] = password,
        }), "shopperId");

    public void UpdateShopper(string shopperId, Shopper shopper) =>
        Call(HttpMethod.Post, $"v1/shoppers/{Q(shopperId)}", new JsonObject
        {
            ["email"] = shopper.Email, ["nameFirst"] = shopper.NameFirst, ["nameLast"] = shopper.NameLast,
            ["marketId"] = shopper.MarketId, ["externalId"] = shopper.ExternalId,
        });

    public string RegisterDomain(string shopperId, string domain, Contact registrant, bool autoRenew, int periodYears, bool privacy) =>
        S(Call(HttpMethod.Post, "v1/domains/purchase", Purchase(domain, registrant, autoRenew, periodYears, privacy), shopperId), "orderId");

    /// <summary>The name servers of the account's environment that the settings give.</summary>
    public string[] GetDefaultNameServers() => Account.NameServers;

    public string[] Suggest(string shopperId, string query, string country, string city, string[] tlds, int? count)
    {
        var path = $"v1/domains/suggest?query={Q(query)}";
        if (!string.IsNullOrEmpty(country))
            path += "&country=" + Q(country);
        if (!string.IsNullOrEmpty(city))
            path += "&city=" + Q(city);
        foreach (var tld in tlds ?? [])
            path += "&tlds=" + Q(tld);
        if (count != null)
            path += "&limit=" + count;
        return (Call(HttpMethod.Get, path, null, shopperId) as JsonArray ?? []).Select(s => S(s, "domain")).ToArray();
    }
}
