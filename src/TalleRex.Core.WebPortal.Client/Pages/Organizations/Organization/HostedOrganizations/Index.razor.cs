/*
 * A Blazor page that lists the hosted organizations of the package given by the userId and
 * packageId query values. On start it loads the user's role, the organizations quota and whether
 * the one-organization-per-space policy is on, and shows a toast if any call fails. The table gets
 * its rows from ReloadData, which reads the reseller toggle. Setting a default organization asks
 * for confirmation, calls the controller, shows a toast and refreshes the table.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Shared.Quota;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Dto.Users;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.HostedOrganizations;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/organization/hosted-organizations")]
public partial class Index : ComponentBase
{
    /// <summary>
    /// The table is refreshed after the reseller toggle changes or a default is set.
    /// </summary>
    private ISimpleTable _table;
    private QuotaValueInfoUi _organizationsQuota;

    private bool _showResellerOrganizations;
    /// <summary>
    /// Only users whose role is not Reseller see the reseller-organizations option.
    /// </summary>
    private bool _showResellerOrganizationsOptionVisible;
    private bool _oneOrgPolicyActive;
    /// <summary>
    /// Becomes true only after all three start-up calls succeed. If a later call throws, fields set
    /// by earlier calls keep their values while this stays false.
    /// </summary>
    private bool _policyChecked;
    /// <summary>
    /// Holds the OrgItemId while SetDefault runs. The finally block clears it whether the call
    /// succeeds or fails.
    /// </summary>
    private int? _settingDefaultOrgId;

    [Parameter, SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Inject] private IJSRuntime JS { get; set; } = null!;
    [Inject] private IconsService Icons { get; set; } = null!;
    [Inject] private IPackageQuotasController PackageQuotasProxy { get; set; } = null!;
    [Inject] private NavigationManager NavigationManager { get; set; } = null!;
    [Inject] private IUsersController UsersProxy { get; set; } = null!;
    [Inject] private IHostedOrganizationsController HostedOrgsProxy { get; set; } = null!;


    protected override async Task OnInitializedAsync()
    {
        try
        {
            var user = await UsersProxy.GetUserInfo(UserId);
            // For example, a Reseller user gets false here, so the option is hidden.
            _showResellerOrganizationsOptionVisible = user.Role != UserRoleUi.Reseller;

            _organizationsQuota = await PackageQuotasProxy.GetQuota(PackageId, QuotaUi.Org_HostedOrganizations);
            _oneOrgPolicyActive = await HostedOrgsProxy.IsOneOrgPerSpacePolicyActive(PackageId);
            _policyChecked = true;
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }

        await base.OnInitializedAsync();
    }

    /// <summary>
    /// For orgId 42 this builds the organization-delete link for the current UserId and PackageId,
    /// with Id=42 as a query value.
    /// </summary>
    private string DeleteUrl(int orgId)
    {
        var queryParams = new QueryParams { { QueryParam.Id, orgId.ToString() } };
        return UrlInfo.BuildUrl(
            Control.SpaceExchangeServer_OrganizationDelete,
            UserId,
            PackageId,
            queryParams: queryParams);
    }

    private async Task<HostedOrgUi[]> ReloadData()
    {
        // Passes the current toggle value, so the rows reflect the latest checkbox state.
        return await HostedOrgsProxy.GetHostedOrganizations(PackageId, _showResellerOrganizations);
    }

    private async Task ShowResellerOrganizationsChanged()
    {
        // Restarts from the first page because the set of rows changes.
        await _table.Reload(reloadFromZero: true);
    }

    private async Task SetDefault(HostedOrgUi org)
    {
        var confirmed = await JsHelper.ConfirmYesNo(JS,
            LocalizationHelper.LocalizeFormat<Index>(this, "ConfirmSetDefault", org.Name),
            "brilalin-star-stroke");
        if (!confirmed)
            return;

        _settingDefaultOrgId = org.OrgItemId;
        try
        {
            // Uses the organization's own PackageId rather than the page's PackageId.
            await HostedOrgsProxy.SetOrganizationDefault(org.PackageId, org.OrgItemId);
            await JsHelper.ToastSuccess(JS,
                LocalizationHelper.LocalizeFormat<Index>(
                    this, "Success_SetDefault", org.Name));
            // Keeps the current position, since only the default marker changes.
            await _table.Reload(reloadFromZero: false);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            _settingDefaultOrgId = null;
        }
    }

    private void CreateNewOrganization()
    {
        // Builds the create-organization link for the same user and package.
        var url = UrlInfo.BuildUrl(Control.SpaceExchangeServer_CreateOrganization, UserId, PackageId);
        NavigationManager.NavigateTo(url);
    }
}
