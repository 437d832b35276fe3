/*
 * A routable page for the board routing policy, open only to signed-in users who satisfy the
 * "AccessToPolicies" policy. It renders RuleList without passing any parameters.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.TicketBoardRoutingPolicy.Components;
using TalleRex.Core.WebPortal.Client.Shared;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.TicketBoardRoutingPolicy
{
    /// <summary>
    /// Both attributes apply, so the user must be authenticated and also meet the named policy.
    /// </summary>
    [Authorize]
    [Authorize(Policy = "AccessToPolicies")]
    [Layout(typeof(MainLayout))]
    [Route("/settings/policies/board-routing-policy/index")]
    public class Index : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<RuleList>(0);
            builder.CloseComponent();
        }
    }
}
