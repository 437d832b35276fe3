/*
 * Loads the current user's notes policy settings from the injected controller into the form model
 * when the component initializes, and sends the edited model back on submit. The loading flag is
 * set for the duration of the fetch. A failed fetch is shown to the user as a localized error
 * toast rather than being rethrown.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Controllers.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.Documentation;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Controls.Documentation
{
    public partial class NotesPolicy : ControlBase<NotesPolicyUi>
    {
        #region [ Dependency injection ]
        [Inject]
        protected IDocumentationPoliciesController PoliciesController { get; set; } = default!;
        [Inject]
        private IStringLocalizer<FormBase<PolicyUiBase>> Loc { get; set; } = default!;
        [Inject]
        private IJSRuntime JS { get; set; } = default!;
        #endregion //Dependency injection

        #region [ Lifecycle ]
        /// <summary>
        /// Initializes the component by loading data.
        /// </summary>
        protected override async Task OnInitializedAsync()
        {
            IsLoading = true;

            //(Optional) Get initialize data from API.
            try
            {
                Model = await PoliciesController.GetNotesPolicySettings(UserId);
                // Base initialization runs only after Model is assigned, and is skipped entirely
                // if the fetch throws.
                await base.OnInitializedAsync();
            }
            catch (Exception ex)
            {
                // Catches failures from both the fetch and base initialization; Model keeps its
                // previous value.
                await ErrorHelper.ToastError(JS, ex, Loc["Message_SettingsLoadingFailed"], 5000);
            }
            finally
            {
                // Runs on success and failure alike, so the loading flag never stays set.
                IsLoading = false;
            }
        }
        #endregion //Lifecycle

        #region [ Form handling ]
        /// <summary>
        /// Handle control form submission
        /// </summary>
        protected override async Task HandleSubmit()
        {
            // The controller's result replaces the model, so the form reflects what was saved;
            // unlike loading, exceptions here are not caught.
            Model = await PoliciesController.SaveNotesPolicySettings(base.UserId, base.Model);
        }
        #endregion //Form handling
    }
}
