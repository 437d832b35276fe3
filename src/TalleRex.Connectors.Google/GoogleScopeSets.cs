namespace TalleRex.Connectors.Google;

/// <summary>The OAuth scope lists the connector asks Google for.</summary>
public static class GoogleScopeSets
{
    /// <summary>
    /// The scopes as the Admin console's domain-wide delegation page takes them: one
    /// comma-separated line, each scope once.
    /// </summary>
    public static string ForAdminConsole(IEnumerable<string> scopes) =>
        string.Join(",", scopes.Distinct(StringComparer.Ordinal));
}
