/*
 * Wraps a modal dialog for choosing a mailbox rule. On initialization it loads the organization's
 * Exchange mailbox rules, but only when the current user's permission includes Allow, and turns
 * them into dropdown items. The public methods let the parent open and close the dialog and mark
 * it as in process; each one forwards to the ModalDialog reference and does nothing while that
 * reference is unset.
 */
#nullable enable

using Microsoft.AspNetCore.Components;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.HostedOrganization.MailboxRules;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls;

public partial class AddMailboxRuleDialog
{
    [Inject] private IMailboxRulesController RulesController { get; set; } = null!;
    [Inject] private AuthStateProvider AuthStateProvider { get; set; } = null!;
    [Parameter] public int SelectedRuleId { get; set; }
    [Parameter, EditorRequired] public int OrgItemId { get; set; }
    [Parameter] public EventCallback OnOkClicked { get; set; }
    private ModalDialog? _addRuleModalDialog;
    private DropdownItem<int>[] _rulesItems = null!; 
    
    protected override async Task OnInitializedAsync()
    {
        var currentUser = await AuthStateProvider.GetCurrentUser();
        var permission = AuthHelper.GetPermission(currentUser, PeerPerm.SpaceExchangeServerExchangemailboxrules);
        // Without the Allow flag no request is made and the dropdown stays empty.
        ExchangeMailboxRuleUi[] rules =
            permission.HasFlag(RoleAccessTypeUi.Allow)
                ? await RulesController.GetExchangeMailboxRules(OrgItemId)
                : [];
        // Each item pairs the rule id with its name; a null name shows as an empty string.
        _rulesItems =
            rules
                .Select(x => new DropdownItem<int>(x.MailboxRuleId, x.MailboxRuleName ?? string.Empty))
                .ToArray();
        await base.OnInitializedAsync();
    }

    public async Task OpenMailboxRuleDialog()
    {
        // The modal reference is set only after rendering, so an earlier call returns without
        // opening.
        if (_addRuleModalDialog == null) return;
        await _addRuleModalDialog.OpenDialog();
    }

    public void SetInProcess(bool inProcess)
    {
        _addRuleModalDialog?.SetInProcess(inProcess);
    }
    
    public async Task CloseDialog()
    {
        if (_addRuleModalDialog == null) return;
        await _addRuleModalDialog.Close();
    }
}
