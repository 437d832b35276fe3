/*
 * Confirmation choices numbered 0 to 2, with None at 0 as the default.
 */
namespace TalleRex.Core.WebPortal.Dto.Mail.Lists;

public enum IceWarpListConfirmSubscriptionUi
{
    None = 0,
    User = 1,
    Owner = 2
}
