namespace TalleRex.EnterpriseServer.Base.CheckIn;

/// <summary>
/// The kind of change a check-in tracking history entry records.
/// </summary>
public enum CheckInType
{
    CheckInWasChanged,
    CheckInWasDeleted,
    CheckInWasAdded,
    LunchWasChanged,
    LunchWasDeleted,
    LunchWasAdded,
    CheckOut,
}
