/*
 * Code-behind for a Blazor component that lists the devices of one application in a paged table.
 * On initialization it loads the application when AppId is positive, and otherwise shows an error
 * toast. The table's paging callback fetches a page of devices only after that application has
 * loaded, and keeps the latest page in _devices. Clicking a row opens a device-details URL built
 * from the device's identifiers. Status icons take their text, popover and color from the
 * connection status, export saves a spreadsheet through JS, and cancel goes back to the parent
 * control's page.
 */
using System.Globalization;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.IconWithPopover;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Shared.Devices;

public partial class ApplicationDevices
{
    /// <summary>
    /// Optional organization item id that is passed unchanged to every controller call and to the
    /// cancel URL, including when it is null.
    /// </summary>
    [Parameter] public int? OrgItemId { get; set; }

    [Parameter]
    [EditorRequired]
    public int AppId { get; set; }

    [Parameter]
    [EditorRequired]
    public Control ParentControl { get; set; }

    #region Members

    [Inject] private IJSRuntime Js { get; set; }

    [Inject] private IApplicationsController ApplicationsController { get; set; }

    [Inject] protected NavigationManager NavigationManager { get; set; }

    [Inject] protected CommonJS CommonJs { get; set; }

    private ApplicationUi _application;
    /// <summary>
    /// Rows of the most recently loaded page; reset to empty when loading fails.
    /// </summary>
    private ApplicationDeviceUi[] _devices = [];
    /// <summary>
    /// True while ExportToExcel runs; it is cleared after the try/catch, so it also resets when the
    /// export fails.
    /// </summary>
    private bool _isExporting;

    #endregion

    protected override async Task OnInitializedAsync()
    {
        // Zero or negative ids are never requested, so _application stays null and the device
        // table shows no rows.
        if (AppId > 0)
        {
            _application = await ApplicationsController.GetApplication(OrgItemId, AppId);
        }
        else
        {
            await JsHelper
                .ToastError(
                    Js,
                    message: $"App with id {AppId} can't be found");
        }
    }

    private async Task<SimpleTablePagedData<ApplicationDeviceUi>> LoadDevices(SimpleTablePagedFilter filter)
    {
        try
        {
            // Covers the table asking for data before initialization has finished, or when no
            // application was loaded.
            if (_application == null)
            {
                return new SimpleTablePagedData<ApplicationDeviceUi>();
            }

            var data =
                await ApplicationsController
                    .GetApplicationDevicesPaged(OrgItemId, _application.Id, filter.ToDto());
            _devices = data.Data;
            return new SimpleTablePagedData<ApplicationDeviceUi> { Data = data.Data, Total = data.Total };
        }
        catch (Exception e)
        {
            _devices = [];
            await ErrorHelper.ToastError(Js, e);
            return new SimpleTablePagedData<ApplicationDeviceUi>();
        }
    }

    private void NavigateToDeviceDetails(ApplicationDeviceUi device) =>
        NavigationManager.NavigateTo(GetNavigatePage(device));

    /// <summary>
    /// Builds the details path from the user, package and org item ids, then adds the device GUID
    /// and device id as query parameters. The id is formatted with the invariant culture so the
    /// query value does not depend on the user's locale.
    /// </summary>
    private static string GetNavigatePage(ApplicationDeviceUi device) =>
        UrlInfo.BuildUrl(Control.SpaceExchangeServer_DeviceDetails,
            device.UserId,
            device.PackageId,
            device.OrgItemId,
            new()
            {
                {
                    QueryParam.SpaceExchangeServer_All_AccountId,
                    device.DeviceGuid.ToString()
                },
                {
                    QueryParam.SpaceExchangeServer_DeviceDetails_DeviceId,
                    device.DeviceId.ToString(CultureInfo.InvariantCulture)
                }
            });

    private IconWithPopoverModel GetDeviceConnectStatusIcon(ApplicationDeviceUi device)
    {
        // Compliant uses the LastCheckIn text with the success color, while Offline and Online
        // both use LastSeen with the danger and primary colors. The popover flag is false only for
        // Compliant, and any other status value throws.
        return device.DeviceConnectStatus switch
        {
            DeviceConnectStatusUi.Compliant => IconWithPopoverHelper.GetStatusIconWithMessage(
                LocalizationHelper.Localize(DeviceConnectStatusUi.Compliant),
                IconWithPopoverHelper.GetPopoverMessageModel(
                    string.Format(
                        LocalizationHelper.Localize<ApplicationDevices>(this, "LastCheckIn"),
                        device.LastHeartbeat
                    ),
                    false
                ),
                ColorStyle.Success
            ),
            DeviceConnectStatusUi.Offline => IconWithPopoverHelper.GetStatusIconWithMessage(
                LocalizationHelper.Localize(DeviceConnectStatusUi.Offline),
                IconWithPopoverHelper.GetPopoverMessageModel(
                    string.Format(
                        LocalizationHelper.Localize<ApplicationDevices>(this, "LastSeen"),
                        device.LastHeartbeat
                    ),
                    true
                ),
                ColorStyle.Danger
            ),
            DeviceConnectStatusUi.Online => IconWithPopoverHelper.GetStatusIconWithMessage(
                LocalizationHelper.Localize(DeviceConnectStatusUi.Online),
                IconWithPopoverHelper.GetPopoverMessageModel(
                    string.Format(
                        LocalizationHelper.Localize<ApplicationDevices>(this, "LastSeen"),
                        device.LastHeartbeat
                    ),
                    true
                ),
                ColorStyle.Primary
            ),
            _ => throw new ArgumentOutOfRangeException()
        };
    }

    /// <summary>
    /// Saves the exported bytes under a name that contains the application id, so id 42 gives
    /// Application_42_Devices.xlsx. An empty result shows a localized no-data toast instead of
    /// saving a file.
    /// </summary>
    private async Task ExportToExcel()
    {
        try
        {
            _isExporting = true;

            var data =
                await ApplicationsController.ExportApplicationDevices(OrgItemId, _application.Id);

            if (data.Any())
            {
                await CommonJs.SaveAs($"Application_{_application.Id}_Devices.xlsx", data);
            }
            else
            {
                await ErrorHelper.ToastError(
                    Js,
                    new(LocalizationHelper.Localize<ApplicationDevices>(this, "NoDataFound"))
                );
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }

        // Reached on both success and error, because every exception is caught above.
        _isExporting = false;
    }

    private void Cancel()
    {
        // Returns to the parent control's page and keeps the same org item id.
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(ParentControl, orgItemId: OrgItemId));
    }
}
