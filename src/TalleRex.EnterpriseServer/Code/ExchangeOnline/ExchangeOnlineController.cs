using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.ExchangeOnline;

/// <summary>
/// Exchange Online work on hosted organizations that live in a Microsoft 365 tenant. The tenant holds the mail
/// objects; the panel keeps its records of them (ExchangeAccounts with IsO365Account, the mailbox rule templates, the
/// journal flags, transport rules and dynamic groups it made) and hands the cloud work to the Microsoft Online provider
/// of the space's "ExchangeOnline" service on its Core.Server, with the tenant taken from the organization's Microsoft
/// 365 settings. Organizations and their access rules are the organizations service's (<see cref="IOrganizationController"/>):
/// a read of an organization the caller may not reach throws; a change answers a negative code where the member returns one.
/// </summary>
public partial class ExchangeOnlineController : IExchangeOnlineController
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly IOrganizationController _orgs;
    private readonly Tasks.ITaskManager _taskManager;
    private readonly Packages.IPackageController _packages;
    private readonly ExchangeServer.IExchangeServerController _exchangeServer;
    private readonly System.ISystemController _system;

    public const int ErrorAccessDenied = -55;
    public const int ErrorAccountNotFound = -101;
    public const int ErrorOrgNotFound = -2702;
    public const int ErrorInvalidData = -2707;
    /// <summary>The space's quota of the mailbox kind is used up (the portal's convert page shows -2607 as such).</summary>
    public const int ErrorMailboxTypeQuota = -2607;
    public const int ErrorEmailExists = -1103;
    public const int ErrorProvider = -1107;

    /// <summary>The panel's account types of the tenant's mailboxes.</summary>
    internal static readonly ExchangeAccountType[] OnlineMailboxTypes =
    {
        ExchangeAccountType.OnlineMailbox, ExchangeAccountType.OnlineSharedMailbox,
        ExchangeAccountType.OnlineRoomMailbox, ExchangeAccountType.OnlineEquipmentMailbox,
        ExchangeAccountType.UserMailbox, ExchangeAccountType.RoomMailbox, ExchangeAccountType.EquipmentMailbox,
        ExchangeAccountType.SharedOnlineMailbox, ExchangeAccountType.RemoteSharedMailbox,
    };

    public ExchangeOnlineController(EnterpriseServerContext db, SecurityContext security, IOrganizationController orgs,
        Tasks.ITaskManager taskManager, Packages.IPackageController packages, ExchangeServer.IExchangeServerController exchangeServer, System.ISystemController system)
    {
        _system = system;
        _db = db;
        _security = security;
        _orgs = orgs;
        _taskManager = taskManager;
        _packages = packages;
        _exchangeServer = exchangeServer;
    }

    #region Organization, tenant and provider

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

    /// <summary>The organization for a change that returns nothing: throws where a code would be answered.</summary>
    private Organization DemandOrgForChange(int itemId)
    {
        var check = OrgForChange(itemId, out var org);
        if (check == ErrorAccessDenied)
            throw new UnauthorizedAccessException($"Organization {itemId} can't be changed.");
        if (check < 0)
            throw new InvalidOperationException($"Organization {itemId} is not found.");
        return org;
    }

    /// <summary>
    /// The space's service that runs Exchange Online work: its "ExchangeOnline" service, else the Microsoft Online one
    /// (the same provider class serves both); 0 when it has neither.
    /// </summary>
    internal static int OnlineServiceId(EnterpriseServerContext db, int packageId)
    {
        var id = ServiceProxyFactory.GetPackageServiceId(db, packageId, ResourceGroups.ExchangeOnline);
        return id != 0 ? id : ServiceProxyFactory.GetPackageServiceId(db, packageId, ResourceGroups.MicrosoftOnlineServices);
    }

    private int OnlineServiceId(int packageId) => OnlineServiceId(_db, packageId);

    /// <summary>The Microsoft Online provider that reaches the organization's tenant, on its Core.Server.</summary>
    internal static MicrosoftOnlineServicesProxy TenantProxy(EnterpriseServerContext db, Organization org)
    {
        var serviceId = OnlineServiceId(db, org.PackageId);
        if (serviceId == 0)
            throw new InvalidOperationException($"Space {org.PackageId} has no Exchange Online service.");
        return ServiceProxyFactory.GetServiceProxy<MicrosoftOnlineServicesProxy>(db, serviceId);
    }

    private MicrosoftOnlineServicesProxy Proxy(Organization org) => TenantProxy(_db, org);

    /// <summary>
    /// The tenant session of the organization as its Microsoft 365 settings name it; the provider adds the app's
    /// certificate from its own settings.
    /// </summary>
    internal static ExchangeOnlineCredentials TenantCredentials(OrganizationO365Settings? o365, Organization org, int panelUserId)
    {
        o365 ??= new OrganizationO365Settings();
        var domain = o365.TenantDefaultDomain;
        return new ExchangeOnlineCredentials
        {
            TenantId = o365.TenantId?.ToString("D")!,
            TenantPrincipalName = domain!,
            TenantOnmicrosoftDomain = domain != null && domain.EndsWith(".onmicrosoft.com", StringComparison.OrdinalIgnoreCase) ? domain : null!,
            AppId = o365.TenantApplicationClientId!,
            UserName = o365.Username!,
            PanelUserId = panelUserId,
            KeySuffix = org.Id.ToString(global::System.Globalization.CultureInfo.InvariantCulture),
        };
    }

    private ExchangeOnlineCredentials Credentials(Organization org) =>
        TenantCredentials(_orgs.GetOrganizationO365Settings(org.Id), org, _security.UserId);

    /// <summary>Runs provider work on the organization's tenant as a task of the audit log; a failure is written and thrown on.</summary>
    private T Online<T>(Organization org, string taskName, string itemName, Func<MicrosoftOnlineServicesProxy, ExchangeOnlineCredentials, T> work)
    {
        using (_taskManager.StartTask("EXCHANGE_ONLINE", taskName, itemName))
        {
            try
            {
                return work(Proxy(org), Credentials(org));
            }
            catch (Exception ex)
            {
                _taskManager.WriteError(ex, ex.Message);
                throw;
            }
        }
    }

    private void Online(Organization org, string taskName, string itemName, Action<MicrosoftOnlineServicesProxy, ExchangeOnlineCredentials> work) =>
        Online(org, taskName, itemName, (p, c) => { work(p, c); return 0; });

    /// <summary>A read from the organization's tenant (no task: reads are not audited).</summary>
    private T Read<T>(int itemId, Func<MicrosoftOnlineServicesProxy, ExchangeOnlineCredentials, T> read)
    {
        var org = DemandOrg(itemId);
        return read(Proxy(org), Credentials(org));
    }

    /// <summary>A change on the organization's tenant by a caller who may change it.</summary>
    private void Change(int itemId, string taskName, string itemName, Action<MicrosoftOnlineServicesProxy, ExchangeOnlineCredentials> work) =>
        Online(DemandOrgForChange(itemId), taskName, itemName, work);

    private T Change<T>(int itemId, string taskName, string itemName, Func<MicrosoftOnlineServicesProxy, ExchangeOnlineCredentials, T> work) =>
        Online(DemandOrgForChange(itemId), taskName, itemName, work);

    /// <summary>Whether the space's count of the quota is used up (-1 or no quota: unlimited).</summary>
    private bool QuotaExceeded(int packageId, string quotaName, int used)
    {
        var quota = _packages.GetPackageQuota(packageId, quotaName);
        return quota != null && quota.QuotaAllocatedValue != -1 && used >= quota.QuotaAllocatedValue;
    }

    #endregion

    #region Accounts

    private ExchangeAccountsEntity? FindAccount(int itemId, int accountId) =>
        _db.ExchangeAccounts.FirstOrDefault(a => a.AccountID == accountId && a.ItemID == itemId);

    /// <summary>The panel's account of the tenant's recipient: by principal name, address, account name or directory id.</summary>
    private ExchangeAccountsEntity? FindByIdentity(int itemId, string? identity)
    {
        if (string.IsNullOrWhiteSpace(identity))
            return null;
        var id = identity.Trim().ToLower();
        return _db.ExchangeAccounts.Where(a => a.ItemID == itemId).FirstOrDefault(a =>
            (a.UserPrincipalName != null && a.UserPrincipalName.ToLower() == id)
            || (a.PrimaryEmailAddress != null && a.PrimaryEmailAddress.ToLower() == id)
            || (a.AccountName != null && a.AccountName.ToLower() == id)
            || (a.AzureObjectId != null && a.AzureObjectId.ToLower() == id));
    }

    /// <summary>The account by its ID alone, its organization checked for the caller.</summary>
    private ExchangeAccountsEntity? ReadAccount(int accountId)
    {
        var account = _db.ExchangeAccounts.FirstOrDefault(a => a.AccountID == accountId);
        if (account != null)
            DemandOrg(account.ItemID);
        return account;
    }

    /// <summary>The identity the tenant knows the account by.</summary>
    private static string Identity(ExchangeAccountsEntity a) =>
        a.UserPrincipalName ?? a.PrimaryEmailAddress ?? a.AccountName ?? "";

    private ExchangeAccount ToAccount(ExchangeAccountsEntity a, int packageId) => new()
    {
        AccountId = a.AccountID,
        ItemId = a.ItemID,
        PackageId = packageId,
        AccountType = (ExchangeAccountType)a.AccountType,
        AccountName = a.AccountName!,
        SamAccountName = a.SamAccountName!,
        DisplayName = a.DisplayName!,
        PrimaryEmailAddress = a.PrimaryEmailAddress!,
        AlternateEmailAddress = a.AlternateEmailAddress!,
        UserPrincipalName = a.UserPrincipalName!,
        MailboxPlanId = a.MailboxPlanId ?? 0,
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
    };

    private List<ExchangeAccount> ToAccounts(Organization org, IEnumerable<ExchangeAccountsEntity> rows) =>
        rows.Select(r => ToAccount(r, org.PackageId)).ToList();

    /// <summary>Account types from "1,2,3" (numbers of <see cref="ExchangeAccountType"/>); unreadable parts are skipped.</summary>
    private static List<int> ParseTypes(string? types) =>
        (types ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)
            .Select(t => int.TryParse(t, out var n) ? n : (int?)null).Where(n => n != null).Select(n => n!.Value).ToList();

    /// <summary>The panel's type of a tenant recipient kind.</summary>
    private static ExchangeAccountType AccountTypeOf(ExchangeOnlineRecipientTypeDetails details) => details switch
    {
        ExchangeOnlineRecipientTypeDetails.SharedMailbox => ExchangeAccountType.OnlineSharedMailbox,
        ExchangeOnlineRecipientTypeDetails.RoomMailbox => ExchangeAccountType.OnlineRoomMailbox,
        ExchangeOnlineRecipientTypeDetails.EquipmentMailbox => ExchangeAccountType.OnlineEquipmentMailbox,
        _ => ExchangeAccountType.OnlineMailbox,
    };

    #endregion

    #region Paging

    /// <summary>Whether the text matches a LIKE style pattern ('%' and '*' as wildcards), case-insensitively.</summary>
    private static bool Like(string? text, string? pattern)
    {
        var p = (pattern ?? "").Replace("*", "%").Trim('%');
        if (p.Length == 0)
            return true;
        if (text == null)
            return false;
        var at = 0;
        foreach (var part in p.Split('%', StringSplitOptions.RemoveEmptyEntries))
        {
            var i = text.IndexOf(part, at, StringComparison.OrdinalIgnoreCase);
            if (i < 0)
                return false;
            at = i + part.Length;
        }
        return true;
    }

    private static string? ColumnText<T>(T row, string? column)
    {
        var prop = typeof(T).GetProperties().FirstOrDefault(p => string.Equals(p.Name, column, StringComparison.OrdinalIgnoreCase));
        return prop?.GetValue(row)?.ToString();
    }

    /// <summary>
    /// Filters rows on a column (any of the default columns when none is named), orders them ("Name [DESC]") and
    /// takes the page; the total is the count before paging.
    /// </summary>
    private static List<T> Page<T>(IEnumerable<T>? source, string? filterColumn, string? filterValue, string? sortColumn,
        int startRow, int maximumRows, out int total, params string[] defaultColumns)
    {
        var rows = source ?? Enumerable.Empty<T>();
        if (!string.IsNullOrEmpty(filterValue) && filterValue.Replace("%", "").Replace("*", "").Length > 0)
        {
            var columns = string.IsNullOrEmpty(filterColumn) ? defaultColumns : new[] { filterColumn };
            rows = rows.Where(r => columns.Any(c => Like(ColumnText(r, c), filterValue)));
        }
        if (!string.IsNullOrWhiteSpace(sortColumn))
        {
            var parts = sortColumn.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            var prop = typeof(T).GetProperties().FirstOrDefault(p => string.Equals(p.Name, parts[0], StringComparison.OrdinalIgnoreCase));
            if (prop != null)
            {
                var desc = parts.Length > 1 && parts[1].Equals("DESC", StringComparison.OrdinalIgnoreCase);
                rows = desc ? rows.OrderByDescending(r => prop.GetValue(r)) : rows.OrderBy(r => prop.GetValue(r));
            }
        }
        var list = rows.ToList();
        total = list.Count;
        return list.Skip(Math.Max(0, startRow)).Take(maximumRows <= 0 ? int.MaxValue : maximumRows).ToList();
    }

    #endregion
}
