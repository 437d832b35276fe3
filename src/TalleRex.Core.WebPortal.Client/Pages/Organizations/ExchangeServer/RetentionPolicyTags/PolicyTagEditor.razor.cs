/*
 * Edits a retention policy tag in a modal dialog, creating a new tag or updating an existing one
 * depending on whether the bound Model has an Id. OpenDialog shows the dialog, and SubmitData
 * validates the form before handing SaveData to the cascaded BackgroundActions together with
 * localized progress and success messages. SaveData calls the controller for the organization in
 * OrgItemId, then notifies the parent through ChangesSaved and closes through CancelClicked.
 * CancelClicked also replaces Model with an empty instance, discarding the edits.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Shared.Notifications;
using TalleRex.Core.WebPortal.Client.Shared.Quotas;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Controllers.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer;
using TalleRex.Core.WebPortal.Dto.Organizations.RetentionPolicy;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace  TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.RetentionPolicyTags
{
    public partial class PolicyTagEditor : ComponentBase
    {
        private ModalDialog? _modalDialog;
        private EditForm? _editForm;
        /// <summary>
        /// Set only while SubmitData awaits the background action; because the catch handles any
        /// exception, it is cleared after a failure too.
        /// </summary>
        private bool _isUpdating;

        #region --> [Parameters] ...................................................................................................................
        [Parameter] public EventCallback ChangesSaved { get; set; }
        [Parameter, EditorRequired] public int OrgItemId { get; set; }
        /// <summary>
        /// A null Id marks a new tag; any non-null Id selects the update call and the update
        /// messages.
        /// </summary>
        [Parameter, EditorRequired] public RetentionTagUi Model { get; set; } = null!;
        #endregion

        #region --> [Cascading Parameters] ..........................................................................................................
        [CascadingParameter] BackgroundActions BackgroundActions { get; set; } = null!;
        #endregion

        #region --> [Dependency Injections] .........................................................................................................
        [Inject] private IJSRuntime Js { get; set; } = null!;
        [Inject] IRetentionPoliciesController Controller { get; set; } = null!;
        #endregion

        #region --> [Openers and Closers] ...........................................................................................................
        public async Task OpenDialog()
        {
            // Does nothing if the dialog reference has not been captured yet, which happens before
            // the first render.
            if (_modalDialog != null)
                await _modalDialog.OpenDialog();
        }
        private async Task CancelClicked()
        {
            Model = new RetentionTagUi();
            if (_modalDialog != null)
                await _modalDialog.Close();
        }
        private async Task SubmitData()
        {
            // Validate
            if (await _editForm!.Validate() == false)
                return;

            // Save data
            _isUpdating = true;
            try
            {
                // This button will run in the background, we can close the form
                await BackgroundActions.RunActionAsync(SaveData,
                    Model.Id != null ? LocalizationHelper.Localize<PolicyTagEditor>(this, "Init.Update") : LocalizationHelper.Localize<PolicyTagEditor>(this, "Init.Create"),
                    Model.Id != null ? LocalizationHelper.Localize<PolicyTagEditor>(this, "Success.Update") : LocalizationHelper.Localize<PolicyTagEditor>(this, "Success.Create"),
                    "");
            }
            catch (Exception exp)
            {
                // Errors are shown to the user as a toast through the JS runtime rather than
                // rethrown.
                await ErrorHelper.ToastError(Js, exp);
            }
            _isUpdating = false;
        }
        private async Task SaveData()
        {
            if (Model.Id != null)
                await Controller.UpdateRetentionPolicyTag(OrgItemId, Model);
            else
                await Controller.CreateRetentionPolicyTag(OrgItemId, Model);

            // Close editor
            await ChangesSaved.InvokeAsync();
            // The parent is notified before the reset, so it still sees the change while this
            // dialog then reuses the cancel path to close.
            await CancelClicked();
        }
        #endregion
    }
}
