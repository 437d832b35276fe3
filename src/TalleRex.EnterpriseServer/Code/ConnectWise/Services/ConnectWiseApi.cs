using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.EnterpriseServer.DataBase;

namespace TalleRex.EnterpriseServer.Code.ConnectWise.Interfaces;

/// <summary>
/// The ConnectWise Manage REST calls that the services make, addressed and signed from the administrator's ConnectWise
/// policy (API url, company, public and private key, client id) the way ConnectWiseProxy's client signs them. The generated
/// client of ConnectWiseProxy holds only a few of the endpoints (ticket search and counts), so the list, create and note calls are
/// made here over the same address and credentials.
/// </summary>
internal sealed class ConnectWiseApi
{
    private static readonly JsonSerializerOptions Json = new() { PropertyNameCaseInsensitive = true, DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull, PropertyNamingPolicy = JsonNamingPolicy.CamelCase };
    private readonly HttpClient _http;
    private readonly string _clientId;

    public UserSettings Policy { get; }

    private ConnectWiseApi(UserSettings policy, HttpClient http)
    {
        Policy = policy;
        _http = http;
        _clientId = policy[UserSettings.CONNECT_WISE_POLICY_CLIENT_ID];
    }

    /// <summary>The API of the administrator's policy; refused while the integration is off or has no address.</summary>
    public static ConnectWiseApi Open(EnterpriseServerContext db)
    {
        var policy = UserSettingsStore.Load(db, MigrationManager.AdministratorUserId, UserSettings.CONNECT_WISE_POLICY);
        var url = policy[UserSettings.CONNECT_WISE_POLICY_API_URL];
        if (!policy.GetBool(UserSettings.CONNECT_WISE_POLICY_INTEGRATION_ENABLED) || string.IsNullOrWhiteSpace(url))
            throw new InvalidOperationException("The ConnectWise integration is not enabled.");
        var http = new HttpClient { BaseAddress = new Uri(url.EndsWith('/') ? url : url + "/"), Timeout = TimeSpan.FromSeconds(60) };
        var login = $"{policy[UserSettings.CONNECT_WISE_POLICY_COMPANY_ID]}+{policy[UserSettings.CONNECT_WISE_POLICY_PUBLIC_KEY]}:{policy[UserSettings.CONNECT_WISE_POLICY_PRIVATE_KEY]}";
        http.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", Convert.ToBase64String(Encoding.ASCII.GetBytes(login)));
        return new ConnectWiseApi(policy, http);
    }

    /// <summary>A comma separated list of the policy (status names and the like).</summary>
    public string[] PolicyList(string name)
        => (Policy[name] ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

    /// <summary>A value quoted for a ConnectWise conditions string.</summary>
    public static string Quote(string value) => "\"" + (value ?? string.Empty).Replace("\\", "\\\\").Replace("\"", "\\\"") + "\"";

    public static string Date(DateTimeOffset value) => "[" + value.UtcDateTime.ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture) + "]";

    public static string And(params string[] conditions) => string.Join(" and ", conditions.Where(c => !string.IsNullOrWhiteSpace(c)).Select(c => "(" + c + ")"));

    public async Task<List<T>> List<T>(string path, string conditions = null, string orderBy = null, int page = 1, int pageSize = 1000)
    {
        var query = new List<string> { "page=" + page, "pageSize=" + pageSize };
        if (!string.IsNullOrWhiteSpace(conditions))
            query.Add("conditions=" + Uri.EscapeDataString(conditions));
        if (!string.IsNullOrWhiteSpace(orderBy))
            query.Add("orderBy=" + Uri.EscapeDataString(orderBy));
        return await Send<List<T>>(HttpMethod.Get, path + "?" + string.Join("&", query)) ?? [];
    }

    /// <summary>Every page of a list, up to a bound that keeps a runaway query finite.</summary>
    public async Task<List<T>> All<T>(string path, string conditions = null, string orderBy = null)
    {
        var all = new List<T>();
        for (var page = 1; page <= 50; page++)
        {
            var items = await List<T>(path, conditions, orderBy, page, 1000);
            all.AddRange(items);
            if (items.Count < 1000)
                break;
        }
        return all;
    }

    public async Task<int> Count(string path, string conditions = null)
    {
        var query = string.IsNullOrWhiteSpace(conditions) ? string.Empty : "?conditions=" + Uri.EscapeDataString(conditions);
        var count = await Send<CwCount>(HttpMethod.Get, path + "/count" + query);
        return count?.Count ?? 0;
    }

    public Task<T> Get<T>(string path) => Send<T>(HttpMethod.Get, path);

    public Task<T> Post<T>(string path, object body) => Send<T>(HttpMethod.Post, path, body);

    /// <summary>A JSON patch replacing the values of the given paths.</summary>
    public Task<T> Patch<T>(string path, params (string Path, object Value)[] values)
        => Send<T>(HttpMethod.Patch, path, values.Select(v => new { op = "replace", path = v.Path, value = v.Value }).ToArray());

    public async Task<byte[]> Download(string path)
    {
        using var request = NewRequest(HttpMethod.Get, path);
        using var response = await _http.SendAsync(request);
        response.EnsureSuccessStatusCode();
        return await response.Content.ReadAsByteArrayAsync();
    }

    public async Task<T> Upload<T>(string path, IDictionary<string, string> fields, byte[] data, string fileName, string contentType)
    {
        using var request = NewRequest(HttpMethod.Post, path);
        var form = new MultipartFormDataContent();
        foreach (var field in fields)
            form.Add(new StringContent(field.Value), field.Key);
        var file = new ByteArrayContent(data ?? []);
        file.Headers.ContentType = new MediaTypeHeaderValue(string.IsNullOrWhiteSpace(contentType) ? "application/octet-stream" : contentType);
        form.Add(file, "file", fileName);
        request.Content = form;
        using var response = await _http.SendAsync(request);
        response.EnsureSuccessStatusCode();
        return JsonSerializer.Deserialize<T>(await response.Content.ReadAsStringAsync(), Json);
    }

    private HttpRequestMessage NewRequest(HttpMethod method, string path)
    {
        var request = new HttpRequestMessage(method, path);
        if (!string.IsNullOrWhiteSpace(_clientId))
            request.Headers.Add("clientId", _clientId);
        return request;
    }

    private async Task<T> Send<T>(HttpMethod method, string path, object body = null)
    {
        using var request = NewRequest(method, path);
        if (body != null)
            request.Content = new StringContent(JsonSerializer.Serialize(body, Json), Encoding.UTF8, "application/json");
        using var response = await _http.SendAsync(request);
        var text = await response.Content.ReadAsStringAsync();
        if (!response.IsSuccessStatusCode)
            throw new InvalidOperationException($"ConnectWise answered {(int)response.StatusCode} to {method} {path}: {text}");
        return string.IsNullOrWhiteSpace(text) ? default : JsonSerializer.Deserialize<T>(text, Json);
    }
}

internal sealed class CwCount { public int Count { get; set; } }

internal sealed class CwRef
{
    public int Id { get; set; }
    public string Identifier { get; set; }
    public string Name { get; set; }
}

internal sealed class CwTicket
{
    public int Id { get; set; }
    public string Summary { get; set; }
    public string InitialDescription { get; set; }
    public CwRef Board { get; set; }
    public CwRef Status { get; set; }
    public CwRef Priority { get; set; }
    public CwRef Type { get; set; }
    public CwRef SubType { get; set; }
    public CwRef Item { get; set; }
    public CwRef Company { get; set; }
    public CwRef Contact { get; set; }
    public CwRef Owner { get; set; }
    public string ContactEmailAddress { get; set; }
    public string Resources { get; set; }
    public bool? ClosedFlag { get; set; }
    public int? ParentTicketId { get; set; }
    public double? RespondMinutes { get; set; }
    public double? ResPlanMinutes { get; set; }
    public double? ResolveMinutes { get; set; }
    public double? RespondHours { get; set; }
    public double? ResplanHours { get; set; }
    public double? ResolutionHours { get; set; }
    public DateTimeOffset? DateResolved { get; set; }
    public DateTimeOffset? RequiredDate { get; set; }
    [JsonPropertyName("_info")]
    public Dictionary<string, string> Info { get; set; }

    public DateTimeOffset? DateEntered => Info != null && Info.TryGetValue("dateEntered", out var v) && DateTimeOffset.TryParse(v, out var d) ? d : null;
    public DateTimeOffset? LastUpdated => Info != null && Info.TryGetValue("lastUpdated", out var v) && DateTimeOffset.TryParse(v, out var d) ? d : null;
    public string[] ResourceList => (Resources ?? string.Empty).Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
}

internal sealed class CwMember
{
    public int Id { get; set; }
    public string Identifier { get; set; }
    public string FirstName { get; set; }
    public string LastName { get; set; }
    public string OfficeEmail { get; set; }
    public bool? InactiveFlag { get; set; }
    public bool? IncludeInUtilizationReportingFlag { get; set; }
}

internal sealed class CwStatus
{
    public int Id { get; set; }
    public string Name { get; set; }
    public bool? ClosedStatus { get; set; }
    public bool? Inactive { get; set; }
    public bool? CustomerPortalFlag { get; set; }
    public int? SortOrder { get; set; }
}

internal sealed class CwBoard
{
    public int Id { get; set; }
    public string Name { get; set; }
    public bool? ProjectFlag { get; set; }
    public bool? InactiveFlag { get; set; }
}

internal sealed class CwSchedule
{
    public int Id { get; set; }
    public int? ObjectId { get; set; }
    public string Name { get; set; }
    public CwRef Member { get; set; }
    public CwRef Type { get; set; }
    public DateTimeOffset? DateStart { get; set; }
    public DateTimeOffset? DateEnd { get; set; }
    public bool? DoneFlag { get; set; }
}

internal sealed class CwNote
{
    public int Id { get; set; }
    public string Text { get; set; }
    public bool? DetailDescriptionFlag { get; set; }
    public bool? InternalAnalysisFlag { get; set; }
    public bool? ResolutionFlag { get; set; }
    public CwRef Contact { get; set; }
    public CwRef Member { get; set; }
    public string CreatedBy { get; set; }
    public DateTimeOffset? DateCreated { get; set; }
}

internal sealed class CwDocument
{
    public int Id { get; set; }
    public string FileName { get; set; }
    public string Title { get; set; }
    public long? Size { get; set; }
}
