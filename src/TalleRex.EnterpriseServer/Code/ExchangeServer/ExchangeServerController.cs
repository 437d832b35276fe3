using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.ExchangeServer;

/// <summary>
/// Exchange Server work on hosted organizations: the mail side of the organization's accounts (mailboxes, contacts,
/// distribution lists, public folders) and its mailbox plans, retention, disclaimers, rules and devices. The panel keeps
/// the records (ExchangeAccounts and the Exchange* tables); the mail work goes to the provider of the space's "Exchange"
/// service on its Core.Server. The organization and its access rules are the organizations service's: it is found
/// through <see cref="IOrganizationController"/>, so a caller reaches only the organizations of the spaces it reaches.
/// Reads of what the caller may not reach throw; changes answer the negative codes below.
/// </summary>
public partial class ExchangeServerController : IExchangeServerController
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly IOrganizationController _orgs;
    private readonly Tasks.ITaskManager _taskManager;
    private readonly Packages.IPackageController _packages;
    private readonly System.ISystemController _system;

    public const int ErrorAccessDenied = -55;
    public const int ErrorQuotaExceeded = -302;
    public const int ErrorAccountNotFound = -101;
    public const int ErrorOrgNotFound = -2702;
    public const int ErrorDomainNotFound = -2704;
    public const int ErrorInvalidData = -2707;
    /// <summary>The address (or account name) is already used by another recipient.</summary>
    public const int ErrorEmailExists = -1103;
    public const int ErrorPlanNotFound = -1104;
    /// <summary>The plan is the organization's default or still set on mailboxes.</summary>
    public const int ErrorPlanInUse = -1105;
    public const int ErrorPrimaryAddress = -1106;
    public const int ErrorProvider = -1107;

    internal const string MailboxesQuota = "Exchange2007.Mailboxes";
    internal const string ContactsQuota = "Exchange2007.Contacts";
    internal const string DistributionListsQuota = "Exchange2007.DistributionLists";
    internal const string PublicFoldersQuota = "Exchange2007.PublicFolders";

    /// <summary>Account types that hold a mailbox.</summary>
    internal static readonly ExchangeAccountType[] MailboxTypes =
    {
        ExchangeAccountType.Mailbox, ExchangeAccountType.Room, ExchangeAccountType.Equipment,
        ExchangeAccountType.SharedMailbox, ExchangeAccountType.JournalingMailbox,
    };

    public ExchangeServerController(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs,
        Tasks.ITaskManager taskManager, Packages.IPackageController packages, System.ISystemController system)
    {
        _db = db;
        _security = security;
        _orgs = orgs;
        _taskManager = taskManager;
        _packages = packages;
        _system = system;
    }

    #region Organization, access and provider

    /// <summary>The organization for a read: null when there is none; throws when the caller may not reach it.</summary>
    private Organization? ReadOrg(int itemId) => _orgs.GetOrganization(itemId);

    private Organization DemandOrg(int itemId) =>
        ReadOrg(itemId) ?? throw new InvalidOperationException($"Organization {itemId} is not found.");

    /// <summary>0 and the organization when the caller may change it; else the error code.</summary>
    private int OrgForChange(int itemId, out Organization org)
    {
        try
        {
            org = ReadOrg(itemId)!;
        }
        catch (UnauthorizedAccessException)
        {
            org = null!;
            return ErrorAccessDenied;
        }
        return org == null ? ErrorOrgNotFound : 0;
    }

    /// <summary>0, the organization and the account when the caller may change it; else the error code.</summary>
    private int AccountForChange(int itemId, int accountId, out Organization org, out ExchangeAccountsEntity account)
    {
        account = null!;
        var check = OrgForChange(itemId, out org);
        if (check < 0)
            return check;
        account = FindAccount(itemId, accountId)!;
        return account == null ? ErrorAccountNotFound : 0;
    }

    private ExchangeAccountsEntity? FindAccount(int itemId, int accountId) =>
        _db.ExchangeAccounts.FirstOrDefault(a => a.AccountID == accountId && a.ItemID == itemId);

    /// <summary>The account of the organization for a read (null when there is none); throws as <see cref="ReadOrg"/>.</summary>
    private ExchangeAccountsEntity? ReadAccount(int itemId, int accountId)
    {
        DemandOrg(itemId);
        return FindAccount(itemId, accountId);
    }

    /// <summary>The account by its ID alone, its organization checked for the caller.</summary>
    private ExchangeAccountsEntity? ReadAccount(int accountId)
    {
        var account = _db.ExchangeAccounts.FirstOrDefault(a => a.AccountID == accountId);
        if (account != null)
            DemandOrg(account.ItemID);
        return account;
    }

    /// <summary>The Exchange provider of the organization's space, on its Core.Server.</summary>
    private ExchangeServerProxy Proxy(Organization org) =>
        ServiceProxyFactory.GetPackageServiceProxy<ExchangeServerProxy>(_db, org.PackageId, ResourceGroups.Exchange);

    private int ExchangeServiceId(Organization org) => ServiceProxyFactory.GetPackageServiceId(_db, org.PackageId, ResourceGroups.Exchange);

    /// <summary>A setting of the space's Exchange service (e.g. MailboxDatabase), null when not set.</summary>
    private string? ServiceSetting(Organization org, string name)
    {
        var serviceId = ExchangeServiceId(org);
        if (serviceId == 0)
            return null;
        var prefix = name + "=";
        return ServiceProxyFactory.GetProviderSettings(_db, serviceId)
            .FirstOrDefault(s => s.StartsWith(prefix, StringComparison.OrdinalIgnoreCase))?.Substring(prefix.Length);
    }

    /// <summary>Runs provider work as a task of the audit log; a failure is written to the task and thrown on.</summary>
    private T InTask<T>(string taskName, string itemName, Func<T> work)
    {
        using (_taskManager.StartTask("EXCHANGE", taskName, itemName))
        {
            try
            {
                return work();
            }
            catch (Exception ex)
            {
                _taskManager.WriteError(ex, ex.Message);
                throw;
            }
        }
    }

    private void InTask(string taskName, string itemName, Action work) =>
        InTask(taskName, itemName, () => { work(); return 0; });

    /// <summary>Whether the space's count of the quota is used up (-1 or no quota: unlimited).</summary>
    private bool QuotaExceeded(int packageId, string quotaName, int used)
    {
        var quota = _packages.GetPackageQuota(packageId, quotaName);
        return quota != null && quota.QuotaAllocatedValue != -1 && used >= quota.QuotaAllocatedValue;
    }

    /// <summary>How many accounts of the types the organizations of the space (nested spaces included) hold.</summary>
    private int SpaceCount(int packageId, params ExchangeAccountType[] types)
    {
        var packageIds = Packages.PackageController.NestedPackageIds(_db, packageId);
        var orgIds = _db.ServiceItems.Where(i => i.PackageID != null && packageIds.Contains(i.PackageID.Value)
            && _db.ExchangeOrganizations.Any(o => o.ItemID == i.ItemID)).Select(i => i.ItemID).ToList();
        var t = types.Select(x => (int)x).ToList();
        return _db.ExchangeAccounts.Count(a => orgIds.Contains(a.ItemID) && t.Contains(a.AccountType));
    }

    /// <summary>The names of the organization's domains (the addresses of its recipients are on them).</summary>
    private List<string> OrgDomains(int itemId) =>
        (_orgs.GetOrganizationDomains(itemId) ?? new List<OrganizationDomainName>()).Select(d => d.DomainName).ToList();

    private string DefaultDomain(int itemId) =>
        (_orgs.GetOrganizationDomains(itemId) ?? new List<OrganizationDomainName>()).OrderByDescending(d => d.IsDefault)
            .Select(d => d.DomainName).FirstOrDefault() ?? "";

    /// <summary>Whether an address is taken by any recipient but the one given (as primary or extra address).</summary>
    private bool EmailTaken(string email, int exceptAccountId = 0)
    {
        var lower = email.ToLowerInvariant();
        return _db.ExchangeAccounts.Any(a => a.AccountID != exceptAccountId && a.PrimaryEmailAddress != null && a.PrimaryEmailAddress.ToLower() == lower)
            || _db.ExchangeAccountEmailAddresses.Any(e => e.AccountID != exceptAccountId && e.EmailAddress.ToLower() == lower);
    }

    /// <summary>A unique account name from the name given (name, name1, name2...).</summary>
    private string UniqueAccountName(string name)
    {
        var baseName = new string(name.Where(c => char.IsLetterOrDigit(c) || c == '.' || c == '-' || c == '_').ToArray());
        if (baseName.Length == 0)
            baseName = "account";
        if (baseName.Length > 18)
            baseName = baseName[..18];
        var candidate = baseName;
        for (var i = 1; _db.ExchangeAccounts.Any(a => a.AccountName == candidate); i++)
            candidate = baseName + i;
        return candidate;
    }

    /// <summary>Splits "name@domain"; false when either part is empty.</summary>
    private static bool SplitEmail(string? email, out string name, out string domain)
    {
        var at = (email ?? "").Trim().LastIndexOf('@');
        name = at > 0 ? email!.Trim()[..at] : "";
        domain = at > 0 ? email!.Trim()[(at + 1)..].ToLowerInvariant() : "";
        return name.Length > 0 && domain.Length > 0 && !name.Contains(' ');
    }

    #endregion

    #region Accounts

    /// <summary>The model of an account as the panel keeps it.</summary>
    private ExchangeAccount ToAccount(ExchangeAccountsEntity a, Dictionary<int, string>? planNames = null) => new()
    {
        AccountId = a.AccountID,
        ItemId = a.ItemID,
        AccountType = (ExchangeAccountType)a.AccountType,
        AccountName = a.AccountName!,
        SamAccountName = a.SamAccountName!,
        DisplayName = a.DisplayName!,
        PrimaryEmailAddress = a.PrimaryEmailAddress!,
        AlternateEmailAddress = a.AlternateEmailAddress!,
        UserPrincipalName = a.UserPrincipalName!,
        MailEnabledPublicFolder = a.MailEnabledPublicFolder ?? false,
        MailboxPlanId = a.MailboxPlanId ?? 0,
        MailboxPlan = a.MailboxPlanId is int p && planNames != null ? planNames.GetValueOrDefault(p)! : null!,
        ArchivingMailboxPlanId = a.ArchivingMailboxPlanID ?? 0,
        EnableArchiving = a.EnableArchiving ?? false,
        AccountStatus = (ExchangeAccountStatus)a.AccountStatus,
        LevelId = a.LevelID ?? 0,
        IsVIP = a.IsVIP,
        IsO365Account = a.IsO365Account,
        IsO365PasswordSynced = a.IsO365PasswordSynced,
        O365WrongAccount = a.O365WrongAccount ?? false,
        AzureObjectId = a.AzureObjectId!,
        OrganizationLocationId = a.OrganizationLocationId,
        PeerId = a.PeerId,
        Disabled = a.DisabledByCustomer ?? false,
        ForwardingEnabled = a.ForwardingEnabled,
        MailboxDeleted = a.MailboxDeleted ?? false,
        JournalingRuleId = a.JournalingRuleId,
        CreationDateTime = a.CreatedDate,
        PackageId = _db.ServiceItems.Where(i => i.ItemID == a.ItemID).Select(i => i.PackageID ?? 0).FirstOrDefault(),
    };

    private Dictionary<int, string> PlanNames(int itemId) =>
        _db.ExchangeMailboxPlans.Where(p => p.ItemID == itemId).ToDictionary(p => p.MailboxPlanId, p => p.MailboxPlan);

    private List<ExchangeAccount> ToAccounts(int itemId, IEnumerable<ExchangeAccountsEntity> rows)
    {
        var names = PlanNames(itemId);
        return rows.Select(r => ToAccount(r, names)).ToList();
    }

    /// <summary>The accounts of the organization named (by account name), in the order given; unknown names are skipped.</summary>
    private ExchangeAccount[] AccountsByNames(int itemId, IEnumerable<string>? names)
    {
        var list = (names ?? Array.Empty<string>()).Where(n => !string.IsNullOrEmpty(n)).ToList();
        var rows = _db.ExchangeAccounts.Where(a => a.ItemID == itemId && list.Contains(a.AccountName!)).ToList();
        return list.Select(n => rows.FirstOrDefault(r => r.AccountName == n)).Where(r => r != null)
            .Select(r => ToAccount(r!)).ToArray();
    }

    /// <summary>The provider's account models filled from the panel's rows where it knows them (matched by name).</summary>
    private ExchangeAccount[] Known(int itemId, ExchangeAccount[]? accounts)
    {
        if (accounts == null)
            return Array.Empty<ExchangeAccount>();
        var names = accounts.Select(a => a.AccountName).Where(n => n != null).ToList();
        var rows = _db.ExchangeAccounts.Where(a => a.ItemID == itemId && names.Contains(a.AccountName!)).ToList();
        return accounts.Select(a => rows.FirstOrDefault(r => r.AccountName == a.AccountName) is { } row ? ToAccount(row) : a).ToArray();
    }

    /// <summary>The addresses of the account: its primary one and those kept in ExchangeAccountEmailAddresses.</summary>
    private ExchangeEmailAddress[] EmailAddresses(ExchangeAccountsEntity account)
    {
        var extra = _db.ExchangeAccountEmailAddresses.Where(e => e.AccountID == account.AccountID).Select(e => e.EmailAddress).ToList();
        var all = new List<string>();
        if (!string.IsNullOrEmpty(account.PrimaryEmailAddress))
            all.Add(account.PrimaryEmailAddress);
        all.AddRange(extra.Where(e => !all.Contains(e, StringComparer.OrdinalIgnoreCase)));
        return all.Select(e =>
        {
            var primary = string.Equals(e, account.PrimaryEmailAddress, StringComparison.OrdinalIgnoreCase);
            return new ExchangeEmailAddress
            {
                Email = e,
                EmailAddress = e,
                IsPrimary = primary,
                Primary = primary,
                IsUserPrincipalName = string.Equals(e, account.UserPrincipalName, StringComparison.OrdinalIgnoreCase),
            };
        }).ToArray();
    }

    private void KeepEmailAddress(int accountId, string email)
    {
        if (!_db.ExchangeAccountEmailAddresses.Any(e => e.AccountID == accountId && e.EmailAddress.ToLower() == email.ToLower()))
            _db.ExchangeAccountEmailAddresses.Add(new ExchangeAccountEmailAddressesEntity { AccountID = accountId, EmailAddress = email });
    }

    /// <summary>
    /// Adds an address to the recipient: it must be on a domain of the organization and not taken; the provider gets
    /// the whole list through <paramref name="apply"/>.
    /// </summary>
    private int AddEmailAddress(int itemId, int accountId, string emailAddress, Action<Organization, ExchangeAccountsEntity, string[]> apply)
    {
        var check = AccountForChange(itemId, accountId, out var org, out var account);
        if (check < 0)
            return check;
        if (!SplitEmail(emailAddress, out var name, out var domain))
            return ErrorInvalidData;
        if (!OrgDomains(itemId).Contains(domain, StringComparer.OrdinalIgnoreCase))
            return ErrorDomainNotFound;
        var email = $"{name}@{domain}";
        if (EmailTaken(email, accountId))
            return ErrorEmailExists;
        var all = EmailAddresses(account).Select(e => e.Email).Append(email).ToArray();
        InTask("ADD_EMAIL_ADDRESS", email, () => apply(org, account, all));
        KeepEmailAddress(accountId, email);
        _db.SaveChanges();
        return 0;
    }

    private int SetPrimaryEmailAddress(int itemId, int accountId, string emailAddress, Action<Organization, ExchangeAccountsEntity, string> apply)
    {
        var check = AccountForChange(itemId, accountId, out var org, out var account);
        if (check < 0)
            return check;
        var email = (emailAddress ?? "").Trim();
        if (!EmailAddresses(account).Any(e => string.Equals(e.Email, email, StringComparison.OrdinalIgnoreCase)))
            return ErrorInvalidData;
        InTask("SET_PRIMARY_EMAIL_ADDRESS", email, () => apply(org, account, email));
        if (!string.IsNullOrEmpty(account.PrimaryEmailAddress))
            KeepEmailAddress(accountId, account.PrimaryEmailAddress);
        account.PrimaryEmailAddress = email;
        _db.SaveChanges();
        return 0;
    }

    /// <summary>Removes extra addresses; the primary one stays (asking to remove it refuses the call).</summary>
    private int DeleteEmailAddresses(int itemId, int accountId, string[] emailAddresses, Action<Organization, ExchangeAccountsEntity, string[]> apply)
    {
        var check = AccountForChange(itemId, accountId, out var org, out var account);
        if (check < 0)
            return check;
        var remove = (emailAddresses ?? Array.Empty<string>()).Select(e => e.Trim().ToLowerInvariant()).ToList();
        if (remove.Contains((account.PrimaryEmailAddress ?? "").ToLowerInvariant()))
            return ErrorPrimaryAddress;
        var keep = EmailAddresses(account).Select(e => e.Email).Where(e => !remove.Contains(e.ToLowerInvariant())).ToArray();
        InTask("DELETE_EMAIL_ADDRESSES", account.AccountName ?? "", () => apply(org, account, keep));
        _db.ExchangeAccountEmailAddresses.RemoveRange(_db.ExchangeAccountEmailAddresses
            .Where(e => e.AccountID == accountId).ToList().Where(e => remove.Contains(e.EmailAddress.ToLowerInvariant())));
        _db.SaveChanges();
        return 0;
    }

    /// <summary>Removes the account's rows that hang on it (addresses, journal flags, external logins) and the account.</summary>
    private void RemoveAccountRow(ExchangeAccountsEntity account)
    {
        _db.ExchangeAccountEmailAddresses.RemoveRange(_db.ExchangeAccountEmailAddresses.Where(e => e.AccountID == account.AccountID));
        _db.ExchangeAccountDailyJournalEmailEnabled.RemoveRange(_db.ExchangeAccountDailyJournalEmailEnabled.Where(e => e.AccountID == account.AccountID));
        _db.ExchangeAccountsExternalLogins.RemoveRange(_db.ExchangeAccountsExternalLogins.Where(e => e.AccountId == account.AccountID));
        _db.ExchangeMailboxesStatistics.RemoveRange(_db.ExchangeMailboxesStatistics.Where(e => e.ExchangeAccountId == account.AccountID));
        _db.ExchangeAccounts.Remove(account);
    }

    #endregion

    #region Tables

    /// <summary>Filters rows on a column (any of the name columns when none is named) and orders them ("Name [DESC]").</summary>
    private static IEnumerable<T> FilterSort<T>(IEnumerable<T> rows, string? filterColumn, string? filterValue, string? sortColumn, params string[] defaultColumns)
    {
        if (!string.IsNullOrEmpty(filterValue) && filterValue.Replace("%", "").Replace("*", "").Length > 0)
        {
            var columns = string.IsNullOrEmpty(filterColumn) ? defaultColumns : new[] { filterColumn };
            rows = rows.Where(r => columns.Any(c => Like(ColumnText(r, c), filterValue)));
        }
        return SortBy(rows, sortColumn);
    }

    #endregion
}
