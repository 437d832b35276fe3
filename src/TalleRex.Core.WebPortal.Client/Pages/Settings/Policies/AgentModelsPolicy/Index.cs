/*
 * Routable list page for agent models, using MainLayout and the same authorization as the edit
 * page; it renders only SettingList and passes it no parameters.
 */
namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.AgentModelsPolicy
{
    using Microsoft.AspNetCore.Authorization;
    using Microsoft.AspNetCore.Components;
    using Microsoft.AspNetCore.Components.Rendering;
    using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.AgentModelsPolicy.Components;
    using TalleRex.Core.WebPortal.Client.Shared;

    /// <summary>
    /// Both Authorize attributes apply, so a user must be signed in and also meet AccessToPolicies.
    /// </summary>
    [Authorize]
    [Authorize(Policy="AccessToPolicies")]
    [global::Microsoft.AspNetCore.Components.Route("/settings/policies/agent-models-policy/index")]
    [global::Microsoft.AspNetCore.Components.LayoutAttribute(typeof(MainLayout))]
    public class Index : global::Microsoft.AspNetCore.Components.ComponentBase
    {
        protected override void BuildRenderTree(global::Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            __builder.OpenComponent<global::TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.AgentModelsPolicy.Components.SettingList>(0);
            __builder.CloseComponent();
        }
    }
}
