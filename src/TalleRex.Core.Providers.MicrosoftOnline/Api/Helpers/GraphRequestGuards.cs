namespace TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;

/// <summary>
/// Checks for ids and paging URLs that are handed to the Graph client for audit log queries.
/// </summary>
public static class GraphRequestGuards
{
    private const string GraphHost = "graph.microsoft.com";

    /// <summary>
    /// Encodes an id for a request builder's URL template, so that an id containing reserved
    /// characters such as + or &amp; does not match the wrong resource.
    /// </summary>
    public static string AuditQueryIdSegment(string queryId)
    {
        if (string.IsNullOrWhiteSpace(queryId))
            throw new ArgumentException("The audit query id is required.", nameof(queryId));

        // Trimmed first, so surrounding whitespace is never encoded into the segment.
        return Uri.EscapeDataString(queryId.Trim());
    }

    /// <summary>
    /// Accepts only a continuation of the query's own records resource, for either spelling of
    /// its key: <c>queries('{id}')</c> or <c>queries/{id}</c>. Structure is the check, not a
    /// prefix, so neither a different query nor a generic listing collection passes.
    /// </summary>
    public static bool IsAuditRecordsPageOf(string pageToken, string queryId)
    {
        if (string.IsNullOrWhiteSpace(pageToken) || string.IsNullOrWhiteSpace(queryId)) return false;

        if (!Uri.TryCreate(pageToken.Trim(), UriKind.Absolute, out var uri)) return false;

        if (uri.Scheme != Uri.UriSchemeHttps) return false;
        if (!string.Equals(uri.Host, GraphHost, StringComparison.OrdinalIgnoreCase)) return false;
        // Rejects an explicit non-443 port, so the token only goes to the standard Graph endpoint.
        if (!uri.IsDefaultPort) return false;     // :Port would send the token to any listener there
        // Rejects user:pass@ forms, which could make the host look different from where the
        // request goes.
        if (!string.IsNullOrEmpty(uri.UserInfo)) return false;

        var id = queryId.Trim();
        // Unescaped before comparing, so %27 quotes or an encoded id still match their literal
        // form.
        var path = Uri.UnescapeDataString(uri.AbsolutePath).TrimEnd('/');

        return string.Equals(path, $"/beta/security/auditLog/queries/{id}/records", StringComparison.OrdinalIgnoreCase)  // the "readable" key
               || string.Equals(path, $"/beta/security/auditLog/queries('{id}')/records", StringComparison.OrdinalIgnoreCase); // the OData one
    }

    /// <summary>
    /// Quotes a string key for an OData URL component, doubling any embedded single quotes.
    /// </summary>
    public static string ODataString(string value)
    {
        // Null becomes an empty quoted string; for example O'Brien becomes 'O''Brien'.
        return $"'{(value ?? string.Empty).Replace("'", "''")}'";
    }
}
