namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;

/// <summary>
/// The BIOS section of the agent's system report. The BIOS tab lists whatever properties it has
/// by reflection, and no caller names one, so none are written yet.
/// </summary>
public class BiosUi
{
}
