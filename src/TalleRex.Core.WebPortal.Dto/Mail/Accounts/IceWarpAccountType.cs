/*
 * Account protocol kinds numbered 0 to 2; Pop3 is the default at 0.
 */
namespace TalleRex.Core.WebPortal.Dto.Mail.Accounts;

public enum IceWarpAccountType
{
    Pop3 = 0,
    Pop3AndImap = 1,
    Imap = 2
}
