/*
 * Renders the email routes list page. It is an Authorize wrapper for the EmailSecurityRoutes_Index
 * control with Read access, and its child content is a single EmailRoutesTable.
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
    [Route("/settings/email-routes/index")]
    public class Index : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are literals and unique within this method, so the renderer can
            // match frames between renders. Keep them constant when adding frames.
            builder.OpenComponent<Authorize>(0);
            builder.AddComponentParameter(1, "Control", Control.EmailSecurityRoutes_Index);
            builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.Read);
            builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => content =>
            {
                content.OpenComponent<EmailRoutesTable>(4);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
