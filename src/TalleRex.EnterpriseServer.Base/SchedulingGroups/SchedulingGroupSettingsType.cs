namespace TalleRex.EnterpriseServer.Base.SchedulingGroups;

/// <summary>
/// Kind of a scheduling group; members match the portal's SchedulingGroupSettingsType.
/// </summary>
public enum SchedulingGroupSettingsType
{
    New,
    Contacts,
    Lunches,
    Lunch,
    Notifications,
}
