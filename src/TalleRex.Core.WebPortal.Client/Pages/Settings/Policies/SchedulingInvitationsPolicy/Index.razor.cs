/*
 * Routable page behind two authorization requirements that reads a userId query value and renders
 * an InvitationList with it as that component's UserId parameter.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.SchedulingInvitationsPolicy.Components;
using TalleRex.Core.WebPortal.Client.Shared;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.SchedulingInvitationsPolicy;

[Authorize]
[Authorize(Policy = "AccessToPolicies")]
[Layout(typeof(MainLayout))]
[Route("/settings/policies/scheduling-invitations/index")]
public class Index : ComponentBase
{
    /// <summary>
    /// Bound from the userId query string; when the query omits it, the value is 0.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are fixed literals so the renderer's diff can match these frames across
        // re-renders.
        builder.OpenComponent<InvitationList>(0);
        builder.AddComponentParameter(1, "UserId", UserId);
        builder.CloseComponent();
    }
}
