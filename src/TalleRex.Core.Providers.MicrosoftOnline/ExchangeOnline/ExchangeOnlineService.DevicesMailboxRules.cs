/*
 * Runs Exchange Online PowerShell cmdlets for a hosted mailbox: mail forwarding, ActiveSync mobile
 * devices, inbox rules and message classifications. Each public method opens its own runspace
 * executor from the given credentials, builds an EoRunspaceCommand from a cmdlet name and
 * parameters, executes it and maps the returned PSObjects to result types. Error handling differs
 * by method: some return null on failure, some swallow errors, some rethrow, and one logs and
 * returns what it collected. The rule update and removal paths first look the rule up with
 * Get-InboxRule and treat a ManagementObjectNotFoundException as an absent rule. Rule creation
 * returns an identity string of the kind the update, move and remove methods take.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Management.Automation;
using CsvHelper.Configuration;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.RunspacesHelpers;
using TalleRex.Providers.Base.Common.Runspace.Actions.Commands;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Common;

#endregion

namespace TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline
{
    /// <summary>
    /// Handles Exchange Online service provider operations.
    /// </summary>
    public abstract partial class ExchangeOnlineService : HostingServiceProviderBase,
                                                          IExchangeOnlineServer
    {
        /// <summary>
        /// Sets the forwarding address.
        /// </summary>
        /// <param name="accountName">Name of the account.</param>
        /// <param name="enableForwarding">if set to <c>true</c> [enable forwarding].</param>
        /// <param name="forwardingAccountName">Name of the forwarding account.</param>
        /// <param name="forwardingSmtpAddress">The forwardingSMTP address.</param>
        /// <param name="forwardToBoth">if set to <c>true</c> [forward to both].</param>
        /// <param name="credentials">The credentials.</param>
        public void SetForwardingAddress(string accountName, bool enableForwarding, string forwardingAccountName,
                             string forwardingSmtpAddress, bool forwardToBoth, ExchangeOnlineCredentials credentials)
        {
            // The executor is disposed when this single Set-Mailbox call finishes; any failure,
            // including opening the session, reaches the caller.
            using (EoRunspaceExecutor executor = GetRunspaceExecutor(credentials))
            {
                IRunspaceCommandBuilder<object> command = new EoRunspaceCommand("Set-Mailbox")
                                           .AddIdentity(accountName);

                if (enableForwarding)
                {
                    // An empty account name or SMTP address is sent as null, the same value the
                    // disabled branch sends. For example, "" and "a@b" become ForwardingAddress
                    // null and ForwardingSmtpAddress "a@b".
                    command.AddParameter("ForwardingAddress",
                                         string.IsNullOrEmpty(forwardingAccountName) ? null : forwardingAccountName);
                    command.AddParameter("ForwardingSmtpAddress",
                                         string.IsNullOrEmpty(forwardingSmtpAddress) ? null : forwardingSmtpAddress);
                    // forwardToBoth is used only when forwarding is enabled; the else branch
                    // always sends false.
                    command.AddParameter("DeliverToMailboxAndForward", forwardToBoth);
                }
                else
                {
                    // Disabling sends all three parameters explicitly, so both forwarding targets
                    // and the delivery flag are reset in the same call.
                    command.AddParameter("ForwardingAddress", null);
                    command.AddParameter("ForwardingSmtpAddress", null);
                    command.AddParameter("DeliverToMailboxAndForward", false);
                }

                executor.Execute(command);
            }
        }

        /// <summary>
        /// Gets mobile devices data associated with specified account.
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <param name="identity">The identity.</param>
        public ExchangeOnlineMobileDevice[] GetMobileDevices(ExchangeOnlineCredentials credentials, string identity)
        {
            #region Check input

            // Null or empty identity returns null without opening a session. Callers get null both
            // for this case and for a failed query, but an empty array when the mailbox has no
            // devices.
            if (string.IsNullOrEmpty(identity))
            {
                return null;
            }

            #endregion

            using (EoRunspaceExecutor executor = GetRunspaceExecutor(credentials))
            {
                IRunspaceCommandBuilder<object> command = new EoRunspaceCommand("Get-ActiveSyncDeviceStatistics").AddParameter("Mailbox", identity);

                List<ExchangeOnlineMobileDevice> mobileDevices = new List<ExchangeOnlineMobileDevice>();

                // Only execution and mapping are inside the try; a failure in GetRunspaceExecutor
                // above propagates to the caller instead of producing null.
                try
                {
                    IEnumerable<PSObject> psObjects = executor.Execute(command);
                    // A null result from the executor is treated as zero devices, giving an empty
                    // array.
                    if (psObjects != null)
                    {
                        foreach (PSObject t in psObjects)
                        {
                            ExchangeOnlineMobileDevice mobileDevice = GetMobileDeviceObject(t);
                            mobileDevices.Add(mobileDevice);
                        }
                    }
                }
                catch
                {
                    // Any failure during execution or mapping discards devices already mapped and
                    // returns null.
                    return null;
                }

                return mobileDevices.ToArray();
            }
        }

        /// <summary>
        /// Gets the mobile device.
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <param name="id">The id.</param>
        public ExchangeOnlineMobileDevice GetMobileDevice(ExchangeOnlineCredentials credentials, string id)
        {
            ExchangeOnlineMobileDevice exchangeOnlineMobileDevice = null;
            // Here the try also covers opening the session, so any failure, including connecting,
            // returns null. That is the same value returned when no device matches.
            try
            {
                using (EoRunspaceExecutor executor = GetRunspaceExecutor(credentials))
                {
                    // This single-device lookup adds ShowRecoveryPassword, which the list query in
                    // GetMobileDevices does not.
                    IRunspaceCommandBuilder<object> command = new EoRunspaceCommand("Get-ActiveSyncDeviceStatistics").AddIdentity(id)
                                               .AddParameter("ShowRecoveryPassword", true);

                    IEnumerable<PSObject> psObjects = executor.Execute(command);
                    // The result is enumerated at most once: an existing array is reused,
                    // otherwise it is copied. If the executor returned null, ToArray throws
                    // ArgumentNullException, which the catch turns into null.
                    PSObject[] items = psObjects as PSObject[] ?? psObjects.ToArray();
                    // Only the first returned object is mapped; further matches are ignored.
                    if (items.Any())
                    {
                        exchangeOnlineMobileDevice = GetMobileDeviceObject(items.First());
                    }
                }
            }
            catch
            {
                return null;
            }

            return exchangeOnlineMobileDevice;
        }

        /// <summary>
        /// Wipes the data from device.
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <param name="id">The id.</param>
        public void WipeDataFromDevice(ExchangeOnlineCredentials credentials, string id)
        {
            // Every failure, including opening the session, is passed on to the caller. The
            // method returns normally only when the wipe was issued.
            using (EoRunspaceExecutor executor = GetRunspaceExecutor(credentials))
            {
                // SwitchParameter(false) sends Confirm as false, so the cmdlet does not prompt for
                // confirmation.
                IRunspaceCommandBuilder<object> command = new EoRunspaceCommand("Clear-ActiveSyncDevice").AddIdentity(id)
                                           .AddParameter("Confirm", new SwitchParameter(false));

                executor.Execute(command);
            }
        }

        /// <summary>
        /// Cancels the remote wipe request.
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <param name="id">The id.</param>
        public void CancelRemoteWipeRequest(ExchangeOnlineCredentials credentials, string id)
        {
            // Failures are swallowed, unlike in the wipe call. The caller cannot tell whether the
            // cancellation was sent.
            try
            {
                using (EoRunspaceExecutor executor = GetRunspaceExecutor(credentials))
                {
                    // Same cmdlet and identity as the wipe, with Cancel added.
                    IRunspaceCommandBuilder<object> command = new EoRunspaceCommand("Clear-ActiveSyncDevice")
                                               .AddIdentity(id)
                                               .AddParameter("Cancel", true)
                                               .AddParameter("Confirm", new SwitchParameter(false));

                    executor.Execute(command);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Removes the device.
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <param name="id">The id.</param>
        public void RemoveDevice(ExchangeOnlineCredentials credentials, string id)
        {
            // As with cancelling a wipe, every failure is swallowed, so the caller cannot tell
            // whether the device was removed.
            try
            {
                using (EoRunspaceExecutor executor = GetRunspaceExecutor(credentials))
                {
                    IRunspaceCommandBuilder<object> command = new EoRunspaceCommand("Remove-ActiveSyncDevice").AddIdentity(id)
                                               .AddParameter("Confirm", new SwitchParameter(false));

                    executor.Execute(command);
                }
            }
            catch
            {
            }
        }

        /// <summary>
        /// Removes the rule.
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <param name="accountName">Account name.</param>
        /// <param name="organizationId">Organization id.</param>
        public ResultObject RemoveMailboxRule(ExchangeOnlineCredentials credentials, string organizationId, string accountName, string identity)
        {
            ExchangeOnlineLog.LogStart("RemoveRule");
            ExchangeOnlineLog.DebugInfo("Account: {0}", accountName);

            // The result starts as success and is never changed here. Failures reach the caller
            // only as exceptions.
            ResultObject result = new ResultObject { IsSuccess = true };

            // The rule is looked up first so that removing a rule that is not there is not an
            // error. The command is built before the session opens and runs inside it.
            EoRunspaceCommand command = new EoRunspaceCommand("Get-InboxRule");
            command.AddParameter("Mailbox", accountName);
            command.AddParameter(IdentityParameter, identity);

            PSObject exchangeRule = null;

            using (EoRunspaceExecutor executor = GetRunspaceExecutor(credentials))
            {
                try
                {
                    exchangeRule = executor.Execute(command).FirstOrDefault();
                }
                catch (RemoteException ex)
                {
                    // Only a not-found error is tolerated: exchangeRule stays null, removal is
                    // skipped and success is returned. Other remote errors and non-RemoteException
                    // failures propagate.
                    if (ex.ErrorRecord.CategoryInfo.Reason != "ManagementObjectNotFoundException")
                    {
                        throw;
                    }
                }

                if (exchangeRule != null)
                {
                    // The command variable is reused for the removal, with Mailbox and Identity
                    // repeated from the lookup.
                    command = new EoRunspaceCommand("Remove-InboxRule");
                    command.AddParameter("Mailbox", accountName);
                    command.AddParameter("Confirm", false);
                    // Confirm false and Force true let the cmdlet run without prompting.
                    command.AddParameter("Force", true);
                    command.AddParameter(IdentityParameter, identity);

                    executor.Execute(command);
                }

                // LogEnd sits inside the using and not in a finally, so it is not logged when an
                // exception escapes.
                ExchangeOnlineLog.LogEnd("RemoveRule");
            }

            return result;
        }

        /// <summary>
        /// Updates the rule.
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <param name="rule">The rule.</param>
        /// <param name="accountName">Account name.</param>
        /// <param name="organizationId">Organization id.</param>
        public ResultObject UpdateMailboxRule(ExchangeOnlineCredentials credentials, string organizationId, string accountName, ExchangeOnlineMailboxRule rule, string identity)
        {
            ExchangeOnlineLog.LogStart("UpdateRule");
            ExchangeOnlineLog.DebugInfo("Account: {0}", accountName);

            ResultObject result = new ResultObject { IsSuccess = true };

            // Called before any inbox rule command runs, as CreateMailboxRule also does.
            AddMailboxPermissionFullAccessIfNotExistForTenantAdmin(credentials, accountName);

            EoRunspaceCommand command = new EoRunspaceCommand("Get-InboxRule");
            command.AddParameter("Mailbox", accountName);
            command.AddParameter(IdentityParameter, identity);

            PSObject exchangeRule = null;

            using (EoRunspaceExecutor executor = GetRunspaceExecutor(credentials))
            {
                try
                {
                    exchangeRule = executor.Execute(command).FirstOrDefault();
                }
                catch (RemoteException ex)
                {
                    // Same not-found handling as in RemoveMailboxRule: only a
                    // ManagementObjectNotFoundException leaves exchangeRule null; every other
                    // error is rethrown.
                    if (ex.ErrorRecord.CategoryInfo.Reason != "ManagementObjectNotFoundException")
                    {
                        throw;
                    }
                }

                if (exchangeRule != null)
                {
                    // An existing rule is rewritten with the same builder that CreateMailboxRule
                    // uses for New-InboxRule, here with the identity passed in.
                    executor.Execute(CreateMailboxRuleCommand("Set-InboxRule", accountName, rule, identity));
                }
                else
                {
                    // A missing rule gives a failed result with the "DoesNotExist" code and no
                    // exception. RemoveMailboxRule reports success in the same case.
                    result = new ResultObject
                    {
                        IsSuccess = false,
                        ErrorCodes = new List<string> { "DoesNotExist" }
                    };
                }

                ExchangeOnlineLog.LogEnd("UpdateRule");

            }

            return result;
        }

        /// <summary>
        /// Updates mailbox rule priority.
        /// </summary>
        /// <param name="credentials">Credentials.</param>
        /// <param name="organizationId">Organization id.</param>
        /// <param name="accountName">Account name.</param>
        /// <param name="moveUp">If true rule moves up otherwise it moves down.</param>
        /// <returns>Result of operation.</returns>
        public ResultObject MoveMailboxRule(ExchangeOnlineCredentials credentials, string organizationId,
            string accountName, string identity, bool moveUp)
        {
            ExchangeOnlineLog.LogStart("UpdateRulePriority");
            ExchangeOnlineLog.DebugInfo("Account: {0}", accountName);

            ResultObject result = new ResultObject { IsSuccess = true };

            // The current priority is read through GetMailboxRules before any session opens here.
            // If that returns no rule, First throws InvalidOperationException and nothing is
            // changed.
            ExchangeOnlineMailboxRuleInstance rule = GetMailboxRules(credentials, organizationId, accountName, identity).First();

            EoRunspaceCommand command = new EoRunspaceCommand("Set-InboxRule");
            command.AddParameter(IdentityParameter, identity);
            command.AddParameter("Mailbox", accountName);
            // The rule shifts by one place: a rule with priority 3 is sent 2 when moveUp is true
            // and 4 otherwise. A lower number therefore means moving up.
            command.AddParameter("Priority", rule.Priority + (moveUp ? -1 : 1));
            command.AddParameter("Confirm", false);
            command.AddParameter("Force", true);

            // The priority read above and this update run in separate sessions.
            using (EoRunspaceExecutor executor = GetRunspaceExecutor(credentials))
            {
                executor.Execute(command);

                ExchangeOnlineLog.LogEnd("UpdateRulePriority");

                return result;
            }
        }

        /// <summary>
        /// Creates the rule.
        /// </summary>
        /// <param name="credentials">The credentials.</param>
        /// <param name="rule">The rule.</param>
        /// <param name="accountName">Account name.</param>
        /// <param name="organizationId">Organization id.</param>
        /// <returns>New rule identity.</returns>
        public string CreateMailboxRule(ExchangeOnlineCredentials credentials, string organizationId,
            string accountName, ExchangeOnlineMailboxRule rule)
        {
            ExchangeOnlineLog.LogStart("CreateRule");
            ExchangeOnlineLog.DebugInfo("Account: {0}", accountName);

            new ResultObject { IsSuccess = true };

            // The finally makes LogEnd run on success and when an exception escapes, unlike the
            // update and remove methods.
            try
            {
                AddMailboxPermissionFullAccessIfNotExistForTenantAdmin(credentials, accountName);

                using (EoRunspaceExecutor executor = GetRunspaceExecutor(credentials))
                {
                    // First throws InvalidOperationException if New-InboxRule returns nothing.
                    // Otherwise the identity is read from the first returned object, and update,
                    // move and remove take that kind of string as identity.
                    PSObject rulePSObject = executor.Execute(CreateMailboxRuleCommand("New-InboxRule", accountName, rule)).First();
                    return GetMailboxRuleIdentity(rulePSObject);
                }
            }
            finally
            {
                ExchangeOnlineLog.LogEnd("CreateRule");
            }
        }

        /// <summary>
        /// Gets message classification.
        /// </summary>
        /// <param name="credentials">Credentials.</param>
        /// <returns>Message classification.</returns>
        public ExchangeOnlineMailboxRuleMessageClassification[] GetMessageClassification(ExchangeOnlineCredentials credentials)
        {
            ExchangeOnlineLog.LogStart("GetMessageClassification");

            List<ExchangeOnlineMailboxRuleMessageClassification> items = new List<ExchangeOnlineMailboxRuleMessageClassification>();

            try
            {
                // Any failure, including connecting, is logged and not rethrown. The caller
                // receives whatever classifications were added before the failure, possibly none.
                using (EoRunspaceExecutor executor = GetRunspaceExecutor(credentials))
                {
                    EoRunspaceCommand command = new EoRunspaceCommand("Get-MessageClassification");

                    IEnumerable<PSObject> messageObjects = executor.Execute(command);

                    if (messageObjects != null)
                    {
                        foreach (PSObject messageObject in messageObjects)
                        {
                            // Each classification keeps only its identity and display name, both
                            // read as strings.
                            items.Add(new ExchangeOnlineMailboxRuleMessageClassification
                            {
                                Identity = messageObject.GetString(IdentityParameter),
                                DisplayName = messageObject.GetString("DisplayName")
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ExchangeOnlineLog.LogError(ex);
            }

            // LogEnd comes after the catch, so it is logged whether or not the query failed.
            ExchangeOnlineLog.LogEnd("GetMessageClassification");

            return items.ToArray();
        }
    }
}
