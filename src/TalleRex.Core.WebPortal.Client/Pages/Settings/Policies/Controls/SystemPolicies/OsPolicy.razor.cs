/*
 * Loads the OS policy settings for UserId when the component initializes, renders them inside a
 * FormBase form and saves them back on valid submit. The form's child content is one collapsible
 * panel whose body edits Model.OdbcDnsPolicy with UsernamePolicyEditor. IsLoading is true while
 * the load runs and is passed to FormBase. A load failure becomes an error toast instead of an
 * exception.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.SystemPolicies;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.SystemPolicies
{
    public class OsPolicy : ControlBase<OsPolicyUi>
    {
        [Inject] protected ISystemPoliciesController PoliciesController { get; set; } = default!;
        [Inject] IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; } = default!;
        [Inject] IJSRuntime JS { get; set; } = default!;

        /// <summary>
        /// base.OnInitializedAsync runs only after Model is assigned, and it is skipped if the load
        /// throws. The finally block clears IsLoading on both paths, so the form is never left in
        /// the loading state.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            IsLoading = true;
            try
            {
                Model = await PoliciesController.GetOsPolicySettings(UserId);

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
        /// The settings returned by the controller replace Model, so the form then shows what the
        /// save returned. Exceptions from the save are not caught here and reach the caller of the
        /// callback.
        /// </summary>
        protected override async Task HandleSubmit()
            => Model = await PoliciesController.SaveOsPolicySettings(UserId, Model);

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormBase<OsPolicyUi>>(0);
            builder.AddComponentParameter(1, "Model", Model);
            builder.AddComponentParameter(2, "IsLoading", IsLoading);
            builder.AddComponentParameter(3, "UserId", UserId);
            // Passing this as the receiver makes Blazor re-render this component after
            // HandleSubmit completes. The EditContext argument is dropped because HandleSubmit
            // takes none.
            builder.AddComponentParameter(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment<EditContext>)FormContent);
            builder.CloseComponent();
        }

        /// <summary>
        /// Blazor's diff matches frames by sequence number, so each number must stay fixed for its
        /// call site across renders.
        /// </summary>
        private RenderFragment FormContent(EditContext context) => content =>
        {
            content.OpenComponent<CollapsedPanel>(6);
            content.AddAttribute(7, "Header", (RenderFragment)(header =>
                header.AddContent(8, LocalizationHelper.Localize<OsPolicy>(this, "Section_Header", null))));
            content.AddAttribute(9, "Body", (RenderFragment)(body =>
            {
                body.OpenComponent<UsernamePolicyEditor>(10);
                body.AddComponentParameter(11, "Model", Model.OdbcDnsPolicy);
                body.CloseComponent();
            }));
            content.CloseComponent();
        };
    }
}
