using System.Text.RegularExpressions;

namespace TalleRex.Core.WebDavPortal.Shared.Helpers;

/// <summary>
/// Makes a page path fit for analytics: the query string and fragment are cut off, and path
/// segments that carry a secret (a GUID, or a long opaque token such as an invitation or reset
/// token) are replaced by "token", e.g. "appointments/3f2c...e1/join?x=1" gives "appointments/token/join".
/// </summary>
public static partial class AnalyticsUrlHelper
{
    public static string SanitizePath(string? path)
    {
        if (string.IsNullOrEmpty(path))
            return "";

        var end = path.IndexOfAny(['?', '#']);
        if (end >= 0)
            path = path[..end];

        return string.Join('/', path.Split('/').Select(s => TokenSegment().IsMatch(s) ? "token" : s));
    }

    [GeneratedRegex(@"^([0-9a-fA-F]{8}-([0-9a-fA-F]{4}-){3}[0-9a-fA-F]{12}|[A-Za-z0-9_\-]{32,})$")]
    private static partial Regex TokenSegment();
}
