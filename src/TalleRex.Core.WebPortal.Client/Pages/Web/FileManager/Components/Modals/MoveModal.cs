/*
 * Moves the selected folder nodes into a destination path chosen in the dialog. OpenDialog stores
 * the nodes handed in by the caller before showing the dialog. Move checks the choice, sends the
 * source paths, and passes the destination to OnMoved on success. Destination and nodes are
 * cleared after every attempt that gets past the checks.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.StorageSpace;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.FileManager.Components.Modals;

public partial class MoveModal : BaseModal
{
    private string _destinationPath;
    private bool _isLoaded;
    private IEnumerable<FolderNode> _nodes;

    [Parameter] public string ParentPath { get; set; }

    [Parameter] public EventCallback<string> OnMoved { get; set; }

    public async Task OpenDialog(IEnumerable<FolderNode> nodes)
    {
        _isLoaded = false;
        _nodes = nodes;
        await Ref.OpenDialog();
        _isLoaded = true;
        StateHasChanged();
    }

    private async Task Move()
    {
        // `_nodes?.Any() == false` is true only for a non-null, empty list, so an empty selection
        // stops here silently.
        if (string.IsNullOrEmpty(_destinationPath) || _nodes?.Any() == false) return;

        // Example: moving "/docs" with destination "/docs" is rejected, since a folder cannot be
        // moved into itself.
        if (_nodes?.Any(x => x.Path == _destinationPath) == true)
        {
            await JsHelper.ToastError(Js, LocalizationHelper.Localize<MoveModal>(this, "SamePath"));
            return;
        }

        // Example: "/docs/a" whose parent path is "/docs" is already in destination "/docs", so
        // the move is refused. One such node blocks the whole batch.
        if (_nodes?.Any(x => x.ParentNode?.Path == _destinationPath) == true)
        {
            await JsHelper.ToastError(Js, LocalizationHelper.Localize<MoveModal>(this, "AlreadyLocated"));
            return;
        }

        try
        {
            // Nodes with an empty path are left out of the request rather than failing it.
            var fromPaths = _nodes?.Where(x => !string.IsNullOrEmpty(x.Path)).Select(x => x.Path).ToArray();
            await FileManagerController.Move(PackageId, fromPaths, _destinationPath);
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<MoveModal>(this, "ItemMovedSuccessfully"));
            await OnMoved.InvokeAsync(_destinationPath);
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Cleared in `finally`, so after a failed move the user must pick the nodes and
            // destination again through OpenDialog.
            _destinationPath = null;
            _nodes = null;
        }
    }
}
