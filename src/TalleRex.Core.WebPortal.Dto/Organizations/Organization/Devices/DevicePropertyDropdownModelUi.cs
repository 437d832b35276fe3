/*
 * Two-level dropdown model: each property filter entry carries a name, a filter value and a count,
 * and lists its own item options, each with its own count.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

using global::System.Collections.Generic;

public class DevicePropertyDropdownModelItemUi
{
    public string Name { get; set; }
    public string Value { get; set; }
    public int Count { get; set; }
}

public class DevicePropertyDropdownModelUi
{
    public string Name { get; set; }
    public DevicePropertyFilterUi Value { get; set; }
    public int Count { get; set; }
    public IList<DevicePropertyDropdownModelItemUi> Items { get; set; }
}
