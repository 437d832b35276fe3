/*
 * Sends visitors of the old address straight to the user-roles index page, keeping their query
 * string, and shows a spinner until the navigation happens.
 */
using System;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.UserRoles;

[Authorize]
[Route("/organizations/organization/active-user-creation-rules/index")]
public class LegacyRedirect : ComponentBase
{
    [Inject]
    NavigationManager NavigationManager { get; set; }

    #region Blazor renderer.
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<Spinner>(0);
        __builder.CloseComponent();
    }
    #endregion

    #region Actions.
    protected override void OnInitialized()
    {
        // Parsed only to read the query, e.g. "?page=2" yields
        // "organizations/organization/user-roles/index?page=2".
        var uri = new Uri(NavigationManager.Uri);
        // Replacing the history entry keeps Back from returning here and redirecting again.
        NavigationManager.NavigateTo(
            uri: "organizations/organization/user-roles/index" + uri.Query,
            forceLoad: false,
            replace: true
        );
    }
    #endregion
}
