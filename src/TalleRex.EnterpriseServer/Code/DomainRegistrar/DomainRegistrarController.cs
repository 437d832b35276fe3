using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.DomainRegistrar;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.OperatingSystems;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.DNS;
using TalleRex.Providers.Base.DomainRegistrar;
using TalleRex.Providers.Base.DomainRegistrar.Godaddy;

namespace TalleRex.EnterpriseServer.Code.DomainRegistrar;

/// <summary>
/// The domain registrar (GoDaddy) of a space: the provider of the space's DomainRegistrar service on its Core.Server,
/// given the GoDaddy account of the domain registrar policy (of the environment that the owner's credit limit policy
/// names: test while DomainRegistrarInTestMode is set). The registered domains are kept in DomainRegistrarDomains, the
/// registrar's customer account of each user in DomainRegistrarShoppers, and the policy's top-level domains (each a
/// bit flag that the store's products carry in their "DomainRegistrar.TopLevelDomains" quota) in
/// DomainRegistrarTopLevelDomains.
/// </summary>
public class DomainRegistrarController : IDomainRegistrarController
{
    private const string Group = "DomainRegistrar";
    private const string TopLevelDomainsQuota = "DomainRegistrar.TopLevelDomains";
    private const string TaskSource = "DOMAIN_REGISTRAR";
    private const string RegistrarName = "GoDaddy";

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly IUserController _users;
    private readonly IServerController _servers;
    private readonly Tasks.ITaskManager _tasks;

    public DomainRegistrarController(EnterpriseServerContext db, SecurityContext security, IUserController users,
        IServerController servers, Tasks.ITaskManager tasks)
    {
        _db = db;
        _security = security;
        _users = users;
        _servers = servers;
        _tasks = tasks;
    }

    #region Settings and the provider

    private static string? Setting(UserSettings settings, string name) =>
        settings?.SettingsArray?.Where(s => s?.Length >= 2 && s[0] == name).Select(s => s[1]).LastOrDefault();

    /// <summary>The GoDaddy account of the environment, as the user's (inherited) domain registrar policy holds it.</summary>
    private GodaddySettings PolicySettings(int userId, DomainRegistrarEnv env)
    {
        var policy = _users.GetUserSettings(userId, UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY);
        var test = env == DomainRegistrarEnv.Test;
        return new GodaddySettings
        {
            Environment = env,
            ApiUrl = Setting(policy, test ? UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_API_URL_TEST : UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_API_URL_PROD)!,
            ApiKey = Setting(policy, test ? UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_API_KEY_TEST : UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_API_KEY_PROD)!,
            ApiSecret = Setting(policy, test ? UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_API_SECRET_TEST : UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_API_SECRET_PROD)!,
            NameServers = (Setting(policy, test ? UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_NAMESERVERS_TEST : UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_NAMESERVERS_PROD) ?? "")
                .Split(';', StringSplitOptions.TrimEntries | StringSplitOptions.RemoveEmptyEntries),
        };
    }

    private DomainRegistrarEnv EnvironmentOf(int userId) =>
        bool.TryParse(Setting(_users.GetUserSettings(userId, UserSettings.EC_CREDIT_LIMIT_POLICY),
            UserSettings.EC_CREDIT_LIMIT_POLICY_DomainRegistrarInTestMode), out var test) && test
            ? DomainRegistrarEnv.Test : DomainRegistrarEnv.Production;

    /// <summary>A proxy to the service's provider with the GoDaddy account added to the service's own settings.</summary>
    private DomainRegistrarProxy Proxy(int serviceId, GodaddySettings account)
    {
        var service = _db.Services.First(s => s.ServiceID == serviceId);
        var server = _db.Servers.First(s => s.ServerID == service.ServerID);
        if (string.IsNullOrEmpty(server.ServerUrl))
            throw new InvalidOperationException($"Server {server.ServerID} ({server.ServerName}) has no URL: a virtual server is not called.");
        var settings = ServiceProxyFactory.GetProviderSettings(_db, serviceId).ToList();
        settings.Add("ApiUrl=" + account.ApiUrl);
        settings.Add("ApiKey=" + account.ApiKey);
        settings.Add("ApiSecret=" + account.ApiSecret);
        settings.Add("Environment=" + account.Environment);
        settings.Add("NameServers=" + string.Join(";", account.NameServers ?? []));
        return ServiceProxyFactory.Create<DomainRegistrarProxy>(server.ServerUrl, server.Password, server.ServerID,
            new ServiceProviderSettings(settings.ToArray()));
    }

    /// <summary>The space's registrar service with the owner's account; throws when the space has none or is not the caller's.</summary>
    private (DomainRegistrarProxy Registrar, int ServiceId, int OwnerId) Space(int packageId, bool write)
    {
        var check = OperatingSystemController.CheckPackage(_db, _security, packageId, write);
        if (check < 0)
            throw new UnauthorizedAccessException($"Space {packageId} may not be used ({check}).");
        var serviceId = ServiceProxyFactory.GetPackageServiceId(_db, packageId, Group);
        if (serviceId == 0)
            throw new InvalidOperationException($"Space {packageId} has no domain registrar service.");
        var ownerId = _db.Packages.Where(p => p.PackageID == packageId).Select(p => p.UserID).First();
        return (Proxy(serviceId, PolicySettings(ownerId, EnvironmentOf(ownerId))), serviceId, ownerId);
    }

    /// <summary>Any registrar service, for the policy page's test of an account that no space uses yet.</summary>
    private int AnyRegistrarService() =>
        (from s in _db.Services
         join p in _db.Providers on s.ProviderID equals p.ProviderID
         join g in _db.ResourceGroups on p.GroupID equals g.GroupID
         where g.GroupName == Group
         orderby s.ServiceID
         select s.ServiceID).FirstOrDefault() is var id && id != 0
            ? id : throw new InvalidOperationException("No domain registrar service is set up.");

    public void TestSettings(DomainRegistrarEnv env, GodaddySettings settings)
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator tests the domain registrar's account.");
        settings.Environment = env;
        Proxy(AnyRegistrarService(), settings).TestSettings(settings);
    }

    /// <summary>Tests the account with the stored key and/or secret in place of those that the page leaves unchanged.</summary>
    public void TestStoredSettings(int userId, DomainRegistrarEnv env, GodaddySettings settings, bool useExistingApiKey, bool useExistingApiSecret)
    {
        var stored = PolicySettings(userId, env);
        if (useExistingApiKey)
            settings.ApiKey = stored.ApiKey;
        if (useExistingApiSecret)
            settings.ApiSecret = stored.ApiSecret;
        settings.UseExistingApiKey = false;
        settings.UseExistingApiSecret = false;
        TestSettings(env, settings);
    }

    public bool ServiceExists(int packageId)
    {
        OperatingSystemController.DemandPackage(_db, _security, packageId);
        return ServiceProxyFactory.GetPackageServiceId(_db, packageId, Group) != 0;
    }

    public int GetQuotaIdByName(string quotaName) =>
        _db.Quotas.Where(q => q.QuotaName == quotaName).Select(q => q.QuotaID).FirstOrDefault();

    #endregion

    #region Shoppers and contacts

    private string? ShopperId(int userId, int serviceId) =>
        _db.DomainRegistrarShoppers.Where(s => s.UserId == userId && s.ServiceId == serviceId).Select(s => s.ShopperId).FirstOrDefault();

    private string RequireShopper(int userId, int serviceId) =>
        ShopperId(userId, serviceId) ?? throw new InvalidOperationException($"User {userId} has no account at the domain registrar yet.");

    private UsersEntity Owner(int userId) => _db.Users.First(u => u.UserID == userId);

    private static Shopper ShopperOf(UsersEntity user) => new()
    {
        Email = user.Email!,
        NameFirst = user.FirstName!,
        NameLast = user.LastName!,
        MarketId = "en-US",
        ExternalId = user.UserID,
    };

    private static Contact ContactOf(UsersEntity user) => new()
    {
        NameFirst = user.FirstName!,
        NameLast = user.LastName!,
        Organization = user.CompanyName!,
        Email = user.Email!,
        Phone = user.PrimaryPhone!,
        Fax = user.Fax!,
        Address1 = user.Address!,
        City = user.City!,
        State = user.State!,
        PostalCode = user.Zip!,
        Country = user.Country!,
    };

    public bool ShopperExists(int packageId)
    {
        OperatingSystemController.DemandPackage(_db, _security, packageId);
        var serviceId = ServiceProxyFactory.GetPackageServiceId(_db, packageId, Group);
        var ownerId = _db.Packages.Where(p => p.PackageID == packageId).Select(p => p.UserID).First();
        return serviceId != 0 && ShopperId(ownerId, serviceId) != null;
    }

    /// <summary>Makes the owner's customer account at the registrar, or brings its name and mail up to date.</summary>
    public void CreateOrUpdateShopper(int packageId, string password)
    {
        var (registrar, serviceId, ownerId) = Space(packageId, true);
        var user = Owner(ownerId);
        var existing = ShopperId(ownerId, serviceId);
        if (existing != null)
        {
            registrar.UpdateShopper(existing, ShopperOf(user));
            return;
        }
        var shopperId = registrar.CreateShopper(ShopperOf(user), password);
        _db.DomainRegistrarShoppers.Add(new DomainRegistrarShoppersEntity { UserId = ownerId, ServiceId = serviceId, ShopperId = shopperId });
        _db.SaveChanges();
    }

    public void UpdateShopperInfo(int packageId)
    {
        var (registrar, serviceId, ownerId) = Space(packageId, true);
        registrar.UpdateShopper(RequireShopper(ownerId, serviceId), ShopperOf(Owner(ownerId)));
    }

    public void ValidateContactByPackageId(int packageId, string domain)
    {
        var (registrar, _, ownerId) = Space(packageId, false);
        registrar.ValidateContact(ContactOf(Owner(ownerId)), domain);
    }

    /// <summary>A transfer needs its authorization code; a registration is checked at the registrar with the owner as registrant.</summary>
    public void ValidateDomainPurchase(int packageId, string domain, bool forTranfer, string authCode)
    {
        var (registrar, _, ownerId) = Space(packageId, false);
        if (forTranfer)
        {
            if (string.IsNullOrWhiteSpace(authCode))
                throw new ArgumentException("A transfer needs the domain's authorization code.", nameof(authCode));
            var check = registrar.CheckDomain(domain, true);
            if (check == null || !check.Available)
                throw new InvalidOperationException($"{domain} cannot be transferred.");
            return;
        }
        registrar.ValidatePurchase(domain, ContactOf(Owner(ownerId)), true, 1, false);
    }

    #endregion

    #region Domains

    public DomainAvailableResult CheckDomain(int packageId, string domain, bool forTransfer) =>
        Space(packageId, false).Registrar.CheckDomain(domain, forTransfer);

    public int[] GetAvailablePeriods(int packageId) => Space(packageId, false).Registrar.GetAvailablePeriods();

    public TopLevelDomain[] GetAvailableTopLevelDomains(int packageId) => Space(packageId, false).Registrar.GetAvailableTopLevelDomains();

    public DomainAgreement[] GetAgreements(int packageId, string domain, bool privacy, bool forTransfer) =>
        Space(packageId, false).Registrar.GetAgreements(domain, privacy, forTransfer);

    private DomainRegistrarDomainsEntity? DomainRow(int packageId, int id) =>
        _db.DomainRegistrarDomains.FirstOrDefault(d => d.Id == id && d.PackageId == packageId && d.Active);

    /// <summary>The space's registered domain, its space and registrar; throws when it is none of the caller's.</summary>
    private (DomainRegistrarDomainsEntity Domain, DomainRegistrarProxy Registrar, string Shopper) Registered(int packageId, int id, bool write)
    {
        var (registrar, serviceId, ownerId) = Space(packageId, write);
        var domain = DomainRow(packageId, id) ?? throw new InvalidOperationException($"Registered domain {id} is not found.");
        return (domain, registrar, RequireShopper(ownerId, serviceId));
    }

    /// <summary>The registered domain by the panel's domain id, with its space's registrar.</summary>
    private (DomainRegistrarDomainsEntity Domain, DomainRegistrarProxy Registrar, string Shopper) ByPanelDomain(int cynedexDomainId, bool write)
    {
        var row = _db.DomainRegistrarDomains.FirstOrDefault(d => d.CynedexDomainId == cynedexDomainId && d.Active)
            ?? throw new InvalidOperationException($"Domain {cynedexDomainId} is not registered through the registrar.");
        return Registered(row.PackageId, row.Id, write);
    }

    public DomainRegistrarDomain GetRegistredDomain(int packageId, int id)
    {
        OperatingSystemController.DemandPackage(_db, _security, packageId);
        return DomainRow(packageId, id) == null ? null! : new DomainRegistrarDomain();
    }

    public DomainRegistrarDomain GetRegistredDomainByName(int packageId, string name)
    {
        OperatingSystemController.DemandPackage(_db, _security, packageId);
        return _db.DomainRegistrarDomains.Any(d => d.PackageId == packageId && d.Name == name && d.Active) ? new DomainRegistrarDomain() : null!;
    }

    public DomainRegistrarDomain[] GetRegistredDomains(int packageId)
    {
        OperatingSystemController.DemandPackage(_db, _security, packageId);
        return _db.DomainRegistrarDomains.Where(d => d.PackageId == packageId && d.Active).OrderBy(d => d.Name).ToList()
            .Select(_ => new DomainRegistrarDomain()).ToArray();
    }

    /// <summary>The registered domain's id, null when the panel's domain was not registered here (or is not the caller's).</summary>
    public int? GetRegistredDomainIdByCynedexDomainId(int id)
    {
        var row = _db.DomainRegistrarDomains.Where(d => d.CynedexDomainId == id && d.Active).Select(d => new { d.Id, d.PackageId }).FirstOrDefault();
        if (row == null || OperatingSystemController.CheckPackage(_db, _security, row.PackageId, false) < 0)
            return null;
        return row.Id;
    }

    public bool DomainExists(string domain) =>
        _db.DomainRegistrarDomains.Any(d => d.Name == domain.Trim().ToLower() && d.Active);

    public RegistredDomain GetRegistredDomainDirectly(int cynedexDomainId)
    {
        var (domain, registrar, shopper) = ByPanelDomain(cynedexDomainId, false);
        return registrar.GetRegistredDomain(shopper, domain.Name);
    }

    private static void FillContact(DomainRegistrarDomainsEntity row, Contact contact)
    {
        row.ContactFirstName = contact?.NameFirst!;
        row.ContactMiddleName = contact?.NameMiddle!;
        row.ContactLastName = contact?.NameLast!;
        row.ContactOrg = contact?.Organization!;
        row.ContactJobTitle = contact?.JobTitle!;
        row.ContactEmail = contact?.Email!;
        row.ContactPhone = contact?.Phone!;
        row.ContactFax = contact?.Fax!;
        row.ContactAddress1 = contact?.Address1!;
        row.ContactAddress2 = contact?.Address2!;
        row.ContactCity = contact?.City!;
        row.ContactState = contact?.State!;
        row.ContactZip = contact?.PostalCode!;
        row.ContactCountry = contact?.Country!;
    }

    /// <summary>Keeps the ordered domain, linked to the space's domain of the same name when it has one.</summary>
    private DomainRegistrarDomainsEntity KeepDomain(int packageId, string name, string orderId, int periodYears, bool autoRenew, bool privacy, Contact contact, int subscriptionId, string? authCode)
    {
        var row = new DomainRegistrarDomainsEntity
        {
            PackageId = packageId,
            Name = name,
            OrderId = orderId,
            PeriodYears = periodYears,
            AutoRenew = autoRenew,
            RenewAuto = autoRenew,
            Privacy = privacy,
            AuthCode = authCode!,
            Active = true,
            Status = "PENDING",
            CreatedAt = DateTime.UtcNow,
            SubscriptionId = subscriptionId > 0 ? subscriptionId : null,
            CynedexDomainId = _db.Domains.Where(d => d.PackageID == packageId && d.DomainName == name).Select(d => (int?)d.DomainID).FirstOrDefault(),
        };
        FillContact(row, contact);
        _db.DomainRegistrarDomains.Add(row);
        _db.SaveChanges();
        return row;
    }

    public void RegisterDomain(int packageId, string domain, bool autoRenew, int periodYears, bool privacy, Contact contact, bool enableLocalDns, int subscriptionId)
    {
        var (registrar, serviceId, ownerId) = Space(packageId, true);
        var name = domain.Trim().ToLowerInvariant();
        if (DomainExists(name))
            throw new InvalidOperationException($"{name} is registered through the panel already.");
        var shopper = RequireShopper(ownerId, serviceId);
        contact ??= ContactOf(Owner(ownerId));
        using (_tasks.StartTask(TaskSource, "REGISTER", name))
        {
            var orderId = registrar.RegisterDomain(shopper, name, contact, autoRenew, periodYears, privacy);
            var row = KeepDomain(packageId, name, orderId, periodYears, autoRenew, privacy, contact, subscriptionId, null);
            if (enableLocalDns && row.CynedexDomainId is int panelDomain)
                SetLocalDns(panelDomain, true, false);
        }
    }

    public void OrderDomainTransfer(int packageId, string domain, int period, bool renewAuto, bool privacy, string authInfo, int subscriptionId)
    {
        var (registrar, serviceId, ownerId) = Space(packageId, true);
        var name = domain.Trim().ToLowerInvariant();
        var shopper = RequireShopper(ownerId, serviceId);
        using (_tasks.StartTask(TaskSource, "TRANSFER", name))
        {
            var orderId = registrar.OrderDomainTransfer(shopper, name, period, renewAuto, privacy, authInfo, RegistrarName);
            KeepDomain(packageId, name, orderId, period, renewAuto, privacy, ContactOf(Owner(ownerId)), subscriptionId, authInfo);
        }
    }

    public void OrderPrivacy(int packageId, int domainid)
    {
        var (domain, registrar, shopper) = Registered(packageId, domainid, true);
        domain.PrivacyOrderId = registrar.OrderDomainPrivacy(shopper, domain.Name, RegistrarName);
        domain.Privacy = true;
        _db.SaveChanges();
    }

    public void DeletePrivacy(int packageId, int domainid)
    {
        var (domain, registrar, shopper) = Registered(packageId, domainid, true);
        registrar.DeleteDomainPrivacy(shopper, domain.Name);
        domain.Privacy = false;
        domain.PrivacyOrderId = null!;
        _db.SaveChanges();
    }

    public void OrderRenewal(int packageId, int domainid, int period)
    {
        var (domain, registrar, shopper) = Registered(packageId, domainid, true);
        domain.OrderId = registrar.OrderDomainRenewal(shopper, domain.Name, period);
        domain.Expires = (domain.Expires ?? DateTime.UtcNow).AddYears(period);
        _db.SaveChanges();
    }

    public void UpdateDomainLocked(int packageId, int domainid, bool locked)
    {
        var (domain, registrar, shopper) = Registered(packageId, domainid, true);
        registrar.UpdateDomain(shopper, domain.Name, locked, null!, null, null!);
        domain.Locked = locked;
        _db.SaveChanges();
    }

    public void UpdateDomainRenewAuto(int packageId, int domainid, bool renewAuto)
    {
        var (domain, registrar, shopper) = Registered(packageId, domainid, true);
        registrar.UpdateDomain(shopper, domain.Name, null, null!, renewAuto, null!);
        domain.RenewAuto = renewAuto;
        domain.AutoRenew = renewAuto;
        _db.SaveChanges();
    }

    public void UpdateNameServers(int cynedexDomainId, string[] nameServers)
    {
        var servers = (nameServers ?? []).Select(n => n.Trim().TrimEnd('.')).Where(n => n.Length > 0).Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
        if (servers.Length == 0)
            throw new ArgumentException("A domain needs a name server.", nameof(nameServers));
        var (domain, registrar, shopper) = ByPanelDomain(cynedexDomainId, true);
        registrar.UpdateDomain(shopper, domain.Name, null, servers, null, null!);
        domain.NameServers = string.Join(";", servers);
        _db.SaveChanges();
    }

    public void UpdateDomainContacts(int cynedexDomainId, Contact contactRegistrant, Contact contactAdmin, Contact contactTech, Contact contactBilling)
    {
        var (domain, registrar, shopper) = ByPanelDomain(cynedexDomainId, true);
        registrar.UpdateContacts(shopper, domain.Name, contactRegistrant, contactAdmin ?? contactRegistrant, contactTech ?? contactRegistrant, contactBilling ?? contactRegistrant);
        FillContact(domain, contactRegistrant);
        _db.SaveChanges();
    }

    /// <summary>Cancels the space's registration of the domain at the registrar and stops keeping it.</summary>
    public void DeleteDomainByName(int packageId, string name)
    {
        var (registrar, serviceId, ownerId) = Space(packageId, true);
        var domain = _db.DomainRegistrarDomains.FirstOrDefault(d => d.PackageId == packageId && d.Name == name && d.Active)
            ?? throw new InvalidOperationException($"{name} is not registered in space {packageId}.");
        registrar.DeleteDomain(RequireShopper(ownerId, serviceId), domain.Name);
        domain.Active = false;
        _db.SaveChanges();
    }

    /// <summary>
    /// Points the domain at the panel's DNS (the name servers of its local zone's NS records) or back at the
    /// registrar's. With <paramref name="copyNsRecords"/>, the records that the registrar hosts (less its NS and SOA)
    /// are copied into the local zone first, so that the domain resolves the same after the switch.
    /// </summary>
    public void SetLocalDns(int cynedexDomainId, bool local, bool copyNsRecords)
    {
        var (domain, registrar, shopper) = ByPanelDomain(cynedexDomainId, true);
        string[] servers;
        if (local)
        {
            if (copyNsRecords)
            {
                var hosted = (registrar.GetDnsRecords(shopper, domain.Name, null, null!, null, null) ?? [])
                    .Where(r => r.RecordType is not (DnsRecordType.NS or DnsRecordType.SOA)).ToList();
                if (hosted.Count > 0)
                    _servers.AddMultipleDnsZoneRecords(cynedexDomainId, hosted, false).GetAwaiter().GetResult();
            }
            servers = (_servers.GetDnsZoneRecords(cynedexDomainId) ?? []).Where(r => r.RecordType == DnsRecordType.NS)
                .Select(r => r.RecordData.TrimEnd('.')).Distinct(StringComparer.OrdinalIgnoreCase).ToArray();
            if (servers.Length == 0)
                throw new InvalidOperationException($"The local zone of {domain.Name} has no NS record to point the domain at.");
        }
        else
        {
            var ownerId = _db.Packages.Where(p => p.PackageID == domain.PackageId).Select(p => p.UserID).First();
            servers = PolicySettings(ownerId, EnvironmentOf(ownerId)).NameServers is { Length: > 0 } policy ? policy : registrar.GetDefaultNameServers();
        }
        registrar.UpdateDomain(shopper, domain.Name, null, servers, null, null!);
        domain.NameServers = string.Join(";", servers);
        _db.SaveChanges();
    }

    #endregion

    #region DNS records at the registrar

    /// <summary>The id by which the pages name a record: its type, name, data and text joined by "_".</summary>
    private static string RecordId(DnsRecord r) => $"{r.RecordType}_{r.RecordName}_{r.RecordData}_{r.RecordText}";

    private static int CheckRecord(DnsRecord record) =>
        record == null || string.IsNullOrWhiteSpace(record.RecordData) ? throw new ArgumentException("A record needs its data.") : 0;

    public DnsRecord[] GetDnsRecords(int packageId, int domainId, DnsRecordType? type, string name, int? offset, int? limit)
    {
        var (domain, registrar, shopper) = Registered(packageId, domainId, false);
        return registrar.GetDnsRecords(shopper, domain.Name, type, name, offset, limit) ?? [];
    }

    public void CreateRegistrarDnsRecord(int packageId, int domainId, DnsRecord record)
    {
        CheckRecord(record);
        var (domain, registrar, shopper) = Registered(packageId, domainId, true);
        var name = string.IsNullOrWhiteSpace(record.RecordName) ? "@" : record.RecordName.Trim();
        record.RecordName = name;
        var same = (registrar.GetDnsRecords(shopper, domain.Name, record.RecordType, name, null, null) ?? []).ToList();
        if (same.Any(r => RecordId(r) == RecordId(record)))
            throw new InvalidOperationException("The registrar holds that record already.");
        same.Add(record);
        registrar.UpdateDnsRecords(shopper, domain.Name, record.RecordType, name, same.ToArray());
        domain.DnsRefreshed = false;
        _db.SaveChanges();
    }

    /// <summary>Replaces the record that the id names (in the set of its type) by the one given.</summary>
    public void UpdateRegistrarDnsRecord(int packageId, int domainId, string id, DnsRecord record)
    {
        CheckRecord(record);
        var (domain, registrar, shopper) = Registered(packageId, domainId, true);
        var oldType = Enum.TryParse<DnsRecordType>(id?.Split('_')[0], out var t) ? t : record.RecordType;
        var set = (registrar.GetDnsRecords(shopper, domain.Name, oldType, null!, null, null) ?? []).ToList();
        var index = set.FindIndex(r => RecordId(r) == id);
        if (index < 0)
            throw new InvalidOperationException("The record is not found at the registrar.");
        if (oldType == record.RecordType)
        {
            set[index] = record;
            registrar.UpdateDnsRecordsByType(shopper, domain.Name, oldType, set.ToArray());
        }
        else
        {
            set.RemoveAt(index);
            registrar.UpdateDnsRecordsByType(shopper, domain.Name, oldType, set.ToArray());
            var target = (registrar.GetDnsRecords(shopper, domain.Name, record.RecordType, null!, null, null) ?? []).Append(record).ToArray();
            registrar.UpdateDnsRecordsByType(shopper, domain.Name, record.RecordType, target);
        }
        domain.DnsRefreshed = false;
        _db.SaveChanges();
    }

    public void DeleteRegistrarDnsRecord(int packageId, int domainId, string id)
    {
        var (domain, registrar, shopper) = Registered(packageId, domainId, true);
        if (!Enum.TryParse<DnsRecordType>(id?.Split('_')[0], out var type))
            throw new ArgumentException("The record id is not one of a record.", nameof(id));
        var set = (registrar.GetDnsRecords(shopper, domain.Name, type, null!, null, null) ?? []).ToList();
        if (set.RemoveAll(r => RecordId(r) == id) == 0)
            throw new InvalidOperationException("The record is not found at the registrar.");
        registrar.UpdateDnsRecordsByType(shopper, domain.Name, type, set.ToArray());
        domain.DnsRefreshed = false;
        _db.SaveChanges();
    }

    /// <summary>Reads the domain's state back from the registrar (status, dates, switches, name servers).</summary>
    public void RefreshDomainDnsRecords(int packageId, int domainId)
    {
        var (domain, registrar, shopper) = Registered(packageId, domainId, true);
        var live = registrar.GetRegistredDomain(shopper, domain.Name);
        if (live != null)
        {
            domain.DomainId = live.DomainId.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
            domain.Status = live.Status;
            domain.CreatedAt = live.CreatedAt ?? domain.CreatedAt;
            domain.Expires = live.Expires;
            domain.Locked = live.Locked;
            domain.RenewAuto = live.RenewAuto;
            domain.Privacy = live.Privacy;
            domain.NameServers = string.Join(";", live.NameServers ?? []);
        }
        domain.DnsRefreshed = true;
        _db.SaveChanges();
    }

    #endregion

    #region Top-level domains of the policy and the store

    private static PolicyTopLevelDoman ToPolicy(DomainRegistrarTopLevelDomainsEntity e) =>
        new() { Id = e.Id, Name = e.Name, ProductId = e.ProductId, Flag = e.Flag, DeletedAt = e.DeletedAt };

    public IEnumerable<PolicyTopLevelDoman> GetPolicyTopLevelDomains() =>
        _db.DomainRegistrarTopLevelDomains.Where(t => t.DeletedAt == null).OrderBy(t => t.Name).ToList().Select(ToPolicy).ToList();

    /// <summary>
    /// Saves the policy's list: a name kept keeps its flag, a new one takes the lowest free bit, and one left out is
    /// marked deleted (its bit stays taken, as products may still carry it).
    /// </summary>
    public void SetPolicyTopLevelDomains(PolicyTopLevelDoman[] domains)
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator sets the registrar's top-level domains.");
        var wanted = (domains ?? []).Where(d => !string.IsNullOrWhiteSpace(d?.Name))
            .GroupBy(d => d.Name.Trim().TrimStart('.').ToLowerInvariant()).ToDictionary(g => g.Key, g => g.Last());
        var rows = _db.DomainRegistrarTopLevelDomains.ToList();
        foreach (var row in rows)
        {
            if (wanted.TryGetValue(row.Name, out var kept))
            {
                row.DeletedAt = null;
                row.ProductId = kept.ProductId;
            }
            else
                row.DeletedAt ??= DateTime.UtcNow;
        }
        var used = rows.Aggregate(0L, (bits, r) => bits | r.Flag);
        foreach (var (name, domain) in wanted.Where(w => rows.All(r => r.Name != w.Key)))
        {
            var bit = Enumerable.Range(0, 63).Select(i => 1L << i).FirstOrDefault(f => (used & f) == 0);
            if (bit == 0)
                throw new InvalidOperationException("The registrar policy holds as many top-level domains as flags can name.");
            used |= bit;
            _db.DomainRegistrarTopLevelDomains.Add(new DomainRegistrarTopLevelDomainsEntity { Name = name, Flag = bit, ProductId = domain.ProductId });
        }
        _db.SaveChanges();
    }

    /// <summary>The store's products with the flags of the top-level domains that their plan's quota sells.</summary>
    public IEnumerable<TopLevelDomainProductInfo> GetAllEcProducts()
    {
        var quotaId = GetQuotaIdByName(TopLevelDomainsQuota);
        return (from p in _db.EcProducts
                join q in _db.HostingPlanQuotas on p.PlanId equals q.PlanID
                where q.QuotaID == quotaId && q.QuotaValue != 0
                orderby p.Name
                select new TopLevelDomainProductInfo { PlanId = p.PlanId, Name = p.Name!, QuotaValue = q.QuotaValue }).ToList();
    }

    public bool AnyEcProduct(int packageId)
    {
        OperatingSystemController.DemandPackage(_db, _security, packageId);
        return GetAllEcProducts().Any();
    }

    /// <summary>The policy's top-level domains that the plan's quota (or, with no plan, the space's plan's) sells.</summary>
    public IEnumerable<PolicyTopLevelDoman> GetEcProductTopLevelDomains(int packageId, int? planId)
    {
        OperatingSystemController.DemandPackage(_db, _security, packageId);
        var plan = planId ?? _db.Packages.Where(p => p.PackageID == packageId).Select(p => p.PlanID).FirstOrDefault();
        var quotaId = GetQuotaIdByName(TopLevelDomainsQuota);
        var flags = (long)_db.HostingPlanQuotas.Where(q => q.PlanID == plan && q.QuotaID == quotaId).Select(q => q.QuotaValue).FirstOrDefault();
        return GetPolicyTopLevelDomains().Where(t => flags == -1 || (flags & t.Flag) == t.Flag).ToList();
    }

    public int GetEcProductId(int packageId, long topLevelDomainFlag)
    {
        OperatingSystemController.DemandPackage(_db, _security, packageId);
        return GetAllEcProducts().Where(p => (p.QuotaValue & topLevelDomainFlag) == topLevelDomainFlag).Select(p => p.PlanId).FirstOrDefault();
    }

    /// <summary>Names that the registrar suggests for the query, among the policy's top-level domains, one price entry each.</summary>
    public DomainPrice[] Suggest(int packageId, string query, int? count)
    {
        var (registrar, serviceId, ownerId) = Space(packageId, false);
        var owner = Owner(ownerId);
        var tlds = GetEcProductTopLevelDomains(packageId, null).Select(t => t.Name).ToArray();
        var names = registrar.Suggest(ShopperId(ownerId, serviceId)!, query, owner.Country!, owner.City!, tlds, count) ?? [];
        return names.Select(_ => new DomainPrice()).ToArray();
    }

    /// <summary>The price of an available domain; null when the registrar does not offer it.</summary>
    public DomainPrice GetDomainPrice(int packageId, string domain)
    {
        var result = Space(packageId, false).Registrar.CheckDomain(domain, false);
        return result?.Available == true ? new DomainPrice() : null!;
    }

    #endregion
}
