/*
 * Renders the create page for an email route: the query-string user and package ids are read as
 * nullable ints and passed unchanged to an EmailRouteEditor. The editor is wrapped in an Authorize
 * component keyed to the email-route control with Create access.
 */
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Shared.Consts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.EmailRoutes;
using TalleRex.Core.WebPortal.Dto.Auth;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.EmailRoutes;

[Authorize]
[Route("/account/email-routes/create")]
[Layout(typeof(MainLayout))]
public class Create : ComponentBase
{
    /// <summary>
    /// Null when the query has no userId, so the editor gets no user; PackageId below works the
    /// same way.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "userId")]
    public int? UserId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int? PackageId { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Authorize>(0);
        builder.AddComponentParameter(1, "Control", Control.CustomerEmailSecurityRoutes_Index);
        // Create access is requested here, while the edit and index pages request View.
        builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.Create);
        builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => contentBuilder =>
        {
            contentBuilder.OpenComponent<EmailRouteEditor>(4);
            contentBuilder.AddComponentParameter(5, "UserId", UserId);
            contentBuilder.AddComponentParameter(6, "PackageId", PackageId);
            contentBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
