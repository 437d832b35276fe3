/*
 * Shows a user's ticket board routing rules in a table and lets the user add, edit and delete them
 * through a modal dialog. On initialization it loads the rules, the boards and the companies for
 * the user named by the userId query parameter. Every save or delete goes to the routing
 * controller and then re-fetches the whole rule list and reloads the table. The boards and
 * companies are kept only to turn identifiers into display names for the table cells.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.ConnectWise;
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.ConnectWise;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TicketBoardRouting;
using TalleRex.Core.WebPortal.Shared.Consts;
using static TalleRex.Core.WebPortal.Shared.Consts.Control;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.TicketBoardRoutingPolicy.Components;

public partial class RuleList : ComponentBase
{
    // ------------------------------
    // Parameters
    // ------------------------------
    [Parameter] public bool HideIfGridEmpty { get; set; }
    [Parameter] public EventCallback<List<RoutingRuleUi>> RulesChanged { get; set; }
    /// <summary>
    /// Bound from the userId query string value and passed to every routing controller call.
    /// </summary>
    [Parameter, SupplyParameterFromQuery(Name = "userId")] public int UserId { get; set; }

    [Inject] IJSRuntime Js { get; set; }
    [Inject] private IStringLocalizer<RoutingRuleUi> Loc { get; set; }
    [Inject] private IConnectwiseTicketBoardRoutingController ConnectwiseTicketBoardRoutingController { get; set; }
    [Inject] private IConnectWiseController ConnectWiseController { get; set; }
    [Inject] private IconsService I { get; set; }

    // ------------------------------
    // Data
    // ------------------------------
    private ConnectWiseBoardsUi[] _boards;
    private ConnectWiseCompanyUi[] _companies;
    /// <summary>
    /// Stays null until the table reference is bound, which is why Reload uses a null-conditional
    /// call.
    /// </summary>
    private ISimpleTable _table;
    private RuleEditModal _ruleEditModal;
    /// <summary>
    /// Set before the modal opens, so the modal can read which rule is being edited.
    /// </summary>
    private RoutingRuleUi _editingRule;

    public List<RoutingRuleUi> Rules { get; set; }

    // ------------------------------
    // Lifecycle
    // ------------------------------
    protected override async Task OnInitializedAsync()
    {
        try
        {
            // The three loads run one after another, so if the rules call throws, boards and
            // companies stay null and the name lookups below return empty strings.
            Rules = (await ConnectwiseTicketBoardRoutingController.GetBoardRoutingSettings(UserId)).RoutingRules;
            _boards = (await ConnectWiseController.GetBoards()).ToArray();
            _companies = (await ConnectWiseController.GetCompanies()).ToArray();

            await base.OnInitializedAsync();
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception, Loc["Message_SettingsLoadingFailed"]);
        }
    }

    private async Task AddNewRule()
    {
        try
        {
            var rule = new RoutingRuleUi();
            // HandleRuleSave treats an Id of 0 as a new rule, so a freshly constructed rule is
            // added instead of updated.
            await OpenEditModal(rule);
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception, Loc["Message_AddRuleFailed"]);
        }
    }

    private RoutingRuleUi[] _toBeRemoved = [];
    /// <summary>
    /// Holds the table's current selection until RemoveSelection deletes it.
    /// </summary>
    private void OnTableSelectionChanged(RoutingRuleUi[] selected) => _toBeRemoved = selected;

    private async Task RemoveSelection()
    {
        try
        {
            // Rules are deleted one call at a time. If one call fails, the rules already deleted
            // stay deleted, the selection is not cleared and the list is not refreshed.
            foreach (var itemToDelete in _toBeRemoved)
                await ConnectwiseTicketBoardRoutingController.DeleteRule(UserId, itemToDelete.Id);
            
            _toBeRemoved = Array.Empty<RoutingRuleUi>();

            await RefreshRules();
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception, Loc["Message_DeleteRuleFailed"]);
        }
    }

    public void Reload() => _table?.Reload();

    private async Task OpenEditModal(RoutingRuleUi rule)
    {
        _editingRule = rule;
        // The modal is obtained through a component reference, so it exists only after the first
        // render.
        await _ruleEditModal.OpenDialog();
    }

    private async Task HandleRuleSave(RoutingRuleUi rule)
    {
        try
        {
            // An Id of 0 means the rule has never been stored, so it is added. Any other Id
            // updates the stored rule.
            if (rule.Id == 0) // New rule
            {
                await ConnectwiseTicketBoardRoutingController.AddRule(UserId, rule);
            }
            else // Update existing rule
            {
                await ConnectwiseTicketBoardRoutingController.UpdateRule(UserId, rule);
            }

            await RefreshRules();
        }
        catch (Exception exception)
        {
            await ErrorHelper.ToastError(Js, exception, Loc["Message_SaveRuleFailed"]);
        }
    }

    private async Task RefreshRules()
    {
        // Replaces the list with the stored state instead of patching it locally, so the table
        // shows the server's result.
        Rules = (await ConnectwiseTicketBoardRoutingController.GetBoardRoutingSettings(UserId)).RoutingRules;
        Reload();
    }

    public string GetBoardName(int? boardId)
    {
        if (boardId == null || _boards == null)
            return string.Empty;

        // If no board has the identifier, the lookup returns an empty string instead of null.
        return _boards.FirstOrDefault(b => b.Identifier == boardId)?.Name ?? string.Empty;
    }

    public string GetCompanyName(string companyIdentifier)
    {
        if (companyIdentifier == null || _companies == null)
            return string.Empty;

        // Companies are matched by their string identifier, and the comparison is exact.
        return _companies.FirstOrDefault(b => b.Identifier == companyIdentifier)?.Name ?? string.Empty;
    }

    public string GetSourceBoardsNames(int[] sourceBoardIds)
    {
        if (sourceBoardIds == null || _boards == null)
            return string.Empty;

        // Identifiers with no matching board, or whose board has an empty name, are dropped. For
        // example, ids [3, 7] where only board 3 exists give just board 3's name, with no trailing
        // separator.
        return string.Join(", ", sourceBoardIds
            .Select(id => _boards.FirstOrDefault(b => b.Identifier == id)?.Name)
            .Where(name => !string.IsNullOrEmpty(name)));
    }
}
