/*
 * Reads and creates transport rules through a PowerShell runspace that each method opens, uses and
 * closes itself. GetTransportRules runs Get-TransportRule, keeps only the rules that belong to the
 * organization, and maps each returned PSObject onto an ExchangeTransportRule through the shared
 * property-reading helpers. CreateTransportRule builds the command with
 * CreateUpdateTransportRuleCommand, turns any reported shell errors into an exception, and returns
 * the new rule's id. Both methods log at start and on failure, then rethrow, and close the
 * runspace in a finally block, so no runspace is held between calls.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Data;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using TalleRex.Providers.Base.HostedSolution;
using System.Security.AccessControl;
using System.Security.Principal;
using TalleRex.Providers.Base.Common;
using System.DirectoryServices;

namespace TalleRex.Providers.HostedSolution
{
    public partial class ExchangeSE: HostingServiceProviderBase, IExchangeServer
    {
		#region  Transport Rules routines
		#region Get methods
		/// <summary>
		/// Returns every matching rule as an array, or an empty array if none match. When
		/// getOnlyBasicInfo is true, only the general fields are filled in, which avoids the many
		/// per-property reads and the extra runspace lookups done by the recipient helpers.
		/// </summary>
		public ExchangeTransportRule[] GetTransportRules(string organizationId, string organizationDistinguishedName, string identity, bool getOnlyBasicInfo = false)
        {
            ExchangeLog.LogStart($"Get Transport Rules. Organization id:'{organizationId}'.");
            var result = new List<ExchangeTransportRule>();
            Runspace runspace = null;

            try
            {
                // One runspace serves the whole call: the main command and every recipient helper
                // that takes it as an argument.
                runspace = OpenRunspace();

				Command cmd = new Command("Get-TransportRule");
				// With an identity, the cmdlet itself narrows the result. Without one, every rule
				// is fetched and the organization filter below is applied on the client.
				if (!string.IsNullOrEmpty(identity))
				{
					cmd.Parameters.Add("Identity", identity);
				}

				// Computed and uppercased once per call, so that the per-rule comparison in the
				// FromMemberOf filter only has to uppercase each account name.
				var transportRulesGroupName = ExchangeTransportRuleHelper.BuildDynamicDistributionGroupName(organizationId).ToUpper();
				var psObjects = ExecuteShellCommand(runspace, cmd);

				foreach (PSObject psObj in psObjects)
				{
					try
					{
						// The organization check runs only when no identity was given, so a rule
						// fetched by identity is returned even if its CustomAttribute1 names
						// another organization.
						if (string.IsNullOrEmpty(identity))
						{
							var xRuleOrganizationId = ObjToString(GetPSObjectPropertySafe(psObj, "CustomAttribute1"));
							// The check is skipped when organizationId is null or empty, so all
							// rules are returned. Otherwise the comparison ignores case: for
							// organizationId "org1", a rule tagged "ORG1" is kept and one tagged
							// "org2" is skipped.
							if (!string.IsNullOrEmpty(organizationId) && !string.Equals(xRuleOrganizationId, organizationId, StringComparison.OrdinalIgnoreCase))
							{
								continue;
							}
						}

                        var rule = new ExchangeTransportRule();

						// General

						rule.Id = GetTransportRuleGuid(psObj, "Guid");
						rule.Identity = ObjToString(GetPSObjectProperty(psObj, "Identity"));
						rule.Name = ObjToString(GetPSObjectProperty(psObj, "Name"));
						// The direct cast needs the property to be a boxed int. Any other type
						// throws InvalidCastException, and the per-rule catch then leaves this
						// rule out of the result.
						rule.Priority = (int)GetPSObjectProperty(psObj, "Priority");
						// The comparison is exact and case-sensitive. Only the text "Enabled"
						// gives true, and any other State value gives false.
						rule.Enabled = ObjToString(GetPSObjectProperty(psObj, "State")) == "Enabled";
						rule.Comments = GetTransportRuleString(psObj, "Comments");

						// When this block is skipped, every condition, action and exception
						// property keeps the default value of a new ExchangeTransportRule.
						if (!getOnlyBasicInfo)
						{
							// Basic

							rule.SetAuditSeverity = ParseTransportRuleNullableEnum<ExchangeTransportRuleSetAuditSeverityEnum>(psObj, "SetAuditSeverity");
							// Unlike SetAuditSeverity above, Mode, RuleErrorAction and
							// SenderAddressLocation pass an explicit enum value as an extra
							// argument to the parse helper.
							rule.Mode = ParseTransportRuleNullableEnum<ExchangeTransportRuleModeEnum>(psObj, "Mode", ExchangeTransportRuleModeEnum.Enforce);
							rule.ActivationDate = ParseTransportRuleNullableDateTime(psObj, "ActivationDate");
							rule.ExpiryDate = ParseTransportRuleNullableDateTime(psObj, "ExpiryDate");
							rule.StopRuleProcessing = GetTransportRuleBool(psObj, "StopRuleProcessing");
							rule.RuleErrorAction = ParseTransportRuleNullableEnum<ExchangeTransportRuleErrorActionModeEnum>(psObj, "RuleErrorAction", ExchangeTransportRuleErrorActionModeEnum.Ignore);
							rule.SenderAddressLocation = ParseTransportRuleNullableEnum<ExchangeTransportRuleSenderAddressLocationEnum>(psObj, "SenderAddressLocation", ExchangeTransportRuleSenderAddressLocationEnum.HeaderOrEnvelope);

							// Applying if

							rule.ApplyIfFrom = GetTransportRuleRecipientIdParameter(runspace, psObj, "From");
							rule.ApplyIfFromScope = ParseTransportRuleNullableEnum<ExchangeTransportRuleFromScopeEnum>(psObj, "FromScope");
							var applyIfFromMemberOf = GetTransportRuleRecipientIdParameter(runspace, psObj, "FromMemberOf");
							// Entries whose account name equals the organization's dynamic
							// distribution group name, compared in uppercase, are removed from the
							// list. For example, if the list holds that group plus one user, only
							// the user is kept. SentToMemberOf below and ExceptIfFromMemberOf are
							// assigned without this filter.
							rule.ApplyIfFromMemberOf = applyIfFromMemberOf.Where(x => x.AccountName.ToUpper() != transportRulesGroupName).ToList();
							rule.ApplyIfFromAddressContainsWords = GetTransportRuleWordArrayProperty(psObj, "FromAddressContainsWords", true);
							rule.ApplyIfFromAddressMatchesPatterns = GetTransportRulePatternProperty(psObj, "FromAddressMatchesPatterns", true);
							rule.ApplyIfSenderADAttributeContainsWords = GetTransportRulePropertiesListParameter(psObj, "SenderADAttributeContainsWords");
							rule.ApplyIfSenderADAttributeMatchesPatterns = GetTransportRulePropertiesListParameter(psObj, "SenderADAttributeMatchesPatterns");
							rule.ApplyIfHasSenderOverride = GetTransportRuleBool(psObj, "HasSenderOverride");
							rule.ApplyIfSenderIpRanges = GetTransportRuleIpRangesProperty(psObj, "SenderIpRanges", true);
							rule.ApplyIfSenderDomainIs = GetTransportRuleWordArrayProperty(psObj, "SenderDomainIs", true);

							// The SentTo conditions follow the same pattern as the From
							// conditions. Recipients are resolved through the runspace, scopes are
							// parsed as nullable enums, and the word, pattern and AD-attribute
							// lists use their matching helpers.
							rule.ApplyIfSentTo = GetTransportRuleRecipientIdParameter(runspace, psObj, "SentTo");
							rule.ApplyIfSentToScope = ParseTransportRuleNullableEnum<ExchangeTransportRuleSentToScopeEnum>(psObj, "SentToScope");
							rule.ApplyIfSentToMemberOf = GetTransportRuleRecipientIdParameter(runspace, psObj, "SentToMemberOf");
							rule.ApplyIfRecipientAddressContainsWords = GetTransportRuleWordArrayProperty(psObj, "RecipientAddressContainsWords", true);
							rule.ApplyIfRecipientAddressMatchesPatterns = GetTransportRulePatternProperty(psObj, "RecipientAddressMatchesPatterns", true);
							rule.ApplyIfRecipientInSenderList = GetTransportRuleSenderRecipientSupervisionListProperty(psObj, "RecipientInSenderList");
							rule.ApplyIfRecipientADAttributeContainsWords = GetTransportRulePropertiesListParameter(psObj, "RecipientADAttributeContainsWords");
							rule.ApplyIfRecipientADAttributeMatchesPatterns = GetTransportRulePropertiesListParameter(psObj, "RecipientADAttributeMatchesPatterns");
							rule.ApplyIfRecipientDomainIs = GetTransportRuleWordArrayProperty(psObj, "RecipientDomainIs", true);

							rule.ApplyIfSubjectContainsWords = GetTransportRuleWordArrayProperty(psObj, "SubjectContainsWords", true);
							rule.ApplyIfSubjectMatchesPatterns = GetTransportRulePatternProperty(psObj, "SubjectMatchesPatterns", true);
							rule.ApplyIfSubjectOrBodyContainsWords = GetTransportRuleWordArrayProperty(psObj, "SubjectOrBodyContainsWords", true);
							rule.ApplyIfSubjectOrBodyMatchesPatterns = GetTransportRulePatternProperty(psObj, "SubjectOrBodyMatchesPatterns", true);
							rule.ApplyIfAttachmentContainsWords = GetTransportRuleWordArrayProperty(psObj, "AttachmentContainsWords", true);
							rule.ApplyIfAttachmentMatchesPatterns = GetTransportRulePatternProperty(psObj, "AttachmentMatchesPatterns", true);
							rule.ApplyIfAttachmentIsUnsupported = GetTransportRuleBool(psObj, "AttachmentIsUnsupported");
							rule.ApplyIfAttachmentNameMatchesPatterns = GetTransportRulePatternProperty(psObj, "AttachmentNameMatchesPatterns", true);
							rule.ApplyIfAttachmentExtensionMatchesWords = GetTransportRuleWordArrayProperty(psObj, "AttachmentExtensionMatchesWords", true);
							rule.ApplyIfAttachmentSizeOver = ParseTransportRuleByteQuantifiedSizeProperty(psObj, "AttachmentSizeOver");
							rule.ApplyIfAttachmentProcessingLimitExceeded = GetTransportRuleBool(psObj, "AttachmentProcessingLimitExceeded");
							rule.ApplyIfAttachmentHasExecutableContent = GetTransportRuleBool(psObj, "AttachmentHasExecutableContent");
							rule.ApplyIfAttachmentIsPasswordProtected = GetTransportRuleBool(psObj, "AttachmentIsPasswordProtected");
							rule.ApplyIfAttachmentPropertyContainsWords = GetTransportRulePropertiesListParameter(psObj, "AttachmentPropertyContainsWords");

							rule.ApplyIfAnyOfRecipientAddressContainsWords = GetTransportRuleWordArrayProperty(psObj, "AnyOfRecipientAddressContainsWords", true);
							rule.ApplyIfAnyOfRecipientAddressMatchesPatterns = GetTransportRulePatternProperty(psObj, "AnyOfRecipientAddressMatchesPatterns", true);

							// Sensitive-information lists have their own parser, separate from the
							// word, pattern and property-list helpers.
							rule.ApplyIfMessageContainsDataClassifications = GetTransportRuleSensitiveInfoListParameter(psObj, "MessageContainsDataClassifications");

							rule.ApplyIfAnyOfToHeader = GetTransportRuleRecipientIdParameter(runspace, psObj, "AnyOfToHeader");
							rule.ApplyIfAnyOfToHeaderMemberOf = GetTransportRuleRecipientIdParameter(runspace, psObj, "AnyOfToHeaderMemberOf");
							rule.ApplyIfAnyOfCcHeader = GetTransportRuleRecipientIdParameter(runspace, psObj, "AnyOfCcHeader");
							rule.ApplyIfAnyOfCcHeaderMemberOf = GetTransportRuleRecipientIdParameter(runspace, psObj, "AnyOfCcHeaderMemberOf");
							rule.ApplyIfAnyOfToCcHeader = GetTransportRuleRecipientIdParameter(runspace, psObj, "AnyOfToCcHeader");
							rule.ApplyIfAnyOfToCcHeaderMemberOf = GetTransportRuleRecipientIdParameter(runspace, psObj, "AnyOfToCcHeaderMemberOf");
							rule.ApplyIfMessageSizeOver = ParseTransportRuleByteQuantifiedSizeProperty(psObj, "MessageSizeOver");
							rule.ApplyIfContentCharacterSetContainsWords = GetTransportRuleWordArrayProperty(psObj, "ContentCharacterSetContainsWords", true);

							rule.ApplyIfSenderManagementRelationship = ParseTransportRuleNullableEnum<ExchangeTransportRuleSenderManagementRelationshipEnum>(psObj, "SenderManagementRelationship");

							rule.ApplyIfBetweenMemberOf1 = GetTransportRuleRecipientIdParameter(runspace, psObj, "BetweenMemberOf1");
							rule.ApplyIfBetweenMemberOf2 = GetTransportRuleRecipientIdParameter(runspace, psObj, "BetweenMemberOf2");

							rule.ApplyIfManagerForEvaluatedUser = ParseTransportRuleNullableEnum<ExchangeTransportRuleManagerForEvaluatedUserEnum>(psObj, "ManagerForEvaluatedUser");
							rule.ApplyIfManagerAddresses = GetTransportRuleRecipientIdParameter(runspace, psObj, "ManagerAddresses");
							rule.ApplyIfADComparisonAttribute = ParseTransportRuleNullableEnum<ExchangeTransportRuleADComparisonAttributeEnum>(psObj, "ADComparisonAttribute");
							rule.ApplyIfADComparisonOperator = ParseTransportRuleNullableEnum<ExchangeTransportRuleADComparisonOperatorEnum>(psObj, "ADComparisonOperator");

							rule.ApplyIfMessageTypeMatches = ParseTransportRuleNullableEnum<ExchangeTransportRuleMessageTypeMatchesEnum>(psObj, "MessageTypeMatches");
							rule.ApplyIfHasClassification = GetTransportRuleString(psObj, "HasClassification");
							rule.ApplyIfHasNoClassification = GetTransportRuleBool(psObj, "HasNoClassification");
							// SCL thresholds use a dedicated parser, which is shared with
							// ActionSetSCL and ExceptIfSCLOver.
							rule.ApplyIfSCLOver = GetTransportRuleSclValueProperty(psObj, "SCLOver");
							rule.ApplyIfWithImportance = ParseTransportRuleNullableEnum<ExchangeTransportRuleWithImportanceEnum>(psObj, "WithImportance");
							rule.ApplyIfHeaderContainsMessageHeader = GetTransportRuleString(psObj, "HeaderContainsMessageHeader");
							rule.ApplyIfHeaderContainsWords = GetTransportRuleWordArrayProperty(psObj, "HeaderContainsWords", true);
							rule.ApplyIfHeaderMatchesMessageHeader = GetTransportRuleString(psObj, "HeaderMatchesMessageHeader");
							rule.ApplyIfHeaderMatchesPatterns = GetTransportRulePatternProperty(psObj, "HeaderMatchesPatterns", true);

							// Actions

							rule.ActionModerateMessageByUser = GetTransportRuleRecipientIdParameter(runspace, psObj, "ModerateMessageByUser");
							rule.ActionModerateMessageByManager = GetTransportRuleBool(psObj, "ModerateMessageByManager");
							rule.ActionRedirectMessageTo = GetTransportRuleRecipientIdParameter(runspace, psObj, "RedirectMessageTo");

							rule.ActionRejectMessageReasonText = GetTransportRuleString(psObj, "RejectMessageReasonText");
							rule.ActionRejectMessageEnhancedStatusCode = GetTransportRuleString(psObj, "RejectMessageEnhancedStatusCode");

							rule.ActionDeleteMessage = GetTransportRuleBool(psObj, "DeleteMessage");
							rule.ActionBlindCopyTo = GetTransportRuleRecipientIdParameter(runspace, psObj, "BlindCopyTo");

							rule.ActionAddToRecipients = GetTransportRuleRecipientIdParameter(runspace, psObj, "AddToRecipients");
							rule.ActionCopyTo = GetTransportRuleRecipientIdParameter(runspace, psObj, "CopyTo");
							rule.ActionAddManagerAsRecipientType = ParseTransportRuleNullableEnum<ExchangeTransportRuleAddManagerAsRecipientTypeEnum>(psObj, "AddManagerAsRecipientType");

							rule.ActionRemoveHeader = GetTransportRuleString(psObj, "RemoveHeader");
							rule.ActionSetHeaderName = GetTransportRuleString(psObj, "SetHeaderName");
							rule.ActionSetHeaderValue = GetTransportRuleString(psObj, "SetHeaderValue");

							rule.ActionApplyClassification = GetTransportRuleString(psObj, "ApplyClassification");
							rule.ActionSetSCL = GetTransportRuleSclValueProperty(psObj, "SetSCL");

							rule.ActionApplyRightsProtectionTemplate = GetTransportRuleString(psObj, "ApplyRightsProtectionTemplate");
							rule.ActionRouteMessageOutboundRequireTls = GetTransportRuleBool(psObj, "RouteMessageOutboundRequireTls");

							// The shell property is named PrependSubject, while the model field is
							// ActionPrependSubjectPrefix. A rename on either side must keep this
							// mapping.
							rule.ActionPrependSubjectPrefix = GetTransportRuleString(psObj, "PrependSubject");

							// The disclaimer values come from properties with an "Apply" prefix,
							// but they are stored in fields without it.
							rule.ActionHtmlDisclaimerLocation = ParseTransportRuleNullableEnum<ExchangeTransportRuleDisclaimerLocationEnum>(psObj, "ApplyHtmlDisclaimerLocation");
							rule.ActionHtmlDisclaimerFallbackAction = ParseTransportRuleNullableEnum<ExchangeTransportRuleDisclaimerFallbackActionEnum>(psObj, "ApplyHtmlDisclaimerFallbackAction");
							rule.ActionHtmlDisclaimerText = GetTransportRuleString(psObj, "ApplyHtmlDisclaimerText");

							rule.ActionNotifySender = ParseTransportRuleNullableEnum<ExchangeTransportRuleNotifySenderEnum>(psObj, "NotifySender");
							// This is the only recipient read that uses the single-value helper.
							// Every other recipient property is read as a list.
							rule.ActionGenerateIncidentReport = GetTransportRuleRecipientIdParameterSingle(runspace, psObj, "GenerateIncidentReport");
							// Incident report content has its own parser, separate from the other
							// list helpers.
							rule.ActionIncidentReportContent = GetTransportRuleIncidentReportContentProperty(psObj, "IncidentReportContent");
							rule.ActionGenerateNotification = GetTransportRuleString(psObj, "GenerateNotification");

							// Exceptions

							rule.ExceptIfFrom = GetTransportRuleRecipientIdParameter(runspace, psObj, "ExceptIfFrom");
							rule.ExceptIfFromScope = ParseTransportRuleNullableEnum<ExchangeTransportRuleFromScopeEnum>(psObj, "ExceptIfFromScope");
							rule.ExceptIfFromMemberOf = GetTransportRuleRecipientIdParameter(runspace, psObj, "ExceptIfFromMemberOf");
							rule.ExceptIfFromAddressContainsWords = GetTransportRuleWordArrayProperty(psObj, "ExceptIfFromAddressContainsWords", true);
							rule.ExceptIfFromAddressMatchesPatterns = GetTransportRulePatternProperty(psObj, "ExceptIfFromAddressMatchesPatterns", true);
							rule.ExceptIfSenderADAttributeContainsWords = GetTransportRulePropertiesListParameter(psObj, "ExceptIfSenderADAttributeContainsWords");
							rule.ExceptIfSenderADAttributeMatchesPatterns = GetTransportRulePropertiesListParameter(psObj, "ExceptIfSenderADAttributeMatchesPatterns");
							rule.ExceptIfHasSenderOverride = GetTransportRuleBool(psObj, "ExceptIfHasSenderOverride");
							rule.ExceptIfSenderIpRanges = GetTransportRuleIpRangesProperty(psObj, "ExceptIfSenderIpRanges", true);
							rule.ExceptIfSenderDomainIs = GetTransportRuleWordArrayProperty(psObj, "ExceptIfSenderDomainIs", true);
							rule.ExceptIfSentTo = GetTransportRuleRecipientIdParameter(runspace, psObj, "ExceptIfSentTo");
							rule.ExceptIfSentToScope = ParseTransportRuleNullableEnum<ExchangeTransportRuleSentToScopeEnum>(psObj, "ExceptIfSentToScope");
							rule.ExceptIfSentToMemberOf = GetTransportRuleRecipientIdParameter(runspace, psObj, "ExceptIfSentToMemberOf");
							rule.ExceptIfRecipientAddressContainsWords = GetTransportRuleWordArrayProperty(psObj, "ExceptIfRecipientAddressContainsWords", true);
							rule.ExceptIfRecipientAddressMatchesPatterns = GetTransportRulePatternProperty(psObj, "ExceptIfRecipientAddressMatchesPatterns", true);
							rule.ExceptIfRecipientInSenderList = GetTransportRuleSenderRecipientSupervisionListProperty(psObj, "ExceptIfRecipientInSenderList");
							rule.ExceptIfRecipientADAttributeContainsWords = GetTransportRulePropertiesListParameter(psObj, "ExceptIfRecipientADAttributeContainsWords");
							rule.ExceptIfRecipientADAttributeMatchesPatterns = GetTransportRulePropertiesListParameter(psObj, "ExceptIfRecipientADAttributeMatchesPatterns");
							rule.ExceptIfRecipientDomainIs = GetTransportRuleWordArrayProperty(psObj, "ExceptIfRecipientDomainIs", true);
							rule.ExceptIfSubjectContainsWords = GetTransportRuleWordArrayProperty(psObj, "ExceptIfSubjectContainsWords", true);
							rule.ExceptIfSubjectMatchesPatterns = GetTransportRulePatternProperty(psObj, "ExceptIfSubjectMatchesPatterns", true);
							rule.ExceptIfSubjectOrBodyContainsWords = GetTransportRuleWordArrayProperty(psObj, "ExceptIfSubjectOrBodyContainsWords", true);
							rule.ExceptIfSubjectOrBodyMatchesPatterns = GetTransportRulePatternProperty(psObj, "ExceptIfSubjectOrBodyMatchesPatterns", true);
							rule.ExceptIfAttachmentContainsWords = GetTransportRuleWordArrayProperty(psObj, "ExceptIfAttachmentContainsWords", true);
							rule.ExceptIfAttachmentMatchesPatterns = GetTransportRulePatternProperty(psObj, "ExceptIfAttachmentMatchesPatterns", true);
							rule.ExceptIfAttachmentIsUnsupported = GetTransportRuleBool(psObj, "ExceptIfAttachmentIsUnsupported");
							rule.ExceptIfAttachmentNameMatchesPatterns = GetTransportRulePatternProperty(psObj, "ExceptIfAttachmentNameMatchesPatterns", true);
							rule.ExceptIfAttachmentExtensionMatchesWords = GetTransportRuleWordArrayProperty(psObj, "ExceptIfAttachmentExtensionMatchesWords", true);
							rule.ExceptIfAttachmentSizeOver = ParseTransportRuleByteQuantifiedSizeProperty(psObj, "ExceptIfAttachmentSizeOver");
							rule.ExceptIfAttachmentProcessingLimitExceeded = GetTransportRuleBool(psObj, "ExceptIfAttachmentProcessingLimitExceeded");
							rule.ExceptIfAttachmentHasExecutableContent = GetTransportRuleBool(psObj, "ExceptIfAttachmentHasExecutableContent");
							rule.ExceptIfAttachmentIsPasswordProtected = GetTransportRuleBool(psObj, "ExceptIfAttachmentIsPasswordProtected");
							rule.ExceptIfAttachmentPropertyContainsWords = GetTransportRulePropertiesListParameter(psObj, "ExceptIfAttachmentPropertyContainsWords");
							rule.ExceptIfAnyOfRecipientAddressContainsWords = GetTransportRuleWordArrayProperty(psObj, "ExceptIfAnyOfRecipientAddressContainsWords", true);
							rule.ExceptIfAnyOfRecipientAddressMatchesPatterns = GetTransportRulePatternProperty(psObj, "ExceptIfAnyOfRecipientAddressMatchesPatterns", true);
							rule.ExceptIfMessageContainsDataClassifications = GetTransportRuleSensitiveInfoListParameter(psObj, "ExceptIfMessageContainsDataClassifications");
							rule.ExceptIfAnyOfToHeader = GetTransportRuleRecipientIdParameter(runspace, psObj, "ExceptIfAnyOfToHeader");
							rule.ExceptIfAnyOfToHeaderMemberOf = GetTransportRuleRecipientIdParameter(runspace, psObj, "ExceptIfAnyOfToHeaderMemberOf");
							rule.ExceptIfAnyOfCcHeader = GetTransportRuleRecipientIdParameter(runspace, psObj, "ExceptIfAnyOfCcHeader");
							rule.ExceptIfAnyOfCcHeaderMemberOf = GetTransportRuleRecipientIdParameter(runspace, psObj, "ExceptIfAnyOfCcHeaderMemberOf");
							rule.ExceptIfAnyOfToCcHeader = GetTransportRuleRecipientIdParameter(runspace, psObj, "ExceptIfAnyOfToCcHeader");
							rule.ExceptIfAnyOfToCcHeaderMemberOf = GetTransportRuleRecipientIdParameter(runspace, psObj, "ExceptIfAnyOfToCcHeaderMemberOf");
							rule.ExceptIfMessageSizeOver = ParseTransportRuleByteQuantifiedSizeProperty(psObj, "ExceptIfMessageSizeOver");
							rule.ExceptIfContentCharacterSetContainsWords = GetTransportRuleWordArrayProperty(psObj, "ExceptIfContentCharacterSetContainsWords", true);
							rule.ExceptIfSenderManagementRelationship = ParseTransportRuleNullableEnum<ExchangeTransportRuleSenderManagementRelationshipEnum>(psObj, "ExceptIfSenderManagementRelationship");
							rule.ExceptIfBetweenMemberOf1 = GetTransportRuleRecipientIdParameter(runspace, psObj, "ExceptIfBetweenMemberOf1");
							rule.ExceptIfBetweenMemberOf2 = GetTransportRuleRecipientIdParameter(runspace, psObj, "ExceptIfBetweenMemberOf2");
							rule.ExceptIfManagerForEvaluatedUser = ParseTransportRuleNullableEnum<ExchangeTransportRuleManagerForEvaluatedUserEnum>(psObj, "ExceptIfManagerForEvaluatedUser");
							rule.ExceptIfManagerAddresses = GetTransportRuleRecipientIdParameter(runspace, psObj, "ExceptIfManagerAddresses");
							rule.ExceptIfADComparisonAttribute = ParseTransportRuleNullableEnum<ExchangeTransportRuleADComparisonAttributeEnum>(psObj, "ExceptIfADComparisonAttribute");
							rule.ExceptIfADComparisonOperator = ParseTransportRuleNullableEnum<ExchangeTransportRuleADComparisonOperatorEnum>(psObj, "ExceptIfADComparisonOperator");
							rule.ExceptIfMessageTypeMatches = ParseTransportRuleNullableEnum<ExchangeTransportRuleMessageTypeMatchesEnum>(psObj, "ExceptIfMessageTypeMatches");
							rule.ExceptIfHasClassification = GetTransportRuleString(psObj, "ExceptIfHasClassification");
							rule.ExceptIfHasNoClassification = GetTransportRuleBool(psObj, "ExceptIfHasNoClassification");
							rule.ExceptIfSCLOver = GetTransportRuleSclValueProperty(psObj, "ExceptIfSCLOver");
							rule.ExceptIfWithImportance = ParseTransportRuleNullableEnum<ExchangeTransportRuleWithImportanceEnum>(psObj, "ExceptIfWithImportance");
							rule.ExceptIfHeaderContainsMessageHeader = GetTransportRuleString(psObj, "ExceptIfHeaderContainsMessageHeader");
							rule.ExceptIfHeaderContainsWords = GetTransportRuleWordArrayProperty(psObj, "ExceptIfHeaderContainsWords", true);
							rule.ExceptIfHeaderMatchesMessageHeader = GetTransportRuleString(psObj, "ExceptIfHeaderMatchesMessageHeader");
							rule.ExceptIfHeaderMatchesPatterns = GetTransportRulePatternProperty(psObj, "ExceptIfHeaderMatchesPatterns", true);
						}

						// The rule is added only after every field has been read, so a throw from
						// any helper drops the whole rule rather than adding a half-filled one.
						result.Add(rule);
					}
					catch (Exception rulesEx)
					{
						// The error is logged and the loop moves on to the next PSObject, so the
						// returned array can hold fewer rules than the cmdlet returned without the
						// caller being told.
						ExchangeLog.LogError($"GetTransportRules. Error parsing transport rule. OrgId:'{organizationId}'. {rulesEx}", rulesEx);
					}
				}
			}
			catch (Exception ex)
            {
                // A failure outside the per-rule loop is logged and rethrown, so the caller can
                // tell it apart from an organization that has no rules.
                ExchangeLog.LogError($"GetTransportRules. OrgId:'{organizationId}'. {ex}", ex);
                throw;
            }
            finally
            {
                // This also runs when OpenRunspace itself threw, in which case runspace is still
                // null.
                CloseRunspace(runspace);
            }

            // LogEnd is reached only on success, because the catch block rethrows. In
            // CreateTransportRule, by contrast, LogEnd sits in the finally block and runs on
            // failure too.
            ExchangeLog.LogEnd($"Get Transport Rules. Organization id:'{organizationId}'.");

            // The list is copied into a new array, so later changes to the result list cannot
            // affect what the caller receives.
            return result.ToArray();
        }
        #endregion

        #region Create methods

        /// <summary>
        /// Like GetTransportRules, this rethrows every failure after logging it, so callers must
        /// handle the exceptions. The last argument false selects create rather than update when
        /// building the command.
        /// </summary>
        public string CreateTransportRule(string organizationId, string organizationDistinguishedName, ExchangeTransportRule rule)
        {
            ExchangeLog.LogStart($"Create Transport Rule. Organization id:'{organizationId}'.");
            Runspace runspace = null;

            try
            {
                runspace = OpenRunspace();

                // The command is only built here. Nothing runs until ExecuteShellCommand below.
                Command cmd = CreateUpdateTransportRuleCommand(organizationId, organizationDistinguishedName, rule, false);
                // This overload returns any shell errors through the out parameter, rather than
                // leaving them for the caller to inspect.
                Collection<PSObject> psObjectResult = ExecuteShellCommand(runspace, cmd, out object[] errors);
                // Errors are checked before the result, so a command that both outputs an object
                // and reports errors still fails instead of returning an id.
                if (errors.Length > 0)
                {
                    // The errors are joined into one message: errors {"A", "B"} give the message
                    // "A. B". The throw is caught by the catch block below, logged there, and
                    // rethrown to the caller.
                    throw new Exception(string.Join(". ", errors));
                }

                if (psObjectResult.Count > 0)
                {
                    var guid = GetTransportRuleGuid(psObjectResult[0], "Guid");
                    // If the Guid reads as Guid.Empty, the method falls back to the object's
                    // identity text, so the caller gets either a Guid string or an identity.
                    return guid != Guid.Empty ? guid.ToString() : GetPSObjectIdentity(psObjectResult[0]);
                }

                // An empty string means the command succeeded without error but returned no
                // object, so there was nothing to read an id from.
                return "";
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError(ex);
                throw;
            }
            finally
            {
                CloseRunspace(runspace);
                // Both steps are in the finally block, so the runspace is closed and the end is
                // logged whether the create succeeded or threw.
                ExchangeLog.LogEnd($"Create Transport Rule. Organization id:'{organizationId}'.");
            }
        }
        #endregion
        #endregion
    }
}
