/*
 * Loads one user's backup report notification settings into a modal form and saves them back. Open
 * must run before SaveAsync, because Open fills _settings, which the form edits and SaveAsync
 * sends to the server for UserId. Both methods show a spinner around the remote call and dispose
 * it in a finally block, so it is removed whether the call succeeds or throws.
 */
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.VeeamBackupsDashboard
{
    // ReSharper disable once PartialTypeWithSinglePart
    public partial class NotificationSettings
    {
        [Inject]
        private IVeeamBackupsDashboardController VeeamBackupsProxy { get; set; }

        [Inject]
        private IJSRuntime JS { get; set; }

        [Parameter]
        public int UserId { get; set; }

        /* REFERENCES */

        private ModalDialog _modal;
        private EditForm _form;
        private bool _isSaving;
        private BackupReportNotificationSettingsUi _settings;

        /* PUBLIC METHODS */

        public async Task Open()
        {
            _settings = null;
            var spinner = await JsHelper.ShowSpinner(JS);
            try
            {
                _settings = await VeeamBackupsProxy.GetNotificationSettings(UserId);
                // Re-render before opening so the dialog's form is built from the freshly loaded
                // settings. A failed load is not caught here: it goes to the caller and the dialog
                // stays closed.
                StateHasChanged();
                await _modal.OpenDialog();
            }
            finally
            {
                // The helper's result may be null, so disposal is guarded.
                if (spinner != null) await spinner.DisposeAsync();
            }
        }

        /* PRIVATE METHODS */

        private async Task SaveAsync()
        {
            // Invalid input stops here, before the saving flags are set or the server is called.
            if (!await _form.Validate())
                return;

            _isSaving = true;
            // The saving flag and the modal's in-process state are both reset in the outer
            // finally, even when the save throws.
            _modal.SetInProcess(true);
            StateHasChanged();
            try
            {
                var spinner = await JsHelper.ShowSpinner(JS);
                try
                {
                    await VeeamBackupsProxy.SetNotificationSettings(UserId, _settings);
                    await JsHelper.ToastSuccess(JS);
                    // The dialog closes only after a successful save. On failure it stays open and
                    // keeps the user's edits.
                    await _modal.Close();
                }
                finally
                {
                    if (spinner != null) await spinner.DisposeAsync();
                }
            }
            catch (Exception ex)
            {
                // Any exception from the spinner, the save or the close is shown as an error toast
                // rather than passed on.
                await JsHelper.ToastError(JS, ex.Message);
            }
            finally
            {
                _isSaving = false;
                _modal.SetInProcess(false);
                StateHasChanged();
            }
        }
    }
}
