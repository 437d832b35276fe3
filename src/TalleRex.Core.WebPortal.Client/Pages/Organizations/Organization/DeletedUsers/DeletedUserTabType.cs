namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.DeletedUsers;

/// <summary>
/// Header tabs of the pages opened from a deleted user, in the order DeletedUserTabs shows them.
/// </summary>
public enum DeletedUserTabType
{
    General,
    Archives,
    Integrations,
    AuditLog
}
