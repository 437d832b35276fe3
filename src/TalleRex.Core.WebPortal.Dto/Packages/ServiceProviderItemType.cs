/*
 * Mail item kinds: list, group, account and alias, numbered 0 to 3.
 */
namespace TalleRex.Core.WebPortal.Dto.Packages;
public enum ServiceProviderItemType
{
    MailList = 0,
    MailGroup = 1,
    MailAccount = 2,
    MailAlias = 3
}
