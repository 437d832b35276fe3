using TalleRex.Core.WebPortal.Components.NavTabs;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ADSyncUsers;

/// <summary>
/// The nav-tab item for a device row.
/// </summary>
public sealed class DeviceNavTabItem : NavTabItem
{
    /// <summary>
    /// Must be set in the initializer; default! only silences the null warning and adds no check.
    /// </summary>
    public DeviceRow Device { get; init; } = default!;
}
