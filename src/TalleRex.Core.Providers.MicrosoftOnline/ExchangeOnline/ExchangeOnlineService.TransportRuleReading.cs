/*
 * Reads Exchange Online transport rules through a runspace executor and turns each returned
 * PowerShell object into an ExchangeOnlineTransportRule. GetTransportRules opens an executor from
 * the credentials and runs Get-TransportRule, optionally narrowed to one identity. It then copies
 * properties from each result onto a rule. Scalars come from typed PSObject accessors, and lists,
 * sizes, property lists and recipient references come from helpers elsewhere in this partial
 * class. The recipient helpers get the same executor, so all of that work happens while the
 * executor is open. Errors raised while running the command or parsing are logged, not rethrown,
 * so the caller receives whatever rules were collected before the error.
 */
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Common.Runspace.Actions;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using System;
using System.Collections.Generic;
using System.DirectoryServices.AccountManagement;
using System.Linq;
using System.Management.Automation;
using System.Text;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline
{
	public abstract partial class ExchangeOnlineService : HostingServiceProviderBase, IExchangeOnlineServer
	{
		/// <summary>
		/// Returns the rules as an array, one entry per object that parsed without error. A null or
		/// empty identity fetches every rule. When getOnlyBasicInfo is true, only six properties
		/// are filled: Id, Identity, Name, Priority, Enabled and Comments. This skips every helper
		/// call, including the ones that take the executor. An exception from GetRunspaceExecutor
		/// itself is raised before the try block, so it is not caught here.
		/// </summary>
		public ExchangeOnlineTransportRule[] GetTransportRules(ExchangeOnlineCredentials credentials, string identity, bool getOnlyBasicInfo = false)
		{
			// The matching LogEnd call sits in the finally block below, so every start entry gets
			// an end entry once execution reaches the try block, whether the command succeeded or
			// not.
			ExchangeOnlineLog.LogStart(nameof(GetTransportRules));
			// Collected outside the try so the return statement can use it after any caught
			// exception. On failure it holds the rules added before the error, or none.
			List<ExchangeOnlineTransportRule> result = new List<ExchangeOnlineTransportRule>();

			// The using block disposes the executor after the finally block has run. The return
			// happens only after disposal, and it reads nothing but the in-memory list.
			using (var runSpaceExecutor = GetRunspaceExecutor(credentials))
			{
				try
				{
					var action = new EoRunspaceCommand("Get-TransportRule");

					// Only a null or empty identity is left out of the command. A whitespace-only
					// identity is still sent as the Identity parameter.
					if (!string.IsNullOrEmpty(identity))
					{
						action.AddParameter(IdentityParameter, identity);
					}

					// A null result is tolerated by the check below and yields an empty array. An
					// exception here goes straight to the outer catch, and no rules are added.
					IEnumerable<PSObject> cols = runSpaceExecutor.Execute(action);

					if (cols != null)
					{
						foreach (var col in cols)
						{
							// Each object has its own try. If one rule fails to parse, it is
							// logged and skipped, and the loop moves on to the next object.
							try
							{
								// The rule is added to the result only after every assignment
								// below has finished. A rule that throws partway through is never
								// returned half-filled.
								ExchangeOnlineTransportRule rule = new ExchangeOnlineTransportRule();

								rule.Id = col.GetGuid("Guid");
								rule.Identity = col.GetString(IdentityParameter);
								rule.Name = col.GetString("Name");
								rule.Priority = col.GetInt("Priority");
								// This is an ordinal, case-sensitive string comparison. "Enabled"
								// gives true, while "Disabled", "enabled" or a null state all give
								// false.
								rule.Enabled = col.GetString("State") == "Enabled";
								rule.Comments = col.GetString("Comments");

								// Everything inside this block reads the detailed conditions,
								// actions and exceptions. Basic mode leaves these members at
								// whatever value the ExchangeOnlineTransportRule constructor gives
								// them.
								if (!getOnlyBasicInfo)
								{
									// Some nullable enums, like this one, have no fallback, so a
									// missing or unparsable value stays null. Others, such as Mode
									// below, have a ?? fallback.
									rule.SetAuditSeverity = col.GetNullableEnum<ExchangeOnlineTransportRuleSetAuditSeverityEnum>("SetAuditSeverity");

									// A null value from GetNullableEnum falls back to Enforce, so
									// Mode always ends up with a concrete value.
									rule.Mode = col.GetNullableEnum<ExchangeOnlineTransportRuleModeEnum>("Mode") ?? ExchangeOnlineTransportRuleModeEnum.Enforce;

									rule.ActivationDate = col.GetNullableDateTime("ActivationDate");
									rule.ExpiryDate = col.GetNullableDateTime("ExpiryDate");

									rule.StopRuleProcessing = col.GetBool("StopRuleProcessing");

									// The same fallback pattern applies here: null becomes Ignore.
									// On the next assignment, a null SenderAddressLocation becomes
									// Header.
									rule.RuleErrorAction = col.GetNullableEnum<ExchangeOnlineTransportRuleErrorActionModeEnum>("RuleErrorAction") ?? ExchangeOnlineTransportRuleErrorActionModeEnum.Ignore;

									rule.SenderAddressLocation = col.GetNullableEnum<ExchangeOnlineTransportRuleSenderAddressLocationEnum>("SenderAddressLocation") ?? ExchangeOnlineTransportRuleSenderAddressLocationEnum.Header;

									// Conditions

									// ApplyIf
									rule.ApplyIfFrom = GetTransportRuleRecipientIdParameter(runSpaceExecutor, col, "From");
									// This scope and the related list and recipient values are
									// read as separate properties. No combined check is done, so a
									// rule can come back with a scope and an empty From list, or
									// the other way round.
									rule.ApplyIfFromScope = col.GetNullableEnum<ExchangeOnlineTransportRuleFromScopeEnum>("FromScope");
									rule.ApplyIfFromMemberOf = GetTransportRuleRecipientIdParameter(runSpaceExecutor, col, "FromMemberOf");
									// Word and pattern lists go through GetMultiValuedProperty. It
									// is passed only the object and a property name, so it reads
									// the value without making any further runspace calls.
									rule.ApplyIfFromAddressContainsWords = GetMultiValuedProperty(col, "FromAddressContainsWords");
									rule.ApplyIfFromAddressMatchesPatterns = GetMultiValuedProperty(col, "FromAddressMatchesPatterns");

									rule.ApplyIfSenderInRecipientList = col.GetNullableEnum<ExchangeOnlineTransportRuleSenderRecipientSupervisionListEnum>("SenderInRecipientList");

									// Attribute conditions that pair a property name with words or
									// patterns use a separate helper,
									// GetTransportRulePropertiesListParameter. They are not read
									// as plain multi-valued strings.
									rule.ApplyIfSenderADAttributeContainsWords = GetTransportRulePropertiesListParameter(col, "SenderADAttributeContainsWords");
									rule.ApplyIfSenderADAttributeMatchesPatterns = GetTransportRulePropertiesListParameter(col, "SenderADAttributeMatchesPatterns");

									rule.ApplyIfSenderIpRanges = GetMultiValuedProperty(col, "SenderIpRanges");

									rule.ApplyIfSenderDomainIs = GetMultiValuedProperty(col, "SenderDomainIs");

									rule.ApplyIfSentTo = GetTransportRuleRecipientIdParameter(runSpaceExecutor, col, "SentTo");
									rule.ApplyIfSentToScope = col.GetNullableEnum<ExchangeOnlineTransportRuleSentToScopeEnum>("SentToScope");
									rule.ApplyIfSentToMemberOf = GetTransportRuleRecipientIdParameter(runSpaceExecutor, col, "SentToMemberOf");
									rule.ApplyIfRecipientAddressContainsWords = GetMultiValuedProperty(col, "RecipientAddressContainsWords");
									rule.ApplyIfRecipientAddressMatchesPatterns = GetMultiValuedProperty(col, "RecipientAddressMatchesPatterns");

									rule.ApplyIfRecipientInSenderList = col.GetNullableEnum<ExchangeOnlineTransportRuleSenderRecipientSupervisionListEnum>("RecipientInSenderList");

									rule.ApplyIfRecipientADAttributeContainsWords = GetTransportRulePropertiesListParameter(col, "RecipientADAttributeContainsWords");
									rule.ApplyIfRecipientADAttributeMatchesPatterns = GetTransportRulePropertiesListParameter(col, "RecipientADAttributeMatchesPatterns");

									rule.ApplyIfRecipientDomainIs = GetMultiValuedProperty(col, "RecipientDomainIs");

									rule.ApplyIfSubjectContainsWords = GetMultiValuedProperty(col, "SubjectContainsWords");
									rule.ApplyIfSubjectMatchesPatterns = GetMultiValuedProperty(col, "SubjectMatchesPatterns");
									rule.ApplyIfSubjectOrBodyContainsWords = GetMultiValuedProperty(col, "SubjectOrBodyContainsWords");
									rule.ApplyIfSubjectOrBodyMatchesPatterns = GetMultiValuedProperty(col, "SubjectOrBodyMatchesPatterns");

									rule.ApplyIfAttachmentContainsWords = GetMultiValuedProperty(col, "AttachmentContainsWords");
									rule.ApplyIfAttachmentMatchesPatterns = GetMultiValuedProperty(col, "AttachmentMatchesPatterns");
									rule.ApplyIfAttachmentIsUnsupported = col.GetBool("AttachmentIsUnsupported");
									rule.ApplyIfAttachmentNameMatchesPatterns = GetMultiValuedProperty(col, "AttachmentNameMatchesPatterns");
									rule.ApplyIfAttachmentExtensionMatchesWords = GetMultiValuedProperty(col, "AttachmentExtensionMatchesWords");
									// Size thresholds go through ParseByteQuantifiedSizeProperty
									// rather than a direct numeric accessor. The same helper reads
									// MessageSizeOver and both ExceptIf size properties.
									rule.ApplyIfAttachmentSizeOver = ParseByteQuantifiedSizeProperty(col, "AttachmentSizeOver");
									rule.ApplyIfAttachmentProcessingLimitExceeded = col.GetBool("AttachmentProcessingLimitExceeded");
									rule.ApplyIfAttachmentHasExecutableContent = col.GetBool("AttachmentHasExecutableContent");
									rule.ApplyIfAttachmentIsPasswordProtected = col.GetBool("AttachmentIsPasswordProtected");
									rule.ApplyIfAttachmentPropertyContainsWords = GetTransportRulePropertiesListParameter(col, "AttachmentPropertyContainsWords");

									rule.ApplyIfAnyOfRecipientAddressContainsWords = GetMultiValuedProperty(col, "AnyOfRecipientAddressContainsWords");
									rule.ApplyIfAnyOfRecipientAddressMatchesPatterns = GetMultiValuedProperty(col, "AnyOfRecipientAddressMatchesPatterns");

									rule.ApplyIfAnyOfToHeader = GetTransportRuleRecipientIdParameter(runSpaceExecutor, col, "AnyOfToHeader");
									rule.ApplyIfAnyOfToHeaderMemberOf = GetTransportRuleRecipientIdParameter(runSpaceExecutor, col, "AnyOfToHeaderMemberOf");
									rule.ApplyIfAnyOfCcHeader = GetTransportRuleRecipientIdParameter(runSpaceExecutor, col, "AnyOfCcHeader");
									rule.ApplyIfAnyOfCcHeaderMemberOf = GetTransportRuleRecipientIdParameter(runSpaceExecutor, col, "AnyOfCcHeaderMemberOf");
									rule.ApplyIfAnyOfToCcHeader = GetTransportRuleRecipientIdParameter(runSpaceExecutor, col, "AnyOfToCcHeader");
									rule.ApplyIfAnyOfToCcHeaderMemberOf = GetTransportRuleRecipientIdParameter(runSpaceExecutor, col, "AnyOfToCcHeaderMemberOf");

									rule.ApplyIfMessageSizeOver = ParseByteQuantifiedSizeProperty(col, "MessageSizeOver");

									rule.ApplyIfContentCharacterSetContainsWords = GetMultiValuedProperty(col, "ContentCharacterSetContainsWords");

									rule.ApplyIfSenderManagementRelationship = col.GetNullableEnum<ExchangeOnlineTransportRuleSenderManagementRelationshipEnum>("SenderManagementRelationship");
									rule.ApplyIfBetweenMemberOf1 = GetTransportRuleRecipientIdParameter(runSpaceExecutor, col, "BetweenMemberOf1");
									rule.ApplyIfBetweenMemberOf2 = GetTransportRuleRecipientIdParameter(runSpaceExecutor, col, "BetweenMemberOf2");
									rule.ApplyIfManagerForEvaluatedUser = col.GetNullableEnum<ExchangeOnlineTransportRuleManagerForEvaluatedUserEnum>("ManagerForEvaluatedUser");
									rule.ApplyIfManagerAddresses = GetTransportRuleRecipientIdParameter(runSpaceExecutor, col, "ManagerAddresses");

									rule.ApplyIfADComparisonAttribute = col.GetNullableEnum<ExchangeOnlineTransportRuleADComparisonAttributeEnum>("ADComparisonAttribute");
									rule.ApplyIfADComparisonOperator = col.GetNullableEnum<ExchangeOnlineTransportRuleADComparisonOperatorEnum>("ADComparisonOperator");

									rule.ApplyIfMessageTypeMatches = col.GetNullableEnum<ExchangeOnlineTransportRuleMessageTypeMatchesEnum>("MessageTypeMatches");

									rule.ApplyIfHasClassification = col.GetString("HasClassification");
									rule.ApplyIfHasNoClassification = col.GetBool("HasNoClassification");

									// Read as a nullable int, so a missing threshold stays null.
									// It does not become 0, which the consumer could not tell
									// apart from a real threshold of zero.
									rule.ApplyIfSCLOver = col.GetNullableInt("SCLOver");

									rule.ApplyIfWithImportance = col.GetNullableEnum<ExchangeOnlineTransportRuleWithImportanceEnum>("WithImportance");

									rule.ApplyIfHeaderContainsMessageHeader = col.GetString("HeaderContainsMessageHeader");
									rule.ApplyIfHeaderContainsWords = GetMultiValuedProperty(col, "HeaderContainsWords");
									rule.ApplyIfHeaderMatchesMessageHeader = col.GetString("HeaderMatchesMessageHeader");
									rule.ApplyIfHeaderMatchesPatterns = GetMultiValuedProperty(col, "HeaderMatchesPatterns");

									// Actions

									rule.ActionModerateMessageByUser = GetTransportRuleRecipientIdParameter(runSpaceExecutor, col, "ModerateMessageByUser");

									// Flag-style conditions and actions are read with GetBool into
									// non-nullable members. Each one is stored as a plain true or
									// false, with no null state.
									rule.ActionModerateMessageByManager = col.GetBool("ModerateMessageByManager");

									rule.ActionRedirectMessageTo = GetTransportRuleRecipientIdParameter(runSpaceExecutor, col, "RedirectMessageTo");

									rule.ActionQuarantine = col.GetBool("Quarantine");

									rule.ActionRouteMessageOutboundConnector = col.GetString("RouteMessageOutboundConnector");

									rule.ActionRejectMessageReasonText = col.GetString("RejectMessageReasonText");
									rule.ActionRejectMessageEnhancedStatusCode = col.GetString("RejectMessageEnhancedStatusCode");
									rule.ActionDeleteMessage = col.GetBool("DeleteMessage");

									rule.ActionBlindCopyTo = GetTransportRuleRecipientIdParameter(runSpaceExecutor, col, "BlindCopyTo");

									rule.ActionAddToRecipients = GetTransportRuleRecipientIdParameter(runSpaceExecutor, col, "AddToRecipients");
									rule.ActionCopyTo = GetTransportRuleRecipientIdParameter(runSpaceExecutor, col, "CopyTo");

									rule.ActionAddManagerAsRecipientType = col.GetNullableEnum<ExchangeOnlineTransportRuleAddManagerAsRecipientTypeEnum>("AddManagerAsRecipientType");

									rule.ActionRemoveHeader = col.GetString("RemoveHeader");

									rule.ActionSetHeaderName = col.GetString("SetHeaderName");
									rule.ActionSetHeaderValue = col.GetString("SetHeaderValue");

									rule.ActionApplyClassification = col.GetString("ApplyClassification");

									rule.ActionSetSCL = col.GetNullableInt("SetSCL");

									rule.ActionApplyRightsProtectionTemplate = col.GetString("ApplyRightsProtectionTemplate");
									rule.ActionApplyRightsProtectionCustomizationTemplate = col.GetString("ApplyRightsProtectionCustomizationTemplate");

									rule.ActionRouteMessageOutboundRequireTls = col.GetBool("RouteMessageOutboundRequireTls");

									rule.ActionApplyOME = col.GetBool("ApplyOME");
									rule.ActionRemoveOME = col.GetBool("RemoveOME");
									rule.ActionRemoveOMEv2 = col.GetBool("RemoveOMEv2");

									// The PowerShell property is named PrependSubject, while the
									// model member is ActionPrependSubjectPrefix. A search by
									// model name alone will not find this mapping.
									rule.ActionPrependSubjectPrefix = col.GetString("PrependSubject");

									// These three members read the ApplyHtmlDisclaimer-prefixed
									// properties and drop the Apply prefix on the model side.
									rule.ActionHtmlDisclaimerLocation = col.GetNullableEnum<ExchangeOnlineTransportRuleDisclaimerLocationEnum>("ApplyHtmlDisclaimerLocation");
									rule.ActionHtmlDisclaimerFallbackAction = col.GetNullableEnum<ExchangeOnlineTransportRuleDisclaimerFallbackActionEnum>("ApplyHtmlDisclaimerFallbackAction");
									rule.ActionHtmlDisclaimerText = col.GetString("ApplyHtmlDisclaimerText");

									// Unlike the other recipient fields, this one uses the Single
									// variant of the recipient helper. The helper is still given
									// the executor.
									rule.ActionGenerateIncidentReport = GetTransportRuleRecipientIdParameterSingle(runSpaceExecutor, col, "GenerateIncidentReport");
									rule.ActionIncidentReportContent = GetTransportRuleIncidentReportContentProperty(col, "IncidentReportContent");

									rule.ActionGenerateNotification = col.GetString("GenerateNotification");

									// Exceptions

									// ExceptIf
									rule.ExceptIfFrom = GetTransportRuleRecipientIdParameter(runSpaceExecutor, col, "ExceptIfFrom");
									// Each ExceptIf member reads the property with the ExceptIf
									// prefix. Apart from that prefix, it uses the same accessor or
									// helper as the matching ApplyIf member above. The ApplyIf
									// members read the unprefixed property names. A new condition
									// therefore needs two additions, one in each section.
									rule.ExceptIfFromScope = col.GetNullableEnum<ExchangeOnlineTransportRuleFromScopeEnum>("ExceptIfFromScope");
									rule.ExceptIfFromMemberOf = GetTransportRuleRecipientIdParameter(runSpaceExecutor, col, "ExceptIfFromMemberOf");
									rule.ExceptIfFromAddressContainsWords = GetMultiValuedProperty(col, "ExceptIfFromAddressContainsWords");
									rule.ExceptIfFromAddressMatchesPatterns = GetMultiValuedProperty(col, "ExceptIfFromAddressMatchesPatterns");

									rule.ExceptIfSenderInRecipientList = col.GetNullableEnum<ExchangeOnlineTransportRuleSenderRecipientSupervisionListEnum>("ExceptIfSenderInRecipientList");

									rule.ExceptIfSenderADAttributeContainsWords = GetTransportRulePropertiesListParameter(col, "ExceptIfSenderADAttributeContainsWords");
									rule.ExceptIfSenderADAttributeMatchesPatterns = GetTransportRulePropertiesListParameter(col, "ExceptIfSenderADAttributeMatchesPatterns");

									rule.ExceptIfSenderIpRanges = GetMultiValuedProperty(col, "ExceptIfSenderIpRanges");

									rule.ExceptIfSenderDomainIs = GetMultiValuedProperty(col, "ExceptIfSenderDomainIs");

									rule.ExceptIfSentTo = GetTransportRuleRecipientIdParameter(runSpaceExecutor, col, "ExceptIfSentTo");
									rule.ExceptIfSentToScope = col.GetNullableEnum<ExchangeOnlineTransportRuleSentToScopeEnum>("ExceptIfSentToScope");
									rule.ExceptIfSentToMemberOf = GetTransportRuleRecipientIdParameter(runSpaceExecutor, col, "ExceptIfSentToMemberOf");
									rule.ExceptIfRecipientAddressContainsWords = GetMultiValuedProperty(col, "ExceptIfRecipientAddressContainsWords");
									rule.ExceptIfRecipientAddressMatchesPatterns = GetMultiValuedProperty(col, "ExceptIfRecipientAddressMatchesPatterns");

									rule.ExceptIfRecipientInSenderList = col.GetNullableEnum<ExchangeOnlineTransportRuleSenderRecipientSupervisionListEnum>("ExceptIfRecipientInSenderList");

									rule.ExceptIfRecipientADAttributeContainsWords = GetTransportRulePropertiesListParameter(col, "ExceptIfRecipientADAttributeContainsWords");
									rule.ExceptIfRecipientADAttributeMatchesPatterns = GetTransportRulePropertiesListParameter(col, "ExceptIfRecipientADAttributeMatchesPatterns");

									rule.ExceptIfRecipientDomainIs = GetMultiValuedProperty(col, "ExceptIfRecipientDomainIs");

									rule.ExceptIfSubjectContainsWords = GetMultiValuedProperty(col, "ExceptIfSubjectContainsWords");
									rule.ExceptIfSubjectMatchesPatterns = GetMultiValuedProperty(col, "ExceptIfSubjectMatchesPatterns");
									rule.ExceptIfSubjectOrBodyContainsWords = GetMultiValuedProperty(col, "ExceptIfSubjectOrBodyContainsWords");
									rule.ExceptIfSubjectOrBodyMatchesPatterns = GetMultiValuedProperty(col, "ExceptIfSubjectOrBodyMatchesPatterns");

									rule.ExceptIfAttachmentContainsWords = GetMultiValuedProperty(col, "ExceptIfAttachmentContainsWords");
									rule.ExceptIfAttachmentMatchesPatterns = GetMultiValuedProperty(col, "ExceptIfAttachmentMatchesPatterns");
									rule.ExceptIfAttachmentIsUnsupported = col.GetBool("ExceptIfAttachmentIsUnsupported");
									rule.ExceptIfAttachmentNameMatchesPatterns = GetMultiValuedProperty(col, "ExceptIfAttachmentNameMatchesPatterns");
									rule.ExceptIfAttachmentExtensionMatchesWords = GetMultiValuedProperty(col, "ExceptIfAttachmentExtensionMatchesWords");
									rule.ExceptIfAttachmentSizeOver = ParseByteQuantifiedSizeProperty(col, "ExceptIfAttachmentSizeOver");
									rule.ExceptIfAttachmentProcessingLimitExceeded = col.GetBool("ExceptIfAttachmentProcessingLimitExceeded");
									rule.ExceptIfAttachmentHasExecutableContent = col.GetBool("ExceptIfAttachmentHasExecutableContent");
									rule.ExceptIfAttachmentIsPasswordProtected = col.GetBool("ExceptIfAttachmentIsPasswordProtected");
									rule.ExceptIfAttachmentPropertyContainsWords = GetTransportRulePropertiesListParameter(col, "ExceptIfAttachmentPropertyContainsWords");

									rule.ExceptIfAnyOfRecipientAddressContainsWords = GetMultiValuedProperty(col, "ExceptIfAnyOfRecipientAddressContainsWords");
									rule.ExceptIfAnyOfRecipientAddressMatchesPatterns = GetMultiValuedProperty(col, "ExceptIfAnyOfRecipientAddressMatchesPatterns");

									rule.ExceptIfAnyOfToHeader = GetTransportRuleRecipientIdParameter(runSpaceExecutor, col, "ExceptIfAnyOfToHeader");
									rule.ExceptIfAnyOfToHeaderMemberOf = GetTransportRuleRecipientIdParameter(runSpaceExecutor, col, "ExceptIfAnyOfToHeaderMemberOf");
									rule.ExceptIfAnyOfCcHeader = GetTransportRuleRecipientIdParameter(runSpaceExecutor, col, "ExceptIfAnyOfCcHeader");
									rule.ExceptIfAnyOfCcHeaderMemberOf = GetTransportRuleRecipientIdParameter(runSpaceExecutor, col, "ExceptIfAnyOfCcHeaderMemberOf");
									rule.ExceptIfAnyOfToCcHeader = GetTransportRuleRecipientIdParameter(runSpaceExecutor, col, "ExceptIfAnyOfToCcHeader");
									rule.ExceptIfAnyOfToCcHeaderMemberOf = GetTransportRuleRecipientIdParameter(runSpaceExecutor, col, "ExceptIfAnyOfToCcHeaderMemberOf");

									rule.ExceptIfMessageSizeOver = ParseByteQuantifiedSizeProperty(col, "ExceptIfMessageSizeOver");

									rule.ExceptIfContentCharacterSetContainsWords = GetMultiValuedProperty(col, "ExceptIfContentCharacterSetContainsWords");

									rule.ExceptIfSenderManagementRelationship = col.GetNullableEnum<ExchangeOnlineTransportRuleSenderManagementRelationshipEnum>("ExceptIfSenderManagementRelationship");
									rule.ExceptIfBetweenMemberOf1 = GetTransportRuleRecipientIdParameter(runSpaceExecutor, col, "ExceptIfBetweenMemberOf1");
									rule.ExceptIfBetweenMemberOf2 = GetTransportRuleRecipientIdParameter(runSpaceExecutor, col, "ExceptIfBetweenMemberOf2");
									rule.ExceptIfManagerForEvaluatedUser = col.GetNullableEnum<ExchangeOnlineTransportRuleManagerForEvaluatedUserEnum>("ExceptIfManagerForEvaluatedUser");
									rule.ExceptIfManagerAddresses = GetTransportRuleRecipientIdParameter(runSpaceExecutor, col, "ExceptIfManagerAddresses");

									rule.ExceptIfADComparisonAttribute = col.GetNullableEnum<ExchangeOnlineTransportRuleADComparisonAttributeEnum>("ExceptIfADComparisonAttribute");
									rule.ExceptIfADComparisonOperator = col.GetNullableEnum<ExchangeOnlineTransportRuleADComparisonOperatorEnum>("ExceptIfADComparisonOperator");

									rule.ExceptIfMessageTypeMatches = col.GetNullableEnum<ExchangeOnlineTransportRuleMessageTypeMatchesEnum>("ExceptIfMessageTypeMatches");

									rule.ExceptIfHasClassification = col.GetString("ExceptIfHasClassification");
									rule.ExceptIfHasNoClassification = col.GetBool("ExceptIfHasNoClassification");

									rule.ExceptIfSCLOver = col.GetNullableInt("ExceptIfSCLOver");

									rule.ExceptIfWithImportance = col.GetNullableEnum<ExchangeOnlineTransportRuleWithImportanceEnum>("ExceptIfWithImportance");

									rule.ExceptIfHeaderContainsMessageHeader = col.GetString("ExceptIfHeaderContainsMessageHeader");
									rule.ExceptIfHeaderContainsWords = GetMultiValuedProperty(col, "ExceptIfHeaderContainsWords");
									rule.ExceptIfHeaderMatchesMessageHeader = col.GetString("ExceptIfHeaderMatchesMessageHeader");
									rule.ExceptIfHeaderMatchesPatterns = GetMultiValuedProperty(col, "ExceptIfHeaderMatchesPatterns");
								}

								// Reached only when every read for this object has succeeded.
								result.Add(rule);
							}
							catch (Exception ex)
							{
								// The exception text is included in the message and also passed as
								// the exception argument. The loop then continues with the next
								// object.
								ExchangeOnlineLog.LogError($"{nameof(GetTransportRules)}. Error on parsing transport rule. Message:'{ex}'", ex);
							}
						}
					}
				}
				catch (Exception ex)
				{
					// The not-found check runs only when an identity was given, using
					// IsNullOrWhiteSpace. A whitespace-only identity was still sent as a
					// parameter, but its failure takes the generic error branch below.
					if (!string.IsNullOrWhiteSpace(identity))
					{
						// A missing rule is recognized by a substring match on the exception
						// message, with the identity inserted exactly as the caller passed it. If
						// the service words the message differently or quotes the identity in
						// another form, the failure is logged as an error instead. In both cases
						// the method returns an empty array.
						if (ex.Message.Contains($"The operation couldn't be performed because object '{identity}' couldn't be found on"))
						{
							ExchangeOnlineLog.LogInfo($"The object '{identity}' doesn't exist.");
						}
						else
						{
							// Any other failure for a specific identity is logged as an error. The
							// caller still gets the partial or empty result and no exception.
							ExchangeOnlineLog.LogError(ex);
						}
					}
					else
					{
						ExchangeOnlineLog.LogError(ex);
					}
				}
				finally
				{
					// Runs before the using block disposes the executor, so the end entry is
					// written on every path through the try block.
					ExchangeOnlineLog.LogEnd(nameof(GetTransportRules));
				}
			}
			// An empty array can mean several things: no rules exist, the identity was not found,
			// or the command failed. Callers that need to tell these apart must rely on the log.
			return result.ToArray();
		}
	}
}
