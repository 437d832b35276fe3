/*
 * Loads, edits and saves one user's FTP policy settings as a Blazor form. On initialization the
 * settings for UserId are fetched into Model, with IsLoading set during the fetch and a localized
 * toast shown if it fails. The render tree wraps a collapsible section in FormBase, whose valid
 * submit calls HandleSubmit to save Model and replace it with the returned copy. The section holds
 * four titled panels: account name policy, account password policy, an unlock checkbox and an
 * inactivity day count. Each panel reads from and writes to Model directly.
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
using TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.WebPolicies
{
    public class FtpPolicy : ControlBase<FtpPolicyUi>
    {
        [Inject] protected IWebPoliciesController Controller { get; set; } = default!;
        [Inject] private IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; }
        [Inject] private IJSRuntime JS { get; set; }

        /// <summary>
        /// This also runs again when the password editor reports a repaired policy. A second run
        /// overwrites Model, including unsaved edits, with the server copy. base.OnInitializedAsync
        /// is reached only after a successful fetch.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            IsLoading = true;
            try
            {
                Model = await Controller.GetFtpPolicySettings(UserId);
                await base.OnInitializedAsync();
            }
            catch (Exception ex)
            {
                // The exception is not rethrown, so the component still renders after a failed
                // load; the toast lasts 5,000 ms.
                await ErrorHelper.ToastError(JS, ex, Loc["Message_SettingsLoadingFailed"], timeoutMs: 5_000);
            }
            finally
            {
                // Resetting the flag in finally clears the loading state after both success and
                // failure.
                IsLoading = false;
            }
        }

        /// <summary>
        /// This has no catch, so a failed save throws out of this method and Model keeps the edited
        /// values. On success Model becomes whatever the controller returns.
        /// </summary>
        protected override async Task HandleSubmit() 
        {
            Model = await Controller.SaveFtpPolicySettings(UserId, Model);
        }

        /// <summary>
        /// The sequence numbers in this class are fixed literals, each used once. Blazor matches
        /// frames between renders by them, so a new frame should get a new constant rather than the
        /// existing ones being renumbered.
        /// </summary>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormBase<FtpPolicyUi>>(0);
            builder.AddComponentParameter(1, "Model", Model);
            builder.AddComponentParameter(2, "IsLoading", IsLoading);
            builder.AddComponentParameter(3, "UserId", UserId);
            builder.AddComponentParameter(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, new Func<Task>(HandleSubmit)));
            // The form's EditContext argument is ignored; RenderForm reads Model directly.
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment<EditContext>)(context => RenderForm));
            builder.CloseComponent();
        }

        private void RenderForm(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CollapsedPanel>(6);
            builder.AddComponentParameter(7, "Header", (RenderFragment)RenderHeader);
            // Sequence 8 is used inside RenderHeader, which is why this jumps from 7 to 9.
            builder.AddComponentParameter(9, "Body", (RenderFragment)RenderBody);
            builder.CloseComponent();
        }

        private void RenderHeader(RenderTreeBuilder builder)
        {
            builder.AddContent(8, LocalizationHelper.Localize(this, "Section_Header", null));
        }

        private void RenderBody(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Panel>(10);
            builder.AddComponentParameter(11, "Title", LocalizationHelper.Localize(this, "Section_AccountName", null));
            builder.AddComponentParameter(12, "ChildContent", (RenderFragment)RenderAccountName);
            builder.CloseComponent();

            builder.OpenComponent<Panel>(16);
            builder.AddComponentParameter(17, "Title", LocalizationHelper.Localize(this, "Section_AccountPassword", null));
            builder.AddComponentParameter(18, "ChildContent", (RenderFragment)RenderAccountPassword);
            builder.CloseComponent();

            builder.OpenComponent<Panel>(23);
            builder.AddComponentParameter(24, "Title", LocalizationHelper.Localize(this, "Section_FtpUser", null));
            builder.AddComponentParameter(25, "ChildContent", (RenderFragment)RenderFtpUser);
            builder.CloseComponent();

            builder.OpenComponent<Panel>(31);
            builder.AddComponentParameter(32, "Title", LocalizationHelper.Localize(this, "Section_Additional", null));
            builder.AddComponentParameter(33, "ChildContent", (RenderFragment)RenderAdditional);
            builder.CloseComponent();
        }

        private void RenderAccountName(RenderTreeBuilder builder)
        {
            builder.OpenComponent<UsernamePolicyEditor>(13);
            builder.AddComponentParameter(14, "Model", Model.AccountNamePolicy);
            builder.CloseComponent();
        }

        private void RenderAccountPassword(RenderTreeBuilder builder)
        {
            builder.OpenComponent<PasswordPolicyEditor>(19);
            builder.AddComponentParameter(20, "Model", Model.AccounPasswordPolicy);
            // Passing OnInitializedAsync means a repair reloads the whole policy from the
            // controller, not only the password section.
            builder.AddComponentParameter(21, "OnPolicyRepaired", EventCallback.Factory.Create(this, new Func<Task>(OnInitializedAsync)));
            builder.CloseComponent();
        }

        private void RenderFtpUser(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CheckBoxFor<bool>>(26);
            // For names the bound property, while Checked and CheckedChanged carry the value in
            // each direction.
            builder.AddComponentParameter(27, "For", (System.Linq.Expressions.Expression<Func<bool>>)(() => Model.IsCustomerAllowedUnlockUser));
            builder.AddComponentParameter(28, "Checked", Model.IsCustomerAllowedUnlockUser);
            // Using this as the receiver makes Blazor re-render this component after the
            // assignment.
            builder.AddComponentParameter(29, "CheckedChanged", EventCallback.Factory.Create<bool>(this, (bool value) => { Model.IsCustomerAllowedUnlockUser = value; }));
            builder.CloseComponent();
        }

        private void RenderAdditional(RenderTreeBuilder builder)
        {
            builder.OpenComponent<EditorWithLabelFor<int>>(34);
            builder.AddComponentParameter(35, "For", (System.Linq.Expressions.Expression<Func<int>>)(() => Model.MaxInactiveDaysUntilDeactivation));
            builder.AddComponentParameter(36, "ChildContent", (RenderFragment)RenderInactiveDaysInput);
            builder.CloseComponent();
        }

        private void RenderInactiveDaysInput(RenderTreeBuilder builder)
        {
            builder.OpenComponent<NumberInput<int>>(37);
            // The lower bound is 0, so a count of days cannot go negative through this input's
            // bound.
            builder.AddComponentParameter(38, "Min", 0);
            builder.AddComponentParameter(39, "Value", Model.MaxInactiveDaysUntilDeactivation);
            builder.AddComponentParameter(40, "ValueChanged", EventCallback.Factory.Create<int>(this, (int value) => { Model.MaxInactiveDaysUntilDeactivation = value; }));
            builder.CloseComponent();
        }
    }
}
