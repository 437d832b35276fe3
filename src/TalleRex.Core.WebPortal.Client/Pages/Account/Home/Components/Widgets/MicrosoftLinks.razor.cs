/*
 * Loads the signed-in user once when the component initializes and keeps, in a field, whether that
 * user has read access on ORGPG_METAREAD.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared.Organization;
using TalleRex.Core.WebPortal.Components.Widgets;
using TalleRex.Core.WebPortal.Controllers;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Authorization;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Home.Components.Widgets;

public partial class MicrosoftLinks
{
    [Inject]
    private AuthStateProvider AuthStateProvider { get; set; }
    
    AuthUser _loggedUser;
    
    bool _hasDomainsPermission;

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();

        _loggedUser = await AuthStateProvider.GetCurrentUser();

        // The null-conditional chain gives null when no user is signed in, and comparing with true
        // turns that null into false.
        _hasDomainsPermission =
            _loggedUser?
                .GetPermission(Base.Access.PeerPerm.ORGPG_METAREAD)
                .HasFlag(RoleAccessTypeUi.Read) == true;
    }
}
