/*
 * Backs a Blazor editor section where the user chooses which transport rule actions to show for
 * editing. On initialization it builds the dropdown of action values from the enum, then marks as
 * selected each action the bound Model already holds data for. The set of selected actions drives
 * both which action editors are visible and which entries remain in the dropdown. Picking an
 * action adds it to the set and deleting removes it, and each change rebuilds the dropdown from
 * the full list. An exception during setup is shown as a toast instead of being rethrown.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums.Conditions;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Sections;

public partial class TransportRuleActionsEditor
{
    [Inject] protected IStringLocalizer<TransportRuleActionsEditor> Loc { get; set; } = null!;
    [Inject] protected IStringLocalizer<ExchangeOnlineTransportRuleAction> ConditionLoc { get; set; } = null!;
    [Inject] protected IJSRuntime JS { get; set; } = null!;
    [Inject] IconsService Icon { get; set; } = null!;
    [Inject] MenuSingleton Menu { get; set; } = null!;

    [Parameter] [EditorRequired] public ExchangeOnlineTransportRuleUi Model { get; set; } = null!;
    [Parameter] public EventCallback<ExchangeOnlineTransportRuleUi> ModelChanged { get; set; }

    [Parameter, EditorRequired, SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    [Parameter] public bool IsGlobal { get; set; }

    /// <summary>
    /// This set is what the dropdown list is built from: ConditionList is always recomputed as
    /// AllConditions minus this set, so every change here must be followed by that rebuild.
    /// </summary>
    private HashSet<ExchangeOnlineTransportRuleAction> _selectedConditions = [];
    /// <summary>
    /// Holds the full list of offered actions, built once at initialization, while ConditionList
    /// holds only the actions not yet chosen.
    /// </summary>
    private DropdownItem<ExchangeOnlineTransportRuleAction>[] AllConditions { get; set; } = [];
    private DropdownItem<ExchangeOnlineTransportRuleAction>[] ConditionList { get; set; } = [];
    /// <summary>
    /// Current dropdown value, which ConditionSelected resets to the enum default after each pick.
    /// </summary>
    private ExchangeOnlineTransportRuleAction _selectedCondition;

    private void ConditionSelected(ExchangeOnlineTransportRuleAction? selection)
    {
        // A null selection makes .Value throw InvalidOperationException. Picking an action already
        // in the set changes nothing, because a HashSet ignores duplicates.
        _selectedConditions.Add(selection!.Value);
        // For example, with A, B and C in AllConditions and B now selected, the dropdown offers
        // only A and C.
        ConditionList = AllConditions.Where(x => !_selectedConditions.Contains(x.Key)).ToArray();
        _selectedCondition = default;
        StateHasChanged();
    }

    private bool ConditionVisible(ExchangeOnlineTransportRuleAction condition)
    {
        // Returns true only for actions in the selected set, so an action's editor is shown only
        // after it has been picked or found in the Model.
        return _selectedConditions.Contains(condition);
    }

    private void ConditionDeleted(ExchangeOnlineTransportRuleAction condition)
    {
        // Only hides the action and returns it to the dropdown; this method does not touch the
        // Model's values for that action.
        _selectedConditions.Remove(condition);
        ConditionList = AllConditions.Where(x => !_selectedConditions.Contains(x.Key)).ToArray();
        StateHasChanged();
    }

    protected override async Task OnInitializedAsync()
    {
        try
        {
            // The order matters because InitConditions rebuilds ConditionList from AllConditions.
            // If it ran first, the dropdown would be built from an empty list.
            InitConditionList();
            InitConditions();
        }
        catch (Exception e)
        {
            // Any exception, including one from reading Length on a null array in the Model, is
            // reported here. The lists keep whatever was built before the failure.
            await ErrorHelper.ToastError(JS, e);
        }
    }

    private void InitConditionList()
    {
        // None is always left out. When IsGlobal is true, only actions listed in
        // GlobalTransportRuleAllowedOptions.Actions are kept. Display text comes from ConditionLoc
        // keyed by the enum member name. IsGlobal is read only at initialization.
        AllConditions = Enum.GetValues(typeof(ExchangeOnlineTransportRuleAction)).Cast<ExchangeOnlineTransportRuleAction>()
            .Where(item => item != ExchangeOnlineTransportRuleAction.None && (!IsGlobal || TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums.Conditions.GlobalTransportRuleAllowedOptions.Actions.Contains(item)))
            .Select(item => new DropdownItem<ExchangeOnlineTransportRuleAction>(item, ConditionLoc[item.ToString()]))
            .ToArray();
        ConditionList = AllConditions;
    }

    private void InitConditions()
    {
        // An action counts as present when its Model data is set: arrays must be non-empty,
        // nullable values non-null and flags true. Actions made of several fields, such as
        // SetHeader, HtmlDisclaimer and GenerateIncidentReport, need all of their parts set.
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleAction.ActionModerateMessageByUser, Model.ActionModerateMessageByUser.Length != 0);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleAction.ActionModerateMessageByManager, Model.ActionModerateMessageByManager);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleAction.ActionRedirectMessageTo, Model.ActionRedirectMessageTo.Length != 0);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleAction.ActionQuarantine, Model.ActionQuarantine);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleAction.ActionRouteMessageOutboundConnector, Model.ActionRouteMessageOutboundConnector != null);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleAction.ActionRejectMessageReasonText, Model.ActionRejectMessageReasonText != null);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleAction.ActionRejectMessageEnhancedStatusCode, Model.ActionRejectMessageEnhancedStatusCode != null);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleAction.ActionDeleteMessage, Model.ActionDeleteMessage);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleAction.ActionBlindCopyTo, Model.ActionBlindCopyTo.Length != 0);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleAction.ActionAddToRecipients, Model.ActionAddToRecipients.Length != 0);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleAction.ActionCopyTo, Model.ActionCopyTo.Length != 0);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleAction.ActionAddManagerAsRecipientType, Model.ActionAddManagerAsRecipientType != null);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleAction.ActionRemoveHeader, Model.ActionRemoveHeader != null);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleAction.ActionSetHeader, Model.ActionSetHeaderName != null && Model.ActionSetHeaderValue != null);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleAction.ActionApplyClassification, Model.ActionApplyClassification != null);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleAction.ActionSetSCL, Model.ActionSetSCL != null);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleAction.ActionApplyRightsProtectionTemplate, Model.ActionApplyRightsProtectionTemplate != null);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleAction.ActionApplyRightsProtectionCustomizationTemplate, Model.ActionApplyRightsProtectionCustomizationTemplate != null);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleAction.ActionRouteMessageOutboundRequireTls, Model.ActionRouteMessageOutboundRequireTls);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleAction.ActionApplyOME, Model.ActionApplyOME);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleAction.ActionRemoveOME, Model.ActionRemoveOME);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleAction.ActionRemoveOMEv2, Model.ActionRemoveOMEv2);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleAction.ActionPrependSubjectPrefix, Model.ActionPrependSubjectPrefix != null);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleAction.ActionHtmlDisclaimer, Model.ActionHtmlDisclaimerLocation != null && Model.ActionHtmlDisclaimerFallbackAction != null && Model.ActionHtmlDisclaimerText != null);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleAction.ActionGenerateIncidentReport, Model.ActionGenerateIncidentReport != null && Model.ActionIncidentReportContent != null);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleAction.ActionGenerateNotification, Model.ActionGenerateNotification != null);
        // The actions selected above are added whatever IsGlobal is. This step only removes them
        // from the remaining choices.
        ConditionList = AllConditions.Where(x => !_selectedConditions.Contains(x.Key)).ToArray();
        StateHasChanged();
    }

    /// <summary>
    /// Adds the action only when the caller's flag is true. The null or emptiness test itself is
    /// done by the caller.
    /// </summary>
    private void SelectConditionIfNotNull(ExchangeOnlineTransportRuleAction condition, bool exists)
    {
        if (exists)
            _selectedConditions.Add(condition);
    }
}
