namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.DistributionList.SharedControls;

/// <summary>
/// The tabs DListTabs shows for a distribution list or a mail-enabled security group, in the order
/// it shows them.
/// </summary>
public enum DistributionListViewTab
{
    GeneralSettings,
    EmailAddress,
    MailFlow,
    Permissions,
    MemberOf
}
