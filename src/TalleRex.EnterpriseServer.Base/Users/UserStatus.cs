namespace TalleRex.EnterpriseServer.Base.Users;

/// <summary>
/// Account state of a user; values match the portals' UserStatusUi.
/// </summary>
public enum UserStatus
{
    Active = 1,
    Suspended = 2,
    Cancelled = 3,
    Pending = 4,
    PendingDeletion = 5,
    DeleteError = 6,
    Inactive = 7,
    Invited = 8
}
