/*
 * Runs Exchange PowerShell cmdlets on a Runspace supplied by the caller, turns the returned
 * PSObjects into ExchangeAccount records, and reads or writes Active Directory objects through
 * AdController. Most account lookups go through GetOrganizationAccount, which runs Get-Recipient
 * and, when an organization id is given, keeps only recipients whose CustomAttribute1 matches it.
 * The permission, delegation and membership readers each run one cmdlet and resolve each principal
 * they find through that lookup, after UnwrapPsObjectToList flattens multi-valued properties. The
 * public folder setup methods create a mailbox or root folder only when a lookup finds none,
 * register each creation in an ExchangeTransaction, and roll back and rethrow on failure. LDAP
 * paths are built by appending protocol, domain controller, OU and domain parts to one
 * StringBuilder in a fixed order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.DirectoryServices;
using System.Linq;
using System.Management.Automation;
using System.Management.Automation.Runspaces;
using System.Security.AccessControl;
using System.Text;
using System.Threading;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.HostedSolution.Helpers;

namespace TalleRex.Providers.HostedSolution;

public partial class ExchangeSE : HostingServiceProviderBase, IExchangeServer
{
    /// <summary>
    /// Turns a name into a recipient Identity only when Get-Recipient returns several matches. It
    /// then picks the match whose Name equals accountName exactly (case-sensitive), and otherwise
    /// hands accountName back unchanged.
    /// </summary>
    protected string GetAccountIdentity(Runspace runSpace, string accountName)
    {
        if (string.IsNullOrEmpty(accountName))
            return null;

        var cmd = new Command("Get-Recipient");
        cmd.Parameters.Add("Identity", accountName);
        var result = ExecuteShellCommand(runSpace, cmd);

        // With zero or one result the input is taken as already unambiguous and returned as is, so
        // a single match yields accountName rather than that match's Identity.
        if (result == null || result.Count <= 1)
            return accountName;

        foreach (var psobject in result)
            if (psobject.GetString("Name") == accountName)
                return psobject.GetString("Identity");

        return accountName;
    }

    /// <summary>
    /// Passing a null organization id skips the CustomAttribute1 filter, so any recipient matching
    /// id is accepted.
    /// </summary>
    protected ExchangeAccount GetExchangeAccount(Runspace runSpace, string id)
    {
        return GetOrganizationAccount(runSpace, null, id);
    }

    /// <summary>
    /// Returns the first Get-Recipient result that passes the organization filter. Returns null
    /// when id is empty, when nothing is found, or when no result belongs to the organization.
    /// </summary>
    protected ExchangeAccount GetOrganizationAccount(Runspace runSpace, string organizationId, string id)
    {
        if (string.IsNullOrEmpty(id))
            return null;

        var cmd = new Command("Get-Recipient");
        cmd.Parameters.Add("Identity", id);
        var result = ExecuteShellCommand(runSpace, cmd);

        if (result == null || result.Count == 0)
            return null;

        foreach (var psobject in result)
        {
            if (!string.IsNullOrEmpty(organizationId))
            {
                // The comparison is invariant-culture and case-insensitive, so an organization id
                // of "OrgA" matches a CustomAttribute1 of "orga".
                var cAttr1 = (string)GetPSObjectProperty(psobject, "CustomAttribute1");
                if (!string.Equals(organizationId, cAttr1, StringComparison.InvariantCultureIgnoreCase))
                    continue;
            }

            ExchangeAccount mbx = new()
            {
                AccountName = (string)GetPSObjectProperty(psobject, "sAMAccountName")
            };
            // Recipients with no sAMAccountName fall back to Alias, so AccountName is filled from
            // one of the two.
            if (string.IsNullOrEmpty(mbx.AccountName))
                mbx.AccountName = (string)GetPSObjectProperty(psobject, "Alias");

            mbx.DisplayName = (string)GetPSObjectProperty(psobject, "DisplayName");
            mbx.PrimaryEmailAddress = ObjToString(GetPSObjectProperty(psobject, "PrimarySmtpAddress"));

            mbx.AccountType = ParseAccountType(ObjToString(GetPSObjectProperty(psobject, "RecipientType")));
            // For contacts, the external address replaces PrimarySmtpAddress, but only when it
            // starts with uppercase "SMTP:". The first five characters are then cut off, and a
            // lowercase "smtp:" value leaves PrimarySmtpAddress in place.
            if (mbx.AccountType == ExchangeAccountType.Contact)
            {
                string extAddress = ObjToString(GetPSObjectProperty(psobject, "ExternalEmailAddress"));
                if (!string.IsNullOrEmpty(extAddress) && extAddress.StartsWith("SMTP:"))
                    mbx.PrimaryEmailAddress = extAddress.Substring(5);
            }

            mbx.UserPrincipalName = ObjToString(GetPSObjectPropertySafe(psobject, "UserPrincipalName"));
            return mbx;
        }

        return null;
    }

    /// <summary>
    /// Any RecipientType not listed, including null, falls to the discard arm and maps to Mailbox.
    /// Callers therefore cannot tell an unrecognized type from a real mailbox.
    /// </summary>
    protected ExchangeAccountType ParseAccountType(string type)
    {
        return type switch
        {
            "UserMailbox" => ExchangeAccountType.Mailbox,
            "MailContact" => ExchangeAccountType.Contact,
            "MailUniversalDistributionGroup" => ExchangeAccountType.DistributionList,
            "PublicFolder" => ExchangeAccountType.PublicFolder,
            _ => ExchangeAccountType.Mailbox
        };
    }

    /// <summary>
    /// Returns the Name of the first object from GetMailboxObject, or an empty string when that
    /// property is not a string.
    /// </summary>
    protected string GetMailboxCommonName(Runspace runSpace, string accountName)
    {
        var mailboxPSObject = GetMailboxObject(runSpace, accountName);
        return (GetPSObjectProperty(mailboxPSObject[0], "Name") as string) ?? "";
    }

    /// <summary>
    /// Builds the "identity:\folder" form that Get-MailboxFolderPermission takes. The scope keyword
    /// in folderName is replaced by the Name the first statistics entry reports, when there is one.
    /// Example: accountId "u1" with scope "Calendar" and a reported name "Calendar" gives
    /// "u1:\Calendar".
    /// </summary>
    protected string GetMailboxFolderPath(Runspace runSpace, string accountId, string folderName)
    {
        // get actual folder name
        var cmd = new Command("Get-MailboxFolderStatistics");
        cmd.Parameters.Add("FolderScope", folderName);
        cmd.Parameters.Add("Identity", accountId);
        var stats = ExecuteShellCommand(runSpace, cmd);
        if (stats.Count > 0)
        {
            string nm = GetPSObjectProperty(stats[0], "Name")?.ToString();
            if (!string.IsNullOrEmpty(nm))
                folderName = nm;
        }

        return accountId + ":\\" + folderName;
    }

    /// <summary>
    /// Each GrantSendOnBehalfTo entry is resolved without an organization filter, and entries that
    /// Get-Recipient cannot resolve are dropped.
    /// </summary>
    protected ExchangeAccount[] GetSendOnBehalfAccounts(Runspace runSpace, PSObject exchangeObject)
    {
        List<ExchangeAccount> accounts = new();
        foreach (var item in UnwrapPsObjectToList(GetPSObjectProperty(exchangeObject, "GrantSendOnBehalfTo")))
        {
            var account = GetExchangeAccount(runSpace, item.ToString());
            if (account != null)
                accounts.Add(account);
        }

        return accounts.ToArray();
    }

    /// <summary>
    /// Exchange APIs may return a single object or a .NET collection wrapped in a <see cref="PSObject"/>;
    /// the underlying list is returned, or an empty one.
    /// </summary>
    private static IList UnwrapPsObjectToList(object value)
    {
        // Unwrapping first lets the IList test see the collection inside a PSObject. A null or a
        // single non-list value yields an empty list, not a one-element list.
        if (value is PSObject pso)
            value = pso.BaseObject;
        return value as IList ?? Array.Empty<object>();
    }

    /// <summary>
    /// Direct senders come first and DL-member senders after them; the two lists are not
    /// deduplicated, and entries are resolved without an organization filter.
    /// </summary>
    protected ExchangeAccount[] GetAcceptedAccounts(Runspace runSpace, PSObject mailbox)
    {
        var accounts = new List<ExchangeAccount>();
        // AcceptMessagesOnlyFrom
        foreach (var item in UnwrapPsObjectToList(GetPSObjectProperty(mailbox, "AcceptMessagesOnlyFrom")))
        {
            var account = GetExchangeAccount(runSpace, item.ToString());
            if (account != null)
                accounts.Add(account);
        }

        // AcceptMessagesOnlyFromDLMembers
        foreach (var item in UnwrapPsObjectToList(GetPSObjectProperty(mailbox, "AcceptMessagesOnlyFromDLMembers")))
        {
            var account = GetExchangeAccount(runSpace, item.ToString());
            if (account != null)
                accounts.Add(account);
        }

        return accounts.ToArray();
    }

    /// <summary>
    /// Same shape as GetAcceptedAccounts: direct rejected senders first, then DL-member ones, each
    /// resolved without an organization filter and not deduplicated.
    /// </summary>
    protected ExchangeAccount[] GetRejectedAccounts(Runspace runSpace, PSObject mailbox)
    {
        var accounts = new List<ExchangeAccount>();
        // RejectMessagesFrom
        foreach (var item in UnwrapPsObjectToList(GetPSObjectProperty(mailbox, "RejectMessagesFrom")))
        {
            var account = GetExchangeAccount(runSpace, item.ToString());
            if (account != null)
                accounts.Add(account);
        }

        // RejectMessagesFromDLMembers
        foreach (var item in UnwrapPsObjectToList(GetPSObjectProperty(mailbox, "RejectMessagesFromDLMembers")))
        {
            var account = GetExchangeAccount(runSpace, item.ToString());
            if (account != null)
                accounts.Add(account);
        }

        return accounts.ToArray();
    }

    /// <summary>
    /// Each Get-ADPermission entry whose ExtendedRights contains Send-as adds one account for its
    /// User, resolved within the organization. A user granted in several entries is added once per
    /// entry.
    /// </summary>
    protected ExchangeAccount[] GetSendAsAccounts(Runspace runSpace, string organizationId, string accountId)
    {
        var cmd = new Command("Get-ADPermission");
        cmd.Parameters.Add("Identity", accountId);
        var perms = ExecuteShellCommand(runSpace, cmd);
        List<ExchangeAccount> accounts = new();
        foreach (PSObject perm in perms)
        {
            string user = GetPSObjectProperty(perm, "User")?.ToString() ?? "";
            foreach (var item in UnwrapPsObjectToList(GetPSObjectProperty(perm, "ExtendedRights")))
            {
                // The true argument makes the match case-insensitive, so "send-as" and "Send-As"
                // both count.
                if (string.Compare(item.ToString(), "Send-as", true) == 0)
                {
                    var account = GetOrganizationAccount(runSpace, organizationId, user);
                    if (account != null)
                        accounts.Add(account);
                }
            }
        }

        return accounts.ToArray();
    }


    /// <summary>
    /// Same pattern as GetSendAsAccounts, applied to the FullAccess value in the AccessRights of
    /// each Get-MailboxPermission entry.
    /// </summary>
    protected ExchangeAccount[] GetMailBoxFullAccessAccounts(Runspace runSpace, string organizationId,
        string accountName)
    {
        var cmd = new Command("Get-MailboxPermission");
        cmd.Parameters.Add("Identity", accountName);
        var perms = ExecuteShellCommand(runSpace, cmd);
        List<ExchangeAccount> accounts = new();
        foreach (PSObject perm in perms)
        {
            string user = GetPSObjectProperty(perm, "User")?.ToString() ?? "";
            foreach (var item in UnwrapPsObjectToList(GetPSObjectProperty(perm, "AccessRights")))
            {
                if (string.Compare(item.ToString(), "FullAccess", true) == 0)
                {
                    var account = GetOrganizationAccount(runSpace, organizationId, user);
                    if (account != null)
                        accounts.Add(account);
                }
            }
        }

        return accounts.ToArray();
    }

    /// <summary>
    /// The folder path is resolved first, so the permission query receives the name the mailbox
    /// itself reports for its calendar.
    /// </summary>
    protected ExchangeAccount[] GetCalendarAccounts(Runspace runSpace, string organizationId, string accountId)
    {
        string folderPath = GetMailboxFolderPath(runSpace, accountId, "Calendar");
        return GetMailboxFolderPermissions(runSpace, organizationId, folderPath).ToArray();
    }

    protected ExchangeAccount[] GetContactFolderAccounts(Runspace runSpace, string organizationId, string accountId)
    {
        string folderPath = GetMailboxFolderPath(runSpace, accountId, "Contacts");
        return GetMailboxFolderPermissions(runSpace, organizationId, folderPath).ToArray();
    }

    /// <summary>
    /// Each permission entry with at least one access right whose User resolves within the
    /// organization becomes an account. Only its first right is copied into PublicFolderPermission.
    /// </summary>
    protected List<ExchangeAccount> GetMailboxFolderPermissions(Runspace runSpace, string organizationId,
        string folderPath)
    {
        var cmd = new Command("Get-MailboxFolderPermission");
        cmd.Parameters.Add("Identity", folderPath);
        var folderperms = ExecuteShellCommand(runSpace, cmd);
        List<ExchangeAccount> accounts = new();
        foreach (PSObject perm in folderperms)
        {
            string user = GetPSObjectProperty(perm, "User")?.ToString() ?? "";
            var rightsEnumerable = UnwrapPsObjectToList(GetPSObjectProperty(perm, "AccessRights"));
            // Skipping empty rights before the lookup avoids a Get-Recipient call and guarantees
            // First() below has an element.
            if (rightsEnumerable.Count == 0)
                continue;
            var account = GetOrganizationAccount(runSpace, organizationId, user);
            if (account != null)
            {
                account.PublicFolderPermission = rightsEnumerable.Cast<object>().First().ToString();
                accounts.Add(account);
            }
        }

        return accounts;
    }

    /// <summary>
    /// Unlike GetSendOnBehalfAccounts, this reads the mailbox itself by accountId and applies the
    /// organization filter to each delegate. A missing mailbox yields an empty array.
    /// </summary>
    protected ExchangeAccount[] GetOnBehalfOfAccounts(Runspace runSpace, string organizationId, string accountId)
    {
        var cmd = new Command("Get-Mailbox");
        cmd.Parameters.Add("Identity", accountId);
        var mailbox = ExecuteShellCommand(runSpace, cmd).FirstOrDefault();
        var accounts = new List<ExchangeAccount>();
        if (mailbox == null)
            return accounts.ToArray();
        // GrantSendOnBehalfTo
        foreach (var item in UnwrapPsObjectToList(GetPSObjectProperty(mailbox, "GrantSendOnBehalfTo")))
        {
            var account = GetOrganizationAccount(runSpace, organizationId, item.ToString());
            if (account != null)
                accounts.Add(account);
        }

        return accounts.ToArray();
    }

    /// <summary>
    /// Members that Get-Recipient resolves are added as they are. The others are looked up in AD by
    /// DistinguishedName and added as User accounts with only sAMAccountName and UserPrincipalName
    /// set. Members absent from AD as well are left out.
    /// </summary>
    protected ExchangeAccount[] GetGroupMembers(Runspace runSpace, string groupId)
    {
        List<ExchangeAccount> accounts = new();
        var cmd = new Command("Get-DistributionGroupMember");
        cmd.Parameters.Add("Identity", groupId);
        var members = ExecuteShellCommand(runSpace, cmd);
        foreach (PSObject member in members)
        {
            string id = GetPSObjectIdentity(member);
            var account = GetExchangeAccount(runSpace, id);
            if (account != null)
            {
                accounts.Add(account);
                continue;
            }

            // add from AD
            string objDN = (string)GetPSObjectProperty(member, "DistinguishedName");
            // The callback appends to the outer accounts list, so the result stays in membership
            // order.
            AdController.Execute(mng =>
                {
                    string path = ActiveDirectoryUtils.AddADPrefix(objDN, mng.DomainController);
                    if (!mng.AdObjectExists(path))
                        return;
                    DirectoryEntry entry = mng.GetADObject(path);
                    var accountName = ActiveDirectoryUtils.GetADObjectStringProperty(entry, "sAMAccountName");
                    var userPrincipalName = ActiveDirectoryUtils.GetADObjectStringProperty(entry, "UserPrincipalName");
                    accounts.Add(new ExchangeAccount
                    {
                        AccountName = accountName,
                        AccountType = ExchangeAccountType.User,
                        UserPrincipalName = userPrincipalName
                    });
                }
            );
        }

        return accounts.ToArray();
    }

    /// <summary>
    /// Because Select is lazy, only the first manager entry is looked up. Its result is returned
    /// even if it is null, and later entries are never tried.
    /// </summary>
    protected ExchangeAccount GetGroupManagerFirstAccount(Runspace runSpace, PSObject group)
    {
        return GetGroupManager(group).Select(item => GetExchangeAccount(runSpace, item)).FirstOrDefault();
    }

    /// <summary>
    /// Looks up every manager entry and drops those that do not resolve.
    /// </summary>
    protected ExchangeAccount[] GetGroupManagerAccounts(Runspace runSpace, PSObject group)
    {
        return GetGroupManager(group).Select(item => GetExchangeAccount(runSpace, item)).Where(a => a != null)
            .ToArray();
    }

    /// <summary>
    /// Returns null when the entry has no manager attribute or the prefixed manager path does not
    /// exist in AD. AccountName is taken from the AD Name attribute, not sAMAccountName.
    /// </summary>
    protected ExchangeAccount GetManager(DirectoryEntry entry)
    {
        return AdController.Execute(mng =>
        {
            ExchangeAccount manager = null;
            string managerDN = ActiveDirectoryUtils.GetADObjectStringProperty(entry, "manager");
            if (string.IsNullOrEmpty(managerDN))
                return manager;
            managerDN = ActiveDirectoryUtils.AddADPrefix(managerDN, mng.DomainController);
            if (!mng.AdObjectExists(managerDN))
                return manager;
            DirectoryEntry mEntry = mng.GetADObject(managerDN);
            manager = new ExchangeAccount
            {
                DisplayName = ActiveDirectoryUtils.GetADObjectStringProperty(mEntry, "displayName"),
                AccountName = ActiveDirectoryUtils.GetADObjectStringProperty(mEntry, "Name")
            };
            return manager;
        });
    }

    /// <summary>
    /// Any exception from Get-Recipient is treated as absence, so every failure of the command
    /// makes this return false.
    /// </summary>
    protected bool CheckEmailExist(Runspace runSpace, string email)
    {
        try
        {
            var cmd = new Command("Get-Recipient");
            cmd.Parameters.Add("Identity", email);
            var mailbox = ExecuteShellCommand(runSpace, cmd);
            return mailbox != null && mailbox.Count > 0;
        }
        catch
        {
            // does not exists
            return false;
        }
    }

    /// <summary>
    /// Journaling addresses live under a subdomain: subDomain "sub" and domain "dom" give
    /// "sub.dom"; otherwise domain is returned unchanged.
    /// </summary>
    protected string GetDomain(bool isJournaling, string subDomain, string domain)
    {
        if (!isJournaling)
            return domain;

        return subDomain + "." + domain;
    }

    /// <summary>
    /// id is a distinguished name that gets the domain controller prefix. targetAddress is stored
    /// with an "SMTP:" prefix, and CommitChanges persists it.
    /// </summary>
    protected void SetContactEmail(string id, string email)
    {
        AdController.Execute(adManager =>
        {
            string path = ActiveDirectoryUtils.AddADPrefix(id, adManager.DomainController);
            DirectoryEntry contactEntry = adManager.GetADObject(path);

            ActiveDirectoryUtils.SetADObjectPropertyValue(contactEntry, "targetAddress", "SMTP:" + email);
            contactEntry.CommitChanges();
        });
    }

    /// <summary>
    /// The reverse of SetContactEmail: the "smtp:" prefix is stripped case-insensitively, and a
    /// value without it is returned unchanged.
    /// </summary>
    protected string GetContactEmail(string id)
    {
        return AdController.Execute(adManager =>
        {
            string path = ActiveDirectoryUtils.AddADPrefix(id, adManager.DomainController);
            DirectoryEntry contactEntry = adManager.GetADObject(path);

            string email = ActiveDirectoryUtils.GetADObjectStringProperty(contactEntry, "targetAddress");
            if (email != null && email.ToLower().StartsWith("smtp:"))
                email = email.Substring(5);

            return email;
        });
    }

    /// <summary>
    /// Returns the first address flagged Primary, or null when none is.
    /// </summary>
    protected string GetPrimaryEmailAddress(PSObject result)
    {
        // get addresses
        var addresses = PsObjectHelper.ParseEmailAddresses(GetPSObjectProperty(result, "EmailAddresses"));

        // return primary e-mail
        foreach (var addr in addresses)
        {
            if (addr.Primary)
                return addr.Email;
        }

        return null;
    }

    /// <summary>
    /// Returns CustomAttribute3 as a string, with an empty value turned into null.
    /// </summary>
    protected string GetCynedexWindowsEmailAddress(PSObject result)
    {
        var CustomAttribute3 = ObjToString(GetPSObjectPropertySafe(result, "CustomAttribute3"));
        if (string.IsNullOrEmpty(CustomAttribute3))
        {
            return null;
        }

        return CustomAttribute3;
    }

    /// <summary>
    /// Adds "OU=name" under the root OU using the root's own schema class. The path is read before
    /// CommitChanges, and both entries are closed in finally whether or not creation succeeds.
    /// </summary>
    protected string CreateOrganizationalUnit(string name)
    {
        DirectoryEntry entryRootOU = null;
        DirectoryEntry entry = null;
        try
        {
            // create OU service
            entryRootOU = GetRootOU();
            entry = entryRootOU.Children.Add("OU=" + name, entryRootOU.SchemaClassName);
            string entryPath = entry.Path;
            entry.CommitChanges();

            return entryPath;
        }
        finally
        {
            entry?.Close();
            entryRootOU?.Close();
        }
    }

    protected DirectoryEntry GetRootOU()
    {
        StringBuilder sb = new();
        AppendProtocol(sb);
        AppendDomainController(sb);
        AppendOUPath(sb, RootOU);
        AppendDomainPath(sb, RootDomain);
        return AdController.Execute(adManager => { return adManager.GetADObject(sb.ToString()); });
    }

    /// <summary>
    /// No protocol or server part is added. The organization OU is appended before RootOU, so it
    /// reads as a child of the root in distinguished-name order.
    /// </summary>
    protected string GetOrganizationPath(string organizationId)
    {
        StringBuilder sb = new StringBuilder();
        AppendOUPath(sb, organizationId);
        AppendOUPath(sb, RootOU);
        AppendDomainPath(sb, RootDomain);
        return sb.ToString();
    }

    protected void AppendProtocol(StringBuilder sb)
    {
        sb.Append("LDAP://");
    }

    /// <summary>
    /// An explicit domainController overrides PrimaryDomainController. When both are empty nothing
    /// is appended, leaving a serverless path.
    /// </summary>
    protected void AppendDomainController(StringBuilder sb, string domainController = null)
    {
        string dc = domainController ?? PrimaryDomainController;

        if (!string.IsNullOrEmpty(dc))
            sb.Append(dc + "/");
    }

    protected void AppendOUPath(StringBuilder sb, string ou)
    {
        AdController.AppendOUPath(sb, ou);
    }

    protected void AppendDomainPath(StringBuilder sb, string domain)
    {
        AdController.AppendDomainPath(sb, domain);
    }

    /// <summary>
    /// Returns one UserPrincipalName per object that Get-User returns for the distinguished name.
    /// </summary>
    protected List<string> GetADUserPrincipalNamesByDistinguishedName(Runspace runSpace, string distinguishedName)
    {
        Command cmd = new Command("Get-User");
        cmd.Parameters.Add("Identity", distinguishedName);
        var result = ExecuteShellCommand(runSpace, cmd);
        var list = result.Select(x => x.GetString("UserPrincipalName")).ToList();
        return list;
    }

    /// <summary>
    /// checkExist is passed negated as the last ExecuteShellCommand argument.
    /// CheckOrganizationRootFolder sets it to true when it only probes whether the folder exists.
    /// </summary>
    protected Collection<PSObject> GetPublicFolderObject(Runspace runSpace, string mailbox, string id,
        bool checkExist = false)
    {
        var cmd = new Command("Get-PublicFolder");
        cmd.Parameters.Add("Identity", id);
        return ExecuteShellCommand(runSpace, cmd, true, !checkExist);
    }

    /// <summary>
    /// Returns the identity of the newly created folder as read from the cmdlet result.
    /// </summary>
    protected string AddPublicFolder(Runspace runSpace, string name, string path, string mailbox)
    {
        var cmd = new Command("New-PublicFolder");
        cmd.Parameters.Add("Name", name);
        cmd.Parameters.Add("Path", path);
        cmd.Parameters.Add("Mailbox", mailbox);
        Collection<PSObject> result = ExecuteShellCommand(runSpace, cmd);
        return GetResultObjectIdentity(result);
    }

    /// <summary>
    /// Removes the Default user's Author right first, then grants the security group Reviewer.
    /// </summary>
    protected void SetPublicFolderPermissions(Runspace runSpace, string folder, string securityGroup)
    {
        // set permissions
        RemovePublicFolderClientPermission(runSpace, folder, "Default", "Author");
        AddPublicFolderClientPermission(runSpace, folder, securityGroup, "Reviewer");
    }

    protected void AddPublicFolderClientPermission(Runspace runSpace, string id, string user, string permission)
    {
        var cmd = new Command("Add-PublicFolderClientPermission");
        cmd.Parameters.Add("Identity", id);
        cmd.Parameters.Add("User", user);
        cmd.Parameters.Add("AccessRights", permission);
        ExecuteShellCommand(runSpace, cmd);
    }

    /// <summary>
    /// Creates the organization's public folder mailbox only when the lookup returns nothing. The
    /// transaction is started only in that case, and the new mailbox is registered as
    /// "canonicalName/mailboxName". A failure rolls back and rethrows.
    /// </summary>
    protected void CheckOrganizationPublicFolderMailbox(Runspace runSpace, string orgCanonicalName,
        string organizationId, string domain)
    {
        var orgFolder = GetPublicFolderMailbox(runSpace, orgCanonicalName,
            ActiveDirectoryUtils.GetPublicFolderMailboxName(organizationId), true);
        if (orgFolder is null || orgFolder.Count == 0)
        {
            ExchangeTransaction transaction = StartTransaction();
            try
            {
                // create new one
                AddPublicFolderMailbox(runSpace, orgCanonicalName, ActiveDirectoryUtils.GetPublicFolderMailboxName(organizationId),
                    "default-pfolder", domain, GetAddressBookPolicyName(organizationId));

                // register create folder in transaction
                transaction.RegisterNewPublicFolderMailbox(orgCanonicalName + "/" + ActiveDirectoryUtils.GetPublicFolderMailboxName(organizationId));
            }
            catch
            {
                RollbackTransaction(transaction);
                throw;
            }
        }
    }

    /// <summary>
    /// Creates the root folder in the organization's public folder mailbox only when it is not
    /// found, then registers, mail-enables and secures it.
    /// </summary>
    protected void CheckOrganizationRootFolder(Runspace runSpace, string folder, string user, string orgCanonicalName,
        string organizationId)
    {
        var name = ActiveDirectoryUtils.GetPublicFolderMailboxName(organizationId);
        var orgRootFolder = GetPublicFolderObject(runSpace, orgCanonicalName + "/" + name, "\\" + folder, true);
        if (orgRootFolder is null || orgRootFolder.Count == 0)
        {
            ExchangeTransaction transaction = StartTransaction();
            string folderId = null;
            int count = 0;
            // Creation errors are swallowed and retried every five seconds. With count checked
            // after each failure, the 11th failed attempt throws, after ten waits of about fifty
            // seconds in total.
            while (true)
            {
                try
                {
                    folderId = AddPublicFolder(runSpace, folder, "\\", orgCanonicalName + "/" + name);
                }
                catch
                {
                }

                if (!string.IsNullOrEmpty(folderId))
                    break;

                count++;
                if (count > 10)
                    throw new Exception("Could not create organization root folder");
                Thread.Sleep(5000);
            }

            // A failure in registration, mail-enabling or permissions rolls back everything
            // registered so far and rethrows.
            try
            {
                // register create folder
                transaction.RegisterNewPublicFolder(orgCanonicalName + "/" + name, folderId);

                // enable mail folder
                EnableMailPublicFolderSimple(folderId);

                // set permissions
                SetPublicFolderPermissions(runSpace, folderId, user);
            }
            catch
            {
                RollbackTransaction(transaction);
                throw;
            }
        }
    }

    protected void CheckOrganizationRootPublicFolderPermission(Runspace runSpace, string organizationId)
    {
        // Grants the Anonymous user CreateItems on the folder "\organizationId".
        AddPublicFolderClientPermission(runSpace, "\\" + organizationId, "Anonymous", "CreateItems");
    }

    /// <summary>
    /// Opens and closes its own runspace instead of using the caller's; the finally block closes it
    /// even when the command throws.
    /// </summary>
    protected void EnableMailPublicFolderSimple(string folder)
    {
        Runspace runSpace = null;
        try
        {
            runSpace = OpenRunspace();

            Command cmd = new Command("Enable-MailPublicFolder");
            cmd.Parameters.Add("Identity", folder);
            ExecuteShellCommand(runSpace, cmd);
        }
        finally
        {
            CloseRunspace(runSpace);
        }
    }

    /// <summary>
    /// Name, SamAccountName and Alias all take groupName. The result is passed through
    /// CheckResultObjectDN and its return value is handed back.
    /// </summary>
    protected string CreateSecurityDistributionGroup(Runspace runSpace, string ouName, string groupName)
    {
        var cmd = new Command("New-DistributionGroup");
        cmd.Parameters.Add("Name", groupName);
        cmd.Parameters.Add("Type", "Security");
        cmd.Parameters.Add("OrganizationalUnit", ouName);
        cmd.Parameters.Add("SamAccountName", groupName);
        cmd.Parameters.Add("Alias", groupName);
        var result = ExecuteShellCommand(runSpace, cmd);
        return CheckResultObjectDN(result);
    }
}
