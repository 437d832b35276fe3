/*
 * Mailbox actions numbered 0 to 9 with None as the default; email security and daily journal email
 * each take a set and unset pair (2 and 3, 4 and 5).
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

public enum EOMailboxActionTypes
{
    None = 0,
    ConvertMailbox = 1,
    SetEmailSecurity = 2,
    UnsetEmailSecurity = 3,
    EnableDailyJournalEmail = 4,
    DisableDailyJournalEmail = 5,
    SetSignature = 6,
    SetServiceLevel = 7,
    SetLocation = 8,
    EnableArchiving = 9
}
