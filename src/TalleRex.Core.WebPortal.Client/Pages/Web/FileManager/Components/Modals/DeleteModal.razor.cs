/*
 * Deletes the file-manager items a user selected after confirmation in a modal dialog. OpenDialog
 * stores the selection, sets multiple-item mode when it holds more than one node, and opens the
 * dialog. Delete refuses the whole request if any node is the root path or has the main website
 * folder's name. Otherwise it sends all non-empty paths in one request and raises OnExecuted on
 * success.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.StorageSpace;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.FileManager.Components.Modals;

public partial class DeleteModal
{
    [Inject] IconsService Icons { get; set; }
    [Parameter] public string MainWebsiteFolderName { get; set; }
    bool _isMultipleDeleteMode;
    IEnumerable<FolderNode> _folderNodes;

    public async Task OpenDialog(IEnumerable<FolderNode> selectedNodes)
    {
        _folderNodes = selectedNodes;
        // Count enumerates the given sequence, and Delete enumerates it again later.
        _isMultipleDeleteMode = selectedNodes.Count() > 1;
        await Ref.OpenDialog();
    }

    async Task Delete()
    {
        if (_folderNodes == null || !_folderNodes.Any())
        {
            return;
        }

        // A single protected node among many blocks the whole batch, and nothing is deleted.
        if (_folderNodes is not null && _folderNodes.Any(x => x.Path == "\\"))
        {
            await JsHelper.ToastError(Js, string.Format(this.Localize("HomeFolderDeleteMessage"), this.Localize("Home")),
                timeout: 5000);
            return;
        }

        // This matches by name, not path, so a folder with that name at any depth blocks the
        // delete.
        if (_folderNodes is not null && _folderNodes.Any(x => x.Name == MainWebsiteFolderName))
        {
            await JsHelper.ToastError(Js, string.Format(this.Localize("CriticalFolderDeleteMessage"), MainWebsiteFolderName),
                timeout: 5000);
            return;
        }

        try
        {
            // Nodes with a null or empty path are left out of the request.
            var paths = _folderNodes?.Where(x => !string.IsNullOrEmpty(x.Path)).Select(x => x.Path)
                .ToArray();
            if (paths != null)
            {
                await FileManagerController.Delete(PackageId, paths);
                await JsHelper.ToastSuccess(Js, this.Localize("ItemDeletedSuccessfully"), timeout: 5000);
                await OnExecuted.InvokeAsync();
            }
        }
        catch (Exception ex)
        {
            // OnExecuted is not raised on failure, and only the error toast appears.
            await ErrorHelper.ToastError(Js, ex, timeoutMs: 5000);
        }
    }
}
