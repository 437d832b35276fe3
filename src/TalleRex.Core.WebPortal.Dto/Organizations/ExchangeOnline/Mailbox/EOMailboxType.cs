/*
 * Mailbox kinds numbered 0 to 3; Shared, not User, is the default 0.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

public enum EOMailboxType
{
    Shared = 0, 
    Room = 1, 
    Equipment = 2,
    User = 3
}
