/*
 * Manages Active Directory objects and Exchange recipients for hosted organizations, and undoes
 * partial work when an operation fails. Exchange operations open a PowerShell runspace and run
 * cmdlets through ExecuteShellCommand. CreateDistributionList records the group it creates on an
 * ExchangeTransaction from StartTransaction. On failure, RollbackTransaction replays the recorded
 * actions newest-first through RollbackAction, which maps each action type to its inverse cmdlet
 * or directory edit. Directory edits use DirectoryEntry objects fetched through AdController and
 * only take effect after CommitChanges. GetDatabase keeps a per-key round-robin counter in the
 * shared _dbLoadBalancer field, so successive calls rotate over the eligible databases.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.DirectoryServices;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Reflection;
using System.Security.AccessControl;
using System.Security.Policy;
using System.Text;
using System.Text.RegularExpressions;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.HostedSolution.Helpers;
using Microsoft.Win32;

namespace TalleRex.Providers.HostedSolution
{
    public partial class ExchangeSE : HostingServiceProviderBase, IExchangeServer
    {
        /// <summary>
        /// Grants a security group an extended right (identified by the GUID below) plus read
        /// rights on a directory object. Only address book objects are changed; for any other
        /// object the method only writes the start and end log entries.
        /// </summary>
        protected void AdjustADSecurity(string objPath, string securityGroupPath, bool isAddressBook)
        {
            ExchangeLog.LogStart("AdjustADSecurity");
            ExchangeLog.DebugInfo("  Active Directory object: {0}", objPath);
            ExchangeLog.DebugInfo("  Security Group: {0}", securityGroupPath);

            if (isAddressBook)
            {
                ExchangeLog.DebugInfo("  Updating Security");
                var guid = new Guid("{bd919c7c-2d79-4950-bc9c-e16fd99285e8}"); // See MS-ADA3.pdf at 2.2.24 for GUID
                // Set RAL
                using var SecurityGroupEntry = AdController.Execute(a => a.GetADObject(securityGroupPath));
                // The group's objectSid attribute is read as raw binary; it is parsed from offset
                // 0 into a SecurityIdentifier, which both rules below share.
                var sid = (byte[])GetADObjectProperty(SecurityGroupEntry, "objectSid");
                using var entry = AdController.Execute(a => a.GetADObject(objPath));
                var sec = entry.ObjectSecurity;
                var adRuleSID = new System.Security.Principal.SecurityIdentifier(sid, 0);
                // The extended right is scoped to the one GUID. The read rule carries no GUID, so
                // it applies to the whole object.
                var adRule = new ActiveDirectoryAccessRule(adRuleSID, ActiveDirectoryRights.ExtendedRight, AccessControlType.Allow, guid);
                //Create Read Permissions
                var adReadRule = new ActiveDirectoryAccessRule(adRuleSID, ActiveDirectoryRights.ReadProperty | ActiveDirectoryRights.GenericExecute | ActiveDirectoryRights.GenericRead, AccessControlType.Allow);
                //Remove Rule first so we dont get duplicate entries
                sec.RemoveAccessRuleSpecific(adRule);
                // RemoveAccessRuleSpecific removes only an exact match, so a rule that differs in
                // rights or type is left alone.
                sec.RemoveAccessRuleSpecific(adReadRule);
                //Now Add the Rule Set
                sec.AddAccessRule(adRule);
                sec.AddAccessRule(adReadRule);
                // Nothing in the modified security descriptor reaches the directory until this
                // commit.
                entry.CommitChanges();
            }

            ExchangeLog.LogEnd("AdjustADSecurity");
        }

        /// <summary>
        /// uPNSuffixes is multi-valued, so the suffix is appended to any existing values rather
        /// than replacing them. RollbackAction undoes this through RemoveUPNSuffix.
        /// </summary>
        protected void AddUPNSuffix(string ouPath, string suffix)
        {
            ExchangeLog.LogStart("AddUPNSuffix");
            var entry = AdController.Execute(a => a.GetADObject(ouPath));
            AddADObjectProperty(entry, "uPNSuffixes", suffix);
            entry.CommitChanges();
            entry.Close();
            ExchangeLog.LogEnd("AddUPNSuffix");
        }

        /// <summary>
        /// Inverse of AddUPNSuffix, used during rollback. Each failure path ends quietly: a missing
        /// OU is skipped, an absent suffix changes nothing, and exceptions are logged as warnings
        /// instead of thrown. This lets a rollback run continue to its other actions.
        /// </summary>
        protected void RemoveUPNSuffix(string ouPath, string suffix)
        {
            ExchangeLog.LogStart("RemoveUPNSuffix");
            if (AdController.Execute(a => a.AdObjectExists(ouPath)))
            {
                var entry = AdController.Execute(a => a.GetADObject(ouPath));
                try
                {
                    if (entry.Properties["uPNSuffixes"] != null &&
                        entry.Properties["uPNSuffixes"].Contains(suffix))
                    {
                        entry.Properties["uPNSuffixes"].Remove(suffix);
                        entry.CommitChanges();
                    }
                    entry.Close();
                }
                catch (Exception ex)
                {
                    ExchangeLog.LogWarning("AD object or property not found: {0}", ex);
                }
            }
            ExchangeLog.LogEnd("RemoveUPNSuffix");
        }

        /// <summary>
        /// Returns null when the attribute is absent, so callers can test for null instead of
        /// catching. For a multi-valued attribute, PropertyValueCollection.Value can return an
        /// array rather than a single value.
        /// </summary>
        protected object GetADObjectProperty(DirectoryEntry entry, string name)
        {
            if (entry.Properties.Contains(name))
            {
                return entry.Properties[name].Value;
            }
            return null;
        }

        /// <summary>
        /// Assigning Value replaces every existing value of the attribute. The change is only
        /// staged until the caller commits the entry.
        /// </summary>
        protected void SetADObjectProperty(DirectoryEntry entry, string name, object value)
        {
            entry.Properties[name].Value = value;
        }

        /// <summary>
        /// Adds one value to a multi-valued attribute, keeping the others. It is staged until the
        /// caller commits.
        /// </summary>
        protected void AddADObjectProperty(DirectoryEntry entry, string name, object value)
        {
            entry.Properties[name].Add(value);
        }

        protected void RemoveADObjectProperty(DirectoryEntry entry, string name, object value)
        {
            entry.Properties[name].Remove(value);
        }

        /// <summary>
        /// The path is passed through AddADPrefix before lookup, so callers pass it in the form
        /// used when the object was registered. DeleteTree removes the object together with all of
        /// its children. This is the inverse used for the CreateADObject rollback action.
        /// </summary>
        protected void DeleteADObject(string path)
        {
            string buildPath = AddADPrefix(path);
            using var entry = AdController.Execute(a => a.GetADObject(buildPath));
            entry.DeleteTree();
            entry.CommitChanges();
        }

        protected string GetServerName()
        {
            // Name of the machine running this process, not of any Exchange server.
            return System.Environment.MachineName;
        }

        protected string CreateStorageGroup(Runspace runSpace, string name, string server)
        {
            return string.Empty;
        }

        /// <summary>
        /// Resolves an existing database rather than issuing a create cmdlet. The wildcard "*" is
        /// returned unchanged without a lookup. Any other name must match an existing database, or
        /// an exception is thrown.
        /// </summary>
        protected string CreateMailboxDatabase(Runspace runSpace, string name, string storageGroup)
        {
            ExchangeLog.LogStart("CreateMailboxDatabase");
            string result;
            if (name != "*")
            {
                var cmd = new Command("Get-MailboxDatabase");
                cmd.Parameters.Add("Identity", name);
                Collection<PSObject> results = ExecuteShellCommand(runSpace, cmd);

                if ((results != null) && (results.Count > 0))
                {
                    result = GetResultObjectIdentity(results);
                }
                else
                {
                    throw new Exception("Mailbox database " + name + " not found");
                }
            }
            else
                result = name;

            ExchangeLog.LogEnd("CreateMailboxDatabase");
            return result;
        }

        /// <summary>
        /// Picks a mailbox database for a DAG key. The key is either "DAG" (rotate over eligible
        /// databases on the DAG's servers) or "DAG\DB" (use DB only if it belongs to DAG). When
        /// nothing qualifies, the key itself is returned, and an empty key returns empty.
        /// </summary>
        protected string GetDatabase(Runspace runSpace, string dagName)
        {
            string result = string.Empty;
            if (string.IsNullOrEmpty(dagName))
                return string.Empty;

            ExchangeLog.LogStart("GetDatabase");
            ExchangeLog.LogInfo("DAG: " + dagName);

            string dag = dagName;
            string fixedDatabase = string.Empty;
            bool isFixedDatabase = false;
            if (dagName.Contains('\\'))
            {
                // The split limit of 2 keeps everything after the first backslash together:
                // "dag1\db1\x" gives dag "dag1" and database "db1\x". A trailing backslash such as
                // "dag1\" leaves the database empty, so the rotation path is used.
                string[] parts = dagName.Split(new[] { '\\' }, 2, StringSplitOptions.None);
                dag = parts[0];
                fixedDatabase = parts[1];
                if (!string.IsNullOrEmpty(fixedDatabase))
                    isFixedDatabase = true;
            }

            var cmd = new Command("Get-DatabaseAvailabilityGroup");
            cmd.Parameters.Add("Identity", dag);
            Collection<PSObject> results = ExecuteShellCommand(runSpace, cmd);

            // The counter is keyed by the full input string, so "dag1" and "dag1\db1" rotate
            // independently.
            _dbLoadBalancer.TryAdd(dagName, 0);

            if (results != null && results.Count > 0)
            {
                List<string> servers = GetPSObjectProperty(results[0], "Servers").ParseADObjectIds();

                if (servers.Count > 0)
                {
                    List<string> validDatabases = new List<string>();

                    if (!isFixedDatabase)
                    {
                        foreach (string server in servers)
                        {
                            cmd = new Command("Get-MailboxDatabase");
                            cmd.Parameters.Add("Server", server);
                            foreach (var database in ExecuteShellCommand(runSpace, cmd))
                            {
                                // Databases flagged as excluded or suspended from provisioning are
                                // skipped. A database replicated to several member servers is
                                // listed once, because identities are compared case-insensitively.
                                if ((bool)GetPSObjectProperty(database, "IsExcludedFromProvisioning") == false
                                    && (bool)GetPSObjectProperty(database, "IsSuspendedFromProvisioning") == false)
                                {
                                    string db = ObjToString(GetPSObjectProperty(database, "Identity"));
                                    if (!validDatabases.Any(s => string.Equals(s, db, StringComparison.OrdinalIgnoreCase)))
                                    {
                                        validDatabases.Add(db);
                                        ExchangeLog.LogInfo("AddDatabase: " + db);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        cmd = new Command("Get-MailboxDatabase");
                        cmd.Parameters.Add("Identity", fixedDatabase);
                        foreach (var database in ExecuteShellCommand(runSpace, cmd))
                        {
                            string owner = ObjToString(GetPSObjectProperty(database, "MasterServerOrAvailabilityGroup"));
                            // The fixed database is accepted only when its owning DAG matches the
                            // requested one, ignoring case. Otherwise the list stays empty and the
                            // input key is returned.
                            if (dag.Equals(owner, StringComparison.OrdinalIgnoreCase))
                            {
                                validDatabases.Add(fixedDatabase);
                                ExchangeLog.LogInfo("AddFixedDatabase: " + fixedDatabase);
                            }
                        }
                    }

                    // The counter is incremented before use. With 3 databases and a stored value
                    // of 0, index 1 is chosen. With a stored value of 2, the result 3 wraps to 0.
                    // With an empty list it wraps to 0 and no database is chosen.
                    int lb = _dbLoadBalancer.GetOrAdd(dagName, 0);
                    lb++;
                    if (lb >= validDatabases.Count)
                    {
                        lb = 0;
                    }
                    _dbLoadBalancer[dagName] = lb;

                    if (validDatabases.Count != 0)
                    {
                        result = validDatabases[lb];
                    }
                }
            }

            if (string.IsNullOrEmpty(result))
                result = dagName;

            ExchangeLog.LogEnd("GetDatabase");
            return result;
        }

        protected string GetAddressBookPolicyName(string organizationId)
        {
            // Derives the policy name by appending " ABP"; for example, "org1" gives "org1 ABP".
            return organizationId + " ABP";
        }

        /// <summary>
        /// Checks prerequisites in a fixed order and throws on the first missing one: AD enabled,
        /// then root domain, then root OU.
        /// </summary>
        protected void CheckServiceSettings()
        {
            if (!ServerSettings.ADEnabled)
                throw new Exception("Active Directory is not enabled. Check server settings.");

            if (String.IsNullOrEmpty(RootDomain))
                throw new Exception("Active Directory root domain is not specified. Check server settings.");

            if (String.IsNullOrEmpty(RootOU))
                throw new Exception("Active Directory root organizational unit is not specified. Check provider settings."); // Root OU is used for address lists, offline address books and address book policies
        }

        /// <summary>
        /// Returns the raw result collection, so callers must handle an empty or null result for an
        /// unknown account themselves.
        /// </summary>
        protected Collection<PSObject> GetMailboxObject(Runspace runSpace, string accountName)
        {
            var cmd = new Command("Get-Mailbox");
            cmd.Parameters.Add("Identity", accountName);
            return ExecuteShellCommand(runSpace, cmd);
        }

        /// <summary>
        /// Takes the first result without checking the count, so an unknown account does not come
        /// back as null from this method.
        /// </summary>
        protected PSObject GetDistributionGroup(Runspace runSpace, string accountName)
        {
            var cmd = new Command("Get-DistributionGroup");
            cmd.Parameters.Add("Identity", accountName);
            return ExecuteShellCommand(runSpace, cmd)[0];
        }

        /// <summary>
        /// Gets recipient DN.
        /// </summary>
        /// <param name="runspace">Exchange Runspace</param>
        /// <param name="accountName">AccountID</param>
        /// <returns></returns>
        protected string GetRecipientDistinguishedName(Runspace runspace, string accountName)
        {
            var cmdGetRecipient = new Command("Get-Recipient");
            cmdGetRecipient.Parameters.Add("Identity", accountName);

            var results = ExecuteShellCommand(runspace, cmdGetRecipient);
            if (results == null || results.Count==0)
            {
                throw new Exception("Recipient '"+accountName+"' not found");
            }

            return results[0].Members["DistinguishedName"].Value.ToString();
        }

        /// <summary>
        /// Soft variant of GetRecipientDistinguishedName. A missing recipient returns null with dn
        /// null instead of throwing. A recipient whose type converts to null returns an empty
        /// string, so callers can tell "not found" from "no type".
        /// </summary>
        protected string GetRecipientType(Runspace runspace, string accountName, out string dn)
        {
            dn = null;
            var cmdGetRecipient = new Command("Get-Recipient");
            cmdGetRecipient.Parameters.Add("Identity", accountName);

            var results = ExecuteShellCommand(runspace, cmdGetRecipient);
            if (results == null || results.Count == 0)
            {
                ExchangeLog.LogWarning("Recipient '{0}' not found — skipping", accountName);
                return null;
            }
            dn = results[0].Members["DistinguishedName"].Value.ToString();
            return ObjToString(GetPSObjectProperty(results[0], "RecipientType")) ?? string.Empty;
        }

        /// <summary>
        /// Each operation gets its own transaction, and only the actions registered on it are
        /// undone by RollbackTransaction.
        /// </summary>
        protected ExchangeTransaction StartTransaction()
        {
            return new ExchangeTransaction();
        }

        /// <summary>
        /// Undoes the transaction's actions newest-first, so objects created inside others are
        /// removed before their containers. A failing action is logged and the loop moves on to the
        /// next. Failures while opening the runspaces are logged rather than thrown, so a caller's
        /// original exception is not replaced.
        /// </summary>
        protected void RollbackTransaction(ExchangeTransaction transaction)
        {
            ExchangeLog.LogStart("RollbackTransaction");
            Runspace runspace = null;
            Runspace runspaceEx = null;
            try
            {
                runspace = OpenRunspace();
                runspaceEx = OpenRunspace();

                for (int i = transaction.Actions.Count - 1; i > -1; i--)
                {
                    try
                    {
                        RollbackAction(transaction.Actions[i], runspace, runspaceEx);
                    }
                    catch (Exception ex)
                    {
                        ExchangeLog.LogError("Rollback error", ex);
                    }
                }
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError("Rollback error", ex);
            }
            finally
            {
                CloseRunspace(runspace);
                CloseRunspace(runspaceEx);
            }
            ExchangeLog.LogEnd("RollbackTransaction");
        }

        /// <summary>
        /// Maps each recorded action type to its inverse call, using the action's Id, Account,
        /// Accounts, Suffix or ExchangeAccount fields. Add and Remove permission actions restore
        /// each other's state. Action types without a case are ignored.
        /// </summary>
        protected void RollbackAction(TransactionAction action, Runspace runspace, Runspace runspaceEx)
        {
            ExchangeLog.LogInfo("Rollback action: {0}", action.ActionType);
            switch (action.ActionType)
            {
                case TransactionAction.TransactionActionTypes.CreateADObject:
                    DeleteADObject(action.Id);
                    break;
                case TransactionAction.TransactionActionTypes.CreateDistributionGroup:
                    RemoveDistributionGroup(runspace, action.Id);
                    break;
                case TransactionAction.TransactionActionTypes.CreateSecurityDistributionGroup:
                    DisableMailSecurityDistributionGroup(runspace, action.Id);
                    break;
                case TransactionAction.TransactionActionTypes.CreateGlobalAddressList:
                    DeleteGlobalAddressList(runspace, action.Id, false);
                    break;
                case TransactionAction.TransactionActionTypes.CreateAddressList:
                    DeleteAddressList(runspace, action.Id, false);
                    break;
                case TransactionAction.TransactionActionTypes.CreateAddressPolicy:
                    DeleteAddressBookPolicy(runspace, action.Id, false);
                    break;
                case TransactionAction.TransactionActionTypes.CreateOfflineAddressBook:
                    DeleteOfflineAddressBook(runspace, action.Id, false);
                    break;
                case TransactionAction.TransactionActionTypes.CreateActiveSyncPolicy:
                    DeleteActiveSyncPolicy(runspace, action.Id);
                    break;
                case TransactionAction.TransactionActionTypes.CreateAcceptedDomain:
                    RemoveAcceptedDomain(runspace, action.Id);
                    break;
                case TransactionAction.TransactionActionTypes.AddUPNSuffix:
                    RemoveUPNSuffix(action.Id, action.Suffix);
                    break;
                case TransactionAction.TransactionActionTypes.CreateMailbox:
                    RemoveMailbox(runspace, action.Id, false, false);
                    break;
                case TransactionAction.TransactionActionTypes.EnableMailbox:
                    DisableMailbox(runspace, action.Id);
                    break;
                case TransactionAction.TransactionActionTypes.CreateMailContact:
                    RemoveContact(runspace, action.Id);
                    break;
                // Lync user creation is undone with the same removal as a mailbox, differing only
                // in the first flag.
                case TransactionAction.TransactionActionTypes.CreateLyncUser:
                    RemoveMailbox(runspace, action.Id, true, false);
                    break;
                case TransactionAction.TransactionActionTypes.CreatePublicFolder:
                    RemovePublicFolder(runspace, action.Account, action.Id);
                    break;
                case TransactionAction.TransactionActionTypes.AddFullAccessPermission:
                    RemoveMailboxAccessPermission(runspace, action.Account, action.Id, "FullAccess");
                    break;
                case TransactionAction.TransactionActionTypes.AddSendAsPermission:
                    RemoveADPermission(runspace, action.Account, action.Id, null, "Send-as", null);
                    break;
                case TransactionAction.TransactionActionTypes.RemoveFullAccessPermission:
                    SetMailboxPermission(runspace, action.Account, action.Id, "FullAccess");
                    break;
                case TransactionAction.TransactionActionTypes.RemoveSendAsPermission:
                    SetExtendedRights(runspace, action.Account, action.Id, "Send-as");
                    break;
                case TransactionAction.TransactionActionTypes.SetOnBehalfSendAsPermission:
                    SetMailboxOnBehalfPermissions(runspace, action.Id, action.Accounts);
                    break;
                case TransactionAction.TransactionActionTypes.AddMailboxFolderPermission:
                    RemoveMailboxFolderPermission(runspace, action.Id, action.ExchangeAccount);
                    break;
                case TransactionAction.TransactionActionTypes.RemoveMailboxFolderPermission:
                    AddMailboxFolderPermission(runspace, action.Id, action.ExchangeAccount);
                    break;

            }
        }

        /// <summary>
        /// Get the value of a property of an object
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="property"></param>
        /// <returns></returns>
        protected object GetObjectPropertyValue(object obj, string property)
        {
            // Looks up a public property by name through reflection and returns null when no such
            // property exists, instead of throwing.
            PropertyInfo propertyInfo = obj.GetType().GetProperty(property);
            return propertyInfo != null ? propertyInfo.GetValue(obj, null) : null;
        }

        protected object GetObjectIndexerValue(object obj, object index)
        {
            // "Item" is the name C# gives a default indexer, so this reads obj[index] for a
            // single-argument indexer through reflection.
            return obj.GetType().InvokeMember("Item", BindingFlags.GetProperty
                            , null, obj, new[] { index });
        }

        #region Distribution Lists

        /// <summary>
        /// Creates a mail-enabled security group, or takes over an existing group when importInfo
        /// is set. It grants managers rights on the group's membership, sets its addresses and
        /// organization tag, and adjusts address book visibility. On failure, the transaction's
        /// registered actions are undone and the original exception is rethrown unchanged.
        /// </summary>
        public void CreateDistributionList(string organizationId, string organizationDistinguishedName, string displayName, string accountName, string name, string domain, string[] managedBy, string[] addressLists, ImportInfo importInfo)
        {
            ExchangeLog.LogStart("CreateDistributionList");
            var transaction = StartTransaction();
            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();
                string ou = ConvertADPathToCanonicalName(organizationDistinguishedName);
                string primaryEmailAddress = name + "@" + domain;
                string primaryEmailValue = primaryEmailAddress;

                Command cmd;
                string groupId;
                string windowsEmail = null;

                // Step 1 — create or import the group
                if (importInfo == null)
                {
                    cmd = new Command("New-DistributionGroup");
                    cmd.Parameters.Add("Name", accountName);
                    cmd.Parameters.Add("DisplayName", displayName);
                    // Type "Security" makes the new group usable for permissions as well as mail.
                    cmd.Parameters.Add("Type", "Security");
                    cmd.Parameters.Add("OrganizationalUnit", ou);
                    cmd.Parameters.Add("SamAccountName", accountName);
                    cmd.Parameters.Add("Alias", accountName);
                    cmd.Parameters.Add("ManagedBy", managedBy);

                    var results1 = ExecuteShellCommand(runSpace, cmd);
                    // The DN of the created group is what gets registered, so a rollback removes
                    // exactly this object.
                    groupId = GetResultObjectDN(results1, false);
                    windowsEmail = ObjToString(GetPSObjectProperty(results1[0], "WindowsEmailAddress"));

                    transaction.RegisterNewDistributionGroup(groupId);
                }
                else
                {
                    var results1 = GetDistributionGroup(runSpace, accountName);
                    // The group's existing Windows email address is captured here so that it can
                    // be preserved in CustomAttribute3 after the primary address is overwritten
                    // below.
                    windowsEmail = GetCynedexWindowsEmailAddress(results1);
                    primaryEmailValue = GetPrimaryEmailAddress(results1) ?? primaryEmailValue;
                    groupId = results1.Identity();
                    // An imported group existed before, so it is not registered: a failure in a
                    // later step leaves it in place.

                    // Fallback
                    if (string.IsNullOrEmpty(windowsEmail))
                        windowsEmail = ObjToString(GetPSObjectProperty(results1, "WindowsEmailAddress"));
                }

                // Permissions
                if (managedBy.Any())
                    foreach (string dn in managedBy)
                        AddADPermission(runSpace, accountName, dn, "WriteProperty", null, "Member");

                // Step 2 — configure the new distribution group
                cmd = new Command("Set-DistributionGroup");
                // Disabling the email address policy keeps Exchange from regenerating the primary
                // SMTP address set in this same call. CustomAttribute1 tags the group with its
                // organization. Turning sender authentication off lets unauthenticated senders
                // mail the group.
                cmd.Parameters.Add("Identity", groupId);
                cmd.Parameters.Add("EmailAddressPolicyEnabled", false);
                cmd.Parameters.Add("CustomAttribute1", organizationId);
                cmd.Parameters.Add("CustomAttribute3", windowsEmail);
                cmd.Parameters.Add("PrimarySmtpAddress", primaryEmailValue);
                cmd.Parameters.Add("WindowsEmailAddress", primaryEmailValue);
                cmd.Parameters.Add("RequireSenderAuthenticationEnabled", false);

                ExecuteShellCommand(runSpace, cmd);

                // find Address Lists
                if (addressLists.Length > 0)
                    // Fix Show in Address Book
                    FixShowInAddressBook(runSpace, primaryEmailValue, addressLists, false);
            }
            catch (Exception ex)
            {
                ExchangeLog.LogError("CreateDistributionList", ex);
                RollbackTransaction(transaction);
                throw;
            }
            finally
            {
                // The runspace is closed on every path, including after a rollback, which opens
                // its own runspaces.
                CloseRunspace(runSpace);
            }
            ExchangeLog.LogEnd("CreateDistributionList");
        }

        /// <summary>
        /// Runs without a transaction: a failure partway is not undone and propagates to the
        /// caller. A group whose lookup yields no identity is skipped.
        /// </summary>
        public void DeleteDistributionList(string accountName)
        {
            ExchangeLog.LogStart("DeleteDistributionList");
            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();
                string id = GetDistributionGroup(runSpace, accountName)?.Identity();

                if (id != null)
                    // remove distribution list
                    RemoveDistributionGroup(runSpace, id);
            }
            finally
            {
                CloseRunspace(runSpace);
            }
            ExchangeLog.LogEnd("DeleteDistributionList");
        }

        public ExchangeDistributionList GetDistributionListGeneralSettings(string accountName)
        {
            ExchangeLog.LogStart("GetDistributionListGeneralSettings");
            ExchangeDistributionList dl = new ExchangeDistributionList();
            dl.AccountName = accountName;
            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();
                PSObject group = GetDistributionGroup(runSpace, accountName);
                dl.DisplayName = group.GetString("DisplayName");
                dl.HideFromAddressBook = group.GetBool("HiddenFromAddressListsEnabled");
                // The SAM name is qualified with the NETBIOS domain; for example, domain "CORP"
                // and account "list1" give "CORP\list1".
                dl.SAMAccountName = AdController.Execute(am => am.GetNETBIOSDomainName()) + @"\" +
                                    group.GetString("SamAccountName");

                Command cmd = new Command("Get-Group");
                cmd.Parameters.Add("Identity", group.Identity());

                // Manager accounts and Notes are read from the Get-Group object, while display
                // name, visibility and SAM name come from the distribution group object.
                PSObject groupInfo = ExecuteShellCommand(runSpace, cmd)[0];
                dl.ManagerAccount = GetGroupManagerAccounts(runSpace, groupInfo);

                dl.MembersAccounts = GetGroupMembers(runSpace, group.Identity());
                dl.Notes = groupInfo.GetString("Notes");
            }
            finally
            {
                CloseRunspace(runSpace);
            }

            ExchangeLog.LogEnd("GetDistributionListGeneralSettings");
            return dl;
        }

        /// <summary>
        /// Replaces a group's settings, computing the membership changes as a difference against
        /// the current members. Managers are handled in three stages: their membership-write rights
        /// are revoked, the group's manager list is set, and the rights are granted to the new
        /// managers.
        /// </summary>
        public void SetDistributionListGeneralSettings(string accountName, string displayName, bool hideFromAddressBook, ExchangeAccount[] managedBy, ExchangeAccount[] members, string notes, string[] addressLists)
        {
            ExchangeLog.LogStart("SetDistributionListGeneralSettings");
            Runspace runSpace = null;
            try
            {
                runSpace = OpenRunspace();
                PSObject group = GetDistributionGroup(runSpace, accountName);
                string identity = group.Identity();

                // set general properties
                SetDistributionGroup(runSpace, identity, displayName, hideFromAddressBook);

                // The managers are read from the object fetched before SetDistributionGroup ran,
                // so they reflect the state before this call.
                string[] oldManagers = GetGroupManager(group);
                var oldMembers = GetGroupMembers(runSpace, identity);

                // Duplicate account names, compared case-insensitively, keep their first entry.
                // Entries without an account name are ignored in both the old and new lists.
                var exMembersDict = new Dictionary<string, ExchangeAccount>(StringComparer.OrdinalIgnoreCase);
                foreach (var m in oldMembers)
                {
                    if (m?.AccountName != null && !exMembersDict.ContainsKey(m.AccountName))
                        exMembersDict[m.AccountName] = m;
                }

                var newMembers = new Dictionary<string, ExchangeAccount>(StringComparer.OrdinalIgnoreCase);
                var newMembersIds = new List<ExchangeAccount>();
                foreach (var m in members)
                {
                    if (m?.AccountName != null && !newMembers.ContainsKey(m.AccountName))
                    {
                        newMembers[m.AccountName] = m;

                        if (!exMembersDict.ContainsKey(m.AccountName))
                            newMembersIds.Add(m);
                    }
                }

                // Compute removals (existing - new) by account name (case-insensitive)
                var removeIds = exMembersDict
                    .Where(e => !newMembers.ContainsKey(e.Key))
                    .Select(e => e.Value)
                    .ToList();

                // Add missing members (new - existing)
                foreach (var m in newMembersIds)
                    AddDistributionGroupMember(runSpace, identity, GetAccountIdentity(runSpace, m.AccountName));

                // Remove members (existing - new)
                foreach (var m in removeIds)
                    RemoveDistributionGroupMember(runSpace, identity, GetAccountIdentity(runSpace, m.AccountName));

                // Old managers lose their rights before new ones are granted, so a manager present
                // in both lists ends with the right restored.
                if (oldManagers.Any())
                    foreach (string dn in oldManagers)
                        RemoveADPermission(runSpace, identity, dn, "WriteProperty", null, "Member");

                string[] mgrs = managedBy.Select(m => GetAccountIdentity(runSpace, m.AccountName)).ToArray();
                // A failure while setting managers or notes is logged rather than thrown, so the
                // permission grants and address book step below still run.
                try
                {
                    // set group
                    SetGroup(runSpace, identity, mgrs, notes);
                }
                catch(Exception ex)
                {
                    ExchangeLog.LogError(ex);
                }

                if (managedBy.Any())
                    foreach (string dn in mgrs)
                        AddADPermission(runSpace, identity, dn, "WriteProperty", null, "Member");

                // find Address Lists
                if (addressLists.Length > 0)
                    // Fix Show in Address Book
                    FixShowInAddressBook(runSpace, identity, addressLists, hideFromAddressBook);
            }
            finally
            {
                CloseRunspace(runSpace);
            }
            ExchangeLog.LogEnd("SetDistributionListGeneralSettings");
        }


        #endregion
    }
}
