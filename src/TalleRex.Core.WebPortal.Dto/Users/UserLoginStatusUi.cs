/*
 * Login states of a user; Enabled is zero, so the default.
 */
namespace TalleRex.Core.WebPortal.Dto.Users;

public enum UserLoginStatusUi
{
    Enabled = 0,
    Disabled = 1,
    LockedOut = 2
}
