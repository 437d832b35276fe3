/*
 * Account states numbered 0 to 3, with Enabled at 0 as the default.
 */
namespace TalleRex.Core.WebPortal.Dto.Mail.Accounts;

public enum IceWarpAccountState
{
    Enabled = 0,
    DisabledLogin = 1,
    DisabledLoginAndReceive = 2,
    DisabledTarpitting = 3
}
