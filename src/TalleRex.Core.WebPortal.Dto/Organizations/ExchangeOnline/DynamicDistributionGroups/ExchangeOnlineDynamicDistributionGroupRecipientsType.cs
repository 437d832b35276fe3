/*
 * Recipient kinds numbered 0 to 6, one choice each: AllRecipients is its own value 6, not a
 * combination of the others.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.DynamicDistributionGroups;

public enum ExchangeOnlineDynamicDistributionGroupRecipientsType
{
    None = 0,
    MailboxUsers = 1,
    Resources = 2,
    MailContacts = 3,
    MailGroups = 4,
    MailUsers = 5,
    AllRecipients = 6
}
