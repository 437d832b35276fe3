/*
 * Shows the hosting space list for the user given in the userId query, rendered only inside an
 * Authorize wrapper that requires View access to the user spaces control.
 */
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Consts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.HostingSpaces
{
    [Authorize]
    [Layout(typeof(Shared.MainLayout))]
    [Route("/account/user-spaces/index")]
    public class Index : ComponentBase
    {
        [SupplyParameterFromQuery(Name = "userId")]
        [Parameter]
        public int UserId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Shared.Authorize>(0);
            builder.AddComponentParameter(1, "Control", Control.UserSpaces_Index);
            builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.View);
            builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => content =>
            {
                content.OpenComponent<HostingSpaceList>(4);
                // If the userId query value is absent, UserId stays at 0 and is passed on as 0
                // rather than null.
                content.AddComponentParameter(5, "UserId", (int?)UserId);
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
