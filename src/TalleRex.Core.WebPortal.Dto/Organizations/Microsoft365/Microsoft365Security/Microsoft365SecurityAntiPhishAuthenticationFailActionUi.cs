namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;

/// <summary>
/// Action of the anti-phishing policy on spoofed mail that fails composite authentication (stored by number).
/// </summary>
public enum Microsoft365SecurityAntiPhishAuthenticationFailActionUi
{
    MoveToJmf,
    Quarantine
}
