/*
 * Respond modes numbered 0 to 3; Disabled is 0 and the default.
 */
namespace TalleRex.Core.WebPortal.Dto.Mail.Accounts;

public enum IceWarpRespondType
{
    Disabled = 0,
    Always = 1, 
    Once = 2,
    OnceInPeriod = 3
}
