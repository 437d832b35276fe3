/*
 * Default rights with explicit values 0, 1, 2, 5 and 7; 3, 4 and 6 have no name.
 */
namespace TalleRex.Core.WebPortal.Dto.Mail.Lists;

public enum IceWarpListDefaultRightsUi
{
    ReceiveAndPost = 0,
    ReceiveOnly = 1,
    PostOnly = 2,
    DigestAndReceive = 5,
    DigestReceiveAndPost = 7
}
