/*
 * Renders the email route list page: an Authorize wrapper keyed to the email-route control with
 * View access around an EmailRoutesTable. The table receives the user, package and org item ids
 * from the query string.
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
[Route("/account/email-routes/index")]
[Layout(typeof(MainLayout))]
public class Index : ComponentBase
{
    [Parameter, SupplyParameterFromQuery(Name = "userId")]
    public int? UserId { get; set; }

    /// <summary>
    /// OrgItemId and PackageId are non-nullable, so absent query values arrive as 0. The int? cast
    /// on PackageId does not turn 0 into null, so the table gets 0 when packageId is missing.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter, SupplyParameterFromQuery(Name = "packageId")]
    public int PackageId { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<Authorize>(0);
        builder.AddComponentParameter(1, "Control", Control.CustomerEmailSecurityRoutes_Index);
        builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.View);
        builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => contentBuilder =>
        {
            contentBuilder.OpenComponent<EmailRoutesTable>(4);
            contentBuilder.AddComponentParameter(5, "UserId", UserId);
            contentBuilder.AddComponentParameter(6, "PackageId", (int?)PackageId);
            contentBuilder.AddComponentParameter(7, "OrgItemId", OrgItemId);
            contentBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
