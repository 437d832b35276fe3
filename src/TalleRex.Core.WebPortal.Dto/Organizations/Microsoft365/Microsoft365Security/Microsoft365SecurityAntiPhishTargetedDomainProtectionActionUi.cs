namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;

/// <summary>
/// Action on mail impersonating a protected domain. Bcc and Redirect need recipients, which only the organization policy can give.
/// </summary>
public enum Microsoft365SecurityAntiPhishTargetedDomainProtectionActionUi
{
    NoAction,
    BccMessage,
    Delete,
    MoveToJmf,
    Quarantine,
    Redirect,
    Bcc
}
