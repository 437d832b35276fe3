namespace TalleRex.Core.WebPortal.Dto.Organizations.Microsoft365.Microsoft365Security;

/// <summary>
/// Action of the anti-spam policy on high confidence phishing mail (stored by number).
/// </summary>
public enum Microsoft365SecurityAntiSpamHighConfidencePhishActionUi
{
    MoveToJmf,
    Redirect,
    Quarantine,
    RedirectToDifferentEmailAddress
}
