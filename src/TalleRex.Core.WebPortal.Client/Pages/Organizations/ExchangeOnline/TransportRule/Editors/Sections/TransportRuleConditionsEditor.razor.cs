/*
 * Tracks which transport rule conditions are active in the editor, using a set of chosen
 * conditions and a dropdown of those not yet chosen. On initialization it builds the full
 * condition list from the enum, filtered for global rules. It then marks each condition as
 * selected when the bound Model already holds a value for it. Picking or deleting a condition
 * updates the set and rebuilds the dropdown from the full list. Switching ApplyToAll on wipes
 * every condition field on the Model and resets both lists. InitConditionList must run before
 * InitConditions, because the latter filters AllConditions.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums.Conditions;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Sections;

public partial class TransportRuleConditionsEditor
{
    [Inject]
    protected IStringLocalizer<TransportRuleConditionsEditor> Loc { get; set; } = null!;
    
    [Inject]
    protected IStringLocalizer<ExchangeOnlineTransportRuleCondition> ConditionLoc { get; set; } = null!;

    [Inject]
    protected IJSRuntime JS { get; set; } = null!;

    /// <summary>
    /// Conditions currently shown as chosen; ConditionVisible reads it and being a HashSet means a
    /// repeated Add of the same condition has no effect.
    /// </summary>
    private HashSet<ExchangeOnlineTransportRuleCondition> _selectedConditions = [];

    /// <summary>
    /// Every dropdown entry allowed for this rule, built once in InitConditionList; each rebuild of
    /// ConditionList filters this array, so its order is the order the dropdown always shows.
    /// </summary>
    private DropdownItem<ExchangeOnlineTransportRuleCondition>[] AllConditions { get; set; } = [];

    /// <summary>
    /// Entries still available to pick; after every change it equals AllConditions minus the keys
    /// in _selectedConditions.
    /// </summary>
    private DropdownItem<ExchangeOnlineTransportRuleCondition>[] ConditionList { get; set; } = [];

    [Inject]
    IconsService Icon { get; set; } = null!;

    [Inject]
    MenuSingleton Menu { get; set; } = null!;

    /// <summary>
    /// Condition fields are read from this instance in InitConditions and overwritten in place by
    /// ClearConditions.
    /// </summary>
    [Parameter, EditorRequired]
    public ExchangeOnlineTransportRuleUi Model { get; set; } = null!;

    [Parameter]
    public EventCallback<ExchangeOnlineTransportRuleUi> ModelChanged { get; set; }

    [Parameter, EditorRequired, SupplyParameterFromQuery(Name = "orgItemId")]
    public int OrgItemId { get; set; }

    /// <summary>
    /// When true, AllConditions keeps only conditions listed in
    /// GlobalTransportRuleAllowedOptions.Conditions; it is read only during initialization, so a
    /// later change does not rebuild the list.
    /// </summary>
    [Parameter]
    public bool IsGlobal { get; set; } = false;
    
    /// <summary>
    /// InitConditions writes this field directly instead of the ApplyToAll setter, so turning it on
    /// at load does not run ClearConditions or trigger an extra render.
    /// </summary>
    private bool _applyToAll = false;
    
    /// <summary>
    /// Turning this on discards all condition values on the Model; turning it off again restores
    /// nothing, so earlier values are lost once it has been on.
    /// </summary>
    private bool ApplyToAll
    {
        set
        {
            _applyToAll = value;
            
            // Only the switch to true clears; setting false just re-renders with the current,
            // already-empty selection.
            if (_applyToAll)
            {
                ClearConditions();
            }
            
            StateHasChanged();
        }
        get => _applyToAll;
    }

    /// <summary>
    /// True when the condition is in the chosen set; a condition chosen from the Model but filtered
    /// out of AllConditions still returns true here.
    /// </summary>
    private bool ConditionVisible(ExchangeOnlineTransportRuleCondition condition) => _selectedConditions.Contains(condition);

    /// <summary>
    /// Returns a condition to the dropdown by dropping it from the set; only the selection set and
    /// dropdown change here, the Model is not touched.
    /// </summary>
    private void ConditionDeleted(ExchangeOnlineTransportRuleCondition condition)
    {
        _selectedConditions.Remove(condition);

        // Rebuilding from AllConditions rather than appending keeps enum order: with A, B, C and B
        // chosen the list is A, C, and deleting B yields A, B, C rather than A, C, B.
        ConditionList = AllConditions.Where(x => !_selectedConditions.Contains(x.Key)).ToArray();
        
        StateHasChanged();
    }

    /// <summary>
    /// Value bound to the picker; reset to Unset after each pick so the picker shows no choice, and
    /// Unset never appears as an entry because InitConditionList excludes it.
    /// </summary>
    ExchangeOnlineTransportRuleCondition _selectedCondition;

    /// <summary>
    /// A null selection makes .Value throw InvalidOperationException; picking a condition already
    /// in the set leaves the set unchanged.
    /// </summary>
    private void ConditionSelected(ExchangeOnlineTransportRuleCondition? selection)
    {
        _selectedConditions.Add(selection!.Value);

        ConditionList = AllConditions.Where(x => !_selectedConditions.Contains(x.Key)).ToArray();
        
        // Clearing the bound value lets the same picker be used again for the next condition.
        _selectedCondition = ExchangeOnlineTransportRuleCondition.Unset;

        StateHasChanged();
    }
    
    /// <summary>
    /// Resets every condition field: collection fields to empty arrays, text and nullable fields to
    /// null, flags to false. Using empty arrays matters because InitConditions reads .Length on
    /// many of these without a null check.
    /// </summary>
    private void ClearConditions()
    {
        Model.ApplyIfFrom = [];
        Model.ApplyIfFromScope = null;
        Model.ApplyIfFromMemberOf = [];
        Model.ApplyIfFromAddressContainsWords = null;
        Model.ApplyIfFromAddressMatchesPatterns = null;
        Model.ApplyIfSenderInRecipientList = null;
        Model.ApplyIfSenderADAttributeContainsWords = [];
        Model.ApplyIfSenderADAttributeMatchesPatterns = [];
        Model.ApplyIfSenderIpRanges = null;
        Model.ApplyIfSenderDomainIs = null;
        Model.ApplyIfSentTo = [];
        Model.ApplyIfSentToScope = null;
        Model.ApplyIfSentToMemberOf = [];
        Model.ApplyIfRecipientAddressContainsWords = null;
        Model.ApplyIfRecipientAddressMatchesPatterns = null;
        Model.ApplyIfRecipientInSenderList = null;
        Model.ApplyIfRecipientADAttributeContainsWords = [];
        Model.ApplyIfRecipientADAttributeMatchesPatterns = [];
        Model.ApplyIfRecipientDomainIs = null;
        Model.ApplyIfSubjectContainsWords = null;
        Model.ApplyIfSubjectMatchesPatterns = null;
        Model.ApplyIfSubjectOrBodyContainsWords = null;
        Model.ApplyIfSubjectOrBodyMatchesPatterns = null;
        Model.ApplyIfAttachmentContainsWords = null;
        Model.ApplyIfAttachmentMatchesPatterns = null;
        Model.ApplyIfAttachmentIsUnsupported = false;
        Model.ApplyIfAttachmentNameMatchesPatterns = null;
        Model.ApplyIfAttachmentExtensionMatchesWords = null;
        Model.ApplyIfAttachmentSizeOver = null;
        Model.ApplyIfAttachmentProcessingLimitExceeded = false;
        Model.ApplyIfAttachmentHasExecutableContent = false;
        Model.ApplyIfAttachmentIsPasswordProtected = false;
        Model.ApplyIfAttachmentPropertyContainsWords = [];
        Model.ApplyIfAnyOfRecipientAddressContainsWords = null;
        Model.ApplyIfAnyOfRecipientAddressMatchesPatterns = null;
        Model.ApplyIfAnyOfToHeader = [];
        Model.ApplyIfAnyOfToHeaderMemberOf = [];
        Model.ApplyIfAnyOfCcHeader = [];
        Model.ApplyIfAnyOfCcHeaderMemberOf = [];
        Model.ApplyIfAnyOfToCcHeader = [];
        Model.ApplyIfAnyOfToCcHeaderMemberOf = [];
        Model.ApplyIfMessageSizeOver = null;
        Model.ApplyIfContentCharacterSetContainsWords = null;
        Model.ApplyIfSenderManagementRelationship = null;
        Model.ApplyIfBetweenMemberOf1 = [];
        Model.ApplyIfBetweenMemberOf2 = [];
        Model.ApplyIfManagerForEvaluatedUser = null;
        Model.ApplyIfManagerAddresses = [];
        Model.ApplyIfADComparisonAttribute = null;
        Model.ApplyIfADComparisonOperator = null;
        Model.ApplyIfMessageTypeMatches = null;
        Model.ApplyIfHasClassification = null;
        Model.ApplyIfHasNoClassification = false;
        Model.ApplyIfSCLOver = null;
        Model.ApplyIfWithImportance = null;
        Model.ApplyIfHeaderContainsMessageHeader = null;
        Model.ApplyIfHeaderContainsWords = null;
        Model.ApplyIfHeaderMatchesMessageHeader = null;
        Model.ApplyIfHeaderMatchesPatterns = null;

        // A fresh set and the full list restore the invariant that ConditionList is AllConditions
        // minus the chosen set.
        _selectedConditions = [];
        ConditionList = AllConditions.ToArray();
        
        StateHasChanged();
    }

    /// <summary>
    /// Runs the two steps in order, since InitConditions filters the AllConditions array that
    /// InitConditionList fills. Any exception is shown as a toast, and the lists keep whatever
    /// state was reached before the throw.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        try
        {
            InitConditionList();
            InitConditions();
        }
        catch (Exception ex)
        {
            await ErrorHelper.ToastError(JS, ex);
        }
    }

    /// <summary>
    /// Builds dropdown items in Enum.GetValues order, skipping Unset and, for global rules,
    /// anything outside the allowed set; each label comes from ConditionLoc keyed by the enum
    /// member's name.
    /// </summary>
    private void InitConditionList()
    {
        AllConditions = Enum.GetValues(typeof(ExchangeOnlineTransportRuleCondition))
            .Cast<ExchangeOnlineTransportRuleCondition>()
            .Where(item => item != ExchangeOnlineTransportRuleCondition.Unset && (!IsGlobal || GlobalTransportRuleAllowedOptions.Conditions.Contains(item)))
            .Select(item => new DropdownItem<ExchangeOnlineTransportRuleCondition>(item, ConditionLoc[item.ToString()]!))
            .ToArray();

        // Shares the same array as AllConditions until the first rebuild; this is harmless because
        // arrays are only replaced here, never changed element by element.
        ConditionList = AllConditions;
    }

    /// <summary>
    /// Marks a condition as chosen when the Model already carries a value for it. Arrays count when
    /// Length &gt; 0, strings when not null or empty, nullable values when not null, and flags when
    /// true. Conditions with two parts need both parts set.
    /// </summary>
    private void InitConditions()
    {
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfFrom, Model.ApplyIfFrom.Length > 0);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfFromScope, Model.ApplyIfFromScope is not null);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfFromMemberOf, Model.ApplyIfFromMemberOf.Length > 0);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfFromAddressContainsWords, !string.IsNullOrEmpty(Model.ApplyIfFromAddressContainsWords));
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfFromAddressMatchesPatterns, !string.IsNullOrEmpty(Model.ApplyIfFromAddressMatchesPatterns));
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfSenderInRecipientList, Model.ApplyIfSenderInRecipientList is not null);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfSenderADAttributeContainsWords, Model.ApplyIfSenderADAttributeContainsWords.Length > 0);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfSenderADAttributeMatchesPatterns, Model.ApplyIfSenderADAttributeMatchesPatterns.Length > 0);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfSenderIpRanges, !string.IsNullOrEmpty(Model.ApplyIfSenderIpRanges));
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfSenderDomainIs, !string.IsNullOrEmpty(Model.ApplyIfSenderDomainIs));
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfSentTo, Model.ApplyIfSentTo.Length > 0);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfSentToScope, Model.ApplyIfSentToScope is not null);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfSentToMemberOf, Model.ApplyIfSentToMemberOf.Length > 0);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfRecipientAddressContainsWords, !string.IsNullOrEmpty(Model.ApplyIfRecipientAddressContainsWords));
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfRecipientAddressMatchesPatterns, !string.IsNullOrEmpty(Model.ApplyIfRecipientAddressMatchesPatterns));
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfRecipientInSenderList, Model.ApplyIfRecipientInSenderList is not null);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfRecipientADAttributeContainsWords, Model.ApplyIfRecipientADAttributeContainsWords.Length > 0);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfRecipientADAttributeMatchesPatterns, Model.ApplyIfRecipientADAttributeMatchesPatterns.Length > 0);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfRecipientDomainIs, !string.IsNullOrEmpty(Model.ApplyIfRecipientDomainIs));
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfSubjectContainsWords, !string.IsNullOrEmpty(Model.ApplyIfSubjectContainsWords));
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfSubjectMatchesPatterns, !string.IsNullOrEmpty(Model.ApplyIfSubjectMatchesPatterns));
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfSubjectOrBodyContainsWords, !string.IsNullOrEmpty(Model.ApplyIfSubjectOrBodyContainsWords));
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfSubjectOrBodyMatchesPatterns, !string.IsNullOrEmpty(Model.ApplyIfSubjectOrBodyMatchesPatterns));
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfAttachmentContainsWords, !string.IsNullOrEmpty(Model.ApplyIfAttachmentContainsWords));
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfAttachmentMatchesPatterns, !string.IsNullOrEmpty(Model.ApplyIfAttachmentMatchesPatterns));
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfAttachmentIsUnsupported, Model.ApplyIfAttachmentIsUnsupported);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfAttachmentNameMatchesPatterns, !string.IsNullOrEmpty(Model.ApplyIfAttachmentNameMatchesPatterns));
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfAttachmentExtensionMatchesWords, !string.IsNullOrEmpty(Model.ApplyIfAttachmentExtensionMatchesWords));
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfAttachmentSizeOver, Model.ApplyIfAttachmentSizeOver is not null);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfAttachmentProcessingLimitExceeded, Model.ApplyIfAttachmentProcessingLimitExceeded);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfAttachmentHasExecutableContent, Model.ApplyIfAttachmentHasExecutableContent);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfAttachmentIsPasswordProtected, Model.ApplyIfAttachmentIsPasswordProtected);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfAttachmentPropertyContainsWords, Model.ApplyIfAttachmentPropertyContainsWords.Length > 0);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfAnyOfRecipientAddressContainsWords, !string.IsNullOrEmpty(Model.ApplyIfAnyOfRecipientAddressContainsWords));
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfAnyOfRecipientAddressMatchesPatterns, !string.IsNullOrEmpty(Model.ApplyIfAnyOfRecipientAddressMatchesPatterns));
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfAnyOfToHeader, Model.ApplyIfAnyOfToHeader.Length > 0);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfAnyOfToHeaderMemberOf, Model.ApplyIfAnyOfToHeaderMemberOf.Length > 0);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfAnyOfCcHeader, Model.ApplyIfAnyOfCcHeader.Length > 0);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfAnyOfCcHeaderMemberOf, Model.ApplyIfAnyOfCcHeaderMemberOf.Length > 0);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfAnyOfToCcHeader, Model.ApplyIfAnyOfToCcHeader.Length > 0);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfAnyOfToCcHeaderMemberOf, Model.ApplyIfAnyOfToCcHeaderMemberOf.Length > 0);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfMessageSizeOver, Model.ApplyIfMessageSizeOver is not null);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfContentCharacterSetContainsWords, !string.IsNullOrEmpty(Model.ApplyIfContentCharacterSetContainsWords));
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfSenderManagementRelationship, Model.ApplyIfSenderManagementRelationship is not null);
        // Needs both member lists: with MemberOf1 filled and MemberOf2 empty the condition stays
        // unchosen.
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfBetween, Model.ApplyIfBetweenMemberOf1.Length > 0 && Model.ApplyIfBetweenMemberOf2.Length > 0);
        // The ?. makes a null ManagerAddresses give a null length, and null > 0 is false, so the
        // condition is not chosen.
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfEvaluateUser, Model.ApplyIfManagerForEvaluatedUser is not null && Model.ApplyIfManagerAddresses?.Length > 0);
        // Both the attribute and the operator must be set for the comparison condition to count as
        // chosen.
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfADComparison, Model.ApplyIfADComparisonAttribute is not null && Model.ApplyIfADComparisonOperator is not null);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfMessageTypeMatches, Model.ApplyIfMessageTypeMatches is not null);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfHasClassification, !string.IsNullOrEmpty(Model.ApplyIfHasClassification));
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfHasNoClassification, Model.ApplyIfHasNoClassification);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfSCLOver, Model.ApplyIfSCLOver is not null);
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfWithImportance, Model.ApplyIfWithImportance is not null);
        // Both the header name and the words must be non-empty; the patterns check on the next
        // line follows the same rule.
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfHeaderContainsWords, !string.IsNullOrEmpty(Model.ApplyIfHeaderContainsMessageHeader) && !string.IsNullOrEmpty(Model.ApplyIfHeaderContainsWords));
        SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition.ApplyIfHeaderMatchesPatterns, !string.IsNullOrEmpty(Model.ApplyIfHeaderMatchesMessageHeader) && !string.IsNullOrEmpty(Model.ApplyIfHeaderMatchesPatterns));

        // Removes every already-chosen condition from the picker so it cannot be added twice.
        ConditionList = AllConditions
            .Where(x => !_selectedConditions.Contains(x.Key))
            .ToArray();

        // A saved rule (non-empty Id) with no conditions is opened in apply-to-all mode; a new
        // rule with an empty Guid starts with the mode off so conditions can be picked.
        if (Model.Id != Guid.Empty && _selectedConditions.Count == 0)
        {
            _applyToAll = true;
        }
            
        StateHasChanged();
    }

    /// <summary>
    /// Adds the condition when the flag is true; a false flag leaves the set as it is, so this call
    /// can never deselect a condition.
    /// </summary>
    private void SelectConditionIfNotNull(ExchangeOnlineTransportRuleCondition condition, bool notNull)
    {
        if (notNull)
        {
            _selectedConditions.Add(condition);
        }
    }
}
