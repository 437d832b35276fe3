namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DynamicDistributionList.Edit;

/// <summary>
/// The tabs of the Exchange Online dynamic distribution list editor; Unknown is not shown.
/// </summary>
public enum EditTabs
{
    Unknown,
    General,
    GroupDelegation,
    DeliveryManagement,
    MessageApproval,
    EmailOptions,
    MailTip,
    AllMembers
}
