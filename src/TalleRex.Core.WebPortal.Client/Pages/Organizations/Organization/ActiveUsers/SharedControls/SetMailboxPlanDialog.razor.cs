/*
 * Wraps a modal dialog for picking a mailbox plan. The current choice is kept in SelectedPlanId
 * and updated by MailboxPlanChanged, while the open, busy-state and close calls forward to the
 * inner ModalDialog and are skipped while it is null.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

public partial class SetMailboxPlanDialog : ComponentBase
{
    [Parameter, EditorRequired] public int OrgItemId { get; set; }
    [Parameter] public EventCallback OnOkClicked { get; set; }
    public int? SelectedPlanId { get; set; }
    private ModalDialog? _setMailboxPlanModalDialog;

    public async Task OpenMailboxPlanDialog()
    {
        if (null == _setMailboxPlanModalDialog)
        {
            return;
        }

        await _setMailboxPlanModalDialog.OpenDialog();
    }

    public void SetInProcess(bool inProcess)
    {
        _setMailboxPlanModalDialog?.SetInProcess(inProcess);
    }

    public async Task CloseDialog()
    {
        if (null != _setMailboxPlanModalDialog)
        {
            await _setMailboxPlanModalDialog.Close();
        }
    }

    /// <summary>
    /// Stores the incoming value as given, so a null selection clears any earlier plan id.
    /// </summary>
    private void MailboxPlanChanged(int? selectedPlan)
    {
        SelectedPlanId = selectedPlan;
    }
}
