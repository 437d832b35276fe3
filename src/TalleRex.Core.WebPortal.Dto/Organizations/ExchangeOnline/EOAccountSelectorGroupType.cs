/*
 * Account selector group kinds numbered 0 to 9, from Mailbox as the default to
 * MailEnabledSecurityGroup at 9.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;

public enum EOAccountSelectorGroupType
{
    Mailbox = 0,
    DistributionList = 1,
    PublicFolder = 2,
    Contact = 3,
    User = 4,
    SecurityGroup = 5,
    Other = 6,
    GuestMailUser = 7,
    DynamicDistributionList = 8,
    MailEnabledSecurityGroup = 9
}
