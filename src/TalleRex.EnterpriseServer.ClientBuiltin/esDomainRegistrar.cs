/*
 * Exposes domain registrar operations as awaitable methods. Each method passes its arguments
 * unchanged to the matching synchronous method on one controller built in the constructor, runs
 * that call on the thread pool through Task.Run, and awaits it. No state beyond that controller is
 * kept, so this class enforces no order of calls; any sequencing is up to the caller and the
 * controller. Exceptions thrown by the controller come out of the await. Three list results are
 * copied into arrays with LINQ ToArray, and every other result is returned exactly as the
 * controller gives it.
 */
using System;
using System.Linq;
using TalleRex.EnterpriseServer.Code.DomainRegistrar;
using TalleRex.Providers.Base.DomainRegistrar;
using TalleRex.EnterpriseServer.Code.Data;
using TalleRex.EnterpriseServer.Base.DomainRegistrar;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.Providers.Base.DNS;
using TalleRex.Providers.Base.DomainRegistrar.Godaddy;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    public class esDomainRegistrar
    {
        /// <summary>
        /// The single controller behind every method, created once per wrapper. No lock guards it,
        /// so overlapping async calls on one wrapper reach this instance at the same time on
        /// different pool threads.
        /// </summary>
        private readonly TalleRex.EnterpriseServer.Controllers.esDomainRegistrarController _base;

        /// <summary>
        /// The three dependencies are only forwarded to the controller's constructor and are not
        /// kept here, so the wrapper cannot be rebuilt around a different controller after
        /// construction.
        /// </summary>
        public esDomainRegistrar(TalleRex.EnterpriseServer.Code.DomainRegistrar.IDomainRegistrarController domainRegistrarController, TalleRex.EnterpriseServer.Code.Data.DomainRegistrarDataProvider domainRegistrarDataProvider, TalleRex.EnterpriseServer.Code.Users.IUserController userController)
        {
            _base = new TalleRex.EnterpriseServer.Controllers.esDomainRegistrarController(domainRegistrarController, domainRegistrarDataProvider, userController);
        }

        /// <summary>
        /// The pattern shared by every method: the lambda captures the arguments and Task.Run
        /// queues it, so the controller's blocking work stays off the caller's thread. The wrapper
        /// adds no validation or error handling of its own.
        /// </summary>
        public async System.Threading.Tasks.Task TestSettingsAsync(TalleRex.Providers.Base.DomainRegistrar.DomainRegistrarEnv env, TalleRex.Providers.Base.DomainRegistrar.Godaddy.GodaddySettings settings)
        {
            await System.Threading.Tasks.Task.Run(() => _base.TestSettings(env, settings));
        }
        /// <summary>
        /// The two flags and the settings object reach the controller together. Any decision
        /// between stored and supplied credentials is made there, not here.
        /// </summary>
        public async System.Threading.Tasks.Task TestStoredSettingsAsync(int userId, TalleRex.Providers.Base.DomainRegistrar.DomainRegistrarEnv env, TalleRex.Providers.Base.DomainRegistrar.Godaddy.GodaddySettings settings, bool useExistingApiKey, bool useExistingApiSecret)
        {
            await System.Threading.Tasks.Task.Run(() => _base.TestStoredSettings(userId, env, settings, useExistingApiKey, useExistingApiSecret));
        }
        /// <summary>
        /// The result object comes straight from the controller with no null check or copy, and
        /// forTransfer is forwarded as given.
        /// </summary>
        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.DomainRegistrar.DomainAvailableResult> CheckDomainAsync(int packageId, string domain, bool forTransfer)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.CheckDomain(packageId, domain, forTransfer));
        }
        public async System.Threading.Tasks.Task ValidateContactByPackageIdAsync(int packageId, string domain)
        {
            await System.Threading.Tasks.Task.Run(() => _base.ValidateContactByPackageId(packageId, domain));
        }
        /// <summary>
        /// The parameter is spelled forTranfer here, but it is passed through by position, so the
        /// name has no effect on the call.
        /// </summary>
        public async System.Threading.Tasks.Task ValidateDomainPurchaseAsync(int packageId, string domain, bool forTranfer, string authCode)
        {
            await System.Threading.Tasks.Task.Run(() => _base.ValidateDomainPurchase(packageId, domain, forTranfer, authCode));
        }
        /// <summary>
        /// The password is forwarded as given. This wrapper neither stores nor changes it.
        /// </summary>
        public async System.Threading.Tasks.Task CreateOrUpdateShopperAsync(int packageId, string password)
        {
            await System.Threading.Tasks.Task.Run(() => _base.CreateOrUpdateShopper(packageId, password));
        }
        /// <summary>
        /// Looks the domain up by package and numeric id, and the next method does the same by
        /// package and name. A null result from the controller reaches the caller unchanged.
        /// </summary>
        public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.DomainRegistrar.DomainRegistrarDomain> GetRegistredDomainAsync(int packageId, int id)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetRegistredDomain(packageId, id));
        }
        public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.DomainRegistrar.DomainRegistrarDomain> GetRegistredDomainByNameAsync(int packageId, string name)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetRegistredDomainByName(packageId, name));
        }
        /// <summary>
        /// The nullable return type is passed through as it is, so callers must be ready for a null
        /// id when the controller finds no match.
        /// </summary>
        public async System.Threading.Tasks.Task<int?> GetRegistredDomainIdByCynedexDomainIdAsync(int id)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetRegistredDomainIdByCynedexDomainId(id));
        }
        public async System.Threading.Tasks.Task UpdateShopperInfoAsync(int packageId)
        {
            await System.Threading.Tasks.Task.Run(() => _base.UpdateShopperInfo(packageId));
        }
        /// <summary>
        /// The boolean is the controller's answer. It is computed on a pool thread, not cached, so
        /// it can change between calls.
        /// </summary>
        public async System.Threading.Tasks.Task<bool> ShopperExistsAsync(int packageId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.ShopperExists(packageId));
        }
        public async System.Threading.Tasks.Task<bool> ServiceExistsAsync(int packageId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.ServiceExists(packageId));
        }
        /// <summary>
        /// The array is returned as the controller built it: not copied, sorted or null-checked.
        /// </summary>
        public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.DomainRegistrar.DomainRegistrarDomain[]> GetRegistredDomainsAsync(int packageId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetRegistredDomains(packageId));
        }
        /// <summary>
        /// All eight arguments go through in their declared order. Because several are int or bool,
        /// swapping two of them at a call site would still compile, so the order must be kept as it
        /// is.
        /// </summary>
        public async System.Threading.Tasks.Task RegisterDomainAsync(int packageId, string domain, bool autoRenew, int periodYears, bool privacy, TalleRex.Providers.Base.DomainRegistrar.Contact contact, bool enableLocalDns, int subscriptionId)
        {
            await System.Threading.Tasks.Task.Run(() => _base.RegisterDomain(packageId, domain, autoRenew, periodYears, privacy, contact, enableLocalDns, subscriptionId));
        }
        public async System.Threading.Tasks.Task OrderPrivacyAsync(int packageId, int domainid)
        {
            await System.Threading.Tasks.Task.Run(() => _base.OrderPrivacy(packageId, domainid));
        }
        public async System.Threading.Tasks.Task DeletePrivacyAsync(int packageId, int domainid)
        {
            await System.Threading.Tasks.Task.Run(() => _base.DeletePrivacy(packageId, domainid));
        }
        /// <summary>
        /// Any limits on the period are left to the controller. The next method returns the periods
        /// it reports for the package, which a caller can use to pick a value before this call.
        /// </summary>
        public async System.Threading.Tasks.Task OrderRenewalAsync(int packageId, int domainid, int period)
        {
            await System.Threading.Tasks.Task.Run(() => _base.OrderRenewal(packageId, domainid, period));
        }
        public async System.Threading.Tasks.Task<int[]> GetAvailablePeriodsAsync(int packageId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetAvailablePeriods(packageId));
        }
        /// <summary>
        /// Like RegisterDomainAsync, but with authInfo in place of a contact. Its bool and int
        /// arguments carry the same risk of being swapped without a compile error.
        /// </summary>
        public async System.Threading.Tasks.Task OrderDomainTransferAsync(int packageId, string domain, int period, bool renewAuto, bool privacy, string authInfo, int subscriptionId)
        {
            await System.Threading.Tasks.Task.Run(() => _base.OrderDomainTransfer(packageId, domain, period, renewAuto, privacy, authInfo, subscriptionId));
        }
        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.DomainRegistrar.TopLevelDomain[]> GetAvailableTopLevelDomainsAsync(int packageId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetAvailableTopLevelDomains(packageId));
        }
        /// <summary>
        /// The privacy and forTransfer flags are forwarded so the controller can choose which
        /// agreements to return.
        /// </summary>
        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.DomainRegistrar.DomainAgreement[]> GetAgreementsAsync(int packageId, string domain, bool privacy, bool forTransfer)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetAgreements(packageId, domain, privacy, forTransfer));
        }
        public async System.Threading.Tasks.Task UpdateDomainLockedAsync(int packageId, int domainid, bool locked)
        {
            await System.Threading.Tasks.Task.Run(() => _base.UpdateDomainLocked(packageId, domainid, locked));
        }
        public async System.Threading.Tasks.Task UpdateDomainRenewAutoAsync(int packageId, int domainid, bool renewAuto)
        {
            await System.Threading.Tasks.Task.Run(() => _base.UpdateDomainRenewAuto(packageId, domainid, renewAuto));
        }
        /// <summary>
        /// A null type, offset or limit is passed through as null. How a null filter or page bound
        /// is read is decided by the controller, not by this wrapper.
        /// </summary>
        public async System.Threading.Tasks.Task<DnsRecord[]> GetDnsRecordsAsync(int packageId, int domainId, DnsRecordType? type, string name, int? offset, int? limit)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetDnsRecords(packageId, domainId, type, name, offset, limit));
        }
        public async System.Threading.Tasks.Task CreateRegistrarDnsRecordAsync(int packageId, int domainId, TalleRex.Providers.Base.DNS.DnsRecord record)
        {
            await System.Threading.Tasks.Task.Run(() => _base.CreateRegistrarDnsRecord(packageId, domainId, record));
        }
        /// <summary>
        /// The string id names the existing record, and the record holds its new values. Both reach
        /// the controller as they are.
        /// </summary>
        public async System.Threading.Tasks.Task UpdateRegistrarDnsRecordAsync(int packageId, int domainId, string id, TalleRex.Providers.Base.DNS.DnsRecord record)
        {
            await System.Threading.Tasks.Task.Run(() => _base.UpdateRegistrarDnsRecord(packageId, domainId, id, record));
        }
        /// <summary>
        /// Keyed by cynedexDomainId with no package id, like the other cynedexDomainId methods. The
        /// array is passed as given, with no null or empty check here.
        /// </summary>
        public async System.Threading.Tasks.Task UpdateNameServersAsync(int cynedexDomainId, string[] nameServers)
        {
            await System.Threading.Tasks.Task.Run(() => _base.UpdateNameServers(cynedexDomainId, nameServers));
        }
        public async System.Threading.Tasks.Task DeleteRegistrarDnsRecordAsync(int packageId, int domainId, string id)
        {
            await System.Threading.Tasks.Task.Run(() => _base.DeleteRegistrarDnsRecord(packageId, domainId, id));
        }
        /// <summary>
        /// Takes only ids and returns nothing, so callers see changes only by reading the records
        /// again, for example through GetDnsRecordsAsync.
        /// </summary>
        public async System.Threading.Tasks.Task RefreshDomainDnsRecordsAsync(int packageId, int domainId)
        {
            await System.Threading.Tasks.Task.Run(() => _base.RefreshDomainDnsRecords(packageId, domainId));
        }
        /// <summary>
        /// Deletes by package and name rather than by id, matching GetRegistredDomainByNameAsync.
        /// </summary>
        public async System.Threading.Tasks.Task DeleteDomainByNameAsync(int packageId, string name)
        {
            await System.Threading.Tasks.Task.Run(() => _base.DeleteDomainByName(packageId, name));
        }
        /// <summary>
        /// The four contacts are separate arguments of the same type, so their order at the call
        /// site decides which role each one fills.
        /// </summary>
        public async System.Threading.Tasks.Task UpdateDomainContactsAsync(int cynedexDomainId, TalleRex.Providers.Base.DomainRegistrar.Contact contactRegistrant, TalleRex.Providers.Base.DomainRegistrar.Contact contactAdmin, TalleRex.Providers.Base.DomainRegistrar.Contact contactTech, TalleRex.Providers.Base.DomainRegistrar.Contact contactBilling)
        {
            await System.Threading.Tasks.Task.Run(() => _base.UpdateDomainContacts(cynedexDomainId, contactRegistrant, contactAdmin, contactTech, contactBilling));
        }
        /// <summary>
        /// Keyed only by the domain id, like the other cynedexDomainId calls, with no package id
        /// passed.
        /// </summary>
        public async System.Threading.Tasks.Task<RegistredDomain> GetRegistredDomainDirectlyAsync(int cynedexDomainId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetRegistredDomainDirectly(cynedexDomainId));
        }
        public async System.Threading.Tasks.Task<bool> DomainExistsAsync(string domain)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.DomainExists(domain));
        }
        /// <summary>
        /// Takes no package id, so the list it sets is not scoped to a single package.
        /// </summary>
        public async System.Threading.Tasks.Task SetPolicyTopLevelDomainsAsync(TalleRex.EnterpriseServer.Base.DomainRegistrar.PolicyTopLevelDoman[] domains)
        {
            await System.Threading.Tasks.Task.Run(() => _base.SetPolicyTopLevelDomains(domains));
        }
        public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.DomainRegistrar.PolicyTopLevelDoman[]> GetPolicyTopLevelDomainsAsync()
        {
            // ToArray always builds a new array from the controller's sequence. If the controller
            // returns null, ToArray throws ArgumentNullException, unlike the wrappers that pass
            // results through.
            return (await System.Threading.Tasks.Task.Run(() => _base.GetPolicyTopLevelDomains())).ToArray();
        }
        public async System.Threading.Tasks.Task<bool> AnyEcProductAsync(int packageId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.AnyEcProduct(packageId));
        }
        /// <summary>
        /// planId is nullable and forwarded as it is. The result is copied into a new array with
        /// ToArray, so a null result throws here.
        /// </summary>
        public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.DomainRegistrar.PolicyTopLevelDoman[]> GetEcProductTopLevelDomainsAsync(int packageId, int?
 planId)
        {
            return (await System.Threading.Tasks.Task.Run(() => _base.GetEcProductTopLevelDomains(packageId, planId))).ToArray();
        }
        /// <summary>
        /// topLevelDomainFlag is a long passed through without change. How it is interpreted is up
        /// to the controller.
        /// </summary>
        public async System.Threading.Tasks.Task<int> GetEcProductIdAsync(int packageId, long topLevelDomainFlag)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetEcProductId(packageId, topLevelDomainFlag));
        }
        public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.DomainRegistrar.TopLevelDomainProductInfo[]> GetAllEcProductsAsync()
        {
            // The third ToArray conversion. The caller gets its own array, separate from whatever
            // sequence the controller returned.
            return (await System.Threading.Tasks.Task.Run(() => _base.GetAllEcProducts())).ToArray();
        }
        /// <summary>
        /// A null count is forwarded as null. Unlike the previous method, this result array is
        /// returned without ToArray.
        /// </summary>
        public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.DomainRegistrar.DomainPrice[]> SuggestAsync(int packageId, string query, int?
 count)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.Suggest(packageId, query, count));
        }
        public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.DomainRegistrar.DomainPrice> GetDomainPriceAsync(int packageId, string domain)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetDomainPrice(packageId, domain));
        }
        /// <summary>
        /// The two flags go to the controller together. This wrapper does not check whether
        /// copyNsRecords matters when local is false.
        /// </summary>
        public async System.Threading.Tasks.Task SetLocalDnsAsync(int cynedexDomainId, bool local, bool copyNsRecords)
        {
            await System.Threading.Tasks.Task.Run(() => _base.SetLocalDns(cynedexDomainId, local, copyNsRecords));
        }
        /// <summary>
        /// Maps a quota name to its id through the controller, with no caching here, so each call
        /// runs a new lookup.
        /// </summary>
        public async System.Threading.Tasks.Task<int> GetQuotaIdByNameAsync(string quotaName)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetQuotaIdByName(quotaName));
        }
    }
}
