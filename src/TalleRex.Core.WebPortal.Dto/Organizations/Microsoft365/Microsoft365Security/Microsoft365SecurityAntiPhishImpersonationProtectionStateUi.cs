namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;

/// <summary>
/// How impersonation protection of the anti-phishing policy is set up (stored by number).
/// </summary>
public enum Microsoft365SecurityAntiPhishImpersonationProtectionStateUi
{
    Automatic,
    Manual,
    Off
}
