/*
 * Runs Exchange management cmdlets through PowerShell runspaces to manage per-organization email
 * disclaimers, build and tear down a hosted organization's Exchange objects, and handle storage
 * quotas, mailbox statistics and accepted domains. Nearly every public method opens its own
 * runspace, issues commands through the shared helpers, and closes the runspace in a finally
 * block, so no runspace outlives a call. Disclaimers pair a hidden distribution group with a
 * transport rule of the same organization-suffixed name, and membership in that group decides
 * which senders get the disclaimer. The organization setup methods register each object they
 * create with an ExchangeTransaction and roll it back when a later step throws. The identifiers
 * those methods return are the values CreateOrganizationAddressBookPolicy takes.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Management.Automation;
using System.Management.Automation.Runspaces;

using TalleRex.Base;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.Common;

namespace TalleRex.Providers.HostedSolution
{
    public partial class ExchangeSE : HostingServiceProviderBase, IExchangeServer
    {
        /// <summary>
        /// Adds a member to a disclaimer's organization-scoped group. The first time it is called
        /// for a disclaimer and organization, it builds that group and its scoped rule from the
        /// unscoped transport rule named `name`, copying its HTML text. It places the group in the
        /// member's organizational unit. It returns the provisioning status (1 when something was
        /// created or replaced, otherwise 0), so it returns 0 when the scoped group already exists.
        /// </summary>
        public int AddDisclamerMember(string name, string member, string organizationId)
        {
            ExchangeLog.LogStart("AddDisclamerMember");

            Runspace runSpace = null;
            int  requistionStatus = 0;

            try
            {
                runSpace = OpenRunspace();

                // For name "Legal" and organization "org1" this is "Legal_org1", which names both
                // the group and the scoped transport rule.
                string disclaimerObjectName = GetDisclaimerObjectName(name, organizationId);
                PSObject existingGroup = FindDisclaimerGroup(runSpace, disclaimerObjectName);

                // Provisioning runs only when the scoped group is absent. If the group exists, its
                // rule is assumed to be in place and only the membership change below is made.
                if (existingGroup == null)
                {
                    // The unscoped rule is the source of the disclaimer text. Without it there is
                    // nothing to copy, so the call stops before any object is created.
                    PSObject rule = FindTransportRule(runSpace, name)
                        ?? throw new Exception($"Disclaimer '{name}' was not found on the Exchange server");

                    // The Safe accessor is used because the rule may not carry this property. A
                    // null result is turned into an empty string when it is passed on.
                    string disclaimerText = ObjToString(GetPSObjectPropertySafe(rule, "ApplyHtmlDisclaimerText"));
                    // The new group is created in the same organizational unit as the recipient
                    // being added. When no OU string comes back, the call throws before anything
                    // is provisioned.
                    string ouName = ObjToString(GetPSObjectPropertySafe(GetRecipient(runSpace, member), "OrganizationalUnit"))
                        ?? throw new Exception($"Recipient '{member}' was not found");

                    requistionStatus = ProvisionDisclaimer(runSpace, ouName, name, disclaimerText ?? string.Empty, organizationId);
                }

                Command cmd = new Command("Add-DistributionGroupMember");
                cmd.Parameters.Add("Identity", disclaimerObjectName);
                cmd.Parameters.Add("Member", member);
                cmd.Parameters.Add("BypassSecurityGroupManagerCheck", true);
                // Errors whose id contains "MemberAlreadyExistsException" (case-insensitive) are
                // dropped, so adding an existing member again succeeds instead of throwing.
                ExecuteShellCommandOrThrow(runSpace, cmd, "MemberAlreadyExistsException");
            }
            finally
            {
                // Runs on both success and failure, so the runspace is released even when
                // provisioning or the member add throws.
                CloseRunspace(runSpace);
            }

            ExchangeLog.LogEnd("AddDisclamerMember");
            return requistionStatus;
        }

        /// <summary>
        /// Renames up to three objects: the unscoped rule `name`, the scoped group, and the scoped
        /// rule. Each rename is attempted only if a lookup finds that object, so a disclaimer that
        /// was never provisioned just has its unscoped rule renamed. It always returns 0 when
        /// nothing throws.
        /// </summary>
        public int RenameDisclamer(string name, string newName, string organizationId)
        {
            ExchangeLog.LogStart("RenameDisclamer");

            Runspace runSpace = null;

            try
            {
                runSpace = OpenRunspace();

                // Both scoped names keep the same organization suffix. With organization "org1",
                // "Legal" to "Sales" turns "Legal_org1" into "Sales_org1".
                string oldObjectName = GetDisclaimerObjectName(name, organizationId);
                string newObjectName = GetDisclaimerObjectName(newName, organizationId);

                if (FindTransportRule(runSpace, name) != null)
                {
                    Command cmd = new Command("Set-TransportRule");
                    cmd.Parameters.Add("Identity", name);
                    cmd.Parameters.Add("Name", newName);
                    ExecuteShellCommandOrThrow(runSpace, cmd);
                }

                // The group's Name, DisplayName and Alias are all set to the new scoped name,
                // matching how ProvisionDisclaimer creates them.
                if (FindDisclaimerGroup(runSpace, oldObjectName) != null)
                {
                    Command cmd = new Command("Set-DistributionGroup");
                    cmd.Parameters.Add("Identity", oldObjectName);
                    cmd.Parameters.Add("Name", newObjectName);
                    cmd.Parameters.Add("DisplayName", newObjectName);
                    cmd.Parameters.Add("Alias", newObjectName);
                    cmd.Parameters.Add("BypassSecurityGroupManagerCheck", true);
                    ExecuteShellCommandOrThrow(runSpace, cmd);
                }

                // The scoped rule is looked up by its old name after the group rename, so this
                // step renames only the rule and not its FromMemberOf condition.
                if (FindTransportRule(runSpace, oldObjectName) != null)
                {
                    Command cmd = new Command("Set-TransportRule");
                    cmd.Parameters.Add("Identity", oldObjectName);
                    cmd.Parameters.Add("Name", newObjectName);
                    ExecuteShellCommandOrThrow(runSpace, cmd);
                }
            }
            finally
            {
                CloseRunspace(runSpace);
            }

            ExchangeLog.LogEnd("RenameDisclamer");
            return 0;
        }

        /// <summary>
        /// Makes sure the scoped group exists and is hidden from address lists. It then creates or
        /// overwrites the scoped transport rule, which appends `text` as an HTML disclaimer to mail
        /// from group members. Last, it deletes the unscoped rule `name`. It returns 1 if it
        /// created the group or removed the unscoped rule, else 0.
        /// </summary>
        private int ProvisionDisclaimer(Runspace runSpace, string ouName, string name, string text, string organizationId)
        {
            string disclaimerObjectName = GetDisclaimerObjectName(name, organizationId);
            int requistionStatus = 0;

            // This lookup result is reused below. After a create it stays null, which the
            // hidden-flag check relies on.
            PSObject distributionGroup = FindDisclaimerGroup(runSpace, disclaimerObjectName);
            if (distributionGroup == null)
            {
                Command create = new Command("New-DistributionGroup");
                create.Parameters.Add("Name", disclaimerObjectName);
                create.Parameters.Add("DisplayName", disclaimerObjectName);
                create.Parameters.Add("Alias", disclaimerObjectName);
                create.Parameters.Add("OrganizationalUnit", ouName);
                ExecuteShellCommandOrThrow(runSpace, create);

                requistionStatus = 1;
            }

            // A freshly created group always gets the hidden flag set, because distributionGroup
            // is still null. An existing group is updated only when the flag is currently false.
            if (distributionGroup == null || !GetBoolProp(distributionGroup, "HiddenFromAddressListsEnabled"))
            {
                Command set = new Command("Set-DistributionGroup");
                set.Parameters.Add("Identity", disclaimerObjectName);
                set.Parameters.Add("HiddenFromAddressListsEnabled", true);
                set.Parameters.Add("BypassSecurityGroupManagerCheck", true);
                ExecuteShellCommandOrThrow(runSpace, set);
            }

            Command transportCmd;
            // Set-TransportRule and New-TransportRule share the condition and action parameters
            // added below. Re-provisioning therefore overwrites an existing scoped rule's sender
            // group, location, text and fallback action.
            if (FindTransportRule(runSpace, disclaimerObjectName) != null)
            {
                transportCmd = new Command("Set-TransportRule");
                transportCmd.Parameters.Add("Identity", disclaimerObjectName);
            }
            else
            {
                transportCmd = new Command("New-TransportRule");
                transportCmd.Parameters.Add("Name", disclaimerObjectName);
                transportCmd.Parameters.Add("Enabled", true);
            }

            transportCmd.Parameters.Add("FromMemberOf", disclaimerObjectName);
            transportCmd.Parameters.Add("ApplyHtmlDisclaimerLocation", "Append");
            transportCmd.Parameters.Add("ApplyHtmlDisclaimerText", text);
            // "Wrap" is the fallback when the disclaimer cannot be inserted into a message
            // directly.
            transportCmd.Parameters.Add("ApplyHtmlDisclaimerFallbackAction", "Wrap");
            ExecuteShellCommandOrThrow(runSpace, transportCmd);

            // The unscoped rule is removed only after the scoped rule has been written. A failure
            // above leaves the original rule, and its text, in place.
            if (FindTransportRule(runSpace, name) != null)
            {
                RemoveTransportRule(runSpace, name);
                requistionStatus = 1;
            }

            return requistionStatus;
        }

        /// <summary>
        /// Builds "&lt;name&gt;_&lt;organizationId&gt;" and shortens `name` so the result fits
        /// ExchangeObjectNameMaxLength. With a limit of 64 and a 10-character id, names are cut to
        /// 53 characters: 53 + 1 + 10 = 64. Math.Max keeps at least one character of the name, so a
        /// very long organization id can push the result past the limit.
        /// </summary>
        private static string GetDisclaimerObjectName(string name, string organizationId)
        {
            int maxNameLength = Math.Max(1, ExchangeObjectNameMaxLength - organizationId.Length - 1);
            string safeName = name.Length > maxNameLength ? name.Substring(0, maxNameLength) : name;

            return $"{safeName}_{organizationId}";
        }

        /// <summary>
        /// Returns the first group matching the identity, or null when the command yields no
        /// objects.
        /// </summary>
        private PSObject FindDisclaimerGroup(Runspace runSpace, string objectName)
        {
            Command cmd = new Command("Get-DistributionGroup");
            cmd.Parameters.Add("Identity", objectName);
            Collection<PSObject> results = ExecuteShellCommand(runSpace, cmd, true, false);

            return results.Count > 0 ? results[0] : null;
        }

        /// <summary>
        /// Returns the first transport rule matching the identity, or null when none is returned.
        /// </summary>
        private PSObject FindTransportRule(Runspace runSpace, string ruleName)
        {
            Command cmd = new Command("Get-TransportRule");
            cmd.Parameters.Add("Identity", ruleName);
            Collection<PSObject> results = ExecuteShellCommand(runSpace, cmd, true, false);

            return results.Count > 0 ? results[0] : null;
        }

        /// <summary>
        /// Returns the first recipient matching the identity, or null when none is returned.
        /// </summary>
        private PSObject GetRecipient(Runspace runSpace, string identity)
        {
            Command cmd = new Command("Get-Recipient");
            cmd.Parameters.Add("Identity", identity);
            Collection<PSObject> results = ExecuteShellCommand(runSpace, cmd, true, false);

            return results.Count > 0 ? results[0] : null;
        }

        /// <summary>
        /// Removes the rule only when a lookup finds it, so asking to remove a missing rule does
        /// nothing.
        /// </summary>
        private void RemoveTransportRuleIfExists(Runspace runSpace, string ruleName)
        {
            if (FindTransportRule(runSpace, ruleName) != null)
            {
                RemoveTransportRule(runSpace, ruleName);
            }
        }

        /// <summary>
        /// Runs a command, collects its errors, and throws through ThrowIfShellErrors for whatever
        /// errors remain. When ignoredErrorId is given, it first drops every error whose id
        /// contains that text, compared case-insensitively, which lets callers treat some
        /// duplicates as success.
        /// </summary>
        private void ExecuteShellCommandOrThrow(Runspace runSpace, Command cmd, string ignoredErrorId = null)
        {
            ExecuteShellCommand(runSpace, cmd, out object[] errors);

            if (ignoredErrorId != null)
            {
                errors = errors
                    .Where(e => !GetShellErrorId(e).Contains(ignoredErrorId, StringComparison.OrdinalIgnoreCase))
                    .ToArray();
            }

            ThrowIfShellErrors(true, errors);
        }

        /// <summary>
        /// Mail-enables the organization's security group and creates its global address list,
        /// address list, rooms address list and ActiveSync policy, in that order. Each object is
        /// registered with the transaction right after it is created. If a later step, including
        /// the Update call that follows a create, throws, RollbackTransaction can undo the objects
        /// made so far. The returned Organization carries the group and list identifiers but not
        /// the ActiveSync policy id.
        /// </summary>
        public Organization ExtendToExchangeOrganization(string organizationId, string securityGroup, bool IsConsumer)
        {
            Organization exchangeOrg = new Organization();
            ExchangeLog.LogStart("ExtendToExchangeOrganization");
            ExchangeTransaction transaction = StartTransaction();
            Runspace runSpace = null;

            try
            {
                ExchangeLog.LogInfo("Parameters: organizationId={0}, securityGroup={1}, PrimaryDC={2}",
                    organizationId, securityGroup, PrimaryDomainController);

                string securityGroupPath = AddADPrefix(securityGroup);
                // Waits until the security group is visible on Exchange's domain controller before
                // any Exchange command uses it. A timeout throws here, with nothing yet registered
                // for rollback.
                WaitForAdObjectOnExchangeDc(securityGroupPath, "Security group", GetAdReplicationDeadline());

                runSpace = OpenRunspace();

                // The group is registered right after mail-enabling, so a failure in
                // UpdateSecurityDistributionGroup still rolls the mail-enabling back.
                string sgId = EnableMailSecurityDistributionGroup(runSpace, securityGroup, organizationId);
                transaction.RegisterMailEnabledDistributionGroup(securityGroup);

                UpdateSecurityDistributionGroup(runSpace, sgId, organizationId, IsConsumer);
                exchangeOrg.SecurityGroup = sgId;

                string galId = CreateGlobalAddressList(runSpace, organizationId);
                transaction.RegisterNewGlobalAddressList(galId);

                // The global address list and address list are filtered against the group's AD
                // path, not the identity returned by Exchange.
                UpdateGlobalAddressList(runSpace, galId, securityGroupPath);
                exchangeOrg.GlobalAddressList = galId;

                string abId = CreateAddressList(runSpace, organizationId);
                transaction.RegisterNewAddressList(abId);

                UpdateAddressList(runSpace, abId, securityGroupPath);
                exchangeOrg.AddressList = abId;

                string roomId = CreateRoomsAddressList(runSpace, organizationId);
                transaction.RegisterNewRoomsAddressList(roomId);

                exchangeOrg.RoomsAddressList = roomId;

                string policyId = CreateActiveSyncPolicy(runSpace, organizationId);
                transaction.RegisterNewActiveSyncPolicy(policyId);
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError("ExtendToExchangeOrganization", ex);
                // Rollback runs before the rethrow. The bare throw keeps the original exception
                // and stack trace for the caller.
                RollbackTransaction(transaction);
                throw;
            }
            finally
            {
                CloseRunspace(runSpace);
            }

            ExchangeLog.LogEnd("ExtendToExchangeOrganization");
            return exchangeOrg;
        }

        /// <summary>
        /// A positive ProviderSettings value wins. A missing, zero or negative setting falls back
        /// to DefaultAdReplicationWaitSeconds.
        /// </summary>
        private int GetAdReplicationWaitSeconds()
        {
            int configured = ProviderSettings.GetInt("ADReplicationWaitSeconds");
            return configured > 0 ? configured : DefaultAdReplicationWaitSeconds;
        }

        private DateTime GetAdReplicationDeadline()
        {
            // The deadline is taken from UTC so local clock shifts do not stretch or shorten the
            // wait.
            return DateTime.UtcNow.AddSeconds(GetAdReplicationWaitSeconds());
        }

        /// <summary>
        /// Polls the directory through AdController until the object exists or the deadline passes,
        /// sleeping AdReplicationPollIntervalMs between probes. A timeout throws. Three read errors
        /// in a row end the wait with a warning and let the caller continue without confirmation.
        /// </summary>
        private void WaitForAdObjectOnExchangeDc(string adObjectPath, string description, DateTime deadline)
        {
            bool waitedForConvergence = false;
            int readErrors = 0;

            while (true)
            {
                bool visible;
                try
                {
                    visible = AdController.Execute(adManager => adManager.AdObjectExists(adObjectPath));
                    // A successful read resets the error count, so only consecutive failures
                    // count. Error, error, success (not yet visible), error leaves the count at 1.
                    readErrors = 0;
                }
                catch (Exception ex)
                {
                    readErrors++;
                    // On the third straight failure, break leaves the loop and the method returns
                    // normally, skipping the deadline check.
                    if (readErrors >= 3)
                    {
                        ExchangeLog.LogWarning(
                            "Cannot verify that {0} has replicated to Exchange DC '{1}', continuing without the replication check. Path: {2}. Error: {3}",
                            description, PrimaryDomainController, adObjectPath, ex.Message);
                        break;
                    }
                    ExchangeLog.LogWarning("Replication check for {0} failed, will retry: {1}", adObjectPath, ex.Message);
                    // A failed read counts as not visible, so the deadline check below can still
                    // throw after one or two errors.
                    visible = false;
                }

                if (visible)
                {
                    // The log message differs depending on whether any sleep happened before the
                    // object appeared.
                    if (waitedForConvergence)
                    {
                        ExchangeLog.LogInfo(
                            "{0} became visible on Exchange DC '{1}' after waiting for replication: {2}",
                            description, PrimaryDomainController, adObjectPath);
                    }
                    else
                    {
                        ExchangeLog.LogInfo(
                            "{0} verified on Exchange DC '{1}': {2}",
                            description, PrimaryDomainController, adObjectPath);
                    }
                    return;
                }

                // The deadline is checked only after a probe, so the object is always checked at
                // least once, even when the deadline has already passed.
                if (DateTime.UtcNow >= deadline)
                {
                    throw new Exception(
                        $"{description} did not replicate to the Exchange domain controller '{PrimaryDomainController}' " +
                        $"within {GetAdReplicationWaitSeconds()}s. Active Directory replication has not converged. " +
                        $"Path: {adObjectPath}");
                }

                waitedForConvergence = true;
                System.Threading.Thread.Sleep(AdReplicationPollIntervalMs);
            }
        }

        /// <summary>
        /// Repeats `action` while its exception looks like Exchange failing to resolve the
        /// organization OU, sleeping between attempts until the deadline. Any other exception
        /// propagates on the first throw, because the when filter does not catch it. After the
        /// deadline, the last OU error is wrapped as the inner exception, and the message includes
        /// the attempt count.
        /// </summary>
        private void RetryWhileExchangeCannotResolveOu(Action action, string description, DateTime deadline)
        {
            int attempt = 0;

            while (true)
            {
                attempt++;
                try
                {
                    action();
                    if (attempt > 1)
                    {
                        ExchangeLog.LogInfo("{0}: Exchange resolved the organization OU on attempt {1}.", description, attempt);
                    }
                    return;
                }
                catch (Exception ex) when (IsOrganizationalUnitNotFound(ex))
                {
                    if (DateTime.UtcNow >= deadline)
                    {
                        throw new Exception(
                            $"{description} failed: Exchange on domain controller '{PrimaryDomainController}' " +
                            $"still cannot resolve the organization OU after {attempt} attempt(s) within {GetAdReplicationWaitSeconds()}s. " +
                            $"Active Directory replication has not converged. Original error: {ex.Message}", ex);
                    }

                    // The warning is logged only on the first failed attempt, so long waits do not
                    // flood the log.
                    if (attempt == 1)
                    {
                        ExchangeLog.LogWarning(
                            "{0}: Exchange cannot resolve the organization OU yet ({1}), retrying until replication converges.",
                            description, ex.Message);
                    }
                    System.Threading.Thread.Sleep(AdReplicationPollIntervalMs);
                }
            }
        }

        /// <summary>
        /// Walks the exception and every InnerException and returns true if any message contains
        /// either marker phrase, ignoring case. Null or empty messages are skipped.
        /// </summary>
        private static bool IsOrganizationalUnitNotFound(Exception ex)
        {
            for (Exception current = ex; current != null; current = current.InnerException)
            {
                string message = current.Message;
                if (string.IsNullOrEmpty(message))
                    continue;

                if (message.IndexOf("find organizational unit", StringComparison.OrdinalIgnoreCase) >= 0 ||
                    message.IndexOf("no such object on the server", StringComparison.OrdinalIgnoreCase) >= 0)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Returns the identity of the first OAB virtual directory Exchange reports, or an empty
        /// string when there is none.
        /// </summary>
        public string GetOABVirtualDirectory()
        {
            ExchangeLog.LogStart("GetOABVirtualDirectory");
            Runspace runSpace = null;

            try
            {
                runSpace = OpenRunspace();

                Command cmd = new Command("Get-OabVirtualDirectory");
                Collection<PSObject> results = ExecuteShellCommand(runSpace, cmd);

                if (results.Count > 0)
                {
                    return GetPSObjectIdentity(results[0]);
                }
            }
            finally
            {
                CloseRunspace(runSpace);
            }

            ExchangeLog.LogEnd("GetOABVirtualDirectory");
            return string.Empty;
        }

        /// <summary>
        /// Creates the organization's offline address book in the given virtual directory and
        /// registers it for rollback. It then scopes the book to the security group's AD path. An
        /// update failure rolls back the newly created book.
        /// </summary>
        public Organization CreateOrganizationOfflineAddressBook(string organizationId, string securityGroup, string oabVirtualDir)
        {
            Organization exchangeOrg = new Organization();
            ExchangeLog.LogStart("CreateOrganizationOfflineAddressBook");
            ExchangeTransaction transaction = StartTransaction();
            Runspace runSpace = null;

            try
            {
                runSpace = OpenRunspace();

                string sgObjectPath = AddADPrefix(securityGroup);

                string oabId = CreateOfflineAddressBook(runSpace, organizationId, oabVirtualDir);
                transaction.RegisterNewOfflineAddressBook(oabId);

                UpdateOfflineAddressBook(runSpace, oabId, sgObjectPath);
                exchangeOrg.OfflineAddressBook = oabId;
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError("CreateOrganizationOfflineAddressBook", ex);
                RollbackTransaction(transaction);
                throw;
            }
            finally
            {
                CloseRunspace(runSpace);
            }

            ExchangeLog.LogEnd("CreateOrganizationOfflineAddressBook");
            return exchangeOrg;
        }

        /// <summary>
        /// Creates the organization's address book policy from the four list identifiers, or reuses
        /// a policy that already has the generated name. The call is idempotent. The resulting DN
        /// is registered with the transaction in either case.
        /// </summary>
        public Organization CreateOrganizationAddressBookPolicy(string organizationId, string gal, string addressBook, string roomList, string oab)
        {
            Organization exchangeOrg = new Organization();
            ExchangeLog.LogStart("CreateOrganizationAddressBookPolicy");
            ExchangeTransaction transaction = StartTransaction();
            Runspace runSpace = null;

            try
            {
                runSpace = OpenRunspace();

                string policyName = GetAddressBookPolicyName(organizationId);

                Command getPolicy = new Command("Get-AddressBookPolicy");
                getPolicy.Parameters.Add("Identity", policyName);
                Collection<PSObject> existingPolicies = ExecuteShellCommand(runSpace, getPolicy, true, false);

                // An existing policy is kept as it is and not compared against the lists passed
                // in. Only a warning records that it was reused.
                if (existingPolicies != null && existingPolicies.Count > 0)
                {
                    exchangeOrg.AddressBookPolicy = GetResultObjectDN(existingPolicies);
                    ExchangeLog.LogWarning("Address Book Policy '{0}' already exists", policyName);
                }
                else
                {
                    Command create = new Command("New-AddressBookPolicy");
                    create.Parameters.Add("Name", policyName);
                    create.Parameters.Add("AddressLists", addressBook);
                    create.Parameters.Add("GlobalAddressList", gal);
                    create.Parameters.Add("RoomList", roomList);
                    create.Parameters.Add("OfflineAddressBook", oab);

                    Collection<PSObject> results = ExecuteShellCommand(runSpace, create);
                    exchangeOrg.AddressBookPolicy = GetResultObjectDN(results);
                }

                transaction.RegisterNewAddressBookPolicy(exchangeOrg.AddressBookPolicy);
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError("CreateOrganizationAddressBookPolicy", ex);
                RollbackTransaction(transaction);
                throw;
            }
            finally
            {
                CloseRunspace(runSpace);
            }

            ExchangeLog.LogEnd("CreateOrganizationAddressBookPolicy");
            return exchangeOrg;
        }

        /// <summary>
        /// Asks Exchange to regenerate the given offline address book. The call has no result to
        /// return.
        /// </summary>
        public void UpdateOrganizationOfflineAddressBook(string id)
        {
            ExchangeLog.LogStart("UpdateOrganizationOfflineAddressBook");
            Runspace runSpace = null;

            try
            {
                runSpace = OpenRunspace();

                Command update = new Command("Update-OfflineAddressBook");
                update.Parameters.Add("Identity", id);
                ExecuteShellCommand(runSpace, update);
            }
            finally
            {
                CloseRunspace(runSpace);
            }

            ExchangeLog.LogEnd("UpdateOrganizationOfflineAddressBook");
        }

        /// <summary>
        /// Removes an organization's Exchange objects on a best-effort basis. Each step has its own
        /// try, so one failure does not stop the later steps. The return value is false if any
        /// mailbox, public folder, contact, distribution list, policy, address book or list step
        /// failed. Failures in public folder cleanup, ActiveSync policy, accepted domain or
        /// security group removal are only logged. Only a failure before the steps, such as opening
        /// the runspace, is rethrown.
        /// </summary>
        public bool DeleteOrganization(string organizationId, string distinguishedName,
            string globalAddressList, string addressList, string roomList,
            string offlineAddressBook, string securityGroup, string addressBookPolicy,
            List<ExchangeDomainName> acceptedDomains)
        {
            ExchangeLog.LogStart("DeleteOrganization");
            bool completeSuccess = true;
            Runspace runSpace = null;

            try
            {
                runSpace = OpenRunspace();

                // The OU's canonical name scopes the mailbox, contact and distribution list
                // queries below.
                string ouName = ConvertADPathToCanonicalName(distinguishedName);

                // Delete user mailboxes only (not resource/shared mailboxes yet)
                try
                {
                    DeleteOrganizationMailboxes(runSpace, ouName, true);
                }
                catch (Exception ex)
                {
                    completeSuccess = false;
                    ExchangeLog.LogError(ex);
                }

                // Delete resource/shared mailboxes after user mailboxes
                try
                {
                    DeleteOrganizationMailboxes(runSpace, ouName, false);
                }
                catch (Exception ex)
                {
                    completeSuccess = false;
                    ExchangeLog.LogError(ex);
                }

                // Delete public folder mailboxes
                try
                {
                    string mailPublicFolderMailboxName = ActiveDirectoryUtils.GetPublicFolderMailboxName(organizationId);
                    // The public folder steps run only when the organization's public folder
                    // mailbox is found in this OU.
                    Collection<PSObject> mailboxes = GetPublicFolderMailbox(runSpace, ouName, mailPublicFolderMailboxName, true);

                    if (mailboxes != null && mailboxes.Count > 0)
                    {
                        try
                        {
                            // For organization id "org1" this is the folder path "\org1", since
                            // the C# literal "\\" is one backslash.
                            string rootFolder = $"\\{organizationId}";
                            // Folders are mail-disabled recursively before the root folder is
                            // removed. A failure in either is logged but does not clear
                            // completeSuccess, and the mailbox removal below still runs.
                            DisableMailPublicFolderRecursiveInternal(runSpace, organizationId, rootFolder);
                            RemovePublicFolder(runSpace, mailPublicFolderMailboxName, rootFolder);
                        }
                        catch (Exception ex)
                        {
                            ExchangeLog.LogError(ex);
                        }

                        RemoveMailbox(runSpace, mailPublicFolderMailboxName, true, true);
                    }
                }
                catch (Exception ex)
                {
                    completeSuccess = false;
                    ExchangeLog.LogError(ex);
                }

                // Delete organization contacts
                try
                {
                    DeleteOrganizationContacts(runSpace, ouName);
                }
                catch (Exception ex)
                {
                    completeSuccess = false;
                    ExchangeLog.LogError(ex);
                }

                // Delete organization distribution lists
                try
                {
                    DeleteOrganizationDistributionLists(runSpace, ouName);
                }
                catch (Exception ex)
                {
                    completeSuccess = false;
                    ExchangeLog.LogError(ex);
                }

                // Delete mail address book policy
                try
                {
                    // The policy is removed before the offline address book and address lists it
                    // was created with. Each of these steps is skipped when its identifier is null
                    // or empty.
                    if (!string.IsNullOrEmpty(addressBookPolicy))
                    {
                        DeleteAddressBookPolicy(runSpace, addressBookPolicy, true);
                    }
                }
                catch (Exception ex)
                {
                    completeSuccess = false;
                    ExchangeLog.LogError(ex);
                }

                // Delete mail offline address book
                try
                {
                    if (!string.IsNullOrEmpty(offlineAddressBook))
                    {
                        DeleteOfflineAddressBook(runSpace, offlineAddressBook, true);
                    }
                }
                catch (Exception ex)
                {
                    completeSuccess = false;
                    ExchangeLog.LogError(ex);
                }

                // Delete address list
                try
                {
                    if (!string.IsNullOrEmpty(addressList))
                    {
                        DeleteAddressList(runSpace, addressList, true);
                    }
                }
                catch (Exception ex)
                {
                    completeSuccess = false;
                    ExchangeLog.LogError(ex);
                }

                // Delete rooms address list
                try
                {
                    if (!string.IsNullOrEmpty(roomList))
                    {
                        DeleteAddressList(runSpace, roomList, true);
                    }
                }
                catch (Exception ex)
                {
                    completeSuccess = false;
                    ExchangeLog.LogError(ex);
                }

                // Delete global address list
                try
                {
                    if (!string.IsNullOrEmpty(globalAddressList))
                    {
                        DeleteGlobalAddressList(runSpace, globalAddressList, true);
                    }
                }
                catch (Exception ex)
                {
                    completeSuccess = false;
                    ExchangeLog.LogError(ex);
                }

                // Remove ActiveSync policy
                try
                {
                    DeleteActiveSyncPolicy(runSpace, organizationId);
                }
                catch (Exception ex)
                {
                    ExchangeLog.LogError(ex);
                }

                // Remove accepted domains
                if (acceptedDomains != null)
                {
                    foreach (ExchangeDomainName domain in acceptedDomains)
                    {
                        try
                        {
                            RemoveAcceptedDomain(runSpace, domain.DomainName);
                        }
                        catch (Exception ex)
                        {
                            ExchangeLog.LogError(ex);
                        }
                    }
                }

                // Delete mail enabled distribution group
                try
                {
                    // The security group is mail-disabled last, after the mailboxes, lists and
                    // policies have been removed. A failure here is only logged.
                    DisableMailSecurityDistributionGroup(runSpace, securityGroup);
                }
                catch (Exception ex)
                {
                    ExchangeLog.LogError(ex);
                }
            }
            catch (Exception ex)
            {
                completeSuccess = false;
                ExchangeLog.LogError("DeleteOrganization", ex);
                // A failure before any per-step cleanup reaches the caller as an exception rather
                // than a false return.
                throw;
            }
            finally
            {
                CloseRunspace(runSpace);
            }

            ExchangeLog.LogEnd("DeleteOrganization");
            return completeSuccess;
        }

        /// <summary>
        /// Applies the same warning, send and send/receive quotas and deleted-item retention to
        /// each mailbox in the organization's OU, one Set-Mailbox call per mailbox. Mailboxes
        /// created later are not touched by this call.
        /// </summary>
        public void SetOrganizationStorageLimits(string organizationDistinguishedName, long issueWarningKB, long prohibitSendKB,
            long prohibitSendReceiveKB, int keepDeletedItemsDays)
        {
            ExchangeLog.LogStart("SetOrganizationStorageLimits");
            Runspace runSpace = null;

            try
            {
                runSpace = OpenRunspace();

                string ouPath = ConvertADPathToCanonicalName(organizationDistinguishedName);

                Command getMailboxes = new Command("Get-Mailbox");
                getMailboxes.Parameters.Add("OrganizationalUnit", ouPath);
                Collection<PSObject> mailboxes = ExecuteShellCommand(runSpace, getMailboxes);

                foreach (PSObject mailbox in mailboxes)
                {
                    string mailboxID = GetPSObjectIdentity(mailbox);

                    Command set = new Command("Set-Mailbox");
                    set.Parameters.Add("Identity", mailboxID);
                    set.Parameters.Add("IssueWarningQuota", ConvertKBToUnlimited(issueWarningKB));
                    set.Parameters.Add("ProhibitSendQuota", ConvertKBToUnlimited(prohibitSendKB));
                    set.Parameters.Add("ProhibitSendReceiveQuota", ConvertKBToUnlimited(prohibitSendReceiveKB));
                    // The day count is passed through ConvertDaysToEnhancedTimeSpan before it goes
                    // to Set-Mailbox.
                    set.Parameters.Add("RetainDeletedItemsFor", ConvertDaysToEnhancedTimeSpan(keepDeletedItemsDays));
                    ExecuteShellCommand(runSpace, set);
                }
            }
            finally
            {
                CloseRunspace(runSpace);
            }

            ExchangeLog.LogEnd("SetOrganizationStorageLimits");
        }

        /// <summary>
        /// Lists the mailboxes in the organization's OU and queries statistics for each one. It
        /// returns one entry per mailbox that returned statistics, and silently skips mailboxes
        /// whose statistics query returned nothing.
        /// </summary>
        public ExchangeItemStatistics[] GetMailboxesStatistics(string organizationDistinguishedName)
        {
            ExchangeLog.LogStart("GetMailboxesStatistics");
            List<ExchangeItemStatistics> stats = new List<ExchangeItemStatistics>();
            Runspace runSpace = null;

            try
            {
                runSpace = OpenRunspace();

                string ouPath = ConvertADPathToCanonicalName(organizationDistinguishedName);

                Command getMailboxes = new Command("Get-Mailbox");
                getMailboxes.Parameters.Add("OrganizationalUnit", ouPath);
                Collection<PSObject> mailboxes = ExecuteShellCommand(runSpace, getMailboxes);

                foreach (PSObject mailbox in mailboxes)
                {
                    string mailboxID = GetPSObjectIdentity(mailbox);

                    Command getStats = new Command("Get-MailboxStatistics");
                    getStats.Parameters.Add("Identity", mailboxID);
                    Collection<PSObject> mailboxStatsResult = ExecuteShellCommand(runSpace, getStats);

                    if (mailboxStatsResult.Count > 0)
                    {
                        PSObject mailboxStats = mailboxStatsResult[0];

                        ExchangeItemStatistics ei = new ExchangeItemStatistics();
                        // The direct casts throw if Exchange returns these properties with other
                        // types. For example, a DisplayName that is not a string, or an ItemCount
                        // that is not a uint, fails the whole call.
                        ei.ItemName = (string)GetPSObjectProperty(mailbox, "DisplayName");
                        // The size from ConvertUnlimitedToMB is narrowed to int by an explicit
                        // cast.
                        ei.TotalSizeMB = (int)ConvertUnlimitedToMB(GetPSObjectProperty(mailboxStats, "TotalItemSize"));
                        ei.TotalItems = ConvertNullableToInt32((uint?)GetPSObjectProperty(mailboxStats, "ItemCount"));
                        ei.LastAccessTime = ConvertNullableToDateTime((DateTime?)GetPSObjectPropertySafe(mailboxStats, "LastLogonTime"));
                        // A missing or null LastModificationTime becomes DateTime.MinValue, while
                        // LastLogonTime goes through ConvertNullableToDateTime.
                        ei.LastModificationTime = ((DateTime?)GetPSObjectPropertySafe(mailboxStats, "LastModificationTime")) ?? DateTime.MinValue;

                        stats.Add(ei);
                    }
                }
            }
            finally
            {
                CloseRunspace(runSpace);
            }

            ExchangeLog.LogEnd("GetMailboxesStatistics");
            return stats.ToArray();
        }

        /// <summary>
        /// Creates the accepted domain in a runspace of its own. Failures are logged under this
        /// method's name and rethrown.
        /// </summary>
        public void AddAcceptedDomain(string domain)
        {
            ExchangeLog.LogStart("AddAcceptedDomain");

            Runspace runSpace = null;

            try
            {
                runSpace = OpenRunspace();

                CreateAcceptedDomain(runSpace, domain);
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError("AddAcceptedDomain", ex);
                throw;
            }
            finally
            {
                CloseRunspace(runSpace);
            }

            ExchangeLog.LogEnd("AddAcceptedDomain");
        }

        public void DeleteAuthoritativeDomain(string domain)
        {
            // Delegates to DeleteAcceptedDomainHelper with null as the first argument and this
            // method's domain.
            DeleteAcceptedDomainHelper(null, domain);
        }

        /// <summary>
        /// Changes the accepted domain's type in a runspace of its own. Failures are logged and
        /// rethrown.
        /// </summary>
        public void ChangeAcceptedDomainType(string domain, ExchangeAcceptedDomainType domainType)
        {
            ExchangeLog.LogStart("ChangeAcceptedDomainType");

            Runspace runSpace = null;

            try
            {
                runSpace = OpenRunspace();

                SetAcceptedDomainType(runSpace, domain, domainType);
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError("ChangeAcceptedDomainType", ex);
                throw;
            }
            finally
            {
                CloseRunspace(runSpace);
            }

            ExchangeLog.LogEnd("ChangeAcceptedDomainType");
        }

        /// <summary>
        /// Returns the names of accepted domains whose DomainType text is exactly "Authoritative",
        /// compared case-sensitively. It returns an empty array when there are none.
        /// </summary>
        public string[] GetAuthoritativeDomains()
        {
            ExchangeLog.LogStart("GetAuthoritativeDomains");

            Runspace runSpace = null;

            try
            {
                runSpace = OpenRunspace();

                Command cmd = new Command("Get-AcceptedDomain");
                Collection<PSObject> results = ExecuteShellCommand(runSpace, cmd);

                string[] domains = results
                    .Where(obj => ObjToString(GetPSObjectProperty(obj, "DomainType")) == "Authoritative")
                    .Select(obj => ObjToString(GetPSObjectProperty(obj, "DomainName")))
                    .ToArray();

                // LogEnd runs before the return, so it is written only on success. The finally
                // block still closes the runspace afterwards.
                ExchangeLog.LogEnd("GetAuthoritativeDomains");
                return domains;
            }
            finally
            {
                CloseRunspace(runSpace);
            }
        }
    }
}
