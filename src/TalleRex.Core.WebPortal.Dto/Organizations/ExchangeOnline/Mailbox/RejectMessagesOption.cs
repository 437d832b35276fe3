/*
 * Reject no senders (0, the default) or only those in the list (1).
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

public enum RejectMessagesOption
{
    NoSenders = 0,
    OnlySendersInTheList = 1
}
