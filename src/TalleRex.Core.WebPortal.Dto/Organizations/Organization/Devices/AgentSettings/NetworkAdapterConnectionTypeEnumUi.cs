/*
 * Network adapter connection kinds; Ethernet and WiFi only alias Wired (1) and Wifi (2), and
 * Unknown is 0.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.AgentSettings;

public enum NetworkAdapterConnectionTypeEnumUi
{
	Unknown = 0,
	Wired = 1,
	Wifi = 2,
	Virtual = 3,
	Ethernet = Wired,
	WiFi = Wifi,
}
