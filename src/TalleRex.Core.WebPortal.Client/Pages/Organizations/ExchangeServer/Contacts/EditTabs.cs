namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Contacts;

/// <summary>
/// The tabs of the Exchange contact editor; None is not shown.
/// </summary>
public enum EditTabs
{
    None,
    General,
    MailFlow,
}
