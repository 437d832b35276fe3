/*
 * Manages Exchange distribution lists, mailbox signatures, journaling contacts and rules, send
 * connectors and several read-only Exchange lookups by running Exchange management shell cmdlets.
 * Each public method opens a runspace, runs one or more commands in it, turns the returned
 * PSObjects into provider model types, and closes the runspace in a finally block, so no runspace
 * outlives its call. The distribution-list methods first read the group through
 * GetDistributionGroup to get its Identity and HiddenFromAddressListsEnabled flag. When address
 * lists are supplied, they then apply their change and finish with FixShowInAddressBook. The
 * send-connector readers share ConvertToSendConnector and NormalizeAddressSpace to flatten cmdlet
 * output into plain strings and numbers.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.DirectoryServices;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Text;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.HostedSolution.Helpers;
using System.Security.AccessControl;

namespace TalleRex.Providers.HostedSolution
{
    public partial class ExchangeSE : HostingServiceProviderBase, IExchangeServer
    {
        #region distribution lists


        /// <summary>
        /// Adds each listed account to the distribution group, one Add call per member, all in one
        /// runspace, then reapplies address-book visibility when address lists are given.
        /// </summary>
        public void AddDistributionListMembers(string accountName, string[] memberAccounts, string[] addressLists)
        {
            ExchangeLog.LogStart("AddDistributionListMembers");

            // A null or empty member array skips all work, including the address-book step, so
            // only the start and end log entries are written.
            if (memberAccounts != null && memberAccounts.Length > 0)
            {
                // Declared before the try block so the finally block can always reach it, even
                // when OpenRunspace itself fails and the variable is still null.
                Runspace runSpace = null;
                try
                {
                    runSpace = OpenRunspace();

                    // get distr. group
                    PSObject distributionGroup = GetDistributionGroup(runSpace, accountName);

                    // get identity
                    string identity = distributionGroup.Identity();

                    // add members
                    foreach (string memberAccount in memberAccounts)
                        AddDistributionGroupMember(runSpace, identity, memberAccount);
                    // The hidden flag is read from the group object fetched before the members
                    // were added, so FixShowInAddressBook gets the group's visibility as it stood
                    // at the start of the call.
                    if (addressLists.Length > 0)
                        FixShowInAddressBook(runSpace, identity, addressLists, distributionGroup.GetBool("HiddenFromAddressListsEnabled"));
                }
                finally
                {
                    CloseRunspace(runSpace);
                }
            }
            ExchangeLog.LogEnd("AddDistributionListMembers");
        }

        /// <summary>
        /// Reads who may and may not send to the group, plus its authentication requirement, into a
        /// new ExchangeDistributionList whose AccountName is the name passed in.
        /// </summary>
        public ExchangeDistributionList GetDistributionListMailFlowSettings(string accountName)
        {
            ExchangeLog.LogStart("GetDistributionListMailFlowSettings");

            // Only AccountName and the three mail-flow fields are filled, and every other property
            // keeps its default.
            ExchangeDistributionList info = new ExchangeDistributionList();
            info.AccountName = accountName;

            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();
                PSObject distributionGroup = GetDistributionGroup(runSpace, accountName);

                // Both account lookups get the same group object and runspace, so the accept and
                // reject lists come from one snapshot of the group.
                info.AcceptAccounts = GetAcceptedAccounts(runSpace, distributionGroup);
                info.RejectAccounts = GetRejectedAccounts(runSpace, distributionGroup);

                // Maps the group's RequireSenderAuthenticationEnabled property straight to the
                // model flag.
                info.RequireSenderAuthentication = distributionGroup.GetBool("RequireSenderAuthenticationEnabled");
            }
            finally
            {
                CloseRunspace(runSpace);
            }
            ExchangeLog.LogEnd("GetDistributionListMailFlowSettings");
            return info;
        }
        /// <summary>
        /// Replaces the group's accept and reject lists and its sender-authentication flag with one
        /// Set-DistributionGroup call, then optionally fixes address-book visibility.
        /// </summary>
        public void SetDistributionListMailFlowSettings(string accountName, string[] acceptAccounts,
        string[] rejectAccounts, bool requireSenderAuthentication, string[] addressLists)
        {
            ExchangeLog.LogStart("SetDistributionListMailFlowSettings");


            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();

                // get distribution group
                PSObject distributionGroup = GetDistributionGroup(runSpace, accountName);

                // setup command
                Command cmd = new Command("Set-DistributionGroup");
                cmd.Parameters.Add("Identity", distributionGroup.Identity());
                // Reused for both the accept and the reject lists, and each pair is added to the
                // command before the next SetAccountIds call assigns new values.
                string[] accounts;
                string[] dlAccounts;
                // accept accounts
                SetAccountIds(runSpace, acceptAccounts, out accounts, out dlAccounts);
                cmd.Parameters.Add("AcceptMessagesOnlyFrom", accounts);
                cmd.Parameters.Add("AcceptMessagesOnlyFromDLMembers", dlAccounts);

                // reject accounts
                SetAccountIds(runSpace, rejectAccounts, out accounts, out dlAccounts);
                cmd.Parameters.Add("RejectMessagesFrom", accounts);
                cmd.Parameters.Add("RejectMessagesFromDLMembers", dlAccounts);
                // All five settings go in the same command, so accept, reject and authentication
                // are applied together in one shell call.
                cmd.Parameters.Add("RequireSenderAuthenticationEnabled", requireSenderAuthentication);
                // execute cmd

                ExecuteShellCommand(runSpace, cmd);
                // The address-book step runs only after the settings command, and it passes the
                // account name rather than the resolved identity.
                if (addressLists.Length > 0)
                   FixShowInAddressBook(runSpace, accountName, addressLists, distributionGroup.GetBool("HiddenFromAddressListsEnabled"));
            }
            finally
            {
                CloseRunspace(runSpace);
            }
            ExchangeLog.LogEnd("SetDistributionListMailFlowSettings");
        }

        /// <summary>
        /// Returns the group's proxy addresses as ExchangeEmailAddress items and leaves out the
        /// Windows email address held on the group.
        /// </summary>
        public ExchangeEmailAddress[] GetDistributionListEmailAddresses(string accountName)
        {
            ExchangeLog.LogStart("GetDistributionListEmailAddresses");

            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();

                PSObject distributionGroup = GetDistributionGroup(runSpace, accountName);

                // build return array
                string primarySmtp = ObjToString(GetPSObjectProperty(distributionGroup, "PrimarySmtpAddress"));
                // The address found here is removed from the result below, so the caller sees only
                // the addresses it manages itself.
                string windowsEmail = GetCynedexWindowsEmailAddress(distributionGroup);

                // Compares without regard to case, so "List@x" and "list@x" count as the same
                // address, and the Primary flag parsed from each entry is kept unchanged.
                return PsObjectHelper.ParseEmailAddresses(GetPSObjectProperty(distributionGroup, "EmailAddresses"))
                    .Where(e => !string.Equals(e.Email, windowsEmail, StringComparison.OrdinalIgnoreCase))
                    .Select(e => new ExchangeEmailAddress { Email = e.Email, Primary = e.Primary })
                    .ToArray();
            }
            finally
            {
                CloseRunspace(runSpace);
            }
        }

        /// <summary>
        /// Rewrites the group's address set so that the first supplied address becomes primary,
        /// keeping the current Windows email address even when the caller left it out.
        /// </summary>
        public void SetDistributionListEmailAddresses(string accountName, string[] emailAddresses, string[] addressLists)
        {
            ExchangeLog.LogStart("SetDistributionListEmailAddresses");

            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();

                // get distribution group
                PSObject distributionGroup = GetDistributionGroup(runSpace, accountName);

                // preserve WindowsEmailAddress if it's missing from the list
                string windowsEmail = GetCynedexWindowsEmailAddress(distributionGroup);
                // Removes a leading "smtp:" prefix in any letter case, so "SMTP:a@x" becomes
                // "a@x", while other prefixes stay as they are, and a null array is treated as
                // empty.
                string[] cleaned = (emailAddresses ?? Array.Empty<string>())
                    .Select(a => a.StartsWith("smtp:", StringComparison.OrdinalIgnoreCase)
                        ? a.Substring(5) : a)
                    .ToArray();
                // Built from the cleaned list so the Windows address can be appended without
                // changing which entry is first.
                var allEmails = cleaned.ToList();
                // Adds the Windows address at the end only when it is missing. For example, input
                // ["smtp:b@x","c@x"] with Windows address "a@x" gives ["b@x","c@x","a@x"], and the
                // primary stays "b@x".
                if (!string.IsNullOrEmpty(windowsEmail) &&
                    !allEmails.Any(a => string.Equals(a, windowsEmail, StringComparison.OrdinalIgnoreCase)))
                    allEmails.Add(windowsEmail);

                // The primary comes from the caller's own list, not from allEmails, so an appended
                // Windows address never becomes primary unless the caller listed it first.
                string newPrimary = cleaned.FirstOrDefault() ?? string.Empty;
                // The helper combines the group's current EmailAddresses with the new set and
                // primary into the hashtable passed to the cmdlet.
                Hashtable ht = PsObjectHelper.BuildEmailAddressHashtable(GetPSObjectProperty(distributionGroup, "EmailAddresses"), allEmails.ToArray(), newPrimary);

                // An empty hashtable means there is nothing to send, so no Set-DistributionGroup
                // call is made, but the address-book step below still runs.
                if (ht.Count > 0)
                {
                    Command cmd = new Command("Set-DistributionGroup");
                    cmd.Parameters.Add("Identity", distributionGroup.Identity());
                    cmd.Parameters.Add("EmailAddresses", ht);
                    // When the caller passed no addresses, the newPrimary value is empty and
                    // WindowsEmailAddress is left untouched.
                    if (!string.IsNullOrEmpty(newPrimary))
                        cmd.Parameters.Add("WindowsEmailAddress", newPrimary);
                    ExecuteShellCommand(runSpace, cmd);
                }
                // Runs whether or not the address update was issued, as long as address lists were
                // supplied.
                if (addressLists.Length > 0)
                    FixShowInAddressBook(runSpace, accountName, addressLists, distributionGroup.GetBool("HiddenFromAddressListsEnabled"));
            }
            finally
            {
                CloseRunspace(runSpace);
            }
            ExchangeLog.LogEnd("SetDistributionListEmailAddresses");
        }

        /// <summary>
        /// Sets both PrimarySmtpAddress and WindowsEmailAddress to the same value in one call, so
        /// the two stay in step, and address lists are accepted but not used here.
        /// </summary>
        public void SetDistributionListPrimaryEmailAddress(string accountName, string emailAddress, string[] addressLists)
        {
            ExchangeLog.LogStart("SetDistributionListPrimaryEmailAddress");

            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();

                PSObject distributionGroup = GetDistributionGroup(runSpace, accountName);

                // Use existing Identity from Exchange object (CN=, GUID, etc.) instead of reconstructing
                string identity = distributionGroup?.Identity();

                // The identity comes from the fetched Exchange object rather than being rebuilt
                // from accountName.
                Command cmd = new Command("Set-DistributionGroup");
                cmd.Parameters.Add("Identity", identity);
                cmd.Parameters.Add("PrimarySmtpAddress", emailAddress);
                cmd.Parameters.Add("WindowsEmailAddress", emailAddress);
                ExecuteShellCommand(runSpace, cmd);
            }
            finally
            {
                CloseRunspace(runSpace);
            }
            ExchangeLog.LogEnd("SetDistributionListPrimaryEmailAddress");
        }

        /// <summary>
        /// Reads the group's Send on Behalf and Send As holders. Send on Behalf comes from the
        /// group object, and Send As is looked up by the group's Name within the organization.
        /// </summary>
        public ExchangeDistributionList GetDistributionListPermissions(string organizationId, string accountName)
        {
            ExchangeLog.LogStart("GetDistributionListPermissions");

            // An empty name is rejected with the same exception type as a null one.
            if (string.IsNullOrEmpty(accountName))
                throw new ArgumentNullException("accountName");

            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();
                PSObject dlPermission = GetDistributionGroup(runSpace, accountName);
                string groupName = dlPermission.GetString("Name");

                ExchangeDistributionList result = new ExchangeDistributionList();
                result.AccountName = accountName;
                result.SendOnBehalfAccounts = GetSendOnBehalfAccounts(runSpace, dlPermission);
                // Send As is resolved through the group's Name property, not the account name, so
                // it depends on the group lookup above having succeeded.
                result.SendAsAccounts = GetSendAsAccounts(runSpace, organizationId, groupName);

                return result;
            }
            finally
            {
                CloseRunspace(runSpace);
            }
        }

        /// <summary>
        /// Replaces the group's Send As and Send on Behalf holders, reading the current Send As
        /// list first so SetSendAsPermissions gets both the old and the new accounts.
        /// </summary>
        public void SetDistributionListPermissions(string organizationId, string accountName, 
            string[] sendAsAccounts, string[] sendOnBehalfAccounts, string[] addressLists)
        {
            ExchangeLog.LogStart("SetDistributionListPermissions");

            if (string.IsNullOrEmpty(accountName))
                throw new ArgumentNullException("accountName");

            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();
                // get group
                PSObject distributionList = GetDistributionGroup(runSpace, accountName);
                // Send As changes are keyed on this Name value, matching how
                // GetDistributionListPermissions reads them.
                string groupName = distributionList.GetString("Name");

                // get existing distribution list permissions
                ExchangeDistributionList oldPermissions = GetDistributionListPermissions(organizationId, accountName);

                // set SendAs permissions
                SetSendAsPermissions(runSpace, oldPermissions.SendAsAccounts, groupName, sendAsAccounts);

                // Set SendOnBehalf permissions
                SetDistributionListSendOnBehalfAccounts(runSpace, distributionList.Identity(), sendOnBehalfAccounts);

                // Runs only after both permission changes, using the hidden flag read at the
                // start.
                if (addressLists.Length > 0)
                   FixShowInAddressBook(runSpace, accountName, addressLists, distributionList.GetBool("HiddenFromAddressListsEnabled"));
            }
            catch (Exception ex)
            {
                // Logged here so the failure is recorded before it propagates, and the plain throw
                // keeps the original stack trace.
                ExchangeLog.LogError(ex);
                throw;
            }
            finally
            {
                CloseRunspace(runSpace);
            }
            ExchangeLog.LogEnd("SetDistributionListPermissions");
        }
        #endregion

        #region mailbox
        /// <summary>
        /// Sets the mailbox's HTML and text signatures and turns on automatic signature insertion
        /// in one Set-MailboxMessageConfiguration call.
        /// </summary>
        public void SetMailboxSignature(string identity, string signatureHtml, string signatureText)
        {
            ExchangeLog.LogStart("SetMailboxSignature");
            ExchangeLog.DebugInfo("Identity: {0}", identity);

            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();

                Command cmd = new Command("Set-MailboxMessageConfiguration");
                cmd.Parameters.Add("Identity", identity);

                // Set to true on every call, so storing a signature always enables it on outgoing
                // mail as well.
                cmd.Parameters.Add("AutoAddSignature", true);
                cmd.Parameters.Add("SignatureHtml", signatureHtml);
                cmd.Parameters.Add("SignatureText", signatureText);

                object[] errors;
                // Shell errors are collected into the array instead of being dropped, and are then
                // turned into an exception by ThrowIfShellErrors.
                ExecuteShellCommand(runSpace, cmd, out errors);
                ThrowIfShellErrors(true, errors);
            }
            finally
            {
                CloseRunspace(runSpace);
            }
            ExchangeLog.LogEnd("SetMailboxSignature");
        }

        #endregion

        /// <summary>
        /// Creates the journaling contact through the ordinary CreateContact path, passing every
        /// argument through unchanged.
        /// </summary>
        public void CreateJournalingContact(string organizationId, string organizationDistinguishedName, string contactDisplayName, string contactAccountName, string contactEmail, string defaultOrganizationDomain)
        {
            CreateContact(organizationId, organizationDistinguishedName, contactDisplayName, contactAccountName, contactEmail, defaultOrganizationDomain);
        }

        /// <summary>
        /// Lists every send connector returned by Get-SendConnector, each converted by
        /// ConvertToSendConnector, and returns an empty array when there are none.
        /// </summary>
        public TalleRex.Providers.Base.HostedSolution.Journaling.ExchangeSendConnector[] GetSendConnectors()
        {
            var connectors = new List<TalleRex.Providers.Base.HostedSolution.Journaling.ExchangeSendConnector>();
            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();
                Command cmd = new Command("Get-SendConnector");
                Collection<PSObject> objs = ExecuteShellCommand(runSpace, cmd);
                foreach (var obj in objs)
                    connectors.Add(ConvertToSendConnector(obj));
            }
            finally { CloseRunspace(runSpace); }
            return connectors.ToArray();
        }

        /// <summary>
        /// Looks up one connector by identity and returns the first match converted, or null when
        /// the cmdlet returns no objects.
        /// </summary>
        public TalleRex.Providers.Base.HostedSolution.Journaling.ExchangeSendConnector GetSendConnector(string name)
        {
            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();
                Command cmd = new Command("Get-SendConnector");
                cmd.Parameters.Add("Identity", name);
                Collection<PSObject> objs = ExecuteShellCommand(runSpace, cmd);
                if (objs.Count > 0)
                    return ConvertToSendConnector(objs[0]);
                return null;
            }
            finally { CloseRunspace(runSpace); }
        }

        /// <summary>
        /// Flattens a Get-SendConnector result into the provider's connector model. Optional
        /// properties fall back to defaults when missing, and address spaces become bare domain
        /// strings.
        /// </summary>
        private TalleRex.Providers.Base.HostedSolution.Journaling.ExchangeSendConnector ConvertToSendConnector(PSObject obj)
        {
            // Enabled is cast directly, while the later properties use the Safe getter with null
            // fallbacks.
            var c = new TalleRex.Providers.Base.HostedSolution.Journaling.ExchangeSendConnector
            {
                DisplayName = ObjToString(GetPSObjectProperty(obj, "Name")),
                Enabled = (bool)GetPSObjectProperty(obj, "Enabled"),
                MaxMessageSize = PsObjectHelper.ConvertUnlimitedToBytes(GetPSObjectPropertySafe(obj, "MaxMessageSize"))
            };

            // Each address space is normalized, and entries that come out empty are dropped, so
            // blank or whitespace values never reach the model.
            c.AddressSpaces = PsObjectHelper.GetMultiValuedStrings(GetPSObjectProperty(obj, "AddressSpaces"))
                .Select(NormalizeAddressSpace)
                .Where(a => !string.IsNullOrEmpty(a))
                .ToArray();
            c.SmartHosts = PsObjectHelper.GetMultiValuedStrings(GetPSObjectProperty(obj, "SmartHosts")).ToArray();
            // A missing port becomes 0, and any other value is converted to a 64-bit integer.
            c.Port = Convert.ToInt64(GetPSObjectPropertySafe(obj, "Port") ?? 0);
            // A missing RequireTLS property is read as false.
            c.RequireTLS = (bool)(GetPSObjectPropertySafe(obj, "RequireTLS") ?? false);
            // Parsed without regard to case, and an empty or unknown name falls back to
            // AuthMechanisms.None.
            string authMech = ObjToString(GetPSObjectPropertySafe(obj, "SmartHostAuthMechanism")) ?? "";
            TalleRex.Providers.Base.HostedSolution.Journaling.AuthMechanisms mech;
            c.SmartHostAuthMechanism = Enum.TryParse(authMech, true, out mech) ? mech : TalleRex.Providers.Base.HostedSolution.Journaling.AuthMechanisms.None;

            // Only the user name is copied, and it is null when there is no credential or the
            // value is not a PSCredential.
            PSCredential authCred = GetPSObjectPropertySafe(obj, "AuthenticationCredential") as PSCredential;
            c.Username = authCred?.UserName;

            return c;
        }

        /// <summary>
        /// Reduces an address-space string to its address part. For example, " SMTP:*.example.com;1
        /// " is trimmed, cut at the semicolon to "SMTP:*.example.com", then cut after the first
        /// colon to "*.example.com".
        /// </summary>
        private static string NormalizeAddressSpace(string raw)
        {
            // Null, empty and whitespace-only inputs become an empty string, which the caller then
            // filters out.
            if (string.IsNullOrWhiteSpace(raw))
                return string.Empty;

            string cleaned = raw.Trim();

            // Everything from the first semicolon onward is dropped, so a trailing cost such as
            // ";1" is removed.
            int semicolon = cleaned.IndexOf(';');
            if (semicolon >= 0)
                cleaned = cleaned.Substring(0, semicolon);

            // Only the first colon counts, so "smtp:a:b" becomes "a:b".
            int colon = cleaned.IndexOf(':');
            if (colon >= 0)
                cleaned = cleaned.Substring(colon + 1);

            // Trimmed again because the spaces around the semicolon or colon cut are not removed
            // by the first trim.
            return cleaned.Trim();
        }

        /// <summary>
        /// Returns the Fqdn of every Exchange server the shell reports, and throws when the list is
        /// null or empty.
        /// </summary>
        private string[] GetExchangeServers()
        {
            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();
                Command cmd = new Command("Get-ExchangeServer");
                Collection<PSObject> objs = ExecuteShellCommand(runSpace, cmd);
                // An empty server list is treated as an error here, and that error is caught,
                // logged and rethrown below.
                if (objs == null || objs.Count == 0)
                    throw new Exception("There are no Exchange Servers");
                List<string> servers = new List<string>();
                foreach (PSObject obj in objs)
                    servers.Add(ObjToString(GetPSObjectProperty(obj, "Fqdn")));
                return servers.ToArray();
            }
            catch (Exception ex)
            {
                // Every failure, including the empty-list case, is logged here before it is
                // rethrown with its stack trace kept.
                ExchangeLog.LogError("GetExchangeServers error", ex);
                throw;
            }
            finally
            {
                CloseRunspace(runSpace);
            }
        }

        /// <summary>
        /// Finds the first journal rule whose Recipient equals the given email, ignoring case, and
        /// returns it with only Scope filled, or null when no rule matches.
        /// </summary>
        public TalleRex.Providers.Base.HostedSolution.Journaling.JournalingEmailRule GetJournalingRule(string email)
        {
            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();
                Command cmd = new Command("Get-JournalRule");
                Collection<PSObject> objs = ExecuteShellCommand(runSpace, cmd);
                // All journal rules are fetched and filtered here rather than by a cmdlet
                // parameter, so the cost grows with the number of rules.
                foreach (PSObject obj in objs)
                {
                    string rec = ObjToString(GetPSObjectProperty(obj, "Recipient"));
                    if (string.Equals(rec, email, StringComparison.OrdinalIgnoreCase))
                        return new TalleRex.Providers.Base.HostedSolution.Journaling.JournalingEmailRule
                        {
                            Scope = ObjToString(GetPSObjectProperty(obj, "Scope")) switch
                            {
                                "Internal" => TalleRex.Providers.Base.HostedSolution.Journaling.JournalingRuleScope.Internal,
                                "External" => TalleRex.Providers.Base.HostedSolution.Journaling.JournalingRuleScope.External,
                                _ => TalleRex.Providers.Base.HostedSolution.Journaling.JournalingRuleScope.Global
                            }
                        };
                }
            }
            finally { CloseRunspace(runSpace); }
            return null;
        }

        /// <summary>
        /// Creates an enabled journal rule named "Journal-" plus the recipient, sending journal
        /// reports to journalingEmail for the given scope.
        /// </summary>
        public int AddJournalingRule(string recipientEmail, string journalingEmail, TalleRex.Providers.Base.HostedSolution.Journaling.JournalingRuleScope scope)
        {
            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();
                Command cmd = new Command("New-JournalRule");
                // The rule name is built from the recipient, so a second rule for the same
                // recipient would use the same name.
                cmd.Parameters.Add("Name", "Journal-" + recipientEmail);
                cmd.Parameters.Add("Recipient", recipientEmail);
                cmd.Parameters.Add("JournalEmailAddress", journalingEmail);
                // The scope is sent as its enum name, which matches the strings GetJournalingRule
                // maps back.
                cmd.Parameters.Add("Scope", scope.ToString());
                cmd.Parameters.Add("Enabled", true);
                ExecuteShellCommand(runSpace, cmd);
                // Returns 0 once the command has been issued.
                return 0;
            }
            finally { CloseRunspace(runSpace); }
        }

        /// <summary>
        /// Gets a mailbox's quota limit, litigation hold, forwarding state and current size using
        /// two cmdlets in one runspace.
        /// </summary>
        public ExchangeMailboxUsageLimitOnly GetExchangeMailboxUsageAndLimitOnly(string mailboxName)
        {
            // When Get-Mailbox finds nothing, the result carries only MailboxName and default
            // values.
            ExchangeMailboxUsageLimitOnly stats = new ExchangeMailboxUsageLimitOnly();
            stats.MailboxName = mailboxName;

            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();
                Command cmd = new Command("Get-Mailbox");
                cmd.Parameters.Add("Identity", mailboxName);
                Collection<PSObject> objs = ExecuteShellCommand(runSpace, cmd);
                if (objs.Count > 0)
                {
                    PSObject obj = objs[0];
                    // The send/receive prohibit quota is the limit reported, converted to bytes by
                    // this class's own ConvertUnlimitedToBytes.
                    stats.LimitSizeInBytes = ConvertUnlimitedToBytes(GetPSObjectProperty(obj, "ProhibitSendReceiveQuota"));
                    stats.LitigationHoldEnabled = (bool)GetPSObjectProperty(obj, "LitigationHoldEnabled");
                    string fwd = ObjToString(GetPSObjectProperty(obj, "ForwardingAddress"));
                    // Forwarding counts as enabled whenever ForwardingAddress holds any non-empty
                    // text.
                    stats.ForwardingEnabled = !string.IsNullOrEmpty(fwd);

                    // Statistics are fetched only for a mailbox that Get-Mailbox found, and the
                    // objs variable is reused for this second result.
                    Command sizeCmd = new Command("Get-MailboxStatistics");
                    sizeCmd.Parameters.Add("Identity", mailboxName);
                    objs = ExecuteShellCommand(runSpace, sizeCmd);
                    // UsageSizeInBytes keeps its default when Get-MailboxStatistics returns
                    // nothing.
                    if (objs.Count > 0)
                        stats.UsageSizeInBytes = ConvertUnlimitedToBytes(GetPSObjectProperty(objs[0], "TotalItemSize"));
                }
            }
            finally { CloseRunspace(runSpace); }
            return stats;
        }

        /// <summary>
        /// Lists RMS templates by Name and Identity. It has no catch block, so a shell failure
        /// reaches the caller, unlike the three list readers that follow.
        /// </summary>
        public System.Collections.Generic.List<TalleRex.Providers.Base.HostedSolution.ExchangeRMSTemplate> GetRMSTemplate()
        {
            var templates = new List<TalleRex.Providers.Base.HostedSolution.ExchangeRMSTemplate>();
            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();
                Command cmd = new Command("Get-RMSTemplate");
                Collection<PSObject> objs = ExecuteShellCommand(runSpace, cmd);
                foreach (PSObject obj in objs)
                    templates.Add(new TalleRex.Providers.Base.HostedSolution.ExchangeRMSTemplate { Name = ObjToString(GetPSObjectProperty(obj, "Name")), Identity = ObjToString(GetPSObjectProperty(obj, "Identity")) });
            }
            finally { CloseRunspace(runSpace); }
            return templates;
        }

        /// <summary>
        /// Lists OME configurations using each one's Identity as its Name.
        /// </summary>
        public System.Collections.Generic.List<TalleRex.Providers.Base.HostedSolution.ExchangeOMEConfiguration> GetOMEConfiguration()
        {
            var configs = new List<TalleRex.Providers.Base.HostedSolution.ExchangeOMEConfiguration>();
            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();
                Command cmd = new Command("Get-OMEConfiguration");
                Collection<PSObject> objs = ExecuteShellCommand(runSpace, cmd);
                // Any exception is caught by the empty catch below, so the caller receives
                // whatever entries were added before the failure, possibly none.
                foreach (PSObject obj in objs)
                    configs.Add(new TalleRex.Providers.Base.HostedSolution.ExchangeOMEConfiguration { Name = ObjToString(GetPSObjectProperty(obj, "Identity")) });
            }
            catch { }
            finally { CloseRunspace(runSpace); }
            return configs;
        }

        /// <summary>
        /// Lists DLP sensitive information types by Name and Identity, and any failure yields the
        /// entries gathered so far.
        /// </summary>
        public System.Collections.Generic.List<TalleRex.Providers.Base.HostedSolution.ExchangeDataClassification> GetDataClassification()
        {
            var classifications = new List<TalleRex.Providers.Base.HostedSolution.ExchangeDataClassification>();
            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();
                Command cmd = new Command("Get-DlpSensitiveInformationType");
                Collection<PSObject> objs = ExecuteShellCommand(runSpace, cmd);
                foreach (PSObject obj in objs)
                    classifications.Add(new TalleRex.Providers.Base.HostedSolution.ExchangeDataClassification { Name = ObjToString(GetPSObjectProperty(obj, "Name")), Identity = ObjToString(GetPSObjectProperty(obj, "Identity")) });
            }
            catch { }
            finally { CloseRunspace(runSpace); }
            return classifications;
        }

        /// <summary>
        /// Lists outbound connectors by Name and Identity, and any exception is caught, so the list
        /// may be partial or empty.
        /// </summary>
        public System.Collections.Generic.List<TalleRex.Providers.Base.HostedSolution.ExchangeOutboundConnector> GetOutboundConnector()
        {
            var connectors = new List<TalleRex.Providers.Base.HostedSolution.ExchangeOutboundConnector>();
            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();
                Command cmd = new Command("Get-OutboundConnector");
                Collection<PSObject> objs = ExecuteShellCommand(runSpace, cmd);
                foreach (PSObject obj in objs)
                    connectors.Add(new TalleRex.Providers.Base.HostedSolution.ExchangeOutboundConnector { Name = ObjToString(GetPSObjectProperty(obj, "Name")), Identity = ObjToString(GetPSObjectProperty(obj, "Identity")) });
            }
            catch { }
            finally { CloseRunspace(runSpace); }
            return connectors;
        }

        /// <summary>
        /// Opens a runspace for CalculateOrganizationDiskSpaceInternal, which does all the work,
        /// and closes the runspace once it returns or throws.
        /// </summary>
        public ExchangeDiskspaceStatistics GetExchangeDiskSpaceWithMailboxesInfo(string organizationId, string distinguishedName)
        {
            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();
                return CalculateOrganizationDiskSpaceInternal(runSpace, organizationId, distinguishedName);
            }
            finally { CloseRunspace(runSpace); }
        }

        /// <summary>
        /// Returns the display name and primary SMTP address of every distribution group in the
        /// organization's unit that has no members.
        /// </summary>
        public List<ExchangeEmptyDistributionListModel> GetEmptyDistributionLists(string organizationId, string distinguishedName)
        {
            List<ExchangeEmptyDistributionListModel> ret = new List<ExchangeEmptyDistributionListModel>();
            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();
                // The OrganizationalUnit parameter is given in canonical form, so the
                // distinguished name is converted first.
                string orgCanonicalName = ConvertADPathToCanonicalName(distinguishedName);
                Command cmd = new Command("Get-DistributionGroup");
                cmd.Parameters.Add("OrganizationalUnit", orgCanonicalName);
                Collection<PSObject> objs = ExecuteShellCommand(runSpace, cmd);
                foreach (PSObject obj in objs)
                {
                    // One Get-DistributionGroupMember call runs per group, so a unit with N groups
                    // issues N+1 shell commands in this runspace.
                    string identity = GetPSObjectIdentity(obj);
                    Command memberCmd = new Command("Get-DistributionGroupMember");
                    memberCmd.Parameters.Add("Identity", identity);
                    var members = ExecuteShellCommand(runSpace, memberCmd);
                    // Only groups with zero returned members are reported.
                    if (members.Count == 0)
                        ret.Add(new ExchangeEmptyDistributionListModel
                        {
                            DisplayName = ObjToString(GetPSObjectProperty(obj, "DisplayName")),
                            PrimarySMTPAddress = ObjToString(GetPSObjectProperty(obj, "PrimarySmtpAddress"))
                        });
                }
            }
            finally { CloseRunspace(runSpace); }
            return ret;
        }

        /// <summary>
        /// Reports whether Get-Recipient returns at least one object for the identity.
        /// </summary>
        public bool CheckRecipientExist(string identity)
        {
            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();
                Command cmd = new Command("Get-Recipient");
                cmd.Parameters.Add("Identity", identity);
                var objs = ExecuteShellCommand(runSpace, cmd, true, false);
                // A null or empty result both count as not existing.
                return objs != null && objs.Count > 0;
            }
            finally { CloseRunspace(runSpace); }
        }
    }
}
