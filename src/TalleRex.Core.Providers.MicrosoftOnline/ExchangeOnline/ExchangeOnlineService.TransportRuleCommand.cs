/*
 * Builds one Exchange Online PowerShell command that either creates a transport rule with
 * New-TransportRule or changes an existing one with Set-TransportRule, filling its parameters from
 * an ExchangeOnlineTransportRule model. The command is only assembled here and handed back; the
 * caller runs it. Parameters come in three groups, conditions, actions and ExceptIf exceptions,
 * and most follow one rule: a value is added when the model has one, an explicit null is added on
 * update so the stored setting is cleared, and nothing is added on create. Booleans and a few
 * basic settings are sent on both paths. On update, the enabled state is handled by calling
 * EnableTransportRule or DisableTransportRule rather than by a parameter on the returned command.
 */
using CsvHelper;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Common.Runspace.Actions.Commands;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using NodaTime;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline
{
    public abstract partial class ExchangeOnlineService : HostingServiceProviderBase, IExchangeOnlineServer
    {
        /// <summary>
        /// Returns an unexecuted command; isUpdate defaults to false, so callers that omit it take
        /// the create path. The rule must be non-null, because its members are read without checks.
        /// rule.Id is read only on the update path. The credentials are used only to pass to the
        /// enable or disable call made during an update; the create path never reads them.
        /// </summary>
        private EoRunspaceCommand CreateUpdateTransportRuleCommand(ExchangeOnlineCredentials credentials, ExchangeOnlineTransportRule rule, bool isUpdate = false)
        {
            // Assigned in both branches of the following if, so it needs no initial value.
            EoRunspaceCommand command;

            // If not doing an update, create new rule on the exchange server, and add the Enabled parameter
            if (!isUpdate)
            {
                // Create path: a new rule is made on the server, so the cmdlet is
                // New-TransportRule and no Identity is needed.
                command = new EoRunspaceCommand("New-TransportRule");
                // The enabled state is sent as a parameter only when creating. The Set command
                // built on the update path never carries Enabled.
                command.AddParameter("Enabled", rule.Enabled);
            }
            else // Otherwise - we're doing an update - so update rather than create an existing rule
            {
                // Update path: Set-TransportRule changes the rule chosen by Identity. Parameters
                // not added to the command are not passed to the cmdlet at all.
                command = new EoRunspaceCommand("Set-TransportRule");
                // The rule's Id, turned into text, picks the existing rule to change. On this path
                // it must identify a rule that already exists on the server.
                command.AddParameter(IdentityParameter, rule.Id.ToString());

                // On update, the enabled flag is applied by a separate call chosen from
                // rule.Enabled: true calls EnableTransportRule and false calls
                // DisableTransportRule. These calls are made while the command is being built, so
                // whatever they do happens before the returned Set command is run, and
                // independently of it.
                if (rule.Enabled)
                {
                    EnableTransportRule(credentials, rule.Id.ToString());
                }
                else
                {
                    DisableTransportRule(credentials, rule.Id.ToString());
                }
            }

            // Basic parameters
            command.AddParameter("Name", rule.Name);
            // Name, Comments, Priority and the settings below are added on both paths, even when
            // the model value is null. Unlike the condition blocks further down, a missing
            // Comments is sent as null on create as well as on update.
            command.AddParameter("Comments", rule.Comments);
            // Priority is added as the model holds it, with no range check here.
            command.AddParameter("Priority", rule.Priority);
            // Confirm set to false stops the cmdlet from asking for confirmation, which a command
            // run with no user to answer could not get past.
            command.AddParameter("Confirm", false);
            // The null-conditional ToString sends null when the model value is unset, and
            // otherwise the value's ToString text. The same pattern is used for Mode, the two
            // dates, RuleErrorAction and SenderAddressLocation.
            command.AddParameter("SetAuditSeverity", rule.SetAuditSeverity?.ToString());
            command.AddParameter("Mode", rule.Mode?.ToString());
            // The activation and expiry dates are sent as the text their type's default ToString
            // produces; no format or culture is given here, so the server receives exactly that
            // text.
            command.AddParameter("ActivationDate", rule.ActivationDate?.ToString());
            command.AddParameter("ExpiryDate", rule.ExpiryDate?.ToString());
            // StopRuleProcessing is added with its model value on both paths, so an update always
            // sets it, whether true or false.
            command.AddParameter("StopRuleProcessing", rule.StopRuleProcessing);
            command.AddParameter("RuleErrorAction", rule.RuleErrorAction?.ToString());
            command.AddParameter("SenderAddressLocation", rule.SenderAddressLocation?.ToString());

            // Apply if parameters
            if (rule.ApplyIfFrom != null && rule.ApplyIfFrom.Count > 0)
            {
                // This block shows the pattern most parameters below follow. When the model list
                // is non-null and non-empty, the Id of each entry is projected into an array and
                // sent. Every entry must be non-null, because the lambda reads x.Id. For example,
                // two senders with Ids a and b give From = [a, b].
                command.AddParameter("From", rule.ApplyIfFrom.Select(x => x.Id).ToArray());
            }
            else if (isUpdate)
            {
                // Only on update: an explicit null tells Set-TransportRule to clear the condition.
                // Leaving the parameter out would keep the server's current value. Example: the
                // rule had From = [a, b] and the model list is now empty, so From is sent as null
                // and the condition is removed. On create the parameter is left out, since a new
                // rule has no earlier value.
                command.AddParameter("From", null);
            }

            // Scope is a nullable enum, so HasValue marks whether the condition is set. Unlike the
            // list checks, there is no emptiness to test.
            if (rule.ApplyIfFromScope.HasValue)
            {
                // Enum.GetName turns the value into its member name text, which is what the cmdlet
                // receives. A numeric value that matches no declared member gives null from
                // GetName, and that null is what is sent.
                command.AddParameter("FromScope", Enum.GetName(typeof(ExchangeOnlineTransportRuleFromScopeEnum), rule.ApplyIfFromScope.Value));
            }
            else if (isUpdate)
            {
                // On update an unset scope clears the server's FromScope, in the same way as the
                // null for From above.
                command.AddParameter("FromScope", null);
            }

            if (rule.ApplyIfFromMemberOf != null && rule.ApplyIfFromMemberOf.Count > 0)
            {
                // Group membership is sent as group Ids, projected in the same way as the From
                // senders.
                command.AddParameter("FromMemberOf", rule.ApplyIfFromMemberOf.Select(x => x.Id).ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("FromMemberOf", null);
            }

            // The words pass through BuildMultiValuedParameter, whose result is an array, since it
            // is tested with Length and passed directly. The emptiness test is made on that result
            // rather than on the model property, so the helper decides whether its input counts as
            // empty.
            var applyIfFromAddressContainsWords = BuildMultiValuedParameter(rule.ApplyIfFromAddressContainsWords);
            if (applyIfFromAddressContainsWords.Length > 0)
            {
                // The array from the helper is passed as it is; no further conversion is done
                // here.
                command.AddParameter("FromAddressContainsWords", applyIfFromAddressContainsWords);
            }
            else if (isUpdate)
            {
                command.AddParameter("FromAddressContainsWords", null);
            }

            // Patterns go through the same helper as the words above. Only the parameter name
            // differs, and the create and update rule is the same.
            var applyIfFromAddressMatchesPatterns = BuildMultiValuedParameter(rule.ApplyIfFromAddressMatchesPatterns);
            if (applyIfFromAddressMatchesPatterns.Length > 0)
            {
                command.AddParameter("FromAddressMatchesPatterns", applyIfFromAddressMatchesPatterns);
            }
            else if (isUpdate)
            {
                // A model with no sender address patterns leaves an update with
                // FromAddressMatchesPatterns set to null, which removes any patterns the rule held
                // before.
                command.AddParameter("FromAddressMatchesPatterns", null);
            }

            // The sender supervision list uses the same enum as RecipientInSenderList and both
            // ExceptIf variants further down, each turned into text by name.
            if (rule.ApplyIfSenderInRecipientList.HasValue)
            {
                command.AddParameter("SenderInRecipientList", Enum.GetName(typeof(ExchangeOnlineTransportRuleSenderRecipientSupervisionListEnum), rule.ApplyIfSenderInRecipientList.Value));
            }
            else if (isUpdate)
            {
                command.AddParameter("SenderInRecipientList", null);
            }

            // The AD attribute conditions use BuildTransportRulePropertiesListParameter instead.
            // Its result is tested with Count and converted with ToArray before it is added, so
            // the cmdlet receives an array, not the collection itself.
            var applyIfSenderAdAttributeContainsWords = BuildTransportRulePropertiesListParameter(rule.ApplyIfSenderADAttributeContainsWords);
            if (applyIfSenderAdAttributeContainsWords.Count > 0)
            {
                // ToArray makes the array at the moment the parameter is added.
                command.AddParameter("SenderADAttributeContainsWords", applyIfSenderAdAttributeContainsWords.ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("SenderADAttributeContainsWords", null);
            }

            // This block mirrors the words variant directly above, but for patterns matched
            // against the sender's AD attributes.
            var applyIfSenderAdAttributeMatchesPatterns = BuildTransportRulePropertiesListParameter(rule.ApplyIfSenderADAttributeMatchesPatterns);
            if (applyIfSenderAdAttributeMatchesPatterns.Count > 0)
            {
                command.AddParameter("SenderADAttributeMatchesPatterns", applyIfSenderAdAttributeMatchesPatterns.ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("SenderADAttributeMatchesPatterns", null);
            }

            // IP ranges are passed as the helper's array of values. Nothing here checks that they
            // are valid ranges; any error comes from the cmdlet when it runs.
            var applyIfSenderIpRanges = BuildMultiValuedParameter(rule.ApplyIfSenderIpRanges);
            if (applyIfSenderIpRanges.Length > 0)
            {
                command.AddParameter("SenderIpRanges", applyIfSenderIpRanges);
            }
            else if (isUpdate)
            {
                command.AddParameter("SenderIpRanges", null);
            }

            // Sender domains follow the same rule: a non-empty helper result is sent, and on
            // update an empty one becomes an explicit null.
            var applyIfSenderDomainIs = BuildMultiValuedParameter(rule.ApplyIfSenderDomainIs);
            if (applyIfSenderDomainIs.Length > 0)
            {
                command.AddParameter("SenderDomainIs", applyIfSenderDomainIs);
            }
            else if (isUpdate)
            {
                command.AddParameter("SenderDomainIs", null);
            }

            if (rule.ApplyIfSentTo != null && rule.ApplyIfSentTo.Count > 0)
            {
                // Recipients are matched by Id, projected from the model's SentTo list in the same
                // way as the From senders.
                command.AddParameter("SentTo", rule.ApplyIfSentTo.Select(x => x.Id).ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("SentTo", null);
            }

            if (rule.ApplyIfSentToScope.HasValue)
            {
                // SentToScope uses its own enum, separate from the FromScope enum, so each scope's
                // member name is looked up in its own type.
                command.AddParameter("SentToScope", Enum.GetName(typeof(ExchangeOnlineTransportRuleSentToScopeEnum), rule.ApplyIfSentToScope.Value));
            }
            else if (isUpdate)
            {
                command.AddParameter("SentToScope", null);
            }

            if (rule.ApplyIfSentToMemberOf != null && rule.ApplyIfSentToMemberOf.Count > 0)
            {
                // SentToMemberOf sends group Ids; a null or empty list is treated the same as no
                // condition.
                command.AddParameter("SentToMemberOf", rule.ApplyIfSentToMemberOf.Select(x => x.Id).ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("SentToMemberOf", null);
            }

            var applyIfRecipientAddressContainsWords = BuildMultiValuedParameter(rule.ApplyIfRecipientAddressContainsWords);
            if (applyIfRecipientAddressContainsWords.Length > 0)
            {
                // Recipient address words are taken from the helper result, like the sender
                // address words.
                command.AddParameter("RecipientAddressContainsWords", applyIfRecipientAddressContainsWords);
            }
            else if (isUpdate)
            {
                command.AddParameter("RecipientAddressContainsWords", null);
            }

            var applyIfRecipientAddressMatchesPatterns = BuildMultiValuedParameter(rule.ApplyIfRecipientAddressMatchesPatterns);
            if (applyIfRecipientAddressMatchesPatterns.Length > 0)
            {
                command.AddParameter("RecipientAddressMatchesPatterns", applyIfRecipientAddressMatchesPatterns);
            }
            else if (isUpdate)
            {
                command.AddParameter("RecipientAddressMatchesPatterns", null);
            }

            if (rule.ApplyIfRecipientInSenderList.HasValue)
            {
                // Same supervision-list enum as SenderInRecipientList; only the direction of the
                // check differs.
                command.AddParameter("RecipientInSenderList", Enum.GetName(typeof(ExchangeOnlineTransportRuleSenderRecipientSupervisionListEnum), rule.ApplyIfRecipientInSenderList.Value));
            }
            else if (isUpdate)
            {
                command.AddParameter("RecipientInSenderList", null);
            }

            var applyIfRecipientAdAttributeContainsWords = BuildTransportRulePropertiesListParameter(rule.ApplyIfRecipientADAttributeContainsWords);
            if (applyIfRecipientAdAttributeContainsWords.Count > 0)
            {
                // The recipient AD attribute words use the properties-list helper and are
                // converted to an array, like the sender variants.
                command.AddParameter("RecipientADAttributeContainsWords", applyIfRecipientAdAttributeContainsWords.ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("RecipientADAttributeContainsWords", null);
            }

            var applyIfRecipientAdAttributeMatchesPatterns = BuildTransportRulePropertiesListParameter(rule.ApplyIfRecipientADAttributeMatchesPatterns);
            if (applyIfRecipientAdAttributeMatchesPatterns.Count > 0)
            {
                command.AddParameter("RecipientADAttributeMatchesPatterns", applyIfRecipientAdAttributeMatchesPatterns.ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("RecipientADAttributeMatchesPatterns", null);
            }

            var applyIfRecipientDomainIs = BuildMultiValuedParameter(rule.ApplyIfRecipientDomainIs);
            if (applyIfRecipientDomainIs.Length > 0)
            {
                // Recipient domains mirror the sender domain block; on update an empty result
                // clears the server's list.
                command.AddParameter("RecipientDomainIs", applyIfRecipientDomainIs);
            }
            else if (isUpdate)
            {
                command.AddParameter("RecipientDomainIs", null);
            }

            var applyIfSubjectContainsWords = BuildMultiValuedParameter(rule.ApplyIfSubjectContainsWords);
            if (applyIfSubjectContainsWords.Length > 0)
            {
                // Subject words and the three subject or body blocks below all use the
                // multi-valued helper and the same add, null or omit rule.
                command.AddParameter("SubjectContainsWords", applyIfSubjectContainsWords);
            }
            else if (isUpdate)
            {
                command.AddParameter("SubjectContainsWords", null);
            }

            var applyIfSubjectMatchesPatterns = BuildMultiValuedParameter(rule.ApplyIfSubjectMatchesPatterns);
            if (applyIfSubjectMatchesPatterns.Length > 0)
            {
                command.AddParameter("SubjectMatchesPatterns", applyIfSubjectMatchesPatterns);
            }
            else if (isUpdate)
            {
                command.AddParameter("SubjectMatchesPatterns", null);
            }

            var applyIfSubjectOrBodyContainsWords = BuildMultiValuedParameter(rule.ApplyIfSubjectOrBodyContainsWords);
            if (applyIfSubjectOrBodyContainsWords.Length > 0)
            {
                command.AddParameter("SubjectOrBodyContainsWords", applyIfSubjectOrBodyContainsWords);
            }
            else if (isUpdate)
            {
                command.AddParameter("SubjectOrBodyContainsWords", null);
            }

            var applyIfSubjectOrBodyMatchesPatterns = BuildMultiValuedParameter(rule.ApplyIfSubjectOrBodyMatchesPatterns);
            if (applyIfSubjectOrBodyMatchesPatterns.Length > 0)
            {
                // SubjectOrBodyMatchesPatterns is sent only when the helper returns at least one
                // element.
                command.AddParameter("SubjectOrBodyMatchesPatterns", applyIfSubjectOrBodyMatchesPatterns);
            }
            else if (isUpdate)
            {
                command.AddParameter("SubjectOrBodyMatchesPatterns", null);
            }

            var applyIfAttachmentContainsWords = BuildMultiValuedParameter(rule.ApplyIfAttachmentContainsWords);
            if (applyIfAttachmentContainsWords.Length > 0)
            {
                // Attachment content words; on update an empty result clears them.
                command.AddParameter("AttachmentContainsWords", applyIfAttachmentContainsWords);
            }
            else if (isUpdate)
            {
                command.AddParameter("AttachmentContainsWords", null);
            }

            var applyIfAttachmentMatchesPatterns = BuildMultiValuedParameter(rule.ApplyIfAttachmentMatchesPatterns);
            if (applyIfAttachmentMatchesPatterns.Length > 0)
            {
                command.AddParameter("AttachmentMatchesPatterns", applyIfAttachmentMatchesPatterns);
            }
            else if (isUpdate)
            {
                command.AddParameter("AttachmentMatchesPatterns", null);
            }

            // AttachmentIsUnsupported is a plain value added on both paths with no null branch, so
            // an update always writes it, and false is sent as false rather than as a clear.
            command.AddParameter("AttachmentIsUnsupported", rule.ApplyIfAttachmentIsUnsupported);

            var applyIfAttachmentNameMatchesPatterns = BuildMultiValuedParameter(rule.ApplyIfAttachmentNameMatchesPatterns);
            if (applyIfAttachmentNameMatchesPatterns.Length > 0)
            {
                // Attachment name patterns follow the usual helper-based rule.
                command.AddParameter("AttachmentNameMatchesPatterns", applyIfAttachmentNameMatchesPatterns);
            }
            else if (isUpdate)
            {
                command.AddParameter("AttachmentNameMatchesPatterns", null);
            }

            var applyIfAttachmentExtensionMatchesWords = BuildMultiValuedParameter(rule.ApplyIfAttachmentExtensionMatchesWords);
            if (applyIfAttachmentExtensionMatchesWords.Length > 0)
            {
                // Extension words are passed as the helper returns them; nothing here changes
                // their case or adds a leading dot.
                command.AddParameter("AttachmentExtensionMatchesWords", applyIfAttachmentExtensionMatchesWords);
            }
            else if (isUpdate)
            {
                command.AddParameter("AttachmentExtensionMatchesWords", null);
            }

            if (rule.ApplyIfAttachmentSizeOver.HasValue)
            {
                // The nullable is passed without .Value. Boxing a nullable that has a value gives
                // the plain underlying value, so the cmdlet receives the same thing .Value would
                // give. SCLOver further down uses .Value, with the same effect.
                command.AddParameter("AttachmentSizeOver", rule.ApplyIfAttachmentSizeOver);
            }
            else if (isUpdate)
            {
                // On update an unset size limit is sent as null, so the existing threshold is
                // removed.
                command.AddParameter("AttachmentSizeOver", null);
            }

            // These three attachment flags are added with their model values on both paths, like
            // AttachmentIsUnsupported; none has a null or omit branch.
            command.AddParameter("AttachmentProcessingLimitExceeded", rule.ApplyIfAttachmentProcessingLimitExceeded);
            command.AddParameter("AttachmentHasExecutableContent", rule.ApplyIfAttachmentHasExecutableContent);
            command.AddParameter("AttachmentIsPasswordProtected", rule.ApplyIfAttachmentIsPasswordProtected);

            var applyIfAttachmentPropertyContainsWords = BuildTransportRulePropertiesListParameter(rule.ApplyIfAttachmentPropertyContainsWords);
            if (applyIfAttachmentPropertyContainsWords.Count > 0)
            {
                // Attachment property words use the properties-list helper, so they are converted
                // to an array before they are added.
                command.AddParameter("AttachmentPropertyContainsWords", applyIfAttachmentPropertyContainsWords.ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("AttachmentPropertyContainsWords", null);
            }

            var applyIfAnyOfRecipientAddressContainsWords = BuildMultiValuedParameter(rule.ApplyIfAnyOfRecipientAddressContainsWords);
            if (applyIfAnyOfRecipientAddressContainsWords.Length > 0)
            {
                // This matches against any recipient address; otherwise it works like the
                // RecipientAddress blocks.
                command.AddParameter("AnyOfRecipientAddressContainsWords", applyIfAnyOfRecipientAddressContainsWords);
            }
            else if (isUpdate)
            {
                command.AddParameter("AnyOfRecipientAddressContainsWords", null);
            }

            var applyIfAnyOfRecipientAddressMatchesPatterns = BuildMultiValuedParameter(rule.ApplyIfAnyOfRecipientAddressMatchesPatterns);
            if (applyIfAnyOfRecipientAddressMatchesPatterns.Length > 0)
            {
                // Same helper and rule as the words block above, for patterns.
                command.AddParameter("AnyOfRecipientAddressMatchesPatterns", applyIfAnyOfRecipientAddressMatchesPatterns);
            }
            else if (isUpdate)
            {
                command.AddParameter("AnyOfRecipientAddressMatchesPatterns", null);
            }

            if (rule.ApplyIfAnyOfToHeader != null && rule.ApplyIfAnyOfToHeader.Count > 0)
            {
                // To-header recipients are sent as Ids. This block and the five below for To, Cc,
                // To-or-Cc and their MemberOf forms are checked separately, so each can be set or
                // cleared on its own.
                command.AddParameter("AnyOfToHeader", rule.ApplyIfAnyOfToHeader.Select(x => x.Id).ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("AnyOfToHeader", null);
            }

            if (rule.ApplyIfAnyOfToHeaderMemberOf != null && rule.ApplyIfAnyOfToHeaderMemberOf.Count > 0)
            {
                // MemberOf form of the To-header condition: group Ids, projected the same way.
                command.AddParameter("AnyOfToHeaderMemberOf", rule.ApplyIfAnyOfToHeaderMemberOf.Select(x => x.Id).ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("AnyOfToHeaderMemberOf", null);
            }

            if (rule.ApplyIfAnyOfCcHeader != null && rule.ApplyIfAnyOfCcHeader.Count > 0)
            {
                // The Cc-header list is sent only when it is non-null and non-empty; on update it
                // is otherwise cleared.
                command.AddParameter("AnyOfCcHeader", rule.ApplyIfAnyOfCcHeader.Select(x => x.Id).ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("AnyOfCcHeader", null);
            }

            if (rule.ApplyIfAnyOfCcHeaderMemberOf != null && rule.ApplyIfAnyOfCcHeaderMemberOf.Count > 0)
            {
                command.AddParameter("AnyOfCcHeaderMemberOf", rule.ApplyIfAnyOfCcHeaderMemberOf.Select(x => x.Id).ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("AnyOfCcHeaderMemberOf", null);
            }

            if (rule.ApplyIfAnyOfToCcHeader != null && rule.ApplyIfAnyOfToCcHeader.Count > 0)
            {
                // The To-or-Cc header condition is independent of the To and Cc conditions above;
                // setting this one does not clear them.
                command.AddParameter("AnyOfToCcHeader", rule.ApplyIfAnyOfToCcHeader.Select(x => x.Id).ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("AnyOfToCcHeader", null);
            }

            if (rule.ApplyIfAnyOfToCcHeaderMemberOf != null && rule.ApplyIfAnyOfToCcHeaderMemberOf.Count > 0)
            {
                // The last of the header recipient lists; on update an empty list clears it.
                command.AddParameter("AnyOfToCcHeaderMemberOf", rule.ApplyIfAnyOfToCcHeaderMemberOf.Select(x => x.Id).ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("AnyOfToCcHeaderMemberOf", null);
            }

            if (rule.ApplyIfMessageSizeOver.HasValue)
            {
                // Message size is passed as the nullable, like AttachmentSizeOver; no unit
                // conversion is done here.
                command.AddParameter("MessageSizeOver", rule.ApplyIfMessageSizeOver);
            }
            else if (isUpdate)
            {
                command.AddParameter("MessageSizeOver", null);
            }

            var applyIfContentCharacterSetContainsWords = BuildMultiValuedParameter(rule.ApplyIfContentCharacterSetContainsWords);
            if (applyIfContentCharacterSetContainsWords.Length > 0)
            {
                // Character sets are taken from the helper result; on update an empty result
                // becomes null.
                command.AddParameter("ContentCharacterSetContainsWords", applyIfContentCharacterSetContainsWords);
            }
            else if (isUpdate)
            {
                command.AddParameter("ContentCharacterSetContainsWords", null);
            }

            if (rule.ApplyIfSenderManagementRelationship.HasValue)
            {
                // The management relationship is sent as its enum member name.
                command.AddParameter("SenderManagementRelationship", Enum.GetName(typeof(ExchangeOnlineTransportRuleSenderManagementRelationshipEnum), rule.ApplyIfSenderManagementRelationship.Value));
            }
            else if (isUpdate)
            {
                command.AddParameter("SenderManagementRelationship", null);
            }

            // BetweenMemberOf1 and BetweenMemberOf2 are sent only as a pair: both lists must be
            // non-null and non-empty. Example: list 1 holds one group and list 2 is empty, so on
            // create neither is sent, and on update both are cleared. A half-filled pair is never
            // sent.
            if (rule.ApplyIfBetweenMemberOf1 != null && rule.ApplyIfBetweenMemberOf1.Count > 0 && rule.ApplyIfBetweenMemberOf2 != null && rule.ApplyIfBetweenMemberOf2.Count > 0)
            {
                command.AddParameter("BetweenMemberOf1", rule.ApplyIfBetweenMemberOf1.Select(x => x.Id).ToArray());
                command.AddParameter("BetweenMemberOf2", rule.ApplyIfBetweenMemberOf2.Select(x => x.Id).ToArray());
            }
            else if (isUpdate)
            {
                // Both are nulled together on update so the server is never left holding one side
                // of the pair.
                command.AddParameter("BetweenMemberOf1", null);
                command.AddParameter("BetweenMemberOf2", null);
            }

            // ManagerForEvaluatedUser and ManagerAddresses also go as a pair: the enum must be set
            // and the address list must be non-empty, or neither is sent.
            if (rule.ApplyIfManagerForEvaluatedUser.HasValue && rule.ApplyIfManagerAddresses != null && rule.ApplyIfManagerAddresses.Count > 0)
            {
                command.AddParameter("ManagerForEvaluatedUser", Enum.GetName(typeof(ExchangeOnlineTransportRuleManagerForEvaluatedUserEnum), rule.ApplyIfManagerForEvaluatedUser.Value));
                command.AddParameter("ManagerAddresses", rule.ApplyIfManagerAddresses.Select(x => x.Id).ToArray());
            }
            else
            {
                // The nested if inside else has the same effect as the else-if used elsewhere:
                // nothing on create, both nulled on update.
                if (isUpdate)
                {
                    command.AddParameter("ManagerForEvaluatedUser", null);
                    command.AddParameter("ManagerAddresses", null);
                }
            }

            // The AD comparison needs both an attribute and an operator. Either one alone is
            // dropped on create and causes both to be cleared on update.
            if (rule.ApplyIfADComparisonAttribute.HasValue && rule.ApplyIfADComparisonOperator.HasValue)
            {
                command.AddParameter("ADComparisonAttribute", Enum.GetName(typeof(ExchangeOnlineTransportRuleADComparisonAttributeEnum), rule.ApplyIfADComparisonAttribute.Value));
                command.AddParameter("ADComparisonOperator", Enum.GetName(typeof(ExchangeOnlineTransportRuleADComparisonOperatorEnum), rule.ApplyIfADComparisonOperator.Value));
            }
            else
            {
                if (isUpdate)
                {
                    command.AddParameter("ADComparisonAttribute", null);
                    command.AddParameter("ADComparisonOperator", null);
                }
            }

            if (rule.ApplyIfMessageTypeMatches.HasValue)
            {
                // Message type is sent by its enum member name.
                command.AddParameter("MessageTypeMatches", Enum.GetName(typeof(ExchangeOnlineTransportRuleMessageTypeMatchesEnum), rule.ApplyIfMessageTypeMatches.Value));
            }
            else if (isUpdate)
            {
                command.AddParameter("MessageTypeMatches", null);
            }

            // Text values are tested with IsNullOrWhiteSpace, so a value of only spaces counts as
            // unset: it is omitted on create and sent as null on update.
            if (!string.IsNullOrWhiteSpace(rule.ApplyIfHasClassification))
            {
                command.AddParameter("HasClassification", rule.ApplyIfHasClassification);
            }
            else if (isUpdate)
            {
                command.AddParameter("HasClassification", null);
            }

            // HasNoClassification is a value added on both paths, separate from the
            // HasClassification text above; this code does not check the two against each other.
            command.AddParameter("HasNoClassification", rule.ApplyIfHasNoClassification);

            if (rule.ApplyIfSCLOver.HasValue)
            {
                // The SCL threshold is unwrapped with .Value, and only after HasValue has been
                // checked.
                command.AddParameter("SCLOver", rule.ApplyIfSCLOver.Value);
            }
            else if (isUpdate)
            {
                command.AddParameter("SCLOver", null);
            }

            if (rule.ApplyIfWithImportance.HasValue)
            {
                // Importance is sent as its enum member name.
                command.AddParameter("WithImportance", Enum.GetName(typeof(ExchangeOnlineTransportRuleWithImportanceEnum), rule.ApplyIfWithImportance.Value));
            }
            else if (isUpdate)
            {
                command.AddParameter("WithImportance", null);
            }

            // The header words are built before the test because the pair needs both parts: a
            // non-blank header name and at least one word. Example: a header name with no words
            // sends nothing on create and clears both on update.
            var applyIfHeaderContainsWords = BuildMultiValuedParameter(rule.ApplyIfHeaderContainsWords);

            if (!string.IsNullOrWhiteSpace(rule.ApplyIfHeaderContainsMessageHeader) && applyIfHeaderContainsWords.Length > 0)
            {
                command.AddParameter("HeaderContainsMessageHeader", rule.ApplyIfHeaderContainsMessageHeader);
                command.AddParameter("HeaderContainsWords", applyIfHeaderContainsWords);
            }
            else if (isUpdate)
            {
                command.AddParameter("HeaderContainsMessageHeader", null);
                command.AddParameter("HeaderContainsWords", null);
            }

            // Same pairing as HeaderContains, with patterns in place of words.
            var applyIfHeaderMatchesPatterns = BuildMultiValuedParameter(rule.ApplyIfHeaderMatchesPatterns);

            if (!string.IsNullOrWhiteSpace(rule.ApplyIfHeaderMatchesMessageHeader) && applyIfHeaderMatchesPatterns.Length > 0)
            {
                command.AddParameter("HeaderMatchesMessageHeader", rule.ApplyIfHeaderMatchesMessageHeader);
                // The header name and its patterns are added together, so one is never sent
                // without the other.
                command.AddParameter("HeaderMatchesPatterns", applyIfHeaderMatchesPatterns);
            }
            else if (isUpdate)
            {
                command.AddParameter("HeaderMatchesMessageHeader", null);
                command.AddParameter("HeaderMatchesPatterns", null);
            }

            // Action parameters
            if (rule.ActionModerateMessageByUser != null && rule.ActionModerateMessageByUser.Count > 0)
            {
                // Actions start here and follow the same rule. Moderators are sent as user Ids.
                command.AddParameter("ModerateMessageByUser", rule.ActionModerateMessageByUser.Select(x => x.Id).ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("ModerateMessageByUser", null);
            }

            // ModerateMessageByManager is a value added on both paths, separate from the
            // ModerateMessageByUser list above.
            command.AddParameter("ModerateMessageByManager", rule.ActionModerateMessageByManager);

            if (rule.ActionRedirectMessageTo != null && rule.ActionRedirectMessageTo.Count > 0)
            {
                // Redirect targets are sent as Ids; a null or empty list is omitted on create and
                // cleared on update.
                command.AddParameter("RedirectMessageTo", rule.ActionRedirectMessageTo.Select(x => x.Id).ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("RedirectMessageTo", null);
            }

            // Quarantine is added with its value on both paths.
            command.AddParameter("Quarantine", rule.ActionQuarantine);

            if (!string.IsNullOrWhiteSpace(rule.ActionRouteMessageOutboundConnector))
            {
                // The outbound connector is passed by the text the model holds; a blank value
                // counts as unset.
                command.AddParameter("RouteMessageOutboundConnector", rule.ActionRouteMessageOutboundConnector);
            }
            else if (isUpdate)
            {
                command.AddParameter("RouteMessageOutboundConnector", null);
            }

            if (!string.IsNullOrWhiteSpace(rule.ActionRejectMessageReasonText))
            {
                // The reject reason text and the enhanced status code below are tested separately,
                // so either can be sent without the other.
                command.AddParameter("RejectMessageReasonText", rule.ActionRejectMessageReasonText);
            }
            else if (isUpdate)
            {
                command.AddParameter("RejectMessageReasonText", null);
            }

            if (!string.IsNullOrWhiteSpace(rule.ActionRejectMessageEnhancedStatusCode))
            {
                // The enhanced status code is passed as text, unchanged; no format check is made
                // here.
                command.AddParameter("RejectMessageEnhancedStatusCode", rule.ActionRejectMessageEnhancedStatusCode);
            }
            else if (isUpdate)
            {
                command.AddParameter("RejectMessageEnhancedStatusCode", null);
            }

            // DeleteMessage is added with its value on both paths.
            command.AddParameter("DeleteMessage", rule.ActionDeleteMessage);

            if (rule.ActionBlindCopyTo != null && rule.ActionBlindCopyTo.Count > 0)
            {
                // Blind-copy, add-to and copy recipients are three separate Id lists, each with
                // its own add, null or omit rule.
                command.AddParameter("BlindCopyTo", rule.ActionBlindCopyTo.Select(x => x.Id).ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("BlindCopyTo", null);
            }

            if (rule.ActionAddToRecipients != null && rule.ActionAddToRecipients.Count > 0)
            {
                command.AddParameter("AddToRecipients", rule.ActionAddToRecipients.Select(x => x.Id).ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("AddToRecipients", null);
            }

            if (rule.ActionCopyTo != null && rule.ActionCopyTo.Count > 0)
            {
                command.AddParameter("CopyTo", rule.ActionCopyTo.Select(x => x.Id).ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("CopyTo", null);
            }

            if (rule.ActionAddManagerAsRecipientType.HasValue)
            {
                // The manager recipient type is sent by its enum member name.
                command.AddParameter("AddManagerAsRecipientType", Enum.GetName(typeof(ExchangeOnlineTransportRuleAddManagerAsRecipientTypeEnum), rule.ActionAddManagerAsRecipientType.Value));
            }
            else if (isUpdate)
            {
                command.AddParameter("AddManagerAsRecipientType", null);
            }

            if (!string.IsNullOrWhiteSpace(rule.ActionRemoveHeader))
            {
                // RemoveHeader takes a single header name text, not an array.
                command.AddParameter("RemoveHeader", rule.ActionRemoveHeader);
            }
            else if (isUpdate)
            {
                command.AddParameter("RemoveHeader", null);
            }

            // SetHeaderName and SetHeaderValue need both to be non-blank. A name with a blank
            // value sends neither on create and clears both on update.
            if (!string.IsNullOrWhiteSpace(rule.ActionSetHeaderName) && !string.IsNullOrWhiteSpace(rule.ActionSetHeaderValue))
            {
                command.AddParameter("SetHeaderName", rule.ActionSetHeaderName);
                command.AddParameter("SetHeaderValue", rule.ActionSetHeaderValue);
            }
            else if (isUpdate)
            {
                command.AddParameter("SetHeaderName", null);
                command.AddParameter("SetHeaderValue", null);
            }

            if (!string.IsNullOrWhiteSpace(rule.ActionApplyClassification))
            {
                // The classification is sent as the model's text when it is non-blank.
                command.AddParameter("ApplyClassification", rule.ActionApplyClassification);
            }
            else if (isUpdate)
            {
                command.AddParameter("ApplyClassification", null);
            }

            if (rule.ActionSetSCL.HasValue)
            {
                // The SetSCL value is unwrapped with .Value after the HasValue check, like
                // SCLOver.
                command.AddParameter("SetSCL", rule.ActionSetSCL.Value);
            }
            else if (isUpdate)
            {
                command.AddParameter("SetSCL", null);
            }

            if (!string.IsNullOrWhiteSpace(rule.ActionApplyRightsProtectionTemplate))
            {
                // The rights protection template is passed by the text the model holds.
                command.AddParameter("ApplyRightsProtectionTemplate", rule.ActionApplyRightsProtectionTemplate);
            }
            else if (isUpdate)
            {
                command.AddParameter("ApplyRightsProtectionTemplate", null);
            }

            // The customization template is only looked at when ApplyIfFromScope is
            // NotInOrganization. For any other scope, or an unset scope, neither a value nor a
            // null is added, even on update, so the server keeps whatever customization template
            // the rule already had. Example: scope InOrganization with a template set in the model
            // sends nothing at all for it.
            if (rule.ApplyIfFromScope.HasValue && rule.ApplyIfFromScope == ExchangeOnlineTransportRuleFromScopeEnum.NotInOrganization)
            {
                if (!string.IsNullOrWhiteSpace(rule.ActionApplyRightsProtectionCustomizationTemplate))
                {
                    command.AddParameter("ApplyRightsProtectionCustomizationTemplate", rule.ActionApplyRightsProtectionCustomizationTemplate);
                }
                else if (isUpdate)
                {
                    command.AddParameter("ApplyRightsProtectionCustomizationTemplate", null);
                }
            }
            // These four action values are added on both paths with no null branch, so an update
            // always writes them.
            command.AddParameter("RouteMessageOutboundRequireTls", rule.ActionRouteMessageOutboundRequireTls);
            command.AddParameter("ApplyOME", rule.ActionApplyOME);
            command.AddParameter("RemoveOME", rule.ActionRemoveOME);
            command.AddParameter("RemoveOMEv2", rule.ActionRemoveOMEv2);
            if (!string.IsNullOrWhiteSpace(rule.ActionPrependSubjectPrefix))
            {
                // The model's prefix property is sent under the cmdlet parameter name
                // PrependSubject.
                command.AddParameter("PrependSubject", rule.ActionPrependSubjectPrefix);
            }
            else if (isUpdate)
            {
                command.AddParameter("PrependSubject", null);
            }

            // The HTML disclaimer is sent only when the fallback action, the location and
            // non-blank text are all present. Missing any one of them drops all three on create
            // and clears all three on update.
            if (rule.ActionHtmlDisclaimerFallbackAction.HasValue && rule.ActionHtmlDisclaimerLocation.HasValue && !string.IsNullOrWhiteSpace(rule.ActionHtmlDisclaimerText))
            {
                // The model's disclaimer properties map to parameters with the ApplyHtmlDisclaimer
                // prefix; both enums are sent by member name.
                command.AddParameter("ApplyHtmlDisclaimerFallbackAction", Enum.GetName(typeof(ExchangeOnlineTransportRuleDisclaimerFallbackActionEnum), rule.ActionHtmlDisclaimerFallbackAction.Value));
                command.AddParameter("ApplyHtmlDisclaimerLocation", Enum.GetName(typeof(ExchangeOnlineTransportRuleDisclaimerLocationEnum), rule.ActionHtmlDisclaimerLocation.Value));
                command.AddParameter("ApplyHtmlDisclaimerText", rule.ActionHtmlDisclaimerText);
            }
            else if (isUpdate)
            {
                command.AddParameter("ApplyHtmlDisclaimerFallbackAction", null);
                command.AddParameter("ApplyHtmlDisclaimerLocation", null);
                command.AddParameter("ApplyHtmlDisclaimerText", null);
            }
            // The incident report needs a non-null recipient and a non-empty content list.
            if (rule.ActionGenerateIncidentReport != null && rule.ActionIncidentReportContent != null &&
                rule.ActionIncidentReportContent.Count > 0)
            {
                // Unlike the recipient lists, GenerateIncidentReport takes a single Id, not an
                // array.
                command.AddParameter("GenerateIncidentReport", rule.ActionGenerateIncidentReport.Id);
                // The content list is converted to an array as it is added, without any Id
                // projection, so its elements are sent as they are.
                command.AddParameter("IncidentReportContent", rule.ActionIncidentReportContent.ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("GenerateIncidentReport", null);
                command.AddParameter("IncidentReportContent", null);
            }

            if (!string.IsNullOrWhiteSpace(rule.ActionGenerateNotification))
            {
                // The notification text is sent when non-blank; otherwise it is cleared on update.
                command.AddParameter("GenerateNotification", rule.ActionGenerateNotification);
            }
            else if (isUpdate)
            {
                command.AddParameter("GenerateNotification", null);
            }

            // Exception parameters
            if (rule.ExceptIfFrom != null && rule.ExceptIfFrom.Count > 0)
            {
                // Exceptions start here. They mirror the conditions one for one, with the ExceptIf
                // prefix, using the same helpers, enums, pairings and add, null or omit rule.
                command.AddParameter("ExceptIfFrom", rule.ExceptIfFrom.Select(x => x.Id).ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfFrom", null);
            }

            if (rule.ExceptIfFromScope.HasValue)
            {
                // Uses the same FromScope enum as the condition. The customization template check
                // above reads only ApplyIfFromScope, never this one.
                command.AddParameter("ExceptIfFromScope", Enum.GetName(typeof(ExchangeOnlineTransportRuleFromScopeEnum), rule.ExceptIfFromScope.Value));
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfFromScope", null);
            }

            if (rule.ExceptIfFromMemberOf != null && rule.ExceptIfFromMemberOf.Count > 0)
            {
                // Exception groups are sent as Ids, like the condition's FromMemberOf.
                command.AddParameter("ExceptIfFromMemberOf", rule.ExceptIfFromMemberOf.Select(x => x.Id).ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfFromMemberOf", null);
            }

            var exceptIfFromAddressContainsWords = BuildMultiValuedParameter(rule.ExceptIfFromAddressContainsWords);
            if (exceptIfFromAddressContainsWords.Length > 0)
            {
                // Exception address words come from the multi-valued helper, as in the condition.
                command.AddParameter("ExceptIfFromAddressContainsWords", exceptIfFromAddressContainsWords);
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfFromAddressContainsWords", null);
            }

            var exceptIfFromAddressMatchesPatterns = BuildMultiValuedParameter(rule.ExceptIfFromAddressMatchesPatterns);
            if (exceptIfFromAddressMatchesPatterns.Length > 0)
            {
                command.AddParameter("ExceptIfFromAddressMatchesPatterns", exceptIfFromAddressMatchesPatterns);
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfFromAddressMatchesPatterns", null);
            }

            if (rule.ExceptIfSenderInRecipientList.HasValue)
            {
                // Same supervision-list enum as the conditions.
                command.AddParameter("ExceptIfSenderInRecipientList", Enum.GetName(typeof(ExchangeOnlineTransportRuleSenderRecipientSupervisionListEnum), rule.ExceptIfSenderInRecipientList.Value));
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfSenderInRecipientList", null);
            }

            var exceptIfSenderAdAttributeContainsWords = BuildTransportRulePropertiesListParameter(rule.ExceptIfSenderADAttributeContainsWords);
            if (exceptIfSenderAdAttributeContainsWords.Count > 0)
            {
                // The exception AD attribute words are converted to an array from the
                // properties-list helper.
                command.AddParameter("ExceptIfSenderADAttributeContainsWords", exceptIfSenderAdAttributeContainsWords.ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfSenderADAttributeContainsWords", null);
            }

            var exceptIfSenderAdAttributeMatchesPatterns = BuildTransportRulePropertiesListParameter(rule.ExceptIfSenderADAttributeMatchesPatterns);
            if (exceptIfSenderAdAttributeMatchesPatterns.Count > 0)
            {
                command.AddParameter("ExceptIfSenderADAttributeMatchesPatterns", exceptIfSenderAdAttributeMatchesPatterns.ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfSenderADAttributeMatchesPatterns", null);
            }

            var exceptIfSenderIpRanges = BuildMultiValuedParameter(rule.ExceptIfSenderIpRanges);
            if (exceptIfSenderIpRanges.Length > 0)
            {
                // Exception IP ranges are passed unvalidated, like the condition's ranges.
                command.AddParameter("ExceptIfSenderIpRanges", exceptIfSenderIpRanges);
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfSenderIpRanges", null);
            }

            var exceptIfSenderDomainIs = BuildMultiValuedParameter(rule.ExceptIfSenderDomainIs);
            if (exceptIfSenderDomainIs.Length > 0)
            {
                command.AddParameter("ExceptIfSenderDomainIs", exceptIfSenderDomainIs);
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfSenderDomainIs", null);
            }

            if (rule.ExceptIfSentTo != null && rule.ExceptIfSentTo.Count > 0)
            {
                // Exception recipients are sent as Ids.
                command.AddParameter("ExceptIfSentTo", rule.ExceptIfSentTo.Select(x => x.Id).ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfSentTo", null);
            }

            if (rule.ExceptIfSentToScope.HasValue)
            {
                // SentToScope enum, shared with the condition.
                command.AddParameter("ExceptIfSentToScope", Enum.GetName(typeof(ExchangeOnlineTransportRuleSentToScopeEnum), rule.ExceptIfSentToScope.Value));
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfSentToScope", null);
            }

            if (rule.ExceptIfSentToMemberOf != null && rule.ExceptIfSentToMemberOf.Count > 0)
            {
                command.AddParameter("ExceptIfSentToMemberOf", rule.ExceptIfSentToMemberOf.Select(x => x.Id).ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfSentToMemberOf", null);
            }

            var exceptIfRecipientAddressContainsWords = BuildMultiValuedParameter(rule.ExceptIfRecipientAddressContainsWords);
            if (exceptIfRecipientAddressContainsWords.Length > 0)
            {
                // Exception recipient address words; on update an empty result clears them.
                command.AddParameter("ExceptIfRecipientAddressContainsWords", exceptIfRecipientAddressContainsWords);
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfRecipientAddressContainsWords", null);
            }

            var exceptIfRecipientAddressMatchesPatterns = BuildMultiValuedParameter(rule.ExceptIfRecipientAddressMatchesPatterns);
            if (exceptIfRecipientAddressMatchesPatterns.Length > 0)
            {
                command.AddParameter("ExceptIfRecipientAddressMatchesPatterns", exceptIfRecipientAddressMatchesPatterns);
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfRecipientAddressMatchesPatterns", null);
            }

            if (rule.ExceptIfRecipientInSenderList.HasValue)
            {
                // Same enum as RecipientInSenderList.
                command.AddParameter("ExceptIfRecipientInSenderList", Enum.GetName(typeof(ExchangeOnlineTransportRuleSenderRecipientSupervisionListEnum), rule.ExceptIfRecipientInSenderList.Value));
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfRecipientInSenderList", null);
            }

            var exceptIfRecipientAdAttributeContainsWords = BuildTransportRulePropertiesListParameter(rule.ExceptIfRecipientADAttributeContainsWords);
            if (exceptIfRecipientAdAttributeContainsWords.Count > 0)
            {
                // Recipient AD attribute words for the exception, converted to an array.
                command.AddParameter("ExceptIfRecipientADAttributeContainsWords", exceptIfRecipientAdAttributeContainsWords.ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfRecipientADAttributeContainsWords", null);
            }

            var exceptIfRecipientAdAttributeMatchesPatterns = BuildTransportRulePropertiesListParameter(rule.ExceptIfRecipientADAttributeMatchesPatterns);
            if (exceptIfRecipientAdAttributeMatchesPatterns.Count > 0)
            {
                command.AddParameter("ExceptIfRecipientADAttributeMatchesPatterns", exceptIfRecipientAdAttributeMatchesPatterns.ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfRecipientADAttributeMatchesPatterns", null);
            }

            // The helper result is stored first, and its Length decides between adding a value and
            // adding null.
            var exceptIfRecipientDomainIs = BuildMultiValuedParameter(rule.ExceptIfRecipientDomainIs);

            if (exceptIfRecipientDomainIs.Length > 0)
            {
                command.AddParameter("ExceptIfRecipientDomainIs", exceptIfRecipientDomainIs);
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfRecipientDomainIs", null);
            }

            var exceptIfSubjectContainsWords = BuildMultiValuedParameter(rule.ExceptIfSubjectContainsWords);
            if (exceptIfSubjectContainsWords.Length > 0)
            {
                // Exception subject words and the three blocks below follow the same helper rule
                // as the matching conditions.
                command.AddParameter("ExceptIfSubjectContainsWords", exceptIfSubjectContainsWords);
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfSubjectContainsWords", null);
            }

            var exceptIfSubjectMatchesPatterns = BuildMultiValuedParameter(rule.ExceptIfSubjectMatchesPatterns);
            if (exceptIfSubjectMatchesPatterns.Length > 0)
            {
                command.AddParameter("ExceptIfSubjectMatchesPatterns", exceptIfSubjectMatchesPatterns);
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfSubjectMatchesPatterns", null);
            }

            var exceptIfSubjectOrBodyContainsWords = BuildMultiValuedParameter(rule.ExceptIfSubjectOrBodyContainsWords);
            if (exceptIfSubjectOrBodyContainsWords.Length > 0)
            {
                command.AddParameter("ExceptIfSubjectOrBodyContainsWords", exceptIfSubjectOrBodyContainsWords);
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfSubjectOrBodyContainsWords", null);
            }

            var exceptIfSubjectOrBodyMatchesPatterns = BuildMultiValuedParameter(rule.ExceptIfSubjectOrBodyMatchesPatterns);
            if (exceptIfSubjectOrBodyMatchesPatterns.Length > 0)
            {
                command.AddParameter("ExceptIfSubjectOrBodyMatchesPatterns", exceptIfSubjectOrBodyMatchesPatterns);
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfSubjectOrBodyMatchesPatterns", null);
            }

            var exceptIfAttachmentContainsWords = BuildMultiValuedParameter(rule.ExceptIfAttachmentContainsWords);
            if (exceptIfAttachmentContainsWords.Length > 0)
            {
                // Exception attachment content words.
                command.AddParameter("ExceptIfAttachmentContainsWords", exceptIfAttachmentContainsWords);
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfAttachmentContainsWords", null);
            }

            var exceptIfAttachmentMatchesPatterns = BuildMultiValuedParameter(rule.ExceptIfAttachmentMatchesPatterns);
            if (exceptIfAttachmentMatchesPatterns.Length > 0)
            {
                command.AddParameter("ExceptIfAttachmentMatchesPatterns", exceptIfAttachmentMatchesPatterns);
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfAttachmentMatchesPatterns", null);
            }

            // Added with its value on both paths, like the condition's AttachmentIsUnsupported.
            command.AddParameter("ExceptIfAttachmentIsUnsupported", rule.ExceptIfAttachmentIsUnsupported);

            var exceptIfAttachmentNameMatchesPatterns = BuildMultiValuedParameter(rule.ExceptIfAttachmentNameMatchesPatterns);
            if (exceptIfAttachmentNameMatchesPatterns.Length > 0)
            {
                command.AddParameter("ExceptIfAttachmentNameMatchesPatterns", exceptIfAttachmentNameMatchesPatterns);
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfAttachmentNameMatchesPatterns", null);
            }

            var exceptIfAttachmentExtensionMatchesWords = BuildMultiValuedParameter(rule.ExceptIfAttachmentExtensionMatchesWords);
            if (exceptIfAttachmentExtensionMatchesWords.Length > 0)
            {
                // Exception extension words are passed as the helper returns them.
                command.AddParameter("ExceptIfAttachmentExtensionMatchesWords", exceptIfAttachmentExtensionMatchesWords);
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfAttachmentExtensionMatchesWords", null);
            }

            if (rule.ExceptIfAttachmentSizeOver.HasValue)
            {
                // Passed as the nullable, which boxes to its plain value once HasValue is true.
                command.AddParameter("ExceptIfAttachmentSizeOver", rule.ExceptIfAttachmentSizeOver);
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfAttachmentSizeOver", null);
            }

            // These three exception attachment flags are always added, with no null or omit
            // branch.
            command.AddParameter("ExceptIfAttachmentProcessingLimitExceeded", rule.ExceptIfAttachmentProcessingLimitExceeded);
            command.AddParameter("ExceptIfAttachmentHasExecutableContent", rule.ExceptIfAttachmentHasExecutableContent);
            command.AddParameter("ExceptIfAttachmentIsPasswordProtected", rule.ExceptIfAttachmentIsPasswordProtected);

            var exceptIfAttachmentPropertyContainsWords = BuildTransportRulePropertiesListParameter(rule.ExceptIfAttachmentPropertyContainsWords);
            if (exceptIfAttachmentPropertyContainsWords.Count > 0)
            {
                // Converted to an array from the properties-list helper.
                command.AddParameter("ExceptIfAttachmentPropertyContainsWords", exceptIfAttachmentPropertyContainsWords.ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfAttachmentPropertyContainsWords", null);
            }

            var exceptIfAnyOfRecipientAddressContainsWords = BuildMultiValuedParameter(rule.ExceptIfAnyOfRecipientAddressContainsWords);
            if (exceptIfAnyOfRecipientAddressContainsWords.Length > 0)
            {
                // Exception any-of-recipient words and patterns, each tested on its own helper
                // result.
                command.AddParameter("ExceptIfAnyOfRecipientAddressContainsWords", exceptIfAnyOfRecipientAddressContainsWords);
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfAnyOfRecipientAddressContainsWords", null);
            }

            var exceptIfAnyOfRecipientAddressMatchesPatterns = BuildMultiValuedParameter(rule.ExceptIfAnyOfRecipientAddressMatchesPatterns);
            if (exceptIfAnyOfRecipientAddressMatchesPatterns.Length > 0)
            {
                command.AddParameter("ExceptIfAnyOfRecipientAddressMatchesPatterns", exceptIfAnyOfRecipientAddressMatchesPatterns);
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfAnyOfRecipientAddressMatchesPatterns", null);
            }

            if (rule.ExceptIfAnyOfToHeader != null && rule.ExceptIfAnyOfToHeader.Count > 0)
            {
                // The six exception header recipient lists below are tested separately, as in the
                // conditions.
                command.AddParameter("ExceptIfAnyOfToHeader", rule.ExceptIfAnyOfToHeader.Select(x => x.Id).ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfAnyOfToHeader", null);
            }

            if (rule.ExceptIfAnyOfToHeaderMemberOf != null && rule.ExceptIfAnyOfToHeaderMemberOf.Count > 0)
            {
                command.AddParameter("ExceptIfAnyOfToHeaderMemberOf", rule.ExceptIfAnyOfToHeaderMemberOf.Select(x => x.Id).ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfAnyOfToHeaderMemberOf", null);
            }

            if (rule.ExceptIfAnyOfCcHeader != null && rule.ExceptIfAnyOfCcHeader.Count > 0)
            {
                command.AddParameter("ExceptIfAnyOfCcHeader", rule.ExceptIfAnyOfCcHeader.Select(x => x.Id).ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfAnyOfCcHeader", null);
            }

            if (rule.ExceptIfAnyOfCcHeaderMemberOf != null && rule.ExceptIfAnyOfCcHeaderMemberOf.Count > 0)
            {
                command.AddParameter("ExceptIfAnyOfCcHeaderMemberOf", rule.ExceptIfAnyOfCcHeaderMemberOf.Select(x => x.Id).ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfAnyOfCcHeaderMemberOf", null);
            }

            if (rule.ExceptIfAnyOfToCcHeader != null && rule.ExceptIfAnyOfToCcHeader.Count > 0)
            {
                command.AddParameter("ExceptIfAnyOfToCcHeader", rule.ExceptIfAnyOfToCcHeader.Select(x => x.Id).ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfAnyOfToCcHeader", null);
            }

            if (rule.ExceptIfAnyOfToCcHeaderMemberOf != null && rule.ExceptIfAnyOfToCcHeaderMemberOf.Count > 0)
            {
                command.AddParameter("ExceptIfAnyOfToCcHeaderMemberOf", rule.ExceptIfAnyOfToCcHeaderMemberOf.Select(x => x.Id).ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfAnyOfToCcHeaderMemberOf", null);
            }

            if (rule.ExceptIfMessageSizeOver.HasValue)
            {
                // Exception message size is passed as the nullable.
                command.AddParameter("ExceptIfMessageSizeOver", rule.ExceptIfMessageSizeOver);
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfMessageSizeOver", null);
            }

            var exceptIfContentCharacterSetContainsWords = BuildMultiValuedParameter(rule.ExceptIfContentCharacterSetContainsWords);
            if (exceptIfContentCharacterSetContainsWords.Length > 0)
            {
                // Exception character sets come from the helper result.
                command.AddParameter("ExceptIfContentCharacterSetContainsWords", exceptIfContentCharacterSetContainsWords);
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfContentCharacterSetContainsWords", null);
            }

            if (rule.ExceptIfSenderManagementRelationship.HasValue)
            {
                // Sent by its enum member name, like the condition.
                command.AddParameter("ExceptIfSenderManagementRelationship", Enum.GetName(typeof(ExchangeOnlineTransportRuleSenderManagementRelationshipEnum), rule.ExceptIfSenderManagementRelationship.Value));
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfSenderManagementRelationship", null);
            }

            // Both exception lists must be non-empty for either to be sent, matching the
            // condition's pairing.
            if (rule.ExceptIfBetweenMemberOf1 != null && rule.ExceptIfBetweenMemberOf1.Count > 0 && rule.ExceptIfBetweenMemberOf2 != null && rule.ExceptIfBetweenMemberOf2.Count > 0)
            {
                command.AddParameter("ExceptIfBetweenMemberOf1", rule.ExceptIfBetweenMemberOf1.Select(x => x.Id).ToArray());
                command.AddParameter("ExceptIfBetweenMemberOf2", rule.ExceptIfBetweenMemberOf2.Select(x => x.Id).ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfBetweenMemberOf1", null);
                command.AddParameter("ExceptIfBetweenMemberOf2", null);
            }

            // The manager pair for the exception. An else-if is used here where the condition used
            // a nested if; the effect is the same.
            if (rule.ExceptIfManagerForEvaluatedUser.HasValue && rule.ExceptIfManagerAddresses != null && rule.ExceptIfManagerAddresses.Count > 0)
            {
                command.AddParameter("ExceptIfManagerForEvaluatedUser", Enum.GetName(typeof(ExchangeOnlineTransportRuleManagerForEvaluatedUserEnum), rule.ExceptIfManagerForEvaluatedUser.Value));
                command.AddParameter("ExceptIfManagerAddresses", rule.ExceptIfManagerAddresses.Select(x => x.Id).ToArray());
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfManagerForEvaluatedUser", null);
                command.AddParameter("ExceptIfManagerAddresses", null);
            }

            // The exception AD comparison needs both an attribute and an operator, as in the
            // condition.
            if (rule.ExceptIfADComparisonAttribute.HasValue && rule.ExceptIfADComparisonOperator.HasValue)
            {
                command.AddParameter("ExceptIfADComparisonAttribute", Enum.GetName(typeof(ExchangeOnlineTransportRuleADComparisonAttributeEnum), rule.ExceptIfADComparisonAttribute.Value));
                command.AddParameter("ExceptIfADComparisonOperator", Enum.GetName(typeof(ExchangeOnlineTransportRuleADComparisonOperatorEnum), rule.ExceptIfADComparisonOperator.Value));
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfADComparisonAttribute", null);
                command.AddParameter("ExceptIfADComparisonOperator", null);
            }

            if (rule.ExceptIfMessageTypeMatches.HasValue)
            {
                command.AddParameter("ExceptIfMessageTypeMatches", Enum.GetName(typeof(ExchangeOnlineTransportRuleMessageTypeMatchesEnum), rule.ExceptIfMessageTypeMatches.Value));
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfMessageTypeMatches", null);
            }

            if (!string.IsNullOrWhiteSpace(rule.ExceptIfHasClassification))
            {
                // Blank or whitespace-only classification text counts as unset.
                command.AddParameter("ExceptIfHasClassification", rule.ExceptIfHasClassification);
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfHasClassification", null);
            }

            // Added with its value on both paths.
            command.AddParameter("ExceptIfHasNoClassification", rule.ExceptIfHasNoClassification);

            if (rule.ExceptIfSCLOver.HasValue)
            {
                // Unwrapped with .Value after the HasValue check.
                command.AddParameter("ExceptIfSCLOver", rule.ExceptIfSCLOver.Value);
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfSCLOver", null);
            }

            if (rule.ExceptIfWithImportance.HasValue)
            {
                command.AddParameter("ExceptIfWithImportance", Enum.GetName(typeof(ExchangeOnlineTransportRuleWithImportanceEnum), rule.ExceptIfWithImportance.Value));
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfWithImportance", null);
            }

            var exceptIfHeaderContainsWords = BuildMultiValuedParameter(rule.ExceptIfHeaderContainsWords);

            // The exception header name and its words go as a pair, both non-empty, like the
            // condition.
            if (!string.IsNullOrWhiteSpace(rule.ExceptIfHeaderContainsMessageHeader) && exceptIfHeaderContainsWords.Length > 0)
            {
                command.AddParameter("ExceptIfHeaderContainsMessageHeader", rule.ExceptIfHeaderContainsMessageHeader);
                command.AddParameter("ExceptIfHeaderContainsWords", exceptIfHeaderContainsWords);
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfHeaderContainsMessageHeader", null);
                command.AddParameter("ExceptIfHeaderContainsWords", null);
            }

            var exceptIfHeaderMatchesPatterns = BuildMultiValuedParameter(rule.ExceptIfHeaderMatchesPatterns);

            // The exception header name and its patterns go as a pair, built from the helper
            // result above.
            if (!string.IsNullOrWhiteSpace(rule.ExceptIfHeaderMatchesMessageHeader) && exceptIfHeaderMatchesPatterns.Length > 0)
            {
                command.AddParameter("ExceptIfHeaderMatchesMessageHeader", rule.ExceptIfHeaderMatchesMessageHeader);
                command.AddParameter("ExceptIfHeaderMatchesPatterns", exceptIfHeaderMatchesPatterns);
            }
            else if (isUpdate)
            {
                command.AddParameter("ExceptIfHeaderMatchesMessageHeader", null);
                command.AddParameter("ExceptIfHeaderMatchesPatterns", null);
            }
            // The finished command is returned without being run. On update, the enable or disable
            // call was already made earlier in this method.
            return command;
        }
    }
}
