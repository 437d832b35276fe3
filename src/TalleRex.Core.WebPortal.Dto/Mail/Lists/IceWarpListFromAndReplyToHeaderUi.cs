/*
 * Header handling choices numbered 0 to 2; NoChange is the default 0.
 */
namespace TalleRex.Core.WebPortal.Dto.Mail.Lists;

public enum IceWarpListFromAndReplyToHeaderUi
{
    NoChange = 0,
    SetToSender = 1,
    SetToValue = 2
}
