/*
 * Blazor page that confirms and carries out the deletion of a hosted organization, identified by
 * query parameters. On initialization, LoadAsync fetches the organization, package context,
 * statistics, Office 365 settings and package quotas through the injected controller proxies. It
 * stores them in fields that the markup reads as display flags. OnDeleteClick checks guard flags
 * and asks for a browser confirmation. It then calls the delete proxy under a spinner and
 * navigates to the list URL built by RedirectUrl. _isDeleting blocks a second delete while one is
 * still running.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.OrganizationStatistics;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Control = TalleRex.Core.WebPortal.Shared.Consts.Control;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.HostedOrganizations;

/// <summary>
/// Delete Hosted Organization confirmation (deletion UI).
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/organization/hosted-organizations/delete")]
public partial class DeleteConfirmation : ComponentBase
{
    #region Inject

    [Inject]
    private IJSRuntime JS { get; set; }

    [Inject]
    private IconsService Icons { get; set; }

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    [Inject]
    private IUsersController UsersProxy { get; set; }

    [Inject]
    private IPackageQuotasController PackageQuotasProxy { get; set; }

    [Inject]
    private IPackageController PackageProxy { get; set; }

    [Inject]
    private IOrganizationSharedController Proxy { get; set; }

    [Inject]
    private IHostedOrganizationsController HostedOrgsProxy { get; set; }

    #endregion

    #region Parameters

    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name = "id")]
    public int OrgId { get; set; }

    #endregion

    /// <summary>
    /// Null until LoadAsync finds the organization; OnDeleteClick refuses to run while it is null.
    /// </summary>
    private OrgUi _org;
    private OrganizationStatisticsUi _model = new();
    private bool _isLoaded;
    private bool _loadFailed;

    private bool _isDeleting;
    private bool _deleteFailed;
    private bool _deleteEnabled;

    private bool _leaveO365UsersChecked;
    private bool _o365Linked;

    private bool _showSecurGroupStats;

    private bool _hideItems;

    private bool _showExchangeStats;
    private bool _showSharepointServerStats;
    private bool _showSharepointEnterpriseServerStats;
    private bool _showCloudFoldersStats;
    private bool _showRdsStats;
    private bool _showOfficeOnlineStats;

    private bool _exchange2007_allowlitigationHold;

    protected override Task OnInitializedAsync() => LoadAsync();

    private async Task LoadAsync()
    {
        // Flags are reset and a render is forced before any awaits, so the markup can show a
        // loading state.
        _isLoaded = false;
        _loadFailed = false;
        StateHasChanged();

        try
        {
            _org = await Proxy.GetOrgByItemId(OrgId);
            PackageContextUi package = await PackageProxy.GetPackageContext(PackageId);

            // A positive query UserId wins; otherwise the package owner is looked up. For example,
            // userId=0 with packageId=7 uses the owner of package 7.
            int? userIdForHidingItems = UserId > 0
                ? UserId
                : await PackageProxy.GetPackageOwner(PackageId);
            UserUi user = await UsersProxy.GetUserInfoIfAvailable(userIdForHidingItems);
            bool packageHasBackupExchangeMailboxes = await PackageQuotasProxy.PackageHasQuota(PackageId, QuotaUi.Exchange2013_RecoverableItemsSpace);
            // Items are hidden only when the user is a reseller and the package has the
            // recoverable-items quota. A null user from GetUserInfoIfAvailable fails the pattern
            // and leaves items shown.
            _hideItems = user is { Role: UserRoleUi.Reseller } && packageHasBackupExchangeMailboxes;

            _model = await Proxy.GetOrganizationStatisticsByOrganization(OrgId);
            OrganizationO365SettingsUi o365Settings = await Proxy.GetOrganizationO365Settings(OrgId);
            // The organization counts as linked only when settings came back and carry a TenantId.
            _o365Linked = o365Settings is { TenantId: not null };

            bool packageHasSecurityGroups = await PackageQuotasProxy.PackageHasQuota(PackageId, QuotaUi.Exchange2013_SecurityGroups);
            bool packageHasLitigationHold = await PackageQuotasProxy.PackageHasQuota(PackageId, QuotaUi.Exchange2013_AllowLitigationHold);

            _showSecurGroupStats = packageHasSecurityGroups;
            _exchange2007_allowlitigationHold = packageHasLitigationHold;

            _showExchangeStats = package.Groups.Contains(ResourceGroupsUi.Exchange);
            _showSharepointServerStats = package.Groups.Contains(ResourceGroupsUi.SharepointServer);
            _showSharepointEnterpriseServerStats = package.Groups.Contains(ResourceGroupsUi.SharepointEnterpriseServer);
            _showCloudFoldersStats = package.Groups.Contains(ResourceGroupsUi.BlackBerryES);
            _showRdsStats = package.Groups.Contains(ResourceGroupsUi.RDS);
            _showOfficeOnlineStats = package.Groups.Contains(ResourceGroupsUi.OfficeOnline);

            // A null organization without an exception is still treated as a failed load.
            _isLoaded = _org is not null;
            _loadFailed = _org is null;
        }
        catch (Exception)
        {
            // Any exception marks the load failed; flags already assigned earlier in the try keep
            // their values.
            _loadFailed = true;
        }

        StateHasChanged();
    }

    /// <summary>
    /// The user id goes into the URL only when positive, so userId=0 builds the list URL with a
    /// null user.
    /// </summary>
    private string RedirectUrl() => UrlInfo.BuildUrl(Control.SpaceExchangeServer_Organizations, UserId > 0 ? UserId : null, PackageId, null);

    private void BackToList() => NavigationManager.NavigateTo(RedirectUrl());

    private async Task OnDeleteClick()
    {
        // Ignores clicks while delete is disabled, while one is already in progress, or before an
        // organization has loaded.
        if (!_deleteEnabled || _isDeleting || _org is null)
        {
            return;
        }

        // A declined confirmation returns without touching any state.
        if (!await JsHelper.Confirm(
                JS,
                LocalizationHelper.LocalizeFormat<DeleteConfirmation>(this, "Confirm_Delete", _org.Name)))
        {
            return;
        }

        // Set before the first await of the delete, so a repeated click during the request hits
        // the guard above.
        _isDeleting = true;
        _deleteFailed = false;

        try
        {
            // The spinner handle is disposed whether DeleteOrganization returns or throws.
            await using (await JsHelper.ShowSpinner(JS))
            {
                await HostedOrgsProxy.DeleteOrganization(OrgId, _leaveO365UsersChecked);
            }

            await JsHelper.ToastSuccess(
                JS,
                LocalizationHelper.LocalizeFormat<DeleteConfirmation>(this, "Success_Deleted", _org.Name),
                timeout: 5000);
            NavigationManager.NavigateTo(RedirectUrl());
        }
        catch (ApiException ex) when (ex.Errors.Length != 0 && ex.Errors.All(e => e.Severity == ApiErrorSeverity.Error))
        {
            // This branch handles a non-empty error list in which every entry has Error severity:
            // it shows the toast and still leaves the page. An ApiException with an empty Errors
            // array falls through to the general catch.
            await ErrorHelper.ToastError(JS, ex, timeoutMs: 5000);
            NavigationManager.NavigateTo(RedirectUrl());
        }
        catch (Exception ex)
        {
            // Only this path keeps the user on the page, with the failure flag set for the markup.
            _deleteFailed = true;
            await ErrorHelper.ToastError(JS, ex, timeoutMs: 5000);
        }
        finally
        {
            // Cleared on every path, so the button becomes usable again after a failure.
            _isDeleting = false;
        }
    }
}
