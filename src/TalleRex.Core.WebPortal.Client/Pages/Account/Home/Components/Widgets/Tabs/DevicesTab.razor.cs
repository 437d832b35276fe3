/*
 * Fetches device status counts for the tab's organization item when the component initializes,
 * with a loading flag covering the request.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets.Tabs;

public partial class DevicesTab : BaseTab
{
    private bool _isLoading;
    private DeviceFiltersModel _devices;

    protected override async Task OnInitializedAsync()
    {
        try
        {
            _isLoading = true;

            // Without an OrgItemId no request is made and _devices stays null.
            if (OrgItemId != null)
            {
                // IsOnlineOnly is false, so the counts are not limited to online devices.
                var filter = new DeviceTablePagedFilter
                {
                    OrgItemId = OrgItemId.Value,
                    WithInfo = true,
                    IsOnlineOnly = false,
                };

                _devices = await DevicesController.GetDevicesStatusCount(filter);
            }
        }
        finally
        {
            // This runs even if the request throws, so the loading flag is cleared and the view
            // re-renders; the exception still propagates and skips the base initialization.
            _isLoading = false;
            StateHasChanged();
        }
        
        await base.OnInitializedAsync();
    }

    [Inject] private IDevicesController DevicesController { get; set; }
}
