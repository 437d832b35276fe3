/*
 * Builds and runs Exchange Online PowerShell commands for recipient mail flow, distribution group
 * membership, unified messaging, mailbox usage reports and mail connectors. Some methods build
 * typed EoRunspaceCommand objects and run them through an executor that is opened for the given
 * credentials and disposed right after. Others build raw command strings with the small appenders
 * here and pass them to _eoRunspaceCache.ExecuteShellCommandsWithException. Recipient types are
 * mapped to cmdlet names by switch helpers, and a type with no mapping throws
 * NotSupportedException.
 */
using TalleRex.Base.Extensions;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Common.Enums;
using TalleRex.Providers.Base.Common.Runspace.Actions;
using TalleRex.Providers.Base.Common.Runspace.Actions.Commands;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ResultObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using TalleRex.Providers.Base.Common.Runspace;
using TalleRex.Providers.Base.ExchangeOnlineServices.DistributionGroups;
using TalleRex.Providers.Base.ExchangeOnlineServices.Journaling;
using TalleRex.Base.Serialization;
using static TalleRex.Base.Shell.PowerShellQuote;
using ExchangeOnlineOutboundConnector = TalleRex.Providers.Base.ExchangeOnlineServices.Journaling.ExchangeOnlineOutboundConnector;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline
{
    /// <summary>
    /// PowerShell workflowy pro Exchange Online
    /// </summary>
    public abstract partial class ExchangeOnlineService : HostingServiceProviderBase, IExchangeOnlineServer
    {
        #region Prvate methods

        /// <summary>
        /// The cmdlet is resolved before the executor is opened, so an unsupported type throws
        /// without opening a runspace. An empty accept or reject list is sent as null. A non-empty
        /// list is sent as an array of primary addresses, so two accept accounts become a
        /// two-element address array.
        /// </summary>
        private void SetRecipientMailFlow(ExchangeOnlineCredentials credentials, string identity, ExchangeOnlineRecipientType type, ExchangeOnlineMailFlow mailFlow)
        {
            string setCommand = SetCommandByType(type);

            using (var executor = GetRunspaceExecutor(credentials))
            {
                var command = new EoRunspaceCommand(setCommand)
                    .AddIdentity(identity)
                    .AddParameter<ExchangeOnlineDistributionGroupMailFlow, bool>(x => x.RequireSenderAuthenticationEnabled, mailFlow.RequireSenderAuthenticationEnabled)
                    .AddParameter<ExchangeOnlineDistributionGroupMailFlow, List<ExchangeOnlineAccount>>(x => x.AcceptAccounts, mailFlow.AcceptAccounts.Count > 0 ? mailFlow.AcceptAccounts.Select(x => x.PrimaryEmailAddress).ToArray() : null)
                    .AddParameter<ExchangeOnlineDistributionGroupMailFlow, List<ExchangeOnlineAccount>>(x => x.RejectAccounts, mailFlow.RejectAccounts.Count > 0 ? mailFlow.RejectAccounts.Select(x => x.PrimaryEmailAddress).ToArray() : null);

                // Only the two distribution group types get this switch, and both of them map to
                // Set-DistributionGroup.
                if (type == ExchangeOnlineRecipientType.DistributionGroup || type == ExchangeOnlineRecipientType.UniversalDistributionGroup)
                {
                    command.AddParameter("BypassSecurityGroupManagerCheck", true);
                }

                executor.Execute(command);
            }
        }

        /// <summary>
        /// DistributionGroup and UniversalDistributionGroup share one cmdlet. UnifiedGroup maps to
        /// Set-MailUser. Any other value, including future enum members, throws rather than
        /// returning null.
        /// </summary>
        private string SetCommandByType(ExchangeOnlineRecipientType type)
        {
            string command = null;

            switch (type)
            {
                case ExchangeOnlineRecipientType.User:
                    command = "Set-Mailbox";
                    break;

                case ExchangeOnlineRecipientType.DistributionGroup:
                case ExchangeOnlineRecipientType.UniversalDistributionGroup:
                    command = "Set-DistributionGroup";
                    break;

                case ExchangeOnlineRecipientType.Contact:
                    command = "Set-MailContact";
                    break;

                case ExchangeOnlineRecipientType.UnifiedGroup:
                    command = "Set-MailUser";
                    break;

                default:
                    throw new NotSupportedException($"{type} is not supported");
            }
            return command;
        }

        /// <summary>
        /// Only UnifiedGroup and Contact have a removal cmdlet here. Every other type throws
        /// NotSupportedException.
        /// </summary>
        private string RemoveCommandByType(ExchangeOnlineRecipientType type)
        {
            string command = null;

            switch (type)
            {
                case ExchangeOnlineRecipientType.UnifiedGroup:
                    command = "Remove-MailUser";
                    break;

                case ExchangeOnlineRecipientType.Contact:
                    command = "Remove-MailContact";
                    break;

                default:
                    throw new NotSupportedException($"{type} is not supported");
            }

            return command;
        }

        /// <summary>
        /// Runs four queries in sequence and merges them into the object converted from
        /// Get-Mailbox. The first three use First(), so a query that returns nothing throws
        /// InvalidOperationException and aborts the whole report. Only the archive query is allowed
        /// to fail.
        /// </summary>
        private ExchangeOnlineMailboxUsage GetExchangeOnlineMailboxUsage(ExchangeOnlineCredentialsCore credentials, string mailboxName)
        {
            var getMailboxCommandBuilder = new List<string>()
            {
                "Get-Mailbox -Identity '" + InSingleQuotes(mailboxName) + "'"
            };

            var getMailboxStatus = _eoRunspaceCache.ExecuteShellCommandsWithException(credentials, getMailboxCommandBuilder).First().ConvertTo<ExchangeOnlineMailboxUsage>();

            string getMailboxStatisticsCommand = "Get-MailboxStatistics";
            AddParameterIfNotNull(ref getMailboxStatisticsCommand, IdentityParameter, mailboxName);

            var mailboxUsageStatistics = _eoRunspaceCache.ExecuteShellCommandsWithException(credentials, getMailboxStatisticsCommand).First();

            // Storage size comes from Get-MailboxStatistics and overwrites the value from the
            // Get-Mailbox conversion.
            getMailboxStatus.StorageUsageSize = mailboxUsageStatistics.GetPropertyValue<ExchangeOnlineMailboxUsage, string>(x => x.StorageUsageSize);

            string getLitigationCommand = "Get-MailboxFolderStatistics";
            AddParameterIfNotNull(ref getLitigationCommand, IdentityParameter, mailboxName);
            // Restricting the folder scope to RecoverableItems makes FolderAndSubfolderSize report
            // that folder tree's size, which is stored as the litigation hold total.
            AddParameterIfNotNull(ref getLitigationCommand, "Folderscope", "RecoverableItems");

            var mailboxRecoverableData = _eoRunspaceCache.ExecuteShellCommandsWithException(credentials, getLitigationCommand).First();

            getMailboxStatus.LitigationHoldTotalSize = mailboxRecoverableData.GetPropertyValue<string>("FolderAndSubfolderSize");

            // Any exception from the archive query is swallowed, so ArchivingTotalSize keeps
            // whatever the Get-Mailbox conversion set.
            try
            {
                string getArchivingUsageCommand = "Get-MailboxStatistics";
                AddParameterIfNotNull(ref getArchivingUsageCommand, IdentityParameter, mailboxName);
                // Adds -Archive as a bare switch after the identity, giving "Get-MailboxStatistics
                // ... -Archive".
                AddPositionParameter(ref getArchivingUsageCommand, "Archive");

                var archivingUsageStatistics = _eoRunspaceCache.ExecuteShellCommandsWithException(credentials, getArchivingUsageCommand).First();
                getMailboxStatus.ArchivingTotalSize = archivingUsageStatistics.Members["TotalItemSize"].Value.ToString();
            }
            catch (Exception) { }

            // The name is set from the argument, not from the returned data.
            getMailboxStatus.MailboxName = mailboxName;

            return getMailboxStatus;
        }

        /// <summary>
        /// A null or empty list appends nothing. A single value is delegated to the string
        /// overload. Two or more values are formatted with PowerShellQuote.List, so ["a","b"]
        /// appends " -Member " followed by List's rendering of both.
        /// </summary>
        private void AddParameterIfNotNull(ref string command, string parameter, List<string> values)
        {
            if (values != null && values.Any())
            {
                if (values.Count == 1)
                {
                    AddParameterIfNotNull(ref command, parameter, values.FirstOrDefault());
                }
                else
                {
                    command += $" -{parameter} {List(values)}";
                }
            }
        }

        /// <summary>
        /// Appends only when value differs from oldValue. With oldValue true and value true,
        /// nothing is added. A bool never equals null, so the default always appends. The literal $
        /// before the interpolated bool renders PowerShell constants: true becomes " -Name $True".
        /// </summary>
        private void AddParameter(ref string command, string parameter, bool value, bool? oldValue = null)
        {
            if (value != oldValue)
            {
                command += $" -{parameter} ${value}";
            }
        }

        /// <summary>
        /// Identifies the member by its primary email address.
        /// </summary>
        private void UpdateDistributionGroupMember(ExchangeOnlineCredentialsCore credentials, string identity, ExchangeOnlineAccount member, UpdateType updateType)
        {
            UpdateDistributionGroupMember(credentials, identity, member.PrimaryEmailAddress, updateType);
        }

        /// <summary>
        /// Add maps to Add-DistributionGroupMember and Remove maps to
        /// Remove-DistributionGroupMember. The identity, member, bypass switch and confirmation
        /// suppression are appended in that order.
        /// </summary>
        private void UpdateDistributionGroupMember(ExchangeOnlineCredentialsCore credentials, string identity, string memberId, UpdateType updateType)
        {
            string command = string.Empty;
            switch (updateType)
            {
                case UpdateType.Add:
                    command = "Add-DistributionGroupMember";
                    break;

                case UpdateType.Remove:
                    command = "Remove-DistributionGroupMember";
                    break;
            }

            AddParameterIfNotNull(ref command, IdentityParameter, identity);
            AddParameterIfNotNull(ref command, "Member", memberId);
            // Lets the change go through even when the caller's account is not a manager of the
            // group.
            AddPositionParameter(ref command, "BypassSecurityGroupManagerCheck");
            // Suppresses the interactive confirmation prompt that would otherwise block the
            // non-interactive runspace.
            AddConfirmParameter(ref command);

            _eoRunspaceCache.ExecuteShellCommandsWithException(credentials, command);
        }

        /// <summary>
        /// Appends the switch unless the command text already ends with that same switch.
        /// </summary>
        private void AddPositionParameter(ref string command, string parameter)
        {
            // Only the end of the text is checked, so the same switch appearing earlier, followed
            // by other parameters, is appended a second time.
            if (!command.EndsWith($" -{parameter}"))
            {
                command += $" -{parameter}";
            }
        }

        private void AddConfirmParameter(ref string command)
        {
            // Searches the whole string, so calling this twice, or on a command that already has
            // the flag, adds it only once.
            if (!command.Contains("-Confirm:$false"))
            {
                command += " -Confirm:$false";
            }
        }

        private void EnableUmMessaging(ExchangeOnlineCredentialsCore credentials, string mailboxName, ExchangeOnlineMailoboxFeatures features)
        {
            // Identity and policy are escaped with InSingleQuotes before being placed inside
            // single quotes. Optional extension and SIP identifier are appended afterwards.
            string command = $"Enable-UMMailbox -Identity '{InSingleQuotes(mailboxName)}' -UMMailboxPolicy '{InSingleQuotes(features.CurrentUmMailboxPolicy)}'";
            AddParameterIfNotNull(ref command, "Extensions", features.PhoneNumber);
            AddParameterIfNotNull(ref command, "SIPResourceIdentifier", features.SipResourceIdentifier);

            _eoRunspaceCache.ExecuteShellCommandsWithException(credentials, new List<string>() { command });
        }

        private void DisableUmMessaging(ExchangeOnlineCredentialsCore credentials, string mailboxName)
        {
            // Confirmation is suppressed inline, so no prompt can stall the command.
            string command = $"Disable-UMMailbox -Identity '{InSingleQuotes(mailboxName)}' -Confirm:$false";
            _eoRunspaceCache.ExecuteShellCommandsWithException(credentials, new List<string>() { command });
        }

        /// <summary>
        /// Uses the caller's executor and does not dispose it. It returns null when Get-Recipient
        /// yields no object.
        /// </summary>
        private ExchangeOnlineAccount GetAccount(IRunspaceExecutor executor, string identity)
        {
            var command = new EoRunspaceCommand("Get-Recipient")
                .AddIdentity(identity);

            return executor.Execute<ExchangeOnlineAccount>(command).FirstOrDefault();
        }

        #region Connectors

        /// <summary>
        /// The command is fully built before the executor is opened, and the using block disposes
        /// the executor even if Execute throws. ConnectorType is always Partner.
        /// </summary>
        private void CreateInboundConnector(ExchangeOnlineCredentials credentials, ExchangeOnlineInboundConnector connector)
        {
            var command = new EoRunspaceCommand<ExchangeOnlineInboundConnector>("New-InboundConnector")
                .AddParameter<string>(c => c.Name, connector.Name)
                .AddParameter("ConnectorType", "Partner")
                .AddParameter<bool>(c => c.Enabled, connector.Enabled)
                .AddParameter<string[]>(c => c.SenderDomains, connector.SenderDomains)
                .AddParameter<string[]>(c => c.SenderIPAddresses, connector.SenderIPAddresses)
                .AddParameter<bool>(c => c.RestrictDomainsToIPAddresses, connector.RestrictDomainsToIPAddresses)
                .AddParameter<bool>(c => c.RequireTls, connector.RequireTls);

            using (var commandExecutor = GetRunspaceExecutor(credentials))
            {
                commandExecutor.Execute(command);
            }
        }

        /// <summary>
        /// Identity selects the existing connector, and Name can rename it. Unlike creation,
        /// Enabled is not sent, so this update does not change the enabled state.
        /// </summary>
        private void UpdateInboundConnector(ExchangeOnlineCredentials credentials, ExchangeOnlineInboundConnector connector)
        {
            var command = new EoRunspaceCommand<ExchangeOnlineInboundConnector>("Set-InboundConnector")
                .AddParameter<string>(c => c.Identity, connector.Identity)
                .AddParameter<string>(c => c.Name, connector.Name)
                .AddParameter<string[]>(c => c.SenderDomains, connector.SenderDomains)
                .AddParameter<string[]>(c => c.SenderIPAddresses, connector.SenderIPAddresses)
                .AddParameter<bool>(c => c.RestrictDomainsToIPAddresses, connector.RestrictDomainsToIPAddresses)
                .AddParameter<bool>(c => c.RequireTls, connector.RequireTls);

            using (var commandExecutor = GetRunspaceExecutor(credentials))
            {
                commandExecutor.Execute(command);
            }
        }

        /// <summary>
        /// The connector's Identity is sent as the Name parameter of New-OutboundConnector. Smart
        /// hosts and recipient domains are passed as lists together with the TLS setting string.
        /// </summary>
        private void CreateOutboundConnector(ExchangeOnlineCredentials credentials, ExchangeOnlineOutboundConnector connector)
        {
            var command = new EoRunspaceCommand<ExchangeOnlineOutboundConnector>("New-OutboundConnector")
                .AddParameter("Name", connector.Identity)
                .AddParameter<List<string>>(c => c.SmartHosts, connector.SmartHosts)
                .AddParameter<bool>(c => c.IsTransportRuleScoped, connector.IsTransportRuleScoped)
                .AddParameter<bool>(c => c.UseMxRecord, connector.UseMxRecord)
                .AddParameter<List<string>>(c => c.RecipientDomains, connector.RecipientDomains)
                .AddParameter<string>(c => c.TlsSettings, connector.TlsSettings);

            using (var commandExecutor = GetRunspaceExecutor(credentials))
            {
                commandExecutor.Execute(command);
            }
        }

        #endregion Connectors

        #endregion Prvate methods
    }
}
