/*
 * Builds the PowerShell command for a mailbox (inbox) rule from an ExchangeOnlineMailboxRule, plus
 * small helpers for folder paths, mailbox permissions and rule identities.
 * CreateMailboxRuleCommand maps each rule property onto a named parameter of whatever cmdlet name
 * it is given. When an identity is supplied, every parameter is sent, with empty ones as null or
 * false. Without one, only properties that carry a value are sent. Delimited text fields become
 * trimmed, de-duplicated arrays through two local helpers, enums are sent by name, and folder
 * names are qualified with the mailbox through GetMailboxFolderId.
 */
using System;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using Microsoft.Graph;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Core.Providers.MicrosoftOnline.Intune;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Common.Runspace.Actions.Commands;
using TalleRex.Providers.Base.Common.Runspace.Actions.Scripts;
using TalleRex.Providers.Base.ExchangeOnlineServices;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public abstract partial class ExchangeOnlineService : HostingServiceProviderBase, IExchangeOnlineServer
{
    #region Application Mailbox Extension Request

    #region Base 
    #region Create Mailbox Rule 

    /// <summary>
    /// Returns the command unexecuted; the caller runs it. The rule's properties are read as they
    /// are, and only CopyToFolder and MoveToFolder are rewritten (into mailbox-qualified folder
    /// paths). The identity is optional: passing one switches the method into the mode where every
    /// parameter is written, so values absent from the rule are sent as null or false rather than
    /// omitted.
    /// </summary>
    private EoRunspaceCommand CreateMailboxRuleCommand(
        string command, string accountName, ExchangeOnlineMailboxRule rule, string identity = null)
    {
        // With an identity, each condition below is true, so every parameter is added. For
        // example, a rule whose MarkAsRead is false still sends MarkAsRead=false, and an empty
        // ForwardTo sends ForwardTo=null. Without an identity, the same rule sends neither.
        var addCmd = !string.IsNullOrEmpty(identity);
        var cmd = new EoRunspaceCommand(command);
        cmd.AddParameter("Name", rule.MailboxRuleName);
        cmd.AddParameter("Mailbox", accountName);
        if (!string.IsNullOrEmpty(identity))
        {
            // IdentityParameter is a shared constant of this class; GetMailboxRuleIdentity reads
            // the same property name back from cmdlet results.
            cmd.AddParameter(IdentityParameter, identity);
        }

        // These two are sent on every call, whatever the mode, so the cmdlet runs without an
        // interactive confirmation prompt.
        cmd.AddParameter("Confirm", false);
        cmd.AddParameter("Force", true);
            
        if (addCmd || rule.AlwaysDeleteOutlookRulesBlob)
        {
            // This flag is wrapped in a SwitchParameter, while the other booleans below are passed
            // as plain bool values.
            cmd.AddParameter("AlwaysDeleteOutlookRulesBlob", new SwitchParameter(rule.AlwaysDeleteOutlookRulesBlob));
        }
        // The final true splits these word lists on carriage returns, so each line of the source
        // text becomes one array entry.
        AddMultiValuedParameter(cmd, "ApplyCategory", rule.ApplyCategory, addCmd, true);
        AddMultiValuedParameter(cmd, "ApplySystemCategory", rule.ApplySystemCategory, addCmd, true);
        AddMultiValuedParameter(cmd, "BodyContainsWords", rule.BodyContainsWords, addCmd, true);
        if (addCmd || !string.IsNullOrEmpty(rule.CopyToFolder))
        {
            // Only a non-empty folder name is expanded into a mailbox-qualified path; in identity
            // mode an empty name sends null instead.
            cmd.AddParameter("CopyToFolder",
                string.IsNullOrEmpty(rule.CopyToFolder) ? null : GetMailboxFolderId(accountName, rule.CopyToFolder));
        }

        if (addCmd || rule.DeleteMessage)
        {
            cmd.AddParameter("DeleteMessage", rule.DeleteMessage);
        }
        AddMultiValuedParameter(cmd, "DeleteSystemCategory", rule.DeleteSystemCategory, addCmd, true);
        AddMultiValuedParameter(cmd, "ExceptIfBodyContainsWords", rule.ExceptIfBodyContainsWords, addCmd, true);
        if (addCmd || rule.ExceptIfFlaggedForAction != null)
        {
            // Enum.GetName turns the enum value into its member name, which is what gets sent. A
            // value with no defined member would give null.
            cmd.AddParameter("ExceptIfFlaggedForAction",
                rule.ExceptIfFlaggedForAction !=  null
                    ? Enum.GetName(typeof(ExchangeOnlineMailboxRuleFlaggedForAction),
                        rule.ExceptIfFlaggedForAction.Value)
                    : null);
        }
        AddStringArrayParameter(cmd, "ExceptIfFrom", rule.ExceptIfFrom, addCmd, false);
        AddMultiValuedParameter(cmd, "ExceptIfFromAddressContainsWords", rule.ExceptIfFromAddressContainsWords, addCmd, true);
        if (addCmd || rule.ExceptIfHasAttachment)
        {
            cmd.AddParameter("ExceptIfHasAttachment", rule.ExceptIfHasAttachment);
        }
        // Unlike the other address lists, classifications are split on carriage returns.
        AddStringArrayParameter(cmd, "ExceptIfHasClassification", rule.ExceptIfHasClassification, addCmd, true);
        AddMultiValuedParameter(cmd, "ExceptIfHeaderContainsWords", rule.ExceptIfHeaderContainsWords, addCmd, true);
        if (addCmd || rule.ExceptIfMessageTypeMatches != null)
        {
            cmd.AddParameter("ExceptIfMessageTypeMatches",
                rule.ExceptIfMessageTypeMatches != null
                    ? Enum.GetName(typeof(ExchangeOnlineMailboxRuleMessageType),
                        rule.ExceptIfMessageTypeMatches.Value)
                    : null);
        }
        if (addCmd || rule.ExceptIfMyNameInCcBox)
        {
            cmd.AddParameter("ExceptIfMyNameInCcBox", rule.ExceptIfMyNameInCcBox);
        }
        if (addCmd || rule.ExceptIfMyNameInToBox)
        {
            cmd.AddParameter("ExceptIfMyNameInToBox", rule.ExceptIfMyNameInToBox);
        }
        if (addCmd || rule.ExceptIfMyNameInToOrCcBox)
        {
            cmd.AddParameter("ExceptIfMyNameInToOrCcBox", rule.ExceptIfMyNameInToOrCcBox);
        }
        if (addCmd || rule.ExceptIfMyNameNotInToBox)
        {
            cmd.AddParameter("ExceptIfMyNameNotInToBox", rule.ExceptIfMyNameNotInToBox);
        }
        if (addCmd || rule.ExceptIfReceivedAfterDate != null)
        {
            // The date is sent as its ToString() text, so its format follows the current culture;
            // a null date yields null through the null-conditional operator.
            cmd.AddParameter("ExceptIfReceivedAfterDate", rule.ExceptIfReceivedAfterDate?.ToString());
        }
        if (addCmd || rule.ExceptIfReceivedBeforeDate != null)
        {
            cmd.AddParameter("ExceptIfReceivedBeforeDate", rule.ExceptIfReceivedBeforeDate?.ToString());
        }
        AddMultiValuedParameter(cmd, "ExceptIfRecipientAddressContainsWords", rule.ExceptIfRecipientAddressContainsWords, addCmd, true);
        if (addCmd || rule.ExceptIfSentOnlyToMe)
        {
            cmd.AddParameter("ExceptIfSentOnlyToMe", rule.ExceptIfSentOnlyToMe);
        }
        AddStringArrayParameter(cmd, "ExceptIfSentTo", rule.ExceptIfSentTo, addCmd, false);
        AddMultiValuedParameter(cmd, "ExceptIfSubjectContainsWords", rule.ExceptIfSubjectContainsWords, addCmd, true);
        AddMultiValuedParameter(cmd, "ExceptIfSubjectOrBodyContainsWords", rule.ExceptIfSubjectOrBodyContainsWords, addCmd, true);
        if (addCmd || rule.ExceptIfWithImportance != null)
        {
            cmd.AddParameter("ExceptIfWithImportance", 
                rule.ExceptIfWithImportance == null ? null : Enum.GetName(
                    typeof(ExchangeOnlineMailboxRuleImportance), rule.ExceptIfWithImportance.Value));
        }
        if (addCmd || rule.ExceptIfWithinSizeRangeMaximum != null)
        {
            // Size limits are also sent as text via ToString(), or as null when unset.
            cmd.AddParameter("ExceptIfWithinSizeRangeMaximum", rule.ExceptIfWithinSizeRangeMaximum == null ? null : rule.ExceptIfWithinSizeRangeMaximum.ToString());
        }
        if (addCmd || rule.ExceptIfWithinSizeRangeMinimum != null)
        {
            cmd.AddParameter("ExceptIfWithinSizeRangeMinimum", rule.ExceptIfWithinSizeRangeMinimum == null ? null : rule.ExceptIfWithinSizeRangeMinimum.ToString());
        }
        if (addCmd || rule.ExceptIfWithSensitivity != null)
        {
            cmd.AddParameter("ExceptIfWithSensitivity", 
                rule.ExceptIfWithSensitivity == null ? null : Enum.GetName(
                    typeof(ExchangeOnlineMailboxRuleSensitivity), rule.ExceptIfWithSensitivity.Value));
        }
        if (addCmd || rule.FlaggedForAction != null)
        {
            cmd.AddParameter("FlaggedForAction",
                rule.FlaggedForAction != null ? Enum.GetName(typeof(ExchangeOnlineMailboxRuleFlaggedForAction),rule.FlaggedForAction.Value) : null);
        }
        // Forwarding and redirect targets use the same comma-separated format as the sender lists.
        AddStringArrayParameter(cmd, "ForwardAsAttachmentTo", rule.ForwardAsAttachmentTo, addCmd, false);
        AddStringArrayParameter(cmd, "ForwardTo", rule.ForwardTo, addCmd, false);
        AddStringArrayParameter(cmd, "From", rule.From, addCmd, false);
        AddMultiValuedParameter(cmd, "FromAddressContainsWords", rule.FromAddressContainsWords, addCmd, true);
        if (addCmd || rule.HasAttachment)
        {
            cmd.AddParameter("HasAttachment", rule.HasAttachment);
        }
        AddStringArrayParameter(cmd, "HasClassification", rule.HasClassification, addCmd, true);
        AddMultiValuedParameter(cmd, "HeaderContainsWords", rule.HeaderContainsWords, addCmd, true);
        if (addCmd || rule.MarkAsRead)
        {
            cmd.AddParameter("MarkAsRead", rule.MarkAsRead);
        }
        if (addCmd || rule.MarkImportance != null)
        {
            cmd.AddParameter("MarkImportance",
                rule.MarkImportance != null
                    ? Enum.GetName(typeof(ExchangeOnlineMailboxRuleImportance), rule.MarkImportance.Value)
                    : null);
        }
        if (addCmd || rule.MessageTypeMatches != null)
        {
            cmd.AddParameter("MessageTypeMatches",
                rule.MessageTypeMatches != null
                    ? Enum.GetName(typeof(ExchangeOnlineMailboxRuleMessageType), rule.MessageTypeMatches.Value)
                    : null);
        }
        if (addCmd || !string.IsNullOrEmpty(rule.MoveToFolder))
        {
            // Same folder handling as CopyToFolder: an empty name gives null only when an identity
            // is present, and otherwise the parameter is left out.
            cmd.AddParameter("MoveToFolder",
                string.IsNullOrEmpty(rule.MoveToFolder)
                    ? null
                    : GetMailboxFolderId(accountName, rule.MoveToFolder));
        }
        if (addCmd || rule.MyNameInCcBox)
        {
            cmd.AddParameter("MyNameInCcBox", rule.MyNameInCcBox);
        }
        if (addCmd || rule.MyNameInToBox)
        {
            cmd.AddParameter("MyNameInToBox", rule.MyNameInToBox);
        }
        if (addCmd || rule.MyNameInToOrCcBox)
        {
            cmd.AddParameter("MyNameInToOrCcBox", rule.MyNameInToOrCcBox);
        }
        if (addCmd || rule.MyNameNotInToBox)
        {
            cmd.AddParameter("MyNameNotInToBox", rule.MyNameNotInToBox);
        }
        if (addCmd || rule.PinMessage)
        {
            cmd.AddParameter("PinMessage", rule.PinMessage);
        }
        if (addCmd || rule.ReceivedAfterDate != null)
        {
            cmd.AddParameter("ReceivedAfterDate", rule.ReceivedAfterDate?.ToString());
        }
        if (addCmd || rule.ReceivedBeforeDate != null)
        {
            cmd.AddParameter("ReceivedBeforeDate", rule.ReceivedBeforeDate?.ToString());
        }
        AddMultiValuedParameter(cmd, "RecipientAddressContainsWords", rule.RecipientAddressContainsWords, addCmd, true);
        AddStringArrayParameter(cmd, "RedirectTo", rule.RedirectTo, addCmd, false);
        if (addCmd || rule.SentOnlyToMe)
        {
            cmd.AddParameter("SentOnlyToMe", rule.SentOnlyToMe);
        }
        AddStringArrayParameter(cmd, "SentTo", rule.SentTo, addCmd, false);
        if (addCmd || rule.StopProcessingRules)
        {
            cmd.AddParameter("StopProcessingRules", rule.StopProcessingRules);
        }
        AddMultiValuedParameter(cmd, "SubjectContainsWords", rule.SubjectContainsWords, addCmd, true);
        AddMultiValuedParameter(cmd, "SubjectOrBodyContainsWords", rule.SubjectOrBodyContainsWords, addCmd, true);
        if (addCmd || rule.WhatIf)
        {
            // WhatIf follows the same rule as the other flags: it is sent as false in identity
            // mode and is otherwise only sent when set.
            cmd.AddParameter("WhatIf", rule.WhatIf);
        }
        if (addCmd || rule.WithImportance != null)
        {
            cmd.AddParameter("WithImportance",
                rule.WithImportance != null
                    ? Enum.GetName(typeof(ExchangeOnlineMailboxRuleImportance), rule.WithImportance.Value)
                    : null);
        }
        if (addCmd || rule.WithinSizeRangeMaximum != null)
        {
            cmd.AddParameter("WithinSizeRangeMaximum", rule.WithinSizeRangeMaximum == null ? null : rule.WithinSizeRangeMaximum.ToString());
        }
        if (addCmd || rule.WithinSizeRangeMinimum != null)
        {
            cmd.AddParameter("WithinSizeRangeMinimum", rule.WithinSizeRangeMinimum == null ? null : rule.WithinSizeRangeMinimum.ToString());
        }
        if (addCmd || rule.WithSensitivity != null)
        {
            cmd.AddParameter("WithSensitivity",
                rule.WithSensitivity != null
                    ? Enum.GetName(typeof(ExchangeOnlineMailboxRuleSensitivity), rule.WithSensitivity.Value)
                    : null);
        }
        // At this point each parameter appears at most once. The helpers below only add a
        // parameter, so their results follow the order of the calls above.
        return cmd;
            

        // Splits the text on '\r' when linebreak is true and on ',' otherwise. Each piece is
        // trimmed, and empty pieces and duplicates are dropped. Because Trim removes the '\n' left
        // after splitting on '\r', "a\r\nb\r\na" yields ["a","b"]. Null or empty text yields an
        // empty array.
        static void AddMultiValuedParameter(EoRunspaceCommand cmd1, string name, string? str, bool addIfEmpty, bool linebreak)
        {
            var v = string.IsNullOrEmpty(str) ? new string[] { } : str.Split(linebreak ? '\r' : ',')
                .Select(o => o.Trim()).Where(o => !string.IsNullOrEmpty(o)).Distinct().ToArray();
            // The parameter is skipped only when it is both optional (addIfEmpty false) and empty.
            // If it is added while empty, null is sent instead of an empty array, which clears the
            // value on the target.
            if (!(!addIfEmpty && v.Length == 0))
            {
                cmd1.AddParameter(name, v.Length == 0 ? null : v);
            }
        }

        // Identical in behaviour to AddMultiValuedParameter. The callers choose between them by
        // field type, not because the logic differs.
        static void AddStringArrayParameter(EoRunspaceCommand cmd1, string name, string? str, bool addIfEmpty, bool linebreak)
        {
            var v = string.IsNullOrEmpty(str) ? new string[] { } : str.Split(linebreak ? '\r' : ',')
                .Select(o => o.Trim()).Where(o => !string.IsNullOrEmpty(o)).Distinct().ToArray();
            // The same skip rule as above: an empty list is omitted unless addIfEmpty is true, and
            // then null is sent.
            if (!(addIfEmpty == false && v.Length == 0))
            {
                cmd1.AddParameter(name, v.Length == 0 ? null : v);
            }
        }
    }

    #endregion
    #endregion
    #endregion
    

    #region ExchangeOnline

    #region Helpers

    static string GetMailboxFolderId(string accountName, string folder)
    {
        return accountName + ":\\" + folder;
    }

    #region AddMailboxPermission

    /// <summary>
    /// Grants the credentials' own user full access to the mailbox given by accessForIdentity,
    /// unless the check finds that access already present. Errors from either the check or the
    /// grant are logged and swallowed, so callers continue even if the permission could not be
    /// added.
    /// </summary>
    void AddMailboxPermissionFullAccessIfNotExistForTenantAdmin(ExchangeOnlineCredentials credentials,
        string accessForIdentity)
    {
        ExchangeOnlineLog.LogStart("Add Mailbox Permission Full Access If Not Exist For Tenant Admin");
        try
        {
            // The user name is read from the credentials separately for the check and for the
            // grant. The grant runs only when the check returns false.
            if (!IsMailboxPermissionFullAccessExist(credentials, accessForIdentity, GetCredentialsUserName(credentials)))
            {
                AddMailboxPermissionFullAccess(credentials, accessForIdentity, GetCredentialsUserName(credentials), false);
            }
        }
        catch (Exception e)
        {
            // The exception text is written into the message and the exception object is also
            // passed, so the failure is recorded without being rethrown.
            ExchangeOnlineLog.LogError($"Add Mailbox Permission Full Access If Not Exist For Tenant Admin. Message:'{e}'", e);
        }
        finally
        {
            // Because this sits in finally, the end marker is logged whether the grant succeeded,
            // was skipped or failed.
            ExchangeOnlineLog.LogEnd("Add Mailbox Permission Full Access If Not Exist For Tenant Admin");
        }
    }

    #endregion

    #region Get Mailbox Rule Identity

    /// <summary>
    /// Extracts the rule's own id from a cmdlet result by taking the part of the Identity string
    /// after the first backslash.
    /// </summary>
    static string GetMailboxRuleIdentity(PSObject result)
    {
        // For "mailbox\123456" this gives "123456". Only the second segment is kept, so anything
        // after a further backslash is lost. Identity text with no backslash makes the [1] index
        // throw IndexOutOfRangeException.
        return result.GetString(IdentityParameter).Split('\\')[1];
    }

    #endregion

    #endregion
    #endregion
    
}
