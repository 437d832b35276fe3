/*
 * Code-behind for an authorized Blazor page that shows one package's space statistics and the
 * actions the current user may take on it. On initialization it fills in a default user id, then
 * loads the logged-in user, the selected user, a quota flag and the package details, in that
 * order. The `Can…` flags are computed from that loaded state on every read, and `BuildActions`
 * turns the true ones into label/URL pairs that `OnActionSelected` navigates to. Changing the
 * package status calls the server, then reloads the package so the page shows the new state.
 */
using System;
using System.Collections.Generic;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.Alert;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Components.Tabs;
using TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics.PackageDetails;
using TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics.PackageQuotas;
using TalleRex.Core.WebPortal.Client.Shared.Comments;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.SpaceStatistics;

[Authorize]
public partial class Index : ComponentBase
{
	[Inject] private AuthStateProvider AuthStateProvider { get; set; } = null!;
    [Inject] private IPackageController PackageController { get; set; } = null!;
    [Inject] private IPackageStatisticsController PackageStatisticsController { get; set; } = null!;
    [Inject] private IUsersController UsersController { get; set; } = null!;
    [Inject] private MenuSingleton Menu { get; set; } = null!;
    [Inject] private IJSRuntime JS { get; set; } = null!;
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [Inject] private IStringLocalizer<Index> Loc { get; set; } = null!;
    [Inject] private IStringLocalizer<PackageStatusUi> LocPackageStatus { get; set; } = null!;
    [Inject] private IStringLocalizer<UserStatusUi> LocUserStatus { get; set; } = null!;
    
    /// <summary>
    /// When the query omits this, or passes zero, `InitDefaults` replaces it with the menu's
    /// default user id before any user is loaded.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int? UserId { get; set; }
    /// <summary>
    /// Non-nullable, so a missing `packageId` query value leaves this at 0, which every `Can…` flag
    /// that tests `PackageId` treats as not a child and not importable.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }
    
    /// <summary>
    /// Set only after every load in `OnInitializedAsync` succeeds; if a load throws, it stays
    /// false.
    /// </summary>
    private bool _isInitialized = false;
    private PackageDetailsUi? _package;
    private TabKey _activeTab = TabKey.HostingPlan;
    
    private enum TabKey
    {
	    HostingPlan,
	    Notes
    }
    
    protected AuthUser? LoggedUser { get; set; }
    protected UserUi? SelectedUser { get; set; }
    protected bool HasQuota { get; set; } = false;

    /// <summary>
    /// Compares through null-conditionals: if both `_package` and `LoggedUser` are null this is
    /// false, but if only one is null it is true.
    /// </summary>
    private bool IsNotOwner => _package?.UserId != LoggedUser?.EffectiveUserId;
    /// <summary>
    /// Package ids 0 and 1 count as not a child; for example `PackageId` 2 enables the summary,
    /// edit and delete checks.
    /// </summary>
    private bool IsChildPackage => PackageId > 1;
    private bool IsAdminOrReseller => LoggedUser?.Role == UserRoleUi.Administrator ||                                      LoggedUser?.Role == UserRoleUi.Reseller;
    private bool IsCustomerWithQuota => LoggedUser?.Role == UserRoleUi.Customer && HasQuota;

    // --- ACTIONS DISPONIBILIDAD ---
    private bool CanManageStatus => IsNotOwner;

    private bool CanViewSummary => !IsCustomerWithQuota && IsChildPackage;
    /// <summary>
    /// Also true when `SelectedUser` is null, since a null role never equals Customer.
    /// </summary>
    private bool CanViewOverusageReport => !(SelectedUser?.Role == UserRoleUi.Customer);
    private bool CanEditDetails => IsNotOwner && IsChildPackage;
    private bool CanDelete => IsNotOwner && IsChildPackage && IsAdminOrReseller;
    /// <summary>
    /// A null `SelectedUser` falls back to id 0, which disables backup; `CanRestore` uses the same
    /// test.
    /// </summary>
    private bool CanBackup => (SelectedUser?.UserId ?? 0) > 0;
    private bool CanRestore => (SelectedUser?.UserId ?? 0) > 0;
    /// <summary>
    /// Uses `&gt;= 1`, so package 1 allows import even though it fails `IsChildPackage`.
    /// </summary>
    private bool CanImportResources => LoggedUser?.Role == UserRoleUi.Administrator && PackageId >= 1;
    private bool CanSendCustomersQuotasReport => SelectedUser?.Role == UserRoleUi.Administrator;

    /// <summary>
    /// Each read calls `BuildActions` again, so the list always reflects the flags at the moment it
    /// is enumerated.
    /// </summary>
    private IEnumerable<ActionItem> _actions => BuildActions();
    
    /// <summary>
    /// Covers the same flags that `BuildActions` checks; `CanManageStatus` is not part of it.
    /// </summary>
    private bool HasActions => CanViewSummary || CanViewOverusageReport || CanEditDetails || 
                               CanDelete || CanBackup || CanRestore || 
                               CanImportResources || CanSendCustomersQuotasReport;

    /// <summary>
    /// An iterator: the order of these checks is the order the actions appear, and nothing runs
    /// until the result is enumerated.
    /// </summary>
    private IEnumerable<ActionItem> BuildActions()
    {
	    if (CanViewSummary) 
		    yield return new(Loc["Action_ViewSpaceSummary"], UrlInfo.BuildUrl(Control.SpaceHome_SummaryLetter, packageId: PackageId));
        
	    if (CanViewOverusageReport) 
		    yield return new(Loc["Action_OverusageReport"], UrlInfo.BuildUrl(Control.OverusageReport_Index, packageId: PackageId));
	    
	    if (CanBackup) 
		    yield return new(Loc["Action_Backup"], UrlInfo.BuildUrl(Control.SpaceTools_Backup, SelectedUser?.UserId, PackageId));
	    
	    if (CanRestore) 
		    yield return new(Loc["Action_Restore"], UrlInfo.BuildUrl(Control.SpaceTools_Restore, SelectedUser?.UserId, PackageId));

	    if (CanImportResources) 
		    yield return new(Loc["Action_ImportResources"], UrlInfo.BuildUrl(Control.SpaceTools_Import, packageId: PackageId));

	    if (CanSendCustomersQuotasReport) 
		    yield return new(Loc["Action_SendCustomersQuotasReport"], UrlInfo.BuildUrl(Control.SpaceTools_SendCustomersQuotasReport, packageId: PackageId));

	    if (CanEditDetails) 
		    yield return new(Loc["Action_EditDetails"], UrlInfo.BuildUrl(Control.SpaceAddons_Index, SelectedUser?.UserId, PackageId));

	    if (CanDelete) 
		    yield return new(Loc["Action_Delete"], UrlInfo.BuildUrl(Control.SpaceHome_Delete, SelectedUser?.UserId, PackageId));
    }
    
    private void OnActionSelected(ActionItem? item)
    {
	    // A null selection is ignored rather than navigating.
	    if (item is not null)
		    NavigationManager.NavigateTo(item.Url);
    }
    
    private sealed record ActionItem(string Label, string Url);
    
    /// <summary>
    /// `InitDefaults` must run before `GetUsersAsync` because the user lookup uses `UserId`; any
    /// exception propagates after the spinner is disposed.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        var spinner = await JsHelper.ShowSpinner(JS);
        try
        {
            await InitDefaults();
            await GetUsersAsync();
            await HasQuotaAsync();
            await LoadPackageAsync();
            await base.OnInitializedAsync();
            _isInitialized = true;
        }
        finally
        {
		    // `ShowSpinner` may return null, so disposal is guarded.
		    if (spinner is not null)
			    await spinner.DisposeAsync();
        }
    }
    
    private async Task InitDefaults()
    {
        if (!UserId.HasValue || UserId == 0)
        {
	        var defaults = await Menu.Defaults.Value;
            UserId = defaults.UserId;
        }
    }
    
    private async Task GetUsersAsync()
    {
        LoggedUser = await AuthStateProvider.GetCurrentUser();
        SelectedUser = await UsersController.GetUserInfo(UserId);
    }
    
    private async Task HasQuotaAsync()
    {
        // The result feeds `IsCustomerWithQuota`, which hides the summary action for customers
        // with this quota.
        HasQuota = await PackageStatisticsController.HasExch17IsConsumerQuota(PackageId);
    }
    
    private async Task LoadPackageAsync()
    {
        _package = await PackageController.GetPackageDetails(PackageId);
    }
    
    /// <summary>
    /// On success the package is reloaded before the success toast; on failure only an error toast
    /// is shown and the previously loaded package stays unchanged.
    /// </summary>
    private async Task ChangePackageStatusAsync(PackageStatusUi status)
    {
        var spinner = await JsHelper.ShowSpinner(JS);
        try
        {
            await PackageController.ChangePackageStatus(PackageId, status);
            await LoadPackageAsync();
            await JsHelper.ToastSuccess(JS);
        }
        catch (Exception ex)
        {
	        await Helpers.ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
	        if (spinner is not null)
		        await spinner.DisposeAsync();
        }
    }
    
    private void OnTabClicked(TabKey tab)
    {
	    // Only records the tab; the markup decides what each `TabKey` shows.
	    _activeTab = tab;
    }
}
