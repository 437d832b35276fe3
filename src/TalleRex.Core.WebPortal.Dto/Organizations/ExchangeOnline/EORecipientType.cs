/*
 * Recipient kinds numbered 0 to 11; DynamicDistributionGroup is 0 and so the default, and
 * GuestUser is last at 11.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;

public enum EORecipientType
{
    DynamicDistributionGroup = 0,
    UserMailbox = 1,
    MailUser = 2,
    MailContact = 3,
    MailUniversalDistributionGroup = 4,
    MailUniversalSecurityGroup = 5,
    MailNonUniversalGroup = 6,
    PublicFolder = 7,
    User = 8,
    SchedulingMailbox = 9,
    Undefined = 10,
    GuestUser = 11
}
