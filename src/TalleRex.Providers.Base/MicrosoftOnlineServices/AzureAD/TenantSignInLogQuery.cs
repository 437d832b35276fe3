using System.Globalization;

namespace TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

/// <summary>
/// The filters of a tenant sign-in log search; each one left null (or empty) is not applied.
/// </summary>
public class TenantSignInLogQuery
{
    public DateTime? FromUtc { get; set; }
    public DateTime? ToUtc { get; set; }
    public string UserPrincipalName { get; set; }
    public string IpAddress { get; set; }
    public string AppDisplayName { get; set; }

    /// <summary>
    /// "success" (error code 0) or "failure" (any other error code); any other value is not applied.
    /// </summary>
    public string Result { get; set; }

    /// <summary>
    /// Sign-in event types to include, e.g. interactiveUser, nonInteractiveUser, servicePrincipal.
    /// </summary>
    public string[] EventTypes { get; set; }

    /// <summary>
    /// The OData $filter of Graph auditLogs/signIns for these filters, joined with "and"; string
    /// values are quoted as OData literals (a quote inside is doubled).
    /// </summary>
    public string ToGraphFilter()
    {
        var parts = new List<string>();
        if (FromUtc.HasValue)
            parts.Add("createdDateTime ge " + FormatUtc(FromUtc.Value));
        if (ToUtc.HasValue)
            parts.Add("createdDateTime le " + FormatUtc(ToUtc.Value));
        if (!string.IsNullOrWhiteSpace(UserPrincipalName))
            parts.Add("userPrincipalName eq " + Quote(UserPrincipalName.Trim()));
        if (!string.IsNullOrWhiteSpace(IpAddress))
            parts.Add("ipAddress eq " + Quote(IpAddress.Trim()));
        if (!string.IsNullOrWhiteSpace(AppDisplayName))
            parts.Add("appDisplayName eq " + Quote(AppDisplayName.Trim()));
        if (string.Equals(Result, "success", StringComparison.OrdinalIgnoreCase))
            parts.Add("status/errorCode eq 0");
        else if (string.Equals(Result, "failure", StringComparison.OrdinalIgnoreCase))
            parts.Add("status/errorCode ne 0");

        var eventTypes = EventTypes?.Where(t => !string.IsNullOrWhiteSpace(t)).Select(t => "t eq " + Quote(t.Trim())).ToArray();
        if (eventTypes != null && eventTypes.Length > 0)
            parts.Add("signInEventTypes/any(t: " + string.Join(" or ", eventTypes) + ")");

        return string.Join(" and ", parts);
    }

    private static string FormatUtc(DateTime value)
    {
        var utc = value.Kind == DateTimeKind.Local ? value.ToUniversalTime() : DateTime.SpecifyKind(value, DateTimeKind.Utc);
        return utc.ToString("yyyy-MM-dd'T'HH:mm:ss'Z'", CultureInfo.InvariantCulture);
    }

    private static string Quote(string value)
    {
        return "'" + value.Replace("'", "''") + "'";
    }
}
