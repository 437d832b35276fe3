using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Providers.Base.DNS;
using TalleRex.Providers.Base.DomainRegistrar;
using TalleRex.Providers.Base.DomainRegistrar.Godaddy;

namespace TalleRex.Core.Server.Controllers.Providers
{
    /// <summary>
    /// Domain Registrar controller.
    /// </summary>
    [Authorize]
    [Route("[controller]/[action]")]
    public class DomainRegistrarController : ApiControllerBase
    {
        /// <summary>
        /// Holds the resolved registrar provider; it stays null until Provider is first read.
        /// </summary>
        private IDomainRegistrar _provider;
        /// <summary>
        /// No provider lookup happens at construction; it is deferred to the first action that
        /// needs one.
        /// </summary>
        public DomainRegistrarController(IServiceProvider serviceProvider) : base(serviceProvider)
        {
        }

        /// <summary>
        /// Gets the provider.
        /// </summary>
        /// <value>
        /// The provider.
        /// </value>
        private IDomainRegistrar Provider
        {
            get
            {
                // Resolves once per controller instance and reuses the result. A null result is
                // not cached and will be resolved again.
                return _provider ?? (_provider = GetProvider<IDomainRegistrar>());
            }
        }

        /// <summary>
        /// Tests the settings.
        /// </summary>
        [HttpPost]
        public void TestSettings(GodaddySettings stgs)
        {
            // Takes the registrar-specific settings type rather than a general one, so the binder
            // only fills fields that type declares.
            this.Provider.TestSettings(stgs);
        }

        /// <summary>
        /// Checks the specified domain is available.
        /// </summary>
        /// <param name="domain">Domain name.</param>
        /// <param name="forTransfer">If set to <c>True</c> [for transfer].</param>
        /// <returns>True - Domain is available; False - Not.</returns>
        [HttpPost]
        public DomainAvailableResult CheckDomain(string domain, bool forTransfer)
        {
            // The forTransfer flag is forwarded, so the same domain can give different
            // availability results for registration and for transfer.
            return Provider.CheckDomain(domain, forTransfer);
        }

        /// <summary>
        /// Validates the contact info.
        /// </summary>
        /// <param name="contact">Domain contact info.</param>
        /// <param name="domain">Domain name.</param>
        [HttpPost]
        public void ValidateContact(Contact contact, string domain)
        {
            // Nothing is returned, so a failed validation reaches the caller only as an exception
            // from the provider.
            this.Provider.ValidateContact(contact, domain);
        }

        /// <summary>
        /// Validates purchase params.
        /// </summary>
        /// <param name="domain">Domain name.</param>
        /// <param name="registrant">Registrant's contact info.</param>
        /// <param name="autoRenew">If set to <c>True</c> [auto renew].</param>
        /// <param name="periodYears">Period for which a domain is registered.</param>
        /// <param name="privacy">If set to <c>True</c> [privacy].</param>
        [HttpPost]
        public void ValidatePurchase(string domain, Contact registrant, bool autoRenew, int periodYears, bool privacy)
        {
            // Like ValidateContact, problems surface only through exceptions, since nothing is
            // returned.
            this.Provider.ValidatePurchase(domain, registrant, autoRenew, periodYears, privacy);
        }

        /// <summary>
        /// Update all contacts on domain.
        /// </summary>
        /// <param name="shopperId">Shopper ID.</param>
        /// <param name="domain">Domain name.</param>
        /// <param name="registrant">Registrant contact.</param>
        [HttpPost]
        public void UpdateAllContacts(string shopperId, string domain, Contact registrant)
        {
            // Only the registrant contact is sent. UpdateContacts takes the four contact roles
            // separately.
            this.Provider.UpdateAllContacts(shopperId, domain, registrant);
        }

        /// <summary>
        /// Deletes the domain.
        /// </summary>
        /// <param name="shopperId">The shopper id.</param>
        /// <param name="domain">The domain name.</param>
        [HttpPost]
        public void DeleteDomain(string shopperId, string domain)
        {
            // The shopper id and domain are forwarded with no ownership check in this action.
            this.Provider.DeleteDomain(shopperId, domain);
        }

        /// <summary>
        /// Update a domain.
        /// </summary>
        /// <param name="shopperId">Shopper ID.</param>
        /// <param name="domain">Domain name.</param>
        /// <param name="locked">If set to <c>True</c> [locked].</param>
        /// <param name="nameServers">Name servers</param>
        /// <param name="renewAuto">If set to <c>True</c> [auto renew].</param>
        /// <param name="subaccountId">Sub-account ID of the Shopper. This expands the outreach of products offered in the Market Place.</param>
        [HttpPost]
        public void UpdateDomain(string shopperId, string domain, bool? locked, string[] nameServers, bool? renewAuto, string subaccountId)
        {
            // The nullable flags are passed as null when omitted, so the provider can tell "not
            // specified" apart from false.
            this.Provider.UpdateDomain(shopperId, domain, locked, nameServers, renewAuto, subaccountId);
        }

        /// <summary>
        /// Gets the registred domain.
        /// </summary>
        /// <param name="shopperId">The shopper id.</param>
        /// <param name="domain">Domain name.</param>
        /// <returns>Registered domain.</returns>
        [HttpPost]
        public RegistredDomain GetRegistredDomain(string shopperId, string domain)
        {
            return Provider.GetRegistredDomain(shopperId, domain);
        }

        /// <summary>
        /// Orders the domain renewal.
        /// </summary>
        /// <param name="user">The user login.</param>
        /// <param name="domain">Domain name.</param>
        /// <param name="period">The period.</param>
        /// <returns>
        /// The URL to checkout
        /// </returns>
        [HttpPost]
        public string OrderDomainRenewal(string user, string domain, int period)
        {
            // Per the summary, the returned string is a checkout URL, so the renewal is not
            // complete when this returns.
            return Provider.OrderDomainRenewal(user, domain, period);
        }

        /// <summary>
        /// Orders the domain transfer.
        /// </summary>
        /// <param name="shopperId">The shopper id.</param>
        /// <param name="domain">Domain name.</param>
        /// <param name="period">The period.</param>
        /// <param name="renewAuto">If set to <c>True</c> [auto renew].</param>
        /// <param name="privacy">If set to <c>True</c> [privacy].</param>
        /// <param name="authInfo">The auth info.</param>
        /// <param name="registratorName">Name of the current registrator.</param>
        /// <returns>The URL to checkout</returns>
        [HttpPost]
        public string OrderDomainTransfer(string shopperId, string domain, int period, bool renewAuto, bool privacy, string authInfo, string registratorName)
        {
            // Also returns a checkout URL. The auth info and current registrar name are forwarded
            // unchecked.
            return Provider.OrderDomainTransfer(shopperId, domain, period, renewAuto, privacy, authInfo, registratorName);
        }

        /// <summary>
        /// Deletes the domain privacy.
        /// </summary>
        /// <param name="shopperId">The shopper id.</param>
        /// <param name="domain">Domain name.</param>
        [HttpPost]
        public void DeleteDomainPrivacy(string shopperId, string domain)
        {
            this.Provider.DeleteDomainPrivacy(shopperId, domain);
        }

        /// <summary>
        /// Orders the domain privacy.
        /// </summary>
        /// <param name="shopperId">The shopper id.</param>
        /// <param name="domain">The domain.</param>
        /// <param name="registratorName">Name of the registrator.</param>
        /// <returns></returns>
        [HttpPost]
        public string OrderDomainPrivacy(string shopperId, string domain, string registratorName)
        {
            // Returns the provider's string unchanged; the registrar name is forwarded as
            // received.
            return Provider.OrderDomainPrivacy(shopperId, domain, registratorName);
        }

        /// <summary>
        /// Gets the domain DNS records.
        /// </summary>
        /// <param name="shopperId">Shopper ID.</param>
        /// <param name="domain">Domain name.</param>
        /// <param name="type">Type of the DNS record.</param>
        /// <param name="name">Record name.</param>
        /// <param name="offset">Record offset.</param>
        /// <param name="limit">Records limit count.</param>
        /// <returns>DNS records list.</returns>
        [HttpPost]
        public DnsRecord[] GetDnsRecords(string shopperId, string domain, DnsRecordType? type, string name, int? offset, int? limit)
        {
            // Type, offset and limit are nullable, so omitted values reach the provider as null
            // rather than as zero. For example, offset null and limit 10 differs from offset 0 and
            // limit 10 only if the provider treats null specially.
            return Provider.GetDnsRecords(shopperId, domain, type, name, offset, limit);
        }

        /// <summary>
        /// Update domain DNS records by type and name.
        /// </summary>
        /// <param name="shopperId">Shopper ID.</param>
        /// <param name="domain">Domain name.</param>
        /// <param name="type">Record type.</param>
        /// <param name="name">Record name.</param>
        /// <param name="records">New record.</param>
        [HttpPost]
        public void UpdateDnsRecords(string shopperId, string domain, DnsRecordType type, string name, DnsRecord[] records)
        {
            // Scoped to one type and name pair. UpdateDnsRecordsByType narrows by type only, and
            // UpdateAllDnsRecords covers the whole domain.
            this.Provider.UpdateDnsRecords(shopperId, domain, type, name, records);
        }

        /// <summary>
        /// Update all domain DNS records.
        /// </summary>
        /// <param name="shopperId">Shopper ID.</param>
        /// <param name="domain">Domain name.</param>
        /// <param name="records">DNS records.</param>
        [HttpPost]
        public void UpdateAllDnsRecords(string shopperId, string domain, DnsRecord[] records)
        {
            // The widest of the three DNS update scopes; the records array is forwarded as
            // received.
            this.Provider.UpdateAllDnsRecords(shopperId, domain, records);
        }

        /// <summary>
        /// Updates the selected domain DNS records by type.
        /// </summary>
        /// <param name="shopperId">Shopper ID.</param>
        /// <param name="domain">Domain name.</param>
        /// <param name="type">DNS record type.</param>
        /// <param name="records">DNS records.</param>
        [HttpPost]
        public void UpdateDnsRecordsByType(string shopperId, string domain, DnsRecordType type, DnsRecord[] records)
        {
            // Narrower than UpdateAllDnsRecords but wider than UpdateDnsRecords, because the name
            // is not fixed.
            this.Provider.UpdateDnsRecordsByType(shopperId, domain, type, records);
        }

        /// <summary>
        /// Update selected domain contact(s).
        /// </summary>
        /// <param name="shopperId">Shopper ID.</param>
        /// <param name="domain">Domain name.</param>
        /// <param name="contactRegistrant">Registrant contact.</param>
        /// <param name="contactAdmin">Administrative contact.</param>
        /// <param name="contactTech">Technical contact.</param>
        /// <param name="contactBilling">Billing contact.</param>
        [HttpPost]
        public void UpdateContacts(string shopperId, string domain, Contact contactRegistrant, Contact contactAdmin, Contact contactTech, Contact contactBilling)
        {
            // Each contact is forwarded as received, including nulls. How an absent role is
            // treated is left to the provider.
            this.Provider.UpdateContacts(shopperId, domain, contactRegistrant, contactAdmin, contactTech, contactBilling);
        }

        /// <summary>
        /// Gets the shopper registred domains.
        /// </summary>
        /// <param name="shopperId">The shopper id.</param>
        /// <returns>Array of registred domains.</returns>
        [HttpPost]
        public RegistredDomain[] GetRegistredDomains(string shopperId)
        {
            // The array comes straight from the provider, with no filtering here.
            return Provider.GetRegistredDomains(shopperId);
        }

        /// <summary>
        /// Gets the list of available periods for a domain.
        /// </summary>
        /// <returns>Available periods.</returns>
        [HttpPost]
        public int[] GetAvailablePeriods()
        {
            // Takes no domain, so the periods returned do not depend on a particular name.
            return Provider.GetAvailablePeriods();
        }

        /// <summary>
        /// Gets a list of available top-level domains.
        /// </summary>
        /// <returns>Top level domains</returns>
        [HttpPost]
        public TopLevelDomain[] GetAvailableTopLevelDomains()
        {
            return Provider.GetAvailableTopLevelDomains();
        }

        /// <summary>
        /// Gets purchase agreements list.
        /// </summary>
        /// <param name="domain">Domain name.</param>
        /// <param name="privacy">If set to <c>True</c> [privacy].</param>
        /// <param name="forTransfer">If set to <c>True</c> [for transfer].</param>
        /// <returns>Agreements list.</returns>
        [HttpPost]
        public DomainAgreement[] GetAgreements(string domain, bool privacy, bool forTransfer)
        {
            // Privacy and transfer flags are forwarded, so the list of agreements can differ for
            // each combination.
            return Provider.GetAgreements(domain, privacy, forTransfer);
        }

        /// <summary>
        /// Creates the shopper.
        /// </summary>
        /// <param name="shopper">Shopper info.</param>
        /// <param name="password">Shopper password</param>
        /// <returns>New shopper ID.</returns>
        [HttpPost]
        public string CreateShopper(Shopper shopper, string password)
        {
            // The returned string is the new shopper id, which later calls take as shopperId.
            return Provider.CreateShopper(shopper, password);
        }

        /// <summary>
        /// Updates the shopper.
        /// </summary>
        /// <param name="shopperId">Shopper ID.</param>
        /// <param name="shopper">Shopper info.</param>
        [HttpPost]
        public void UpdateShopper(string shopperId, Shopper shopper)
        {
            this.Provider.UpdateShopper(shopperId, shopper);
        }

        /// <summary>
        /// Registers the domain.
        /// </summary>
        /// <param name="shopperId">Shopper ID.</param>
        /// <param name="domain">Domain name.</param>
        /// <param name="registrant">Registrant info.</param>
        /// <param name="autoRenew">If set to <c>True</c> [auto renew].</param>
        /// <param name="periodYears">Term count for which to buy domain.</param>
        /// <param name="privacy">If set to <c>True</c> [privacy].</param>
        /// <returns>The URL to checkout</returns>
        [HttpPost]
        public string RegisterDomain(string shopperId, string domain, Contact registrant, bool autoRenew, int periodYears, bool privacy)
        {
            // Returns a checkout URL, so the registration is not complete when this returns.
            return Provider.RegisterDomain(shopperId, domain, registrant, autoRenew, periodYears, privacy);
        }

        /// <summary>
        /// Gets the default name servers.
        /// </summary>
        /// <returns>Default name servers array.</returns>
        [HttpPost]
        public string[] GetDefaultNameServers()
        {
            return Provider.GetDefaultNameServers();
        }

        /// <summary>
        /// Gets domain name suggestions based on the query.
        /// </summary>
        /// <returns>
        /// Array of domain names.
        /// </returns>
        [HttpPost]
        public string[] Suggest(string shopperId, string query, string country, string city,
                                   string[] tlds, int? count)
        {
            // The count is nullable, so an omitted value reaches the provider as null rather than
            // as zero.
            return Provider.Suggest(shopperId, query, country, city, tlds, count);
        }
    }
}
