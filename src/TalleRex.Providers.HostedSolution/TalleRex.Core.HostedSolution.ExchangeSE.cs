/*
 * Reads and updates Exchange recipient settings by running PowerShell cmdlets such as Get-Mailbox,
 * Set-Mailbox, Get-CalendarProcessing and Set-DynamicDistributionGroup inside a runspace. A few
 * methods also write to or read from Active Directory through AdController, using a distinguished
 * name taken from the mailbox object. Each public method opens its own runspace with OpenRunspace,
 * runs one or more commands through ExecuteShellCommand, copies PSObject properties onto a result
 * object, and closes the runspace in a finally block. Most getters index the first result with
 * [0], so they throw when the recipient is missing. GetExistsMailboxes and
 * GetDynamicDistributionGroupEmailOptions instead turn failures into omission or a null result.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Management.Automation.Runspaces;
using System.Text;
using Microsoft.Extensions.Configuration;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.HostedSolution.Helpers;
using System.DirectoryServices;
using System.Management.Automation;
using System.Security.AccessControl;
using System.Security.Principal;
using System.Runtime.InteropServices;

namespace TalleRex.Providers.HostedSolution
{
    public partial class ExchangeSE : HostingServiceProviderBase, IExchangeServer
    {
        #region Dynamic Distribution Groups - Email Options

        /// <summary>
        /// Returns null in two cases: when no group matches identity, and when any step throws,
        /// because the catch logs the error and returns null. Callers therefore get the same value
        /// for "not found" and "failed".
        /// </summary>
        public ExchangeDynamicDistributionGroupEmailOptions GetDynamicDistributionGroupEmailOptions(string identity)
        {
            ExchangeLog.LogStart("GetDynamicDistributionGroupEmailOptions");

            // Declared outside the try so the finally block can close it; if OpenRunspace throws,
            // CloseRunspace is called with the still-null variable.
            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();
                Command cmd = new Command("Get-DynamicDistributionGroup");
                cmd.Parameters.Add("Identity", identity);
                // Only the first matching group is used; FirstOrDefault yields null on an empty
                // result, which the next line turns into a null return.
                var group = ExecuteShellCommand(runSpace, cmd).FirstOrDefault();
                if (group == null) return null;

                // primary address
                string primaryEmail = group.GetString("PrimarySmtpAddress");

                // all email addresses
                List<ExchangeEmailAddress> emailAddresses = PsObjectHelper.ParseEmailAddresses(GetPSObjectPropertySafe(group, "EmailAddresses"));

                // One entry is built per parsed address. Primary is set by comparing against
                // PrimarySmtpAddress ignoring case, so two spellings that differ only in letter
                // case still mark that entry as primary.
                var emails = new List<ExchangeDynamicDistributionGroupEmail>();
                foreach (ExchangeEmailAddress email in emailAddresses)
                {
                    emails.Add(new ExchangeDynamicDistributionGroupEmail
                    {
                        Email = email.Email,
                        Primary = String.Equals(email.Email, primaryEmail, StringComparison.OrdinalIgnoreCase)
                    });
                }
                // Fallback for when EmailAddresses parses to nothing but the group still has a
                // primary SMTP address. The result then lists that single address as primary
                // instead of coming back empty.
                if (emails.Count == 0 && !String.IsNullOrEmpty(primaryEmail))
                {
                    emails.Add(new ExchangeDynamicDistributionGroupEmail { Email = primaryEmail, Primary = true });
                }

                // Id comes from the Guid property, and UpdateDynamicDistributionGroupEmailOptions
                // looks the group up again by this Id's string form, so the two methods round-trip
                // through it.
                return new ExchangeDynamicDistributionGroupEmailOptions
                {
                    Id = group.GetGuid("Guid"),
                    DisplayName = group.GetString("DisplayName"),
                    EmailAddresses = emails
                };
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError("GetDynamicDistributionGroupEmailOptions", ex);
                return null;
            }
            finally
            {
                CloseRunspace(runSpace);
                ExchangeLog.LogEnd("GetDynamicDistributionGroupEmailOptions");
            }
        }

        /// <summary>
        /// Returns false only when no group matches group.Id. Unlike the getter, any exception is
        /// logged and then rethrown, so callers see failures. The runspace is still closed in the
        /// finally block.
        /// </summary>
        public bool UpdateDynamicDistributionGroupEmailOptions(ExchangeDynamicDistributionGroupEmailOptions group)
        {
            ExchangeLog.LogStart("UpdateDynamicDistributionGroupEmailOptions");

            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();
                Command cmd = new Command("Get-DynamicDistributionGroup");
                cmd.Parameters.Add("Identity", group.Id.ToString());
                var existingGroup = ExecuteShellCommand(runSpace, cmd).FirstOrDefault();
                if (existingGroup == null) return false;

                // A null EmailAddresses is treated as an empty list. The first entry flagged
                // Primary becomes primaryEmail, or String.Empty when none is flagged. The group's
                // current EmailAddresses, the requested addresses and that primary value are then
                // passed to PsObjectHelper.BuildEmailAddressHashtable, and its result is what gets
                // sent.
                var emails = group.EmailAddresses ?? new List<ExchangeDynamicDistributionGroupEmail>();

                // find primary address
                string primaryEmail = emails.Where(x => x.Primary).Select(x => x.Email).FirstOrDefault() ?? String.Empty;

                // Get existing addresses
                var addressesToUpdate = PsObjectHelper.BuildEmailAddressHashtable(GetPSObjectPropertySafe(existingGroup, "EmailAddresses"), emails.Select(e => e.Email).ToArray(), primaryEmail);

                // set new options.
                if (addressesToUpdate.Count > 0)
                {
                    // Set-DynamicDistributionGroup runs only when the built hashtable has entries;
                    // with zero entries the method returns true without issuing a change.
                    Command cmdSet = new Command("Set-DynamicDistributionGroup");
                    cmdSet.Parameters.Add("Identity", group.Id.ToString());
                    // Confirm is set to false so the cmdlet does not wait for an interactive
                    // confirmation inside the runspace.
                    cmdSet.Parameters.Add("Confirm", false);
                    cmdSet.Parameters.Add("EmailAddresses", addressesToUpdate);

                    // Errors come back through the out array instead of as an exception. Any
                    // entries are joined with ". " into one exception message; for example, errors
                    // "A" and "B" give "A. B". The catch block logs and rethrows it.
                    object[] errors;
                    ExecuteShellCommand(runSpace, cmdSet, out errors);

                    if (errors.Length > 0)
                    {
                        throw new Exception(String.Join(". ", errors.Select(e => e.ToString())));
                    }
                }

                return true;
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError("UpdateDynamicDistributionGroupEmailOptions", ex);
                // A bare throw rethrows the original exception with its stack trace after it has
                // been logged.
                throw;
            }
            finally
            {
                CloseRunspace(runSpace);
                ExchangeLog.LogEnd("UpdateDynamicDistributionGroupEmailOptions");
            }
        }

        /// <summary>
        /// Reads the multi-valued property named propertyName from the group and resolves each
        /// element's string form through GetExchangeAccount on the caller's open runspace. Entries
        /// that resolve to null are dropped, and the remaining ones keep the property's order.
        /// </summary>
        private List<ExchangeAccount> GetDynamicDistributionGroupAccounts(Runspace runSpace, PSObject group, string propertyName)
        {
            List<ExchangeAccount> ret = new List<ExchangeAccount>();
            foreach (object id in UnwrapPsObjectToList(GetPSObjectProperty(group, propertyName)))
            {
                ExchangeAccount acc = GetExchangeAccount(runSpace, id.ToString());
                if (acc != null)
                {
                    ret.Add(acc);
                }
            }
            return ret;
        }

        #endregion

        /// <summary>
        /// Combines three sources: Get-Mailbox for mailbox flags and identity, Get-User for contact
        /// and organisation fields, and an Active Directory entry for the manager. There is no
        /// catch, so a missing mailbox or user (the [0] index) or a failed cast propagates to the
        /// caller. The runspace is still closed either way.
        /// </summary>
        public ExchangeMailbox GetMailboxGeneralSettings(string accountName)
        {
            ExchangeLog.LogStart("GetMailboxGeneralSettings");

            // AccountName is preset to the input but is overwritten once the mailbox is read.
            ExchangeMailbox result = new ExchangeMailbox();
            result.AccountName = accountName;

            // get settings
            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();

                // getting Mailbox
                PSObject accountObj = GetMailboxObject(runSpace, accountName)[0];

                result.DisplayName = (string)GetPSObjectProperty(accountObj, "DisplayName");
                // Direct casts such as (bool) and (string) require the property to hold exactly
                // that type. AccountDisabled, LitigationHoldEnabled and ArchiveState are read
                // through GetPSObjectPropertySafe and defaulted when null.
                result.HideFromAddressBook = (bool)GetPSObjectProperty(accountObj, "HiddenFromAddressListsEnabled");
                result.Disabled = (bool)(GetPSObjectPropertySafe(accountObj, "AccountDisabled") ?? false);
                result.AccountName = AdController.Execute(a => a.GetNETBIOSDomainName()) + "\\" + (string)GetPSObjectProperty(accountObj, "SamAccountName");
                // The as-cast yields null instead of throwing if the DN is not a string. The DN is
                // kept for the directory lookup used to resolve the manager.
                string accountDName = GetPSObjectProperty(accountObj, "DistinguishedName") as string;

                result.ExchangeGuid = ObjToString(GetPSObjectProperty(accountObj, "ExchangeGuid"));

                // getting User
                Command cmd = new Command("Get-User");
                cmd.Parameters.Add("Identity", accountName);
                // Get-User is queried with the caller's accountName, not the resolved
                // SamAccountName; [0] throws if no user is returned.
                PSObject userObj = ExecuteShellCommand(runSpace, cmd)[0];

                result.FirstName = (string)GetPSObjectProperty(userObj, "FirstName");
                result.Initials = (string)GetPSObjectProperty(userObj, "Initials");
                result.LastName = (string)GetPSObjectProperty(userObj, "LastName");

                result.Address = (string)GetPSObjectProperty(userObj, "StreetAddress");
                result.City = (string)GetPSObjectProperty(userObj, "City");
                result.State = (string)GetPSObjectProperty(userObj, "StateOrProvince");
                result.Zip = (string)GetPSObjectProperty(userObj, "PostalCode");
                result.Country = CountryInfoToString(GetPSObjectProperty(userObj, "CountryOrRegion"));

                result.JobTitle = (string)GetPSObjectProperty(userObj, "Title");
                result.Company = (string)GetPSObjectProperty(userObj, "Company");
                result.Department = (string)GetPSObjectProperty(userObj, "Department");
                result.Office = (string)GetPSObjectProperty(userObj, "Office");
                // This directory entry is used only to resolve the manager.
                using (DirectoryEntry entry = AdController.Execute(adManager => adManager.GetADObject(AddADPrefix(accountDName))))
                {
                    // The using block disposes the entry as soon as GetManager returns, so
                    // everything ManagerAccount needs must be read from the entry inside this
                    // call.
                    result.ManagerAccount = GetManager(entry);
                }

                result.BusinessPhone = (string)GetPSObjectProperty(userObj, "Phone");
                result.Fax = (string)GetPSObjectProperty(userObj, "Fax");
                result.HomePhone = (string)GetPSObjectProperty(userObj, "HomePhone");
                result.MobilePhone = (string)GetPSObjectProperty(userObj, "MobilePhone");
                result.Pager = (string)GetPSObjectProperty(userObj, "Pager");
                result.WebPage = (string)GetPSObjectProperty(userObj, "WebPage");

                result.Notes = (string)GetPSObjectProperty(userObj, "Notes");

                // ArchiveState defaults to "None" when absent. Any other value, compared ignoring
                // case, turns EnableArchiving on, while "none" in any letter case leaves it off.
                var state = ObjToString(GetPSObjectPropertySafe(accountObj, "ArchiveState")) ?? "None";
                result.EnableArchiving = !state.Equals("None", StringComparison.OrdinalIgnoreCase);

                result.EnableLitigationHold = (bool)(GetPSObjectPropertySafe(accountObj, "LitigationHoldEnabled") ?? false);
            }
            finally
            {
                CloseRunspace(runSpace);
            }

            ExchangeLog.LogEnd("GetMailboxGeneralSettings");
            return result;
        }

        /// <summary>
        /// Calls GetMailboxGeneralSettings once per name, and each call opens and closes its own
        /// runspace. The first failing account throws out of the LINQ projection, discarding
        /// results already built; a null array throws from Select.
        /// </summary>
        public ExchangeMailbox[] GetMailboxesGeneralSettings(string[] accountsNames)
        {
            return accountsNames.Select(a => GetMailboxGeneralSettings(a)).ToArray();
        }

        /// <summary>
        /// Uses one shared runspace for all lookups. Each account's exception is swallowed, so a
        /// failed lookup is treated the same as a missing mailbox. The output keeps input order and
        /// any duplicates.
        /// </summary>
        public string[] GetExistsMailboxes(string[] accountsNames)
        {
            ExchangeLog.LogStart("GetExistsMailboxes");

            List<string> result = new List<string>();
            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();

                foreach (string accountName in accountsNames)
                {
                    // ignore errors
                    try
                    {
                        if (GetMailboxObject(runSpace, accountName).Count > 0)
                        {
                            result.Add(accountName);
                        }
                    }
                    catch { /* No op */ }
                }
            }
            finally
            {
                CloseRunspace(runSpace);
            }
            ExchangeLog.LogEnd("GetExistsMailboxes");
            return result.ToArray();
        }

        /// <summary>
        /// If Get-CalendarProcessing returns no objects, a default-constructed settings object is
        /// returned rather than null.
        /// </summary>
        public ExchangeMailboxCalendarSettings GetExchangeMailboxCalendarSettings(string accountName)
        {
            ExchangeLog.LogStart("GetExchangeMailboxCalendarSettings");
            ExchangeMailboxCalendarSettings result = new ExchangeMailboxCalendarSettings();
            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();

                Command cmd = new Command("Get-CalendarProcessing");
                cmd.Parameters.Add("Identity", accountName);
                Collection<PSObject> results = ExecuteShellCommand(runSpace, cmd);

                if (results.Count > 0)
                {
                    PSObject obj = results[0];

                    // AutomateProcessing is mapped by
                    // ConvertCalendarProcessingFlagsToBookingRequests; SetCalendarSettings uses
                    // ConvertBookingRequestsToCalendarProcessingFlags for the opposite direction.
                    result.ExchangeMailboxBookingRequestsType = ConvertCalendarProcessingFlagsToBookingRequests(GetPSObjectProperty(obj, "AutomateProcessing"));

                    result.BookingWindowInDays = (int)GetPSObjectProperty(obj, "BookingWindowInDays");
                    result.MaximumDurationInMinutes = (int)GetPSObjectProperty(obj, "MaximumDurationInMinutes");
                    result.AllowRecurringMeetings = (bool)GetPSObjectProperty(obj, "AllowRecurringMeetings");
                    result.EnforceSchedulingHorizon = (bool)GetPSObjectProperty(obj, "EnforceSchedulingHorizon");
                    result.ScheduleOnlyDuringWorkHours = (bool)GetPSObjectProperty(obj, "ScheduleOnlyDuringWorkHours");

                    result.AdditionalResponse = ObjToString(GetPSObjectProperty(obj, "AdditionalResponse"));

                    //ResourceDelegates
                    List<string> resourceDelegates = PsObjectHelper.ParseADObjectIds(GetPSObjectProperty(obj, "ResourceDelegates"));
                    // Each delegate id is resolved to an account on the same runspace. Ids that
                    // resolve to null are skipped, so the returned list can be shorter than the
                    // stored ResourceDelegates.
                    result.ResourceDelegates = resourceDelegates.Select(d => GetExchangeAccount(runSpace, d)).Where(a => a != null).Select(a => a.AccountName).ToList();
                }
            }
            finally
            {
                CloseRunspace(runSpace);
            }
            ExchangeLog.LogEnd("GetExchangeMailboxCalendarSettings");
            return result;
        }

        /// <summary>
        /// Works in two steps: Set-Mailbox updates address-list visibility and CustomAttribute2,
        /// then the AD object's AccountDisabled flag is written. If the cmdlet throws, the
        /// directory is not touched.
        /// </summary>
        public void SetMailboxGeneralSettings(string accountName, bool hideFromAddressBook, bool disabled)
        {
            ExchangeLog.LogStart("SetMailboxGeneralSettings");
            Runspace runSpace = null;

            try
            {
                runSpace = OpenRunspace();
                Command cmd = new Command("Set-Mailbox");
                cmd.Parameters.Add("Identity", accountName);
                cmd.Parameters.Add("HiddenFromAddressListsEnabled", hideFromAddressBook);
                // CustomAttribute2 gets "disabled" when disabling and null otherwise, so
                // re-enabling passes null for the attribute.
                cmd.Parameters.Add("CustomAttribute2", disabled ? "disabled" : null);
                ExecuteShellCommand(runSpace, cmd);

                // get DN
                Collection<PSObject> objMailbox = GetMailboxObject(runSpace, accountName);
                // The mailbox is read again after Set-Mailbox only to obtain its DN; [0] throws if
                // it is not found. AddADPrefix turns the DN into the path passed to GetADObject.
                string dn = GetPSObjectProperty(objMailbox[0], "DistinguishedName") as string;
                string path = AddADPrefix(dn);
                using (DirectoryEntry entry = AdController.Execute(adManager => adManager.GetADObject(path)))
                {
                    // InvokeSet only stages the change on the DirectoryEntry; CommitChanges is
                    // what writes it to the directory.
                    entry.InvokeSet("AccountDisabled", disabled);
                    entry.CommitChanges();
                }
            }
            finally
            {
                CloseRunspace(runSpace);
            }

            ExchangeLog.LogEnd("SetMailboxGeneralSettings");
        }

        /// <summary>
        /// Every calendar option is sent on each call, so all of them are overwritten with the
        /// values in calendarSettings. ResourceDelegates is sent only when the list is non-empty,
        /// so an empty or null list leaves the existing delegates as they are.
        /// </summary>
        public void SetCalendarSettings(string id, ExchangeMailboxCalendarSettings calendarSettings)
        {
            ExchangeLog.LogStart("SetCalendarSettings");

            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();

                Command cmd = new Command("Set-CalendarProcessing");
                cmd.Parameters.Add("Identity", id);

                cmd.Parameters.Add("AutomateProcessing", ConvertBookingRequestsToCalendarProcessingFlags(calendarSettings.ExchangeMailboxBookingRequestsType));
                cmd.Parameters.Add("BookingWindowInDays", calendarSettings.BookingWindowInDays);
                cmd.Parameters.Add("MaximumDurationInMinutes", calendarSettings.MaximumDurationInMinutes);
                cmd.Parameters.Add("AllowRecurringMeetings", calendarSettings.AllowRecurringMeetings);
                cmd.Parameters.Add("EnforceSchedulingHorizon", calendarSettings.EnforceSchedulingHorizon);
                cmd.Parameters.Add("ScheduleOnlyDuringWorkHours", calendarSettings.ScheduleOnlyDuringWorkHours);
                cmd.Parameters.Add("AdditionalResponse", calendarSettings.AdditionalResponse);
                if (calendarSettings.ResourceDelegates != null && calendarSettings.ResourceDelegates.Count > 0)
                {
                    cmd.Parameters.Add("ResourceDelegates", calendarSettings.ResourceDelegates.ToArray());
                }
                ExecuteShellCommand(runSpace, cmd);
            }
            finally
            {
                CloseRunspace(runSpace);
            }
            ExchangeLog.LogEnd("SetCalendarSettings");
        }

        /// <summary>
        /// Reads forwarding, delivery permissions and size limits from a single Get-Mailbox result;
        /// [0] throws if the mailbox is missing.
        /// </summary>
        public ExchangeMailbox GetMailboxMailFlowSettings(string accountName)
        {
            ExchangeLog.LogStart("GetMailboxMailFlowSettings");

            ExchangeMailbox result = new ExchangeMailbox();
            result.AccountName = accountName;

            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();

                PSObject accountObj = GetMailboxObject(runSpace, accountName)[0];

                // forwarding
                result.ForwardingAccount = GetExchangeAccount(runSpace, ObjToString(GetPSObjectProperty(accountObj, "ForwardingAddress")));
                // There is no separate forwarding flag. Forwarding counts as enabled exactly when
                // ForwardingAddress resolves to an account.
                result.EnableForwarding = (result.ForwardingAccount != null);
                result.DoNotDeleteOnForward = (bool)GetPSObjectProperty(accountObj, "DeliverToMailboxAndForward");

                // permissions
                result.SendOnBehalfAccounts = GetSendOnBehalfAccounts(runSpace, accountObj);
                result.AcceptAccounts = GetAcceptedAccounts(runSpace, accountObj);
                result.RejectAccounts = GetRejectedAccounts(runSpace, accountObj);
                result.RequireSenderAuthentication = (bool)GetPSObjectProperty(accountObj, "RequireSenderAuthenticationEnabled");

                // message size restrictions
                result.MaxRecipients = ConvertUnlimitedToInt32(GetPSObjectProperty(accountObj, "RecipientLimits"));
                // Size limits go through ConvertUnlimitedToKB and are then narrowed to int.
                result.MaxSendMessageSizeKB = (int)ConvertUnlimitedToKB(GetPSObjectProperty(accountObj, "MaxSendSize"));
                result.MaxReceiveMessageSizeKB = (int)ConvertUnlimitedToKB(GetPSObjectProperty(accountObj, "MaxReceiveSize"));
            }
            finally
            {
                CloseRunspace(runSpace);
            }

            ExchangeLog.LogEnd("GetMailboxMailFlowSettings");
            return result;
        }

        /// <summary>
        /// Applies all mail-flow settings in one Set-Mailbox call, so forwarding, accept and reject
        /// lists, authentication and send-on-behalf are written together or not at all.
        /// </summary>
        public void SetMailboxMailFlowSettings(string accountName,
            bool enableForwarding, string forwardingAccountName, bool forwardToBoth, string[] sendOnBehalfAccounts,
            string[] acceptAccounts, string[] rejectAccounts, bool requireSenderAuthentication)
        {
            ExchangeLog.LogStart("SetMailboxMailFlowSettings");

            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();

                // forwarding settings
                Command cmd = new Command("Set-Mailbox");
                cmd.Parameters.Add("Identity", accountName);
                cmd.Parameters.Add("DeliverToMailboxAndForward", forwardToBoth);
                // When forwarding is disabled, null is sent as ForwardingAddress and
                // forwardingAccountName is ignored.
                cmd.Parameters.Add("ForwardingAddress", enableForwarding ? forwardingAccountName : null);

                // permissions settings
                string[] acceptedSenders;
                string[] acceptedSendersGroups;

                // SetAccountIds resolves acceptAccounts on the open runspace into two arrays. They
                // are sent as AcceptMessagesOnlyFrom and AcceptMessagesOnlyFromDLMembers
                // respectively.
                SetAccountIds(runSpace, acceptAccounts, out acceptedSenders, out acceptedSendersGroups);

                cmd.Parameters.Add("AcceptMessagesOnlyFrom", acceptedSenders);
                cmd.Parameters.Add("AcceptMessagesOnlyFromDLMembers", acceptedSendersGroups);

                string[] rejectedSenders;
                string[] rejectedSendersGroups;

                // The same resolution into two arrays is applied to rejectAccounts for
                // RejectMessagesFrom and RejectMessagesFromDLMembers.
                SetAccountIds(runSpace, rejectAccounts, out rejectedSenders, out rejectedSendersGroups);

                cmd.Parameters.Add("RejectMessagesFrom", rejectedSenders);
                cmd.Parameters.Add("RejectMessagesFromDLMembers", rejectedSendersGroups);

                cmd.Parameters.Add("RequireSenderAuthenticationEnabled", requireSenderAuthentication);

                // The value for GrantSendOnBehalfTo is produced by SetSendOnBehalfAccounts from
                // the given names on the same runspace.
                cmd.Parameters.Add("GrantSendOnBehalfTo", SetSendOnBehalfAccounts(runSpace, sendOnBehalfAccounts));

                ExecuteShellCommand(runSpace, cmd);
            }
            finally
            {
                CloseRunspace(runSpace);
            }

            ExchangeLog.LogEnd("SetMailboxMailFlowSettings");
        }

        /// <summary>
        /// Get-Mailbox is required and its [0] throws if missing. Get-CASMailbox and
        /// Get-MailboxStatistics are optional: when either returns nothing, its fields keep their
        /// defaults.
        /// </summary>
        public ExchangeMailbox GetMailboxAdvancedSettings(string accountName)
        {
            ExchangeLog.LogStart("GetMailboxAdvancedSettings");

            ExchangeMailbox result = new ExchangeMailbox();
            result.AccountName = accountName;

            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();

                // getting Mailbox
                Collection<PSObject> accountObjKeeper = GetMailboxObject(runSpace, accountName);

                // accountObjKeeper and accountObj are reused for the CAS and statistics results
                // below, so each later block reads from the most recent command's output.
                PSObject accountObj = accountObjKeeper[0];

                result.IssueWarningKB = ConvertUnlimitedToKB(GetPSObjectProperty(accountObj, "IssueWarningQuota"));
                result.ProhibitSendKB = ConvertUnlimitedToKB(GetPSObjectProperty(accountObj, "ProhibitSendQuota"));
                result.ProhibitSendReceiveKB = ConvertUnlimitedToKB(GetPSObjectProperty(accountObj, "ProhibitSendReceiveQuota"));
                // Quotas are converted to KB and retention to days by their Convert helpers, and
                // stored without narrowing.
                result.KeepDeletedItemsDays = ConvertUnlimitedToDays(GetPSObjectProperty(accountObj, "RetainDeletedItemsFor"));

                // message size restrictions
                result.MaxRecipients = ConvertUnlimitedToInt32(GetPSObjectProperty(accountObj, "RecipientLimits"));
                result.MaxSendMessageSizeKB = (int)ConvertUnlimitedToKB(GetPSObjectProperty(accountObj, "MaxSendSize"));
                result.MaxReceiveMessageSizeKB = (int)ConvertUnlimitedToKB(GetPSObjectProperty(accountObj, "MaxReceiveSize"));

                result.EnableLitigationHold = (bool)(GetPSObjectPropertySafe(accountObj, "LitigationHoldEnabled") ?? false);

                // getting Recoverable Items Space
                result.RecoverabelItemsSpace = ConvertUnlimitedToKB(GetPSObjectProperty(accountObj, "RecoverableItemsQuota"));

                // getting Recoverable Items Warning
                result.RecoverabelItemsWarning = ConvertUnlimitedToKB(GetPSObjectProperty(accountObj, "RecoverableItemsWarningQuota"));

                // getting CAS Mailbox settings
                Command cmdCAS = new Command("Get-CASMailbox");
                // The protocol flags below are direct bool casts, so each of those properties must
                // be present as a bool on the CAS mailbox object.
                cmdCAS.Parameters.Add("Identity", accountName);
                accountObjKeeper = ExecuteShellCommand(runSpace, cmdCAS);

                if (accountObjKeeper.Count > 0)
                {
                    accountObj = accountObjKeeper[0];
                    result.EnableActiveSync = (bool)GetPSObjectProperty(accountObj, "ActiveSyncEnabled");
                    result.EnableOWA = (bool)GetPSObjectProperty(accountObj, "OWAEnabled");
                    result.EnableMAPI = (bool)GetPSObjectProperty(accountObj, "MAPIEnabled");
                    result.EnablePOP = (bool)GetPSObjectProperty(accountObj, "PopEnabled");
                    result.EnableIMAP = (bool)GetPSObjectProperty(accountObj, "ImapEnabled");
                }

                // getting statistics
                Command cmdStat = new Command("Get-MailboxStatistics");
                cmdStat.Parameters.Add("Identity", accountName);
                accountObjKeeper = ExecuteShellCommand(runSpace, cmdStat);
                if (accountObjKeeper.Count > 0)
                {
                    accountObj = accountObjKeeper[0];
                    // TotalItemSize goes through ConvertUnlimitedToMB and is narrowed to int.
                    result.TotalSizeMB = (int)ConvertUnlimitedToMB(GetPSObjectProperty(accountObj, "TotalItemSize"));
                    // ItemCount is unboxed as uint?, so the property must hold a uint or null;
                    // ConvertNullableToInt32 then maps it to TotalItems.
                    uint? val = (uint?)GetPSObjectPropertySafe(accountObj, "ItemCount");
                    result.TotalItems = ConvertNullableToInt32(val);
                    // The logoff and logon times are unboxed as DateTime? and passed through
                    // ConvertNullableToDateTime.
                    result.LastLogoff = ConvertNullableToDateTime((DateTime?)GetPSObjectPropertySafe(accountObj, "LastLogoffTime"));
                    result.LastLogon = ConvertNullableToDateTime((DateTime?)GetPSObjectPropertySafe(accountObj, "LastLogonTime"));
                }

                // The NETBIOS domain name is fetched from Active Directory separately and does not
                // depend on the runspace results.
                result.Domain = AdController.Execute(adManager => adManager.GetNETBIOSDomainName());

            }
            finally
            {
                CloseRunspace(runSpace);
            }

            ExchangeLog.LogEnd("GetMailboxAdvancedSettings");

            return result;
        }

        /// <summary>
        /// RemoveDevicesInternal runs before RemoveMailbox on the same runspace. If device removal
        /// throws, the mailbox is not removed.
        /// </summary>
        public void DeleteMailbox(string accountName)
        {
            ExchangeLog.LogStart("DeleteMailbox");

            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();
                RemoveDevicesInternal(runSpace, accountName);
                RemoveMailbox(runSpace, accountName, false, false);
            }
            finally
            {
                CloseRunspace(runSpace);
            }

            ExchangeLog.LogEnd("DeleteMailbox");
        }

        /// <summary>
        /// Delegates to the DisableMailbox(Runspace, string) overload after removing devices on the
        /// same runspace. As in DeleteMailbox, a failure while removing devices stops the mailbox
        /// from being disabled.
        /// </summary>
        public void DisableMailbox(string id)
        {
            ExchangeLog.LogStart("DisableMailbox");

            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();
                RemoveDevicesInternal(runSpace, id);
                DisableMailbox(runSpace, id);
            }
            finally
            {
                CloseRunspace(runSpace);
            }

            ExchangeLog.LogEnd("DisableMailbox");
        }
    }
}
