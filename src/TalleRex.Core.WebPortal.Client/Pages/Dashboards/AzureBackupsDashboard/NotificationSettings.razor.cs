/*
 * Loads one user's backup report notification settings into a modal form and saves them back. Open
 * fetches _settings for UserId under a spinner and then shows the dialog. SaveAsync submits that
 * same _settings object only after the form validates, and keeps the modal busy while it does.
 */
using AntDesign.Charts;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.AzureBackupsDashboard;

public partial class NotificationSettings : ComponentBase
{
	private ModalDialog _modal;
	private bool _isSaving;
    private BackupReportNotificationSettingsUi _settings;
    private EditForm _form;
	
	[Inject]
	private IAzureBackupsDashboardController AzureBackupsProxy { get; set; }

	[Inject]
	private IJSRuntime JS { get; set; }

	[Parameter]
	public int UserId { get; set; }

	public async Task Open()
    {   
        // Cleared first so that, if the fetch throws, settings from an earlier open are not left
        // behind.
        _settings = null;
        await using var spinner = await JsHelper.ShowSpinner(JS);

        _settings = await AzureBackupsProxy.GetNotificationSettings(UserId);
        
        // Re-rendering before OpenDialog lets the modal content bind to the newly loaded settings.
        StateHasChanged();
        await _modal.OpenDialog();
    }
    
    
    private async Task SaveAsync()
    {
        if (await _form.Validate())
        {
            _isSaving = true;
            _modal.SetInProcess(true);

            StateHasChanged();

            try
            {
                await using var spinner = await JsHelper.ShowSpinner(JS);

                await AzureBackupsProxy.SetNotificationSettings(UserId, _settings);
                await JsHelper.ToastSuccess(JS);
                await _modal.Close();
            }
            catch(Exception ex)
            {
                // Close is skipped on failure, so the dialog stays open with the edits for another
                // try.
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
