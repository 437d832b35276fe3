/*
 * Code-behind for a component that shows a Teams admin link only when the organization has a
 * tenant id. SetData uses the TenantId parameter, or the cached lookup for OrgItemId. On a
 * non-null result it shows the component at once, then fetches the organization's onmicrosoft.com
 * domain. That domain is appended as the delegatedOrg value of the URL.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.Shared.Organization;

public partial class MicrosoftTeamsAdminPortal
{
    #region [- Fields -]

    private bool _isMicrosoftAdminPortalsVisible = false;
    private string _microsoftTeamsAdminPortalUrl;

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
        var o365TenantId = TenantId ?? await OrganizationSharedProxy.GetOrganizationO365TenantIdCashed(OrgItemId.GetValueOrDefault());

        if (o365TenantId != null)
        {
            _isMicrosoftAdminPortalsVisible = true;
            // Renders the visible component before the domain request is awaited, so the URL is
            // still null during that render.
            StateHasChanged();
            // Uses OrgItemId even when TenantId was supplied; a null OrgItemId is sent as 0.
            var defaultDomain = await OrganizationSharedProxy.GetOrganizationOnMicrosoftComDomain(OrgItemId.GetValueOrDefault());

            _microsoftTeamsAdminPortalUrl = "https://admin.teams.microsoft.com/?delegatedOrg=" + defaultDomain;
        }
    }

    #endregion
}
