namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// A Windows event log level, with the values the event log gives them.
/// </summary>
public enum DeviceDexEventLevelUi
{
    Critical = 1,
    Error = 2,
    Warning = 3,
    Information = 4,
    Verbose = 5,
}
