/*
 * Setting scopes: Workstation, Server and Custom take 0 to 2, Default is 99, and Device, GroupOnly
 * and Organization follow it as 100 to 102.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings;
public enum WinAgentSettingsTypeUi
{
    Workstation, Server, Custom, Default = 99,
    Device,
    GroupOnly,
    Organization,
}
