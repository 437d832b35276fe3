/*
 * Code-behind for a component that shows a Microsoft Purview portal link only when the
 * organization has a tenant id. During initialization SetData takes the TenantId parameter, or
 * else the result of GetOrganizationO365TenantIdCashed for OrgItemId. When the result is non-null,
 * it sets the visibility flag and builds the URL with that tenant id as the tid query value.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.Shared.Organization;

public partial class MicrosoftPurviewAdminPortal
{
    #region [- Fields -]

    private bool _isMicrosoftAdminPortalsVisible = false;
    private string _microsoftPurviewAdminPortalUrl;

    #endregion

    #region [- Properties -]

    [Parameter] public int? OrgItemId { get; set; }

    [Parameter] public Guid? TenantId { get; set; }

    [Parameter] public RenderFragment ChildContent { get; set; }

    #endregion

    #region [- Dependency injection -]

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
            _microsoftPurviewAdminPortalUrl = $"https://purview.microsoft.com/home?tid={o365TenantId}";
        }
    }

    #endregion
}
