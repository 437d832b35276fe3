namespace TalleRex.EnterpriseServer.Base.WindowsAgent.DevicesReport;

/// <summary>
/// A device as listed in the devices report. No caller reads a member of it yet.
/// </summary>
public class DeviceReportBase
{
}
