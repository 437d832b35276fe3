/*
 * Renders the page for editing an email route. It reads the route id from the id query string and
 * hands it to an EmailRouteEditor. The editor sits inside an Authorize wrapper set to the
 * EmailSecurityRoutes_Index control with Read access.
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
    [Route("/settings/email-routes/edit")]
    public class Edit : ComponentBase
    {
        /// <summary>
        /// Filled from the query string on each navigation. For /settings/email-routes/edit?id=42
        /// it is 42, and with no id it stays at the int default of 0.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "id")]
        public int RouteId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Authorize>(0);
            builder.AddComponentParameter(1, "Control", Control.EmailSecurityRoutes_Index);
            builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.Read);
            builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => content =>
            {
                content.OpenComponent<EmailRouteEditor>(4);
                content.AddComponentParameter(5, "RouteId", RouteId);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
