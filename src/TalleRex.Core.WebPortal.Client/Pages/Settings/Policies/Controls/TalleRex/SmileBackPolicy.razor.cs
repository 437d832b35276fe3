/*
 * Loads a user's SmileBack policy settings when the component initializes, shows them in an edit
 * form, and saves them when the form is valid and submitted. The component builds its markup in
 * code. It wraps all fields in a generic FormBase and passes in the shared Model, the IsLoading
 * flag, UserId and its own HandleSubmit. The form holds an integration toggle, user name and
 * client id text inputs, and two secret inputs. Each secret input also carries a flag for keeping
 * the stored value. Every field writes straight back to Model through its change callback.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex
{
    public class SmileBackPolicy: ControlBase<SmileBackPolicyUi>
    {
        [Inject]
        ITalleRexPoliciesController PoliciesController { get; set; } = null!;
        
        [Inject]
        IJSRuntime Js { get; set; } = null!;

        /// <summary>
        /// FormBase calls this through OnValidSubmit. It sends the current Model with UserId and
        /// does not reassign Model, so the form keeps showing the values exactly as the user edited
        /// them.
        /// </summary>
        protected override async Task HandleSubmit()
        {
            await PoliciesController.SaveSmileBackPolicy(UserId, Model);
        }

        protected override async Task OnInitializedAsync()
        {
            // Set before the first await, so the render that happens while the fetch is pending
            // passes IsLoading as true to FormBase.
            IsLoading = true;
            try
            {
                Model = await PoliciesController.GetSmileBackPolicy(UserId);
                // Runs only after Model has been assigned, and is skipped entirely when the fetch
                // throws.
                await base.OnInitializedAsync();
            }
            catch (Exception e)
            {
                // The error is shown as a toast and not rethrown, so the component still renders
                // with whatever Model held before the failed load.
                await ErrorHelper.ToastError(Js, e);
            }
            // Reached after both a successful load and a handled failure, because the catch does
            // not rethrow.
            IsLoading = false;
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // Sequence numbers are fixed literals so Blazor's diff can match frames between
            // renders; renumbering or computing them makes the renderer rebuild instead of update.
            builder.OpenComponent<FormBase<SmileBackPolicyUi>>(0);
            builder.AddComponentParameter(1, "Model", Model);
            builder.AddComponentParameter(2, "IsLoading", IsLoading);
            builder.AddComponentParameter(3, "UserId", UserId);
            builder.AddComponentParameter(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
            // The EditContext argument is ignored: the fragment always returns RenderFields, which
            // writes into the form's own builder.
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment<EditContext>)(context => RenderFields));
            builder.CloseComponent();
        }

        private void RenderFields(RenderTreeBuilder builder)
        {
            // Each field pairs Value with a ValueChanged callback, which is manual two-way
            // binding. The callbacks are created with this as receiver, so each edit is dispatched
            // to this component.
            builder.OpenComponent<CheckBoxFor<bool>>(6);
            builder.AddComponentParameter(7, "For", (Expression<Func<bool>>)(() => Model.IntegrationEnabled));
            builder.AddComponentParameter(8, "Class", "mb-4");
            builder.AddComponentParameter(9, "Value", Model.IntegrationEnabled);
            builder.AddComponentParameter(10, "ValueChanged", EventCallback.Factory.Create<bool>(this, value => Model.IntegrationEnabled = value));
            builder.CloseComponent();

            builder.OpenComponent<EditorWithLabelFor<string>>(12);
            builder.AddComponentParameter(13, "For", (Expression<Func<string>>)(() => Model.UserName));
            builder.AddComponentParameter(14, "ChildContent", (RenderFragment)(inner =>
            {
                inner.OpenComponent<TextInput<string>>(15);
                inner.AddComponentParameter(16, "Value", Model.UserName);
                inner.AddComponentParameter(17, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.UserName = value));
                inner.CloseComponent();
            }));
            builder.CloseComponent();

            // The password input gets two bound pairs: the secret text and the flag for using the
            // existing value. Each has its own callback writing to Model.
            builder.OpenComponent<SecretInputFor>(19);
            builder.AddComponentParameter(20, "For", (Expression<Func<string>>)(() => Model.Password));
            builder.AddComponentParameter(21, "Value", Model.Password);
            builder.AddComponentParameter(22, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.Password = value));
            builder.AddComponentParameter(23, "UseExisting", Model.UseExistingPassword);
            builder.AddComponentParameter(24, "UseExistingChanged", EventCallback.Factory.Create<bool>(this, value => Model.UseExistingPassword = value));
            builder.CloseComponent();

            builder.OpenComponent<EditorWithLabelFor<string>>(26);
            builder.AddComponentParameter(27, "For", (Expression<Func<string>>)(() => Model.ClientId));
            builder.AddComponentParameter(28, "ChildContent", (RenderFragment)(inner =>
            {
                inner.OpenComponent<TextInput<string>>(29);
                inner.AddComponentParameter(30, "Value", Model.ClientId);
                inner.AddComponentParameter(31, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.ClientId = value));
                inner.CloseComponent();
            }));
            builder.CloseComponent();

            // Same two-pair pattern as the password input, applied to the client secret and its
            // keep-existing flag.
            builder.OpenComponent<SecretInputFor>(33);
            builder.AddComponentParameter(34, "For", (Expression<Func<string>>)(() => Model.ClientSecret));
            builder.AddComponentParameter(35, "Value", Model.ClientSecret);
            builder.AddComponentParameter(36, "ValueChanged", EventCallback.Factory.Create<string>(this, value => Model.ClientSecret = value));
            builder.AddComponentParameter(37, "UseExisting", Model.UseExistingClientSecret);
            builder.AddComponentParameter(38, "UseExistingChanged", EventCallback.Factory.Create<bool>(this, value => Model.UseExistingClientSecret = value));
            builder.CloseComponent();
        }
    }
}
