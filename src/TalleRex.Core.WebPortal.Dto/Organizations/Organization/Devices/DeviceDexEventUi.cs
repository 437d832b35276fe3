namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

/// <summary>
/// One DEX (negative experience) event reported by a device's agent from its event logs; Level is
/// null when the event carries none.
/// </summary>
public class DeviceDexEventUi
{
    public DateTime OccurredAt { get; set; }
    public string Category { get; set; }
    public DeviceDexEventSeverityUi Severity { get; set; }
    public DeviceDexEventLevelUi? Level { get; set; }
    public string ApplicationName { get; set; }
    public string Summary { get; set; }
    public string Source { get; set; }
    public string Details { get; set; }
}
