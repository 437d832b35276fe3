using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components.SettingsTabs;

/// <summary>
/// The device settings editor's first tab (its binding: the package, the policy, the organization and
/// <c>@bind-Settings</c>); the fields are edited in place on the shared settings object, as the other tabs do.
/// </summary>
public partial class DeviceProfile
{
    [Parameter]
    public int PackageId { get; set; }

    [Parameter]
    public int Id { get; set; }

    [Parameter]
    public int? OrgItemId { get; set; }

    [Parameter]
    public WinAgentSettingsUi Settings { get; set; }

    [Parameter]
    public EventCallback<WinAgentSettingsUi> SettingsChanged { get; set; }
}
