/*
 * Wraps a modal dialog for choosing a disclaimer for an organization item. Its open, busy-state
 * and close operations each forward to the inner ModalDialog and do nothing while that instance is
 * still null.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

public partial class SetDisclaimerDialog : ComponentBase
{
    [Parameter, EditorRequired] public int OrgItemId { get; set; }
    [Parameter] public EventCallback OnOkClicked { get; set; }
    public int? DisclaimerId { get; set; }
    private ModalDialog? _setDisclaimerModalDialog;

    /// <summary>
    /// Returns without opening anything when the inner dialog is null, so calling this too early
    /// has no visible effect.
    /// </summary>
    public async Task OpenDisclaimerDialog()
    {
        if (null == _setDisclaimerModalDialog)
        {
            return;
        }

        await _setDisclaimerModalDialog.OpenDialog();
    }

    public void SetInProcess(bool inProcess)
    {
        _setDisclaimerModalDialog?.SetInProcess(inProcess);
    }

    public async Task CloseDialog()
    {
        if (null != _setDisclaimerModalDialog)
        {
            await _setDisclaimerModalDialog.Close();
        }
    }
}
