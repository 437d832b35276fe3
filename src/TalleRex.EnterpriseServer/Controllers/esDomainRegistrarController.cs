using TalleRex.EnterpriseServer.Base.DomainRegistrar;
using TalleRex.EnterpriseServer.Code.Data;
using TalleRex.EnterpriseServer.Code.DomainRegistrar;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.DNS;
using TalleRex.Providers.Base.DomainRegistrar;
using TalleRex.Providers.Base.DomainRegistrar.Godaddy;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esDomainRegistrar: passes each call on to the domain registrar controller, with the arguments as given.
/// </summary>
public class esDomainRegistrarController
{
    private readonly IDomainRegistrarController _domainRegistrarController;
    private readonly DomainRegistrarDataProvider _domainRegistrarDataProvider;
    private readonly IUserController _userController;

    public esDomainRegistrarController(IDomainRegistrarController domainRegistrarController, DomainRegistrarDataProvider domainRegistrarDataProvider, IUserController userController)
    {
        _domainRegistrarController = domainRegistrarController;
        _domainRegistrarDataProvider = domainRegistrarDataProvider;
        _userController = userController;
    }

    public void TestSettings(DomainRegistrarEnv env, GodaddySettings settings) => _domainRegistrarController.TestSettings(env, settings);

    public void TestStoredSettings(int userId, DomainRegistrarEnv env, GodaddySettings settings, bool useExistingApiKey, bool useExistingApiSecret) => _domainRegistrarController.TestStoredSettings(userId, env, settings, useExistingApiKey, useExistingApiSecret);

    public DomainAvailableResult CheckDomain(int packageId, string domain, bool forTransfer) => _domainRegistrarController.CheckDomain(packageId, domain, forTransfer);

    public void ValidateContactByPackageId(int packageId, string domain) => _domainRegistrarController.ValidateContactByPackageId(packageId, domain);

    public void ValidateDomainPurchase(int packageId, string domain, bool forTranfer, string authCode) => _domainRegistrarController.ValidateDomainPurchase(packageId, domain, forTranfer, authCode);

    public void CreateOrUpdateShopper(int packageId, string password) => _domainRegistrarController.CreateOrUpdateShopper(packageId, password);

    public DomainRegistrarDomain GetRegistredDomain(int packageId, int id) => _domainRegistrarController.GetRegistredDomain(packageId, id);

    public DomainRegistrarDomain GetRegistredDomainByName(int packageId, string name) => _domainRegistrarController.GetRegistredDomainByName(packageId, name);

    public int? GetRegistredDomainIdByCynedexDomainId(int id) => _domainRegistrarController.GetRegistredDomainIdByCynedexDomainId(id);

    public void UpdateShopperInfo(int packageId) => _domainRegistrarController.UpdateShopperInfo(packageId);

    public bool ShopperExists(int packageId) => _domainRegistrarController.ShopperExists(packageId);

    public bool ServiceExists(int packageId) => _domainRegistrarController.ServiceExists(packageId);

    public DomainRegistrarDomain[] GetRegistredDomains(int packageId) => _domainRegistrarController.GetRegistredDomains(packageId);

    public void RegisterDomain(int packageId, string domain, bool autoRenew, int periodYears, bool privacy, Contact contact, bool enableLocalDns, int subscriptionId) => _domainRegistrarController.RegisterDomain(packageId, domain, autoRenew, periodYears, privacy, contact, enableLocalDns, subscriptionId);

    public void OrderPrivacy(int packageId, int domainid) => _domainRegistrarController.OrderPrivacy(packageId, domainid);

    public void DeletePrivacy(int packageId, int domainid) => _domainRegistrarController.DeletePrivacy(packageId, domainid);

    public void OrderRenewal(int packageId, int domainid, int period) => _domainRegistrarController.OrderRenewal(packageId, domainid, period);

    public int[] GetAvailablePeriods(int packageId) => _domainRegistrarController.GetAvailablePeriods(packageId);

    public void OrderDomainTransfer(int packageId, string domain, int period, bool renewAuto, bool privacy, string authInfo, int subscriptionId) => _domainRegistrarController.OrderDomainTransfer(packageId, domain, period, renewAuto, privacy, authInfo, subscriptionId);

    public TopLevelDomain[] GetAvailableTopLevelDomains(int packageId) => _domainRegistrarController.GetAvailableTopLevelDomains(packageId);

    public DomainAgreement[] GetAgreements(int packageId, string domain, bool privacy, bool forTransfer) => _domainRegistrarController.GetAgreements(packageId, domain, privacy, forTransfer);

    public void UpdateDomainLocked(int packageId, int domainid, bool locked) => _domainRegistrarController.UpdateDomainLocked(packageId, domainid, locked);

    public void UpdateDomainRenewAuto(int packageId, int domainid, bool renewAuto) => _domainRegistrarController.UpdateDomainRenewAuto(packageId, domainid, renewAuto);

    public DnsRecord[] GetDnsRecords(int packageId, int domainId, DnsRecordType? type, string name, int? offset, int? limit) => _domainRegistrarController.GetDnsRecords(packageId, domainId, type, name, offset, limit);

    public void CreateRegistrarDnsRecord(int packageId, int domainId, DnsRecord record) => _domainRegistrarController.CreateRegistrarDnsRecord(packageId, domainId, record);

    public void UpdateRegistrarDnsRecord(int packageId, int domainId, string id, DnsRecord record) => _domainRegistrarController.UpdateRegistrarDnsRecord(packageId, domainId, id, record);

    public void UpdateNameServers(int cynedexDomainId, string[] nameServers) => _domainRegistrarController.UpdateNameServers(cynedexDomainId, nameServers);

    public void DeleteRegistrarDnsRecord(int packageId, int domainId, string id) => _domainRegistrarController.DeleteRegistrarDnsRecord(packageId, domainId, id);

    public void RefreshDomainDnsRecords(int packageId, int domainId) => _domainRegistrarController.RefreshDomainDnsRecords(packageId, domainId);

    public void DeleteDomainByName(int packageId, string name) => _domainRegistrarController.DeleteDomainByName(packageId, name);

    public void UpdateDomainContacts(int cynedexDomainId, Contact contactRegistrant, Contact contactAdmin, Contact contactTech, Contact contactBilling) => _domainRegistrarController.UpdateDomainContacts(cynedexDomainId, contactRegistrant, contactAdmin, contactTech, contactBilling);

    public RegistredDomain GetRegistredDomainDirectly(int cynedexDomainId) => _domainRegistrarController.GetRegistredDomainDirectly(cynedexDomainId);

    public bool DomainExists(string domain) => _domainRegistrarController.DomainExists(domain);

    public void SetPolicyTopLevelDomains(PolicyTopLevelDoman[] domains) => _domainRegistrarController.SetPolicyTopLevelDomains(domains);

    public IEnumerable<PolicyTopLevelDoman> GetPolicyTopLevelDomains() => _domainRegistrarController.GetPolicyTopLevelDomains();

    public bool AnyEcProduct(int packageId) => _domainRegistrarController.AnyEcProduct(packageId);

    public IEnumerable<PolicyTopLevelDoman> GetEcProductTopLevelDomains(int packageId, int? planId) => _domainRegistrarController.GetEcProductTopLevelDomains(packageId, planId);

    public int GetEcProductId(int packageId, long topLevelDomainFlag) => _domainRegistrarController.GetEcProductId(packageId, topLevelDomainFlag);

    public IEnumerable<TopLevelDomainProductInfo> GetAllEcProducts() => _domainRegistrarController.GetAllEcProducts();

    public DomainPrice[] Suggest(int packageId, string query, int? count) => _domainRegistrarController.Suggest(packageId, query, count);

    public DomainPrice GetDomainPrice(int packageId, string domain) => _domainRegistrarController.GetDomainPrice(packageId, domain);

    public void SetLocalDns(int cynedexDomainId, bool local, bool copyNsRecords) => _domainRegistrarController.SetLocalDns(cynedexDomainId, local, copyNsRecords);

    public int GetQuotaIdByName(string quotaName) => _domainRegistrarController.GetQuotaIdByName(quotaName);
}
