namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;

/// <summary>
/// Action of the anti-spam policy on bulk mail (stored by number).
/// </summary>
public enum Microsoft365SecurityAntiSpamBulkSpamActionUi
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
