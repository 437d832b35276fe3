namespace TalleRex.Core.WebPortal.Server.Services.Telemetry;

/// <summary>
/// Why live telemetry can't be used; the authorize endpoint sends it to the client as its code, so a setup gap is
/// told apart from a failed call.
/// </summary>
public enum TelemetryIssue
{
    None,
    /// <summary>The Enterprise Server has no key to sign the viewers' telemetry tokens with.</summary>
    TokenSigningKeyMissing,
    /// <summary>The telemetry settings or the signing key could not be read from the Enterprise Server.</summary>
    SettingsUnavailable,
}

/// <summary>
/// What <see cref="TelemetrySettingsProvider"/> last found; its message is shown to the administrator as is.
/// </summary>
public sealed record TelemetryStatus(TelemetryIssue Issue, string Message)
{
    public bool IsConfigured => Issue == TelemetryIssue.None;

    public static TelemetryStatus Configured { get; } =
        new(TelemetryIssue.None, "Live telemetry is configured: the Enterprise Server signs the viewers' tokens.");

    public static TelemetryStatus TokenSigningKeyMissing { get; } =
        new(TelemetryIssue.TokenSigningKeyMissing,
            "The Enterprise Server has no key to sign telemetry tokens with: set its CryptoKey in the server's configuration.");

    public static TelemetryStatus Unavailable(string reason) =>
        new(TelemetryIssue.SettingsUnavailable, "The telemetry settings could not be read from the Enterprise Server: " + reason);
}
