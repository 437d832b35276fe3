/*
 * Wraps a modal dialog for picking a journaling rule and its scope, exposing both as two-way
 * bindable parameters. The private change handlers write through CurrentJournalingRuleId and
 * CurrentJournalingScope. Those setters update the parameter and notify the parent only when the
 * value differs, so setting the same value again raises no callback. The parent opens the dialog
 * with OpenJournalingDialog and toggles its busy state with SetInProcess.
 */
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.Journaling;
using static TalleRex.Core.WebPortal.Shared.Helpers.LocalizationHelper;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.DistributionList;

public partial class SetJournalingDialog : ComponentBase
{
    /// <summary>
    /// Captured from the markup; OpenJournalingDialog needs it to be set, while SetInProcess does
    /// nothing if it is still null.
    /// </summary>
    private ModalDialog _setJournalingModalDialog;

    [Parameter]
    public JournalingRuleScopeUi JournalingScope { get; set; }
    [Parameter]
    public EventCallback<JournalingRuleScopeUi> JournalingScopeChanged { get; set; }
    protected JournalingRuleScopeUi CurrentJournalingScope
    {
        get => JournalingScope;
        set
        {
            if (JournalingScope != value)
            {
                JournalingScope = value;
                JournalingScopeChanged.InvokeAsync(value);
            }
        }
    }
    [Parameter]
    public int JournalingRuleId { get; set; }
    [Parameter]
    public EventCallback<int> JournalingRuleIdChanged { get; set; }
    protected int CurrentJournalingRuleId
    {
        get => JournalingRuleId;
        set
        {
            if (JournalingRuleId != value)
            {
                JournalingRuleId = value;
                JournalingRuleIdChanged.InvokeAsync(value);
            }
        }
    }
    
    [Parameter, EditorRequired]
    public int OrgItemId { get; set; }
    [Parameter, EditorRequired]
    public int PackageId { get; set; }
    [Parameter]
    public EventCallback OnOkButtonClick { get; set; }
    
    public async Task OpenJournalingDialog()
    {
        await _setJournalingModalDialog.OpenDialog();
    }
    
    public void SetInProcess(bool inProcess)
    {
        _setJournalingModalDialog?.SetInProcess(inProcess);
    }
    
    private void OnJournalingRuleIdChanged(int ruleId)
    {
        CurrentJournalingRuleId = ruleId;
    }

    private void OnJournalingScopeChanged(JournalingRuleScopeUi scope)
    {
        CurrentJournalingScope = scope;
    }
}
