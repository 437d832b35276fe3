/*
 * Builds a PowerShell Command that creates a transport rule (New-TransportRule) or updates one
 * (Set-TransportRule) from an ExchangeTransportRule, mapping its conditions, actions and ExceptIf
 * exceptions onto cmdlet parameters. First it makes sure the organization's common dynamic
 * distribution group exists, and it puts that group's name at the head of FromMemberOf. On update,
 * the enabled state is changed through separate enable/disable calls. Optional values the rule
 * leaves unset are sent as null, while on create they are left out. Account lists are reduced to
 * AccountName arrays, enums to their names through Enum.GetName, and word, pattern, attribute and
 * classification lists are built by helper methods. The finished command is returned without being
 * invoked.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.DirectoryServices;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Linq;
using System.Collections;

using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Providers.HostedSolution
{
	public partial class ExchangeSE : HostingServiceProviderBase, IExchangeServer
	{
		#region Transprot Rules

		/// <summary>
		/// Returns a Command whose name and parameters depend on isUpdate: false gives
		/// New-TransportRule with Enabled, and true gives Set-TransportRule addressed by rule.Id.
		/// Most optional properties follow one three-way rule: a usable value adds the parameter,
		/// an unset value on create omits it, and an unset value on update adds it with null. The
		/// rule argument is dereferenced without a null check, so it must not be null.
		/// </summary>
		private Command CreateUpdateTransportRuleCommand(string organizationId, string organizationDistinguishedName, ExchangeTransportRule rule, bool isUpdate = false)
		{
			// Create CommonDynamicDistributionGroup for Transport Rules automatically.
			string cddgName = ExchangeTransportRuleHelper.BuildDynamicDistributionGroupName(organizationId);
			// Runs before any branching, so every call ensures the group exists, including an
			// update that only changes the name. The same cddgName is reused below as the first
			// FromMemberOf entry, so both must come from the same
			// BuildDynamicDistributionGroupName result.
			AddCommonDynamicDistributionGroupForTransportRulesIfNotExist(organizationId, organizationDistinguishedName, cddgName);

			// Assigned on both branches below. Everything after the branch adds parameters to
			// whichever cmdlet was chosen, so parameter names must be valid for both
			// New-TransportRule and Set-TransportRule.
			Command cmd;
			if (!isUpdate)
			{
				// Create path: no Identity is sent, and the enabled state goes in as an ordinary
				// parameter of the new rule.
				cmd = new Command("New-TransportRule");

				// Enabled is passed only here. On the update path the enabled state is set through
				// separate calls instead of through Set-TransportRule.
				cmd.Parameters.Add("Enabled", rule.Enabled);
			}
			else
			{
				// Update path: the existing rule is addressed by its Id turned into a string, so
				// rule.Id must identify a rule that already exists in the organization.
				cmd = new Command("Set-TransportRule");
				cmd.Parameters.Add("Identity", rule.Id.ToString());

                // Execute Enable-/Disable-TransportRule.
				if (rule.Enabled)
                {
                    // EnableTransportRule and DisableTransportRule are called while the command is
                    // still being built. The enabled state is therefore requested before this
                    // method returns the Set-TransportRule command, and it is requested even if
                    // the caller never runs that command.
                    EnableTransportRule(organizationId, rule.Id.ToString());
                }
                else
                {
                    // Exactly one of the two calls is made per update, chosen by rule.Enabled.
                    // Both calls receive the same organization id and rule id string.
                    DisableTransportRule(organizationId, rule.Id.ToString());
                }
			}

			// General.
			cmd.Parameters.Add("Name", rule.Name);
			// Name and Comments are added without any check on both paths, so an update always
			// writes whatever the rule object holds, null included.
			cmd.Parameters.Add("Comments", rule.Comments);
			// Confirm is set to false so the cmdlet runs without asking for interactive
			// confirmation.
			cmd.Parameters.Add("Confirm", false);

			// The settings from here through SenderAddressLocation are added unconditionally. The
			// ?.ToString() call turns a null property into a null value, so an unset setting is
			// sent as null on create as well as on update, not left out. Example: Mode null gives
			// Mode=null, and a set Mode gives its ToString text.
			cmd.Parameters.Add("SetAuditSeverity", rule.SetAuditSeverity?.ToString());
			cmd.Parameters.Add("Mode", rule.Mode?.ToString());
			// ActivationDate and ExpiryDate go through ToString like their neighbours, so the
			// cmdlet receives text rather than the property's own type.
			cmd.Parameters.Add("ActivationDate", rule.ActivationDate?.ToString());
			cmd.Parameters.Add("ExpiryDate", rule.ExpiryDate?.ToString());
			// StopRuleProcessing is passed as the raw property value, without the ?.ToString()
			// conversion used by the lines around it.
			cmd.Parameters.Add("StopRuleProcessing", rule.StopRuleProcessing);
			cmd.Parameters.Add("RuleErrorAction", rule.RuleErrorAction?.ToString());
            // SenderAddressLocation is the last of the unconditional general settings. The
            // conditional blocks that follow are the ones that may omit a parameter on create.
            cmd.Parameters.Add("SenderAddressLocation", rule.SenderAddressLocation?.ToString());

            // Conditions.
            if (rule.ApplyIfFrom != null && rule.ApplyIfFrom.Count > 0)
			{
				// Only the AccountName of each entry is sent, in list order. A null list and an
				// empty list are treated the same: nothing on create, and null through the
				// isUpdate branch.
				cmd.Parameters.Add("From",
					rule.ApplyIfFrom.Select(x => x.AccountName).ToArray());
			}
			else if (isUpdate)
			{
				// To clear the parameter.
				cmd.Parameters.Add("From", null);
			}

			// Nullable enum settings are converted with Enum.GetName, which returns the declared
			// constant name. Example: a value whose constant is named X is sent as the text "X". A
			// value with no named constant yields null, which the cmdlet then receives as an
			// explicit null.
			if (rule.ApplyIfFromScope != null)
			{
				cmd.Parameters.Add("FromScope", Enum.GetName(typeof(ExchangeTransportRuleFromScopeEnum), rule.ApplyIfFromScope.Value));
			}
			else if (isUpdate)
			{
				// Sending null for the scope on update keeps the stored rule in step with a rule
				// object whose ApplyIfFromScope has been unset.
				cmd.Parameters.Add("FromScope", null);
			}

			// CommonDynamicDistributionGroup is always included.
			List<string> fromMemberOfAccounts = new List<string>()
			{
				cddgName
			};
			if (rule.ApplyIfFromMemberOf != null && rule.ApplyIfFromMemberOf.Count > 0)
			{
				fromMemberOfAccounts.AddRange(rule.ApplyIfFromMemberOf.Select(x => x.AccountName));
			}
			// Added on create and update alike. On update the complete array is sent each time, so
			// a group removed from ApplyIfFromMemberOf is absent from it while the common group is
			// still present.
			cmd.Parameters.Add("FromMemberOf", fromMemberOfAccounts.ToArray());

			// Word lists pass through BuildTransportRuleWordArrayProperty with true. Its result's
			// Length is read at once, so the helper must return an array, possibly empty, and
			// never null. A Length of zero is what counts as unset here.
			string[] applyIfFromAddressContainsWords = BuildTransportRuleWordArrayProperty(rule.ApplyIfFromAddressContainsWords, true);
			if (applyIfFromAddressContainsWords.Length > 0)
			{
				cmd.Parameters.Add("FromAddressContainsWords", applyIfFromAddressContainsWords);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("FromAddressContainsWords", null);
			}

			// Pattern lists use BuildTransportRuleMultiValuedParameter with the same true flag.
			// They need the same non-null array and follow the same emptiness test and clearing
			// rule as the word lists.
			string[] applyIfFromAddressMatchesPatterns = BuildTransportRuleMultiValuedParameter(rule.ApplyIfFromAddressMatchesPatterns, true);
			if (applyIfFromAddressMatchesPatterns.Length > 0)
			{
				cmd.Parameters.Add("FromAddressMatchesPatterns", applyIfFromAddressMatchesPatterns);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("FromAddressMatchesPatterns", null);
			}

			// AD attribute conditions are built by BuildTransportRulePropertiesListParameter as a
			// List<string>. The list is tested with Count and turned into an array only when it
			// has entries.
			List<string> applyIfSenderADAttributeContainsWords = BuildTransportRulePropertiesListParameter(rule.ApplyIfSenderADAttributeContainsWords);
			if (applyIfSenderADAttributeContainsWords.Count > 0)
			{
				cmd.Parameters.Add("SenderADAttributeContainsWords", applyIfSenderADAttributeContainsWords.ToArray());
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("SenderADAttributeContainsWords", null);
			}

			// Same helper and rule as the ContainsWords variant above. The two are independent, so
			// either can be set or cleared without the other.
			List<string> applyIfSenderADAttributeMatchesPatterns = BuildTransportRulePropertiesListParameter(rule.ApplyIfSenderADAttributeMatchesPatterns);
			if (applyIfSenderADAttributeMatchesPatterns.Count > 0)
			{
				cmd.Parameters.Add("SenderADAttributeMatchesPatterns", applyIfSenderADAttributeMatchesPatterns.ToArray());
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("SenderADAttributeMatchesPatterns", null);
			}

			// Flag-style conditions such as HasSenderOverride are added with no check. They are
			// therefore present on every call, and an update always writes the rule's current
			// value.
			cmd.Parameters.Add("HasSenderOverride", rule.ApplyIfHasSenderOverride);

			// SenderIpRanges is built with the multi-valued helper, like the pattern parameters,
			// and follows the usual rule that an empty result means unset.
			string[] applyIfSenderIpRanges = BuildTransportRuleMultiValuedParameter(rule.ApplyIfSenderIpRanges, true);
			if (applyIfSenderIpRanges.Length > 0)
			{
				cmd.Parameters.Add("SenderIpRanges", applyIfSenderIpRanges);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("SenderIpRanges", null);
			}

			// Sender domains reuse the word helper. An empty result on update sends
			// SenderDomainIs=null.
			string[] applyIfSenderDomainIs = BuildTransportRuleWordArrayProperty(rule.ApplyIfSenderDomainIs, true);
			if (applyIfSenderDomainIs.Length > 0)
			{
				cmd.Parameters.Add("SenderDomainIs", applyIfSenderDomainIs);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("SenderDomainIs", null);
			}

			// SentTo mirrors From: an AccountName array when the list has entries, nothing on
			// create, and null on update.
			if (rule.ApplyIfSentTo != null && rule.ApplyIfSentTo.Count > 0)
			{
				cmd.Parameters.Add("SentTo", rule.ApplyIfSentTo.Select(x => x.AccountName).ToArray());
			}
			else if (isUpdate)
			{
				// To clear the parameter.
				cmd.Parameters.Add("SentTo", null);
			}

			// SentToScope uses its own enum type in Enum.GetName, separate from FromScope. Passing
			// a value under the wrong type would produce a different name or null.
			if (rule.ApplyIfSentToScope != null)
			{
				cmd.Parameters.Add("SentToScope", Enum.GetName(typeof(ExchangeTransportRuleSentToScopeEnum), rule.ApplyIfSentToScope.Value));
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("SentToScope", null);
			}

			// Unlike FromMemberOf, no common group is prepended here, so an empty
			// ApplyIfSentToMemberOf really does clear the parameter on update.
			if (rule.ApplyIfSentToMemberOf != null && rule.ApplyIfSentToMemberOf.Count > 0)
			{
				// SentToMemberOf (Support Multiple groups).
				cmd.Parameters.Add("SentToMemberOf", rule.ApplyIfSentToMemberOf.Select(x => x.AccountName).ToArray());
			}
			else if (isUpdate)
			{
				// To clear the parameter.
				cmd.Parameters.Add("SentToMemberOf", null);
			}

			// Recipient address words follow the same word-helper pattern as the sender address
			// words above.
			string[] applyIfRecipientAddressContainsWords = BuildTransportRuleWordArrayProperty(rule.ApplyIfRecipientAddressContainsWords, true);
			if (applyIfRecipientAddressContainsWords.Length > 0)
			{
				cmd.Parameters.Add("RecipientAddressContainsWords", applyIfRecipientAddressContainsWords);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("RecipientAddressContainsWords", null);
			}

			// The recipient address pattern variant uses the multi-valued helper and the same
			// clearing rule.
			string[] applyIfRecipientAddressMatchesPatterns = BuildTransportRuleMultiValuedParameter(rule.ApplyIfRecipientAddressMatchesPatterns, true);
			if (applyIfRecipientAddressMatchesPatterns.Length > 0)
			{
				cmd.Parameters.Add("RecipientAddressMatchesPatterns", applyIfRecipientAddressMatchesPatterns);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("RecipientAddressMatchesPatterns", null);
			}

			// RecipientInSenderList is converted through
			// ExchangeTransportRuleSenderRecipientSupervisionListEnum, and the ExceptIf
			// counterpart uses the same enum.
			if (rule.ApplyIfRecipientInSenderList != null)
			{
				cmd.Parameters.Add("RecipientInSenderList", Enum.GetName(typeof(ExchangeTransportRuleSenderRecipientSupervisionListEnum), rule.ApplyIfRecipientInSenderList.Value));
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("RecipientInSenderList", null);
			}

			// Recipient AD attribute words use the list helper, like the sender variant, with the
			// Count test deciding whether the parameter is unset.
			List<string> applyIfRecipientADAttributeContainsWords = BuildTransportRulePropertiesListParameter(rule.ApplyIfRecipientADAttributeContainsWords);
			if (applyIfRecipientADAttributeContainsWords.Count > 0)
			{
				cmd.Parameters.Add("RecipientADAttributeContainsWords", applyIfRecipientADAttributeContainsWords.ToArray());
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("RecipientADAttributeContainsWords", null);
			}

			List<string> applyIfRecipientADAttributeMatchesPatterns = BuildTransportRulePropertiesListParameter(rule.ApplyIfRecipientADAttributeMatchesPatterns);
			if (applyIfRecipientADAttributeMatchesPatterns.Count > 0)
			{
				cmd.Parameters.Add("RecipientADAttributeMatchesPatterns", applyIfRecipientADAttributeMatchesPatterns.ToArray());
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("RecipientADAttributeMatchesPatterns", null);
			}

			// Recipient domains mirror sender domains through the word helper.
			string[] applyIfRecipientDomainIs = BuildTransportRuleWordArrayProperty(rule.ApplyIfRecipientDomainIs, true);
			if (applyIfRecipientDomainIs.Length > 0)
			{
				cmd.Parameters.Add("RecipientDomainIs", applyIfRecipientDomainIs);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("RecipientDomainIs", null);
			}

			// The subject, subject-or-body and attachment word and pattern blocks that follow are
			// independent of each other. Each one is omitted or nulled separately when its own
			// result is empty.
			string[] applyIfSubjectContainsWords = BuildTransportRuleWordArrayProperty(rule.ApplyIfSubjectContainsWords, true);
			if (applyIfSubjectContainsWords.Length > 0)
			{
				cmd.Parameters.Add("SubjectContainsWords", applyIfSubjectContainsWords);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("SubjectContainsWords", null);
			}

			string[] applyIfSubjectMatchesPatterns = BuildTransportRuleMultiValuedParameter(rule.ApplyIfSubjectMatchesPatterns, true);
			if (applyIfSubjectMatchesPatterns.Length > 0)
			{
				cmd.Parameters.Add("SubjectMatchesPatterns", applyIfSubjectMatchesPatterns);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("SubjectMatchesPatterns", null);
			}

			string[] applyIfSubjectOrBodyContainsWords = BuildTransportRuleWordArrayProperty(rule.ApplyIfSubjectOrBodyContainsWords, true);
			if (applyIfSubjectOrBodyContainsWords.Length > 0)
			{
				cmd.Parameters.Add("SubjectOrBodyContainsWords", applyIfSubjectOrBodyContainsWords);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("SubjectOrBodyContainsWords", null);
			}

			// The subject-or-body pattern variant is built with the multi-valued helper.
			string[] applyIfSubjectOrBodyMatchesPatterns = BuildTransportRuleMultiValuedParameter(rule.ApplyIfSubjectOrBodyMatchesPatterns, true);
			if (applyIfSubjectOrBodyMatchesPatterns.Length > 0)
			{
				cmd.Parameters.Add("SubjectOrBodyMatchesPatterns", applyIfSubjectOrBodyMatchesPatterns);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("SubjectOrBodyMatchesPatterns", null);
			}

			string[] applyIfAttachmentContainsWords = BuildTransportRuleWordArrayProperty(rule.ApplyIfAttachmentContainsWords, true);
			if (applyIfAttachmentContainsWords.Length > 0)
			{
				cmd.Parameters.Add("AttachmentContainsWords", applyIfAttachmentContainsWords);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("AttachmentContainsWords", null);
			}

			string[] applyIfAttachmentMatchesPatterns = BuildTransportRuleMultiValuedParameter(rule.ApplyIfAttachmentMatchesPatterns, true);
			if (applyIfAttachmentMatchesPatterns.Length > 0)
			{
				cmd.Parameters.Add("AttachmentMatchesPatterns", applyIfAttachmentMatchesPatterns);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("AttachmentMatchesPatterns", null);
			}

			// AttachmentIsUnsupported is added with no check, following the same rule as
			// HasSenderOverride.
			cmd.Parameters.Add("AttachmentIsUnsupported", rule.ApplyIfAttachmentIsUnsupported);

			// Attachment name patterns use the multi-valued helper, while the extension block
			// below uses the word helper.
			string[] applyIfAttachmentNameMatchesPatterns = BuildTransportRuleMultiValuedParameter(rule.ApplyIfAttachmentNameMatchesPatterns, true);
			if (applyIfAttachmentNameMatchesPatterns.Length > 0)
			{
				cmd.Parameters.Add("AttachmentNameMatchesPatterns", applyIfAttachmentNameMatchesPatterns);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("AttachmentNameMatchesPatterns", null);
			}

			string[] applyIfAttachmentExtensionMatchesWords = BuildTransportRuleWordArrayProperty(rule.ApplyIfAttachmentExtensionMatchesWords, true);
			if (applyIfAttachmentExtensionMatchesWords.Length > 0)
			{
				cmd.Parameters.Add("AttachmentExtensionMatchesWords", applyIfAttachmentExtensionMatchesWords);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("AttachmentExtensionMatchesWords", null);
			}

			// AttachmentSizeOver passes the nullable property itself rather than .Value. The null
			// test above means the value sent on this branch is non-null.
			if (rule.ApplyIfAttachmentSizeOver != null)
			{
				cmd.Parameters.Add("AttachmentSizeOver", rule.ApplyIfAttachmentSizeOver);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("AttachmentSizeOver", null);
			}

			// These three attachment flags are added on every call, so none of them goes through
			// the isUpdate clearing branch.
			cmd.Parameters.Add("AttachmentProcessingLimitExceeded", rule.ApplyIfAttachmentProcessingLimitExceeded);
			cmd.Parameters.Add("AttachmentHasExecutableContent", rule.ApplyIfAttachmentHasExecutableContent);
			cmd.Parameters.Add("AttachmentIsPasswordProtected", rule.ApplyIfAttachmentIsPasswordProtected);

			// Attachment property matches share the list helper used for AD attributes, so they
			// are tested with Count and converted with ToArray.
			List<string> applyIfAttachmentPropertyContainsWords = BuildTransportRulePropertiesListParameter(rule.ApplyIfAttachmentPropertyContainsWords);
			if (applyIfAttachmentPropertyContainsWords.Count > 0)
			{
				cmd.Parameters.Add("AttachmentPropertyContainsWords", applyIfAttachmentPropertyContainsWords.ToArray());
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("AttachmentPropertyContainsWords", null);
			}

			// Any-of-recipient words and patterns follow the same word and multi-valued helper
			// pattern as the single-recipient blocks.
			string[] applyIfAnyOfRecipientAddressContainsWords = BuildTransportRuleWordArrayProperty(rule.ApplyIfAnyOfRecipientAddressContainsWords, true);
			if (applyIfAnyOfRecipientAddressContainsWords.Length > 0)
			{
				cmd.Parameters.Add("AnyOfRecipientAddressContainsWords", applyIfAnyOfRecipientAddressContainsWords);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("AnyOfRecipientAddressContainsWords", null);
			}

			string[] applyIfAnyOfRecipientAddressMatchesPatterns = BuildTransportRuleMultiValuedParameter(rule.ApplyIfAnyOfRecipientAddressMatchesPatterns, true);
			if (applyIfAnyOfRecipientAddressMatchesPatterns.Length > 0)
			{
				cmd.Parameters.Add("AnyOfRecipientAddressMatchesPatterns", applyIfAnyOfRecipientAddressMatchesPatterns);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("AnyOfRecipientAddressMatchesPatterns", null);
			}

			// Data classifications are built by BuildTransportRuleSensitiveInfoListParameter as a
			// list of Hashtable entries. ToArray makes a Hashtable[] for the parameter, and an
			// empty list counts as unset.
			List<Hashtable> applyIfMessageContainsDataClassifications = BuildTransportRuleSensitiveInfoListParameter(rule.ApplyIfMessageContainsDataClassifications);
			if (applyIfMessageContainsDataClassifications.Count > 0)
			{
				cmd.Parameters.Add("MessageContainsDataClassifications", applyIfMessageContainsDataClassifications.ToArray());
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("MessageContainsDataClassifications", null);
			}

			// The header recipient lists (To, Cc and To-or-Cc, each with a MemberOf variant) use
			// the AccountName-array pattern in six independent blocks, each cleared on its own on
			// update.
			if (rule.ApplyIfAnyOfToHeader != null && rule.ApplyIfAnyOfToHeader.Count > 0)
			{
				cmd.Parameters.Add("AnyOfToHeader", rule.ApplyIfAnyOfToHeader.Select(x => x.AccountName).ToArray());
			}
			else if (isUpdate)
			{
				// To clear the parameter.
				cmd.Parameters.Add("AnyOfToHeader", null);
			}

			if (rule.ApplyIfAnyOfToHeaderMemberOf != null && rule.ApplyIfAnyOfToHeaderMemberOf.Count > 0)
			{
				cmd.Parameters.Add("AnyOfToHeaderMemberOf", rule.ApplyIfAnyOfToHeaderMemberOf.Select(x => x.AccountName).ToArray());
			}
			else if (isUpdate)
			{
				// To clear the parameter.
				cmd.Parameters.Add("AnyOfToHeaderMemberOf", null);
			}

			if (rule.ApplyIfAnyOfCcHeader != null && rule.ApplyIfAnyOfCcHeader.Count > 0)
			{
				cmd.Parameters.Add("AnyOfCcHeader", rule.ApplyIfAnyOfCcHeader.Select(x => x.AccountName).ToArray());
			}
			else if (isUpdate)
			{
				// To clear the parameter.
				cmd.Parameters.Add("AnyOfCcHeader", null);
			}

			if (rule.ApplyIfAnyOfCcHeaderMemberOf != null && rule.ApplyIfAnyOfCcHeaderMemberOf.Count > 0)
			{
				cmd.Parameters.Add("AnyOfCcHeaderMemberOf", rule.ApplyIfAnyOfCcHeaderMemberOf.Select(x => x.AccountName).ToArray());
			}
			else if (isUpdate)
			{
				// To clear the parameter.
				cmd.Parameters.Add("AnyOfCcHeaderMemberOf", null);
			}

			if (rule.ApplyIfAnyOfToCcHeader != null && rule.ApplyIfAnyOfToCcHeader.Count > 0)
			{
				cmd.Parameters.Add("AnyOfToCcHeader", rule.ApplyIfAnyOfToCcHeader.Select(x => x.AccountName).ToArray());
			}
			else if (isUpdate)
			{
				// To clear the parameter.
				cmd.Parameters.Add("AnyOfToCcHeader", null);
			}

			if (rule.ApplyIfAnyOfToCcHeaderMemberOf != null && rule.ApplyIfAnyOfToCcHeaderMemberOf.Count > 0)
			{
				cmd.Parameters.Add("AnyOfToCcHeaderMemberOf", rule.ApplyIfAnyOfToCcHeaderMemberOf.Select(x => x.AccountName).ToArray());
			}
			else if (isUpdate)
			{
				// To clear the parameter.
				cmd.Parameters.Add("AnyOfToCcHeaderMemberOf", null);
			}

			// MessageSizeOver, like AttachmentSizeOver, forwards the nullable property as it is
			// once it is known to be non-null.
			if (rule.ApplyIfMessageSizeOver != null)
			{
				cmd.Parameters.Add("MessageSizeOver", rule.ApplyIfMessageSizeOver);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("MessageSizeOver", null);
			}

			// Character set words use the word helper and clear on update when empty.
			string[] applyIfContentCharacterSetContainsWords = BuildTransportRuleWordArrayProperty(rule.ApplyIfContentCharacterSetContainsWords, true);
			if (applyIfContentCharacterSetContainsWords.Length > 0)
			{
				cmd.Parameters.Add("ContentCharacterSetContainsWords", applyIfContentCharacterSetContainsWords);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ContentCharacterSetContainsWords", null);
			}

			// SenderManagementRelationship is one enum name and becomes null on update when unset.
			if (rule.ApplyIfSenderManagementRelationship != null)
			{
				cmd.Parameters.Add("SenderManagementRelationship", Enum.GetName(typeof(ExchangeTransportRuleSenderManagementRelationshipEnum), rule.ApplyIfSenderManagementRelationship.Value));
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("SenderManagementRelationship", null);
			}

			// Both group lists must have entries for either to be sent. Example: MemberOf1 with
			// one group and MemberOf2 empty sends neither on create and nulls both on update, so a
			// half-filled pair counts as no condition.
			if (rule.ApplyIfBetweenMemberOf1 != null && rule.ApplyIfBetweenMemberOf1.Count > 0 &&
				rule.ApplyIfBetweenMemberOf2 != null && rule.ApplyIfBetweenMemberOf2.Count > 0)
			{
				cmd.Parameters.Add("BetweenMemberOf1", rule.ApplyIfBetweenMemberOf1.Select(x => x.AccountName).ToArray());
				cmd.Parameters.Add("BetweenMemberOf2", rule.ApplyIfBetweenMemberOf2.Select(x => x.AccountName).ToArray());
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("BetweenMemberOf1", null);
				cmd.Parameters.Add("BetweenMemberOf2", null);
			}

			// ManagerForEvaluatedUser and ManagerAddresses are sent together. The enum alone or
			// the address list alone counts as unset, and on update both are nulled.
			if (rule.ApplyIfManagerForEvaluatedUser != null && rule.ApplyIfManagerAddresses != null && rule.ApplyIfManagerAddresses.Count > 0)
			{
				cmd.Parameters.Add("ManagerForEvaluatedUser", Enum.GetName(typeof(ExchangeTransportRuleManagerForEvaluatedUserEnum), rule.ApplyIfManagerForEvaluatedUser.Value));
				cmd.Parameters.Add("ManagerAddresses", rule.ApplyIfManagerAddresses.Select(x => x.AccountName).ToArray());
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ManagerForEvaluatedUser", null);
				cmd.Parameters.Add("ManagerAddresses", null);
			}

			// The AD comparison needs both the attribute and the operator. If either is null, both
			// parameters are left out on create and both are nulled on update.
			if (rule.ApplyIfADComparisonAttribute != null && rule.ApplyIfADComparisonOperator != null)
			{
				cmd.Parameters.Add("ADComparisonAttribute", Enum.GetName(typeof(ExchangeTransportRuleADComparisonAttributeEnum), rule.ApplyIfADComparisonAttribute.Value));
				cmd.Parameters.Add("ADComparisonOperator", Enum.GetName(typeof(ExchangeTransportRuleADComparisonOperatorEnum), rule.ApplyIfADComparisonOperator.Value));
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ADComparisonAttribute", null);
				cmd.Parameters.Add("ADComparisonOperator", null);
			}

			// MessageTypeMatches is converted through its own enum type and cleared on update when
			// null.
			if (rule.ApplyIfMessageTypeMatches != null)
			{
				cmd.Parameters.Add("MessageTypeMatches", Enum.GetName(typeof(ExchangeTransportRuleMessageTypeMatchesEnum), rule.ApplyIfMessageTypeMatches.Value));
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("MessageTypeMatches", null);
			}

			// HasClassification is a plain string. IsNullOrWhiteSpace treats null, empty and blank
			// text alike, so "  " is omitted on create and cleared on update.
			if (!string.IsNullOrWhiteSpace(rule.ApplyIfHasClassification))
			{
				cmd.Parameters.Add("HasClassification", rule.ApplyIfHasClassification);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("HasClassification", null);
			}

			// HasNoClassification is added on every call, so it is sent even when
			// HasClassification is also set.
			cmd.Parameters.Add("HasNoClassification", rule.ApplyIfHasNoClassification);

			// SCLOver sends .Value, the unwrapped number, once the null check has passed.
			if (rule.ApplyIfSCLOver != null)
			{
				cmd.Parameters.Add("SCLOver", rule.ApplyIfSCLOver.Value);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("SCLOver", null);
			}

			// WithImportance follows the nullable-enum rule through
			// ExchangeTransportRuleWithImportanceEnum.
			if (rule.ApplyIfWithImportance != null)
			{
				cmd.Parameters.Add("WithImportance", Enum.GetName(typeof(ExchangeTransportRuleWithImportanceEnum), rule.ApplyIfWithImportance.Value));
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("WithImportance", null);
			}

			// The word array is built before the check so its Length can be part of the condition.
			// The header name and the words form a pair: a header name with no words, or words
			// with a blank header name, sends neither.
			string[] applyIfHeaderContainsWords = BuildTransportRuleWordArrayProperty(rule.ApplyIfHeaderContainsWords, true);
			if (!string.IsNullOrWhiteSpace(rule.ApplyIfHeaderContainsMessageHeader) && applyIfHeaderContainsWords.Length > 0)
			{
				cmd.Parameters.Add("HeaderContainsMessageHeader", rule.ApplyIfHeaderContainsMessageHeader);
				cmd.Parameters.Add("HeaderContainsWords", applyIfHeaderContainsWords);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("HeaderContainsMessageHeader", null);
				cmd.Parameters.Add("HeaderContainsWords", null);
			}

			// The pattern pair follows the same all-or-nothing rule with
			// HeaderMatchesMessageHeader.
			string[] applyIfHeaderMatchesPatterns = BuildTransportRuleMultiValuedParameter(rule.ApplyIfHeaderMatchesPatterns, true);
			if (!string.IsNullOrWhiteSpace(rule.ApplyIfHeaderMatchesMessageHeader) && applyIfHeaderMatchesPatterns.Length > 0)
			{
				cmd.Parameters.Add("HeaderMatchesMessageHeader", rule.ApplyIfHeaderMatchesMessageHeader);
				cmd.Parameters.Add("HeaderMatchesPatterns", applyIfHeaderMatchesPatterns);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("HeaderMatchesMessageHeader", null);
				cmd.Parameters.Add("HeaderMatchesPatterns", null);
			}

			// Actions.
			if (rule.ActionModerateMessageByUser != null && rule.ActionModerateMessageByUser.Count > 0)
			{
				// The action section reuses the condition patterns: recipient lists become
				// AccountName arrays, and unset values are omitted on create or nulled on update.
				cmd.Parameters.Add("ModerateMessageByUser", rule.ActionModerateMessageByUser.Select(x => x.AccountName).ToArray());
			}
			else if (isUpdate)
			{
				// To clear the parameter.
				cmd.Parameters.Add("ModerateMessageByUser", null);
			}

			// ModerateMessageByManager is added on every call, like the other flag-style values.
			cmd.Parameters.Add("ModerateMessageByManager", rule.ActionModerateMessageByManager);

			if (rule.ActionRedirectMessageTo != null && rule.ActionRedirectMessageTo.Count > 0)
			{
				cmd.Parameters.Add("RedirectMessageTo", rule.ActionRedirectMessageTo.Select(x => x.AccountName).ToArray());
			}
			else if (isUpdate)
			{
				// To clear the parameter.
				cmd.Parameters.Add("RedirectMessageTo", null);
			}

			// The reject reason text and the enhanced status code are checked separately, so
			// either can be sent without the other.
			if (!string.IsNullOrWhiteSpace(rule.ActionRejectMessageReasonText))
			{
				cmd.Parameters.Add("RejectMessageReasonText", rule.ActionRejectMessageReasonText);
			}
			else if(isUpdate)
			{
				cmd.Parameters.Add("RejectMessageReasonText", null);
			}

			if (!string.IsNullOrWhiteSpace(rule.ActionRejectMessageEnhancedStatusCode))
			{
				cmd.Parameters.Add("RejectMessageEnhancedStatusCode", rule.ActionRejectMessageEnhancedStatusCode);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("RejectMessageEnhancedStatusCode", null);
			}

			// DeleteMessage is added with no check, so each update writes the rule's current
			// value.
			cmd.Parameters.Add("DeleteMessage", rule.ActionDeleteMessage);

			// BlindCopyTo, AddToRecipients and CopyTo are three independent recipient lists, each
			// reduced to account names.
			if (rule.ActionBlindCopyTo != null && rule.ActionBlindCopyTo.Count > 0)
			{
				cmd.Parameters.Add("BlindCopyTo", rule.ActionBlindCopyTo.Select(x => x.AccountName).ToArray());
			}
			else if (isUpdate)
			{
				// To clear the parameter.
				cmd.Parameters.Add("BlindCopyTo", null);
			}

			if (rule.ActionAddToRecipients != null && rule.ActionAddToRecipients.Count > 0)
			{
				cmd.Parameters.Add("AddToRecipients", rule.ActionAddToRecipients.Select(x => x.AccountName).ToArray());
			}
			else if (isUpdate)
			{
				// To clear the parameter.
				cmd.Parameters.Add("AddToRecipients", null);
			}

			if (rule.ActionCopyTo != null && rule.ActionCopyTo.Count > 0)
			{
				cmd.Parameters.Add("CopyTo", rule.ActionCopyTo.Select(x => x.AccountName).ToArray());
			}
			else if (isUpdate)
			{
				// To clear the parameter.
				cmd.Parameters.Add("CopyTo", null);
			}

			// AddManagerAsRecipientType is a single enum name, and null clears it on update.
			if (rule.ActionAddManagerAsRecipientType != null)
			{
				cmd.Parameters.Add("AddManagerAsRecipientType", Enum.GetName(typeof(ExchangeTransportRuleAddManagerAsRecipientTypeEnum), rule.ActionAddManagerAsRecipientType.Value));
			}
			else if (isUpdate)
			{
				// To clear the parameter.
				cmd.Parameters.Add("AddManagerAsRecipientType", null);
			}

			// RemoveHeader takes a single header name string, so blank text counts as unset.
			if (!string.IsNullOrWhiteSpace(rule.ActionRemoveHeader))
			{
				cmd.Parameters.Add("RemoveHeader", rule.ActionRemoveHeader);
			}
			else if (isUpdate)
			{
				// To clear the parameter.
				cmd.Parameters.Add("RemoveHeader", null);
			}

			// SetHeaderName and SetHeaderValue are sent only when both are non-blank. A name with
			// a blank value on update clears both.
			if (!string.IsNullOrWhiteSpace(rule.ActionSetHeaderName) && !string.IsNullOrWhiteSpace(rule.ActionSetHeaderValue))
			{
				cmd.Parameters.Add("SetHeaderName", rule.ActionSetHeaderName);
				cmd.Parameters.Add("SetHeaderValue", rule.ActionSetHeaderValue);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("SetHeaderName", null);
				cmd.Parameters.Add("SetHeaderValue", null);
			}

			// ApplyClassification is a string and follows the IsNullOrWhiteSpace rule.
			if (!string.IsNullOrWhiteSpace(rule.ActionApplyClassification))
			{
				cmd.Parameters.Add("ApplyClassification", rule.ActionApplyClassification);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ApplyClassification", null);
			}

			// SetSCL sends the unwrapped number, like SCLOver.
			if (rule.ActionSetSCL != null)
			{
				cmd.Parameters.Add("SetSCL", rule.ActionSetSCL.Value);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("SetSCL", null);
			}

			// The rights protection template is passed by its string value when non-blank.
			if (!string.IsNullOrWhiteSpace(rule.ActionApplyRightsProtectionTemplate))
			{
				cmd.Parameters.Add("ApplyRightsProtectionTemplate", rule.ActionApplyRightsProtectionTemplate);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ApplyRightsProtectionTemplate", null);
			}

			// RouteMessageOutboundRequireTls is added on every call, with no clearing branch.
			cmd.Parameters.Add("RouteMessageOutboundRequireTls", rule.ActionRouteMessageOutboundRequireTls);

			// The rule property ActionPrependSubjectPrefix feeds the cmdlet parameter
			// PrependSubject, so the two names differ here.
			if (!string.IsNullOrWhiteSpace(rule.ActionPrependSubjectPrefix))
			{
				cmd.Parameters.Add("PrependSubject", rule.ActionPrependSubjectPrefix);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("PrependSubject", null);
			}

			// The HTML disclaimer needs all three parts: fallback action, location and non-blank
			// text. Example: text and location set but fallback action null sends none of the
			// three on create and nulls all three on update.
			if (rule.ActionHtmlDisclaimerFallbackAction != null && rule.ActionHtmlDisclaimerLocation != null && !string.IsNullOrWhiteSpace(rule.ActionHtmlDisclaimerText))
			{
				cmd.Parameters.Add("ApplyHtmlDisclaimerFallbackAction", Enum.GetName(typeof(ExchangeTransportRuleDisclaimerFallbackActionEnum), rule.ActionHtmlDisclaimerFallbackAction.Value));
				cmd.Parameters.Add("ApplyHtmlDisclaimerLocation", Enum.GetName(typeof(ExchangeTransportRuleDisclaimerLocationEnum), rule.ActionHtmlDisclaimerLocation.Value));
				cmd.Parameters.Add("ApplyHtmlDisclaimerText", rule.ActionHtmlDisclaimerText);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ApplyHtmlDisclaimerFallbackAction", null);
				cmd.Parameters.Add("ApplyHtmlDisclaimerLocation", null);
				cmd.Parameters.Add("ApplyHtmlDisclaimerText", null);
			}

			// NotifySender is converted through ExchangeTransportRuleNotifySenderEnum and nulled
			// on update when unset.
			if (rule.ActionNotifySender != null)
			{
				cmd.Parameters.Add("NotifySender", Enum.GetName(typeof(ExchangeTransportRuleNotifySenderEnum), rule.ActionNotifySender.Value));
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("NotifySender", null);
			}

			// The incident report target is one account, sent as a single AccountName string
			// rather than an array, and it needs a content list with entries. The content entries
			// are passed through ToArray without any conversion.
			if (rule.ActionGenerateIncidentReport != null && rule.ActionIncidentReportContent != null && rule.ActionIncidentReportContent.Count > 0)
			{
				cmd.Parameters.Add("GenerateIncidentReport", rule.ActionGenerateIncidentReport.AccountName);
				cmd.Parameters.Add("IncidentReportContent", rule.ActionIncidentReportContent.ToArray());
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("GenerateIncidentReport", null);
				cmd.Parameters.Add("IncidentReportContent", null);
			}

			// GenerateNotification is sent as its text when non-blank.
			if (!string.IsNullOrWhiteSpace(rule.ActionGenerateNotification))
			{
				cmd.Parameters.Add("GenerateNotification", rule.ActionGenerateNotification);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("GenerateNotification", null);
			}

			// Exceptions.
			if (rule.ExceptIfFrom != null && rule.ExceptIfFrom.Count > 0)
			{
				// The exceptions mirror the conditions under an ExceptIf prefix, using the same
				// helpers, enum types and clearing rule.
				cmd.Parameters.Add("ExceptIfFrom",
					rule.ExceptIfFrom.Select(x => x.AccountName).ToArray());
			}
			else if (isUpdate)
			{
				// To clear the parameter.
				cmd.Parameters.Add("ExceptIfFrom", null);
			}

			if (rule.ExceptIfFromScope != null)
			{
				cmd.Parameters.Add("ExceptIfFromScope", Enum.GetName(typeof(ExchangeTransportRuleFromScopeEnum), rule.ExceptIfFromScope.Value));
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfFromScope", null);
			}

			// No common group is added to ExceptIfFromMemberOf, unlike FromMemberOf, so it can be
			// empty and is nulled on update when it is.
			if (rule.ExceptIfFromMemberOf != null && rule.ExceptIfFromMemberOf.Count > 0)
			{
				cmd.Parameters.Add("ExceptIfFromMemberOf", rule.ExceptIfFromMemberOf.Select(x => x.AccountName).ToArray());
			}
			else if (isUpdate)
			{
				// To clear the parameter.
				cmd.Parameters.Add("ExceptIfFromMemberOf", null);
			}

			// ExceptIf address words and patterns use the word and multi-valued helpers, matching
			// their condition counterparts.
			string[] exceptIfFromAddressContainsWords = BuildTransportRuleWordArrayProperty(rule.ExceptIfFromAddressContainsWords, true);
			if (exceptIfFromAddressContainsWords.Length > 0)
			{
				cmd.Parameters.Add("ExceptIfFromAddressContainsWords", exceptIfFromAddressContainsWords);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfFromAddressContainsWords", null);
			}

			string[] exceptIfFromAddressMatchesPatterns = BuildTransportRuleMultiValuedParameter(rule.ExceptIfFromAddressMatchesPatterns, true);
			if (exceptIfFromAddressMatchesPatterns.Length > 0)
			{
				cmd.Parameters.Add("ExceptIfFromAddressMatchesPatterns", exceptIfFromAddressMatchesPatterns);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfFromAddressMatchesPatterns", null);
			}

			// The ExceptIf AD attribute lists use the list helper and the Count test.
			List<string> exceptIfSenderADAttributeContainsWords = BuildTransportRulePropertiesListParameter(rule.ExceptIfSenderADAttributeContainsWords);
			if (exceptIfSenderADAttributeContainsWords.Count > 0)
			{
				cmd.Parameters.Add("ExceptIfSenderADAttributeContainsWords", exceptIfSenderADAttributeContainsWords.ToArray());
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfSenderADAttributeContainsWords", null);
			}

			List<string> exceptIfSenderADAttributeMatchesPatterns = BuildTransportRulePropertiesListParameter(rule.ExceptIfSenderADAttributeMatchesPatterns);
			if (exceptIfSenderADAttributeMatchesPatterns.Count > 0)
			{
				cmd.Parameters.Add("ExceptIfSenderADAttributeMatchesPatterns", exceptIfSenderADAttributeMatchesPatterns.ToArray());
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfSenderADAttributeMatchesPatterns", null);
			}

			// ExceptIfHasSenderOverride is added on every call, like HasSenderOverride.
			cmd.Parameters.Add("ExceptIfHasSenderOverride", rule.ExceptIfHasSenderOverride);

			// ExceptIf IP ranges use the multi-valued helper.
			string[] exceptIfSenderIpRanges = BuildTransportRuleMultiValuedParameter(rule.ExceptIfSenderIpRanges, true);
			if (exceptIfSenderIpRanges.Length > 0)
			{
				cmd.Parameters.Add("ExceptIfSenderIpRanges", exceptIfSenderIpRanges);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfSenderIpRanges", null);
			}

			string[] exceptIfSenderDomainIs = BuildTransportRuleWordArrayProperty(rule.ExceptIfSenderDomainIs, true);
			if (exceptIfSenderDomainIs.Length > 0)
			{
				cmd.Parameters.Add("ExceptIfSenderDomainIs", exceptIfSenderDomainIs);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfSenderDomainIs", null);
			}

			// ExceptIfSentTo mirrors SentTo, sending account names or null on update.
			if (rule.ExceptIfSentTo != null && rule.ExceptIfSentTo.Count > 0)
			{
				cmd.Parameters.Add("ExceptIfSentTo",
					rule.ExceptIfSentTo.Select(x => x.AccountName).ToArray());
			}
			else if (isUpdate)
			{
				// To clear the parameter.
				cmd.Parameters.Add("ExceptIfSentTo", null);
			}

			if (rule.ExceptIfSentToScope != null)
			{
				cmd.Parameters.Add("ExceptIfSentToScope", Enum.GetName(typeof(ExchangeTransportRuleSentToScopeEnum), rule.ExceptIfSentToScope.Value));
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfSentToScope", null);
			}

			// As with SentToMemberOf, nothing is prepended, so an empty list clears it on update.
			if (rule.ExceptIfSentToMemberOf != null && rule.ExceptIfSentToMemberOf.Count > 0)
			{
				// SentToMemberOf (Support Multiple groups).
				cmd.Parameters.Add("ExceptIfSentToMemberOf", rule.ExceptIfSentToMemberOf.Select(x => x.AccountName).ToArray());
			}
			else if (isUpdate)
			{
				// To clear the parameter.
				cmd.Parameters.Add("ExceptIfSentToMemberOf", null);
			}

			string[] exceptIfRecipientAddressContainsWords = BuildTransportRuleWordArrayProperty(rule.ExceptIfRecipientAddressContainsWords, true);
			if (exceptIfRecipientAddressContainsWords.Length > 0)
			{
				cmd.Parameters.Add("ExceptIfRecipientAddressContainsWords", exceptIfRecipientAddressContainsWords);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfRecipientAddressContainsWords", null);
			}

			string[] exceptIfRecipientAddressMatchesPatterns = BuildTransportRuleMultiValuedParameter(rule.ExceptIfRecipientAddressMatchesPatterns, true);
			if (exceptIfRecipientAddressMatchesPatterns.Length > 0)
			{
				cmd.Parameters.Add("ExceptIfRecipientAddressMatchesPatterns", exceptIfRecipientAddressMatchesPatterns);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfRecipientAddressMatchesPatterns", null);
			}

			// This uses the same supervision-list enum as RecipientInSenderList.
			if (rule.ExceptIfRecipientInSenderList != null)
			{
				cmd.Parameters.Add("ExceptIfRecipientInSenderList", Enum.GetName(typeof(ExchangeTransportRuleSenderRecipientSupervisionListEnum), rule.ExceptIfRecipientInSenderList.Value));
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfRecipientInSenderList", null);
			}

			List<string> exceptIfRecipientADAttributeContainsWords = BuildTransportRulePropertiesListParameter(rule.ExceptIfRecipientADAttributeContainsWords);
			if (exceptIfRecipientADAttributeContainsWords.Count > 0)
			{
				cmd.Parameters.Add("ExceptIfRecipientADAttributeContainsWords", exceptIfRecipientADAttributeContainsWords.ToArray());
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfRecipientADAttributeContainsWords", null);
			}

			List<string> exceptIfRecipientADAttributeMatchesPatterns = BuildTransportRulePropertiesListParameter(rule.ExceptIfRecipientADAttributeMatchesPatterns);
			if (exceptIfRecipientADAttributeMatchesPatterns.Count > 0)
            {
				cmd.Parameters.Add("ExceptIfRecipientADAttributeMatchesPatterns", exceptIfRecipientADAttributeMatchesPatterns.ToArray());
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfRecipientADAttributeMatchesPatterns", null);
			}

			string[] exceptIfRecipientDomainIs = BuildTransportRuleWordArrayProperty(rule.ExceptIfRecipientDomainIs, true);
			if (exceptIfRecipientDomainIs.Length > 0)
			{
				cmd.Parameters.Add("ExceptIfRecipientDomainIs", exceptIfRecipientDomainIs);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfRecipientDomainIs", null);
			}

			string[] exceptIfSubjectContainsWords = BuildTransportRuleWordArrayProperty(rule.ExceptIfSubjectContainsWords, true);
			if (exceptIfSubjectContainsWords.Length > 0)
			{
				cmd.Parameters.Add("ExceptIfSubjectContainsWords", exceptIfSubjectContainsWords);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfSubjectContainsWords", null);
			}

			string[] exceptIfSubjectMatchesPatterns = BuildTransportRuleMultiValuedParameter(rule.ExceptIfSubjectMatchesPatterns, true);
			if (exceptIfSubjectMatchesPatterns.Length > 0)
			{
				cmd.Parameters.Add("ExceptIfSubjectMatchesPatterns", exceptIfSubjectMatchesPatterns);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfSubjectMatchesPatterns", null);
			}

			string[] exceptIfSubjectOrBodyContainsWords = BuildTransportRuleWordArrayProperty(rule.ExceptIfSubjectOrBodyContainsWords, true);
			if (exceptIfSubjectOrBodyContainsWords.Length > 0)
			{
				cmd.Parameters.Add("ExceptIfSubjectOrBodyContainsWords", exceptIfSubjectOrBodyContainsWords);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfSubjectOrBodyContainsWords", null);
			}

			string[] exceptIfSubjectOrBodyMatchesPatterns = BuildTransportRuleMultiValuedParameter(rule.ExceptIfSubjectOrBodyMatchesPatterns, true);
			if (exceptIfSubjectOrBodyMatchesPatterns.Length > 0)
			{
				cmd.Parameters.Add("ExceptIfSubjectOrBodyMatchesPatterns", exceptIfSubjectOrBodyMatchesPatterns);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfSubjectOrBodyMatchesPatterns", null);
			}

			string[] exceptIfAttachmentContainsWords = BuildTransportRuleWordArrayProperty(rule.ExceptIfAttachmentContainsWords, true);
			if (exceptIfAttachmentContainsWords.Length > 0)
			{
				cmd.Parameters.Add("ExceptIfAttachmentContainsWords", exceptIfAttachmentContainsWords);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfAttachmentContainsWords", null);
			}

			string[] exceptIfAttachmentMatchesPatterns = BuildTransportRuleMultiValuedParameter(rule.ExceptIfAttachmentMatchesPatterns, true);
			if (exceptIfAttachmentMatchesPatterns.Length > 0)
			{
				cmd.Parameters.Add("ExceptIfAttachmentMatchesPatterns", exceptIfAttachmentMatchesPatterns);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfAttachmentMatchesPatterns", null);
			}

			// ExceptIfAttachmentIsUnsupported is added with no check.
			cmd.Parameters.Add("ExceptIfAttachmentIsUnsupported", rule.ExceptIfAttachmentIsUnsupported);

			string[] exceptIfAttachmentNameMatchesPatterns = BuildTransportRuleMultiValuedParameter(rule.ExceptIfAttachmentNameMatchesPatterns, true);
			if (exceptIfAttachmentNameMatchesPatterns.Length > 0)
			{
				cmd.Parameters.Add("ExceptIfAttachmentNameMatchesPatterns", exceptIfAttachmentNameMatchesPatterns);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfAttachmentNameMatchesPatterns", null);
			}

			string[] exceptIfAttachmentExtensionMatchesWords = BuildTransportRuleWordArrayProperty(rule.ExceptIfAttachmentExtensionMatchesWords, true);
			if (exceptIfAttachmentExtensionMatchesWords.Length > 0)
			{
				cmd.Parameters.Add("ExceptIfAttachmentExtensionMatchesWords", exceptIfAttachmentExtensionMatchesWords);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfAttachmentExtensionMatchesWords", null);
			}

			// The size value is forwarded as the nullable property once it is known to be
			// non-null.
			if (rule.ExceptIfAttachmentSizeOver != null)
			{
				cmd.Parameters.Add("ExceptIfAttachmentSizeOver", rule.ExceptIfAttachmentSizeOver);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfAttachmentSizeOver", null);
			}

			// These three ExceptIf attachment flags are added on every call.
			cmd.Parameters.Add("ExceptIfAttachmentProcessingLimitExceeded", rule.ExceptIfAttachmentProcessingLimitExceeded);
			cmd.Parameters.Add("ExceptIfAttachmentHasExecutableContent", rule.ExceptIfAttachmentHasExecutableContent);
			cmd.Parameters.Add("ExceptIfAttachmentIsPasswordProtected", rule.ExceptIfAttachmentIsPasswordProtected);

			List<string> exceptIfAttachmentPropertyContainsWords = BuildTransportRulePropertiesListParameter(rule.ExceptIfAttachmentPropertyContainsWords);
			if (exceptIfAttachmentPropertyContainsWords.Count > 0)
			{
				cmd.Parameters.Add("ExceptIfAttachmentPropertyContainsWords", exceptIfAttachmentPropertyContainsWords.ToArray());
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfAttachmentPropertyContainsWords", null);
			}

			string[] exceptIfAnyOfRecipientAddressContainsWords = BuildTransportRuleWordArrayProperty(rule.ExceptIfAnyOfRecipientAddressContainsWords, true);
			if (exceptIfAnyOfRecipientAddressContainsWords.Length > 0)
			{
				cmd.Parameters.Add("ExceptIfAnyOfRecipientAddressContainsWords", exceptIfAnyOfRecipientAddressContainsWords);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfAnyOfRecipientAddressContainsWords", null);
			}

			string[] exceptIfAnyOfRecipientAddressMatchesPatterns = BuildTransportRuleMultiValuedParameter(rule.ExceptIfAnyOfRecipientAddressMatchesPatterns, true);
			if (exceptIfAnyOfRecipientAddressMatchesPatterns.Length > 0)
			{
				cmd.Parameters.Add("ExceptIfAnyOfRecipientAddressMatchesPatterns", exceptIfAnyOfRecipientAddressMatchesPatterns);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfAnyOfRecipientAddressMatchesPatterns", null);
			}

			// ExceptIf data classifications are built into a Hashtable[] through the same
			// sensitive-info helper.
			List<Hashtable> exceptIfMessageContainsDataClassifications = BuildTransportRuleSensitiveInfoListParameter(rule.ExceptIfMessageContainsDataClassifications);
			if (exceptIfMessageContainsDataClassifications.Count > 0)
			{
				cmd.Parameters.Add("ExceptIfMessageContainsDataClassifications", exceptIfMessageContainsDataClassifications.ToArray());
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfMessageContainsDataClassifications", null);
			}

			// These are the six ExceptIf header recipient blocks, each handled independently like
			// their condition counterparts.
			if (rule.ExceptIfAnyOfToHeader != null && rule.ExceptIfAnyOfToHeader.Count > 0)
			{
				cmd.Parameters.Add("ExceptIfAnyOfToHeader", rule.ExceptIfAnyOfToHeader.Select(x => x.AccountName).ToArray());
			}
			else if (isUpdate)
			{
				// To clear the parameter.
				cmd.Parameters.Add("ExceptIfAnyOfToHeader", null);
			}

			if (rule.ExceptIfAnyOfToHeaderMemberOf != null && rule.ExceptIfAnyOfToHeaderMemberOf.Count > 0)
			{
				cmd.Parameters.Add("ExceptIfAnyOfToHeaderMemberOf", rule.ExceptIfAnyOfToHeaderMemberOf.Select(x => x.AccountName).ToArray());
			}
			else if (isUpdate)
			{
				// To clear the parameter.
				cmd.Parameters.Add("ExceptIfAnyOfToHeaderMemberOf", null);
			}

			if (rule.ExceptIfAnyOfCcHeader != null && rule.ExceptIfAnyOfCcHeader.Count > 0)
			{
				cmd.Parameters.Add("ExceptIfAnyOfCcHeader", rule.ExceptIfAnyOfCcHeader.Select(x => x.AccountName).ToArray());
			}
			else if (isUpdate)
			{
				// To clear the parameter.
				cmd.Parameters.Add("ExceptIfAnyOfCcHeader", null);
			}

			if (rule.ExceptIfAnyOfCcHeaderMemberOf != null && rule.ExceptIfAnyOfCcHeaderMemberOf.Count > 0)
			{
				cmd.Parameters.Add("ExceptIfAnyOfCcHeaderMemberOf", rule.ExceptIfAnyOfCcHeaderMemberOf.Select(x => x.AccountName).ToArray());
			}
			else if (isUpdate)
			{
				// To clear the parameter.
				cmd.Parameters.Add("ExceptIfAnyOfCcHeaderMemberOf", null);
			}

			if (rule.ExceptIfAnyOfToCcHeader != null && rule.ExceptIfAnyOfToCcHeader.Count > 0)
			{
				cmd.Parameters.Add("ExceptIfAnyOfToCcHeader", rule.ExceptIfAnyOfToCcHeader.Select(x => x.AccountName).ToArray());
			}
			else if (isUpdate)
			{
				// To clear the parameter.
				cmd.Parameters.Add("ExceptIfAnyOfToCcHeader", null);
			}

			if (rule.ExceptIfAnyOfToCcHeaderMemberOf != null && rule.ExceptIfAnyOfToCcHeaderMemberOf.Count > 0)
			{
				cmd.Parameters.Add("ExceptIfAnyOfToCcHeaderMemberOf", rule.ExceptIfAnyOfToCcHeaderMemberOf.Select(x => x.AccountName).ToArray());
			}
			else if (isUpdate)
			{
				// To clear the parameter.
				cmd.Parameters.Add("ExceptIfAnyOfToCcHeaderMemberOf", null);
			}

			// ExceptIfMessageSizeOver forwards the nullable value as it is.
			if (rule.ExceptIfMessageSizeOver != null)
			{
				cmd.Parameters.Add("ExceptIfMessageSizeOver", rule.ExceptIfMessageSizeOver);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfMessageSizeOver", null);
			}

			string[] exceptIfContentCharacterSetContainsWords = BuildTransportRuleWordArrayProperty(rule.ExceptIfContentCharacterSetContainsWords, true);
			if (exceptIfContentCharacterSetContainsWords.Length > 0)
			{
				cmd.Parameters.Add("ExceptIfContentCharacterSetContainsWords", exceptIfContentCharacterSetContainsWords);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfContentCharacterSetContainsWords", null);
			}

			if (rule.ExceptIfSenderManagementRelationship != null)
			{
				cmd.Parameters.Add("ExceptIfSenderManagementRelationship", Enum.GetName(typeof(ExchangeTransportRuleSenderManagementRelationshipEnum), rule.ExceptIfSenderManagementRelationship.Value));
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfSenderManagementRelationship", null);
			}

			// Both ExceptIf group lists must have entries, or both are omitted on create and
			// nulled on update.
			if (rule.ExceptIfBetweenMemberOf1 != null && rule.ExceptIfBetweenMemberOf1.Count > 0 &&
				rule.ExceptIfBetweenMemberOf2 != null && rule.ExceptIfBetweenMemberOf2.Count > 0)
			{
				cmd.Parameters.Add("ExceptIfBetweenMemberOf1", rule.ExceptIfBetweenMemberOf1.Select(x => x.AccountName).ToArray());
				cmd.Parameters.Add("ExceptIfBetweenMemberOf2", rule.ExceptIfBetweenMemberOf2.Select(x => x.AccountName).ToArray());
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfBetweenMemberOf1", null);
				cmd.Parameters.Add("ExceptIfBetweenMemberOf2", null);
			}

			// The ExceptIf manager enum and addresses travel as a pair under the same
			// all-or-nothing rule.
			if (rule.ExceptIfManagerForEvaluatedUser != null && rule.ExceptIfManagerAddresses != null && rule.ExceptIfManagerAddresses.Count > 0)
			{
				cmd.Parameters.Add("ExceptIfManagerForEvaluatedUser", Enum.GetName(typeof(ExchangeTransportRuleManagerForEvaluatedUserEnum), rule.ExceptIfManagerForEvaluatedUser.Value));
				cmd.Parameters.Add("ExceptIfManagerAddresses", rule.ExceptIfManagerAddresses.Select(x => x.AccountName).ToArray());
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfManagerForEvaluatedUser", null);
				cmd.Parameters.Add("ExceptIfManagerAddresses", null);
			}

			// The ExceptIf AD comparison needs both attribute and operator, or neither parameter
			// is sent.
			if (rule.ExceptIfADComparisonAttribute != null && rule.ExceptIfADComparisonOperator != null)
			{
				cmd.Parameters.Add("ExceptIfADComparisonAttribute", Enum.GetName(typeof(ExchangeTransportRuleADComparisonAttributeEnum), rule.ExceptIfADComparisonAttribute.Value));
				cmd.Parameters.Add("ExceptIfADComparisonOperator", Enum.GetName(typeof(ExchangeTransportRuleADComparisonOperatorEnum), rule.ExceptIfADComparisonOperator.Value));
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfADComparisonAttribute", null);
				cmd.Parameters.Add("ExceptIfADComparisonOperator", null);
			}

			if (rule.ExceptIfMessageTypeMatches != null)
			{
				cmd.Parameters.Add("ExceptIfMessageTypeMatches", Enum.GetName(typeof(ExchangeTransportRuleMessageTypeMatchesEnum), rule.ExceptIfMessageTypeMatches.Value));
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfMessageTypeMatches", null);
			}

			// The ExceptIf classification follows the IsNullOrWhiteSpace rule.
			if (!string.IsNullOrWhiteSpace(rule.ExceptIfHasClassification))
			{
				cmd.Parameters.Add("ExceptIfHasClassification", rule.ExceptIfHasClassification);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfHasClassification", null);
			}

			// ExceptIfHasNoClassification is added on every call.
			cmd.Parameters.Add("ExceptIfHasNoClassification", rule.ExceptIfHasNoClassification);

			// ExceptIfSCLOver sends the unwrapped value.
			if (rule.ExceptIfSCLOver != null)
			{
				cmd.Parameters.Add("ExceptIfSCLOver", rule.ExceptIfSCLOver.Value);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfSCLOver", null);
			}

			if (rule.ExceptIfWithImportance != null)
			{
				cmd.Parameters.Add("ExceptIfWithImportance", Enum.GetName(typeof(ExchangeTransportRuleWithImportanceEnum), rule.ExceptIfWithImportance.Value));
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfWithImportance", null);
			}

			// The ExceptIf header name and words must both be present to be sent.
			string[] exceptIfHeaderContainsWords = BuildTransportRuleWordArrayProperty(rule.ExceptIfHeaderContainsWords, true);
			if (!string.IsNullOrWhiteSpace(rule.ExceptIfHeaderContainsMessageHeader) && exceptIfHeaderContainsWords.Length > 0)
			{
				cmd.Parameters.Add("ExceptIfHeaderContainsMessageHeader", rule.ExceptIfHeaderContainsMessageHeader);
				cmd.Parameters.Add("ExceptIfHeaderContainsWords", exceptIfHeaderContainsWords);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfHeaderContainsMessageHeader", null);
				cmd.Parameters.Add("ExceptIfHeaderContainsWords", null);
			}

			// The ExceptIf header name and patterns follow the same paired rule.
			string[] exceptIfHeaderMatchesPatterns = BuildTransportRuleMultiValuedParameter(rule.ExceptIfHeaderMatchesPatterns, true);
			if (!string.IsNullOrWhiteSpace(rule.ExceptIfHeaderMatchesMessageHeader) && exceptIfHeaderMatchesPatterns.Length > 0)
			{
				cmd.Parameters.Add("ExceptIfHeaderMatchesMessageHeader", rule.ExceptIfHeaderMatchesMessageHeader);
				cmd.Parameters.Add("ExceptIfHeaderMatchesPatterns", exceptIfHeaderMatchesPatterns);
			}
			else if (isUpdate)
			{
				cmd.Parameters.Add("ExceptIfHeaderMatchesMessageHeader", null);
				cmd.Parameters.Add("ExceptIfHeaderMatchesPatterns", null);
			}

			// The command is returned with all the parameters added above and is not invoked here.
			// The group check and any enable or disable call have already been made by this point.
			return cmd;
		}

		#endregion
	}
}
