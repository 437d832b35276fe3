namespace TalleRex.EnterpriseServer.Base.CheckIn;

/// <summary>
/// The kind of a time entry point.
/// </summary>
public enum TimeEntryPointType
{
    CheckIn,
    CheckOut,
    Lunch,
    Regular,
    Training,
    Break,
    StopWork,
}
