/*
 * One page serves both the add and edit routes and renders EditSettings with the id taken from the
 * query string. When no id is given, as on a plain add link, Id stays 0 and EditSettings receives
 * 0.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components;
using TalleRex.Core.WebPortal.Client.Shared;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.WindowsAgentPolicy
{
    /// <summary>
    /// Only sign-in is required here, with no policy, unlike the policy pages.
    /// </summary>
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/settings/devices/settings/add")]
    [Route("/settings/devices/settings/edit")]
    public class Edit : ComponentBase
    {
        [Parameter]
        [SupplyParameterFromQuery(Name = "id")]
        public int Id { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditSettings>(0);
            builder.AddComponentParameter(1, "Id", Id);
            builder.CloseComponent();
        }
    }
}
