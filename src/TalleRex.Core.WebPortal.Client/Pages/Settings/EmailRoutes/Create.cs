/*
 * Renders the page for creating an email route. The whole body is wrapped in an Authorize
 * component set to the EmailSecurityRoutes_Create control with Write access. Its child content
 * holds a single EmailRouteEditor, which gets no RouteId. The tree is built in C# with fixed
 * sequence numbers, which the renderer uses to match frames between renders.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.EmailRoutes;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.EmailRoutes
{
    [Microsoft.AspNetCore.Authorization.Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/settings/email-routes/create")]
    public class Create : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Authorize>(0);
            builder.AddComponentParameter(1, "Control", Control.EmailSecurityRoutes_Create);
            builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.Write);
            builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => content =>
            {
                content.OpenComponent<EmailRouteEditor>(4);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
