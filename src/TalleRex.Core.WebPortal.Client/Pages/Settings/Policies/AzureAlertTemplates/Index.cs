/*
 * A routable page that requires a signed-in user meeting the "AccessToPolicies" policy. It reads
 * userId and orgItemId from the query string and renders AlertTemplates with those two values and
 * a fixed control key.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Client.Shared.AzureAlertTemplates;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.AzureAlertTemplates
{
    [Authorize]
    [Authorize(Policy = "AccessToPolicies")]
    [Layout(typeof(MainLayout))]
    [Route("/settings/policies/azure-alert-templates/index")]
    public class Index : ComponentBase
    {
        /// <summary>
        /// A missing userId query value leaves this at 0, which is then passed on unchanged.
        /// </summary>
        [Parameter]
        [SupplyParameterFromQuery(Name = "userId")]
        public int UserId { get; set; }
        
        [Parameter]
        [SupplyParameterFromQuery(Name = "orgItemId")]
        public int OrganizationItemId { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<AlertTemplates>(0);
            builder.AddComponentParameter(1, "UserId", UserId);
            builder.AddComponentParameter(2, "OrganizationItemId", OrganizationItemId);
            // The fixed control key is passed on as it stands. The literal sequence numbers 0–3
            // let the renderer diff this tree between renders.
            builder.AddComponentParameter(3, "Control", Control.UserAccountPolicySettings_EditSettingsAzureAlerts);
            builder.CloseComponent();
        }
    }
}
