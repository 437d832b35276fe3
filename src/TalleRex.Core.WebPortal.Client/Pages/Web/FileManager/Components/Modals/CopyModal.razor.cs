/*
 * Copies one folder-tree node to a destination path chosen in the dialog. OpenDialog stores the
 * node's path, opens the dialog and marks it loaded. Copy calls the controller, shows a success
 * toast and passes the destination to OnCopied, or shows an error toast on failure.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.StorageSpace;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.FileManager.Components.Modals
{
    public partial class CopyModal : BaseModal
    {
        [Parameter] public EventCallback<string> OnCopied { get; set; }
        private string? _selectedPath;
        private string? _destinationPath;
        private bool _isLoaded;

        public async Task OpenDialog(FolderNode node)
        {
            // A null node throws a localized exception before any state changes.
            if (node == null)
            {
                throw new Exception(LocalizationHelper.Localize<CopyModal>(this, "SelectedNodeIsEmpty"));
            }
            // The dialog counts as not loaded until Ref.OpenDialog completes, and StateHasChanged
            // then re-renders with the loaded state.
            _isLoaded = false;
            _selectedPath = node.Path;
            await Ref.OpenDialog();
            _isLoaded = true;
            StateHasChanged();
        }

        private async Task Copy()
        {
            // If either path is missing, the method returns without a message.
            if (string.IsNullOrEmpty(_selectedPath) || string.IsNullOrEmpty(_destinationPath))
            {
                return;
            }
            try
            {
                await FileManagerController.Copy(PackageId, _selectedPath, _destinationPath);

                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<CopyModal>(this, "ItemCopiedSuccessfully"));

                await OnCopied.InvokeAsync(_destinationPath);
            }
            catch (Exception ex)
            {
                await ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                // Both paths are cleared whether the copy succeeded or failed, so copying again
                // needs a new OpenDialog and a new destination.
                _destinationPath = null;
                _selectedPath = null;
            }
        }
    }
}
