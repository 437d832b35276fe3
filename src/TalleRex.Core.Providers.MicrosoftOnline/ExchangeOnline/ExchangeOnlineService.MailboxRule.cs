/*
 * Reads, enables and disables inbox rules of one Exchange Online mailbox by running the
 * Get-InboxRule, Enable-InboxRule and Disable-InboxRule cmdlets through a runspace executor built
 * from the caller's credentials. GetMailboxRules maps each returned PSObject onto an
 * ExchangeOnlineMailboxRuleInstance, using local helpers that flatten list-valued properties into
 * joined strings, strip quoted display text out of address entries and pull byte counts out of
 * size strings. Each method opens its own executor in a using block, so it is disposed when the
 * method leaves, whether normally or by an exception. GetMailboxRules logs and rethrows errors,
 * while the enable and disable methods log errors and report them as false.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Reflection;
using System.Text.RegularExpressions;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Common.Runspace.Actions;
using TalleRex.Providers.Base.Common.Runspace.Actions.Commands;
using TalleRex.Providers.Base.ExchangeOnlineServices;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline
{
    public abstract partial class ExchangeOnlineService
    {
        /// <summary>
        /// Returns one instance per rule that Get-InboxRule yields for the mailbox, or an empty
        /// array when the cmdlet returns null or no items. Any exception, including a parse failure
        /// in the local helpers, is logged and rethrown, and in that case the end log entry is not
        /// written.
        /// </summary>
        public ExchangeOnlineMailboxRuleInstance[] GetMailboxRules(ExchangeOnlineCredentials credentials, string organizationId, string accountName, string identity)
        {
            // Returns null when the property is absent or null; otherwise its base object is read
            // as an ArrayList of strings and joined with CRLF when linebreak is true or with ", "
            // when it is false. For example, the entries a and b give "a\r\nb" with linebreak set.
            // Every call in this file passes true. If the base object is not an ArrayList, the as
            // cast gives null and Cast throws.
            string GetMultiValuedProperty(PSObject item, string name, bool linebreak)
            {
                return item.Properties.Any(o => o.Name == name) && item.GetProperty(name) != null
                           ? string.Join(linebreak ? "\r\n" : ", ", (item.GetProperty<PSObject>(name).BaseObject as ArrayList).Cast<string>())
                           : null;
            }
            // Uses the same presence check as GetMultiValuedProperty, but always joins with ", "
            // and first reduces each entry to the text inside its leading quote.
            string GetEmailAddressesProperty(PSObject item, string name)
            {
                return item.Properties.Any(o => o.Name == name) && item.GetProperty(name) != null
                           ? string.Join(", ",
                                         (item.GetProperty<PSObject>(name).BaseObject as ArrayList).Cast<string>()
                                                                                                       .Select(
                                                                                                           o =>
                                                                                                           {
                                                                                                               // Holds the index of the last double quote, or -1
                                                                                                               // when there is none; for a null entry it is null
                                                                                                               // and the entry passes through unchanged.
                                                                                                               var i = o?.LastIndexOf("\"");
                                                                                                               // Trims only when the entry is at least two
                                                                                                               // characters long and its last quote sits past index
                                                                                                               // 1. For example, "Team" [X] has its last quote at
                                                                                                               // index 5, so Substring(1, 4) gives Team. Entries
                                                                                                               // without a quote give -1 and are kept as they are.
                                                                                                               return o?.Length > 1 && i > 1
                                                                                                                          ? o.Substring(1, i.Value - 1)
                                                                                                                          : o;
                                                                                                           }))
                           : null;
            }
            // Returns null for a null or empty string. Otherwise it takes the text between "(" and
            // " bytes)", drops thousands separators and parses it as a long, then narrows it to
            // int. For example, "1.5 MB (1,572,864 bytes)" gives 1572864. If the pattern does not
            // match, the captured group is empty and long.Parse throws a FormatException.
            int? ParseSize(string val)
            {
                return !string.IsNullOrEmpty(val)
                           ? (int?)long.Parse(Regex.Match(val, @"\((?<result>.*) bytes\)").Groups["result"].Value.Replace(",", ""))
                           : null;
            }
            ExchangeOnlineLog.LogStart(nameof(GetMailboxRules));
            var result = new List<ExchangeOnlineMailboxRuleInstance>();
            // The executor is disposed at the end of this block, both after the return and after a
            // rethrown exception.
            using (var executor = GetRunspaceExecutor(credentials))
            {
                try
                {
                    // Mailbox is always passed, so the query is scoped to accountName.
                    var runspaceCommand = new EoRunspaceCommand("Get-InboxRule")
                                          .AddParameter("Mailbox", accountName);
                    // Without an identity the cmdlet is run for every rule of the mailbox; with
                    // one, it is narrowed to the matching rule.
                    if (!string.IsNullOrEmpty(identity))
                    {
                        runspaceCommand.AddParameter(IdentityParameter, identity);
                    }
                    // A null result is treated the same as no rules, leaving the result list
                    // empty.
                    var rules = executor.Execute(runspaceCommand);
                    if (rules != null)
                    {
                        foreach (var item in rules)
                        {
                            // Most source property names come from nameof on the target property,
                            // so each one must match the PowerShell property name exactly; the
                            // rule name is the exception and is read from Name. Date conditions
                            // are parsed with DateTime.Parse in the current culture only when the
                            // string is non-empty, and are otherwise left null. Address-style
                            // properties go through GetEmailAddressesProperty, word lists through
                            // GetMultiValuedProperty, and size limits through ParseSize.
                            result.Add(new ExchangeOnlineMailboxRuleInstance
                                       {
                                           Identity = GetMailboxRuleIdentity(item),
                                           Priority = item.GetInt(nameof(ExchangeOnlineMailboxRuleInstance.Priority)),
                                           MailboxRuleName = item.GetString("Name"),
                                           Enabled = item.GetBool(nameof(ExchangeOnlineMailboxRuleInstance.Enabled)),
                                           ApplyCategory = GetMultiValuedProperty(item, nameof(ExchangeOnlineMailboxRuleInstance.ApplyCategory), true),
                                           ApplySystemCategory = GetMultiValuedProperty(item, nameof(ExchangeOnlineMailboxRuleInstance.ApplySystemCategory), true),
                                           BodyContainsWords = GetMultiValuedProperty(item, nameof(ExchangeOnlineMailboxRuleInstance.BodyContainsWords), true),
                                           CopyToFolder = item.GetString(nameof(ExchangeOnlineMailboxRuleInstance.CopyToFolder)),
                                           DeleteMessage = item.GetBool(nameof(ExchangeOnlineMailboxRuleInstance.DeleteMessage)),
                                           DeleteSystemCategory = GetMultiValuedProperty(item, nameof(ExchangeOnlineMailboxRuleInstance.DeleteSystemCategory), true),
                                           ExceptIfBodyContainsWords = GetMultiValuedProperty(item, nameof(ExchangeOnlineMailboxRuleInstance.ExceptIfBodyContainsWords), true),
                                           ExceptIfFlaggedForAction = item.GetNullableEnum<ExchangeOnlineMailboxRuleFlaggedForAction>(nameof(ExchangeOnlineMailboxRuleInstance.ExceptIfFlaggedForAction)),
                                           ExceptIfFrom = GetEmailAddressesProperty(item, nameof(ExchangeOnlineMailboxRuleInstance.ExceptIfFrom)),
                                           ExceptIfFromAddressContainsWords = GetMultiValuedProperty(item, nameof(ExchangeOnlineMailboxRuleInstance.ExceptIfFromAddressContainsWords), true),
                                           ExceptIfHasAttachment = item.GetBool(nameof(ExchangeOnlineMailboxRuleInstance.ExceptIfHasAttachment)),
                                           ExceptIfHasClassification = GetMultiValuedProperty(item, nameof(ExchangeOnlineMailboxRuleInstance.ExceptIfHasClassification), true),
                                           ExceptIfHeaderContainsWords = GetMultiValuedProperty(item, nameof(ExchangeOnlineMailboxRuleInstance.ExceptIfHeaderContainsWords), true),
                                           ExceptIfMessageTypeMatches = item.GetNullableEnum<ExchangeOnlineMailboxRuleMessageType>(nameof(ExchangeOnlineMailboxRuleInstance.ExceptIfMessageTypeMatches)),
                                           ExceptIfMyNameInCcBox = item.GetBool(nameof(ExchangeOnlineMailboxRuleInstance.ExceptIfMyNameInCcBox)),
                                           ExceptIfMyNameInToBox = item.GetBool(nameof(ExchangeOnlineMailboxRuleInstance.ExceptIfMyNameInToBox)),
                                           ExceptIfMyNameInToOrCcBox = item.GetBool(nameof(ExchangeOnlineMailboxRuleInstance.ExceptIfMyNameInToOrCcBox)),
                                           ExceptIfMyNameNotInToBox = item.GetBool(nameof(ExchangeOnlineMailboxRuleInstance.ExceptIfMyNameNotInToBox)),
                                           ExceptIfReceivedAfterDate = !string.IsNullOrEmpty(item.GetString(nameof(ExchangeOnlineMailboxRuleInstance.ExceptIfReceivedAfterDate)))
                                                                           ? (DateTime?)DateTime.Parse(item.GetString(nameof(ExchangeOnlineMailboxRuleInstance.ExceptIfReceivedAfterDate)))
                                                                           : null,
                                           ExceptIfReceivedBeforeDate = !string.IsNullOrEmpty(item.GetString(nameof(ExchangeOnlineMailboxRuleInstance.ExceptIfReceivedBeforeDate)))
                                                                            ? (DateTime?)DateTime.Parse(item.GetString(nameof(ExchangeOnlineMailboxRuleInstance.ExceptIfReceivedBeforeDate)))
                                                                            : null,
                                           ExceptIfRecipientAddressContainsWords = GetMultiValuedProperty(item, nameof(ExchangeOnlineMailboxRuleInstance.ExceptIfRecipientAddressContainsWords), true),
                                           ExceptIfSentOnlyToMe = item.GetBool(nameof(ExchangeOnlineMailboxRuleInstance.ExceptIfSentOnlyToMe)),
                                           ExceptIfSentTo = GetEmailAddressesProperty(item, nameof(ExchangeOnlineMailboxRuleInstance.ExceptIfSentTo)),
                                           ExceptIfSubjectContainsWords = GetMultiValuedProperty(item, nameof(ExchangeOnlineMailboxRuleInstance.ExceptIfSubjectContainsWords), true),
                                           ExceptIfSubjectOrBodyContainsWords = GetMultiValuedProperty(item, nameof(ExchangeOnlineMailboxRuleInstance.ExceptIfSubjectOrBodyContainsWords), true),
                                           ExceptIfWithImportance = item.GetNullableEnum<ExchangeOnlineMailboxRuleImportance>(nameof(ExchangeOnlineMailboxRuleInstance.ExceptIfWithImportance)),
                                           ExceptIfWithinSizeRangeMaximum = ParseSize(item.GetString(nameof(ExchangeOnlineMailboxRuleInstance.ExceptIfWithinSizeRangeMaximum))),
                                           ExceptIfWithinSizeRangeMinimum = ParseSize(item.GetString(nameof(ExchangeOnlineMailboxRuleInstance.ExceptIfWithinSizeRangeMinimum))),
                                           ExceptIfWithSensitivity = item.GetNullableEnum<ExchangeOnlineMailboxRuleSensitivity>(nameof(ExchangeOnlineMailboxRuleInstance.ExceptIfWithSensitivity)),
                                           FlaggedForAction = item.GetNullableEnum<ExchangeOnlineMailboxRuleFlaggedForAction>(nameof(ExchangeOnlineMailboxRuleInstance.FlaggedForAction)),
                                           ForwardAsAttachmentTo = GetEmailAddressesProperty(item, nameof(ExchangeOnlineMailboxRuleInstance.ForwardAsAttachmentTo)),
                                           ForwardTo = GetEmailAddressesProperty(item, nameof(ExchangeOnlineMailboxRuleInstance.ForwardTo)),
                                           From = GetEmailAddressesProperty(item, nameof(ExchangeOnlineMailboxRuleInstance.From)),
                                           FromAddressContainsWords = GetMultiValuedProperty(item, nameof(ExchangeOnlineMailboxRuleInstance.FromAddressContainsWords), true),
                                           HasAttachment = item.GetBool(nameof(ExchangeOnlineMailboxRuleInstance.HasAttachment)),
                                           HasClassification = GetMultiValuedProperty(item, nameof(ExchangeOnlineMailboxRuleInstance.HasClassification), true),
                                           HeaderContainsWords = GetMultiValuedProperty(item, nameof(ExchangeOnlineMailboxRuleInstance.HeaderContainsWords), true),
                                           MarkAsRead = item.GetBool(nameof(ExchangeOnlineMailboxRuleInstance.MarkAsRead)),
                                           MarkImportance = item.GetNullableEnum<ExchangeOnlineMailboxRuleImportance>(nameof(ExchangeOnlineMailboxRuleInstance.MarkImportance)),
                                           MessageTypeMatches = item.GetNullableEnum<ExchangeOnlineMailboxRuleMessageType>(nameof(ExchangeOnlineMailboxRuleInstance.MessageTypeMatches)),
                                           MoveToFolder = item.GetString(nameof(ExchangeOnlineMailboxRuleInstance.MoveToFolder)),
                                           MyNameInCcBox = item.GetBool(nameof(ExchangeOnlineMailboxRuleInstance.MyNameInCcBox)),
                                           MyNameInToBox = item.GetBool(nameof(ExchangeOnlineMailboxRuleInstance.MyNameInToBox)),
                                           MyNameInToOrCcBox = item.GetBool(nameof(ExchangeOnlineMailboxRuleInstance.MyNameInToOrCcBox)),
                                           MyNameNotInToBox = item.GetBool(nameof(ExchangeOnlineMailboxRuleInstance.MyNameNotInToBox)),
                                           PinMessage = item.GetBool(nameof(ExchangeOnlineMailboxRuleInstance.PinMessage)),
                                           ReceivedAfterDate = !string.IsNullOrEmpty(item.GetString(nameof(ExchangeOnlineMailboxRuleInstance.ReceivedAfterDate)))
                                                                   ? (DateTime?)DateTime.Parse(item.GetString(nameof(ExchangeOnlineMailboxRuleInstance.ReceivedAfterDate)))
                                                                   : null,
                                           ReceivedBeforeDate = !string.IsNullOrEmpty(item.GetString(nameof(ExchangeOnlineMailboxRuleInstance.ReceivedBeforeDate)))
                                                                    ? (DateTime?)DateTime.Parse(item.GetString(nameof(ExchangeOnlineMailboxRuleInstance.ReceivedBeforeDate)))
                                                                    : null,
                                           RecipientAddressContainsWords = GetMultiValuedProperty(item, nameof(ExchangeOnlineMailboxRuleInstance.RecipientAddressContainsWords), true),
                                           RedirectTo = GetEmailAddressesProperty(item, nameof(ExchangeOnlineMailboxRuleInstance.RedirectTo)),
                                           SentOnlyToMe = item.GetBool(nameof(ExchangeOnlineMailboxRuleInstance.SentOnlyToMe)),
                                           SentTo = GetEmailAddressesProperty(item, nameof(ExchangeOnlineMailboxRuleInstance.SentTo)),
                                           StopProcessingRules = item.GetBool(nameof(ExchangeOnlineMailboxRuleInstance.StopProcessingRules)),
                                           SubjectContainsWords = GetMultiValuedProperty(item, nameof(ExchangeOnlineMailboxRuleInstance.SubjectContainsWords), true),
                                           SubjectOrBodyContainsWords = GetMultiValuedProperty(item, nameof(ExchangeOnlineMailboxRuleInstance.SubjectOrBodyContainsWords), true),
                                           WithImportance = item.GetNullableEnum<ExchangeOnlineMailboxRuleImportance>(nameof(ExchangeOnlineMailboxRuleInstance.WithImportance)),
                                           WithinSizeRangeMinimum = ParseSize(item.GetString(nameof(ExchangeOnlineMailboxRuleInstance.WithinSizeRangeMinimum))),
                                           WithinSizeRangeMaximum = ParseSize(item.GetString(nameof(ExchangeOnlineMailboxRuleInstance.WithinSizeRangeMaximum))),
                                           WithSensitivity = item.GetNullableEnum<ExchangeOnlineMailboxRuleSensitivity>(nameof(ExchangeOnlineMailboxRuleInstance.WithSensitivity))
                                       }
                                      );
                        }
                    }
                }
                catch (Exception e)
                {
                    // The bare throw keeps the original stack trace, so callers see the failing
                    // cmdlet or parse error rather than a wrapped one.
                    ExchangeOnlineLog.LogError(e);
                    throw;
                }
                // Reached only when the whole read and mapping succeeded.
                ExchangeOnlineLog.LogEnd(nameof(GetMailboxRules));
                // Copies the list into an array in cmdlet output order; the list itself is not
                // returned.
                return result.ToArray();
            }
        }

        /// <summary>
        /// Returns true when the cmdlet runs without throwing. Any exception is logged and
        /// swallowed, and false is returned instead, so callers must check the result rather than
        /// catch errors.
        /// </summary>
        public bool EnableMailboxRule(ExchangeOnlineCredentials credentials, string accountName, string identity)
        {
            // The start, error and end entries all carry the account name and identity, so entries
            // for one call can be matched to each other.
            ExchangeOnlineLog.LogStart($"Enable Mailbox Rule. Account Name:'{accountName}'. Identity:'{identity}'.");
            using (var executor = GetRunspaceExecutor(credentials))
            {
                try
                {
                    // Confirm is set to false and Force to true so the cmdlet does not wait on a
                    // confirmation prompt in a non-interactive runspace. Identity selects the rule
                    // and Mailbox selects the mailbox that owns it.
                    var runspaceCommand = new EoRunspaceCommand("Enable-InboxRule")
                                          .AddParameter(IdentityParameter, identity)
                                          .AddParameter("Mailbox", accountName)
                                          .AddParameter("Confirm", false)
                                          .AddParameter("Force", true);
                    // The cmdlet output is ignored; success here means only that Execute did not
                    // throw.
                    executor.Execute(runspaceCommand);
                    return true;
                }
                catch (Exception e)
                {
                    // The message embeds the full exception text, including its stack trace, and
                    // the exception object is also passed on to the logger.
                    ExchangeOnlineLog.LogError($"Error on enable Mailbox Rule. Account Name:'{accountName}'. Identity:'{identity}'. Message:'{e}'.", e);
                }
                finally
                {
                    // Runs on both paths, including after return true has been evaluated, so every
                    // start entry is paired with an end entry.
                    ExchangeOnlineLog.LogEnd($"Enable Mailbox Rule. Account Name:'{accountName}'. Identity:'{identity}'.");
                }
            }
            // Reached only after the catch block has handled an exception.
            return false;
        }

        /// <summary>
        /// Mirrors EnableMailboxRule with Disable-InboxRule: it returns true when the cmdlet runs
        /// without throwing, and it logs any exception and returns false.
        /// </summary>
        public bool DisableMailboxRule(ExchangeOnlineCredentials credentials, string accountName, string identity)
        {
            ExchangeOnlineLog.LogStart($"Disable Mailbox Rule. Account Name:'{accountName}'. Identity:'{identity}'.");
            using (var executor = GetRunspaceExecutor(credentials))
            {
                try
                {
                    // Uses the same parameters as the enable call, so the cmdlet runs without a
                    // prompt for the rule named by identity in accountName's mailbox.
                    var runspaceCommand = new EoRunspaceCommand("Disable-InboxRule")
                                          .AddParameter(IdentityParameter, identity)
                                          .AddParameter("Mailbox", accountName)
                                          .AddParameter("Confirm", false)
                                          .AddParameter("Force", true);
                    // Any output is discarded; only the absence of an exception counts as success.
                    executor.Execute(runspaceCommand);
                    return true;
                }
                catch (Exception e)
                {
                    // The error is logged but not rethrown, so control falls through to the
                    // finally block and then to return false.
                    ExchangeOnlineLog.LogError($"Error on Disable Mailbox Rule. Account Name:'{accountName}'. Identity:'{identity}'. Message:'{e}'.", e);
                }
                finally
                {
                    // Writes the end entry on both the success and the failure path.
                    ExchangeOnlineLog.LogEnd($"Disable Mailbox Rule. Account Name:'{accountName}'. Identity:'{identity}'.");
                }
            }
            // Reached only when disabling the rule threw.
            return false;
        }
    }
}
