/*
 * Forward target: Internal is 0 and the default, and External is 1.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox;

public enum ExchangeOnlineForwardingTargetTypeUi
{
    Internal = 0,
    External = 1
}
