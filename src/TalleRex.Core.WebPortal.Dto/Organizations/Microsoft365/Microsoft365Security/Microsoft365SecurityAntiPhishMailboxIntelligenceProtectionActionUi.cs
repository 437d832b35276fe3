namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;

/// <summary>
/// Action on mail that mailbox intelligence finds impersonating a user. Bcc and Redirect need recipients, which only the organization policy can give.
/// </summary>
public enum Microsoft365SecurityAntiPhishMailboxIntelligenceProtectionActionUi
{
    NoAction,
    BccMessage,
    Delete,
    MoveToJmf,
    Quarantine,
    Redirect,
    Bcc
}
