/*
 * Wraps a modal dialog for choosing how often a protection report is sent. It holds the chosen
 * frequency and forwards open, busy-state and close calls to the inner ModalDialog, skipping each
 * one while that instance is null.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Shared.Mail;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

public partial class SetProtectionReportDialog : ComponentBase
{
    [Parameter, EditorRequired] public int OrgItemId { get; set; }
    [Parameter] public EventCallback OnOkClicked { get; set; }
    /// <summary>
    /// Starts at Report_Enabled rather than null, so a value is present before any selection is
    /// made.
    /// </summary>
    public EmailSecurityRecipientProtectionReportFrequencyEnumUi? ProtectionReportFrequency { get; set; } = EmailSecurityRecipientProtectionReportFrequencyEnumUi.Report_Enabled;

    private ModalDialog? _setMailboxPlanModalDialog;

    /// <summary>
    /// Builds a new single-element array holding Unspecified on each call.
    /// </summary>
    private static EmailSecurityRecipientProtectionReportFrequencyEnumUi[] GetExcludeItems()
    {
        return [EmailSecurityRecipientProtectionReportFrequencyEnumUi.Unspecified];
    }

    public async Task OpenProtectionReportFrequencyDialog()
    {
        if (null == _setMailboxPlanModalDialog)
        {
            return;
        }

        await _setMailboxPlanModalDialog.OpenDialog();
    }

    /// <summary>
    /// The null-conditional call means marking the dialog busy before the instance exists is
    /// ignored.
    /// </summary>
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
}
