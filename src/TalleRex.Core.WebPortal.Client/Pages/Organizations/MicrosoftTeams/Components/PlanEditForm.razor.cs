/*
 * Renders a collapsible panel holding a plan-name text box, then the MicrosoftPolicies editor for
 * the same Model. The name is written straight into Model, while policy changes are relayed to the
 * parent through ModelChanged. Model must be non-null before the first render, since its PlanName
 * is read while the tree is built.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams.Policies;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Threading.Tasks;

#nullable disable

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams.Components
{
    public class PlanEditForm : ComponentBase
    {
        [Parameter] public int OrgItemId { get; set; }
        [Parameter] public int PlanId { get; set; }
        [Parameter] public EventCallback<TeamsUserPlanUi> ModelChanged { get; set; }
        [Parameter] public TeamsUserPlanUi Model { get; set; }

        /// <summary>
        /// Forwards the model that MicrosoftPolicies reports; if no handler is bound to
        /// ModelChanged, InvokeAsync completes without doing anything.
        /// </summary>
        async Task OnChangePolicies(TeamsUserPlanUi model) => 
            await ModelChanged.InvokeAsync(model);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CollapsedPanel>(0);
            builder.AddAttribute(1, "Header", (RenderFragment)(header =>
                header.AddContent(2, LocalizationHelper.Localize<PlanEditForm>(this, "UserPlanTitle", null))));
            builder.AddAttribute(3, "Body", (RenderFragment)(body =>
            {
                body.OpenComponent<TextInput<string>>(4);
                // The name is read-only for any positive PlanId, so only a PlanId of 0 or below
                // leaves it editable.
                body.AddComponentParameter(5, "Disabled", PlanId > 0);
                body.AddComponentParameter(6, "Value", Model.PlanName);
                // Edits Model in place and does not raise ModelChanged; because the callback
                // targets this component, the component re-renders after each change.
                body.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.PlanName = value));
                body.CloseComponent();
            }));
            builder.CloseComponent();

            builder.AddMarkupContent(8, "\r\n\r\n");

            builder.OpenComponent<MicrosoftPolicies>(9);
            builder.AddComponentParameter(10, "Model", Model);
            builder.AddComponentParameter(11, "OrgItemId", OrgItemId);
            builder.AddComponentParameter(12, "OnChange", EventCallback.Factory.Create<TeamsUserPlanUi>(this, OnChangePolicies));
            builder.CloseComponent();
        }
    }
}
