/*
 * Blazor component logic that shows one package's IP addresses for one pool and lets the user
 * deallocate selected rows. LoadData fetches the current user and the package's addresses, then
 * drops the response if the component was disposed or PackageId or Pool changed while it awaited.
 * OnParametersSet clears the selection, the user and the failure flag whenever the package and
 * pool pair changes. Deallocation asks for confirmation, calls the controller, then goes through
 * ForceReloadData to reload the table.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Shared.Package;

public partial class PackageIpAddresses : ComponentBase, IDisposable
{
    #region Injected properties

    [Inject] protected IPackageIpAddressesController PackageController { get; set; } = null!;
    [Inject] protected IUsersController UsersController { get; set; } = null!;
    [Inject] protected IJSRuntime JS { get; set; } = null!;
    [Inject] protected MenuSingleton Menu { get; set; } = null!;

    #endregion Injected properties

    #region Parameters

    [Parameter] public int PackageId { get; set; }
    [Parameter] public IPAddressPoolUi Pool { get; set; }
    [Parameter] public bool AllowAllocate { get; set; }
    [Parameter] public bool AllowDeallocate { get; set; }
    [Parameter] public EventCallback OnTableReloaded { get; set; }
    [Parameter] public EventCallback OnAllocateButtonClick { get; set; }
    [Parameter] public Control? EditItemControl { get; set; }
    [Parameter] public Control? SpaceHomeControl { get; set; }
    [Parameter] public bool ShowNestedSpaceItemsCheckbox { get; set; }

    /// <summary>
    /// Read only once, in OnInitialized; after that the nested-items checkbox owns the value.
    /// </summary>
    [Parameter] public bool ShowRecursively { get; set; } = true;
    [Parameter] public RenderFragment? Footer { get; set; }

    #endregion Parameters

    #region Fields

    private SimpleTable<PackageIPAddressUi>? _table;
    private UserUi? _selectedUser;
    private bool _showRecursivelyInternal;
    private bool _loadFailed;
    private bool _disposed;
    /// <summary>
    /// Busy flag that stops a second deallocation from starting while one is still running.
    /// </summary>
    private bool _isDeallocating;
    private int _selectedCount;
    /// <summary>
    /// Last package and pool pair seen by OnParametersSet; it is null until the first call.
    /// </summary>
    private (int PackageId, IPAddressPoolUi Pool)? _context;

    #endregion Fields

    private bool IsVps => Pool is IPAddressPoolUi.VPS or IPAddressPoolUi.VPSForPC;
    /// <summary>
    /// False when no user is loaded yet, and for any role other than Customer.
    /// </summary>
    private bool IsUserSelected => _selectedUser?.Role == UserRoleUi.Customer;

    protected override void OnInitialized()
    {
        // Copied once, so later changes to the ShowRecursively parameter from the parent are
        // ignored.
        _showRecursivelyInternal = ShowRecursively;
    }

    protected override void OnParametersSet()
    {
        // Resets only on the first pass or on a real change; a parent re-render with the same
        // PackageId and Pool keeps the current selection.
        if (_context is not { } ctx || ctx.PackageId != PackageId || ctx.Pool != Pool)
        {
            _context = (PackageId, Pool);
            _selectedCount = 0;
            _selectedUser = null;
            _loadFailed = false;
        }
    }

    /// <summary>
    /// Forces a complete reload of the IP addresses data
    /// </summary>
    public Task ForceReloadData()
    {
        // When the table reference is not set yet, this completes at once and loads nothing.
        return _table?.Reload(true) ?? Task.CompletedTask;
    }

    #region Data loading and actions

    /// <summary>
    /// The PackageId and Pool values are taken before the first await so later checks can tell
    /// whether the response is stale.
    /// </summary>
    private async Task<PackageIPAddressUi[]> LoadData()
    {
        // Capture the request context so stale responses can be discarded.
        var requestPackageId = PackageId;
        var requestPool = Pool;

        _loadFailed = false;
        try
        {
            var menu = await Menu.Defaults.Value;
            var user = await UsersController.GetUserInfo(menu.UserId);
            var results = await PackageController.GetPackageIPAddresses(
                requestPackageId,
                0,
                requestPool,
                _showRecursivelyInternal);

            // Discard if disposed or context changed.
            if (_disposed || PackageId != requestPackageId || Pool != requestPool)
            {
                return [];
            }

            // Assigned only after the staleness check, so a late response for an old package
            // cannot replace the user.
            _selectedUser = user;

            // Notify parent before returning the new rows.
            await OnTableReloaded.InvokeAsync();

            return results;
        }
        catch (Exception ex)
        {
            // Failures from stale requests are swallowed with no toast, and _loadFailed is left as
            // the newer context set it.
            if (_disposed || PackageId != requestPackageId || Pool != requestPool)
            {
                return [];
            }
            _loadFailed = true;
            await ErrorHelper.ToastError(JS, ex);
            return [];
        }
        finally
        {
            if (!_disposed)
            {
                // Runs on every path, stale ones included; InvokeAsync moves the re-render onto
                // the renderer's context.
                await InvokeAsync(StateHasChanged);
            }
        }
    }

    #endregion Data loading and actions

    #region IDisposable

    public void Dispose()
    {
        // Only sets the flag; pending awaits still finish, but their results are thrown away.
        _disposed = true;
    }

    #endregion IDisposable

    #region Event handlers

    private Task AllocateIpAddresses()
    {
        return OnAllocateButtonClick.InvokeAsync();
    }

    private void SelectionChanged(PackageIPAddressUi[] selected)
    {
        // Only the count is needed to drive the Deallocate button state.
        _selectedCount = selected.Length;
    }

    private async Task DeallocateSelected()
    {
        // Reads the table's live selection rather than _selectedCount; a missing table gives an
        // empty array and an early return.
        var ipIds = _table?.Selected.Select(x => x.PackageAddressID).ToArray() ?? [];
        if (_isDeallocating || ipIds.Length == 0)
        {
            return;
        }

        // Taken before the confirmation dialog because the parameters can change while the dialog
        // is open.
        var captureId = PackageId;
        var capturePool = Pool;
        _isDeallocating = true;

        try
        {
            var confirmed = await JsHelper.ConfirmYesNo(
                JS,
                LocalizationHelper.Localize<PackageIpAddresses>(this, "Confirm_Deallocate"),
                I.Class(IconUi.Trash, IconSize.Large));
            if (!confirmed)
            {
                return;
            }

            // Checked again after the dialog, so addresses are never deallocated against a package
            // the user has left.
            if (_disposed || captureId != PackageId || capturePool != Pool)
            {
                return;
            }

            // The spinner is disposed when the try block ends, so it stays up through the success
            // toast and the reload.
            await using var spinner = await JsHelper.ShowSpinner(JS);

            await PackageController.DeallocatePackageIPAddresses(captureId, ipIds);

            await JsHelper.ToastSuccess(JS, LocalizationHelper.Localize<PackageIpAddresses>(this, "Message_DeallocateSuccess"));

            await ForceReloadData();
        }
        catch (Exception ex)
        {
            // Also catches errors from the confirmation dialog and the reload, not only from the
            // deallocation call.
            await ErrorHelper.ToastError(JS, ex, LocalizationHelper.Localize<PackageIpAddresses>(this, "Message_DeallocateFailed"));
        }
        finally
        {
            // Cleared on every exit, early returns included, so the button works again.
            _isDeallocating = false;
        }
    }

    #endregion Event handlers

    #region Helpers

    private string? GetEditItemUrl(PackageIPAddressUi item)
    {
        if (EditItemControl == null)
        {
            return null;
        }

        // Links to the edit control for the row's own PackageId and passes the row's ItemId as the
        // Websites_ItemId query parameter.
        return UrlInfo.BuildUrl(
            EditItemControl,
            null,
            item.PackageId,
            null,
            new QueryParams
            {
                { QueryParam.Websites_ItemId, item.ItemId.ToString() }
            });
    }

    /// <summary>
    /// Returns the URL to the space's home control, or <c>null</c> when no
    /// <see cref="SpaceHomeControl"/> is configured so the caller renders plain text.
    /// </summary>
    private string? GetSpaceHomeUrl(PackageIPAddressUi item)
    {
        if (SpaceHomeControl == null)
        {
            return null;
        }

        return UrlInfo.BuildUrl(SpaceHomeControl, null, item.PackageId, null, null);
    }

    private async Task ShowNestedSpaceItemsChanged(bool value)
    {
        // Set before the reload so that LoadData sends the new recursion flag.
        _showRecursivelyInternal = value;
        await ForceReloadData();
    }

    #endregion Helpers
}
