namespace TalleRex.Connectors.Google.Api;

/// <summary>
/// One identity-provider signing credential of an inbound SAML SSO profile, as Cloud Identity
/// lists it. Fields Google does not return stay null.
/// </summary>
public sealed record GoogleSsoCertificate(
    string Name,
    string? Subject,
    string? Issuer,
    string? Thumbprint,
    DateTime? NotBefore,
    DateTime? NotAfter);
