namespace TalleRex.Core.WebPortal.Dto.Users;

/// <summary>
/// Values start at 1; zero matches no status.
/// </summary>
public enum UserStatusUi
{
    Active = 1,
    Suspended = 2,
    Cancelled = 3,
    Pending = 4,
    PendingDeletion = 5,
    DeleteError = 6,
    Inactive = 7,
    Invited = 8,
}
