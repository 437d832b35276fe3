/*
 * Lets the user view and change per-user permissions on the selected path. OpenDialog clears the
 * reset-children flag, opens the dialog and loads the permissions array. GetUserPermissions hands
 * that same array to the markup as an already-finished task, so edits land in `_userPermissions`.
 * SetPermissions saves it with the flag, toasts, and raises OnExecuted only on success.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Web.FileManager.Components.Modals;

public partial class EditPermissionsModal : BaseModal
{
    private UserPermissionUi[] _userPermissions;
    private bool _resetChildPermissions;
    private bool _isLoaded;

    public async Task OpenDialog()
    {
        _isLoaded = false;
        _resetChildPermissions = false;
        await Ref.OpenDialog();
        _userPermissions = await FileManagerController.GetFilePermissions(PackageId, SelectedPath);
        _isLoaded = true;
        StateHasChanged();
    }

    private Task<UserPermissionUi[]?> GetUserPermissions()
    {
        return Task.FromResult(_userPermissions)!;
    }

    private async Task SetPermissions()
    {
        try
        {
            await FileManagerController.SetPermissions(PackageId, SelectedPath, _userPermissions, _resetChildPermissions);
            await JsHelper.ToastSuccess(Js, LocalizationHelper.Localize<EditPermissionsModal>(this, "PermissionsUpdatedSuccessfully"));
            await OnExecuted.InvokeAsync();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(Js, ex);
        }
        finally
        {
            // Both outcomes discard the edited state here. The next OpenDialog fetches fresh
            // permissions and clears the flag again.
            _resetChildPermissions = false;
            _userPermissions = [];
        }
    }
}
