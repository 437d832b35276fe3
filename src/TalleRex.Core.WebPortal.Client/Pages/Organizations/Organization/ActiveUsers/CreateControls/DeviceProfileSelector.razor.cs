/*
 * Fetches the list once in OnInitializedAsync using OrgItemId and maps each entry to a dropdown
 * item whose value is the entry's Id and whose label is its Name. A change sets DeviceProfileId
 * locally and then raises DeviceProfileIdChanged, giving the parent a two-way bindable value.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization.ActiveUsers.SharedControls;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls;

/// <summary>
/// Represents a dropdown selector component that allows the user to select a device profile.
/// Items are loaded from WinAgent settings for the organization.
/// </summary>
public partial class DeviceProfileSelector : ComponentBase
{
    [Parameter, EditorRequired]
    public required int OrgItemId { get; set; }

    [Parameter]
    public int? DeviceProfileId { get; set; }

    [Parameter]
    public EventCallback<int?> DeviceProfileIdChanged { get; set; }

    /// <summary>
    /// Null until the controller call completes, because Blazor can render once while
    /// OnInitializedAsync is still awaiting and before this is assigned.
    /// </summary>
    private DropdownSelectorItem<int?>[] _deviceProfiles = null!;

    protected override async Task OnInitializedAsync()
    {
        var result = await ActiveUserDetailController.GetWinAgentSettingsDataList(OrgItemId);
        _deviceProfiles = [.. result.Select(p => new DropdownSelectorItem<int?>(p.Id, p.Name))];

        await base.OnInitializedAsync();
    }

    private async Task OnDeviceProfileChanged(int? value)
    {
        // Assigned before invoking the callback so this component holds the new value even if the
        // parent does not bind it back.
        DeviceProfileId = value;
        await DeviceProfileIdChanged.InvokeAsync(value);
    }

    [Inject]
    private IActiveUserDetailController ActiveUserDetailController { get; set; } = null!;
}
