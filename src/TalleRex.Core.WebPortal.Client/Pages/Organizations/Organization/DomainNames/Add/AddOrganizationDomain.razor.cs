/*
 * Lets a user pick one of the domains available to a hosting package and attach it to an
 * organization item. On initialization the page loads the package's domains into dropdown items
 * and preselects the first one. Saving trims and submits the selected name, then navigates to a
 * domains list chosen by whether the package has the hosted-domains quota. The packageId and
 * orgItemId query parameters feed the domain loading, the save call and the return URL.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Controllers.Packages;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.DomainNames.Add;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/organizations/organization/domains/add")]
[Route("/organizations/organization/org-domains/add")]
public partial class AddOrganizationDomain : ComponentBase
{
    [Parameter]
    [SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }
    
    [Parameter]
    [SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }
    
    [Inject]
    private NavigationManager Nav { get; set; } = null!;
    
    [Inject]
    private IJSRuntime JS { get; set; } = null!;
    
    [Inject]
    private IconsService IconsService { get; set; } = null!;
    
    [Inject]
    private IPackageQuotasController PackageQuotasController { get; set; } = null!;
    
    [Inject]
    private IOrganizationDomainController OrganizationDomainController { get; set; } = null!;
    
    [Inject]
    private IHostedOrganizationsController HostedOrganizationsController { get; set; } = null!;
    
    private bool _isSaveButtonLoading;
    
    private DropdownSelectorItem<string>[] _domains = Array.Empty<DropdownSelectorItem<string>>();

    /// <summary>
    /// Stays null when the package offers no domains, which turns the save into a no-op.
    /// </summary>
    private string? _selectedDomainName;

    protected override async Task OnInitializedAsync()
    {
        await GetDomains();
        
        await base.OnInitializedAsync();
    }
    
    private async Task GetDomains()
    {
        string[] domains;
        try
        {
            var resp = await HostedOrganizationsController.GetDomains(PackageId);
            
            // A null response is treated as an empty list, so the selection and dropdown code
            // below never see null.
            domains = resp ?? Array.Empty<string>();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
            // On failure the error is shown as a toast and the page carries on with an empty
            // dropdown instead of failing to render.
            domains = Array.Empty<string>();
        }
        
        // Preselects the first domain, so ["a.com","b.com"] selects "a.com", while an empty list
        // leaves the selection null.
        _selectedDomainName = domains.FirstOrDefault();
        _domains = domains
            .Select(domainName =>new DropdownSelectorItem<string>(domainName, domainName))
            .ToArray();
    }
    
    private async Task AddOrganizationDomainName()
    {
        // Without a selection there is nothing to add, so the method returns before touching the
        // loading flag.
        if (string.IsNullOrEmpty(_selectedDomainName)) return;
        try
        {
            _isSaveButtonLoading = true;
            await OrganizationDomainController.AddOrganizationDomain(OrgItemId, _selectedDomainName.Trim());
            // Navigation runs inside the try only after the add succeeds, so a failure in the
            // quota lookup is also shown as a toast.
            await NavigateBack();
        }
        catch (Exception e)
        {
            await ErrorHelper.ToastError(JS, e);
        }
        finally
        {
            // Resets the loading flag whether the add succeeded or threw.
            _isSaveButtonLoading = false;
        }
    }
    
    private async Task NavigateBack()
    {
        var hasQuota = await PackageQuotasController.PackageHasQuota(PackageId, Core.WebPortal.Dto.Shared.Quota.QuotaUi.SE_HostedDomains);
        // A package with the hosted-domains quota returns to the Domains control, and any other
        // package returns to OrgDomains.
        var controlName = hasQuota ? Control.SpaceExchangeServer_Domains : Control.SpaceExchangeServer_OrgDomains;
        
        Nav.NavigateTo(UrlInfo.BuildUrl(controlName, packageId: PackageId, orgItemId: OrgItemId));
    }
}
