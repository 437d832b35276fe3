/*
 * Routed page for the skillset definition policy, open only to authenticated users who also meet
 * the AccessToPolicies policy, with the user id taken from the query string.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Shared;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.SkillsetDefinitionsPolicy;

[Authorize]
[Authorize(Policy = "AccessToPolicies")]
[Layout(typeof(MainLayout))]
[Route("/settings/policies/skillset-definition-policy/index")]
public partial class Index : ComponentBase
{
    /// <summary>
    /// Bound from the userId query parameter, and left at 0 when the parameter is absent.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name = "userId")]
    public int UserId { get; set; }
}
