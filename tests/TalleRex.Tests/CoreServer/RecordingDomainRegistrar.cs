using TalleRex.Providers.Base.DNS;
using TalleRex.Providers.Base.DomainRegistrar;
using TalleRex.Providers.Base.DomainRegistrar.Godaddy;

namespace TalleRex.Tests.CoreServer;

/// <summary>A domain registrar provider that records each call and answers what the test set for it.</summary>
public class RecordingDomainRegistrar : RecordingProvider, IDomainRegistrar
{
	public void TestSettings(GodaddySettings stgs) => Record(nameof(TestSettings), stgs);
	public DomainAvailableResult CheckDomain(string domain, bool forTransfer) => Answer<DomainAvailableResult>(nameof(CheckDomain), domain, forTransfer);
	public void ValidateContact(Contact contact, string domain) => Record(nameof(ValidateContact), contact, domain);
	public void ValidatePurchase(string domain, Contact registrant, bool autoRenew, int periodYears, bool privacy) => Record(nameof(ValidatePurchase), domain, registrant, autoRenew, periodYears, privacy);
	public void UpdateAllContacts(string shopperId, string domain, Contact registrant) => Record(nameof(UpdateAllContacts), shopperId, domain, registrant);
	public void DeleteDomain(string shopperId, string domain) => Record(nameof(DeleteDomain), shopperId, domain);
	public void UpdateDomain(string shopperId, string domain, bool? locked, string[] nameServers, bool? renewAuto, string subaccountId) => Record(nameof(UpdateDomain), shopperId, domain, locked, nameServers, renewAuto, subaccountId);
	public RegistredDomain GetRegistredDomain(string shopperId, string domain) => Answer<RegistredDomain>(nameof(GetRegistredDomain), shopperId, domain);
	public string OrderDomainRenewal(string user, string domain, int period) => Answer<string>(nameof(OrderDomainRenewal), user, domain, period);
	public string OrderDomainTransfer(string shopperId, string domain, int period, bool renewAuto, bool privacy, string authInfo, string registratorName) => Answer<string>(nameof(OrderDomainTransfer), shopperId, domain, period, renewAuto, privacy, authInfo, registratorName);
	public void DeleteDomainPrivacy(string shopperId, string domain) => Record(nameof(DeleteDomainPrivacy), shopperId, domain);
	public string OrderDomainPrivacy(string shopperId, string domain, string registratorName) => Answer<string>(nameof(OrderDomainPrivacy), shopperId, domain, registratorName);
	public DnsRecord[] GetDnsRecords(string shopperId, string domain, DnsRecordType? type, string name, int? offset, int? limit) => Answer<DnsRecord[]>(nameof(GetDnsRecords), shopperId, domain, type, name, offset, limit);
	public void UpdateDnsRecords(string shopperId, string domain, DnsRecordType type, string name, DnsRecord[] records) => Record(nameof(UpdateDnsRecords), shopperId, domain, type, name, records);
	public void UpdateAllDnsRecords(string shopperId, string domain, DnsRecord[] records) => Record(nameof(UpdateAllDnsRecords), shopperId, domain, records);
	public void UpdateDnsRecordsByType(string shopperId, string domain, DnsRecordType type, DnsRecord[] records) => Record(nameof(UpdateDnsRecordsByType), shopperId, domain, type, records);
	public void UpdateContacts(string shopperId, string domain, Contact contactRegistrant, Contact contactAdmin, Contact contactTech, Contact contactBilling) => Record(nameof(UpdateContacts), shopperId, domain, contactRegistrant, contactAdmin, contactTech, contactBilling);
	public RegistredDomain[] GetRegistredDomains(string shopperId) => Answer<RegistredDomain[]>(nameof(GetRegistredDomains), shopperId);
	public int[] GetAvailablePeriods() => Answer<int[]>(nameof(GetAvailablePeriods));
	public TopLevelDomain[] GetAvailableTopLevelDomains() => Answer<TopLevelDomain[]>(nameof(GetAvailableTopLevelDomains));
	public DomainAgreement[] GetAgreements(string domain, bool privacy, bool forTransfer) => Answer<DomainAgreement[]>(nameof(GetAgreements), domain, privacy, forTransfer);
	public string CreateShopper(Shopper shopper, string password) => Answer<string>(nameof(CreateShopper), shopper, password);
	public void UpdateShopper(string shopperId, Shopper shopper) => Record(nameof(UpdateShopper), shopperId, shopper);
	public string RegisterDomain(string shopperId, string domain, Contact registrant, bool autoRenew, int periodYears, bool privacy) => Answer<string>(nameof(RegisterDomain), shopperId, domain, registrant, autoRenew, periodYears, privacy);
	public string[] GetDefaultNameServers() => Answer<string[]>(nameof(GetDefaultNameServers));
	public string[] Suggest(string shopperId, string query, string country, string city, string[] tlds, int? count) => Answer<string[]>(nameof(Suggest), shopperId, query, country, city, tlds, count);
}
