namespace TalleRex.EnterpriseServer.Base.Scheduling;

/// <summary>
/// The priority of a schedule's task. The first members keep the numbers of the portal's SchedulePriorityUi.
/// </summary>
public enum SchedulePriority
{
    Highest = 0x1,
    AboveNormal = 0x2,
    Normal = 0x4,
    BelowNormal = 0x8,
    Lowest = 0x10,
    High = 0x20,
}
