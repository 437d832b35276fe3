/*
 * Renders a paged table of the devices that use one agent setting inside an org item. The table
 * asks for each page through a callback that combines its own paging state with a fixed filter
 * built from the Id and OrgItemId parameters, then fetches the rows from DevicesController. Each
 * row shows the device name as a link to its details page and its connection status as an icon
 * with a popover. The filter is rebuilt on every access, so a change to the parameters is picked
 * up on the next page request.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.IconWithPopover;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components.SettingsTabs;

public class Devices : ComponentBase
{
    [Inject]
    public IDevicesController DevicesController { get; set; }

    [Parameter] 
    public int? Id { get; set; }
    
    [Parameter]
    public int? OrgItemId { get; set; }
    
    
    /// <summary>
    /// Fixed part of every page query: only non-deleted devices with this setting, without extra
    /// info, and with location 0; a null OrgItemId is sent as 0.
    /// </summary>
    private Dto.Organizations.Organization.Devices.DeviceTablePagedFilter Filter =>
        new()
        {
            OrgItemId = OrgItemId ?? 0,
            WithInfo = false,
            Deleted = false,
            OrganizationLocationId = 0,
            SettingId = Id,
        };
    
    

    /// <summary>
    /// The account guid and device id travel as query parameters, while the package and org item
    /// are passed separately into the URL built for the device details page.
    /// </summary>
    private string BuildDetailsUrl(Guid? giud, int id, int itemId, int packageId)
    {
        var queryParams = new QueryParams
        {
            { QueryParam.SpaceExchangeServer_All_AccountId, giud.ToString() },
            { QueryParam.SpaceExchangeServer_DeviceDetails_DeviceId, id.ToString() }
        };

        return UrlInfo.BuildUrl(Control.SpaceExchangeServer_DeviceDetails,
            packageId: packageId,
            orgItemId: itemId,
            queryParams: queryParams);
    }
    
    /// <summary>
    /// Picks the label, colour and popover text from the row's status. Connected gets the success
    /// colour and the LastCheckIn text, Disconnected gets the danger colour and Inactive the
    /// primary colour, and both of those use the LastSeen text. The row's LastHeartbeat is
    /// formatted into the localized template, so a Disconnected row shows the LastSeen text with
    /// that time. Any other status value throws, which stops that cell from rendering.
    /// </summary>
    private IconWithPopoverModel GetDeviceConnectStatusIcon(SettingsPageDeviceRow settingsPageDeviceRow)
    {
        switch (settingsPageDeviceRow.ConnectStatus)
        {
            case DeviceConnectStatusUi.Connected:
                return IconWithPopoverHelper.GetStatusIconWithMessage(
                    DeviceConnectStatusUi.Connected.Localize(),
                    IconWithPopoverHelper.GetPopoverMessageModel(
                        string.Format(LocalizationHelper.Localize<Devices>(this, "LastCheckIn"), settingsPageDeviceRow.LastHeartbeat),
                        false),
                    ColorStyle.Success);
            case DeviceConnectStatusUi.Disconnected:
                return IconWithPopoverHelper.GetStatusIconWithMessage(
                    DeviceConnectStatusUi.Disconnected.Localize(),
                    IconWithPopoverHelper.GetPopoverMessageModel(
                        string.Format(LocalizationHelper.Localize<Devices>(this, "LastSeen"), settingsPageDeviceRow.LastHeartbeat),
                        true),
                    ColorStyle.Danger);
            case DeviceConnectStatusUi.Inactive:
                return IconWithPopoverHelper.GetStatusIconWithMessage(
                    DeviceConnectStatusUi.Inactive.Localize(),
                    IconWithPopoverHelper.GetPopoverMessageModel(
                        string.Format(LocalizationHelper.Localize<Devices>(this, "LastSeen"), settingsPageDeviceRow.LastHeartbeat),
                        true),
                    ColorStyle.Primary);
            default:
                throw new ArgumentOutOfRangeException();
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleTable<SettingsPageDeviceRow>>(0);
        builder.AddComponentParameter(1, "ShowInPanel", false);
        // Called by the table for each page. TableDataHelper turns the table's filter together
        // with Filter into the controller DTO, then adapts the controller's result to the table's
        // paged data shape.
        builder.AddComponentParameter(2, "PagedData",
            new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<SettingsPageDeviceRow>>>(filter =>
                TableDataHelper.ForSimpleTable<SettingsPageDeviceRow>(
                    DevicesController.GetSettingsPageDevicesPaged(TableDataHelper.ToDto<DeviceTablePagedFilter>(filter, Filter)))));
        builder.AddAttribute(3, "Columns", (RenderFragment)(columns =>
        {
            columns.OpenComponent<SimpleColumn<SettingsPageDeviceRow>>(4);
            columns.AddComponentParameter(5, "For", (Expression<Func<SettingsPageDeviceRow, object>>)(x => x.Name));
            columns.AddComponentParameter(6, "Sortable", true);
            columns.AddComponentParameter(7, "Filterable", true);
            columns.AddComponentParameter(8, "Template", (RenderFragment<SettingsPageDeviceRow>)(context => cell =>
            {
                cell.OpenElement(9, "a");
                // Each name cell links to the details page of that row's device, built from the
                // row's own guid, id, item and package.
                cell.AddAttribute(10, "href", BuildDetailsUrl(context.Guid, context.Id, context.ItemId, context.PackageId));
                cell.AddContent(11, context.Name);
                cell.CloseElement();
            }));
            columns.CloseComponent();

            columns.OpenComponent<SimpleColumn<SettingsPageDeviceRow>>(13);
            columns.AddComponentParameter(14, "For", (Expression<Func<SettingsPageDeviceRow, object>>)(x => x.ConnectStatus));
            columns.AddComponentParameter(15, "Sortable", true);
            columns.AddComponentParameter(16, "Filterable", true);
            columns.AddComponentParameter(17, "Template", (RenderFragment<SettingsPageDeviceRow>)(context => cell =>
            {
                cell.OpenComponent<IconWithPopover>(18);
                cell.AddComponentParameter(19, "IconModel", GetDeviceConnectStatusIcon(context));
                cell.CloseComponent();
            }));
            columns.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
