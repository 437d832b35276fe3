namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.DistributionList;

/// <summary>
/// The tabs of the Exchange distribution list editor; None is not shown.
/// </summary>
public enum EditTabs
{
    None,
    General,
    MemberOf,
    EmailAddresses,
    MailFlow,
    Permissions,
}
