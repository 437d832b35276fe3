namespace TalleRex.Providers.Base.HostedSolution;

/// <summary>
/// The tenant's bulk enrollment token (BPRT) as stored with the organization's Microsoft 365
/// settings. A token with no value and UseExistingToken set keeps the one stored before.
/// </summary>
public class OrganizationO365SettingsAzureBulkToken
{
    public string Token { get; set; }
    public DateTime ExpirationDate { get; set; }
    public bool UseExistingToken { get; set; }
    public string PackageUserUpn { get; set; }

    /// <summary>
    /// Whether the stored token started with its version prefix, kept so the portal can tell
    /// without the token itself.
    /// </summary>
    public bool TokenHasVersionPrefix { get; set; }

    /// <summary>
    /// A full token starts with a number and a dot (e.g. "1."), the version prefix.
    /// </summary>
    public static bool HasVersionPrefix(string token)
    {
        if (string.IsNullOrEmpty(token))
            return false;

        var dot = token.IndexOf('.');
        return dot > 0 && token.Take(dot).All(char.IsDigit);
    }
}
