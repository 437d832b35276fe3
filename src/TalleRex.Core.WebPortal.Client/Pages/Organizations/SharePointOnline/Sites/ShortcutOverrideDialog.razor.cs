/*
 * Modal dialog that turns a OneDrive shortcut override on or off for the selected library users,
 * with an optional custom shortcut name. OpenModal resets the state from ParentName and shows the
 * dialog. OK sends the users' principal names to the controller, copies the result onto the same
 * items, raises OnSaved and closes.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Controllers.Organizations.SharePointOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.SharePointOnline;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.SharePointOnline.Sites;

public partial class ShortcutOverrideDialog : ComponentBase
{
    [Parameter] public string ParentName { get; set; } = "";

    [Inject]
    protected IJSRuntime JS { get; set; }

    [Inject] protected ISharePointOnlineController SharePointOnline { get; set; }

    private string _name = "";

    private LibraryUserPermissionUi[] _selected = [];

    [Parameter]
    public int OrgItemId { get; set; }

    [Parameter]
    public string Url { get; set; }

    [Parameter]
    public string ListName { get; set; }

    [Parameter]
    public Guid Id { get; set; }

    [Parameter]
    public EventCallback OnSaved { get; set; }

    /// <summary>
    /// Saving is blocked only when the override and the custom name are both on and the name is
    /// empty. For example, true, true and "" give false, while switching the name off gives true.
    /// </summary>
    private bool AllowSave => !_override || !_enabled || _name?.Length > 0;

    private ModalDialog _dialog;
    private bool _override;
    private bool _enabled;

    public async Task OpenModal(LibraryUserPermissionUi[] selected)
    {
        _selected = selected;
        _override = false;
        // The custom name starts switched on and filled with ParentName only when ParentName has a
        // value.
        _enabled = !string.IsNullOrEmpty(ParentName);
        _name = ParentName;
        await _dialog.OpenDialog();
    }

    private async Task OnOkClicked()
    {
        _dialog.SetInProcess(true);
        try
        {
            var upns = _selected.Select(x => x.UserPrincipalName).ToArray();
            // A custom name is sent only when both the override and the name are on; otherwise
            // null is sent.
            await SharePointOnline.SetOneDriveShoutcutsOverride(OrgItemId, Url, Id, ListName, ParentName, upns,
                _override, _override && _enabled ? _name : null);
            await JsHelper.ToastSuccess(JS);

            // Runs only after the server call succeeds, using the same name rule, so the caller's
            // items match what was saved.
            foreach (var item in _selected)
            {
                item.ShortcutOverrideEnabled = _override;
                item.OverridenShortcutName = _override && _enabled ? _name : null;
            }

            await OnSaved.InvokeAsync();
            await _dialog.Close();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
        finally
        {
            _dialog.SetInProcess(false);
        }
    }
}
