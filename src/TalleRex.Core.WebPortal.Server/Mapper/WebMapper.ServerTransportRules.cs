using System.CodeDom.Compiler;
using System.Diagnostics.CodeAnalysis;

namespace TalleRex.Core.WebPortal.Server.Mapper
{
    public static partial class WebMapper
    {
        [GeneratedCode("Riok.Mapperly", "4.3.1.0")]
        [return: global::System.Diagnostics.CodeAnalysis.NotNullIfNotNull(nameof(source))]
        public static global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.TransportRuleUi? ToTransportRuleUi(global::TalleRex.Providers.Base.HostedSolution.ExchangeTransportRule? source)
        {
            if (source == null)
            {
                return null;
            }

            return new global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.TransportRuleUi
            {
                Id = source.Id,
                Identity = source.Identity,
                Name = source.Name,
                Priority = source.Priority,
                Enabled = source.Enabled,
                Comments = source.Comments,
                SetAuditSeverity = source.SetAuditSeverity == null
                    ? (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleSetAuditSeverityEnumUi?)null
                    : ToExchangeTransportRuleSetAuditSeverityEnumUi(source.SetAuditSeverity.Value),
                Mode = source.Mode == null
                    ? (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleModeEnumUi?)null
                    : ToExchangeTransportRuleModeEnumUi(source.Mode.Value),
                ActivationDate = source.ActivationDate,
                ExpiryDate = source.ExpiryDate,
                StopRuleProcessing = source.StopRuleProcessing,
                RuleErrorAction = source.RuleErrorAction == null
                    ? (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleErrorActionModeEnumUi?)null
                    : ToExchangeTransportRuleErrorActionModeEnumUi(source.RuleErrorAction.Value),
                SenderAddressLocation = source.SenderAddressLocation == null
                    ? (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleSenderAddressLocationEnumUi?)null
                    : ToExchangeTransportRuleSenderAddressLocationEnumUi(source.SenderAddressLocation.Value),
                ApplyIfFrom = AsAutoMapper621(source.ApplyIfFrom),
                ApplyIfFromScope = source.ApplyIfFromScope == null
                    ? (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleFromScopeEnumUi?)null
                    : ToExchangeTransportRuleFromScopeEnumUi(source.ApplyIfFromScope.Value),
                ApplyIfFromMemberOf = AsAutoMapper621(source.ApplyIfFromMemberOf),
                ApplyIfFromAddressContainsWords = source.ApplyIfFromAddressContainsWords,
                ApplyIfFromAddressMatchesPatterns = source.ApplyIfFromAddressMatchesPatterns,
                ApplyIfSenderADAttributeContainsWords = AsAutoMapper629(source.ApplyIfSenderADAttributeContainsWords),
                ApplyIfSenderADAttributeMatchesPatterns = AsAutoMapper629(source.ApplyIfSenderADAttributeMatchesPatterns),
                ApplyIfHasSenderOverride = source.ApplyIfHasSenderOverride,
                ApplyIfSenderIpRanges = source.ApplyIfSenderIpRanges,
                ApplyIfSenderDomainIs = source.ApplyIfSenderDomainIs,
                ApplyIfSentTo = AsAutoMapper621(source.ApplyIfSentTo),
                ApplyIfSentToScope = source.ApplyIfSentToScope == null
                    ? (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleSentToScopeEnumUi?)null
                    : ToExchangeTransportRuleSentToScopeEnumUi(source.ApplyIfSentToScope.Value),
                ApplyIfSentToMemberOf = AsAutoMapper621(source.ApplyIfSentToMemberOf),
                ApplyIfRecipientAddressContainsWords = source.ApplyIfRecipientAddressContainsWords,
                ApplyIfRecipientAddressMatchesPatterns = source.ApplyIfRecipientAddressMatchesPatterns,
                ApplyIfRecipientInSenderList = source.ApplyIfRecipientInSenderList == null
                    ? (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleSenderRecipientSupervisionListEnumUi?)null
                    : ToExchangeTransportRuleSenderRecipientSupervisionListEnumUi(source.ApplyIfRecipientInSenderList.Value),
                ApplyIfRecipientADAttributeContainsWords = AsAutoMapper629(source.ApplyIfRecipientADAttributeContainsWords),
                ApplyIfRecipientADAttributeMatchesPatterns = AsAutoMapper629(source.ApplyIfRecipientADAttributeMatchesPatterns),
                ApplyIfRecipientDomainIs = source.ApplyIfRecipientDomainIs,
                ApplyIfSubjectContainsWords = source.ApplyIfSubjectContainsWords,
                ApplyIfSubjectMatchesPatterns = source.ApplyIfSubjectMatchesPatterns,
                ApplyIfSubjectOrBodyContainsWords = source.ApplyIfSubjectOrBodyContainsWords,
                ApplyIfSubjectOrBodyMatchesPatterns = source.ApplyIfSubjectOrBodyMatchesPatterns,
                ApplyIfAttachmentContainsWords = source.ApplyIfAttachmentContainsWords,
                ApplyIfAttachmentMatchesPatterns = source.ApplyIfAttachmentMatchesPatterns,
                ApplyIfAttachmentIsUnsupported = source.ApplyIfAttachmentIsUnsupported,
                ApplyIfAttachmentNameMatchesPatterns = source.ApplyIfAttachmentNameMatchesPatterns,
                ApplyIfAttachmentExtensionMatchesWords = source.ApplyIfAttachmentExtensionMatchesWords,
                ApplyIfAttachmentSizeOver = source.ApplyIfAttachmentSizeOver,
                ApplyIfAttachmentProcessingLimitExceeded = source.ApplyIfAttachmentProcessingLimitExceeded,
                ApplyIfAttachmentHasExecutableContent = source.ApplyIfAttachmentHasExecutableContent,
                ApplyIfAttachmentIsPasswordProtected = source.ApplyIfAttachmentIsPasswordProtected,
                ApplyIfAttachmentPropertyContainsWords = AsAutoMapper629(source.ApplyIfAttachmentPropertyContainsWords),
                ApplyIfAnyOfRecipientAddressContainsWords = source.ApplyIfAnyOfRecipientAddressContainsWords,
                ApplyIfAnyOfRecipientAddressMatchesPatterns = source.ApplyIfAnyOfRecipientAddressMatchesPatterns,
                ApplyIfMessageContainsDataClassifications = AsAutoMapper631(source.ApplyIfMessageContainsDataClassifications),
                ApplyIfAnyOfToHeader = AsAutoMapper621(source.ApplyIfAnyOfToHeader),
                ApplyIfAnyOfToHeaderMemberOf = AsAutoMapper621(source.ApplyIfAnyOfToHeaderMemberOf),
                ApplyIfAnyOfCcHeader = AsAutoMapper621(source.ApplyIfAnyOfCcHeader),
                ApplyIfAnyOfCcHeaderMemberOf = AsAutoMapper621(source.ApplyIfAnyOfCcHeaderMemberOf),
                ApplyIfAnyOfToCcHeader = AsAutoMapper621(source.ApplyIfAnyOfToCcHeader),
                ApplyIfAnyOfToCcHeaderMemberOf = AsAutoMapper621(source.ApplyIfAnyOfToCcHeaderMemberOf),
                ApplyIfMessageSizeOver = source.ApplyIfMessageSizeOver,
                ApplyIfContentCharacterSetContainsWords = source.ApplyIfContentCharacterSetContainsWords,
                ApplyIfSenderManagementRelationship = source.ApplyIfSenderManagementRelationship == null
                    ? (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleSenderManagementRelationshipEnumUi?)null
                    : ToExchangeTransportRuleSenderManagementRelationshipEnumUi(source.ApplyIfSenderManagementRelationship.Value),
                ApplyIfBetweenMemberOf1 = AsAutoMapper621(source.ApplyIfBetweenMemberOf1),
                ApplyIfBetweenMemberOf2 = AsAutoMapper621(source.ApplyIfBetweenMemberOf2),
                ApplyIfManagerForEvaluatedUser = source.ApplyIfManagerForEvaluatedUser == null
                    ? (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleManagerForEvaluatedUserEnumUi?)null
                    : ToExchangeTransportRuleManagerForEvaluatedUserEnumUi(source.ApplyIfManagerForEvaluatedUser.Value),
                ApplyIfManagerAddresses = AsAutoMapper621(source.ApplyIfManagerAddresses),
                ApplyIfADComparisonAttribute = source.ApplyIfADComparisonAttribute == null
                    ? (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleADComparisonAttributeEnumUi?)null
                    : ToExchangeTransportRuleADComparisonAttributeEnumUi(source.ApplyIfADComparisonAttribute.Value),
                ApplyIfADComparisonOperator = source.ApplyIfADComparisonOperator == null
                    ? (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleADComparisonOperatorEnumUi?)null
                    : ToExchangeTransportRuleADComparisonOperatorEnumUi(source.ApplyIfADComparisonOperator.Value),
                ApplyIfMessageTypeMatches = source.ApplyIfMessageTypeMatches == null
                    ? (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleMessageTypeMatchesEnumUi?)null
                    : ToExchangeTransportRuleMessageTypeMatchesEnumUi(source.ApplyIfMessageTypeMatches.Value),
                ApplyIfHasClassification = source.ApplyIfHasClassification,
                ApplyIfHasNoClassification = source.ApplyIfHasNoClassification,
                ApplyIfSCLOver = source.ApplyIfSCLOver,
                ApplyIfWithImportance = source.ApplyIfWithImportance == null
                    ? (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleWithImportanceEnumUi?)null
                    : ToExchangeTransportRuleWithImportanceEnumUi(source.ApplyIfWithImportance.Value),
                ApplyIfHeaderContainsMessageHeader = source.ApplyIfHeaderContainsMessageHeader,
                ApplyIfHeaderContainsWords = source.ApplyIfHeaderContainsWords,
                ApplyIfHeaderMatchesMessageHeader = source.ApplyIfHeaderMatchesMessageHeader,
                ApplyIfHeaderMatchesPatterns = source.ApplyIfHeaderMatchesPatterns,
                ActionModerateMessageByUser = AsAutoMapper621(source.ActionModerateMessageByUser),
                ActionModerateMessageByManager = source.ActionModerateMessageByManager,
                ActionRedirectMessageTo = AsAutoMapper621(source.ActionRedirectMessageTo),
                ActionRejectMessageReasonText = source.ActionRejectMessageReasonText,
                ActionRejectMessageEnhancedStatusCode = source.ActionRejectMessageEnhancedStatusCode,
                ActionDeleteMessage = source.ActionDeleteMessage,
                ActionBlindCopyTo = AsAutoMapper621(source.ActionBlindCopyTo),
                ActionAddToRecipients = AsAutoMapper621(source.ActionAddToRecipients),
                ActionCopyTo = AsAutoMapper621(source.ActionCopyTo),
                ActionAddManagerAsRecipientType = source.ActionAddManagerAsRecipientType == null
                    ? (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleAddManagerAsRecipientTypeEnumUi?)null
                    : ToExchangeTransportRuleAddManagerAsRecipientTypeEnumUi(source.ActionAddManagerAsRecipientType.Value),
                ActionRemoveHeader = source.ActionRemoveHeader,
                ActionSetHeaderName = source.ActionSetHeaderName,
                ActionSetHeaderValue = source.ActionSetHeaderValue,
                ActionApplyClassification = source.ActionApplyClassification,
                ActionSetSCL = source.ActionSetSCL,
                ActionApplyRightsProtectionTemplate = source.ActionApplyRightsProtectionTemplate,
                ActionRouteMessageOutboundRequireTls = source.ActionRouteMessageOutboundRequireTls,
                ActionPrependSubjectPrefix = source.ActionPrependSubjectPrefix,
                ActionHtmlDisclaimerLocation = source.ActionHtmlDisclaimerLocation == null
                    ? (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleDisclaimerLocationEnumUi?)null
                    : ToExchangeTransportRuleDisclaimerLocationEnumUi(source.ActionHtmlDisclaimerLocation.Value),
                ActionHtmlDisclaimerFallbackAction = source.ActionHtmlDisclaimerFallbackAction == null
                    ? (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleDisclaimerFallbackActionEnumUi?)null
                    : ToExchangeTransportRuleDisclaimerFallbackActionEnumUi(source.ActionHtmlDisclaimerFallbackAction.Value),
                ActionHtmlDisclaimerText = source.ActionHtmlDisclaimerText,
                ActionNotifySender = source.ActionNotifySender == null
                    ? (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleNotifySenderEnumUi?)null
                    : ToExchangeTransportRuleNotifySenderEnumUi(source.ActionNotifySender.Value),
                ActionGenerateIncidentReport = ToExchangeAccountUi(source.ActionGenerateIncidentReport),
                ActionIncidentReportContent = AsAutoMapper695(source.ActionIncidentReportContent),
                ActionGenerateNotification = source.ActionGenerateNotification,
                ExceptIfFrom = AsAutoMapper621(source.ExceptIfFrom),
                ExceptIfFromScope = source.ExceptIfFromScope == null
                    ? (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleFromScopeEnumUi?)null
                    : ToExchangeTransportRuleFromScopeEnumUi(source.ExceptIfFromScope.Value),
                ExceptIfFromMemberOf = AsAutoMapper621(source.ExceptIfFromMemberOf),
                ExceptIfFromAddressContainsWords = source.ExceptIfFromAddressContainsWords,
                ExceptIfFromAddressMatchesPatterns = source.ExceptIfFromAddressMatchesPatterns,
                ExceptIfSenderADAttributeContainsWords = AsAutoMapper629(source.ExceptIfSenderADAttributeContainsWords),
                ExceptIfSenderADAttributeMatchesPatterns = AsAutoMapper629(source.ExceptIfSenderADAttributeMatchesPatterns),
                ExceptIfHasSenderOverride = source.ExceptIfHasSenderOverride,
                ExceptIfSenderIpRanges = source.ExceptIfSenderIpRanges,
                ExceptIfSenderDomainIs = source.ExceptIfSenderDomainIs,
                ExceptIfSentTo = AsAutoMapper621(source.ExceptIfSentTo),
                ExceptIfSentToScope = source.ExceptIfSentToScope == null
                    ? (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleSentToScopeEnumUi?)null
                    : ToExchangeTransportRuleSentToScopeEnumUi(source.ExceptIfSentToScope.Value),
                ExceptIfSentToMemberOf = AsAutoMapper621(source.ExceptIfSentToMemberOf),
                ExceptIfRecipientAddressContainsWords = source.ExceptIfRecipientAddressContainsWords,
                ExceptIfRecipientAddressMatchesPatterns = source.ExceptIfRecipientAddressMatchesPatterns,
                ExceptIfRecipientInSenderList = source.ExceptIfRecipientInSenderList == null
                    ? (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleSenderRecipientSupervisionListEnumUi?)null
                    : ToExchangeTransportRuleSenderRecipientSupervisionListEnumUi(source.ExceptIfRecipientInSenderList.Value),
                ExceptIfRecipientADAttributeContainsWords = AsAutoMapper629(source.ExceptIfRecipientADAttributeContainsWords),
                ExceptIfRecipientADAttributeMatchesPatterns = AsAutoMapper629(source.ExceptIfRecipientADAttributeMatchesPatterns),
                ExceptIfRecipientDomainIs = source.ExceptIfRecipientDomainIs,
                ExceptIfSubjectContainsWords = source.ExceptIfSubjectContainsWords,
                ExceptIfSubjectMatchesPatterns = source.ExceptIfSubjectMatchesPatterns,
                ExceptIfSubjectOrBodyContainsWords = source.ExceptIfSubjectOrBodyContainsWords,
                ExceptIfSubjectOrBodyMatchesPatterns = source.ExceptIfSubjectOrBodyMatchesPatterns,
                ExceptIfAttachmentContainsWords = source.ExceptIfAttachmentContainsWords,
                ExceptIfAttachmentMatchesPatterns = source.ExceptIfAttachmentMatchesPatterns,
                ExceptIfAttachmentIsUnsupported = source.ExceptIfAttachmentIsUnsupported,
                ExceptIfAttachmentNameMatchesPatterns = source.ExceptIfAttachmentNameMatchesPatterns,
                ExceptIfAttachmentExtensionMatchesWords = source.ExceptIfAttachmentExtensionMatchesWords,
                ExceptIfAttachmentSizeOver = source.ExceptIfAttachmentSizeOver,
                ExceptIfAttachmentProcessingLimitExceeded = source.ExceptIfAttachmentProcessingLimitExceeded,
                ExceptIfAttachmentHasExecutableContent = source.ExceptIfAttachmentHasExecutableContent,
                ExceptIfAttachmentIsPasswordProtected = source.ExceptIfAttachmentIsPasswordProtected,
                ExceptIfAttachmentPropertyContainsWords = AsAutoMapper629(source.ExceptIfAttachmentPropertyContainsWords),
                ExceptIfAnyOfRecipientAddressContainsWords = source.ExceptIfAnyOfRecipientAddressContainsWords,
                ExceptIfAnyOfRecipientAddressMatchesPatterns = source.ExceptIfAnyOfRecipientAddressMatchesPatterns,
                ExceptIfMessageContainsDataClassifications = AsAutoMapper631(source.ExceptIfMessageContainsDataClassifications),
                ExceptIfAnyOfToHeader = AsAutoMapper621(source.ExceptIfAnyOfToHeader),
                ExceptIfAnyOfToHeaderMemberOf = AsAutoMapper621(source.ExceptIfAnyOfToHeaderMemberOf),
                ExceptIfAnyOfCcHeader = AsAutoMapper621(source.ExceptIfAnyOfCcHeader),
                ExceptIfAnyOfCcHeaderMemberOf = AsAutoMapper621(source.ExceptIfAnyOfCcHeaderMemberOf),
                ExceptIfAnyOfToCcHeader = AsAutoMapper621(source.ExceptIfAnyOfToCcHeader),
                ExceptIfAnyOfToCcHeaderMemberOf = AsAutoMapper621(source.ExceptIfAnyOfToCcHeaderMemberOf),
                ExceptIfMessageSizeOver = source.ExceptIfMessageSizeOver,
                ExceptIfContentCharacterSetContainsWords = source.ExceptIfContentCharacterSetContainsWords,
                ExceptIfSenderManagementRelationship = source.ExceptIfSenderManagementRelationship == null
                    ? (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleSenderManagementRelationshipEnumUi?)null
                    : ToExchangeTransportRuleSenderManagementRelationshipEnumUi(source.ExceptIfSenderManagementRelationship.Value),
                ExceptIfBetweenMemberOf1 = AsAutoMapper621(source.ExceptIfBetweenMemberOf1),
                ExceptIfBetweenMemberOf2 = AsAutoMapper621(source.ExceptIfBetweenMemberOf2),
                ExceptIfManagerForEvaluatedUser = source.ExceptIfManagerForEvaluatedUser == null
                    ? (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleManagerForEvaluatedUserEnumUi?)null
                    : ToExchangeTransportRuleManagerForEvaluatedUserEnumUi(source.ExceptIfManagerForEvaluatedUser.Value),
                ExceptIfManagerAddresses = AsAutoMapper621(source.ExceptIfManagerAddresses),
                ExceptIfADComparisonAttribute = source.ExceptIfADComparisonAttribute == null
                    ? (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleADComparisonAttributeEnumUi?)null
                    : ToExchangeTransportRuleADComparisonAttributeEnumUi(source.ExceptIfADComparisonAttribute.Value),
                ExceptIfADComparisonOperator = source.ExceptIfADComparisonOperator == null
                    ? (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleADComparisonOperatorEnumUi?)null
                    : ToExchangeTransportRuleADComparisonOperatorEnumUi(source.ExceptIfADComparisonOperator.Value),
                ExceptIfMessageTypeMatches = source.ExceptIfMessageTypeMatches == null
                    ? (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleMessageTypeMatchesEnumUi?)null
                    : ToExchangeTransportRuleMessageTypeMatchesEnumUi(source.ExceptIfMessageTypeMatches.Value),
                ExceptIfHasClassification = source.ExceptIfHasClassification,
                ExceptIfHasNoClassification = source.ExceptIfHasNoClassification,
                ExceptIfSCLOver = source.ExceptIfSCLOver,
                ExceptIfWithImportance = source.ExceptIfWithImportance == null
                    ? (global::TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules.ExchangeTransportRuleWithImportanceEnumUi?)null
                    : ToExchangeTransportRuleWithImportanceEnumUi(source.ExceptIfWithImportance.Value),
                ExceptIfHeaderContainsMessageHeader = source.ExceptIfHeaderContainsMessageHeader,
                ExceptIfHeaderContainsWords = source.ExceptIfHeaderContainsWords,
                ExceptIfHeaderMatchesMessageHeader = source.ExceptIfHeaderMatchesMessageHeader,
                ExceptIfHeaderMatchesPatterns = source.ExceptIfHeaderMatchesPatterns,
            };
        }
    }
}
