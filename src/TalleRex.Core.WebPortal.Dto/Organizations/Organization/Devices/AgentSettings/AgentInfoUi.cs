/*
 * Holds a device agent's system information as one nested SystemInfoUi object.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;

public class AgentInfoUi
{
    public SystemInfoUi SystemInfo { get; set; }
}
