/*
 * Renders a mailbox tab that lists the mobile devices of one mailbox, with a link from each device
 * to its details page and a delete button. The page container holds the mailbox tab strip and a
 * table that fetches its rows itself through LoadDevices. When the table renders, its instance is
 * captured into a field. The delete handler then uses that field to show a loading state and to
 * reload the rows after a device is removed. A device is removed only after the user confirms in a
 * browser dialog.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using IconWithPopover = TalleRex.Core.WebPortal.Client.Shared.IconWithPopover;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.Mailboxes.Tabs;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/exchange-server/mailboxes/mobile")]
public class MobileDevices : EditMailboxBase
{
    /// <summary>
    /// Assigned by the reference capture when the table renders. Until then it holds null!, so
    /// DeleteDevice depends on the table having rendered before any delete button is clicked.
    /// </summary>
    private ISimpleTable _table = null!;
    
    /// <summary>
    /// Passed to the table as its Data callback. On any exception the error is shown as a toast and
    /// an empty array is returned, so the table shows no rows.
    /// </summary>
    private async Task<MobileDeviceUi[]> LoadDevices()
    {
        try
        {
            return await MailboxController.GetMobileDevices(OrgItemId, MailboxId);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }

        return [];
    }

    /// <summary>
    /// Builds the details URL for the mobile details control from the org and package ids, with the
    /// device Id as the Id query parameter.
    /// </summary>
    private string GetEditPage(MobileDeviceUi device)
    {
        return UrlInfo.BuildUrl(Control.SpaceExchangeServer_MailboxMobileDetails, orgItemId: OrgItemId, packageId: PackageId, queryParams: new()
        {
            { QueryParam.Id, device.Id! },
        });
    }
    
    /// <summary>
    /// Ok maps to Success and Error maps to Danger. Every other status falls back to Secondary.
    /// </summary>
    private static IconWithPopover.ColorStyle GetStatusColor(TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineMobileDeviceStatusUi status)
    {
        return status switch
        {
            TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineMobileDeviceStatusUi.Ok => IconWithPopover.ColorStyle.Success,
            TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Mailbox.ExchangeOnlineMobileDeviceStatusUi.Error => IconWithPopover.ColorStyle.Danger,
            _ => IconWithPopover.ColorStyle.Secondary
        };
    }
    
    private async Task DeleteDevice(MobileDeviceUi device)
    {
        // If the user declines, nothing is removed and the table is not touched.
        if (await JsHelper.Confirm(Js, this.Localize("Confirm.DeleteDevice")))
        {
            // The table stays in its loading state while the removal and reload run.
            await _table.ShowLoading(async () =>
            {
                // A device without an Id is skipped without any message: no remove call is made
                // and the table is not reloaded.
                if (device.Id != null!)
                {
                    await MailboxController.RemoveDevice(OrgItemId, device.Id);
                    // Reload calls LoadDevices again, so the list reflects the removal.
                    _table?.Reload();
                }
            });
        }
    }

    /// <summary>
    /// The render tree is built by hand. Blazor's diffing matches frames across renders by these
    /// sequence numbers, so each call site must keep its own fixed, unique number when edited.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageContainerExt>(0);
        builder.AddComponentParameter(1, "Control", Control.SpaceExchangeServer_MailboxMobile);
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(page =>
        {
            page.OpenComponent<EditMailboxTabs>(3);
            page.AddComponentParameter(4, "OrgItemId", OrgItemId);
            // The cast boxes MailboxId as a nullable int for the tab component's MailboxId
            // parameter.
            page.AddComponentParameter(5, "MailboxId", (int?)MailboxId);
            page.AddComponentParameter(6, "CurrentTab", EditTabs.Mobile);
            page.AddComponentParameter(7, "PackageId", PackageId);
            page.CloseComponent();

            page.OpenComponent<SimpleTable<MobileDeviceUi>>(9);
            // With the pager, page size and column visibility controls turned off, every device
            // returned appears in one list.
            page.AddComponentParameter(10, "Data", new Func<Task<MobileDeviceUi[]>>(LoadDevices));
            page.AddComponentParameter(11, "ShowColumnVisibility", false);
            page.AddComponentParameter(12, "ShowInPanel", false);
            page.AddComponentParameter(13, "ShowPager", false);
            page.AddComponentParameter(14, "ShowPageSize", false);
            page.AddAttribute(15, "Columns", (RenderFragment)(columns =>
            {
                columns.OpenComponent<SimpleColumn<MobileDeviceUi>>(16);
                // This column shows the user agent as a link to the device details page. When the
                // agent is null, the localized Unknown text is shown instead.
                columns.AddComponentParameter(17, "For", (Expression<Func<MobileDeviceUi, object>>)(x => x.DeviceUserAgent));
                columns.AddAttribute(18, "ChildContent", (RenderFragment<MobileDeviceUi>)(context => cell =>
                {
                    cell.OpenComponent<LinkButton>(19);
                    cell.AddComponentParameter(20, "Url", GetEditPage(context));
                    cell.AddAttribute(21, "ChildContent", (RenderFragment)(link =>
                    {
                        link.AddContent(22, context.DeviceUserAgent ?? this.Localize("Unknown"));
                    }));
                    cell.CloseComponent();
                }));
                columns.CloseComponent();

                columns.OpenComponent<SimpleColumn<MobileDeviceUi>>(24);
                columns.AddComponentParameter(25, "For", (Expression<Func<MobileDeviceUi, object>>)(x => x.DeviceType));
                columns.CloseComponent();

                columns.OpenComponent<SimpleColumn<MobileDeviceUi>>(27);
                columns.AddComponentParameter(28, "For", (Expression<Func<MobileDeviceUi, object>>)(x => x.LastSuccessSync));
                columns.AddAttribute(29, "ChildContent", (RenderFragment<MobileDeviceUi>)(context => cell =>
                {
                    // The "g" format gives the general short date and time pattern of the current
                    // culture.
                    cell.AddContent(30, context.LastSuccessSync.ToString("g"));
                }));
                columns.CloseComponent();

                columns.OpenComponent<SimpleColumn<MobileDeviceUi>>(32);
                columns.AddComponentParameter(33, "For", (Expression<Func<MobileDeviceUi, object>>)(x => x.Status));
                columns.AddAttribute(34, "ChildContent", (RenderFragment<MobileDeviceUi>)(context => cell =>
                {
                    cell.OpenElement(35, "span");
                    // The span's CSS class is the text of the colour value chosen by
                    // GetStatusColor, and its content is the localized status.
                    cell.AddAttribute(36, "class", EnumHelper.GetText(GetStatusColor(context.Status)));
                    cell.AddContent(37, LocalizationHelper.Localize(context.Status));
                    cell.CloseElement();
                }));
                columns.CloseComponent();

                columns.OpenComponent<SimpleColumn<MobileDeviceUi>>(39);
                columns.AddComponentParameter(40, "Title", this.Localize("Column.Actions"));
                columns.AddAttribute(41, "ChildContent", (RenderFragment<MobileDeviceUi>)(context => cell =>
                {
                    cell.OpenComponent<LinkButton>(42);
                    cell.AddComponentParameter(43, "IconClass", "fas fa-trash-alt");
                    // Because the callback is created with this as its receiver, the component
                    // re-renders once the delete task completes.
                    cell.AddComponentParameter(44, "OnClick", EventCallback.Factory.Create(this, () => DeleteDevice(context)));
                    cell.CloseComponent();
                }));
                columns.CloseComponent();
            }));
            // Stores the rendered table instance so that DeleteDevice can call ShowLoading and
            // Reload on it.
            page.AddComponentReferenceCapture(45, value => _table = (SimpleTable<MobileDeviceUi>)value);
            page.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
