/*
 * Drives a table of virtual networks whose actions depend on PackageId: a value above 1 scopes
 * adding, editing and deleting to that package. A null PackageId, or any value of 1 or less, uses
 * the unscoped pages and controller calls. Adding in package scope first asks the controller
 * whether the quota still allows another network, and shows an error instead of navigating when it
 * does not. Deleting asks for browser confirmation, calls the controller, then toasts and reloads
 * the table.
 */
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.MessageBox;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.VirtualNetworks;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Consts = TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.VirtualNetworks.Components;

public partial class VirtualNetworksGrid
{
    /// <summary>
    /// The default! initializer only silences the nullability check; Delete reloads _table and Add
    /// writes to _messageBox, so both must be set before those run.
    /// </summary>
    private SimpleTable<VirtualNetworkExtendedUi> _table = default!;
    private MessageBox _messageBox = default!;

    [Inject]
    public IJSRuntime Js { get; set; } = default!;

    [Inject]
    public IconsService IconsService { get; set; } = default!;

    [Inject]
    public IVirtualNetworksController VirtualNetworksController { get; set; } = default!;

    [Inject]
    public NavigationManager NavigationManager { get; set; } = default!;

    [Parameter]
    public int? PackageId { get; set; }

    [Parameter]
    public Control EditControl { get; set; }

    /// <summary>
    /// A new filter is built on every read, so it always carries the current PackageId.
    /// </summary>
    private VirtualNetworksTablePagedFilter Filter => new()
    {
        PackageId = PackageId,
    };

    private async Task Add()
    {
        // This is a lifted comparison: null compares false, so null and 1 both take the else
        // branch, while 5 takes this one.
        if (PackageId > 1)
        {
            // Returning early when the quota check fails keeps the user on the grid with the error
            // visible.
            if (!await VirtualNetworksController.IsNumberOfVirtualNetworksEnabled(PackageId!.Value))
            {
                _messageBox.ShowErrorMessage(LocalizationHelper.Localize<VirtualNetworksGrid>(this, "NumberOfVirtualNetworksQuotaIsExhausted"));
                return;
            }

            NavigationManager.NavigateTo(
                UrlInfo.BuildUrl(Consts.Control.SpaceVPS2016_VirtualNetworkAllocation, packageId: PackageId));
        }
        else
        {
            NavigationManager.NavigateTo(UrlInfo.BuildUrl(Consts.Control.VirtualNetworks_Edit));
        }
    }

    private void Import()
    {
        NavigationManager.NavigateTo(UrlInfo.BuildUrl(Consts.Control.VirtualNetworks_Import));
    }

    private static string BuildCustomerVirtualNetworksPageUrl(int? packageId)
    {
        return UrlInfo.BuildUrl(Consts.Control.SpaceVPS2016_VdcVirtualNetwork, packageId: packageId);
    }

    private string BuildVirtualNetworkEditUrl(int id)
    {
        if (PackageId > 1)
        {
            return UrlInfo.BuildUrl(
                EditControl,
                packageId: PackageId,
                queryParams: new QueryParams { { QueryParam.Id, id.ToString(CultureInfo.InvariantCulture) } });
        }

        return UrlInfo.BuildUrl(
            EditControl,
            queryParams: new QueryParams { { QueryParam.Id, id.ToString(CultureInfo.InvariantCulture) } });
    }

    private async Task Delete(int id)
    {
        // Cancelling the dialog ends here, and nothing is sent to the server.
        if (!await JsHelper.Confirm(Js, LocalizationHelper.Localize<VirtualNetworksGrid>(this, "DeleteMessage")))
        {
            return;
        }

        try
        {
            if (PackageId > 1)
            {
                // PackageId is non-null here because it passed the > 1 check, so the 0 fallback
                // never applies.
                await VirtualNetworksController.DeallocateVirtualNetwork(id, PackageId ?? 0);
            }
            else
            {
                await VirtualNetworksController.DeleteVirtualNetwork(id);
            }

            await JsHelper.ToastSuccess(Js);

            // The reload happens only after a successful call; an exception skips it, and the
            // table keeps its rows.
            await _table.Reload();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(Js, e);
        }
    }
}
