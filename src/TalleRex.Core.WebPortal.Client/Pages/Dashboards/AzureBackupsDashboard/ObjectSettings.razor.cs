/*
 * Edits the protection settings of one Azure backup object in a modal dialog. Open fetches the
 * settings by the row's OrgItemId and AzureId and opens the dialog; if that fails, it clears
 * _settings and shows an error toast. SaveAsync validates the form, sends the edited _settings
 * back, closes the dialog and confirms.
 */
using AntDesign.Charts;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Dashboards;
using TalleRex.Core.WebPortal.Dto.Dashboards.Backups.Azure;

namespace TalleRex.Core.WebPortal.Client.Pages.Dashboards.AzureBackupsDashboard
{
	public partial class ObjectSettings : ComponentBase
	{
		private ModalDialog _modal;
		private AzureBackupsProtectedItemsSettingsUi _settings;
		private AzureBackupReportObjectRow _row;
        private EditForm _form;

		[Inject]
		private IJSRuntime JS { get; set; }

		[Inject]
		private IAzureBackupsDashboardController AzureBackupsProxy { get; set; }
		
		public async Task Open(AzureBackupReportObjectRow obj)
		{
			try
			{ 
                _row = obj;

				await using var spinner = await JsHelper.ShowSpinner(JS);
				_settings = await AzureBackupsProxy.GetProtectedItemsSettings(obj.OrgItemId, obj.AzureId);
				await _modal.OpenDialog();
				
				StateHasChanged();
			}
            catch (Exception exception)
            {
                _settings = null;
                await ErrorHelper.ToastError(JS, exception);
            }
		}

		private async Task SaveAsync()
		{
            // The busy state is set before the try, and the finally clears it on every exit,
            // including the early return below.
            _modal.SetInProcess(true);

			try
			{
				// A missing form reference counts as failed validation, so nothing is sent.
				if (_form is null || !await _form.Validate())
				{
					return;
				}

				await using var spinner = await JsHelper.ShowSpinner(JS);

				await AzureBackupsProxy.UpdateProtectedItemsSettings(_settings);
				// If the update throws, the dialog stays open and no success toast is shown.
				await _modal.Close();
				
				await JsHelper.ToastSuccess(JS);
			}
			catch (Exception exception)
			{
				await ErrorHelper.ToastError(JS, exception);
			}
            finally
            {
                _modal.SetInProcess(false);
            }
		}
	}
}
