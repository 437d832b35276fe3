/*
 * Reads and changes Exchange Online settings through PowerShell: moderation and email addresses of
 * dynamic distribution groups, full-access mailbox permissions, mailbox quota and usage, and RMS
 * templates and OME configuration. Commands run by one of two paths. One is a runspace executor
 * from GetRunspaceExecutor that runs EoRunspaceCommand or EoRunspaceScript builders. The other
 * sends raw command strings through _eoRunspaceCache to a session from
 * GetExchangeOnlineCredentials. Each method opens and disposes its own sessions, and
 * UpdateDynamicDistributionGroupEmailOptions depends on GetDynamicDistributionGroupEmailOptions
 * for the current state. The group methods rethrow errors, the permission checks return false, the
 * usage query returns null, and the RMS and OME reads have no handling.
 */
using TalleRex.Base.Shell;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Common.Runspace;
using TalleRex.Providers.Base.Common.Runspace.Actions;
using TalleRex.Providers.Base.Common.Runspace.Actions.Commands;
using TalleRex.Providers.Base.Common.Runspace.Actions.Scripts;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ResultObjects;
using System;
using System.Collections.Generic;
using System.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline
{
    public abstract partial class ExchangeOnlineService : HostingServiceProviderBase, IExchangeOnlineServer
    {
        #region Manage Dynamic Distribution Group methods

        /// <summary>
        /// Sends the whole moderation state in one Set-DynamicDistributionGroup call, taking
        /// parameter names from the property expressions. ModeratedBy and
        /// BypassModerationFromSendersOrMembers are sent as arrays of account Ids, so both lists
        /// must be non-null or building the command throws before anything runs. The method returns
        /// true only when Execute does not throw. Any error is logged and rethrown.
        /// </summary>
        public bool UpdateDynamicDistributionGroupMessageApproval(ExchangeOnlineCredentials credentials, ExchangeOnlineDynamicDistributionGroupMessageApproval group)
        {
            ExchangeOnlineLog.LogStart("Update ExchangeOnline Dynamic Distribution Group MessageApproval");

            using (var runspace = GetRunspaceExecutor(credentials))
            {
                try
                {
                    // Confirm is set to false so the cmdlet does not wait for an interactive
                    // prompt, and the notification flags are sent as the enum's name text.
                    var command = new EoRunspaceCommand("Set-DynamicDistributionGroup")
                        .AddIdentity(group.Id.ToString())
                        .AddParameter<ExchangeOnlineDynamicDistributionGroupMessageApproval, bool>(x => x.ModerationEnabled, group.ModerationEnabled)
                        .AddParameter<ExchangeOnlineDynamicDistributionGroupMessageApproval, List<ExchangeOnlineAccount>>(x => x.ModeratedBy, group.ModeratedBy.Select(x => x.Id).ToArray())
                        .AddParameter<ExchangeOnlineDynamicDistributionGroupMessageApproval, List<ExchangeOnlineAccount>>(x => x.BypassModerationFromSendersOrMembers, group.BypassModerationFromSendersOrMembers.Select(x => x.Id).ToArray())
                        .AddParameter<ExchangeOnlineDynamicDistributionGroupMessageApproval, ExchangeOnlineDynamicDistributionGroupTransportModerationNotificationFlags>(x => x.SendModerationNotifications, group.SendModerationNotifications.ToString())
                        .AddParameter("Confirm", false);

                    runspace.Execute(command);

                    return true;
                }
                catch (Exception e)
                {
                    ExchangeOnlineLog.LogError($"UpdateDynamicDistributionGroupMessageApproval. Error on updating dynamic distribution group. Message:'{e}'", e);
                    throw;
                }
                finally
                {
                    ExchangeOnlineLog.LogEnd("Update ExchangeOnline Dynamic Distribution Group MessageApproval");
                }
            }
        }

        /// <summary>
        /// Builds the group's id, display name and address list from two queries, the typed
        /// Get-DynamicDistributionGroup lookup and a raw pipeline that expands emailaddresses. It
        /// returns null when the identity matches no group.
        /// </summary>
        public ExchangeOnlineDynamicDistributionGroupEmailOptions GetDynamicDistributionGroupEmailOptions(
            ExchangeOnlineCredentials credentials, string identity)
        {
            ExchangeOnlineLog.LogStart("Get ExchangeOnline Dynamic Distribution Group Email Options");

            var result = new ExchangeOnlineDynamicDistributionGroupEmailOptions();

            using (var runspace = GetRunspaceExecutor(credentials))
            {
                try
                {
                    // A second session is opened alongside the runspace because the address
                    // expansion runs as a raw string through _eoRunspaceCache, not through the
                    // typed executor.
                    using (var powershell = GetExchangeOnlineCredentials(credentials))
                    {
                        var commandScript = new EoRunspaceCommand("Get-DynamicDistributionGroup");
                        commandScript.AddParameter(IdentityParameter, identity);

                        // FirstOrDefault turns "no such group" into a null return instead of a
                        // half-filled result. The finally block still logs the end.
                        var result2 = runspace.Execute(commandScript).FirstOrDefault();
                        if (result2 == null) return null;

                        result.Id = result2.GetGuid("Guid");
                        result.DisplayName = result2.GetString("DisplayName");
                        var primarySmtp = result2.GetString("PrimarySmtpAddress");

                        var command = "Get-DynamicDistributionGroup";
                        AddParameterIfNotNull(ref command, IdentityParameter, identity, null);
                        // Piping to select -expandproperty makes each output item a single
                        // address, so the loop below reads one address per item.
                        command += "| select -expandproperty emailaddresses";

                        var result3 = _eoRunspaceCache.ExecuteShellCommandsWithException(powershell, command);
                        var list = new List<ExchangeOnlineEmailAddress>();
                        foreach (var skyItem in result3)
                        {

                            // Each address is lowercased and stripped of SmtpProtocol. IsPrimary
                            // is true for the entry whose stripped text equals the lowercased
                            // PrimarySmtpAddress, so the caller's First(x => x.IsPrimary) depends
                            // on that match.
                            var emailaddress = new ExchangeOnlineEmailAddress
                            {
                                EmailAddress = skyItem.ToString().ToLowerInvariant().Replace(SmtpProtocol, ""),
                                IsPrimary = primarySmtp.ToLowerInvariant() == skyItem.ToString().ToLowerInvariant().Replace(SmtpProtocol, string.Empty),
                            };

                            list.Add(emailaddress);
                        }
                        result.EmailAddresses = list;
                        return result;
                    }
                }
                catch (Exception e)
                {
                    ExchangeOnlineLog.LogError($"GetDynamicDistributionGroupEmailOptions. Error on parsing dynamic distribution group. Message:'{e}'", e);
                    throw;
                }
                finally
                {
                    ExchangeOnlineLog.LogEnd("Get ExchangeOnline Dynamic Distribution Group Email Options");
                }
            }
        }

        /// <summary>
        /// Reconciles the group's addresses with the wanted list in a fixed order: add new
        /// addresses, switch the primary, then remove the ones not wanted. For example, current {a
        /// (primary), b} and wanted {b, c (primary)} becomes add c, make c primary, remove a.
        /// Adding first means a new address exists before it becomes primary. Removing last means
        /// the old primary has already been replaced.
        /// </summary>
        public bool UpdateDynamicDistributionGroupEmailOptions(ExchangeOnlineCredentials credentials, ExchangeOnlineDynamicDistributionGroupEmailOptions group)
        {
            ExchangeOnlineLog.LogStart("Update ExchangeOnline Dynamic Distribution Group EmailOptions");

            using (var runspace = GetRunspaceExecutor(credentials))
            {
                try
                {
                    // This opens its own sessions while this method's runspace is open. If the
                    // group is missing it returns null, and the next lines fail with a
                    // NullReferenceException that is logged and rethrown.
                    var existData = GetDynamicDistributionGroupEmailOptions(credentials, group.Id.ToString());
                    // Both queries compare addresses case-insensitively. They are lazy, but they
                    // read only the snapshot in existData, so the commands run below do not change
                    // which addresses they yield.
                    var varToAdd = group.EmailAddresses.Where(x => existData.EmailAddresses.All(z => z.EmailAddress.ToLowerInvariant() != x.EmailAddress.ToLowerInvariant()));
                    var varToRemove = existData.EmailAddresses.Where(x => group.EmailAddresses.All(z => z.EmailAddress.ToLowerInvariant() != x.EmailAddress.ToLowerInvariant()));

                    foreach (var varAdd in varToAdd)
                    {
                        // The ADD hashtable is passed as literal text, which is why this uses the
                        // script builder rather than the command builder used for the primary
                        // change.
                        var commandAdd = new EoRunspaceScript<ExchangeOnlineAccount>("Set-DynamicDistributionGroup")
                            .AddIdentity(group.Id.ToString()).AddParameter(x => x.EmailAddresses, "@{ADD='" + varAdd.EmailAddress.InSingleQuotes() + "'}");
                        runspace.Execute(commandAdd);
                    }

                    // First throws if neither list has an entry marked primary. If several entries
                    // are marked, the earliest one wins.
                    var primaryLocal = group.EmailAddresses.First(x => x.IsPrimary);
                    var primaryExich = existData.EmailAddresses.First(x => x.IsPrimary);

                    if (primaryLocal.EmailAddress.ToLowerInvariant() != primaryExich.EmailAddress.ToLowerInvariant())
                    {
                        var commandPrimary = new EoRunspaceCommand<ExchangeOnlineAccount>("Set-DynamicDistributionGroup")
                            .AddIdentity(group.Id.ToString()).AddParameter(x => x.PrimaryEmailAddress, primaryLocal.EmailAddress.ToLowerInvariant().Replace(SmtpProtocol, ""));
                        runspace.Execute(commandPrimary);
                    }

                    foreach (var varRemove in varToRemove)
                    {
                        var commandRemove = new EoRunspaceScript<ExchangeOnlineAccount>("Set-DynamicDistributionGroup")
                            .AddIdentity(group.Id.ToString()).AddParameter(x => x.EmailAddresses, "@{Remove='" + varRemove.EmailAddress.InSingleQuotes() + "'}");
                        runspace.Execute(commandRemove);
                    }

                    return true;
                }
                catch (Exception e)
                {
                    ExchangeOnlineLog.LogError($"UpdateDynamicDistributionGroupEmailOptions. Error on updating dynamic distribution group. Message:'{e}'", e);
                    throw;
                }
                finally
                {
                    ExchangeOnlineLog.LogEnd("Update ExchangeOnline Dynamic Distribution Group EmailOptions");
                }
            }
        }

        #endregion

        #region Manage Mailbox Permission methods

        /// <summary>
        /// Same as AddMailboxPermissionFullAccess with automapping turned on.
        /// </summary>
        public bool AddMailboxPermissionFullAccessWithAutomapping(ExchangeOnlineCredentials credentials, string accessForIdentity, string accessByIdentity)
        {
            return AddMailboxPermissionFullAccess(credentials, accessForIdentity, accessByIdentity, true);
        }

        /// <summary>
        /// Grants accessByIdentity full access to the accessForIdentity mailbox with a single
        /// Add-MailboxPermission line. Every failure is logged and turned into false, so callers
        /// cannot tell a refused grant from a lost session.
        /// </summary>
        public bool AddMailboxPermissionFullAccess(ExchangeOnlineCredentials credentials, string accessForIdentity, string accessByIdentity, bool automapping)
        {
            ExchangeOnlineLog.LogStart("Add Mailbox Permission Full Access");

            using (var powershell = GetExchangeOnlineCredentials(credentials))
            {
                try
                {
                    // The "$" before the interpolated bool makes PowerShell read its boolean
                    // variable, so true becomes "-Automapping:$True" and false becomes
                    // "-Automapping:$False".
                    string command =
                        "Add-MailboxPermission -AccessRights FullAccess" +
                        $" -Identity '{accessForIdentity.InSingleQuotes()}' -User '{accessByIdentity.InSingleQuotes()}' " +
                        $"-InheritanceType All -Automapping:${automapping} -Confirm:$false";
                    _eoRunspaceCache.ExecuteShellCommandsWithException(powershell, new List<string> { command });

                    return true;
                }
                catch (Exception e)
                {
                    ExchangeOnlineLog.LogError($"Add Mailbox Permission Full Access. Message:'{e}'", e);
                    return false;
                }
                finally
                {
                    ExchangeOnlineLog.LogEnd("Add Mailbox Permission Full Access");
                }
            }
        }

        /// <summary>
        /// Returns true when any permission entry on the accessForIdentity mailbox has AccessRights
        /// matching FullAccess and a User value equal to accessByIdentity, ignoring case. A query
        /// error also returns false, so "absent" and "failed" look the same.
        /// </summary>
        public bool IsMailboxPermissionFullAccessExist(ExchangeOnlineCredentials credentials, string accessForIdentity, string accessByIdentity)
        {
            ExchangeOnlineLog.LogStart("Is Mailbox Permission Full Access Exist");

            using (var powershell = GetExchangeOnlineCredentials(credentials))
            {
                try
                {
                    string command =
                        $"Get-MailboxPermission -Identity '{accessForIdentity.InSingleQuotes()}' | " +
                        @"where { $_.AccessRights -Match 'FullAccess' } ";
                    var user = _eoRunspaceCache.ExecuteShellCommandsWithException(powershell, new List<string> { command })
                        .ToList().Select(item => new ExchangeOnlineMailboxFullAccessItem
                        {
                            User = GetFieldStringValue(item, "User"),
                        }).ToList().Select(x => x.User.ToUpper()).ToList();

                    // This is a whole-string comparison after upper-casing. The identity must
                    // therefore have the same form that Get-MailboxPermission reports in User, not
                    // some other alias for that user.
                    return user.Contains(accessByIdentity.ToUpper());
                }
                catch (Exception e)
                {
                    ExchangeOnlineLog.LogError($"Is Mailbox Permission Full Access Exist. Message:'{e}'", e);
                    return false;
                }
                finally
                {
                    ExchangeOnlineLog.LogEnd("Is Mailbox Permission Full Access Exist");
                }
            }
        }

        #endregion

        #region Exchange Mailbox Usage And Limit methods

        /// <summary>
        /// Reads the quota (ProhibitSendReceiveQuota from Get-Mailbox) and the usage (TotalItemSize
        /// from Get-MailboxStatistics), each converted to bytes by
        /// ParseMailboxByteQuantifiedSizeProperty. If a query returns no item, that size keeps its
        /// default value.
        /// </summary>
        public ExchangeOnlineMailboxUsageLimitOnly GetExchangeOnlineMailboxUsageAndLimitOnly(ExchangeOnlineCredentials credentials, string mailboxName)
        {
            ExchangeOnlineLog.LogStart("Get Exchange Online Mailbox Usage And Limit Only");

            var result = new ExchangeOnlineMailboxUsageLimitOnly();
            // The try wraps session creation too, so a failure to connect or any later error
            // returns null and discards partial results.
            try
            {
                using (var powershell = GetExchangeOnlineCredentials(credentials))
                {
                    result.MailboxName = mailboxName;
                    var script = "Get-Mailbox";
                    AddParameterIfNotNull(ref script, IdentityParameter, mailboxName, null);
                    AddSelectParameterIfNotNull(ref script, new List<string> { "ProhibitSendReceiveQuota" });

                    var mailboxItem = _eoRunspaceCache.ExecuteShellCommandsWithException(powershell, script).FirstOrDefault();
                    if (mailboxItem != null)
                    {
                        result.LimitSizeInBytes = ParseMailboxByteQuantifiedSizeProperty(mailboxItem, "ProhibitSendReceiveQuota");
                    }
                    var script2 = "Get-MailboxStatistics";
                    AddParameterIfNotNull(ref script2, IdentityParameter, mailboxName, null);
                    AddSelectParameterIfNotNull(ref script2, new List<string> { "TotalItemSize" });

                    var mailboxItemStats = _eoRunspaceCache.ExecuteShellCommandsWithException(powershell, script2).FirstOrDefault();
                    if (mailboxItemStats != null)
                    {
                        result.UsageSizeInBytes = ParseMailboxByteQuantifiedSizeProperty(mailboxItemStats, "TotalItemSize");
                    }
                }
            }
            catch (Exception e)
            {
                ExchangeOnlineLog.LogError($"Get Exchange Online Mailbox Usage And Limit Only. Message:'{e}'", e);
                result = null;
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("Get Exchange Online Mailbox Usage And Limit Only");
            }

            return result;
        }

        #endregion

        #region Manage RMS & OME

        /// <summary>
        /// Has no logging or try block, so any error reaches the caller. The ResultObject passed to
        /// Execute is not inspected here, and the output is mapped straight into
        /// ExchangeOnlineRMSTemplate items.
        /// </summary>
        public List<ExchangeOnlineRMSTemplate> GetRMSTemplate(ExchangeOnlineCredentials credentials)
        {
            using (var runspace = GetRunspaceExecutor(credentials))
            {
                var command = new EoRunspaceCommand("Get-RMSTemplate");
                var result = new ResultObject();
                return runspace.Execute(command, result).ConvertToList<ExchangeOnlineRMSTemplate>();
            }
        }

        /// <summary>
        /// Follows the same pattern as GetRMSTemplate: no logging or error handling, and the output
        /// is mapped into ExchangeOnlineOMEConfiguration items.
        /// </summary>
        public List<ExchangeOnlineOMEConfiguration> GetOMEConfiguration(ExchangeOnlineCredentials credentials)
        {
            using (var runspace = GetRunspaceExecutor(credentials))
            {
                var command = new EoRunspaceCommand("Get-OMEConfiguration");
                var result = new ResultObject();
                return runspace.Execute(command, result).ConvertToList<ExchangeOnlineOMEConfiguration>();
            }
        }

        #endregion
    }
}
