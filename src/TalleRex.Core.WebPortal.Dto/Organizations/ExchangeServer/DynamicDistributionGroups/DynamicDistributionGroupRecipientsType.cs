namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.DynamicDistributionGroups;

/// <summary>
/// Written from its callers: the recipient kinds of a dynamic distribution group's IncludedRecipients
/// string ("All", or kinds joined by commas, e.g. "Mailbox,MailContact"), which the pages build with
/// ToString and read back with Enum.TryParse. None and All are modes; the others each get a checkbox,
/// in this order.
/// </summary>
public enum DynamicDistributionGroupRecipientsType
{
    None,
    All,
    Mailbox,
    MailUser,
    Resources,
    MailContact,
    MailUniversalSecurityGroup,
}
