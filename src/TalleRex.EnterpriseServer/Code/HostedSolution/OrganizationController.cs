using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Microsoft.EntityFrameworkCore;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.EnterpriseServer.Code.HostedSolution;

/// <summary>
/// Hosted organizations and their accounts. An organization is a service item of a space (its ServiceItems row, of the
/// <see cref="Organization"/> item type, with its ExchangeOrganizations row and its values in ServiceItemProperties);
/// its users, groups and contacts are ExchangeAccounts rows of that item. The panel keeps the records; the directory
/// work goes to the provider of the space's "Hosted Organizations" service on its Core.Server. An organization is
/// reached through the owner of its space: a customer its own, a reseller its customers', an administrator all.
/// Reads of what the caller may not reach throw; changes answer the negative codes below.
/// </summary>
public partial class OrganizationController : IOrganizationController
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly Tasks.ITaskManager _taskManager;
    private readonly Packages.IPackageController _packages;
    private readonly Servers.IServerController _servers;
    private readonly System.ISystemController _system;
    private readonly IServiceProvider _services;

    public const int ErrorAccessDenied = -55;
    public const int ErrorUserNotFound = -101;
    public const int ErrorPackageNotFound = -300;
    public const int ErrorQuotaExceeded = -302;
    public const int ErrorItemNotFound = -308;
    public const int ErrorServiceNotFound = -309;
    public const int ErrorOrgIdExists = -2701;
    public const int ErrorOrgNotFound = -2702;
    public const int ErrorDomainExists = -2703;
    public const int ErrorDomainNotFound = -2704;
    public const int ErrorDomainInUse = -2705;
    public const int ErrorAccountNameExists = -2602;
    public const int ErrorInvalidData = -2707;
    public const int ErrorPasswordPolicy = -2708;
    public const int ErrorDefaultDomain = -2709;
    public const int ErrorProvider = -2710;

    /// <summary>The resource group whose service keeps a space's organizations.</summary>
    internal const string OrganizationsGroup = ResourceGroups.HostedOrganizations;

    internal const string OrgQuota = "HostedSolution.Organizations";
    internal const string UsersQuota = "HostedSolution.Users";
    internal const string DomainsQuota = "HostedSolution.Domains";
    internal const string SecurityGroupsQuota = "HostedSolution.SecurityGroups";

    public OrganizationController(EnterpriseServerContext db, SecurityContext security, Tasks.ITaskManager taskManager,
        Packages.IPackageController packages, Servers.IServerController servers, System.ISystemController system, IServiceProvider services)
    {
        _db = db;
        _services = services;
        _system = system;
        _security = security;
        _taskManager = taskManager;
        _packages = packages;
        _servers = servers;
    }

    #region Organizations and access

    /// <summary>The ServiceItemTypes row of organizations, added (in the organizations group) where a new database has none.</summary>
    private int OrganizationItemTypeId() => ItemTypeId(typeof(Organization), OrganizationsGroup);

    /// <summary>The ServiceItemTypes row of a provider item class, matched by its type name; added where missing.</summary>
    private int ItemTypeId(Type type, string groupName) => SpaceItems.TypeId(_db, type, groupName);

    /// <summary>The organization's service item (with its ExchangeOrganizations row), or null; no access check.</summary>
    private ServiceItemsEntity? FindOrgItem(int itemId) =>
        _db.ServiceItems.FirstOrDefault(i => i.ItemID == itemId && _db.ExchangeOrganizations.Any(o => o.ItemID == i.ItemID));

    private ExchangeOrganizationsEntity? FindOrgRow(int itemId) =>
        _db.ExchangeOrganizations.FirstOrDefault(o => o.ItemID == itemId);

    /// <summary>Whether the caller reaches the owner of the space.</summary>
    private bool CanAccessPackage(int? packageId)
    {
        if (packageId == null)
            return _security.IsAdministrator;
        var owner = _db.Packages.Where(p => p.PackageID == packageId).Select(p => (int?)p.UserID).FirstOrDefault();
        return owner != null && _security.CanAccessUser(_db, owner.Value);
    }

    /// <summary>The organization for a read: null when there is none; throws when the caller may not reach it.</summary>
    private ServiceItemsEntity? ReadOrgItem(int itemId)
    {
        var item = FindOrgItem(itemId);
        if (item != null && !CanAccessPackage(item.PackageID))
            throw new UnauthorizedAccessException($"The signed-in user may not access organization {itemId}.");
        return item;
    }

    /// <summary>The organization for a read; throws when there is none or the caller may not reach it.</summary>
    private ServiceItemsEntity DemandOrgItem(int itemId) =>
        ReadOrgItem(itemId) ?? throw new InvalidOperationException($"Organization {itemId} is not found.");

    /// <summary>0 and the organization when the caller may change it; else the error code.</summary>
    private int OrgForChange(int itemId, out ServiceItemsEntity item)
    {
        item = FindOrgItem(itemId)!;
        if (item == null)
            return ErrorOrgNotFound;
        return CanAccessPackage(item.PackageID) ? 0 : ErrorAccessDenied;
    }

    /// <summary>The organizations' IDs (OrganizationID, the directory name) by item.</summary>
    private string OrgId(int itemId) =>
        _db.ExchangeOrganizations.Where(o => o.ItemID == itemId).Select(o => o.OrganizationID).FirstOrDefault() ?? "";

    /// <summary>The model of an organization: its item, its directory ID and the values the provider gave it.</summary>
    private Organization ToOrganization(ServiceItemsEntity item, string? organizationId = null)
    {
        var props = ItemProperties(item.ItemID);
        var org = new Organization
        {
            Id = item.ItemID,
            OrgItemId = item.ItemID,
            TypeId = item.ItemTypeID ?? 0,
            PackageId = item.PackageID ?? 0,
            ServiceId = item.ServiceID ?? 0,
            Name = item.ItemName ?? "",
            GroupName = OrganizationsGroup,
            CreatedDate = item.CreatedDate ?? default,
            OrganizationId = organizationId ?? OrgId(item.ItemID),
            Properties = props,
            UserId = _db.Packages.Where(p => p.PackageID == item.PackageID).Select(p => p.UserID).FirstOrDefault(),
        };
        org.DistinguishedName = Prop(props, nameof(Organization.DistinguishedName));
        org.SecurityGroup = Prop(props, nameof(Organization.SecurityGroup));
        org.AddressList = Prop(props, nameof(Organization.AddressList));
        org.GlobalAddressList = Prop(props, nameof(Organization.GlobalAddressList));
        org.RoomsAddressList = Prop(props, nameof(Organization.RoomsAddressList));
        org.OfflineAddressBook = Prop(props, nameof(Organization.OfflineAddressBook));
        org.AddressBookPolicy = Prop(props, nameof(Organization.AddressBookPolicy));
        org.IsDefault = string.Equals(Prop(props, nameof(Organization.IsDefault)), "True", StringComparison.OrdinalIgnoreCase);
        return org;
    }

    private static string Prop(Dictionary<string, string> props, string name) =>
        props.TryGetValue(name, out var v) ? v : null!;

    private List<Organization> ToOrganizations(IEnumerable<ServiceItemsEntity> items)
    {
        var list = items.ToList();
        var ids = list.Select(i => i.ItemID).ToList();
        var orgIds = _db.ExchangeOrganizations.Where(o => ids.Contains(o.ItemID)).ToDictionary(o => o.ItemID, o => o.OrganizationID);
        return list.Select(i => ToOrganization(i, orgIds.GetValueOrDefault(i.ItemID))).ToList();
    }

    #endregion

    #region Item properties

    /// <summary>The values kept for the item (ServiceItemProperties), by name.</summary>
    private Dictionary<string, string> ItemProperties(int itemId) => SpaceItems.Properties(_db, itemId);

    private string? GetItemProperty(int itemId, string name) =>
        _db.ServiceItemProperties.Where(p => p.ItemID == itemId && p.PropertyName == name).Select(p => p.PropertyValue).FirstOrDefault();

    /// <summary>Sets (or, with null, removes) a value of the item; saved by the caller's SaveChanges.</summary>
    private void SetItemProperty(int itemId, string name, string? value)
    {
        var row = _db.ServiceItemProperties.FirstOrDefault(p => p.ItemID == itemId && p.PropertyName == name);
        if (value == null)
        {
            if (row != null)
                _db.ServiceItemProperties.Remove(row);
            return;
        }
        if (row == null)
            _db.ServiceItemProperties.Add(new ServiceItemPropertiesEntity { ItemID = itemId, PropertyName = name, PropertyValue = value });
        else
            row.PropertyValue = value;
    }

    private T? GetItemJson<T>(int itemId, string name) where T : class
    {
        var json = GetItemProperty(itemId, name);
        return string.IsNullOrEmpty(json) ? null : global::System.Text.Json.JsonSerializer.Deserialize<T>(json);
    }

    private void SetItemJson<T>(int itemId, string name, T? value) where T : class =>
        SetItemProperty(itemId, name, value == null ? null : global::System.Text.Json.JsonSerializer.Serialize(value));

    #endregion

    #region Provider

    /// <summary>The provider of the organization's service, on its Core.Server.</summary>
    private OrganizationsProxy OrgProxy(ServiceItemsEntity item) =>
        item.ServiceID is int serviceId && serviceId > 0
            ? ServiceProxyFactory.GetServiceProxy<OrganizationsProxy>(_db, serviceId)
            : throw new InvalidOperationException($"Organization {item.ItemID} has no service.");

    /// <summary>The provider of the space's organizations service, 0 as service when the space has none.</summary>
    private int OrgServiceId(int packageId) => ServiceProxyFactory.GetPackageServiceId(_db, packageId, OrganizationsGroup);

    /// <summary>Runs provider work as a task of the audit log; a failure is written to the task and thrown on.</summary>
    private T InTask<T>(string taskName, string itemName, Func<T> work)
    {
        using (_taskManager.StartTask("ORGANIZATION", taskName, itemName))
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

    #endregion

    #region Accounts

    /// <summary>The accounts of the organization, of the types given (all types without any).</summary>
    private IQueryable<ExchangeAccountsEntity> OrgAccounts(int itemId, params ExchangeAccountType[] types)
    {
        var typeIds = types.Select(t => (int)t).ToList();
        var query = _db.ExchangeAccounts.Where(a => a.ItemID == itemId);
        return typeIds.Count == 0 ? query : query.Where(a => typeIds.Contains(a.AccountType));
    }

    /// <summary>The account types shown as the organization's users.</summary>
    internal static readonly ExchangeAccountType[] UserAccountTypes =
    {
        ExchangeAccountType.User, ExchangeAccountType.Mailbox, ExchangeAccountType.Room, ExchangeAccountType.Equipment,
        ExchangeAccountType.SharedMailbox, ExchangeAccountType.JournalingMailbox,
    };

    private IQueryable<ExchangeAccountsEntity> OrgUsers(int itemId) => OrgAccounts(itemId, UserAccountTypes);

    private ExchangeAccountsEntity? FindAccount(int itemId, int accountId) =>
        _db.ExchangeAccounts.FirstOrDefault(a => a.AccountID == accountId && a.ItemID == itemId);

    /// <summary>The account for a read, its organization checked; throws when the caller may not reach it.</summary>
    private ExchangeAccountsEntity? ReadAccount(int accountId)
    {
        var account = _db.ExchangeAccounts.FirstOrDefault(a => a.AccountID == accountId);
        if (account != null)
            ReadOrgItem(account.ItemID);
        return account;
    }

    /// <summary>0 and the account when the caller may change it in the organization; else the error code.</summary>
    private int AccountForChange(int itemId, int accountId, out ExchangeAccountsEntity account)
    {
        account = null!;
        var check = OrgForChange(itemId, out _);
        if (check < 0)
            return check;
        account = FindAccount(itemId, accountId)!;
        return account == null ? ErrorUserNotFound : 0;
    }

    /// <summary>The model of an account as the panel keeps it (the provider's values come on top where read).</summary>
    private OrganizationUser ToOrganizationUser(ExchangeAccountsEntity a, Dictionary<int, string?>? locationNames = null)
    {
        var user = new OrganizationUser
        {
            AccountId = a.AccountID,
            ItemId = a.ItemID,
            OrgItemId = a.ItemID,
            AccountType = (ExchangeAccountType)a.AccountType,
            AccountName = a.AccountName,
            DisplayName = a.DisplayName,
            PrimaryEmailAddress = a.PrimaryEmailAddress,
            Email = a.PrimaryEmailAddress,
            SamAccountName = a.SamAccountName,
            UserPrincipalName = a.UserPrincipalName,
            SubscriberNumber = a.SubscriberNumber,
            AlternateEmailAddress = a.AlternateEmailAddress,
            IsO365Account = a.IsO365Account,
            IsO365PasswordSynced = a.IsO365PasswordSynced,
            O365WrongAccount = a.O365WrongAccount ?? false,
            AccountStatus = (ExchangeAccountStatus)a.AccountStatus,
            Disabled = a.DisabledByCustomer ?? false,
            DisabledTicketNumber = a.DisabledTicketNumber,
            DisabledReason = a.DisabledReason,
            LevelId = a.LevelID ?? 0,
            IsVIP = a.IsVIP,
            OrganizationLocationId = a.OrganizationLocationId,
            OrganizationLocationName = a.OrganizationLocationId is int l && locationNames != null ? locationNames.GetValueOrDefault(l) : null,
            ExcludedFromIUReport = a.ExcludedFromIUReport,
            AzureObjectId = a.AzureObjectId,
            TwoFactorProvider = a.TwoFactorProvider,
            ExcludeFromMailchimpSync = a.ExcludeFromMailchimpSync,
            DeviceProfileOverride = a.DeviceProfileOverride,
            IsBotAdmin = a.IsBotAdmin ?? false,
            IsBotDebugEnabled = a.IsBotDebugEnabled ?? false,
            AutoRenewPassword = a.AutoRenewPassword,
            SavePasswordToVault = a.SavePasswordToVault,
            ExcludeFromUsersWithoutManagerReport = a.ExcludeFromUsersWithoutManagerReport,
            ExcludeFromMFACompliance = a.ExcludeFromMFACompliance,
            ExclusionReasonMFACompliance = a.ExclusionReasonMFACompliance,
            ExclusionReasonMFAComplianceUpdatedBy = a.ExclusionReasonMFAComplianceUpdatedBy,
            ExcludeFromMFAEnforcement = a.ExcludeFromMFAEnforcement,
            ExcludeFromBlockLegacyAuthentication = a.ExcludeFromBlockLegacyAuthentication,
            IgnoreOversizedMailboxCondition = a.IgnoreOversizedMailboxCondition,
            PeerId = a.PeerId,
            MigrationDestinationAccountId = a.MigrationDestinationAccountId,
            EmailSignatureId = a.EmailSignatureId,
            EmailReplySignatureId = a.EmailReplySignatureId,
            CreatedDateTime = new DateTimeOffset(DateTime.SpecifyKind(a.CreatedDate, DateTimeKind.Utc)),
            CanBeDeleted = true,
        };
        user.DomainUserName = a.UserPrincipalName;
        return user;
    }

    /// <summary>The names of the locations, by ID, for the accounts' models.</summary>
    private Dictionary<int, string?> LocationNames(int itemId) =>
        _db.OrganizationLocations.Where(l => l.ItemID == itemId).ToDictionary(l => l.ID, l => (string?)l.LocationName);

    #endregion

    #region Organization settings

    /// <summary>
    /// A settings object of the organization (general, Microsoft 365, password...), kept as JSON in the
    /// ExchangeOrganizationSettings row of its name; null when none is kept.
    /// </summary>
    private T? GetOrgSettings<T>(int itemId, string settingsName) where T : class => GetOrgSettings<T>(_db, itemId, settingsName);

    /// <summary>
    /// The Microsoft Online provider of the organization's space and the organization's tenant settings, read as kept with
    /// no access check; null for an organization with no tenant.
    /// </summary>
    internal static (MicrosoftOnlineServicesProxy Proxy, OrganizationO365Settings Settings)? O365Tenant(EnterpriseServerContext db, int itemId)
    {
        var settings = GetOrgSettings<OrganizationO365Settings>(db, itemId, O365SettingsName);
        if (settings?.TenantId == null)
            return null;
        var packageId = db.ServiceItems.Where(i => i.ItemID == itemId).Select(i => i.PackageID).FirstOrDefault() ?? 0;
        return (ServiceProxyFactory.GetPackageServiceProxy<MicrosoftOnlineServicesProxy>(db, packageId, ResourceGroups.MicrosoftOnlineServices), settings);
    }

    /// <summary>The same, read as kept with no access check (for callers that checked the item themselves, as the agent).</summary>
    internal static T? GetOrgSettings<T>(EnterpriseServerContext db, int itemId, string settingsName) where T : class
    {
        var text = db.ExchangeOrganizationSettings.AsNoTracking()
            .Where(s => s.ItemID == itemId && s.SettingsName == settingsName).Select(s => s.Xml).FirstOrDefault();
        if (string.IsNullOrEmpty(text))
            return null;
        try
        {
            return global::System.Text.Json.JsonSerializer.Deserialize<T>(text);
        }
        catch (global::System.Text.Json.JsonException)
        {
            return null;
        }
    }

    /// <summary>Replaces the organization's settings of the name (the table is keyless, so by SQL with parameters).</summary>
    private void SetOrgSettings<T>(int itemId, string settingsName, T? settings) where T : class
    {
        _db.Database.ExecuteSql($"DELETE FROM ExchangeOrganizationSettings WHERE ItemID = {itemId} AND SettingsName = {settingsName}");
        if (settings == null)
            return;
        var text = global::System.Text.Json.JsonSerializer.Serialize(settings);
        _db.Database.ExecuteSql($"INSERT INTO ExchangeOrganizationSettings (ItemID, SettingsName, Xml) VALUES ({itemId}, {settingsName}, {text})");
    }

    internal const string GeneralSettingsName = "OrganizationGeneralSettings";
    internal const string O365SettingsName = "OrganizationO365Settings";
    internal const string PasswordSettingsName = "OrganizationPasswordSettings";

    #endregion

    private static string Invariant(IFormattable value) => value.ToString(null, CultureInfo.InvariantCulture);
}
