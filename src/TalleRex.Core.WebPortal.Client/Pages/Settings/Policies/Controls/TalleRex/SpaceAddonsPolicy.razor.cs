/*
 * Loads a user's space add-ons policy, shows it in a form, and saves it on valid submit.
 * Initialization fetches the Model and toggles IsLoading around the call. A failed load shows a
 * localized toast instead of throwing. BuildRenderTree passes Model, IsLoading, UserId and
 * HandleSubmit to FormBase. The fields sit inside a collapsible panel that holds a single
 * ticket-number checkbox. Saving replaces Model with the controller's returned copy.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex
{
    public class SpaceAddonsPolicy: ControlBase<SpaceAddonsPolicyUi>
    {
        [Inject]
        protected ITalleRexPoliciesController PoliciesController { get; set; } = null!;

        /// <summary>
        /// The localizer is typed against FormBase&lt;PolicyUiBase&gt;, and it is used here only to
        /// look up the load-failure message.
        /// </summary>
        [Inject]
        private IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; } = null!;
        
        [Inject]
        private IJSRuntime JS { get; set; } = null!;

        protected override async Task OnInitializedAsync()
        {
            IsLoading = true;
            try
            {
                Model = await PoliciesController.GetSpaceAddonsPolicy(UserId);
                await base.OnInitializedAsync();
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(JS, e, Loc["Message_SettingsLoadingFailed"]);
            }
            finally
            {
                // Placed in finally so that IsLoading is cleared even if the error toast itself
                // throws.
                IsLoading = false;
            }
        }

        protected override async Task HandleSubmit()
        {
            // Model is replaced by the object that the save returns, so after submit the form
            // shows the saved state.
            Model = await PoliciesController.SaveSpaceAddonsPolicy(UserId, Model);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormBase<SpaceAddonsPolicyUi>>(0);
            builder.AddComponentParameter(1, "Model", Model);
            builder.AddComponentParameter(2, "IsLoading", IsLoading);
            builder.AddComponentParameter(3, "UserId", UserId);
            builder.AddComponentParameter(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment<EditContext>)(context => RenderFields));
            builder.CloseComponent();
        }

        private void RenderFields(RenderTreeBuilder builder)
        {
            // The Header and Body fragments are set with AddAttribute, not AddComponentParameter.
            // The Body holds the only field, while the Header holds localized text.
            builder.OpenComponent<CollapsedPanel>(6);
            builder.AddAttribute(7, "Header", (RenderFragment)(header =>
            {
                header.AddContent(8, LocalizationHelper.Localize(this, "Section_Header", null));
            }));
            builder.AddAttribute(9, "Body", (RenderFragment)(body =>
            {
                // Sequence numbers keep counting up inside the nested fragments; they only need to
                // stay constant across renders, not be unique across builders.
                body.OpenComponent<CheckBoxFor<bool>>(10);
                body.AddComponentParameter(11, "For", (Expression<Func<bool>>)(() => Model.EnforceTicketNumber));
                body.AddComponentParameter(12, "Class", "mb-4");
                body.AddComponentParameter(13, "Value", Model.EnforceTicketNumber);
                // Writes the toggled value into Model. The receiver this routes the event to this
                // component.
                body.AddComponentParameter(14, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => Model.EnforceTicketNumber = value));
                body.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
