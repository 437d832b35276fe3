/*
 * Routable page that answers both the add and the edit URL, for users who are authenticated and
 * satisfy the AccessToPolicies policy. It reads id and userId from the query string and passes
 * them to EditSettings, which does all loading and saving.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.AgentModelsPolicy
{
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.AgentModelsPolicy.Components;
    using TalleRex.Core.WebPortal.Client.Shared;

    [Authorize]
    [Authorize(Policy="AccessToPolicies")]
    [global::Microsoft.AspNetCore.Components.LayoutAttribute(typeof(MainLayout))]
    [global::Microsoft.AspNetCore.Components.RouteAttribute("/settings/policies/agent-models-policy/add")]
    [global::Microsoft.AspNetCore.Components.RouteAttribute("/settings/policies/agent-models-policy/edit")]
    public class Edit : global::Microsoft.AspNetCore.Components.ComponentBase
    {
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.AgentModelsPolicy.Components.EditSettings>(0);
            __builder.AddComponentParameter(1, "Id", Id);
            __builder.AddComponentParameter(2, "UserId", UserId);
            __builder.CloseComponent();
        }

    /// <summary>
    /// When the id query value is missing, as on the add URL, Id stays 0 and EditSettings treats
    /// the form as a new record.
    /// </summary>
    [Parameter]
    [SupplyParameterFromQuery(Name="id")]
    public int Id { get; set; }

    [Parameter]
    [SupplyParameterFromQuery(Name="userId")]
    public int UserId { get; set; }
    }
}
