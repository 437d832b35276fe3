namespace TalleRex.Core.WebPortal.Dto.Users;

/// <summary>
/// Values start at 1; zero matches no status.
/// </summary>
public enum UserStatusUi
{
    Active = 1,
    /// <summary>
    /// Names that the customers pages give statuses: the list's filter (the same three that the accounts widget
    /// links to it with: active, inactive, invited) and the create page's system-only pair (the deletion's two
    /// states). Each stays right after its status, so the status's own name is still the one ToString gives.
    /// </summary>
    Activate = Active,
    Suspended = 2,
    Cancelled = 3,
    Pending = 4,
    PendingDeletion = 5,
    AdministratorStart = PendingDeletion,
    DeleteError = 6,
    AdministratorDelete = DeleteError,
    Inactive = 7,
    Deactivate = Inactive,
    Invited = 8,
    NewUser = Invited,
    /// <summary>Statuses of a peer account that the peers list shows; UserStatus does not hold them.</summary>
    Disabled = 9,
    Locked = 10,
    Removed = 11,
}
