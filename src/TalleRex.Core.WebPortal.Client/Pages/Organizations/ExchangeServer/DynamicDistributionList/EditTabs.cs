namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.DynamicDistributionList;

/// <summary>
/// The tabs of the Exchange dynamic distribution list editor; Unspecified is not shown.
/// </summary>
public enum EditTabs
{
    Unspecified,
    General,
    GroupDelegation,
    DeliveryManagement,
    MessageApproval,
    EmailOptions,
    MailTip,
}
