namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;

/// <summary>
/// Action of the anti-spam policy on spam (stored by number).
/// </summary>
public enum Microsoft365SecurityAntiSpamSpamActionUi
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
