/*
 * Creates a file in a chosen file-manager folder through a modal dialog. OpenDialog stores the
 * target folder's path and opens the dialog. Submitting runs SubmitAsync, which validates the form
 * before calling Create. Create rejects a name already present in that folder, raises
 * OnExecuteStarted and sends the create request. On success it clears the inputs and path, closes
 * the dialog and raises OnExecuted.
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

public partial class CreateFileModal
{
    /// <summary>
    /// Form model whose name and content are cleared only after a successful create, so a failed
    /// attempt keeps what the user typed.
    /// </summary>
    TalleRex.Core.WebPortal.Dto.Web.CreateFileUi _file = new();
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
        // Without a prior OpenDialog there is no path, so submitting does nothing and shows no
        // message.
        if (string.IsNullOrEmpty(_selectedPath) || string.IsNullOrEmpty(_file.FileName))
        {
            return;
        }

        var path = ModalsHelper.GetFullRelativePath(_selectedPath, _file.FileName);
        try
        {
            if (await ModalsHelper.NameExists(FileManagerController, PackageId, _selectedPath, _file.FileName))
            {
                await JsHelper.ToastError(Js, string.Format(CultureInfo.CurrentCulture,this.Localize("FileAlreadyExists"), _file.FileName), timeout: 5000);
                return;
            }

            await OnExecuteStarted.InvokeAsync();

            // Null content selects the plain create call, while any non-null content, even an
            // empty string, goes through the with-content call.
            if (_file.FileContent == null)
            {
                await FileManagerController.CreateFile(PackageId, path);
            }
            else
            {
                await FileManagerController.CreateFileWithContent(PackageId, path, _file.FileContent);
            }

            await JsHelper.ToastSuccess(Js, this.Localize("FileCreatedSuccessfully"), timeout: 5000);
            _file.FileName = null;
            _file.FileContent = null;

            _selectedPath = null;
            await Ref.Close();
            await OnExecuted.InvokeAsync();
        }
        catch (Exception ex)
        {
            // OnExecuted is raised here even when the existence check fails before
            // OnExecuteStarted was raised, and the dialog stays open.
            await ErrorHelper.ToastError(Js, ex, timeoutMs: 5000);
            await OnExecuted.InvokeAsync();
        }
    }
}
