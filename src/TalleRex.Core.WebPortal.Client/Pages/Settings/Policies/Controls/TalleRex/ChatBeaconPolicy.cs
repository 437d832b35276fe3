/*
 * Renders and saves the chat beacon policy for UserId as a Blazor component. On initialization it
 * checks the effective user's role, navigates non-managers to the user account policy settings
 * page, and then loads the model; any failure during loading is shown as a toast. BuildRenderTree
 * wraps the content in a FormBase whose valid submit calls HandleSubmit. RenderSections builds two
 * collapsible panels through AddCheckBox and AddTextEditor, each binding one Model property by an
 * expression, its current value and a setter.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Shared.Url;
using System;
using System.Linq.Expressions;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex
{
    public class ChatBeaconPolicy : ControlBase<ChatBeaconPolicyUi>
    {

        [Inject] protected ITalleRexPoliciesController PoliciesController { get; set; }
        [Inject] protected IUsersController UsersController { get; set; }
        [Inject] protected NavigationManager Navigation { get; set; }
        [Inject] private IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; }
        [Inject] private IJSRuntime JS { get; set; }

        protected override async Task OnInitializedAsync()
        {
            // IsLoading is set before the first await so the form renders in its loading state,
            // and the finally block clears it whether loading succeeds or throws.
            IsLoading = true;
            try
            {
                await CheckUserRole();
                // The role check runs before the fetch, and base initialization runs only after
                // Model has been assigned.
                Model = await PoliciesController.GetChatBeaconPolicy(UserId);
                await base.OnInitializedAsync();
            }
            catch (Exception ex)
            {
                // Any exception from the role check, the fetch or base initialization ends up here
                // and becomes a localized toast, so Model keeps its previous value.
                await ErrorHelper.ToastError(JS, ex, Loc["Message_SettingsLoadingFailed"], 5000);
            }
            finally
            {
                IsLoading = false;
            }
        }
        protected override async Task HandleSubmit()
        {
            // Model is replaced by the object the controller returns, so the form shows the saved
            // result; exceptions are not caught here and pass to the caller.
            Model = await PoliciesController.SaveChatBeaconPolicy(UserId, Model);
        }

        private async Task CheckUserRole()
        {
            var user = await UsersController.GetEffectiveUser();
            // When no effective user is returned, no redirect happens and loading continues.
            if (user is not null)
            {
                if (user.Role != UserRoleUi.Manager)
                {
                    Navigation.NavigateTo(UrlInfo.BuildUrl(Control.UserAccountPolicySettings_Index));
                }
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormBase<ChatBeaconPolicyUi>>(0);
            builder.AddAttribute(1, "Model", Model);
            builder.AddAttribute(2, "IsLoading", IsLoading);
            builder.AddAttribute(3, "UserId", UserId);
            // The EditContext that FormBase supplies on submit is discarded; HandleSubmit works
            // only on Model.
            builder.AddAttribute(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
            // The child fragment ignores its EditContext argument and always renders the same
            // sections.
            builder.AddAttribute(5, "ChildContent", (RenderFragment<EditContext>)(context => RenderSections));
            builder.CloseComponent();
        }

        private void RenderSections(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals at each call site, with gaps left after each
            // helper call (10, 15, 22, 27) so the render diff stays stable between renders.
            builder.OpenComponent<CollapsedPanel>(6);
            builder.AddAttribute(7, "Header", (RenderFragment)(header =>
                header.AddContent(8, LocalizationHelper.Localize(this, "Section_Header_Settings", null))));
            builder.AddAttribute(9, "Body", (RenderFragment)(body =>
            {
                // Each helper receives the property three ways: an expression naming it, its value
                // at render time, and a setter that writes changes back to Model.
                AddCheckBox(body, 10, () => Model.ChatEnabled, Model.ChatEnabled, value => Model.ChatEnabled = value);
                AddTextEditor(body, 15, () => Model.IntegrationScriptTag, Model.IntegrationScriptTag, value => Model.IntegrationScriptTag = value);
                AddCheckBox(body, 22, () => Model.SkipPreChatSurvey, Model.SkipPreChatSurvey, value => Model.SkipPreChatSurvey = value);
                AddCheckBox(body, 27, () => Model.SkipPostChatSurvey, Model.SkipPostChatSurvey, value => Model.SkipPostChatSurvey = value);
            }));
            builder.CloseComponent();

            builder.OpenComponent<CollapsedPanel>(32);
            builder.AddAttribute(33, "Header", (RenderFragment)(header =>
                header.AddContent(34, LocalizationHelper.Localize(this, "Section_Header_Variables", null))));
            builder.AddAttribute(35, "Body", (RenderFragment)(body =>
            {
                // The description paragraph sits in its own FormGroup ahead of the four site
                // variable editors.
                body.OpenComponent<FormGroup>(36);
                body.AddAttribute(37, "ChildContent", (RenderFragment)(group =>
                {
                    group.OpenElement(38, "p");
                    group.AddContent(39, LocalizationHelper.Localize(this, "Message_VariableSectionDescription", null));
                    group.CloseElement();
                }));
                body.CloseComponent();

                AddTextEditor(body, 41, () => Model.SiteVariableUsername, Model.SiteVariableUsername, value => Model.SiteVariableUsername = value);
                AddTextEditor(body, 48, () => Model.SiteVariableEmail, Model.SiteVariableEmail, value => Model.SiteVariableEmail = value);
                AddTextEditor(body, 55, () => Model.SiteVariableFullName, Model.SiteVariableFullName, value => Model.SiteVariableFullName = value);
                AddTextEditor(body, 62, () => Model.SiteVariablePhone, Model.SiteVariablePhone, value => Model.SiteVariablePhone = value);
            }));
            builder.CloseComponent();
        }

        private void AddCheckBox(RenderTreeBuilder builder, int sequence, Expression<Func<bool>> field, bool value, Action<bool> setValue)
        {
            // The region opens a separate sequence space, so the numbers 0 to 3 inside do not
            // clash with the caller's numbers or with other calls to this helper.
            builder.OpenRegion(sequence);
            builder.OpenComponent<CheckBoxFor<bool>>(0);
            builder.AddAttribute(1, "For", field);
            builder.AddAttribute(2, "Value", value);
            // The callback is created with this component as receiver, so a change re-renders this
            // component with the updated Model value.
            builder.AddAttribute(3, "ValueChanged", EventCallback.Factory.Create<bool>(this, setValue));
            builder.CloseComponent();
            builder.CloseRegion();
        }

        private void AddTextEditor(RenderTreeBuilder builder, int sequence, Expression<Func<string>> field, string value, Action<string> setValue)
        {
            // As with the checkbox helper, the region isolates the inner sequence numbers 0 to 5,
            // including those inside the nested editor fragment.
            builder.OpenRegion(sequence);
            builder.OpenComponent<EditorWithLabelFor<string>>(0);
            builder.AddAttribute(1, "For", field);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(editor =>
            {
                editor.OpenComponent<TextInput<string>>(3);
                // The value is captured when the section renders; after ValueChanged updates
                // Model, the next render passes in the new value.
                editor.AddAttribute(4, "Value", value);
                editor.AddAttribute(5, "ValueChanged", EventCallback.Factory.Create<string>(this, setValue));
                editor.CloseComponent();
            }));
            builder.CloseComponent();
            builder.CloseRegion();
        }
    }
}
