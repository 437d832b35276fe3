/*
 * Blazor settings control that loads a user's external login settings and Verified ID settings,
 * edits them in one form and saves both on a valid submit. On initialization both models are
 * fetched in turn, a load error becomes a toast, and the loading flag is cleared either way.
 * Rendering wraps a FormBase around one collapsible editor panel per login scope, plus a Verified
 * ID panel when that model is present. Submitting saves the login model first, then the Verified
 * ID model, and replaces each with the value the controller returns.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.TalleRex {
    public class ExternalLoginSettings : ControlBase<ExternalLoginSettingsUi> {
        [Inject]
        protected Controllers.Settings.Policies.ITalleRexPoliciesController PoliciesController { get; set; } = default!;

        [Inject]
        private Microsoft.Extensions.Localization.IStringLocalizer<FormBase<Dto.Settings.Policies.PolicyUiBase>> Loc { get; set; } = default!;

        [Inject]
        private Microsoft.JSInterop.IJSRuntime JS { get; set; } = default!;

        /// <summary>
        /// Stays null when its fetch returns null or never runs because the first fetch threw; the
        /// render tree then leaves out the Verified ID panel.
        /// </summary>
        protected VerifiedIdSettingsUi? VerifiedId { get; set; }

        protected override async Task OnInitializedAsync() {
            IsLoading = true;
            try {
                Model = await PoliciesController.GetExternalLoginSettings(UserId);
                VerifiedId = await PoliciesController.GetVerifiedIdSettings(UserId);
                // Runs only after both fetches succeed; an exception from either one skips it and
                // goes to the toast instead.
                await base.OnInitializedAsync();
            }
            catch (Exception ex) {
                // The error is shown, not rethrown, so the component still renders with whatever
                // was loaded before the failure.
                await Client.Helpers.ErrorHelper.ToastError(JS, ex, Loc["Message_SettingsLoadingFailed"], 5000);
            }
            finally {
                IsLoading = false;
            }
        }

        protected override async Task HandleSubmit() {
            // If this save throws, the Verified ID save is not reached and the exception leaves
            // the method.
            Model = await PoliciesController.SaveExternalLoginSettings(UserId, Model);
            VerifiedId = await PoliciesController.SaveVerifiedIdSettings(UserId, VerifiedId);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder) {
            builder.OpenComponent<FormBase<ExternalLoginSettingsUi>>(0);
            builder.AddComponentParameter(1, "Model", Model);
            builder.AddComponentParameter(2, "IsLoading", IsLoading);
            builder.AddComponentParameter(3, "UserId", UserId);
            builder.AddComponentParameter(4, "OnValidSubmit", EventCallback.Factory.Create<EditContext>(this, HandleSubmit));
            // The EditContext handed to this fragment is not used; the sections read Model and
            // VerifiedId directly.
            builder.AddComponentParameter(5, "ChildContent", (RenderFragment<EditContext>)(context => editBuilder => {
                // Each section gets a tuple of its settings model and a scope key that EditSection
                // localizes for the panel header.
                editBuilder.AddContent(6, EditSection((Model.CorePortal, "CorePortal")));
                editBuilder.AddContent(7, EditSection((Model.WebDav, "WebDav")));
                if (VerifiedId is not null) {
                    editBuilder.OpenComponent<CollapsedPanel>(8);
                    editBuilder.AddAttribute(9, "Header", (RenderFragment)(headerBuilder => {
                        headerBuilder.AddContent(10, WebPortal.Shared.Helpers.LocalizationHelper.Localize<ExternalLoginSettings>(this, "VerifiedId_Section_Header"));
                    }));
                    editBuilder.AddAttribute(11, "Body", (RenderFragment)(bodyBuilder => {
                        bodyBuilder.OpenComponent<VerifiedIdSettingsEditor>(12);
                        bodyBuilder.AddComponentParameter(13, "Model", VerifiedId);
                        bodyBuilder.CloseComponent();
                    }));
                    editBuilder.CloseComponent();
                }
            }));
            builder.CloseComponent();
        }

        /// <summary>
        /// Builds a collapsible panel for one scope. The header fills the localized
        /// "Section_Header" template with the scope name localized against ExternalLoginSettingsUi,
        /// so "WebDav" shows as its translated label.
        /// </summary>
        private RenderFragment<(MsAccountLoginSettingsUi Value, string Scope)> EditSection => input => builder => {
            builder.OpenComponent<CollapsedPanel>(14);
            builder.AddAttribute(15, "Header", (RenderFragment)(headerBuilder => {
                headerBuilder.AddContent(16, string.Format(WebPortal.Shared.Helpers.LocalizationHelper.Localize<ExternalLoginSettings>(this, "Section_Header"), WebPortal.Shared.Helpers.LocalizationHelper.Localize<ExternalLoginSettingsUi>(input.Scope)));
            }));
            builder.AddAttribute(17, "Body", (RenderFragment)(bodyBuilder => {
                bodyBuilder.OpenComponent<MsAccountLoginSettingsEditor>(18);
                bodyBuilder.AddComponentParameter(19, "Model", input.Value);
                bodyBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        };
    }
}
