/*
 * Message type matches numbered 0 to 8; Oof is 0 and so the default, and ReadReceipt is last at 8.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;

public enum ExchangeOnlineTransportRuleMessageTypeMatches
{
    Oof = 0,
    AutoForward = 1,
    Encrypted = 2,
    Calendaring = 3,
    PermissionControlled = 4,
    Voicemail = 5,
    Signed = 6,
    ApprovalRequest = 7,
    ReadReceipt = 8
}
