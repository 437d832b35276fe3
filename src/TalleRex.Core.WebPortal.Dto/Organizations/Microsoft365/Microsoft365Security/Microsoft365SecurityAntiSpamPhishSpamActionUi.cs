namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;

/// <summary>
/// Action of the anti-spam policy on phishing mail (stored by number).
/// </summary>
public enum Microsoft365SecurityAntiSpamPhishSpamActionUi
{
    MoveToJmf,
    AddXHeader,
    ModifySubject,
    Redirect,
    Delete,
    Quarantine,
    NoAction,
    RedirectToDifferentEmailAddress
}
