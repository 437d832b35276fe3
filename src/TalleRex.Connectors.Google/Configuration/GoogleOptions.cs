namespace TalleRex.Connectors.Google.Configuration;

/// <summary>
/// Endpoint and tuning defaults.
/// </summary>
public sealed class GoogleOptions
{
    /// <summary>
    /// Where the service account's signed JWT is presented for an access token. The assertion's
    /// <c>aud</c> claim is set to this exact URL.
    /// </summary>
    public string TokenEndpoint { get; set; } = "https://oauth2.googleapis.com/token";

    /// <summary>Base URL for the Directory API.</summary>
    public string DirectoryBaseUrl { get; set; } = "https://admin.googleapis.com";

    /// <summary>Base URL for the Reports API.</summary>
    public string ReportsBaseUrl { get; set; } = "https://admin.googleapis.com";

    /// <summary>Base URL for the Enterprise License Manager API.</summary>
    public string LicensingBaseUrl { get; set; } = "https://licensing.googleapis.com";

    /// <summary>Base URL for the Data Transfer API.</summary>
    public string DataTransferBaseUrl { get; set; } = "https://admin.googleapis.com";

    /// <summary>Base URL for the Cloud Identity API.</summary>
    public string CloudIdentityBaseUrl { get; set; } = "https://cloudidentity.googleapis.com";

    /// <summary>Base URL for the Drive API.</summary>
    public string DriveBaseUrl { get; set; } = "https://www.googleapis.com";

    /// <summary>Base URL for the Reseller API.</summary>
    public string ResellerBaseUrl { get; set; } = "https://www.googleapis.com";

    /// <summary>
    /// No code that reads this value appears here.
    /// </summary>
    public int TimeoutSeconds { get; set; } = 120;

    /// <summary>
    /// Renew a cached access token once it is inside this many seconds of expiry, so a request
    /// that starts with a valid token cannot still be holding one when it reaches Google and
    /// come back 401 mid-flight.
    /// </summary>
    public int TokenRefreshSkewSeconds { get; set; } = 90;

    /// <summary>
    /// Lifetime, in seconds, placed in the <c>exp</c> claim of the signed assertion. Kept between
    /// sixty and three thousand six hundred when the assertion is built.
    /// </summary>
    public int JwtLifetimeSeconds { get; set; } = 300;

    /// <summary>Google caps Directory list endpoints at 500.</summary>
    public int PageSize { get; set; } = 500;

    /// <summary>
    /// Upper bound on pages fetched for one list; at PageSize 500 that is at most 250,000 items.
    /// </summary>
    public int MaxPages { get; set; } = 500;

    /// <summary>
    /// How many days back usage reports are queried.
    /// </summary>
    public int ReportsLookbackDays { get; set; } = 5;

    /// <summary>
    /// Product IDs enumerated when licences are listed.
    /// </summary>
    public IList<string> LicenseProductIds { get; set; } =
    [
        "Google-Apps",        // Workspace (formerly G Suite)
        "101031",
    ];
}
