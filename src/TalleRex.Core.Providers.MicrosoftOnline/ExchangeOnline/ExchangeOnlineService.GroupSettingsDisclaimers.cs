/*
 * Manages Exchange Online distribution groups and HTML disclaimer transport rules by building
 * PowerShell commands and running them through a cached runspace or a runspace executor. Most
 * setters first read the current state (members, email addresses, SendAs trustees), compare it
 * with the requested state, and then issue add or remove commands only for the differences. Each
 * public method acquires its own disposable credentials or executor with `using`, so the
 * connection lasts only for that call. A disclaimer is tied to a transport rule and a distribution
 * group, both named from its unique name; the group is ensured before the rule that references it
 * is written.
 */
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Common.Enums;
using TalleRex.Providers.Base.Common.Runspace;
using TalleRex.Providers.Base.Common.Runspace.Actions.Commands;
using TalleRex.Providers.Base.Common.Runspace.Actions.Scripts;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ExchangeOnlineServices.DistributionGroups;
using TalleRex.Providers.Base.HostedSolution;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Management.Automation;
using System.Text.RegularExpressions;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline
{
    /// <summary>
    /// Service Provider for ExchangeOnline
    /// </summary>
    public abstract partial class ExchangeOnlineService : HostingServiceProviderBase, IExchangeOnlineServer
    {
        /// <inheritdoc />
        public void SetDistributionGroupGeneralSettings(ExchangeOnlineCredentials credentials, ExchangeOnlineDistributionGroupGeneralSettings newSettings)
        {
            using var creds = GetExchangeOnlineCredentials(credentials);

            // Read before any Set command runs, so the member diff below compares the requested
            // list against the group's state before this update.
            var oldSettings = GetDistributionGroupGeneralSettings(credentials, newSettings.Name);

            var eoCommand = "Set-DistributionGroup";
            AddParameterIfNotNull(ref eoCommand, IdentityParameter, newSettings.Name);
            AddParameterIfNotNull(ref eoCommand, "DisplayName", newSettings.DisplayName);
            // Appended with AddParameter rather than AddParameterIfNotNull, so the hidden flag is
            // sent on every call.
            AddParameter(ref eoCommand, "HiddenFromAddressListsEnabled", newSettings.HiddenFromAddressBook);
            // Exchange switch that lets the caller change a group they are not listed as a manager
            // of.
            AddPositionParameter(ref eoCommand, "BypassSecurityGroupManagerCheck");

            // When ManagedBy is null, this branch adds no ManagedBy parameter to the command.
            if (newSettings.ManagedBy != null)
            {
                AddParameterIfNotNull(ref eoCommand, "ManagedBy", newSettings.ManagedBy.Select(item => item.PrimaryEmailAddress).ToList());
            }

            // execute Set-DistribugionGroup
            _eoRunspaceCache.ExecuteShellCommandsWithException(creds, eoCommand);

            // Notes is set through Set-Group, so the command string is rebuilt from scratch for a
            // second call.
            eoCommand = "Set-Group";
            AddParameterIfNotNull(ref eoCommand, IdentityParameter, newSettings.Name);
            AddParameterIfNotNull(ref eoCommand, "Notes", newSettings.Notes);

            // execute Set-Group
            _eoRunspaceCache.ExecuteShellCommandsWithException(creds, eoCommand);

            // Members are compared by PrimaryEmailAddress, ignoring case, and GroupBy drops
            // repeats in the new list. Example: old {A@x}, new {a@x, B@y, b@Y} gives add {B@y}
            // once and remove nothing. Both member lists and every PrimaryEmailAddress must be
            // non-null, or the LINQ calls throw.
            var membersToAdd = newSettings.Members
                .Where(x => oldSettings.Members.All(z => z.PrimaryEmailAddress.ToUpperInvariant() != x.PrimaryEmailAddress.ToUpperInvariant()))
                .GroupBy(x => x.PrimaryEmailAddress.ToUpperInvariant()).Select(g => g.First());
            // The removal list is not deduplicated; it takes old members that have no
            // case-insensitive match in the new list.
            var membersToRemove = oldSettings.Members
                .Where(x => newSettings.Members.All(z => z.PrimaryEmailAddress.ToUpperInvariant() != x.PrimaryEmailAddress.ToUpperInvariant()));

            // Additions run before removals. Each call obtains its own credentials from the
            // original credentials object.
            UpdateDistributionGroupMembers(credentials, newSettings.Name, membersToAdd.ToArray(), UpdateType.Add);
            UpdateDistributionGroupMembers(credentials, newSettings.Name, membersToRemove.ToArray(), UpdateType.Remove);
        }

        /// <inheritdoc />
        public void SetDistributionGroupManagers(ExchangeOnlineCredentials credentials, string identity, ExchangeOnlineAccount[] managedBy)
        {
            // Same Set-DistributionGroup pattern as the general settings, but it changes only the
            // managers.
            using var creds = GetExchangeOnlineCredentials(credentials);

            var eoCommand = "Set-DistributionGroup";
            AddParameterIfNotNull(ref eoCommand, IdentityParameter, identity);
            AddPositionParameter(ref eoCommand, "BypassSecurityGroupManagerCheck");

            if (managedBy != null)
            {
                AddParameterIfNotNull(ref eoCommand, "ManagedBy", managedBy.Select(item => item.PrimaryEmailAddress).ToList());
            }

            _eoRunspaceCache.ExecuteShellCommandsWithException(creds, eoCommand);
        }

        /// <inheritdoc />
        public void UpdateDistributionGroupMembers(ExchangeOnlineCredentials credentials, string identity, ExchangeOnlineAccount[] members, UpdateType updateType)
        {
            // A null array is a no-op and acquires no credentials. An empty array acquires
            // credentials but sends no commands.
            if (members == null)
            {
                return;
            }

            using var creds = GetExchangeOnlineCredentials(credentials);
            foreach (var member in members)
            {
                // Sends one command per member, all through the same credentials object.
                UpdateDistributionGroupMember(creds, identity, member, updateType);
            }
        }

        /// <inheritdoc />
        public List<ExchangeOnlineEmailAddress> GetDistributionGroupEmailAdresses(ExchangeOnlineCredentials credentials, string identity)
        {
            using var creds = GetExchangeOnlineCredentials(credentials);

            var eoCommand = "Get-DistributionGroup";
            AddParameterIfNotNull(ref eoCommand, IdentityParameter, identity);

            var groupResults = _eoRunspaceCache.ExecuteShellCommandsWithException(creds, eoCommand);
            // The first result of Get-DistributionGroup is taken as the group; an empty result
            // throws IndexOutOfRangeException.
            var group = groupResults.ToArray()[0];
            var primaryAddress = group.GetPropertyValue<string>("WindowsEmailAddress");
            // The second run pipes the same group through select -expandproperty, so each result
            // is one proxy address string.
            eoCommand = $"{eoCommand}| select -expandproperty emailaddresses";

            var result = _eoRunspaceCache.ExecuteShellCommandsWithException(creds, eoCommand);
            var emailAddresses = new List<ExchangeOnlineEmailAddress>();
            foreach (var item in result)
            {
                // Replace runs after ToLowerInvariant and matches case-sensitively, so only a
                // lowercase occurrence of SmtpProtocol is stripped before the case-insensitive
                // comparison with the primary address.
                var emailAddress = new ExchangeOnlineEmailAddress
                {
                    EmailAddress = item.ToString(),
                    IsPrimary = primaryAddress.ToLowerInvariant() == item.ToString().ToLowerInvariant().Replace(SmtpProtocol, string.Empty)
                };

                emailAddresses.Add(emailAddress);
            }

            return emailAddresses;
        }

        /// <inheritdoc />
        public void SetDistributionGroupEmailAdresses(ExchangeOnlineCredentials credentials, string identity, List<ExchangeOnlineEmailAddress> addresses)
        {
            // The credentials scope spans both the read of the current addresses and the update
            // built from them.
            using (GetExchangeOnlineCredentials(credentials))
            {
                var existingAddresses = GetDistributionGroupEmailAdresses(credentials, identity);
                UpdateRecipientEmailAddresses(credentials, ExchangeOnlineRecipientType.MailUniversalSecurityGroup, identity, existingAddresses, addresses);
            }
        }

        /// <inheritdoc />
        public void UpdateDistributionGroupMemberOf(ExchangeOnlineCredentials credentials, string identity, ExchangeOnlineDistributionGroupMemberOfUpdate updates)
        {
            using var creds = GetExchangeOnlineCredentials(credentials);

            // Reverses the roles used by UpdateDistributionGroupMembers: each listed group is the
            // target, and identity is the member added to or removed from it. Additions run first.
            // Both lists must be non-null.
            foreach (var groupToAdd in updates.GroupsToAdd)
            {
                UpdateDistributionGroupMember(creds, groupToAdd.PrimaryEmailAddress, identity, UpdateType.Add);
            }

            foreach (var groupToRemove in updates.GroupsToRemove)
            {
                UpdateDistributionGroupMember(creds, groupToRemove.PrimaryEmailAddress, identity, UpdateType.Remove);
            }
        }

        /// <inheritdoc />
        public ExchangeOnlineDistributionGroupPermissions GetDistributionGroupPermissions(ExchangeOnlineCredentials credentials, string identity)
        {
            using var executor = GetRunspaceExecutor(credentials);

            var result = new ExchangeOnlineDistributionGroupPermissions();

            var sendAsCommand = new EoRunspaceScript("Get-RecipientPermission")
                .AddIdentity(identity);
            var sendAsResults = executor.Execute(sendAsCommand);
            // When Trustee parses as a GUID, TrusteeSidString is used instead as the identity for
            // the Get-Recipient lookup. Otherwise the Trustee text is used as is.
            var sendAsIdentities = sendAsResults.Select(o =>
            {
                var trustee = GetFieldStringValue(o, "Trustee");
                var trusteeSid = GetFieldStringValue(o, "TrusteeSidString");
                return Guid.TryParse(trustee, out _) ? trusteeSid : trustee;
            }).ToArray();

            result.SendAs = new List<ExchangeOnlineAccount>();
            foreach (var item in sendAsIdentities)
            {
                // A trustee that Get-Recipient cannot find is still listed, as a placeholder whose
                // Id and PrimaryEmailAddress are both the raw identity string. Any other exception
                // propagates. An empty lookup result adds null through FirstOrDefault.
                try
                {
                    var sendAsAccountCommand = new EoRunspaceScript("Get-Recipient")
                        .AddIdentity(item);
                    var sendAsAccountResults = executor.Execute<ExchangeOnlineAccount>(sendAsAccountCommand).FirstOrDefault();
                    result.SendAs.Add(sendAsAccountResults);
                }
                catch (Exception ex) when (ex.Message.Contains("couldn't be found"))
                {
                    result.SendAs.Add(new ExchangeOnlineAccount { PrimaryEmailAddress = item, Id = item });
                }
            }

            // Selects GrantSendOnBehalfTo and adds Get-Recipient as a command run on those
            // results, so the executor returns typed accounts.
            var sendOnBehalfCommand = new EoRunspaceScript("Get-DistributionGroup")
                .AddIdentity(identity)
                .Select("GrantSendOnBehalfTo")
                .AddOnResultCommand("Get-Recipient");
            result.SendOnBehalf = executor.Execute<ExchangeOnlineAccount>(sendOnBehalfCommand).ToList();

            return result;
        }

        /// <inheritdoc />
        public void SetDistributionGroupPermissions(ExchangeOnlineCredentials credentials, string identity, ExchangeOnlineDistributionGroupPermissions permissions)
        {
            using var executor = GetRunspaceExecutor(credentials);

            // SendAs trustees are diffed by Id, ignoring case, but the commands below pass
            // PrimaryEmailAddress as the trustee. For placeholder accounts the two values are the
            // same string.
            var oldSettings = GetDistributionGroupPermissions(credentials, identity);
            var permissionsToAdd = permissions.SendAs.Where(x => oldSettings.SendAs.All(z => z.Id.ToLowerInvariant() != x.Id.ToLowerInvariant()));
            var permissionsToRemove = oldSettings.SendAs.Where(x => permissions.SendAs.All(z => z.Id.ToLowerInvariant() != x.Id.ToLowerInvariant()));

            foreach (var account in permissionsToAdd)
            {
                var addPermissionCommand = new EoRunspaceScript("Add-RecipientPermission")
                    .AddIdentity(identity)
                    .AddParameter("AccessRights", "SendAs")
                    .AddParameter("Trustee", account.PrimaryEmailAddress)
                    .AddConfirm();

                _ = executor.Execute(addPermissionCommand);
            }

            // Removals run after additions. A trustee present in both lists is left untouched.
            foreach (var account in permissionsToRemove)
            {
                var addPermissionCommand = new EoRunspaceScript("Remove-RecipientPermission")
                    .AddIdentity(identity)
                    .AddParameter("AccessRights", "SendAs")
                    .AddParameter("Trustee", account.PrimaryEmailAddress)
                    .AddConfirm();

                _ = executor.Execute(addPermissionCommand);
            }
            // Send-on-behalf is not diffed: the requested list replaces the current one in a
            // single Set call. A null SendOnBehalf passes null through the ?. operator.
            var sendOnBehalfCommand = new EoRunspaceCommand("Set-DistributionGroup")
                .AddIdentity(identity)
                .AddParameter("GrantSendOnBehalfTo", permissions.SendOnBehalf?.Select(x => x.PrimaryEmailAddress).ToList())
                .AddParameter("BypassSecurityGroupManagerCheck", true);

            _ = executor.Execute(sendOnBehalfCommand);
        }

        /// <inheritdoc />
        public ExchangeOnlineDistributionGroupMailFlow GetDistributionGroupMailFlow(ExchangeOnlineCredentials credentials, string identity)
        {
            // Reads with the DistributionGroup recipient type, while the matching setter below
            // passes MailUniversalSecurityGroup.
            return GetRecipientMailFlow<ExchangeOnlineDistributionGroupMailFlow>(credentials, identity, ExchangeOnlineRecipientType.DistributionGroup);
        }

        /// <inheritdoc />
        public void SetDistributionGroupMailFlow(ExchangeOnlineCredentials credentials, string identity, ExchangeOnlineDistributionGroupMailFlow mailFlow)
        {
            SetRecipientMailFlow(credentials, identity, ExchangeOnlineRecipientType.MailUniversalSecurityGroup, mailFlow);
        }

        /// <summary>
        /// Create a disclaimer for Exchange Online
        /// </summary>
        /// <param name="credentials"></param>
        /// <param name="disclaimer"></param>
        public void CreateDisclaimer(ExchangeOnlineCredentials credentials, ExchangeDisclaimer disclaimer)
        {
            // Create and Update both delegate to SetDisclaimer, which itself chooses between
            // New-TransportRule and Set-TransportRule, so each behaves as an upsert. Errors are
            // logged and rethrown with throw, which keeps the original stack trace.
            ExchangeOnlineLog.LogStart("Create Disclaimer");

            try
            {
                SetDisclaimer(credentials, disclaimer);
            }
            catch (Exception e)
            {
                ExchangeOnlineLog.LogError(e);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("Create Disclaimer");
            }
        }

        /// <summary>
        /// Update a disclaimer for Exchange Online
        /// </summary>
        /// <param name="credentials"></param>
        /// <param name="disclaimer"></param>
        public void UpdateDisclaimer(ExchangeOnlineCredentials credentials, ExchangeDisclaimer disclaimer)
        {
            // Same log-and-rethrow wrapper as CreateDisclaimer. Only the log label differs.
            ExchangeOnlineLog.LogStart("Update Disclaimer");

            try
            {
                SetDisclaimer(credentials, disclaimer);
            }
            catch (Exception e)
            {
                ExchangeOnlineLog.LogError(e);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("Update Disclaimer");
            }
        }

        /// <summary>
        /// Writes the transport rule that appends the disclaimer HTML to mail sent by members of
        /// the disclaimer's own distribution group.
        /// </summary>
        private void SetDisclaimer(ExchangeOnlineCredentials credentials, ExchangeDisclaimer disclaimer)
        {
            // wsp prefixes are set for creating unique group and rule names
            var ruleName = GetRuleName(disclaimer.WSPUniqueName);
            var ruleDistributionGroupName = GetRuleDistributionGroupName(disclaimer.WSPUniqueName);

            using var executor = GetRunspaceExecutor(credentials);

            // The group must exist before the rule is written, because FromMemberOf below names
            // it.
            EnsureDistributionGroup(executor, ruleDistributionGroupName);

            var ruleExists = TransportRuleExists(executor, ruleName);

            // Picks the cmdlet from the existence check, so repeated calls update the same rule
            // instead of creating a duplicate.
            var createDisclaimerCommand = new EoRunspaceCommand(ruleExists ? "Set-TransportRule" : "New-TransportRule");

            if (ruleExists)
            {
                // Set-TransportRule locates the rule by Identity. Name is still passed below with
                // the same value.
                createDisclaimerCommand.AddParameter(IdentityParameter, ruleName);
            }

            // The disclaimer is appended to the message; Wrap is the fallback action when the text
            // cannot be inserted into the original message.
            createDisclaimerCommand
                .AddParameter("Name", ruleName)
                .AddParameter("ApplyHtmlDisclaimerLocation", "Append")
                .AddParameter("ApplyHtmlDisclaimerText", disclaimer.DisclaimerText)
                .AddParameter("ApplyHtmlDisclaimerFallbackAction", "Wrap")
                .AddParameter("FromMemberOf", ruleDistributionGroupName);

            _ = executor.Execute(createDisclaimerCommand);
        }

        /// <summary>
        /// Adds member to distribution group related with specified disclaimer name 
        /// </summary>
        /// <param name="credentials"></param>
        /// <param name="memberEmail">Email of member</param>
        /// <param name="disclaimerName">Uniqie name of the Exchange Disclaimer</param>
        public void AddDisclaimerMember(ExchangeOnlineCredentials credentials, string memberEmail, string disclaimerName)
        {
            ExchangeOnlineLog.LogStart("Add Disclaimer Member");

            try
            {
                using var executor = GetRunspaceExecutor(credentials);
                // Uses the same name derivation as SetDisclaimer, so the member lands in the group
                // that the rule's FromMemberOf condition checks.
                var ruleDistributionGroupName = GetRuleDistributionGroupName(disclaimerName);

                // Ensuring the group here lets members be added even before the disclaimer rule
                // itself has been created.
                EnsureDistributionGroup(executor, ruleDistributionGroupName);

                // Skips the add when the address is already listed. Whether the match ignores case
                // depends on the collection returned by GetDistributionGroupMemberAddresses.
                if (!GetDistributionGroupMemberAddresses(executor, ruleDistributionGroupName).Contains(memberEmail))
                {
                    AddDistributionGroupMember(executor, ruleDistributionGroupName, memberEmail);
                }
            }
            catch (Exception e)
            {
                // Failures are logged and rethrown. The executor is disposed when the try block
                // exits, before this handler runs.
                ExchangeOnlineLog.LogError(e);
                throw;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("Add Disclaimer Member");
            }
        }
    }
}
