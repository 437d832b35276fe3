/*
 * Creates a folder in a chosen file-manager folder through a modal dialog, in the same sequence as
 * file creation. OpenDialog records the parent path and opens the dialog, and SubmitAsync
 * validates the form before Create. Create checks that the name is not already taken in the parent
 * folder, raises OnExecuteStarted and sends one create-folder request. It then resets the form,
 * closes the dialog and raises OnExecuted.
 */
using System;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.EditForm;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.StorageSpace;
using System.Globalization;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Components;
namespace TalleRex.Core.WebPortal.Client.Pages.Web.FileManager.Components.Modals;

public partial class CreateFolderModal
{
    TalleRex.Core.WebPortal.Dto.Web.CreateFolderUi _folder = new();
    EditForm _form;
    string _selectedPath;

    public async Task OpenDialog(FolderNode node)
    {
        if (node == null)
        {
            throw new Exception(this.Localize("SelectedNodeIsEmpty"));
        }
        else
        {
            _selectedPath = node.Path;
        } 
        
        await Ref.OpenDialog();
    }

    private async Task SubmitAsync()
    {
        if (_form is null || !(await _form.Validate()))
        {
            return;
        }

        await Create();
    }

    async Task Create()
    {
        // The null-conditional check also covers a form model that is null.
        if (string.IsNullOrEmpty(_selectedPath) || string.IsNullOrEmpty(_folder?.FolderName))
        {
            return;
        }

        var path = ModalsHelper.GetFullRelativePath(_selectedPath, _folder.FolderName);
        try
        {
            if (await ModalsHelper.NameExists(FileManagerController, PackageId, _selectedPath, _folder.FolderName))
            {
                await JsHelper.ToastError(Js, string.Format(CultureInfo.CurrentCulture,this.Localize("FolderAlreadyExists"), _folder.FolderName), timeout: 5000);
                return;
            }
            await OnExecuteStarted.InvokeAsync();
            await FileManagerController.CreateFolder(PackageId, path);

            await JsHelper.ToastSuccess(Js, this.Localize("FolderCreatedSuccessfully"), timeout: 5000);
            // A new model instance replaces the old one, clearing every field it holds, not just
            // the name.
            _folder = new();

            _selectedPath = null;
            await Ref.Close();
            await OnExecuted.InvokeAsync();
        }
        catch (Exception ex)
        {
            // A failure leaves the dialog open with its input but still raises OnExecuted, so
            // listeners see the operation end either way.
            await ErrorHelper.ToastError(Js, ex, timeoutMs: 5000);
            await OnExecuted.InvokeAsync();
        }
    }
}
