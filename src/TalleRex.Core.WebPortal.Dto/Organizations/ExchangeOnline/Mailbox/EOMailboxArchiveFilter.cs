/*
 * Archive filter: All is 0 and the default, Enabled is 1 and Disabled is 2.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

public enum EOMailboxArchiveFilter
{
    All = 0,
    Enabled = 1,
    Disabled = 2
}
