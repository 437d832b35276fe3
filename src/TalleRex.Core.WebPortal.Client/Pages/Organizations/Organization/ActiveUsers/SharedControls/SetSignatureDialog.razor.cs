/*
 * Wraps a modal dialog for choosing a signature and a separate reply signature, both held as
 * nullable ids. It forwards open, busy-state and close calls to the inner ModalDialog, each
 * skipped while that instance is null.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

public partial class SetSignatureDialog : ComponentBase
{
    [Parameter, EditorRequired] public int OrgItemId { get; set; }
    [Parameter] public EventCallback OnOkClicked { get; set; }
    public int? SelectedSignatureId { get; set; }
    /// <summary>
    /// Kept apart from SelectedSignatureId, so the two ids can differ or either can stay null.
    /// </summary>
    public int? SelectedReplySignatureId { get; set; }
    private ModalDialog? _setSignatureModalDialog;

    public async Task OpenSignatureDialog()
    {
        if (null == _setSignatureModalDialog)
        {
            return;
        }

        await _setSignatureModalDialog.OpenDialog();
    }

    public void SetInProcess(bool inProcess)
    {
        _setSignatureModalDialog?.SetInProcess(inProcess);
    }

    public async Task CloseDialog()
    {
        if (null != _setSignatureModalDialog)
        {
            await _setSignatureModalDialog.Close();
        }
    }
}
