/*
 * Numbers five view tabs 0 to 4, with General first and the default.
 */
namespace TalleRex.Core.WebPortal.Dto.Documentation.Passwords;

public enum PasswordViewTab
{
    General = 0,
    History = 1,
    ShareHistory = 2,
    Logs = 3,
    Notes = 4
}
