/*
 * Blazor page that lists the FTP accounts of a hosting package, with a page-by-page table, a
 * quota-driven add button and an admin-only detach action. Parameter changes start
 * LoadContextAsync. It resets all page state, fills a missing user or package from the menu
 * defaults, then loads the customer, the logged-in user and the FTP quota. Every async step checks
 * _contextVersion, so results from a load that a newer load has replaced are dropped. The table
 * pulls rows through FetchFtpAccountsAsync, and detaching an account reloads both the table and
 * the quota.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Controllers.Web;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using System;
using System.Linq;
using System.Threading.Tasks;
using Control = TalleRex.Core.WebPortal.Shared.Consts.Control;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.FtpAccounts;

[Authorize]
[Layout(typeof(MainLayout))]
public partial class Index : ComponentBase
{
    /// <summary>
    /// Cleared on every context load, which is why each Reload call checks it for null first.
    /// </summary>
    private ISimpleTable _tableRef;

    private bool _isInitializing = true;
    private bool _addButtonEnabled;
    private QuotaValueInfoUi _ftpQuota;
    private UserUi _customer;
    private AuthUser _loggedUser;
    private bool _showNestedSpaceItems;
    private bool _loadFailed;
    private bool _isDetaching;
    /// <summary>
    /// Raised once per LoadContextAsync. Async work captures it and stops if it has changed, so a
    /// slow earlier load cannot overwrite the state of a newer one.
    /// </summary>
    private int _contextVersion;
    /// <summary>
    /// Last (UserId, PackageId) pair loaded, after defaults were applied. It is null until the
    /// first load, so the first parameter set always triggers a load.
    /// </summary>
    private (int? UserId, int? PackageId)? _loadedContext;

    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int? UserId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int? PackageId { get; set; }

    [Inject]
    protected IStringLocalizer<Index> Loc { get; set; }

    [Inject]
    protected IPackageQuotasController PackageQuotasController { get; set; }

    [Inject]
    protected IFtpController FtpController { get; set; }

    [Inject]
    private IUsersController UsersController { get; set; }

    [Inject]
    private AuthStateProvider AuthStateProvider { get; set; }

    [Inject]
    protected IJSRuntime JS { get; set; }

    [Inject]
    private MenuSingleton Menu { get; set; }

    [Inject]
    private IconsService Icons { get; set; }

    protected override Task OnParametersSetAsync()
    {
        // Reloads only when the pair differs, e.g. stored (3, 5) against parameters (3, 5) skips
        // the load, while (3, 6) starts a new one.
        if (_loadedContext != (UserId, PackageId))
        {
            return LoadContextAsync();
        }

        return Task.CompletedTask;
    }

    private async Task LoadContextAsync()
    {
        // Captured before any await so later checks can tell whether this load is still the
        // current one.
        var contextVersion = ++_contextVersion;
        var userId = UserId;
        var packageId = PackageId;

        // Stored at once so a repeated parameter set with the same values during the awaits below
        // does not start a second load.
        _loadedContext = (userId, packageId);
        _isInitializing = true;
        _loadFailed = false;
        _tableRef = null;
        _customer = null;
        _loggedUser = null;
        _ftpQuota = null;
        _addButtonEnabled = false;
        _showNestedSpaceItems = false;

        try
        {
            var menuDefaults = await Menu.Defaults.Value;
            if (contextVersion != _contextVersion)
            {
                return;
            }

            // Query values win; menu defaults only fill ids the query left empty.
            UserId = userId ?? menuDefaults.UserId;
            PackageId = packageId ?? menuDefaults.PackageId;
            // Stores the resolved ids so the next comparison in OnParametersSetAsync sees the
            // filled-in values.
            _loadedContext = (UserId, PackageId);

            // Thrown into the catch below, which marks the load as failed and shows the localized
            // message as an error toast.
            if (!PackageId.HasValue)
            {
                throw new InvalidOperationException(Loc["SelectHostingSpace"]);
            }

            var customer = await UsersController.GetUserInfo(UserId);
            var loggedUser = await AuthStateProvider.GetCurrentUser();

            if (contextVersion != _contextVersion)
            {
                return;
            }

            // The customer and the logged-in user are published only after the quota has loaded
            // and the load is still current.
            await FetchFtpQuotaDataAsync(contextVersion);
            if (contextVersion != _contextVersion)
            {
                return;
            }

            _customer = customer;
            _loggedUser = loggedUser;
        }
        catch (Exception ex)
        {
            // Errors from a replaced load are swallowed silently, since the newer load owns the
            // page state.
            if (contextVersion == _contextVersion)
            {
                _loadFailed = true;
                await ErrorHelper.ToastError(JS, ex);
            }
        }
        finally
        {
            // Only the current load clears the flag; a replaced load leaves it for the newer one
            // to clear.
            if (contextVersion == _contextVersion)
            {
                _isInitializing = false;
            }
        }
    }

    private string GetFtpAccountEditUrl(FtpAccountUi ftpAccount)
    {
        var queryParams = new QueryParams
        {
            {
                QueryParam.Websites_ItemId,
                ftpAccount.Id.ToString()
            }
        };

        // Prefers the account's own user and package, which can differ from the page's own when
        // nested space items are listed, and falls back to the page ids.
        return UrlInfo.BuildUrl(
            Control.SpaceFtpAccounts_EditItem,
            ftpAccount.UserId ?? UserId,
            ftpAccount.PackageId ?? PackageId,
            queryParams: queryParams
        );
    }

    private string GetServerHomeUrl(FtpAccountUi ftpAccount)
    {
        var queryParams = new QueryParams
        {
            {
                QueryParam.Websites_ItemId,
                ftpAccount.ServerId.ToString()
            }
        };

        // Uses the page ids, with the server id passed under the item-id query parameter.
        return UrlInfo.BuildUrl(
            Control.Servers_EditServer,
            UserId,
            PackageId,
            queryParams: queryParams
        );
    }

    private async Task FetchFtpQuotaDataAsync(int contextVersion)
    {
        // Without a package the quota stays null and the add button stays disabled from the reset.
        if (PackageId is not { } packageId)
        {
            return;
        }

        var quota = await PackageQuotasController.GetQuota(
            packageId,
            QuotaUi.FtpAccounts
        );

        if (contextVersion != _contextVersion)
        {
            return;
        }

        _ftpQuota = quota;
        // An allocation of -1 counts as unlimited. For example, allocated 10 and used 10 disables
        // the button, used 9 enables it, and allocated -1 always enables it.
        _addButtonEnabled = quota.QuotaAllocatedValue == -1 ||
                            quota.QuotaUsedValue < quota.QuotaAllocatedValue;
    }

    private async Task DetachFtpAccount(FtpAccountUi ftpAccount)
    {
        // Blocks re-entry while a detach runs, and blocks any user who is not an administrator,
        // including when no user is loaded.
        if (_isDetaching || _loggedUser?.Role != UserRoleUi.Administrator)
        {
            return;
        }

        _isDetaching = true;
        // Captures the version without raising it, because detaching works inside the current
        // context.
        var reloadContextVersion = _contextVersion;
        try
        {
            var confirmed = await JsHelper.ConfirmYesNo(
                JS,
                Loc["ConfirmDetach", ftpAccount.Name ?? string.Empty],
                Icons.Class(IconUi.Archive),
                true
            );
            // Nothing happens if the user declines or the context changed while the dialog was
            // open.
            if (!confirmed || reloadContextVersion != _contextVersion)
            {
                return;
            }

            // The spinner is disposed when the try block exits, on success or on failure.
            await using var spinner = await JsHelper.ShowSpinner(JS);
            await FtpController.DetachFtpAccount(ftpAccount.Id);

            if (reloadContextVersion != _contextVersion)
            {
                return;
            }

            await JsHelper.ToastSuccess(JS, Loc["DetachSuccessMessage"]);
            if (_tableRef != null)
            {
                await _tableRef.Reload(true);
            }

            if (reloadContextVersion != _contextVersion)
            {
                return;
            }

            // The quota is refreshed after the table reload, so the add button reflects the freed
            // slot.
            await FetchFtpQuotaDataAsync(reloadContextVersion);
        }
        catch (Exception ex)
        {
            if (reloadContextVersion == _contextVersion)
            {
                await ErrorHelper.ToastError(JS, ex);
            }
        }
        finally
        {
            // Always cleared, even when the context changed, so detach stays usable.
            _isDetaching = false;
        }
    }

    private async Task<SimpleTablePagedData<FtpAccountUi>> FetchFtpAccountsAsync(
        SimpleTablePagedFilter filter
    )
    {
        // Convert SimpleTablePagedFilter to TableSearchPagedFilter
        var tableSearchFilter = new TableSearchPagedFilter
        {
            OrderBy = filter.OrderBy,
            PageIndex = filter.PageIndex,
            PageSize = filter.PageSize,
            FilterColumn = filter.FilterColumn,
            FilterValue = filter.FilterValue
        };

        // Needs PackageId resolved; Nullable.Value throws when it is null.
        var pagedList = await FtpController.GetFtpAccountsPagedList(
            PackageId.Value,
            tableSearchFilter,
            _showNestedSpaceItems
        );

        // We need to check the account enabled status
        var ftpSummaryGrouped = pagedList.Data.GroupBy(x => x.ServiceId);
        // One enabled-status call is made per service, and group.Key.Value requires a ServiceId on
        // every row.
        foreach (var group in ftpSummaryGrouped)
        {
            var ftpAccounts = group.ToArray();
            var ftpaccountNames = ftpAccounts.Select(x => x.Name).ToArray();
            var data = await FtpController.GetFtpAccountsIsEnabledList(
                ftpaccountNames,
                group.Key.Value
            );

            for (var i = 0; i < ftpAccounts.Length; i++)
            {
                // Flags are matched by position. For accounts a and b on one service, names [a, b]
                // returning [true, false] marks a enabled and b disabled.
                ftpAccounts[i].Enabled = data[i];
            }
        }

        var result = new SimpleTablePagedData<FtpAccountUi>()
        {
            Data = pagedList.Data,
            Total = pagedList.Total
        };

        return result;
    }

    private async Task ShowNestedSpaceItemsChanged(bool isChecked)
    {
        // Passed to the paged-list call, so the table reload below picks up the new setting.
        _showNestedSpaceItems = isChecked;

        if (_tableRef != null)
        {
            await _tableRef.Reload(true);
        }
    }
}
