/*
 * Renders the Devices tab of the notification-group editor: a header with the group name, the
 * shared tab strip, a paged table of devices linked to the group, and a cancel button. The base
 * class loads the group first, and the content area shows a spinner until it arrives. Only then is
 * the table rendered, and the table fetches its own rows by calling GetDevices with its current
 * filter. Each row links to the device's details page and has a delete action that asks for
 * confirmation, runs the removal through the cascaded background-action runner, then reloads the
 * table through the captured reference.
 */
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using ButtonStyle = TalleRex.Core.WebPortal.Components.FormControls.Button.ButtonStyle;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.NotificationGroups;

[Authorize]
[Layout(typeof(TalleRex.Core.WebPortal.Client.Shared.MainLayout))]
[Route("/account/notification-groups/devices")]
public class NotificationGroupDevices : NotificationGroupEditBase
{
    /// <summary>
    /// Scoping attribute added to every element this component renders, and written literally into
    /// the icon markup in RenderHeader, so that styles scoped to this page match. Changing it means
    /// changing both places.
    /// </summary>
    private const string CssScope = "b-stfocdbpir";

    /// <summary>
    /// Assigned by the reference capture in RenderDevicesTable. It stays null while the spinner is
    /// shown, because the table has not been rendered yet.
    /// </summary>
    private SimpleTable<DeviceRow> _table;

    protected override void OnInitialized()
    {
        // Set before the base call so the tab strip, which receives CurrentTab as a parameter,
        // marks Devices as active from the first render. Blazor runs OnInitialized before
        // OnInitializedAsync, where the group is loaded.
        CurrentTab = NotificationGroupTabs.Devices;

        base.OnInitialized();
    }

    /// <summary>
    /// Nothing extra is loaded after the group fetch, because the table requests device rows on
    /// demand through GetDevices.
    /// </summary>
    protected override async Task InitializeAsync()
    {
        await Task.CompletedTask;
    }

    /// <summary>
    /// The row's ItemId goes into the URL as a path value, and the query carries the row's Guid as
    /// the account id and its Id as the device id.
    /// </summary>
    private string BuildViewTaskUrl(DeviceRow device)
    {
        return UrlInfo.BuildUrl(Control.SpaceExchangeServer_DeviceDetails, UserId, null, device.ItemId, new QueryParams
        {
            {
                QueryParam.SpaceExchangeServer_All_AccountId, device.Guid.ToString()
            },
            {
                QueryParam.SpaceExchangeServer_DeviceDetails_DeviceId, device.Id.ToString()
            }
        });
    }

    /// <summary>
    /// Passed to the table as PagedData. The table's paging, sort and search filter is converted to
    /// a DTO and sent together with the group id.
    /// </summary>
    private async Task<SimpleTablePagedData<DeviceRow>> GetDevices(SimpleTablePagedFilter filter)
    {
        try
        {
            return await TableDataHelper.ForSimpleTable(Controller.GetNotificationGroupDevices(NotificationGroupId, filter.ToDto()));
        }
        catch (Exception e)
        {
            // After the toast, execution falls through to an empty result, so the table renders
            // with no rows instead of throwing.
            await ErrorHelper.ToastError(Js, e);
        }

        return new SimpleTablePagedData<DeviceRow>();
    }

    private async Task DeleteDevice(int deviceId)
    {
        try
        {
            // A declined confirmation ends here, so no background action runs and the table is not
            // reloaded.
            if (!await JsHelper.Confirm(Js, this.Localize("Warning.Delete", null)))
            {
                return;
            }

            // If the controller call throws out of the runner, the reload below is skipped and the
            // catch shows the error as a toast.
            await GroupBackgroundActions.RunActionAsync(async () =>
            {
                await Controller.DeleteDeviceNotificationGroupConnection(deviceId, NotificationGroupId);
            }, this.Localize("Init.Delete", null), this.Localize("Success.Delete", null), "");

            // The reload runs only after the removal has finished, so the removed row disappears
            // from the table. The null check covers a table that was never rendered.
            if (_table is not null)
            {
                await _table.Reload(true);
            }
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }

    /// <summary>
    /// Every render method here uses fixed integer sequence numbers that are unique across the
    /// component, and Blazor's diffing relies on them. Any new element needs a number that does not
    /// clash with the existing ones.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "notification-group-edit-page");
        builder.AddAttribute(2, CssScope);

        builder.OpenComponent<PageContainerExt>(3);
        builder.AddComponentParameter(4, "Control", Control.NotificationGroups_Devices);
        builder.AddComponentParameter(5, "GetTitle", new Func<string, string>(GetTitle));
        builder.AddComponentParameter(6, "ShowSpinner", false);
        builder.AddComponentParameter(7, "AccessControl", Control.NotificationGroups_Devices);
        builder.AddComponentParameter(8, "Access", (AuthAccessType?)AuthAccessType.None);
        builder.AddComponentParameter(9, "ContainerClass", "");
        builder.AddComponentParameter(10, "BodyClass", "panel-content");
        builder.AddAttribute(11, "ChildContent", new RenderFragment(RenderPageContent));
        builder.CloseComponent();

        builder.CloseElement();
    }

    private void RenderPageContent(RenderTreeBuilder builder)
    {
        RenderHeader(builder);
        builder.AddMarkupContent(28, "\r\n            ");

        builder.OpenElement(29, "div");
        builder.AddAttribute(30, "class", "notification-group-edit-tabs-wrap");
        builder.AddAttribute(31, CssScope);
        builder.OpenComponent<NotificationGroupEditTabs>(32);
        builder.AddComponentParameter(33, "CurrentTab", CurrentTab);
        builder.AddComponentParameter(34, "NotificationGroupId", NotificationGroupId);
        builder.AddComponentParameter(35, "UserId", UserId);
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(36, "\r\n            ");

        builder.OpenElement(37, "div");
        builder.AddAttribute(38, "class", "notification-group-edit-content");
        builder.AddAttribute(39, CssScope);
        // The table appears only after loading has finished and the group was fetched. If the base
        // fetch failed, NotificationGroup stays null and this branch keeps showing the spinner.
        if (IsLoading || NotificationGroup is null)
        {
            builder.OpenElement(40, "div");
            builder.AddAttribute(41, "class", "notification-group-tab-loading");
            builder.AddAttribute(42, "role", "status");
            builder.AddAttribute(43, "aria-live", "polite");
            builder.AddAttribute(44, CssScope);
            builder.OpenComponent<Spinner>(45);
            builder.AddComponentParameter(46, "DisplayLabel", true);
            builder.CloseComponent();
            builder.CloseElement();
        }
        else
        {
            RenderDevicesTable(builder);
        }
        builder.CloseElement();
        builder.AddMarkupContent(78, "\r\n            ");

        builder.OpenElement(79, "div");
        builder.AddAttribute(80, "class", "notification-group-edit-actions");
        builder.AddAttribute(81, CssScope);
        builder.OpenComponent<SubmitButtonsPanel>(82);
        builder.AddComponentParameter(83, "ShowCancelAndExitButton", true);
        builder.AddComponentParameter(84, "ShowSaveAndExitButton", false);
        builder.AddComponentParameter(85, "ClearContainerStyle", true);
        builder.AddComponentParameter(86, "CancelButtonStyle", (ButtonStyle?)ButtonStyle.Secondary);
        // Cancel uses the base CancelClicked, which returns to the group list for the same UserId.
        // All save buttons are turned off, so cancel is the only action.
        builder.AddComponentParameter(87, "OnCancelAndExitClick", EventCallback.Factory.Create(this, CancelClicked));
        builder.AddComponentParameter(88, "ShowSaveButton", false);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void RenderHeader(RenderTreeBuilder builder)
    {
        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "notification-group-edit-header");
        builder.AddAttribute(14, CssScope);

        builder.OpenElement(15, "div");
        builder.AddAttribute(16, "class", "notification-group-edit-title");
        builder.AddAttribute(17, CssScope);
        builder.AddMarkupContent(18, "<span class=\"notification-group-edit-title-icon\" aria-hidden=\"true\" b-stfocdbpir><i class=\"brilalin-mail-groups\" b-stfocdbpir></i></span>\r\n                    ");

        builder.OpenElement(19, "div");
        builder.AddAttribute(20, CssScope);
        builder.OpenElement(21, "h3");
        builder.AddAttribute(22, CssScope);
        builder.AddContent(23, NotificationGroupDisplayName);
        builder.CloseElement();
        builder.AddMarkupContent(24, "\r\n                        ");
        builder.OpenElement(25, "p");
        builder.AddAttribute(26, CssScope);
        builder.AddContent(27, NotificationGroupHeaderDescription);
        builder.CloseElement();
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderDevicesTable(RenderTreeBuilder builder)
    {
        // The table starts in ascending order by Name and asks GetDevices for each page. Its
        // Columns fragment defines a searchable, sortable name column and an actions column.
        builder.OpenComponent<SimpleTable<DeviceRow>>(47);
        builder.AddComponentParameter(48, "FilterValueFormat", "{0}");
        builder.AddComponentParameter(49, "ShowInPanel", false);
        builder.AddComponentParameter(50, "Title", this.Localize("Title.Devices", null));
        builder.AddComponentParameter(51, "DefaultOrderByAsc", (Expression<Func<DeviceRow, object>>)(row => row.Name));
        builder.AddComponentParameter(52, "IconClass", "brilalin-device");
        builder.AddComponentParameter(53, "PagedData", new Func<SimpleTablePagedFilter, Task<SimpleTablePagedData<DeviceRow>>>(GetDevices));
        builder.AddAttribute(54, "Columns", new RenderFragment(RenderColumns));
        // Keeps the rendered table so that DeleteDevice can ask it to reload after a removal.
        builder.AddComponentReferenceCapture(77, value => _table = (SimpleTable<DeviceRow>)value);
        builder.CloseComponent();
    }

    private void RenderColumns(RenderTreeBuilder builder)
    {
        builder.OpenComponent<SimpleColumn<DeviceRow>>(55);
        builder.AddComponentParameter(56, "For", (Expression<Func<DeviceRow, object>>)(x => x.Name));
        builder.AddComponentParameter(57, "Sortable", true);
        builder.AddComponentParameter(58, "Searchable", true);
        // The link is built per row, so each URL carries that row's own ids.
        builder.AddAttribute(59, "ChildContent", (RenderFragment<DeviceRow>)(device => cell => RenderDeviceLink(cell, device)));
        builder.CloseComponent();
        builder.AddMarkupContent(65, "\r\n                        ");

        builder.OpenComponent<SimpleColumn<DeviceRow>>(66);
        // The actions column is fixed at 15 percent of the table width and holds only the delete
        // button.
        builder.AddComponentParameter(67, "Width", (int?)15);
        builder.AddComponentParameter(68, "WidthUnit", SizeUnit.Percent);
        builder.AddComponentParameter(69, "Title", this.Localize("Column.Actions", null));
        builder.AddAttribute(70, "ChildContent", (RenderFragment<DeviceRow>)(device => cell => RenderDeleteButton(cell, device)));
        builder.CloseComponent();
    }

    private void RenderDeviceLink(RenderTreeBuilder builder, DeviceRow device)
    {
        builder.OpenComponent<LinkButton>(60);
        builder.AddComponentParameter(61, "Url", BuildViewTaskUrl(device));
        builder.AddComponentParameter(62, "Access", (AuthAccessType?)AuthAccessType.Read);
        builder.AddAttribute(63, "ChildContent", (RenderFragment)(content => content.AddContent(64, device.Name)));
        builder.CloseComponent();
    }

    private void RenderDeleteButton(RenderTreeBuilder builder, DeviceRow device)
    {
        builder.OpenComponent<LinkButton>(71);
        builder.AddComponentParameter(72, "Class", "mr-2");
        builder.AddComponentParameter(73, "IconClass", "brilalin-trash");
        builder.AddComponentParameter(74, "Title", this.Localize("Delete", null));
        builder.AddComponentParameter(75, "Access", (AuthAccessType?)AuthAccessType.Delete);
        // The lambda captures the row, so each button removes the device in its own row. The
        // confirmation dialog is shown inside DeleteDevice.
        builder.AddComponentParameter(76, "OnClick", EventCallback.Factory.Create(this, () => DeleteDevice(device.Id)));
        builder.CloseComponent();
    }
}
