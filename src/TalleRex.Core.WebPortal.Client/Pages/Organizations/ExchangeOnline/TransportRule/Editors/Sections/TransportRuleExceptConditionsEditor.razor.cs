/*
 * Backs an editor section that decides which "except" conditions of an Exchange Online transport
 * rule are active and which are still offered in a dropdown. On initialization it builds the full
 * dropdown list from the condition enum, narrowed when IsGlobal is set, then inspects the Model
 * and pre-selects every condition whose fields already hold values. The selected set is the single
 * source of truth: ConditionVisible reports membership in it, and the dropdown list is always
 * recomputed as AllConditions minus that set after any selection or deletion. InitDropDownEnum
 * must run before InitConditions, because the latter filters the array the former builds.
 */
using Microsoft.AspNetCore.Components;
using System.Linq.Expressions;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums.Conditions;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeOnline.TransportRule.Enums;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using System.Threading.Tasks;
using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Sections;

public partial class TransportRuleExceptConditionsEditor : ComponentBase {
    /// <summary>
    /// Holds the dropdown's current pick; ConditionSelected resets it to the enum's default value
    /// after each selection.
    /// </summary>
    private EOTransportRuleExceptCondition _selectedCondition;
    /// <summary>
    /// Conditions currently active in the editor; being a HashSet, adding a condition that is
    /// already present has no effect, and both list recalculations filter against it.
    /// </summary>
    private HashSet<EOTransportRuleExceptCondition> _selectedConditions = new();
    
    [Inject] protected IStringLocalizer<TransportRuleExceptConditionsEditor> Loc { get; set; } = null!;
    [Inject] protected IStringLocalizer<EOTransportRuleExceptCondition> ConditionLoc { get; set; } = null!;
    [Inject] protected IJSRuntime JS { get; set; } = null!;
    [Inject] private IconsService Icon { get; set; } = null!;
    [Inject] private MenuSingleton Menu { get; set; } = null!;
    
    /// <summary>
    /// InitConditions reads its array fields through Length without null checks, so they must be
    /// non-null; otherwise the resulting exception is caught in OnInitializedAsync and shown as a
    /// toast.
    /// </summary>
    [Parameter, EditorRequired] public ExchangeOnlineTransportRuleUi Model { get; set; } = null!;
    [Parameter] public EventCallback<ExchangeOnlineTransportRuleUi> ModelChanged { get; set; }
    [Parameter][SupplyParameterFromQuery(Name = "orgItemId")] public int OrgItemId { get; set; }
    /// <summary>
    /// Read only in InitDropDownEnum during initialization, so changing it afterwards does not
    /// rebuild the dropdown list.
    /// </summary>
    [Parameter] public bool IsGlobal { get; set; }
    
    /// <summary>
    /// Full set of offered conditions built once at initialization; ConditionList is always derived
    /// from it, never the other way round.
    /// </summary>
    DropdownItem<EOTransportRuleExceptCondition>[] AllConditions { get; set; } = [];
    /// <summary>
    /// The subset of AllConditions not yet selected, kept in AllConditions' order.
    /// </summary>
    DropdownItem<EOTransportRuleExceptCondition>[] ConditionList { get; set; } = [];

    /// <summary>
    /// The selection must be non-null, since Value is read directly and a null argument throws
    /// InvalidOperationException.
    /// </summary>
    private void ConditionSelected(EOTransportRuleExceptCondition? selection) {
        _selectedConditions.Add(selection.Value);
        
        // Recomputed from AllConditions instead of removing one item, so order stays stable: with
        // AllConditions [A, B, C] and B now selected, ConditionList becomes [A, C].
        ConditionList = AllConditions.Where(x => !_selectedConditions.Contains(x.Key)).ToArray();
        _selectedCondition = default;
        
        // Forces a re-render so the newly selected condition and the shortened dropdown appear
        // together.
        StateHasChanged();
    }
    
    /// <summary>
    /// True exactly when the condition is in the selected set.
    /// </summary>
    private bool ConditionVisible(EOTransportRuleExceptCondition condition) {
        if (_selectedConditions.Contains(condition)) return true;
        
        return false;
    }
    
    /// <summary>
    /// Removing a condition puts it back into the dropdown at its original position; this method
    /// itself leaves the Model's fields unchanged.
    /// </summary>
    private void ConditionDeleted(EOTransportRuleExceptCondition condition) {
        _selectedConditions.Remove(condition);
        ConditionList = AllConditions.Where(x => !_selectedConditions.Contains(x.Key)).ToArray();
        
        StateHasChanged();
    }

    /// <summary>
    /// If either step throws, the error is toasted and rendering continues with whatever state was
    /// reached: for example, a failure partway through InitConditions leaves ConditionList equal to
    /// AllConditions while _selectedConditions already holds the conditions added before the
    /// failure.
    /// </summary>
    protected override async Task OnInitializedAsync() {
        try {
            InitDropDownEnum();
            InitConditions();
        }
        catch (Exception e) {
            await ErrorHelper.ToastError(JS, e);
        }
    }

    /// <summary>
    /// Each condition is pre-selected from a presence test on the Model: a Length above zero, a
    /// non-empty string, a non-null value or a true flag, depending on the field; a condition whose
    /// test fails simply stays in the dropdown.
    /// </summary>
    private void InitConditions()
    {
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfFrom, Model.ExceptIfFrom.Length > 0);
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfFromScope,Model.ExceptIfFromScope != null);
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfFromMemberOf,Model.ExceptIfFromMemberOf.Length > 0);
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfFromAddressContainsWords,!string.IsNullOrEmpty(Model.ExceptIfFromAddressContainsWords));
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfFromAddressMatchesPatterns,!string.IsNullOrEmpty(Model.ExceptIfFromAddressMatchesPatterns));
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfSenderInRecipientList,Model.ExceptIfSenderInRecipientList != null);
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfSenderADAttributeContainsWords,Model.ExceptIfSenderADAttributeContainsWords.Length > 0);
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfSenderADAttributeMatchesPatterns,Model.ExceptIfSenderADAttributeMatchesPatterns.Length > 0);
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfSenderIpRanges,!string.IsNullOrEmpty(Model.ExceptIfSenderIpRanges));
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfSenderDomainIs,!string.IsNullOrEmpty(Model.ExceptIfSenderDomainIs));
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfSentTo,Model.ExceptIfSentTo.Length > 0);
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfSentToScope,Model.ExceptIfSentToScope != null);
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfSentToMemberOf,Model.ExceptIfSentToMemberOf.Length > 0);
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfRecipientAddressContainsWords,!string.IsNullOrEmpty(Model.ExceptIfRecipientAddressContainsWords));
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfRecipientAddressMatchesPatterns,!string.IsNullOrEmpty(Model.ExceptIfRecipientAddressMatchesPatterns));
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfRecipientInSenderList,Model.ExceptIfRecipientInSenderList != null);
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfRecipientADAttributeContainsWords,Model.ExceptIfRecipientADAttributeContainsWords.Length > 0);
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfRecipientADAttributeMatchesPatterns,Model.ExceptIfRecipientADAttributeMatchesPatterns.Length > 0);
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfRecipientDomainIs,!string.IsNullOrEmpty(Model.ExceptIfRecipientDomainIs));
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfSubjectContainsWords,!string.IsNullOrEmpty(Model.ExceptIfSubjectContainsWords));
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfSubjectMatchesPatterns,!string.IsNullOrEmpty(Model.ExceptIfSubjectMatchesPatterns));
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfSubjectOrBodyContainsWords,!string.IsNullOrEmpty(Model.ExceptIfSubjectOrBodyContainsWords));
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfSubjectOrBodyMatchesPatterns,!string.IsNullOrEmpty(Model.ExceptIfSubjectOrBodyMatchesPatterns));
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfAttachmentContainsWords,!string.IsNullOrEmpty(Model.ExceptIfAttachmentContainsWords));
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfAttachmentMatchesPatterns,!string.IsNullOrEmpty(Model.ExceptIfAttachmentMatchesPatterns));
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfAttachmentNameMatchesPatterns,!string.IsNullOrEmpty(Model.ExceptIfAttachmentNameMatchesPatterns));
        // Flag conditions like this one are selected only when the flag is true; false counts as
        // absent.
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfAttachmentIsUnsupported,Model.ExceptIfAttachmentIsUnsupported);
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfAttachmentExtensionMatchesWords,!string.IsNullOrEmpty(Model.ExceptIfAttachmentExtensionMatchesWords));
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfAttachmentSizeOver,Model.ExceptIfAttachmentSizeOver != null);
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfAttachmentProcessingLimitExceeded,Model.ExceptIfAttachmentProcessingLimitExceeded);
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfAttachmentHasExecutableContent,Model.ExceptIfAttachmentHasExecutableContent);
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfAttachmentIsPasswordProtected,Model.ExceptIfAttachmentIsPasswordProtected);
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfAttachmentPropertyContainsWords,Model.ExceptIfAttachmentPropertyContainsWords.Length > 0);
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfAnyOfRecipientAddressContainsWords,!string.IsNullOrEmpty(Model.ExceptIfAnyOfRecipientAddressContainsWords));
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfAnyOfRecipientAddressMatchesPatterns,!string.IsNullOrEmpty(Model.ExceptIfAnyOfRecipientAddressMatchesPatterns));
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfMessageContainsDataClassifications,Model.ExceptIfMessageContainsDataClassifications.Length > 0);
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfAnyOfToHeader,Model.ExceptIfAnyOfToHeader.Length > 0);
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfAnyOfToHeaderMemberOf,Model.ExceptIfAnyOfToHeaderMemberOf.Length > 0);
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfAnyOfCcHeader,Model.ExceptIfAnyOfCcHeader.Length > 0);
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfAnyOfCcHeaderMemberOf,Model.ExceptIfAnyOfCcHeaderMemberOf.Length > 0);
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfAnyOfToCcHeader,Model.ExceptIfAnyOfToCcHeader.Length > 0);
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfAnyOfToCcHeaderMemberOf,Model.ExceptIfAnyOfToCcHeaderMemberOf.Length > 0);
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfMessageSizeOver,Model.ExceptIfMessageSizeOver != null);
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfContentCharacterSetContainsWords,!string.IsNullOrEmpty(Model.ExceptIfContentCharacterSetContainsWords));
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfSenderManagementRelationship,Model.ExceptIfSenderManagementRelationship != null);
        // Both member lists must be non-empty; a rule with only one of them filled leaves this
        // condition unselected.
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfBetweenMember,Model.ExceptIfBetweenMemberOf1.Length > 0 && Model.ExceptIfBetweenMemberOf2.Length > 0);
        // Requires both the evaluated-user value and at least one manager address.
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfManagerForEvaluatedUser,Model.ExceptIfManagerForEvaluatedUser != null && Model.ExceptIfManagerAddresses.Length > 0);
        // The property pattern matches only when both the attribute and the operator are non-null.
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfADComparison,Model is { ExceptIfADComparisonAttribute: not null, ExceptIfADComparisonOperator: not null });
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfMessageTypeMatches,Model.ExceptIfMessageTypeMatches != null);
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfHasClassification, !string.IsNullOrEmpty(Model.ExceptIfHasClassification));
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfHasNoClassification,Model.ExceptIfHasNoClassification);
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfSCLOver,Model.ExceptIfSCLOver != null);
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfWithImportance,Model.ExceptIfWithImportance != null);
        // Needs both the header name and its words; the next line applies the same two-part rule
        // to the pattern-based header condition.
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfHeaderContainsMessageHeader,Model is { ExceptIfHeaderContainsMessageHeader: not null, ExceptIfHeaderContainsWords: not null });
        SelectConditionIfNotNull(EOTransportRuleExceptCondition.ExceptIfHeaderMatchesMessageHeader,Model is { ExceptIfHeaderMatchesMessageHeader: not null, ExceptIfHeaderMatchesPatterns: not null });
        // Same filter as in ConditionSelected and ConditionDeleted, applied once after all
        // pre-selections so the dropdown excludes every condition already present in the Model.
        ConditionList = AllConditions.Where(x => _selectedConditions.Contains(x.Key) == false).ToArray();
        
        StateHasChanged();
    }

    /// <summary>
    /// Adds the condition only when exists is true, with the caller computing the presence test;
    /// calling it again for a condition already in the set changes nothing.
    /// </summary>
    private void SelectConditionIfNotNull(EOTransportRuleExceptCondition condition, bool exists) {
        if (exists) _selectedConditions.Add(condition);
    }
    
    /// <summary>
    /// Takes every enum value except None; when IsGlobal is true, a value must also appear in
    /// GlobalTransportRuleAllowedOptions.ExceptConditions. Each label is looked up in ConditionLoc
    /// by the value's name from the "G" format, so ExceptIfFrom is labelled by
    /// ConditionLoc["ExceptIfFrom"].
    /// </summary>
    private void InitDropDownEnum() {
        AllConditions = Enum.GetValues(typeof(EOTransportRuleExceptCondition))
            .Cast<EOTransportRuleExceptCondition>()
            .Where(item => item != EOTransportRuleExceptCondition.None && (!IsGlobal || GlobalTransportRuleAllowedOptions.ExceptConditions.Contains(item)))
            .Select(item => new DropdownItem<EOTransportRuleExceptCondition>(item, (ConditionLoc[item.ToString("G")]))) 
            .ToArray();
        // Until InitConditions filters it, the dropdown offers everything, sharing the same array
        // as AllConditions.
        ConditionList = AllConditions;
    }
}
