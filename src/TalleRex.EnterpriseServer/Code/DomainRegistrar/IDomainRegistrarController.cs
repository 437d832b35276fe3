using TalleRex.EnterpriseServer.Base.DomainRegistrar;
using TalleRex.Providers.Base.DNS;
using TalleRex.Providers.Base.DomainRegistrar;
using TalleRex.Providers.Base.DomainRegistrar.Godaddy;

namespace TalleRex.EnterpriseServer.Code.DomainRegistrar;

/// <summary>
/// The domain registrar (GoDaddy): its settings, shoppers, domain checks, registrations, transfers and
/// renewals, privacy, DNS records and name servers, and the top-level domains of the policy and the store.
/// </summary>
public interface IDomainRegistrarController
{
    void TestSettings(DomainRegistrarEnv env, GodaddySettings settings);
    void TestStoredSettings(int userId, DomainRegistrarEnv env, GodaddySettings settings, bool useExistingApiKey, bool useExistingApiSecret);
    DomainAvailableResult CheckDomain(int packageId, string domain, bool forTransfer);
    void ValidateContactByPackageId(int packageId, string domain);
    void ValidateDomainPurchase(int packageId, string domain, bool forTranfer, string authCode);
    void CreateOrUpdateShopper(int packageId, string password);
    DomainRegistrarDomain GetRegistredDomain(int packageId, int id);
    DomainRegistrarDomain GetRegistredDomainByName(int packageId, string name);
    int? GetRegistredDomainIdByCynedexDomainId(int id);
    void UpdateShopperInfo(int packageId);
    bool ShopperExists(int packageId);
    bool ServiceExists(int packageId);
    DomainRegistrarDomain[] GetRegistredDomains(int packageId);
    void RegisterDomain(int packageId, string domain, bool autoRenew, int periodYears, bool privacy, Contact contact, bool enableLocalDns, int subscriptionId);
    void OrderPrivacy(int packageId, int domainid);
    void DeletePrivacy(int packageId, int domainid);
    void OrderRenewal(int packageId, int domainid, int period);
    int[] GetAvailablePeriods(int packageId);
    void OrderDomainTransfer(int packageId, string domain, int period, bool renewAuto, bool privacy, string authInfo, int subscriptionId);
    TopLevelDomain[] GetAvailableTopLevelDomains(int packageId);
    DomainAgreement[] GetAgreements(int packageId, string domain, bool privacy, bool forTransfer);
    void UpdateDomainLocked(int packageId, int domainid, bool locked);
    void UpdateDomainRenewAuto(int packageId, int domainid, bool renewAuto);
    DnsRecord[] GetDnsRecords(int packageId, int domainId, DnsRecordType? type, string name, int? offset, int? limit);
    void CreateRegistrarDnsRecord(int packageId, int domainId, DnsRecord record);
    void UpdateRegistrarDnsRecord(int packageId, int domainId, string id, DnsRecord record);
    void UpdateNameServers(int cynedexDomainId, string[] nameServers);
    void DeleteRegistrarDnsRecord(int packageId, int domainId, string id);
    void RefreshDomainDnsRecords(int packageId, int domainId);
    void DeleteDomainByName(int packageId, string name);
    void UpdateDomainContacts(int cynedexDomainId, Contact contactRegistrant, Contact contactAdmin, Contact contactTech, Contact contactBilling);
    RegistredDomain GetRegistredDomainDirectly(int cynedexDomainId);
    bool DomainExists(string domain);
    void SetPolicyTopLevelDomains(PolicyTopLevelDoman[] domains);
    IEnumerable<PolicyTopLevelDoman> GetPolicyTopLevelDomains();
    bool AnyEcProduct(int packageId);
    IEnumerable<PolicyTopLevelDoman> GetEcProductTopLevelDomains(int packageId, int? planId);
    int GetEcProductId(int packageId, long topLevelDomainFlag);
    IEnumerable<TopLevelDomainProductInfo> GetAllEcProducts();
    DomainPrice[] Suggest(int packageId, string query, int? count);
    DomainPrice GetDomainPrice(int packageId, string domain);
    void SetLocalDns(int cynedexDomainId, bool local, bool copyNsRecords);
    int GetQuotaIdByName(string quotaName);
}
