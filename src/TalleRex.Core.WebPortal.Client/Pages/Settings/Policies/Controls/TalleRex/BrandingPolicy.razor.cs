/*
 * Loads the branding policy for UserId on initialization and renders it as a FormBase form of
 * collapsible panels. On valid submit it saves the policy, then publishes a
 * BackgroundColorUpdatedEvent on the ComponentBus carrying the saved background color and image.
 * The images panel appears only when Model.BrandingImages.BrandingEnabled is true. The default
 * view mode, address and guest user panels are always rendered, and each hands its slice of Model
 * to its own editor. A load failure is shown as an error toast, and IsLoading is cleared whether
 * or not the load succeeds.
 */
using BlazorComponentBus;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Events;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex
{
    public class BrandingPolicy : ControlBase<BrandingPolicyUi>
    {
        [Inject] protected ITalleRexPoliciesController PoliciesController { get; set; } = default!;
        [Inject] IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; } = default!;
        [Inject] IJSRuntime JS { get; set; } = default!;
        [Inject] ComponentBus Bus { get; set; } = default!;

        /// <summary>
        /// If the load throws, Model is not assigned and base.OnInitializedAsync is skipped. The
        /// toast reports the error and the finally block still resets IsLoading.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            IsLoading = true;
            try
            {
                Model = await PoliciesController.GetBrandingPolicySettings(UserId);

                await base.OnInitializedAsync();
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(JS, ex, Loc["Message_SettingsLoadingFailed"], 5000);
            }
            finally
            {
                IsLoading = false;
            }
        }

        /// <summary>
        /// The event is published only after the save completes, and it reads from the Model the
        /// server returned, so subscribers receive the values the save produced. If the save
        /// throws, no event is sent and the exception is not caught here.
        /// </summary>
        protected override async Task HandleSubmit()
        {
            Model = await PoliciesController.SaveBrandingPolicySettings(UserId, Model);
            await Bus.Publish(new BackgroundColorUpdatedEvent { BackgroundColor = Model.BrandingImages.BackgroundColor, BackgroundImage = Model.BrandingImages.BackgroundImage });
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormBase<BrandingPolicyUi>>(0);
            builder.AddComponentParameter(1, "Model", Model);
            builder.AddComponentParameter(2, "IsLoading", IsLoading);
            builder.AddComponentParameter(3, "UserId", UserId);
            // With this as the receiver, Blazor re-renders this component once the save and
            // publish finish. The EditContext argument is ignored by HandleSubmit.
            builder.AddComponentParameter(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment<EditContext>)FormContent);
            builder.CloseComponent();
        }

        /// <summary>
        /// Every render reads Model.BrandingImages and the other sub-models, so Model must be set
        /// before this content renders.
        /// </summary>
        private RenderFragment FormContent(EditContext context) => content =>
        {
            // Fixed sequence numbers let the diff tell the panels apart. When BrandingEnabled goes
            // from true to false, frames 6–11 disappear, and the panels at 12, 19 and 26 keep
            // their identity and component instances instead of being rebuilt.
            if (Model.BrandingImages.BrandingEnabled)
            {
                content.OpenComponent<CollapsedPanel>(6);
                content.AddAttribute(7, "Header", (RenderFragment)(header =>
                    header.AddContent(8, LocalizationHelper.Localize<BrandingPolicyUi>("BrandingImages", null))));
                content.AddAttribute(9, "Body", (RenderFragment)(body =>
                {
                    body.OpenComponent<BrandingImagesEditor>(10);
                    body.AddComponentParameter(11, "Model", Model.BrandingImages);
                    body.CloseComponent();
                }));
                content.CloseComponent();
            }

            content.OpenComponent<CollapsedPanel>(12);
            content.AddAttribute(13, "Header", (RenderFragment)(header =>
                header.AddContent(14, LocalizationHelper.Localize<BrandingPolicyUi>("DefaultViewMode", null))));
            content.AddAttribute(15, "Body", (RenderFragment)(body =>
            {
                body.OpenComponent<BrandingDefaultViewModeEditor>(16);
                body.AddComponentParameter(17, "Model", Model.DefaultViewMode);
                body.CloseComponent();
            }));
            content.CloseComponent();
            // Literal whitespace markup between panels. It takes its own sequence number like any
            // other frame and only changes the rendered HTML text, and it is emitted only after
            // the second and third panels.
            content.AddMarkupContent(18, "\r\n\r\n\r\n    ");

            content.OpenComponent<CollapsedPanel>(19);
            content.AddAttribute(20, "Header", (RenderFragment)(header =>
                header.AddContent(21, LocalizationHelper.Localize<BrandingPolicyUi>("BrandingAddress", null))));
            content.AddAttribute(22, "Body", (RenderFragment)(body =>
            {
                body.OpenComponent<BrandingAddressEditor>(23);
                body.AddComponentParameter(24, "Model", Model.BrandingAddress);
                body.CloseComponent();
            }));
            content.CloseComponent();
            content.AddMarkupContent(25, "\r\n    ");

            content.OpenComponent<CollapsedPanel>(26);
            content.AddAttribute(27, "Header", (RenderFragment)(header =>
                header.AddContent(28, LocalizationHelper.Localize<BrandingPolicyUi>("BrandingGuestUsers", null))));
            content.AddAttribute(29, "Body", (RenderFragment)(body =>
            {
                body.OpenComponent<BrandingGuestUsersEditor>(30);
                body.AddComponentParameter(31, "Model", Model.BrandingGuestUsers);
                body.CloseComponent();
            }));
            content.CloseComponent();
        };
    }
}
