/*
 * Loads a customer's account profile policy settings through the injected controller when the
 * component initializes. It renders them in a form whose valid submit saves them back and then
 * replaces the model with what the save returns. Rendering is built by hand: the form wraps a
 * collapsible panel, and the panel body hosts the AccountProfilePolicy editor, with Model and
 * UserId passed down at each level.
 */
using BlazorComponentBus;
using Microsoft.AspNetCore.Authorization;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex
{
    public class CustomerAccountProfilePolicy : ControlBase<AccountProfilePolicyUi>
    {
        [Inject] protected ITalleRexAccountProfilePoliciesController Controller { get; set; }
        [Inject] private IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; }
        [Inject] private IJSRuntime Js { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // Set before the awaited call so the form shows its loading state during the fetch;
            // the finally block clears it whether the load succeeds or fails.
            IsLoading = true;
            
            try
            {
                // Base initialization runs only after a successful load; if the fetch throws, the
                // catch shows a localized toast and base.OnInitializedAsync is skipped.
                Model = await Controller.GetCustomerAccountProfilePolicySettings(UserId);
                
                await base.OnInitializedAsync();
            }
            catch (Exception e)
            {
                await ErrorHelper.ToastError(Js, e, Loc["Message_SettingsLoadingFailed"]);
            }
            finally
            {
                IsLoading = false;
            }
        }
        
        protected override async Task HandleSubmit()
        {
            // The controller's returned result replaces Model, so the form shows the values that
            // came back from the save; this method catches no exceptions, so they reach the
            // OnValidSubmit caller.
            Model = await Controller.SaveCustomerAccountProfilePolicySettings(UserId, Model);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormBase<AccountProfilePolicyUi>>(0);
            builder.AddComponentParameter(1, "Model", Model);
            builder.AddComponentParameter(2, "IsLoading", IsLoading);
            builder.AddComponentParameter(3, "UserId", UserId);
            builder.AddComponentParameter(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
            // The EditContext argument is ignored, so every render supplies the same RenderForm
            // content.
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment<EditContext>)(context => RenderForm));
            builder.CloseComponent();
        }

        private void RenderForm(RenderTreeBuilder builder)
        {
            // Sequence numbers continue from those in BuildRenderTree and must stay fixed literals
            // so Blazor's diffing can match frames between renders.
            builder.OpenComponent<CollapsedPanel>(6);
            builder.AddAttribute(7, "Header", (RenderFragment)(header =>
                header.AddContent(8, LocalizationHelper.Localize(this, "Section_Header"))));
            builder.AddAttribute(9, "Body", (RenderFragment)(body =>
            {
                body.OpenComponent<AccountProfilePolicy>(10);
                body.AddComponentParameter(11, "Model", Model);
                body.AddComponentParameter(12, "UserId", UserId);
                body.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
