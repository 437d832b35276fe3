/*
 * Edits the exception ("except if") conditions of a transport rule held in Rule. OnInitialized
 * copies recipient lists, the SCL level and the sizes from Rule into private fields that the form
 * edits, then runs the base initialization. The Get*Conditions overrides each check one group of
 * Rule's ExceptIf* properties and return the conditions already in use, and InitializeConditions
 * collects GetConditions into SelectedConditions. Edits reach Rule only when PopulateModel writes
 * the fields back, converting lists to arrays, the SCL enum to int and sizes from KB to bytes.
 */
using System.Collections.Generic;
using System.Linq;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.TransportRules;

public partial class ExceptConditionsSection : ConditionsBaseSection
{
    /// <summary>
    /// The set of exception conditions currently chosen; being a HashSet, a condition reported
    /// twice is kept once. InitializeConditions replaces the whole set rather than adding to it.
    /// </summary>
    public override HashSet<TransportRulesConditions> SelectedConditions { get; set; } = new();

    /// <summary>
    /// Working copies of Rule's ExceptIf* recipient arrays, filled by OnInitialized and written
    /// back by PopulateModel; each list maps to the ExceptIf property of the matching name.
    /// </summary>
    private List<ExchangeAccountUi> _from = new();
    private List<ExchangeAccountUi> _fromMemberOf = new();
    private List<ExchangeAccountUi> _sentTo = new();
    private List<ExchangeAccountUi> _sentToMemberOf = new();
    /// <summary>
    /// These attribute editors start null and are only read in PopulateModel, which skips any that
    /// are still null, so Rule keeps its earlier value for that property.
    /// </summary>
    private AttributesEditor<AttachmentProperties>? _attachmentProperties;
    /// <summary>
    /// Rule stores the SCL threshold as int?; it is held here as the SclLevels enum and cast in
    /// each direction, with null kept as null.
    /// </summary>
    private SclLevels? _exceptIfSCLOver;
    private AttributesEditor<ExchangeTransportRuleADComparisonAttributeEnumUi>? _recipientPropertiesContainWords;
    private AttributesEditor<ExchangeTransportRuleADComparisonAttributeEnumUi>? _recipientPropertiesMatchPatterns;
    private AttributesEditor<ExchangeTransportRuleADComparisonAttributeEnumUi>? _senderPropertiesContainWords;
    private AttributesEditor<ExchangeTransportRuleADComparisonAttributeEnumUi>? _senderPropertiesMatchPatterns;
    /// <summary>
    /// Both sizes are held in KB for editing; Rule stores bytes, so OnInitialized converts with
    /// ToKb and PopulateModel converts back with ToBytes.
    /// </summary>
    private long? _attachmentSize;
    private long? _messageSize;

    /// <summary>
    /// Backs Rule.ExceptIfAnyOfToHeaderMemberOf, although its name lacks the "anyOf" prefix the
    /// neighbouring fields use.
    /// </summary>
    private List<ExchangeAccountUi> _toHeaderMemberOf = new();

    private List<ExchangeAccountUi> _anyOfToHeader = new();
    private List<ExchangeAccountUi> _anyOfCcHeader = new();
    private List<ExchangeAccountUi> _anyOfCcHeaderMemberOf = new();
    private List<ExchangeAccountUi> _anyOfToCcHeader = new();
    private List<ExchangeAccountUi> _anyOfToCcHeaderMemberOf = new();

    /// <summary>
    /// Pairs each on/off exception condition with the name of the TransportRuleUi boolean property
    /// behind it; nameof keeps the strings in step with renamed properties at compile time. The
    /// same booleans are also tested in GetOtherExtraConditions, GetAttachmentConditions,
    /// GetAttachmentExtraConditions and GetSenderExtraConditions.
    /// </summary>
    protected override Dictionary<TransportRulesConditions, string> BooleanProperties { get; set; } = new()
    {
        { TransportRulesConditions.SenderOverridenPolicyTip, nameof(TransportRuleUi.ExceptIfHasSenderOverride) },
        { TransportRulesConditions.AttachmentCantBeInspected, nameof(TransportRuleUi.ExceptIfAttachmentIsUnsupported) },
        { TransportRulesConditions.AttachmentNotCompleteScanning, nameof(TransportRuleUi.ExceptIfAttachmentProcessingLimitExceeded) },
        { TransportRulesConditions.AttachmentHasExecutableContent, nameof(TransportRuleUi.ExceptIfAttachmentHasExecutableContent) },
        { TransportRulesConditions.AttachmentPasswordProtected, nameof(TransportRuleUi.ExceptIfAttachmentIsPasswordProtected) },
        { TransportRulesConditions.MessageNotClassified, nameof(TransportRuleUi.ExceptIfHasNoClassification) }
    };

    /// <summary>
    /// Loads the form fields from Rule. With no Rule it returns at once, and in that case
    /// base.OnInitialized is not called either.
    /// </summary>
    protected override void OnInitialized()
    {
        if (Rule == null)
        {
            return;
        }

        // IsLoading stays true while the fields are copied and the base initialization runs, and
        // is cleared at the end.
        IsLoading = true;

        // Casting an int? to the enum keeps null as null; a number that matches no SclLevels
        // member still casts without error, since C# enum casts do not check range.
        _exceptIfSCLOver = Rule.ExceptIfSCLOver is null ? null : (SclLevels?)Rule.ExceptIfSCLOver;
        // Each ExceptIf array is turned into an editable list by ConvertToList; the five attribute
        // editors are not loaded here.
        _fromMemberOf = TransportRulesHelper.ConvertToList(Rule.ExceptIfFromMemberOf);
        _sentTo = TransportRulesHelper.ConvertToList(Rule.ExceptIfSentTo);
        _sentToMemberOf = TransportRulesHelper.ConvertToList(Rule.ExceptIfSentToMemberOf);
        _toHeaderMemberOf = TransportRulesHelper.ConvertToList(Rule.ExceptIfAnyOfToHeaderMemberOf);
        _anyOfCcHeader = TransportRulesHelper.ConvertToList(Rule.ExceptIfAnyOfCcHeader);
        _anyOfCcHeaderMemberOf = TransportRulesHelper.ConvertToList(Rule.ExceptIfAnyOfCcHeaderMemberOf);
        _anyOfToCcHeader = TransportRulesHelper.ConvertToList(Rule.ExceptIfAnyOfToCcHeader);
        _anyOfToCcHeaderMemberOf = TransportRulesHelper.ConvertToList(Rule.ExceptIfAnyOfToCcHeaderMemberOf);
        _anyOfToHeader = TransportRulesHelper.ConvertToList(Rule.ExceptIfAnyOfToHeader);
        _from = TransportRulesHelper.ConvertToList(Rule.ExceptIfFrom);
        // Rule holds byte counts; ToKb gives the KB values shown in the form, and a null size
        // stays unset.
        _attachmentSize = TransportRulesHelper.ToKb(Rule.ExceptIfAttachmentSizeOver);
        _messageSize = TransportRulesHelper.ToKb(Rule.ExceptIfMessageSizeOver);

        // Runs only after every field above has been filled from Rule.
        base.OnInitialized();

        IsLoading = false;
    }

    /// <summary>
    /// Copies the edited state back into Rule, field by field. Attribute editor values are written
    /// only when the editor exists and its condition is shown. For example, if
    /// SenderPropertiesIncludeWords is not shown, ExceptIfSenderADAttributeContainsWords keeps
    /// whatever it held before, even if the editor has data.
    /// </summary>
    public void PopulateModel()
    {
        if (Rule == null)
        {
            return;
        }

        // GetParameters is called only when both tests pass; the null check comes first, so a
        // missing editor is never dereferenced.
        if (_senderPropertiesContainWords != null && IsShown(TransportRulesConditions.SenderPropertiesIncludeWords))
        {
            Rule.ExceptIfSenderADAttributeContainsWords = _senderPropertiesContainWords.GetParameters();
        }

        if (_senderPropertiesMatchPatterns != null && IsShown(TransportRulesConditions.SenderPropertiesMatchesPatterns))
        {
            Rule.ExceptIfSenderADAttributeMatchesPatterns = _senderPropertiesMatchPatterns.GetParameters();
        }

        if (_recipientPropertiesContainWords != null && IsShown(TransportRulesConditions.RecipientPropertiesIncludeWords))
        {
            Rule.ExceptIfRecipientADAttributeContainsWords = _recipientPropertiesContainWords.GetParameters();
        }

        if (_recipientPropertiesMatchPatterns != null && IsShown(TransportRulesConditions.RecipientPropertiesMatchesPatterns))
        {
            Rule.ExceptIfRecipientADAttributeMatchesPatterns = _recipientPropertiesMatchPatterns.GetParameters();
        }

        if (_attachmentProperties != null && IsShown(TransportRulesConditions.AttachmentPropertiesIncludeWords))
        {
            Rule.ExceptIfAttachmentPropertyContainsWords = _attachmentProperties.GetParameters();
        }

        // Unlike the editors, the recipient lists are written back whether or not their condition
        // is shown, so a list emptied in the form replaces Rule's array with whatever
        // ConvertToArray returns for an empty list.
        Rule.ExceptIfFrom = TransportRulesHelper.ConvertToArray(_from);
        Rule.ExceptIfFromMemberOf = TransportRulesHelper.ConvertToArray(_fromMemberOf);
        Rule.ExceptIfSentTo = TransportRulesHelper.ConvertToArray(_sentTo);
        Rule.ExceptIfSentToMemberOf = TransportRulesHelper.ConvertToArray(_sentToMemberOf);
        Rule.ExceptIfAnyOfToHeaderMemberOf = TransportRulesHelper.ConvertToArray(_toHeaderMemberOf);
        Rule.ExceptIfAnyOfToHeader = TransportRulesHelper.ConvertToArray(_anyOfToHeader);
        Rule.ExceptIfAnyOfCcHeader = TransportRulesHelper.ConvertToArray(_anyOfCcHeader);
        Rule.ExceptIfAnyOfCcHeaderMemberOf = TransportRulesHelper.ConvertToArray(_anyOfCcHeaderMemberOf);
        Rule.ExceptIfAnyOfToCcHeader = TransportRulesHelper.ConvertToArray(_anyOfToCcHeader);
        Rule.ExceptIfAnyOfToCcHeaderMemberOf = TransportRulesHelper.ConvertToArray(_anyOfToCcHeaderMemberOf);
        // Turns the enum back into the int? Rule stores; no selection gives null.
        Rule.ExceptIfSCLOver = _exceptIfSCLOver is null ? null : (int?)_exceptIfSCLOver;

        // Converts the KB values back to bytes, so ToKb and ToBytes must stay inverses or saved
        // sizes drift on each round trip.
        Rule.ExceptIfAttachmentSizeOver = TransportRulesHelper.ToBytes(_attachmentSize);
        Rule.ExceptIfMessageSizeOver = TransportRulesHelper.ToBytes(_messageSize);

    }

    /// <summary>
    /// Rebuilds SelectedConditions from GetConditions; ToHashSet drops any condition returned more
    /// than once.
    /// </summary>
    protected override void InitializeConditions()
    {
        SelectedConditions = GetConditions().ToHashSet();
    }

    /// <summary>
    /// Takes the base item list and removes ApplyToAll, so it is never offered as an exception
    /// condition; every other item keeps its base order.
    /// </summary>
    protected override DropdownItem<TransportRulesConditions>[] GetItems()
    {
        return base.GetItems()
            .Where(i => i.Key != TransportRulesConditions.ApplyToAll)
            .ToArray();
    }

    /// <summary>
    /// Like every Get*Conditions override below, this returns an empty list when Rule is null and
    /// otherwise adds one condition for each matching ExceptIf property that holds a value.
    /// </summary>
    protected override List<TransportRulesConditions> GetOtherConditions()
    {
        List<TransportRulesConditions> results = new();

        if (Rule == null)
        {
            return results;
        }

        // Strings count as set only when non-null and non-empty, so "" does not select the
        // condition.
        if (!string.IsNullOrEmpty(Rule.ExceptIfContentCharacterSetContainsWords))
        {
            results.Add(TransportRulesConditions.CharacterSetNameIncludesWords);
        }

        if (Rule.ExceptIfSenderManagementRelationship.HasValue)
        {
            results.Add(TransportRulesConditions.SenderRelationshipToRecipient);
        }

        // The compare condition needs both the attribute and the operator; with only one of them
        // set, it is not reported.
        if (Rule.ExceptIfADComparisonAttribute.HasValue)
        {
            if (Rule.ExceptIfADComparisonOperator.HasValue)
            {
                results.Add(TransportRulesConditions.SenderRecipientPropertyCompare);
            }
        }

        if (Rule.ExceptIfMessageTypeMatches.HasValue)
        {
            results.Add(TransportRulesConditions.MessageType);
        }

        return results;
    }

    /// <summary>
    /// Returns the group-membership and manager conditions found in Rule.
    /// </summary>
    protected override List<TransportRulesConditions> GetMembersConditions()
    {
        List<TransportRulesConditions> results = new();

        if (Rule == null)
        {
            return results;
        }

        // Either of the two "between members of" lists being non-empty is enough; a null list and
        // an empty list are both treated as unset.
        if ((Rule.ExceptIfBetweenMemberOf1 != null && Rule.ExceptIfBetweenMemberOf1.Any()) || (Rule.ExceptIfBetweenMemberOf2 != null && Rule.ExceptIfBetweenMemberOf2.Any()))
        {
            results.Add(TransportRulesConditions.MessageBetweenGroupMembers);
        }

        if (Rule.ExceptIfManagerAddresses != null && Rule.ExceptIfManagerAddresses.Any())
        {
            results.Add(TransportRulesConditions.SenderRecipientManager);
        }

        return results;
    }

    /// <summary>
    /// Returns the classification, SCL, importance and header conditions found in Rule.
    /// </summary>
    protected override List<TransportRulesConditions> GetOtherExtraConditions()
    {
        List<TransportRulesConditions> results = new();

        if (Rule == null)
        {
            return results;
        }

        // ExceptIfHasClassification counts as set when it is merely non-null, while
        // ExceptIfHasNoClassification is a boolean that must be true.
        if (Rule.ExceptIfHasClassification != null)
        {
            results.Add(TransportRulesConditions.MessageClassified);
        }

        if (Rule.ExceptIfHasNoClassification)
        {
            results.Add(TransportRulesConditions.MessageNotClassified);
        }

        // Any SCL value, including 0, selects this condition, because only HasValue is checked.
        if (Rule.ExceptIfSCLOver.HasValue)
        {
            results.Add(TransportRulesConditions.MessageSclGreaterOrEqual);
        }

        if (Rule.ExceptIfWithImportance.HasValue)
        {
            results.Add(TransportRulesConditions.MessageImportance);
        }

        // A header condition needs both the header name and the words or patterns; if either
        // string is empty, the condition is left out.
        if (!string.IsNullOrEmpty(Rule.ExceptIfHeaderContainsWords) && !string.IsNullOrEmpty(Rule.ExceptIfHeaderContainsMessageHeader))
        {
            results.Add(TransportRulesConditions.HeaderIncludesWords);
        }

        if (!string.IsNullOrEmpty(Rule.ExceptIfHeaderMatchesPatterns) && !string.IsNullOrEmpty(Rule.ExceptIfHeaderMatchesMessageHeader))
        {
            results.Add(TransportRulesConditions.HeaderMatchesPatterns);
        }

        return results;
    }

    /// <summary>
    /// Returns the To and CC person and group-member conditions; the remaining header conditions
    /// are in GetMessageExtraConditions.
    /// </summary>
    protected override List<TransportRulesConditions> GetMessageConditions()
    {
        List<TransportRulesConditions> results = new();

        if (Rule == null)
        {
            return results;
        }

        if (Rule.ExceptIfAnyOfToHeader != null && Rule.ExceptIfAnyOfToHeader.Any())
        {
            results.Add(TransportRulesConditions.MessageToContainsPerson);
        }

        if (Rule.ExceptIfAnyOfToHeaderMemberOf != null && Rule.ExceptIfAnyOfToHeaderMemberOf.Any())
        {
            results.Add(TransportRulesConditions.MessageToContainsGroupMember);
        }

        if (Rule.ExceptIfAnyOfCcHeader != null && Rule.ExceptIfAnyOfCcHeader.Any())
        {
            results.Add(TransportRulesConditions.MessageCCContainsPerson);
        }

        return results;
    }

    /// <summary>
    /// Returns the remaining CC and To-or-CC conditions and the message size condition found in
    /// Rule.
    /// </summary>
    protected override List<TransportRulesConditions> GetMessageExtraConditions()
    {
        List<TransportRulesConditions> results = new();

        if (Rule == null)
        {
            return results;
        }

        if (Rule.ExceptIfAnyOfCcHeaderMemberOf != null && Rule.ExceptIfAnyOfCcHeaderMemberOf.Any())
        {
            results.Add(TransportRulesConditions.MessageCCContainsGroupMember);
        }

        if (Rule.ExceptIfAnyOfToCcHeader != null && Rule.ExceptIfAnyOfToCcHeader.Any())
        {
            results.Add(TransportRulesConditions.MessageCCorToContainsPerson);
        }

        if (Rule.ExceptIfAnyOfToCcHeaderMemberOf != null && Rule.ExceptIfAnyOfToCcHeaderMemberOf.Any())
        {
            results.Add(TransportRulesConditions.MessageCCorToContainsGroupMember);
        }

        // A size of 0 bytes still counts as set, because only HasValue is checked.
        if (Rule.ExceptIfMessageSizeOver.HasValue)
        {
            results.Add(TransportRulesConditions.MessageSizeGreaterOrEqual);
        }

        return results;
    }

    /// <summary>
    /// Returns the attachment word, pattern, unsupported and name-pattern conditions; the other
    /// attachment conditions are checked in GetAttachmentExtraConditions.
    /// </summary>
    protected override List<TransportRulesConditions> GetAttachmentConditions()
    {
        List<TransportRulesConditions> results = new();

        if (Rule == null)
        {
            return results;
        }

        if (!string.IsNullOrEmpty(Rule.ExceptIfAttachmentContainsWords))
        {
            results.Add(TransportRulesConditions.AttachmentIncludesWords);
        }

        if (!string.IsNullOrEmpty(Rule.ExceptIfAttachmentMatchesPatterns))
        {
            results.Add(TransportRulesConditions.AttachmentMatchesPatterns);
        }

        // A true boolean selects the condition; false cannot be told apart from unset, so such a
        // condition appears only when the flag is on.
        if (Rule.ExceptIfAttachmentIsUnsupported)
        {
            results.Add(TransportRulesConditions.AttachmentCantBeInspected);
        }

        if (!string.IsNullOrEmpty(Rule.ExceptIfAttachmentNameMatchesPatterns))
        {
            results.Add(TransportRulesConditions.AttachmentNameMatchesPatterns);
        }

        return results;
    }

    /// <summary>
    /// Returns the extension, size, scanning-limit, executable, password and property conditions
    /// found in Rule.
    /// </summary>
    protected override List<TransportRulesConditions> GetAttachmentExtraConditions()
    {
        List<TransportRulesConditions> results = new();

        if (Rule == null)
        {
            return results;
        }

        if (!string.IsNullOrEmpty(Rule.ExceptIfAttachmentExtensionMatchesWords))
        {
            results.Add(TransportRulesConditions.AttachmentExtensionIncludesWords);
        }

        if (Rule.ExceptIfAttachmentSizeOver.HasValue)
        {
            results.Add(TransportRulesConditions.AttachmentSizeGreaterOrEqual);
        }

        if (Rule.ExceptIfAttachmentProcessingLimitExceeded)
        {
            results.Add(TransportRulesConditions.AttachmentNotCompleteScanning);
        }

        if (Rule.ExceptIfAttachmentHasExecutableContent)
        {
            results.Add(TransportRulesConditions.AttachmentHasExecutableContent);
        }

        if (Rule.ExceptIfAttachmentIsPasswordProtected)
        {
            results.Add(TransportRulesConditions.AttachmentPasswordProtected);
        }

        // Attachment property words count only when the collection exists and has at least one
        // entry.
        if (Rule.ExceptIfAttachmentPropertyContainsWords != null && Rule.ExceptIfAttachmentPropertyContainsWords.Any())
        {
            results.Add(TransportRulesConditions.AttachmentPropertiesIncludeWords);
        }

        return results;
    }

    /// <summary>
    /// Returns each subject and subject-or-body condition whose ExceptIf string is non-empty.
    /// </summary>
    protected override List<TransportRulesConditions> GetSubjectConditions()
    {
        List<TransportRulesConditions> results = new();

        if (Rule == null)
        {
            return results;
        }

        if (!string.IsNullOrEmpty(Rule.ExceptIfSubjectContainsWords))
        {
            results.Add(TransportRulesConditions.SubjectContainsWords);
        }

        if (!string.IsNullOrEmpty(Rule.ExceptIfSubjectMatchesPatterns))
        {
            results.Add(TransportRulesConditions.SubjectMatchesPatterns);
        }

        if (!string.IsNullOrEmpty(Rule.ExceptIfSubjectOrBodyContainsWords))
        {
            results.Add(TransportRulesConditions.SubjectOrBodyContainsWords);
        }

        if (!string.IsNullOrEmpty(Rule.ExceptIfSubjectOrBodyMatchesPatterns))
        {
            results.Add(TransportRulesConditions.SubjectOrBodyMatchesPatterns);
        }

        return results;
    }

    /// <summary>
    /// Returns the recipient person, location, group-member and address conditions found in Rule.
    /// </summary>
    protected override List<TransportRulesConditions> GetRecipientConditions()
    {
        List<TransportRulesConditions> results = new();

        if (Rule == null)
        {
            return results;
        }

        if (Rule.ExceptIfSentTo != null && Rule.ExceptIfSentTo.Any())
        {
            results.Add(TransportRulesConditions.RecipientIsPerson);
        }

        // A recipient scope counts as soon as it has a value, whatever that value is.
        if (Rule.ExceptIfSentToScope.HasValue)
        {
            results.Add(TransportRulesConditions.RecipientIsLocated);
        }

        if (Rule.ExceptIfSentToMemberOf != null && Rule.ExceptIfSentToMemberOf.Any())
        {
            results.Add(TransportRulesConditions.RecipientIsGroupMember);
        }

        if (!string.IsNullOrEmpty(Rule.ExceptIfRecipientAddressContainsWords))
        {
            results.Add(TransportRulesConditions.RecipientAddressIncludesWords);
        }

        if (!string.IsNullOrEmpty(Rule.ExceptIfRecipientAddressMatchesPatterns))
        {
            results.Add(TransportRulesConditions.RecipientAddressMatchesPatterns);
        }

        return results;
    }

    /// <summary>
    /// Returns the supervision-list, recipient property, domain and any-recipient-address
    /// conditions found in Rule.
    /// </summary>
    protected override List<TransportRulesConditions> GetRecipientExtraConditions()
    {
        List<TransportRulesConditions> results = new();

        if (Rule == null)
        {
            return results;
        }

        // ExceptIfRecipientInSenderList is tested with HasValue only, so any stored value selects
        // RecipientInSupervisionList.
        if (Rule.ExceptIfRecipientInSenderList.HasValue)
        {
            results.Add(TransportRulesConditions.RecipientInSupervisionList);
        }

        if (Rule.ExceptIfRecipientADAttributeContainsWords != null && Rule.ExceptIfRecipientADAttributeContainsWords.Any())
        {
            results.Add(TransportRulesConditions.RecipientPropertiesIncludeWords);
        }

        if (Rule.ExceptIfRecipientADAttributeMatchesPatterns != null && Rule.ExceptIfRecipientADAttributeMatchesPatterns.Any())
        {
            results.Add(TransportRulesConditions.RecipientPropertiesMatchesPatterns);
        }

        if (!string.IsNullOrEmpty(Rule.ExceptIfRecipientDomainIs))
        {
            results.Add(TransportRulesConditions.RecipientDomain);
        }

        if (!string.IsNullOrEmpty(Rule.ExceptIfAnyOfRecipientAddressContainsWords))
        {
            results.Add(TransportRulesConditions.AnyRecipientAddressIncludesWords);
        }

        if (!string.IsNullOrEmpty(Rule.ExceptIfAnyOfRecipientAddressMatchesPatterns))
        {
            results.Add(TransportRulesConditions.AnyRecipientAddressMatchesPatterns);
        }

        return results;
    }

    /// <summary>
    /// Returns the sender person, location, group-member and address-word conditions found in Rule.
    /// </summary>
    protected override List<TransportRulesConditions> GetSenderConditions()
    {
        List<TransportRulesConditions> results = new();

        if (Rule == null)
        {
            return results;
        }

        if (Rule.ExceptIfFrom != null && Rule.ExceptIfFrom.Any())
        {
            results.Add(TransportRulesConditions.SenderIsPerson);
        }

        if (Rule.ExceptIfFromScope.HasValue)
        {
            results.Add(TransportRulesConditions.SenderIsLocated);
        }

        if (Rule.ExceptIfFromMemberOf != null && Rule.ExceptIfFromMemberOf.Any())
        {
            results.Add(TransportRulesConditions.SenderIsGroupMember);
        }

        if (!string.IsNullOrEmpty(Rule.ExceptIfFromAddressContainsWords))
        {
            results.Add(TransportRulesConditions.SenderAddressIncludesWords);
        }

        return results;
    }

    /// <summary>
    /// Returns the remaining sender conditions: address patterns, property words and patterns, the
    /// policy-tip override and the sender domain.
    /// </summary>
    protected override List<TransportRulesConditions> GetSenderExtraConditions()
    {
        List<TransportRulesConditions> results = new();

        if (Rule == null)
        {
            return results;
        }

        if (!string.IsNullOrEmpty(Rule.ExceptIfFromAddressMatchesPatterns))
        {
            results.Add(TransportRulesConditions.SenderAddressMatchesPatterns);
        }

        if (Rule.ExceptIfSenderADAttributeContainsWords != null && Rule.ExceptIfSenderADAttributeContainsWords.Any())
        {
            results.Add(TransportRulesConditions.SenderPropertiesIncludeWords);
        }

        if (Rule.ExceptIfSenderADAttributeMatchesPatterns != null && Rule.ExceptIfSenderADAttributeMatchesPatterns.Any())
        {
            results.Add(TransportRulesConditions.SenderPropertiesMatchesPatterns);
        }

        // The sender-override flag is one of the BooleanProperties entries, so it is reported only
        // when true.
        if (Rule.ExceptIfHasSenderOverride)
        {
            results.Add(TransportRulesConditions.SenderOverridenPolicyTip);
        }

        if (!string.IsNullOrEmpty(Rule.ExceptIfSenderDomainIs))
        {
            results.Add(TransportRulesConditions.SenderDomain);
        }

        return results;
    }
}
