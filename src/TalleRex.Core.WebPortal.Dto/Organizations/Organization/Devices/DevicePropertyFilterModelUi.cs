/*
 * Holds one chosen property filter as a display name and a filter value.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

public class DevicePropertyFilterModelUi
{
    public string Name { get; set; }
    public DevicePropertyFilterUi Value { get; set; }
}
