/*
 * Code-behind for a component that shows an Azure portal link only when the organization has a
 * tenant id. During initialization SetData takes the TenantId parameter, or else the result of
 * GetOrganizationO365TenantIdCashed for OrgItemId. A non-null tenant id makes the component
 * visible. The URL is then built from the portal base address plus the organization's default
 * domain, and a failed domain lookup stores the None marker instead.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.Extensions.Localization;
using System;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Shared.Organization;

public partial class AzureManagementPortal
{
    #region [- Fields -]

    private bool _isMicrosoftAdminPortalsVisible = false;
    private string _azureManagementPortalUrl;
    /// <summary>
    /// Stored in _azureManagementPortalUrl when the domain lookup throws, so a failed lookup
    /// differs from the null the field holds before SetData finishes.
    /// </summary>
    private const string None = "___none";

    #endregion

    #region [- Properties -]

    [Parameter] public int? OrgItemId { get; set; }

    [Parameter] public Guid? TenantId { get; set; }

    [Parameter] public bool ReserveEmptySpace { get; set; }

    [Parameter] public bool MobileMode { get; set; }

    [Parameter] public RenderFragment ChildContent { get; set; }

    [Parameter] public AzureManagementPortalDisplayMode DisplayMode { get; set; }

    [CascadingParameter] private ViewMode ViewMode { get; set; }

    #endregion

    #region [- Dependency injection -]

    [Inject] private IStringLocalizer<AzureManagementPortal> Localize { get; set; }
    
    [Inject] private IOrganizationSharedController OrganizationSharedProxy { get; set; }

    #endregion

    #region [- Blazor lifecycle -]

    protected override async Task OnInitializedAsync()
    {
        await SetData();
        await base.OnInitializedAsync();
    }

    #endregion

    #region [- Base methods -]

    private async Task SetData()
    {
        // A supplied TenantId skips the controller call; if both parameters are null, the lookup
        // receives 0.
        var o365TenantId = TenantId ?? await OrganizationSharedProxy.GetOrganizationO365TenantIdCashed(OrgItemId.GetValueOrDefault());

        if (o365TenantId != null)
        {
            _isMicrosoftAdminPortalsVisible = true;
            // Renders the now visible component before the domain request is awaited, so it
            // appears while the URL is still null.
            StateHasChanged();

            try
            {
                var domain = OrgItemId is null || (OrgItemId ?? 0) <= 0
                    ? null
                    : await OrganizationSharedProxy.GetO365DefaultDomainName(OrgItemId.Value);

                _azureManagementPortalUrl = "https://portal.azure.com/" + domain;
            }
            catch (Exception)
            {
                _azureManagementPortalUrl = None;
            }
        }
    }

    #endregion
}
