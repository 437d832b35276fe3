using System.Text;
using Microsoft.AspNetCore.Http;
using static TalleRex.Core.WebPortal.Shared.Consts.ConnectorConsentState;

namespace TalleRex.Core.WebPortal.Server.Services.Connectors;

/// <summary>
/// Admin-consent callback redirect. Rewrites the raw consent return into a dashboard view
/// path so the SPA lands on the org's Integrations page already knowing which connector to
/// update: it parses the <c>state</c> value (org id + connector key), turns the returned
/// <c>error</c>/<c>code</c> into a one-shot outcome the SPA reads from the query
/// string, and leaves the <c>code</c> and echoed <c>state</c> out of the URL.
/// A malformed or absent state degrades to the generic home view.
/// </summary>
public static class ConnectorConsentRedirect
{
    /// <summary>
    /// Upper bound on the length of the error code copied into the redirect.
    /// </summary>
    private const int MaxErrorCodeLength = 64;

    public static Task HandleAsync(HttpContext context)
    {
        var query = context.Request.Query;
        string error = query["error"].ToString();
        string code = query["code"].ToString();

        bool parsed = TryParse(query["state"].ToString(), out var orgItemId, out var connectorKey);

        // An error wins even if a code is also present; with neither, the outcome is "failed".
        string outcome = error.Length > 0 ? "denied"
                         : code.Length > 0 ? "granted"
                         : "failed";

        // Stops the redirect with its outcome from being cached and replayed.
        context.Response.Headers.CacheControl = "no-store, no-cache, must-revalidate";
        context.Response.Redirect(parsed ? IntegrationsUrl(orgItemId, connectorKey, outcome, error) : "/");
        return Task.CompletedTask;
    }

    private static string IntegrationsUrl(int orgItemId, string connectorKey, string outcome, string error)
    {
        var url = new StringBuilder("/organizations/organization/integrations")
            .Append('?').Append("orgItemId").Append('=').Append(orgItemId)
            .Append('&').Append("consent").Append('=').Append(outcome);
        if (connectorKey.Length > 0)
        {
            url.Append('&').Append("consentConnector").Append('=').Append(connectorKey);
        }

        string errorCode = ErrorCode(error);
        if (errorCode.Length > 0)
        {
            url.Append('&').Append("consentError").Append('=').Append(errorCode);
        }

        return url.ToString();
    }

    /// <summary>
    /// Sanitised error code for surfacing on the SPA: keeps only ASCII
    /// letters/digits/<c>_</c>/<c>-</c>, at most <see cref="MaxErrorCodeLength"/> characters,
    /// so the value is short and injection-safe.
    /// </summary>
    private static string ErrorCode(string error)
    {
        if (error.Length == 0)
        {
            return string.Empty;
        }

        var sanitised = new StringBuilder(MaxErrorCodeLength);
        foreach (char ch in error)
        {
            if (char.IsAsciiLetterOrDigit(ch) || ch == '_' || ch == '-')
            {
                sanitised.Append(ch);
            }

            // Checked after each append, so the loop stops as soon as the limit is reached and the
            // remaining input is skipped.
            if (sanitised.Length == MaxErrorCodeLength)
            {
                break;
            }
        }

        return sanitised.ToString();
    }
}
