/*
 * Code-behind for a password editor form that takes the model, user id and display options as
 * parameters and hands the model to the parent's OnSave callback on submit. Submits are accepted
 * only once the first render has completed plus MinSubmitDelayMs, and never while a previous save
 * is still running. Validate lets a parent run the form's validation through a component
 * reference. GetRedirectPage returns RedirectPage when it is set, or else the passwords index URL
 * for UserId.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Dto.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation.Passwords;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using TalleRex.Core.WebPortal.Shared.Url;
using TalleRex.Core.WebPortal.Validators.Documentation;
using System.ComponentModel.DataAnnotations;
using System.Diagnostics;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Passwords.Components
{
    public partial class PasswordEditor
    {
        /// <summary>
        /// Minimum number of milliseconds after the first render before HandleSubmit accepts a
        /// submit.
        /// </summary>
        private const int MinSubmitDelayMs = 500;

        /// <summary>
        /// Stays null until the first render completes; while it is null, HandleSubmit skips the
        /// delay check.
        /// </summary>
        private Stopwatch? _mountStopwatch;
        /// <summary>
        /// True while OnSave is being awaited, so a second submit returns early.
        /// </summary>
        private bool _isLoading;

        [Parameter, EditorRequired]
        public DocPasswordEditionModel Model { get; set; } = null!;

        [Parameter]
        public EventCallback<DocPasswordEditionModel> OnSave { get; set; }

        [Parameter, EditorRequired]
        public int UserId { get; set; }

        [Parameter, EditorRequired]
        public bool IsCreation { get; set; }

        [Parameter]
        public Func<PasswordRequestTypeUi, Task<string>> GetValueAsync { get; set; } = null!;

        [Parameter]
        public Func<PasswordRequestTypeUi, Task<string>> GetMfaSecretAsync { get; set; } = null!;

        [Parameter]
        public RenderFragment? ChildContent { get; set; }

        [Inject]
        private NavigationManager NavigationManager { get; set; } = null!;

        [Parameter]
        public bool HideButtons { get; set; } = false;

        [Parameter]
        public bool FullWidthTags { get; set; } = false;

        [Parameter]
        public bool SmoothConfirmations { get; set; } = false;

        [Parameter]
        public bool DetailsLayout { get; set; } = false;

        [Parameter]
        public string? RedirectPage { get; set; }

        /// <summary>When false, hide the View Password control in the editor form.</summary>
        [Parameter]
        public bool AllowRevealPassword { get; set; } = true;

        /// <summary>When false, hide the master/TOTP view control for the MFA secret field.</summary>
        [Parameter]
        public bool AllowRevealMfaSecret { get; set; } = true;

        /// <summary>Tone for all Access tab “add access” buttons.</summary>
        [Parameter]
        public ButtonStyle AccessAddButtonStyle { get; set; } = ButtonStyle.Primary;

        /// <summary>
        /// Validate dereferences this field, so calling Validate before it is assigned throws.
        /// </summary>
        private TalleRex.Core.WebPortal.Components.FormControls.EditForm.EditForm _form = null!;

        protected override void OnAfterRender(bool firstRender)
        {
            if (firstRender)
            {
                // Started only on the first render and never reset, so the delay counts from the
                // first render.
                _mountStopwatch = Stopwatch.StartNew();
            }
        }

        private async Task HandleSubmit()
        {
            // A submit that arrives during a save is dropped, not queued.
            if (_isLoading)
            {
                return;
            }

            // For example, a submit 300 ms after the first render is ignored, while one at 600 ms
            // goes through.
            if (_mountStopwatch != null
                && _mountStopwatch.ElapsedMilliseconds < MinSubmitDelayMs)
            {
                return;
            }

            _isLoading = true;
            try
            {
                await OnSave.InvokeAsync(Model);
            }
            finally
            {
                // Runs even if OnSave throws, so a failed save does not block later submits.
                _isLoading = false;
            }
        }

        /// <summary>
        /// Returns whether the form's current field values pass validation.
        /// </summary>
        public bool Validate() =>  _form.EditContext.Validate();

        private string GetRedirectPage()
        {
            // An empty string is treated as unset, so it falls through to the default URL.
            if (!string.IsNullOrEmpty(RedirectPage)) return RedirectPage;

            // The default target is the passwords index URL for UserId, with the remaining
            // arguments null.
            return UrlInfo.BuildUrl(Control.DocumentationPasswords_Index, UserId, null, null, null);
        }
    }
}
