/*
 * Feeds the device filter panel with a count for each status and the property dropdowns.
 */
using System.Collections.Generic;

namespace TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

public class DeviceFiltersModel
{
    public Dictionary<DeviceFilterStatusUi, int> StatusFilter { get; set; }
    public DevicePropertyDropdownModelUi[] PropertyFilter { get; set; }
}
