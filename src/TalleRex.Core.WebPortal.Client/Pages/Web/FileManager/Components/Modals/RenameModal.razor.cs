/*
 * Renames the selected file-manager item by replacing its old name inside SelectedPath and sending
 * the old and new paths to FileManagerController.Rename. SetName must run first to seed both
 * names. Rename then signals that it has started, reports the outcome as a toast and raises
 * OnRenamed whether or not the rename succeeded.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.FileManager.Components.Modals
{
    public partial class RenameModal : BaseModal
    {
        [Parameter]
        public EventCallback<string> OnRenamed { get; set; }

        [Parameter]
        public EventCallback OnRenameProcessStarted { get; set; }

        private string _oldName;
        private string _name;

        /// <summary>
        /// Seeds the original name and the editable name with the same value; Rename uses the
        /// original to find the part of the path to replace.
        /// </summary>
        public void SetName(string value) => _oldName = _name = value;

        private async Task Rename()
        {
            if (string.IsNullOrEmpty(SelectedPath) || string.IsNullOrEmpty(_name) || string.IsNullOrEmpty(_oldName))
            {
                return;
            }

            await OnRenameProcessStarted.InvokeAsync();
            // Only the last occurrence is replaced: "/docs/a.txt" with old name "a.txt" and new
            // name "b.txt" gives "/docs/b.txt". When the old name is not found, the path stays
            // unchanged.
            int index = SelectedPath.LastIndexOf(_oldName, StringComparison.InvariantCulture);
            string newPath = index < 0 ? SelectedPath : SelectedPath.Remove(index, _oldName.Length).Insert(index, _name);
            try
            {
                await FileManagerController.Rename(PackageId, SelectedPath, newPath);
                await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<RenameModal>(this, "ItemRenamedSuccessfully"));
            }
            catch (Exception ex)
            {
                await Helpers.ErrorHelper.ToastError(Js, ex);
            }
            finally
            {
                // Raised in finally, so listeners get the new name even when the rename failed.
                await OnRenamed.InvokeAsync(_name);
            }
        }
    }
}
