/*
 * Carries a full transport rule as one flat property set: general settings, then ApplyIf
 * conditions, then Action properties, then ExceptIf exceptions that repeat every condition with
 * the same name suffix and type. Account lists are ExchangeAccountUi arrays, attribute lists are
 * TransportRulePropertyParameter arrays, and most word and pattern lists are single strings.
 * Nullable value types let a condition or action stay unset, while plain bool properties default
 * to false.
 */
namespace TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;

using System;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization;

public class TransportRuleUi
{
    /// <summary>
    /// Id is a non-nullable Guid, so a new instance holds Guid.Empty until assigned; Identity and
    /// Name are separate strings and no link between them is enforced here.
    /// </summary>
    public Guid Id { get; set; }
    public string Identity { get; set; }
    public string Name { get; set; }
    /// <summary>
    /// Id, Identity, Name, Priority and Enabled match TransportRuleRow's members by name and type,
    /// so a row can be filled by copying those five.
    /// </summary>
    public int Priority { get; set; }
    public bool Enabled { get; set; }
    public string Comments { get; set; }
    /// <summary>
    /// These general settings are nullable enums or nullable dates, so null stays distinct from an
    /// enum's zero member or any date; nothing here checks that ActivationDate comes before
    /// ExpiryDate.
    /// </summary>
    public ExchangeTransportRuleSetAuditSeverityEnumUi? SetAuditSeverity { get; set; }
    public ExchangeTransportRuleModeEnumUi? Mode { get; set; }
    public DateTime? ActivationDate { get; set; }
    public DateTime? ExpiryDate { get; set; }
    public bool StopRuleProcessing { get; set; }
    public ExchangeTransportRuleErrorActionModeEnumUi? RuleErrorAction { get; set; }
    public ExchangeTransportRuleSenderAddressLocationEnumUi? SenderAddressLocation { get; set; }
    /// <summary>
    /// Sender conditions pair account arrays with a nullable scope enum; a null array and an empty
    /// array are both possible, and this type does not treat them differently.
    /// </summary>
    public ExchangeAccountUi[] ApplyIfFrom { get; set; }
    public ExchangeTransportRuleFromScopeEnumUi? ApplyIfFromScope { get; set; }
    public ExchangeAccountUi[] ApplyIfFromMemberOf { get; set; }
    /// <summary>
    /// Words and patterns are carried as one string each rather than as arrays, so any splitting
    /// into separate entries happens outside this type.
    /// </summary>
    public string ApplyIfFromAddressContainsWords { get; set; }
    public string ApplyIfFromAddressMatchesPatterns { get; set; }
    /// <summary>
    /// Each entry gives a Name and Value with an int Id, so one attribute condition can hold
    /// several attribute checks.
    /// </summary>
    public TransportRulePropertyParameter[] ApplyIfSenderADAttributeContainsWords { get; set; }
    public TransportRulePropertyParameter[] ApplyIfSenderADAttributeMatchesPatterns { get; set; }
    /// <summary>
    /// Plain bool conditions such as this default to false, and false cannot be told apart from a
    /// condition that was never set, unlike the nullable ones.
    /// </summary>
    public bool ApplyIfHasSenderOverride { get; set; }
    public string ApplyIfSenderIpRanges { get; set; }
    public string ApplyIfSenderDomainIs { get; set; }
    public ExchangeAccountUi[] ApplyIfSentTo { get; set; }
    public ExchangeTransportRuleSentToScopeEnumUi? ApplyIfSentToScope { get; set; }
    public ExchangeAccountUi[] ApplyIfSentToMemberOf { get; set; }

    public string ApplyIfRecipientAddressContainsWords { get; set; }
    public string ApplyIfRecipientAddressMatchesPatterns { get; set; }
    public ExchangeTransportRuleSenderRecipientSupervisionListEnumUi? ApplyIfRecipientInSenderList { get; set; }
    public TransportRulePropertyParameter[] ApplyIfRecipientADAttributeContainsWords { get; set; }
    public TransportRulePropertyParameter[] ApplyIfRecipientADAttributeMatchesPatterns { get; set; }
    public string ApplyIfRecipientDomainIs { get; set; }
    public string ApplyIfSubjectContainsWords { get; set; }
    public string ApplyIfSubjectMatchesPatterns { get; set; }
    public string ApplyIfSubjectOrBodyContainsWords { get; set; }
    public string ApplyIfSubjectOrBodyMatchesPatterns { get; set; }
    public string ApplyIfAttachmentContainsWords { get; set; }
    public string ApplyIfAttachmentMatchesPatterns { get; set; }
    public bool ApplyIfAttachmentIsUnsupported { get; set; }
    public string ApplyIfAttachmentNameMatchesPatterns { get; set; }
    public string ApplyIfAttachmentExtensionMatchesWords { get; set; }
    /// <summary>
    /// Size thresholds are nullable long values, so null leaves the condition unset while zero is a
    /// real threshold; this type does not fix the unit.
    /// </summary>
    public long? ApplyIfAttachmentSizeOver { get; set; }
    public bool ApplyIfAttachmentProcessingLimitExceeded { get; set; }
    public bool ApplyIfAttachmentHasExecutableContent { get; set; }
    public bool ApplyIfAttachmentIsPasswordProtected { get; set; }
    public TransportRulePropertyParameter[] ApplyIfAttachmentPropertyContainsWords { get; set; }
    public string ApplyIfAnyOfRecipientAddressContainsWords { get; set; }
    public string ApplyIfAnyOfRecipientAddressMatchesPatterns { get; set; }
    /// <summary>
    /// Data classification conditions hold TransportSensitiveInfoParameter entries rather than
    /// accounts or plain strings.
    /// </summary>
    public TransportSensitiveInfoParameter[] ApplyIfMessageContainsDataClassifications { get; set; }
    public ExchangeAccountUi[] ApplyIfAnyOfToHeader { get; set; }
    public ExchangeAccountUi[] ApplyIfAnyOfToHeaderMemberOf { get; set; }
    public ExchangeAccountUi[] ApplyIfAnyOfCcHeader { get; set; }
    public ExchangeAccountUi[] ApplyIfAnyOfCcHeaderMemberOf { get; set; }
    public ExchangeAccountUi[] ApplyIfAnyOfToCcHeader { get; set; }
    public ExchangeAccountUi[] ApplyIfAnyOfToCcHeaderMemberOf { get; set; }

    public long? ApplyIfMessageSizeOver { get; set; }
    public string ApplyIfContentCharacterSetContainsWords { get; set; }
    public ExchangeTransportRuleSenderManagementRelationshipEnumUi? ApplyIfSenderManagementRelationship { get; set; }
    /// <summary>
    /// The two BetweenMemberOf arrays are independent properties; nothing here keeps them filled
    /// together.
    /// </summary>
    public ExchangeAccountUi[] ApplyIfBetweenMemberOf1 { get; set; }
    public ExchangeAccountUi[] ApplyIfBetweenMemberOf2 { get; set; }
    public ExchangeTransportRuleManagerForEvaluatedUserEnumUi? ApplyIfManagerForEvaluatedUser { get; set; }
    public ExchangeAccountUi[] ApplyIfManagerAddresses { get; set; }
    public ExchangeTransportRuleADComparisonAttributeEnumUi? ApplyIfADComparisonAttribute { get; set; }
    public ExchangeTransportRuleADComparisonOperatorEnumUi? ApplyIfADComparisonOperator { get; set; }
    public ExchangeTransportRuleMessageTypeMatchesEnumUi? ApplyIfMessageTypeMatches { get; set; }
    public string ApplyIfHasClassification { get; set; }
    public bool ApplyIfHasNoClassification { get; set; }
    /// <summary>
    /// SCL thresholds are nullable int values, so zero is a real value distinct from null.
    /// </summary>
    public int? ApplyIfSCLOver { get; set; }
    public ExchangeTransportRuleWithImportanceEnumUi? ApplyIfWithImportance { get; set; }
    /// <summary>
    /// Header conditions split into a header-name string and a words or patterns string; this type
    /// does not require the two of a pair to be set together.
    /// </summary>
    public string ApplyIfHeaderContainsMessageHeader { get; set; }
    public string ApplyIfHeaderContainsWords { get; set; }
    public string ApplyIfHeaderMatchesMessageHeader { get; set; }
    public string ApplyIfHeaderMatchesPatterns { get; set; }
    /// <summary>
    /// Action properties start here; several can be set at once, and this type forbids no
    /// combination, such as deleting a message while also redirecting it.
    /// </summary>
    public ExchangeAccountUi[] ActionModerateMessageByUser { get; set; }
    public bool ActionModerateMessageByManager { get; set; }
    public ExchangeAccountUi[] ActionRedirectMessageTo { get; set; }
    public string ActionRejectMessageReasonText { get; set; }
    public string ActionRejectMessageEnhancedStatusCode { get; set; }
    public bool ActionDeleteMessage { get; set; }
    public ExchangeAccountUi[] ActionBlindCopyTo { get; set; }
    public ExchangeAccountUi[] ActionAddToRecipients { get; set; }
    public ExchangeAccountUi[] ActionCopyTo { get; set; }
    public ExchangeTransportRuleAddManagerAsRecipientTypeEnumUi? ActionAddManagerAsRecipientType { get; set; }
    public string ActionRemoveHeader { get; set; }
    /// <summary>
    /// Header name and value are separate strings, so setting one without the other can be
    /// represented.
    /// </summary>
    public string ActionSetHeaderName { get; set; }
    public string ActionSetHeaderValue { get; set; }
    public string ActionApplyClassification { get; set; }
    /// <summary>
    /// Like the SCL conditions, ActionSetSCL is a nullable int, so null means no SCL action while
    /// zero is a value to apply.
    /// </summary>
    public int? ActionSetSCL { get; set; }
    public string ActionApplyRightsProtectionTemplate { get; set; }
    public bool ActionRouteMessageOutboundRequireTls { get; set; }
    public string ActionPrependSubjectPrefix { get; set; }
    /// <summary>
    /// Disclaimer location and fallback action are nullable enums, kept apart from the disclaimer
    /// text string, so any of the three can be set alone.
    /// </summary>
    public ExchangeTransportRuleDisclaimerLocationEnumUi? ActionHtmlDisclaimerLocation { get; set; }
    public ExchangeTransportRuleDisclaimerFallbackActionEnumUi? ActionHtmlDisclaimerFallbackAction { get; set; }
    public string ActionHtmlDisclaimerText { get; set; }
    public ExchangeTransportRuleNotifySenderEnumUi? ActionNotifySender { get; set; }

    /// <summary>
    /// ActionGenerateIncidentReport is a single account, not an array like the other account
    /// properties, while ActionIncidentReportContent is a string array.
    /// </summary>
    public ExchangeAccountUi ActionGenerateIncidentReport { get; set; }
    public string[] ActionIncidentReportContent { get; set; }
    public string ActionGenerateNotification { get; set; }
    /// <summary>
    /// Exceptions start here and repeat each ApplyIf condition in the same order with the same
    /// type, so adding a condition to one list and not the other breaks that mirroring.
    /// </summary>
    public ExchangeAccountUi[] ExceptIfFrom { get; set; }
    public ExchangeTransportRuleFromScopeEnumUi? ExceptIfFromScope { get; set; }
    public ExchangeAccountUi[] ExceptIfFromMemberOf { get; set; }
    public string ExceptIfFromAddressContainsWords { get; set; }
    public string ExceptIfFromAddressMatchesPatterns { get; set; }
    public TransportRulePropertyParameter[] ExceptIfSenderADAttributeContainsWords { get; set; }
    public TransportRulePropertyParameter[] ExceptIfSenderADAttributeMatchesPatterns { get; set; }
    public bool ExceptIfHasSenderOverride { get; set; }
    public string ExceptIfSenderIpRanges { get; set; }
    public string ExceptIfSenderDomainIs { get; set; }
    public ExchangeAccountUi[] ExceptIfSentTo { get; set; }
    public ExchangeTransportRuleSentToScopeEnumUi? ExceptIfSentToScope { get; set; }
    public ExchangeAccountUi[] ExceptIfSentToMemberOf { get; set; }

    public string ExceptIfRecipientAddressContainsWords { get; set; }
    public string ExceptIfRecipientAddressMatchesPatterns { get; set; }
    public ExchangeTransportRuleSenderRecipientSupervisionListEnumUi? ExceptIfRecipientInSenderList { get; set; }
    public TransportRulePropertyParameter[] ExceptIfRecipientADAttributeContainsWords { get; set; }
    public TransportRulePropertyParameter[] ExceptIfRecipientADAttributeMatchesPatterns { get; set; }
    public string ExceptIfRecipientDomainIs { get; set; }
    public string ExceptIfSubjectContainsWords { get; set; }
    public string ExceptIfSubjectMatchesPatterns { get; set; }
    public string ExceptIfSubjectOrBodyContainsWords { get; set; }
    public string ExceptIfSubjectOrBodyMatchesPatterns { get; set; }
    public string ExceptIfAttachmentContainsWords { get; set; }
    public string ExceptIfAttachmentMatchesPatterns { get; set; }
    public bool ExceptIfAttachmentIsUnsupported { get; set; }
    public string ExceptIfAttachmentNameMatchesPatterns { get; set; }
    public string ExceptIfAttachmentExtensionMatchesWords { get; set; }
    /// <summary>
    /// As with the conditions, nullable exceptions stay null when unset, while bool exceptions such
    /// as those below default to false.
    /// </summary>
    public long? ExceptIfAttachmentSizeOver { get; set; }
    public bool ExceptIfAttachmentProcessingLimitExceeded { get; set; }
    public bool ExceptIfAttachmentHasExecutableContent { get; set; }
    public bool ExceptIfAttachmentIsPasswordProtected { get; set; }
    public TransportRulePropertyParameter[] ExceptIfAttachmentPropertyContainsWords { get; set; }
    public string ExceptIfAnyOfRecipientAddressContainsWords { get; set; }
    public string ExceptIfAnyOfRecipientAddressMatchesPatterns { get; set; }
    public TransportSensitiveInfoParameter[] ExceptIfMessageContainsDataClassifications { get; set; }
    public ExchangeAccountUi[] ExceptIfAnyOfToHeader { get; set; }
    public ExchangeAccountUi[] ExceptIfAnyOfToHeaderMemberOf { get; set; }
    public ExchangeAccountUi[] ExceptIfAnyOfCcHeader { get; set; }
    public ExchangeAccountUi[] ExceptIfAnyOfCcHeaderMemberOf { get; set; }
    public ExchangeAccountUi[] ExceptIfAnyOfToCcHeader { get; set; }
    public ExchangeAccountUi[] ExceptIfAnyOfToCcHeaderMemberOf { get; set; }

    public long? ExceptIfMessageSizeOver { get; set; }
    public string ExceptIfContentCharacterSetContainsWords { get; set; }
    public ExchangeTransportRuleSenderManagementRelationshipEnumUi? ExceptIfSenderManagementRelationship { get; set; }
    public ExchangeAccountUi[] ExceptIfBetweenMemberOf1 { get; set; }
    public ExchangeAccountUi[] ExceptIfBetweenMemberOf2 { get; set; }
    public ExchangeTransportRuleManagerForEvaluatedUserEnumUi? ExceptIfManagerForEvaluatedUser { get; set; }
    public ExchangeAccountUi[] ExceptIfManagerAddresses { get; set; }
    public ExchangeTransportRuleADComparisonAttributeEnumUi? ExceptIfADComparisonAttribute { get; set; }
    public ExchangeTransportRuleADComparisonOperatorEnumUi? ExceptIfADComparisonOperator { get; set; }
    public ExchangeTransportRuleMessageTypeMatchesEnumUi? ExceptIfMessageTypeMatches { get; set; }
    public string ExceptIfHasClassification { get; set; }
    public bool ExceptIfHasNoClassification { get; set; }
    public int? ExceptIfSCLOver { get; set; }
    public ExchangeTransportRuleWithImportanceEnumUi? ExceptIfWithImportance { get; set; }
    public string ExceptIfHeaderContainsMessageHeader { get; set; }
    public string ExceptIfHeaderContainsWords { get; set; }
    public string ExceptIfHeaderMatchesMessageHeader { get; set; }
    public string ExceptIfHeaderMatchesPatterns { get; set; }
}
