namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;

/// <summary>
/// The monitor section of the agent's system report. The Monitor tab lists whatever properties it
/// has by reflection, and no caller names one, so none are written yet.
/// </summary>
public class MonitorUi
{
}
