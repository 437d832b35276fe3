/*
 * Drives Exchange Online through PowerShell cmdlets for three jobs: keeping the transport rule and
 * distribution group behind each disclaimer in step, previewing the recipients of a dynamic
 * distribution group, and searching message traces and quarantined mail. Most public methods open
 * an EoRunspaceExecutor from the caller's credentials, build one or more cmdlet commands, run them
 * and dispose the executor when the using block ends. The recipient preview instead sends a short
 * script through the shared _eoRunspaceCache. Logged methods pair LogStart with LogEnd in a
 * finally block, and they log any exception before rethrowing it. The rule and group existence
 * checks turn a not-found error for the named object into false, so removals and creation skip
 * objects that are already in the wanted state.
 */
using TalleRex.Base.Shell;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Common.Runspace;
using TalleRex.Providers.Base.Common.Runspace.Actions;
using TalleRex.Providers.Base.Common.Runspace.Actions.Commands;
using TalleRex.Providers.Base.Common.Runspace.Actions.Scripts;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.EmailTriage;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.ResultObjects;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline
{
    public abstract partial class ExchangeOnlineService : HostingServiceProviderBase, TalleRex.Providers.Base.ExchangeOnlineServices.IExchangeOnlineServer
    {
        #region Disclaimers
        /// <summary>
        /// Adds members to the disclaimer's distribution group but never removes any, so addresses
        /// missing from memberEmails stay in the group. It returns the addresses whose add failed
        /// with a business error. Example: current members {a@x}, input [A@X, b@x, b@X, ""]. A@X is
        /// skipped by the case-insensitive set, "" is filtered out, and Distinct keeps only b@x, so
        /// one Add-DistributionGroupMember call runs.
        /// </summary>
        public string[] SyncDisclaimerMembers(
            TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string disclaimerName,
            string[] memberEmails)
        {
            ExchangeOnlineLog.LogStart("Sync Disclaimer Members");

            try
            {
                using (EoRunspaceExecutor executor = GetRunspaceExecutor(credentials))
                {
                    // The group name is derived from disclaimerName through ExchangeDisclaimer,
                    // the same helper RemoveDisclaimer uses.
                    string distributionGroup = GetRuleDistributionGroupName(disclaimerName);

                    // Runs before the member lookup so the lookup and the adds target a group that
                    // exists. A null or empty memberEmails still creates the group.
                    EnsureDistributionGroup(executor, distributionGroup);

                    // This set ignores case, so an address already present in any casing is not
                    // added again.
                    var currentMembers = GetDistributionGroupMemberAddresses(executor, distributionGroup);
                    var problemMembers = new List<string>();

                    foreach (string memberEmail in (memberEmails ?? Array.Empty<string>())
                        .Where(a => !string.IsNullOrEmpty(a) && !currentMembers.Contains(a))
                        .Distinct(StringComparer.OrdinalIgnoreCase))
                    {
                        // Only BusinessErrorException is caught per member. Any other exception
                        // leaves the loop and goes to the outer catch, and adds that already ran
                        // are not rolled back.
                        try
                        {
                            AddDistributionGroupMember(executor, distributionGroup, memberEmail);
                        }
                        catch (BusinessErrorException ex)
                        {
                            ExchangeOnlineLog.LogError(ex);
                            problemMembers.Add(memberEmail);
                        }
                    }

                    // An empty array means every new address was added.
                    return problemMembers.ToArray();
                }
            }
            catch (Exception ex)
            {
                ExchangeOnlineLog.LogError(ex);
                // A bare throw keeps the original stack trace after the error is logged.
                throw;
            }
            finally
            {
                // Runs on return and on throw alike, so each LogStart gets a matching LogEnd.
                ExchangeOnlineLog.LogEnd("Sync Disclaimer Members");
            }
        }

        /// <summary>
        /// Does nothing if the group is missing or the address is not a member. The membership test
        /// ignores case because it uses the set from GetDistributionGroupMemberAddresses.
        /// </summary>
        public void RemoveDisclaimerMember(
            TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string memberEmail,
            string disclaimerName)
        {
            ExchangeOnlineLog.LogStart("Remove Disclaimer Member");

            try
            {
                using (EoRunspaceExecutor executor = GetRunspaceExecutor(credentials))
                {
                    string distributionGroup = GetRuleDistributionGroupName(disclaimerName);
                    // Short-circuit evaluation means the member list is fetched only when the
                    // group exists.
                    if (!DistributionGroupExists(executor, distributionGroup) ||
                        !GetDistributionGroupMemberAddresses(executor, distributionGroup).Contains(memberEmail))
                    {
                        return;
                    }

                    // Confirm set to false suppresses the cmdlet's confirmation prompt, which a
                    // non-interactive runspace cannot answer. The bypass switch lets the signed-in
                    // account change a group it does not manage.
                    EoRunspaceCommand command = new RunspacesHelpers.EoRunspaceCommand("Remove-DistributionGroupMember");
                    command
                        .AddParameter(IdentityParameter, distributionGroup)
                        .AddParameter("Member", memberEmail)
                        .AddParameter("BypassSecurityGroupManagerCheck", new SwitchParameter(true))
                        .AddParameter("Confirm", new SwitchParameter(false));
                    executor.Execute(command);
                }
            }
            catch (Exception ex)
            {
                ExchangeOnlineLog.LogError(ex);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("Remove Disclaimer Member");
            }
        }

        /// <summary>
        /// The rule name comes from identity and the group name from name, so callers must pass the
        /// matching value for each. The rule is removed before the group. If removing the rule
        /// throws, the group is left in place. Each step is skipped when its object is absent, so
        /// calling this twice does no harm.
        /// </summary>
        public void RemoveDisclaimer(
            TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity,
            string name)
        {
            ExchangeOnlineLog.LogStart("Remove Disclaimer");

            try
            {
                using (EoRunspaceExecutor executor = GetRunspaceExecutor(credentials))
                {
                    string identityRule = GetRuleName(identity);
                    if (TransportRuleExists(executor, identityRule))
                    {
                        EoRunspaceCommand removeRuleCommand = new RunspacesHelpers.EoRunspaceCommand("Remove-TransportRule");

                        removeRuleCommand
                            .AddParameter(IdentityParameter, identityRule)
                            .AddParameter("Confirm", new SwitchParameter(false));
                        executor.Execute(removeRuleCommand);
                    }

                    string distributionGroup = GetRuleDistributionGroupName(name);
                    if (DistributionGroupExists(executor, distributionGroup))
                    {
                        EoRunspaceCommand removeGroupCommand = new RunspacesHelpers.EoRunspaceCommand("Remove-DistributionGroup");

                        removeGroupCommand
                            .AddParameter(IdentityParameter, distributionGroup)
                            .AddParameter("BypassSecurityGroupManagerCheck", new SwitchParameter(true))
                            .AddParameter("Confirm", new SwitchParameter(false));
                        executor.Execute(removeGroupCommand);
                    }


                }
            }
            catch (Exception ex)
            {
                ExchangeOnlineLog.LogError(ex);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("Remove Disclaimer");
            }
        }

        /// <summary>
        /// ResultSize Unlimited stops the cmdlet's default page limit from cutting the list short.
        /// A null result gives an empty set, and members without a PrimarySmtpAddress are dropped.
        /// </summary>
        private static HashSet<string> GetDistributionGroupMemberAddresses(EoRunspaceExecutor executor, string distributionGroup)
        {
            EoRunspaceCommand command = new RunspacesHelpers.EoRunspaceCommand("Get-DistributionGroupMember");
            command
                .AddParameter(IdentityParameter, distributionGroup)
                .AddParameter("ResultSize", "Unlimited");

            return new HashSet<string>((executor.Execute(command) ?? Enumerable.Empty<PSObject>())
                .Select(a => a.GetString("PrimarySmtpAddress"))
                .Where(a => !string.IsNullOrEmpty(a)),
                StringComparer.OrdinalIgnoreCase
            );
        }

        /// <summary>
        /// Errors are not handled here. SyncDisclaimerMembers catches the BusinessErrorException
        /// case for each member.
        /// </summary>
        private static void AddDistributionGroupMember(EoRunspaceExecutor executor, string distributionGroup, string memberEmail)
        {
            EoRunspaceCommand command = new RunspacesHelpers.EoRunspaceCommand("Add-DistributionGroupMember");
            command
                .AddParameter(IdentityParameter, distributionGroup)
                .AddParameter("Member", memberEmail)
                .AddParameter("BypassSecurityGroupManagerCheck", new SwitchParameter(true));
            executor.Execute(command);
        }

        /// <summary>
        /// Determines whether the transport rule exists.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the transport rule exists; otherwise, <c>false</c>.
        /// </returns>
        private bool TransportRuleExists(EoRunspaceExecutor executor, string ruleName)
        {
            try
            {
                EoRunspaceCommand command = new RunspacesHelpers.EoRunspaceCommand("Get-TransportRule");
                command.AddParameter(IdentityParameter, ruleName);
                var result = executor.Execute(command);
                // A null or empty result also counts as the rule not existing.
                return result != null && result.Any();
            }
            catch (BusinessErrorException ex) when (IsManagementObjectNotFoundException(ex, ruleName))
            {
                // Reached only when the filter matches a not-found error for this rule name. Other
                // business errors still propagate.
                return false;
            }
        }

        /// <summary>
        /// Follows the same pattern as TransportRuleExists but builds the lookup as an
        /// EoRunspaceScript through AddIdentity instead of an EoRunspaceCommand.
        /// </summary>
        private bool DistributionGroupExists(EoRunspaceExecutor executor, string distributionGroup)
        {
            try
            {
                IRunspaceScriptBuilder<object> script = new EoRunspaceScript("Get-DistributionGroup")
                    .AddIdentity(distributionGroup);

                var result = executor.Execute(script);
                return result != null && result.Any();
            }
            catch (BusinessErrorException ex) when (IsManagementObjectNotFoundException(ex, distributionGroup))
            {
                // Only a not-found error for this group becomes false; other failures propagate to
                // the caller.
                return false;
            }
        }

        /// <summary>
        /// Creates a group of type Distribution when it is missing, then hides it from address
        /// lists.
        /// </summary>
        private void EnsureDistributionGroup(EoRunspaceExecutor executor, string distributionGroup)
        {
            if (DistributionGroupExists(executor, distributionGroup))
            {
                return;
            }

            EoRunspaceCommand createCommand = new RunspacesHelpers.EoRunspaceCommand("New-DistributionGroup");
            createCommand
                .AddParameter("Name", distributionGroup)
                .AddParameter("Type", "Distribution");

            // The first returned object, or null when the cmdlet returns nothing.
            var createdGroup = executor.Execute(createCommand)?.FirstOrDefault();
            try
            {
                // Targets the new group by its Guid when the creation output has one, and
                // otherwise falls back to the group name.
                EoRunspaceCommand setCommand = new RunspacesHelpers.EoRunspaceCommand("Set-DistributionGroup");
                setCommand
                    .AddParameter("Identity", createdGroup?.Properties["Guid"]?.Value?.ToString() ?? distributionGroup)
                    .AddParameter("HiddenFromAddressListsEnabled", true)
                    .AddParameter("BypassSecurityGroupManagerCheck", new SwitchParameter(true));
                executor.Execute(setCommand);
            }
            catch (BusinessErrorException ex)
            {
                // Failing to hide the group is only logged. Later calls see that the group exists
                // and return early, so hiding is not tried again.
                ExchangeOnlineLog.LogError(ex);
            }
        }

        private static string GetRuleName(string uniqueName)
        {
            return ExchangeDisclaimer.GetExchangeOnlineRuleName(uniqueName);
        }

        /// <summary>
        /// Both name helpers delegate to ExchangeDisclaimer, so rule and group names are built in
        /// one place.
        /// </summary>
        private static string GetRuleDistributionGroupName(string uniqueName)
        {
            return ExchangeDisclaimer.GetExchangeOnlineGroupName(uniqueName);
        }
        #endregion

        #region Recipient
        /// <summary>
        /// Sends two script lines in one call, in this order: the first stores the dynamic group in
        /// $distributionGroup and the second previews recipients matching its RecipientFilter. The
        /// second line depends on the variable set by the first. The identity passes through
        /// PowerShellQuote.InSingleQuotes before it is placed inside the single-quoted literal.
        /// </summary>
        public List<DynamicDistributionGroupRecipient> GetDynamicDistributionGroupRecipients(
            TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            string identity)
        {
            using (ExchangeOnlineCredentialsCore credentialsCore = GetExchangeOnlineCredentials(credentials))
            {
                List<string> shellCommands = new List<string>
                {
                    $"$distributionGroup = Get-DynamicDistributionGroup -Identity '{PowerShellQuote.InSingleQuotes(identity)}'",
                    "Get-Recipient -RecipientPreviewFilter ($distributionGroup.RecipientFilter)"
                };

                // Runs through _eoRunspaceCache with the core credentials, which are disposed when
                // the using block ends.
                return _eoRunspaceCache.ExecuteShellCommandsWithException(credentialsCore, shellCommands).ConvertToList<DynamicDistributionGroupRecipient>();
            }
        }
        #endregion

        #region Email Triage
        #region Message Trace
        public List<ExchangeOnlineMessageTrace> GetMessageTrace(
            TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            GetMessageTraceRequest request)
        {
            ExchangeOnlineLog.LogStart("Start of GetMessageTrace.");

            try
            {
                // The check sits inside try, so a null request is logged and LogEnd still runs.
                if (request == null)
                {
                    throw new ArgumentNullException(nameof(request));
                }

                using (EoRunspaceExecutor executor = GetRunspaceExecutor(credentials))
                {
                    EoRunspaceCommand command = new RunspacesHelpers.EoRunspaceCommand("Get-MessageTraceV2");
                    command.AddParameter("StartDate", request.StartDate);
                    command.AddParameter("EndDate", request.EndDate);
                    // Optional filters go through the AddValues and AddValue helpers, while
                    // StartDate and EndDate are always sent.
                    AddValues(command, "SenderAddress", request.SenderAddresses);
                    AddValues(command, "RecipientAddress", request.RecipientAddresses);
                    AddValues(command, "Status", request.Status);
                    AddValue(command, "MessageId", request.MessageId);
                    AddValue(command, "FromIP", request.FromIp);

                    // Sent only when not blank. A malformed value makes Guid.Parse throw
                    // FormatException, which is logged and rethrown.
                    if (!string.IsNullOrWhiteSpace(request.MessageTraceId))
                    {
                        command.AddParameter("MessageTraceId", Guid.Parse(request.MessageTraceId));
                    }

                    // A value of 0 or -5 becomes 1000. A positive value is passed through unless
                    // it is larger than MessageTraceMaxResultSize, in which case the cap is used.
                    // The default of 1000 is a literal and is not compared with the cap.
                    int resultSize = request.ResultSize <= 0
                        ? 1000
                        : Math.Min(request.ResultSize, MessageTraceMaxResultSize);
                    command.AddParameter("ResultSize", resultSize);

                    return executor.Execute(command).ConvertToList<ExchangeOnlineMessageTrace>();
                }
            }
            catch (Exception ex)
            {
                ExchangeOnlineLog.LogError("Error on GetMessageTrace.", ex);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("End of GetMessageTrace.");
            }
        }

        /// <summary>
        /// Unlike GetMessageTrace, the trace id is required: a null id makes Guid.Parse throw
        /// ArgumentNullException and a malformed one throws FormatException. Both are logged and
        /// rethrown.
        /// </summary>
        public List<ExchangeOnlineMessageTraceDetail> GetMessageTraceDetail(
            TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            GetMessageTraceDetailRequest request)
        {
            ExchangeOnlineLog.LogStart("Start of GetMessageTraceDetail.");

            try
            {
                if (request == null)
                {
                    throw new ArgumentNullException(nameof(request));
                }

                using (EoRunspaceExecutor executor = GetRunspaceExecutor(credentials))
                {
                    EoRunspaceCommand command = new RunspacesHelpers.EoRunspaceCommand("Get-MessageTraceDetailV2");
                    // All four parameters are always added, whatever their values.
                    command.AddParameter("MessageTraceId", Guid.Parse(request.MessageTraceId));
                    command.AddParameter("RecipientAddress", request.RecipientAddress);
                    command.AddParameter("StartDate", request.StartDate);
                    command.AddParameter("EndDate", request.EndDate);

                    return executor.Execute(command).ConvertToList<ExchangeOnlineMessageTraceDetail>();
                }
            }
            catch (Exception ex)
            {
                ExchangeOnlineLog.LogError("Error on GetMessageTraceDetail.", ex);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("End of GetMessageTraceDetail.");
            }
        }

        /// <summary>
        /// Builds a Get-QuarantineMessage query from the request. List and text filters use the
        /// AddValues and AddValue helpers, and each received-date bound is sent only when it has a
        /// value.
        /// </summary>
        public List<ExchangeOnlineQuarantineMessage> SearchQuarantineMessages(
            TalleRex.Providers.Base.ExchangeOnlineServices.ExchangeOnlineCredentials credentials,
            SearchQuarantineMessagesRequest request)
        {
            ExchangeOnlineLog.LogStart("Start of SearchQuarantineMessages.");

            try
            {
                if (request == null)
                {
                    throw new ArgumentNullException(nameof(request));
                }

                using (EoRunspaceExecutor executor = GetRunspaceExecutor(credentials))
                {
                    EoRunspaceCommand command = new RunspacesHelpers.EoRunspaceCommand("Get-QuarantineMessage");
                    AddValues(command, "RecipientAddress", request.RecipientAddresses);
                    AddValues(command, "SenderAddress", request.SenderAddresses);
                    AddValues(command, "QuarantineTypes", request.QuarantineTypes);
                    AddValue(command, "MessageId", request.MessageId);
                    AddValue(command, "Subject", request.Subject);

                    if (request.StartReceivedDate.HasValue)
                    {
                        command.AddParameter("StartReceivedDate", request.StartReceivedDate.Value);
                    }

                    if (request.EndReceivedDate.HasValue)
                    {
                        command.AddParameter("EndReceivedDate", request.EndReceivedDate.Value);
                    }

                    // Example: 0 or -1 gives QuarantineDefaultPageSize, 200 stays 200, and 2500 is
                    // capped to 1000.
                    int pageSize = request.PageSize <= 0
                        ? QuarantineDefaultPageSize
                        : Math.Min(request.PageSize, 1000);
                    command.AddParameter("PageSize", pageSize);

                    // The cmdlet output is converted to a typed list by ConvertToList.
                    return executor.Execute(command).ConvertToList<ExchangeOnlineQuarantineMessage>();
                }
            }
            catch (Exception ex)
            {
                ExchangeOnlineLog.LogError("Error on SearchQuarantineMessages.", ex);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("End of SearchQuarantineMessages.");
            }
        }
        #endregion
        #endregion
    }
}
