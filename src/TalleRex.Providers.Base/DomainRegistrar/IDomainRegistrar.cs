using TalleRex.Providers.Base.DNS;
using TalleRex.Providers.Base.DomainRegistrar.Godaddy;

namespace TalleRex.Providers.Base.DomainRegistrar
{
    /// <summary>Domain registrar service: availability, registration, renewal, transfer, privacy, contacts, DNS records and shoppers (customer accounts) of the registrar.</summary>
    public interface IDomainRegistrar
    {
        void TestSettings(GodaddySettings stgs);
        DomainAvailableResult CheckDomain(string domain, bool forTransfer);
        void ValidateContact(Contact contact, string domain);
        void ValidatePurchase(string domain, Contact registrant, bool autoRenew, int periodYears, bool privacy);
        void UpdateAllContacts(string shopperId, string domain, Contact registrant);
        void DeleteDomain(string shopperId, string domain);
        void UpdateDomain(string shopperId, string domain, bool? locked, string[] nameServers, bool? renewAuto, string subaccountId);
        RegistredDomain GetRegistredDomain(string shopperId, string domain);
        string OrderDomainRenewal(string user, string domain, int period);
        string OrderDomainTransfer(string shopperId, string domain, int period, bool renewAuto, bool privacy, string authInfo, string registratorName);
        void DeleteDomainPrivacy(string shopperId, string domain);
        string OrderDomainPrivacy(string shopperId, string domain, string registratorName);
        DnsRecord[] GetDnsRecords(string shopperId, string domain, DnsRecordType? type, string name, int? offset, int? limit);
        void UpdateDnsRecords(string shopperId, string domain, DnsRecordType type, string name, DnsRecord[] records);
        void UpdateAllDnsRecords(string shopperId, string domain, DnsRecord[] records);
        void UpdateDnsRecordsByType(string shopperId, string domain, DnsRecordType type, DnsRecord[] records);
        void UpdateContacts(string shopperId, string domain, Contact contactRegistrant, Contact contactAdmin, Contact contactTech, Contact contactBilling);
        RegistredDomain[] GetRegistredDomains(string shopperId);
        int[] GetAvailablePeriods();
        TopLevelDomain[] GetAvailableTopLevelDomains();
        DomainAgreement[] GetAgreements(string domain, bool privacy, bool forTransfer);
        string CreateShopper(Shopper shopper, string password);
        void UpdateShopper(string shopperId, Shopper shopper);
        string RegisterDomain(string shopperId, string domain, Contact registrant, bool autoRenew, int periodYears, bool privacy);
        string[] GetDefaultNameServers();
        string[] Suggest(string shopperId, string query, string country, string city, string[] tlds, int? count);
    }
}
