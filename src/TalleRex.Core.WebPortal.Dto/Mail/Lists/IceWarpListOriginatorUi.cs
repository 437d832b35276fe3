/*
 * Originator choices numbered 0 to 2; Blank is 0 and the default.
 */
namespace TalleRex.Core.WebPortal.Dto.Mail.Lists;

public enum IceWarpListOriginatorUi
{
    Blank = 0,
    Sender = 1,
    Owner = 2
}
