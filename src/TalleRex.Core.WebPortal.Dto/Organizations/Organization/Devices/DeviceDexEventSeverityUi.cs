namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// How a DEX event rule counts the events it matches; members are those the callers name.
/// </summary>
public enum DeviceDexEventSeverityUi
{
    Audit,
}
