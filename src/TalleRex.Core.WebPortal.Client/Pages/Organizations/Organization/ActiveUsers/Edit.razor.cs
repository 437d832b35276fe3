/*
 * Renders the edit page for one active user from four integer query-string ids. It nests a tab
 * strip and a general-settings form inside a layout and an access-checked container, and passes
 * the ids down to both. Menu defaults are loaded once at initialization, and they supply the user
 * id in the redirect URL that the form receives for use after a save.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.Menu;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.FormGroups;
using TalleRex.Core.WebPortal.Shared.Url;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers;

[Authorize]
[Route("/organizations/organization/active-users/edit")]
[Layout(typeof(MainLayout))]
public class Edit : ComponentBase
{
    /// <summary>
    /// Each id is bound from the query string by name, so a missing key leaves the property at 0.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }
    [Parameter, SupplyParameterFromQuery(Name = "accountId")]
    public int AccountId { get; set; }
    [Parameter, SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    [Inject]
    public MenuSingleton Menu { get; set; } = default!;

    /// <summary>
    /// This stays null until the await in OnInitializedAsync completes, so code that reads it uses
    /// the null-conditional operator.
    /// </summary>
    private MenuDefaults? _menuDefaults;


    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        // Awaiting can yield control, so Blazor may render once with _menuDefaults still null and
        // again after this assignment.
        _menuDefaults = await Menu.Defaults.Value;
    }

    /// <summary>
    /// Builds the user-list URL from PackageId, OrgItemId and a UserId query value, with null as
    /// the item id argument. That UserId comes from the menu defaults, not from this page's UserId
    /// parameter, and the URL is rebuilt on every render.
    /// </summary>
    private string GetRedirectUrl()
    {
        return UrlInfo.BuildUrl(
            Control.SpaceExchangeServer_Users,
            null,
            PackageId,
            OrgItemId, new QueryParams
            {
                { QueryParam.UserId, $"{_menuDefaults?.UserId}" }
            });
    }

    /// <summary>
    /// The render tree is written by hand, and each sequence number is a fixed literal tied to its
    /// call site so the renderer can match frames between renders. Every Open call must be paired
    /// with a Close call in the same builder.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ActiveUserLayout>(0);
        builder.AddComponentParameter(1, "CssClass", "user-form-page");
        // The child fragments nest: the layout's content builds the container, and the container's
        // content builds the tabs and the form.
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(layout =>
        {
            layout.OpenComponent<PageContainerExt>(3);
            layout.AddComponentParameter(4, "Control", Control.SpaceExchangeServer_EditUser);
            layout.AddComponentParameter(5, "ContainerClass", "");
            layout.AddComponentParameter(6, "AccessControl", Control.SpaceExchangeServer_Users);
            layout.AddComponentParameter(7, "Access", (AuthAccessType?)AuthAccessType.View);
            layout.AddAttribute(8, "ChildContent", (RenderFragment)(container =>
            {
                container.OpenComponent<UserTabs>(9);
                container.AddComponentParameter(10, "AccountId", AccountId);
                container.AddComponentParameter(11, "PackageId", PackageId);
                container.AddComponentParameter(12, "OrgItemId", OrgItemId);
                // The General tab is marked as selected because this page hosts the general
                // settings form.
                container.AddComponentParameter(13, "SelectedTabType", UserTabType.General);
                container.CloseComponent();
                container.OpenComponent<SharedControls.GeneralSettings>(15);
                container.AddComponentParameter(16, "OrgItemId", OrgItemId);
                container.AddComponentParameter(17, "PackageId", PackageId);
                container.AddComponentParameter(18, "AccountId", AccountId);
                container.AddComponentParameter(19, "UserId", UserId);
                container.AddComponentParameter(20, "RedirectUrlAfterSave", GetRedirectUrl());
                container.AddComponentParameter(21, "ShowPeers", true);
                container.CloseComponent();
            }));
            layout.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
