/*
 * Shows and edits the Intune apps assigned to one device setting. On first load it fetches the
 * agent settings for the org item and finds the one whose Id equals SettingId. It fetches the
 * assigned apps only when that setting's DevicesGroupEnabled flag is set. Rendering shows a
 * spinner while loading, a warning when the group is off, or an IntuneAppsList whose edits flow
 * back into _assignedApps. SaveApps sends the ids of whatever that list holds when it is called.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.IntuneApps;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components.SettingsTabs;

public class DeviceSettingIntuneApps : ComponentBase
{
    private bool _isLoading = true;
    private bool _groupEnabled;
        
    [Inject]
    private IApplicationsController ApplicationsController { get; set; }
    
    [Inject]
    private IDevicesController DevicesController { get; set; }
        
    [Inject]
    private CommonJS CommonJs { get; set; }
    
    IntuneAppsList _appsList;
    List<IntuneAppOrgUi> _assignedApps = [];

    [Parameter]
    public int SettingId { get; set; }
    
    [Parameter]
    public int? OrgItemId { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await LoadData();
        // _isLoading is cleared only after LoadData returns, so the render during the await shows
        // the spinner. LoadData catches its own errors, so the flag is still cleared after a
        // failure and the page moves on to the warning or the list.
        _isLoading = false;
        await base.OnInitializedAsync();
    }

    private async Task LoadData()
    {
        try
        {
            var winAgentSettingsDataSource = await DevicesController.GetWinAgentSettingsDataSource(OrgItemId ?? default(int?));
            
            // If no setting matches SettingId, or the list is empty, the flag stays false and the
            // group-disabled warning is shown.
            _groupEnabled = winAgentSettingsDataSource.FirstOrDefault(s => s.Id == SettingId)?.DevicesGroupEnabled ?? false;
            
            if(_groupEnabled)
                _assignedApps = await ApplicationsController.GetOrgIntuneAppsByDeviceSettingId(OrgItemId, SettingId);
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(CommonJs, e, LocalizationHelper.Localize<DeviceSettingIntuneApps>(this,"Error.LoadApps"), 5000);
        }
    }
    
    /// <summary>
    /// Public so a parent that holds a reference can save; for example, three assigned apps with
    /// ids 4, 7 and 9 are sent as the list [4, 7, 9].
    /// </summary>
    public async Task SaveApps()
    {
        var appToIdList = _assignedApps.Select(a => a.Id).ToList();
        await ApplicationsController.SaveIntuneAppsForDeviceSetting(OrgItemId, SettingId, appToIdList);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (_isLoading)
        {
            builder.OpenComponent<Spinner>(0);
            builder.CloseComponent();
            return;
        }

        if (!_groupEnabled)
        {
            builder.OpenElement(1, "div");
            builder.AddAttribute(2, "class", "alert alert-warning");
            builder.AddAttribute(3, "role", "alert");
            builder.AddContent(4, LocalizationHelper.Localize<DeviceSettingIntuneApps>(this, "Warning_GroupDisabled"));
            builder.CloseElement();
            return;
        }

        builder.OpenComponent<IntuneAppsList>(5);
        builder.AddComponentParameter(6, "OrgItemId", OrgItemId);
        builder.AddComponentParameter(7, "DeviceSettingId", (int?)SettingId);
        builder.AddComponentParameter(8, "AssignedOrgApps", _assignedApps);
        // Writing the child's new list back here keeps SaveApps in step with the edits, and
        // creating the callback with this as receiver re-renders this component.
        builder.AddComponentParameter(9, "AssignedOrgAppsChanged",
            EventCallback.Factory.Create<List<IntuneAppOrgUi>>(this, value => { _assignedApps = value; }));
        builder.AddComponentReferenceCapture(10, value => _appsList = (IntuneAppsList)value);
        builder.CloseComponent();
    }
}
