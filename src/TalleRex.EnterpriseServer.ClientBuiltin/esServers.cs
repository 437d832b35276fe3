/*
 * Wraps one esServersController, built from the server controller, operating-system controller and
 * security context given to the constructor, and exposes each of its operations as a
 * Task-returning method that takes the same arguments. Most wrappers run the synchronous
 * controller call on the thread pool with Task.Run and await it. This frees the caller's thread,
 * but the work still holds a pool thread for as long as the call takes. A few wrappers instead
 * await a controller method that already returns a task. Some results go through ToArray, and a
 * few array arguments go through ToList. The wrapper keeps no state besides the controller and
 * imposes no call order of its own, and any exception the controller throws comes back at the
 * caller's await.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

using TalleRex.EnterpriseServer.Controllers;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.Base.Core.Web;

namespace TalleRex.EnterpriseServer.ClientBuiltin
{
    /// <summary>
    /// Every method here takes one of four forms: Task.Run around a synchronous call; Task.Run
    /// followed by ToArray on the result; a direct await of a controller call that returns a task;
    /// or Task.Run with an array argument turned into a list first. A new wrapper should use the
    /// form that matches the controller method's signature, because the return line only compiles
    /// when the awaited type fits the declared result.
    /// </summary>
    public class esServers
    {
        /// <summary>
        /// Assigned once in the constructor and never replaced. Every wrapper call goes through
        /// this one controller, so all calls made on an instance share the security context it was
        /// built with.
        /// </summary>
        private esServersController _base;

        /// <summary>
        /// The controller is constructed here rather than received ready-made, so the security
        /// context passed in applies to every call on this instance. Acting under a different
        /// context takes a new esServers.
        /// </summary>
        public esServers(TalleRex.EnterpriseServer.Code.Servers.IServerController serverController, TalleRex.EnterpriseServer.Code.OperatingSystems.IOperatingSystemController operatingSystemController, SecurityContext securityContext)
        {
            _base = new esServersController(serverController, operatingSystemController, securityContext);
        }

        public async System.Threading.Tasks.Task<int> RebootSystemAsync(int serverId)
        {
            // The lambda captures serverId and runs on a pool thread. If RebootSystem throws, the
            // exception is stored in the task and rethrown at this await, so callers see it as if
            // the call were synchronous. The int comes back unchanged; the wrapper gives its value
            // no meaning.
            return await System.Threading.Tasks.Task.Run(() => _base.RebootSystem(serverId));
        }

        public async System.Threading.Tasks.Task<int> UpgradeServerAsync(int serverId)
        {
            // Same shape as RebootSystemAsync. The controller's int is returned as is, and a
            // failure surfaces at the await.
            return await System.Threading.Tasks.Task.Run(() => _base.UpgradeServer(serverId));
        }

        /// <summary>
        /// customerId defaults to 0 when a caller leaves it out, and that 0 is what the controller
        /// receives. dateFrom and dateTo reach the controller as given, null included. startRow and
        /// maximumRows are passed through without any check of their range.
        /// </summary>
        public async System.Threading.Tasks.Task<PAMRequestsPaged> GetPAMRequestsPagedAsync(string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int userId, int accessStatusId, int currentAccessStatusId, DateTime? dateFrom, DateTime? dateTo, int customerId = 0)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetPAMRequestsPaged(filterColumn, filterValue, sortColumn, startRow, maximumRows, userId, accessStatusId, currentAccessStatusId, dateFrom, dateTo, customerId));
        }

        /// <summary>
        /// Takes the same filter, sort and paging arguments as GetPAMRequestsPagedAsync plus
        /// requestType. Here customerId has no default, so every caller must supply it explicitly.
        /// </summary>
        public async System.Threading.Tasks.Task<AccessRequestsPaged> GetAccessRequestsPagedAsync(string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int userId, int accessStatusId, int currentAccessStatusId, DateTime? dateFrom, DateTime? dateTo, int customerId, int requestType)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetAccessRequestsPaged(filterColumn, filterValue, sortColumn, startRow, maximumRows, userId, accessStatusId, currentAccessStatusId, dateFrom, dateTo, customerId, requestType));
        }

        public async System.Threading.Tasks.Task<PAMUserActionsHistoryPaged> GetPAMAccessUserActionsHistoryPagedAsync(string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int userId, int actionId)
        {
            // actionId and userId narrow the history on the controller side; the wrapper only
            // passes them on in the order the controller declares them.
            return await System.Threading.Tasks.Task.Run(() => _base.GetPAMAccessUserActionsHistoryPaged(filterColumn, filterValue, sortColumn, startRow, maximumRows, userId, actionId));
        }
        public async System.Threading.Tasks.Task<ServerInfo[]> GetAllServersAsync()
        {
            // ToArray runs after the await, on whichever thread resumes the method. If
            // GetAllServers returned null, ToArray would throw ArgumentNullException here rather
            // than hand null to the caller.
            return (await System.Threading.Tasks.Task.Run(() => _base.GetAllServers())).ToArray();
        }

        public async System.Threading.Tasks.Task<DataSet> GetRawAllServersAsync()
        {
            // The DataSet is returned untouched. Unlike GetAllServersAsync, no typed ServerInfo
            // array is built.
            return await System.Threading.Tasks.Task.Run(() => _base.GetRawAllServers());
        }

        public async System.Threading.Tasks.Task<ServerInfo[]> GetServersAsync()
        {
            // Same form as GetAllServersAsync: the controller's sequence becomes a ServerInfo
            // array after the await, so a null result throws ArgumentNullException.
            return (await System.Threading.Tasks.Task.Run(() => _base.GetServers())).ToArray();
        }

        public async System.Threading.Tasks.Task<string[]> GetSupportedProvidersAsync()
        {
            // The provider names come back as a string array via ToArray, under the same non-null
            // rule as the other ToArray wrappers.
            return (await System.Threading.Tasks.Task.Run(() => _base.GetSupportedProviders())).ToArray();
        }

        public async System.Threading.Tasks.Task<DataSet> GetRawServersAsync()
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetRawServers());
        }

        public async System.Threading.Tasks.Task<DataSet> GetRawServersWithInfoAsync()
        {
            // Same as GetRawServersAsync except for the controller method called. Both hand the
            // DataSet over without conversion.
            return await System.Threading.Tasks.Task.Run(() => _base.GetRawServersWithInfo());
        }

        public async System.Threading.Tasks.Task<ServerInfo> GetServerShortDetailsAsync(int serverId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetServerShortDetails(serverId));
        }

        public async System.Threading.Tasks.Task<ServerInfo> GetServerByIdAsync(int serverId)
        {
            // Returns whatever ServerInfo the controller produces for the id, including null if it
            // yields none. Nothing is converted.
            return await System.Threading.Tasks.Task.Run(() => _base.GetServerById(serverId));
        }

        public async System.Threading.Tasks.Task CheckHealthAsync(int serverId)
        {
            // There is no result to return. Awaiting still matters, because it is the only way a
            // caller observes an exception from CheckHealth.
            await System.Threading.Tasks.Task.Run(() => _base.CheckHealth(serverId));
        }

        public async System.Threading.Tasks.Task<int> UpdateHostsEntryAsync(int serverId, string oldEntry, string newEntry)
        {
            // oldEntry and newEntry are passed in that order. Swapping them at a call site would
            // still compile, since both are strings.
            return await System.Threading.Tasks.Task.Run(() => _base.UpdateHostsEntry(serverId, oldEntry, newEntry));
        }

        public async System.Threading.Tasks.Task<int> AddHostsEntryAsync(int serverId, string entry)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.AddHostsEntry(serverId, entry));
        }

        public async System.Threading.Tasks.Task<int> RemoveHostsEntryAsync(int serverId, string entry)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.RemoveHostsEntry(serverId, entry));
        }

        public async System.Threading.Tasks.Task<ServerInfo> GetServerByNameAsync(string serverName)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetServerByName(serverName));
        }

        public async System.Threading.Tasks.Task<int> AddServerAsync(ServerInfo server, bool autoDiscovery)
        {
            // autoDiscovery goes to the controller unchanged, and the ServerInfo reference is
            // handed over as is. A caller that edits the object before the task finishes changes
            // what the controller sees.
            return await System.Threading.Tasks.Task.Run(() => _base.AddServer(server, autoDiscovery));
        }

        public async System.Threading.Tasks.Task<int> CheckServerAvailableAsync(string serverUrl, string password)
        {
            // serverUrl and password are captured only by the lambda for the length of this call.
            // The wrapper does not store or log them.
            return await System.Threading.Tasks.Task.Run(() => _base.CheckServerAvailable(serverUrl, password));
        }

        public async System.Threading.Tasks.Task<int> UpdateServerAsync(ServerInfo server)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.UpdateServer(server));
        }

        public async System.Threading.Tasks.Task<int> UpdateServerConnectionPasswordAsync(int serverId, string password)
        {
            // The new password lives only in the closure until UpdateServerConnectionPassword
            // runs. Nothing in this class keeps it.
            return await System.Threading.Tasks.Task.Run(() => _base.UpdateServerConnectionPassword(serverId, password));
        }

        public async System.Threading.Tasks.Task<int> UpdateServerADPasswordAsync(int serverId, string adPassword)
        {
            // Same form as UpdateServerConnectionPasswordAsync. adPassword is held only in the
            // closure for the length of the call.
            return await System.Threading.Tasks.Task.Run(() => _base.UpdateServerADPassword(serverId, adPassword));
        }

        public async System.Threading.Tasks.Task<int> DeleteServerAsync(int serverId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.DeleteServer(serverId));
        }

        public async System.Threading.Tasks.Task<int> AddVirtualServerAsync(ServerInfo server, bool autoDiscovery)
        {
            // Mirrors AddServerAsync, including the autoDiscovery flag and the shared ServerInfo
            // reference, but calls the virtual-server operation.
            return await System.Threading.Tasks.Task.Run(() => _base.AddVirtualServer(server, autoDiscovery));
        }

        public async System.Threading.Tasks.Task<ServerInfo> GetVirtualServerByIdAsync(int serverId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetVirtualServerById(serverId));
        }

        public async System.Threading.Tasks.Task<int> UpdateVirtualServerAsync(ServerInfo server)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.UpdateVirtualServer(server));
        }

        public async System.Threading.Tasks.Task<int> DeleteVirtualServerAsync(int serverId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.DeleteVirtualServer(serverId));
        }

        public async System.Threading.Tasks.Task<DataSet> GetVirtualServersAsync()
        {
            // Returns a raw DataSet. GetVirtualServersListAsync below gives a typed array of the
            // same kind of data.
            return await System.Threading.Tasks.Task.Run(() => _base.GetVirtualServers());
        }

        public async System.Threading.Tasks.Task<ServerInfo[]> GetVirtualServersListAsync()
        {
            // ToArray after the await turns the controller's result into ServerInfo[]. A null
            // result throws ArgumentNullException.
            return (await System.Threading.Tasks.Task.Run(() => _base.GetVirtualServersList())).ToArray();
        }

        public async System.Threading.Tasks.Task<DataSet> GetAvailableVirtualServicesAsync(int serverId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetAvailableVirtualServices(serverId));
        }

        public async System.Threading.Tasks.Task<DataSet> GetVirtualServicesAsync(int serverId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetVirtualServices(serverId));
        }

        public async System.Threading.Tasks.Task<int> AddVirtualServicesAsync(int serverId, int[] ids)
        {
            // ids is handed over as the caller's own array reference, without ToList, because the
            // controller takes an int array directly. The caller should not change its contents
            // until the task completes.
            return await System.Threading.Tasks.Task.Run(() => _base.AddVirtualServices(serverId, ids));
        }

        public async System.Threading.Tasks.Task<int> DeleteVirtualServicesAsync(int serverId, int[] ids)
        {
            // Same array rule as AddVirtualServicesAsync: the controller works on the caller's ids
            // array instance.
            return await System.Threading.Tasks.Task.Run(() => _base.DeleteVirtualServices(serverId, ids));
        }

        public async System.Threading.Tasks.Task<int> UpdateVirtualGroupsAsync(int serverId, VirtualGroupInfo[] groups)
        {
            // The groups array reference is passed as is, so edits to its elements before the task
            // finishes are visible to the controller.
            return await System.Threading.Tasks.Task.Run(() => _base.UpdateVirtualGroups(serverId, groups));
        }

        public async System.Threading.Tasks.Task<DataSet> GetRawServicesByServerIdAsync(int serverId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetRawServicesByServerId(serverId));
        }

        public async System.Threading.Tasks.Task<ServiceInfo[]> GetServicesByServerIdAsync(int serverId)
        {
            // Typed counterpart of GetRawServicesByServerIdAsync. The result goes through ToArray
            // and must not be null.
            return (await System.Threading.Tasks.Task.Run(() => _base.GetServicesByServerId(serverId))).ToArray();
        }

        public async System.Threading.Tasks.Task<ServiceInfo[]> GetServicesByServerIdGroupNameAsync(int serverId, string groupName)
        {
            // groupName narrows the services of the given server. The result becomes a ServiceInfo
            // array after the await.
            return (await System.Threading.Tasks.Task.Run(() => _base.GetServicesByServerIdGroupName(serverId, groupName))).ToArray();
        }

        public async System.Threading.Tasks.Task<DataSet> GetRawServicesByGroupIdAsync(int groupId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetRawServicesByGroupId(groupId));
        }

        public async System.Threading.Tasks.Task<DataSet> GetRawServicesByGroupNameAsync(string groupName)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetRawServicesByGroupName(groupName));
        }

        public async System.Threading.Tasks.Task<ServiceInfo[]> GetServicesByGroupNameAsync(string groupName)
        {
            // Typed counterpart of GetRawServicesByGroupNameAsync, with the same ToArray
            // conversion as the other typed lookups.
            return (await System.Threading.Tasks.Task.Run(() => _base.GetServicesByGroupName(groupName))).ToArray();
        }

        public async System.Threading.Tasks.Task<bool> CheckServiceExistsAsync(string groupName)
        {
            // The bool comes straight from the controller. Despite the method's name, the argument
            // is a group name.
            return await System.Threading.Tasks.Task.Run(() => _base.CheckServiceExists(groupName));
        }

        public async System.Threading.Tasks.Task<ServiceInfo> GetServiceInfoAsync(int serviceId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetServiceInfo(serviceId));
        }

        public async System.Threading.Tasks.Task<int> AddServiceAsync(ServiceInfo service)
        {
            // The ServiceInfo reference is shared with the controller, and the int it returns
            // comes back unchanged.
            return await System.Threading.Tasks.Task.Run(() => _base.AddService(service));
        }

        public async System.Threading.Tasks.Task<int> UpdateServiceAsync(ServiceInfo service)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.UpdateService(service));
        }

        public async System.Threading.Tasks.Task<int> DeleteServiceAsync(int serviceId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.DeleteService(serviceId));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.Common.KeyValue[]> GetServiceSettingsAsync(int serviceId)
        {
            // There is no ToArray here, so the controller's result must already convert to a
            // KeyValue array for this line to compile.
            return await System.Threading.Tasks.Task.Run(() => _base.GetServiceSettings(serviceId));
        }

        public async System.Threading.Tasks.Task<int> UpdateServiceSettingsAsync(int serviceId, string[] settings)
        {
            // settings is passed as the caller's string array. Its format is whatever
            // UpdateServiceSettings expects; the wrapper neither parses nor checks it.
            return await System.Threading.Tasks.Task.Run(() => _base.UpdateServiceSettings(serviceId, settings));
        }

        public async System.Threading.Tasks.Task<string[]> InstallServiceAsync(int serviceId)
        {
            // The controller's string array is returned directly, without ToArray.
            return await System.Threading.Tasks.Task.Run(() => _base.InstallService(serviceId));
        }

        public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Packages.QuotaInfo> GetProviderServiceQuotaAsync(int providerId)
        {
            // providerId selects the quota. The QuotaInfo object is returned as produced.
            return await System.Threading.Tasks.Task.Run(() => _base.GetProviderServiceQuota(providerId));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.Common.KeyValue[]> GetAppPoolSettingsAsync(int serviceId)
        {
            // Like GetServiceSettingsAsync, the controller already returns an array, so no
            // conversion is applied.
            return await System.Threading.Tasks.Task.Run(() => _base.GetAppPoolSettings(serviceId));
        }

        public async System.Threading.Tasks.Task<ProviderInfo[]> GetInstalledProvidersAsync(int groupId)
        {
            // Installed providers of one group, turned into an array after the await. A null
            // controller result throws ArgumentNullException.
            return (await System.Threading.Tasks.Task.Run(() => _base.GetInstalledProviders(groupId))).ToArray();
        }

        public async System.Threading.Tasks.Task<ResourceGroupInfo[]> GetResourceGroupsAsync()
        {
            // Same ToArray form as the other list lookups.
            return (await System.Threading.Tasks.Task.Run(() => _base.GetResourceGroups())).ToArray();
        }

        public async System.Threading.Tasks.Task<ResourceGroupInfo> GetResourceGroupAsync(int groupId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetResourceGroup(groupId));
        }

        public async System.Threading.Tasks.Task<ProviderInfo> GetProviderAsync(int providerId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetProvider(providerId));
        }

        public async System.Threading.Tasks.Task<ProviderInfo[]> GetProvidersAsync()
        {
            // Unfiltered provider list. GetProvidersByGroupIdAsync below narrows the same kind of
            // result by group.
            return (await System.Threading.Tasks.Task.Run(() => _base.GetProviders())).ToArray();
        }

        public async System.Threading.Tasks.Task<ProviderInfo[]> GetProvidersByGroupIdAsync(int groupId)
        {
            return (await System.Threading.Tasks.Task.Run(() => _base.GetProvidersByGroupId(groupId))).ToArray();
        }

        public async System.Threading.Tasks.Task<ProviderInfo> GetPackageServiceProviderAsync(int packageId, string groupName)
        {
            // packageId and groupName together pick the provider. The ProviderInfo is returned as
            // is, possibly null.
            return await System.Threading.Tasks.Task.Run(() => _base.GetPackageServiceProvider(packageId, groupName));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.BoolResult> IsInstalledAsync(int serverId, int providerId)
        {
            // The BoolResult object is returned whole, so callers read both its value and any
            // status it carries.
            return await System.Threading.Tasks.Task.Run(() => _base.IsInstalled(serverId, providerId));
        }

        public async System.Threading.Tasks.Task<string> GetServerVersionAsync(int serverId)
        {
            // The version string is returned exactly as the controller gives it.
            return await System.Threading.Tasks.Task.Run(() => _base.GetServerVersion(serverId));
        }

        public async System.Threading.Tasks.Task<ServerConnectionInfoInstance> GetServerConnectionInfoAsync(int serverId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetServerConnectionInfo(serverId));
        }

        public async System.Threading.Tasks.Task ResetCacheAsync()
        {
            // Fire-and-await with no result. Any exception from ResetCache is rethrown at the
            // await.
            await System.Threading.Tasks.Task.Run(() => _base.ResetCache());
        }

        public async System.Threading.Tasks.Task<IPAddressInfo[]> GetIPAddressesAsync(IPAddressPool pool, int serverId)
        {
            // pool and serverId both go to the controller, and the resulting sequence becomes an
            // IPAddressInfo array.
            return (await System.Threading.Tasks.Task.Run(() => _base.GetIPAddresses(pool, serverId))).ToArray();
        }

        public async System.Threading.Tasks.Task<int> GetIPAddressesCountByUserIdAsync(int userId)
        {
            // There is no Task.Run here: the controller's method already returns an awaitable int,
            // so it is awaited directly and no extra pool thread is used.
            return await _base.GetIPAddressesCountByUserId(userId);
        }

        public async System.Threading.Tasks.Task<IPAddressesPaged> GetIPAddressesPagedAsync(IPAddressPool pool, int serverId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            // Paging and filtering are done entirely by the controller; startRow and maximumRows
            // are not checked here.
            return await System.Threading.Tasks.Task.Run(() => _base.GetIPAddressesPaged(pool, serverId, filterColumn, filterValue, sortColumn, startRow, maximumRows));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.IntResult> AddIPAddressAsync(IPAddressPool pool, int serverId, string externalIP, string internalIP, string subnetMask, string defaultGateway, string comments)
        {
            // The three address fields and comments are forwarded positionally. Several of them
            // are strings, so their order must match the controller's signature exactly.
            return await System.Threading.Tasks.Task.Run(() => _base.AddIPAddress(pool, serverId, externalIP, internalIP, subnetMask, defaultGateway, comments));
        }

        public async System.Threading.Tasks.Task<IPAddressInfo> GetIPAddressAsync(int addressId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetIPAddress(addressId));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> AddIPAddressesRangeAsync(IPAddressPool pool, int serverId, string externalIP, string endIP, string internalIP, string subnetMask, string defaultGateway, string comments)
        {
            // endIP sits between externalIP and internalIP, unlike AddIPAddressAsync. Callers
            // moving between the two methods must keep that position.
            return await System.Threading.Tasks.Task.Run(() => _base.AddIPAddressesRange(pool, serverId, externalIP, endIP, internalIP, subnetMask, defaultGateway, comments));
        }

        public async System.Threading.Tasks.Task<int[]> AddCustomerIPAddressesRangeAsync(int packageId, int orgId, IPAddressPool pool, int serverId, string externalIP, string endIP, string internalIP, string subnetMask, string defaultGateway, string comments)
        {
            // packageId and orgId come before the same range arguments used by
            // AddIPAddressesRangeAsync. The int array is returned without conversion.
            return await System.Threading.Tasks.Task.Run(() => _base.AddCustomerIPAddressesRange(packageId, orgId, pool, serverId, externalIP, endIP, internalIP, subnetMask, defaultGateway, comments));
        }

        public async System.Threading.Tasks.Task<int[]> AddLocationIPAddressesAsync(int packageId, int orgId, int locationId, string startIP, string endIP, string natIP, string subnetMask, string defaultGateway, string comments)
        {
            // Uses locationId and natIP where the customer range uses pool, serverId and
            // internalIP; the other strings follow in the same order.
            return await System.Threading.Tasks.Task.Run(() => _base.AddLocationIPAddresses(packageId, orgId, locationId, startIP, endIP, natIP, subnetMask, defaultGateway, comments));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> UpdateLocationIPAddressAsync(int packageId, int orgId, int addressId, string externalIP, string natIP, string subnetMask, string defaultGateway, string comments)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.UpdateLocationIPAddress(packageId, orgId, addressId, externalIP, natIP, subnetMask, defaultGateway, comments));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> DeleteLocationIPAddressesAsync(int packageId, int orgId, int[] addressIds)
        {
            // addressIds is the caller's array, used as is by the controller.
            return await System.Threading.Tasks.Task.Run(() => _base.DeleteLocationIPAddresses(packageId, orgId, addressIds));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> UpdateCustomerIPAddressAsync(int packageId, int orgId, int addressId, IPAddressPool pool, int serverId, string externalIP, string internalIP, string subnetMask, string defaultGateway, string comments)
        {
            // The argument list is the UpdateIPAddressAsync list with packageId and orgId placed
            // in front of addressId.
            return await System.Threading.Tasks.Task.Run(() => _base.UpdateCustomerIPAddress(packageId, orgId, addressId, pool, serverId, externalIP, internalIP, subnetMask, defaultGateway, comments));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> UpdateIPAddressAsync(int addressId, IPAddressPool pool, int serverId, string externalIP, string internalIP, string subnetMask, string defaultGateway, string comments)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.UpdateIPAddress(addressId, pool, serverId, externalIP, internalIP, subnetMask, defaultGateway, comments));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> UpdateIPAddressesAsync(int[] addresses, IPAddressPool pool, int serverId, string subnetMask, string defaultGateway, string comments)
        {
            // Batch update: one subnetMask, gateway and comment are applied across the addresses
            // array, which is passed without conversion.
            return await System.Threading.Tasks.Task.Run(() => _base.UpdateIPAddresses(addresses, pool, serverId, subnetMask, defaultGateway, comments));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> DeleteIPAddressAsync(int addressId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.DeleteIPAddress(addressId));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.IntResult> AddPhoneNumberAsync(IPAddressPool pool, int serverId, string externalIP, string internalIP, string subnetMask, string defaultGateway, string comments)
        {
            // Takes exactly the same address-shaped parameters as AddIPAddressAsync, names
            // included, and returns an IntResult the same way.
            return await System.Threading.Tasks.Task.Run(() => _base.AddPhoneNumber(pool, serverId, externalIP, internalIP, subnetMask, defaultGateway, comments));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> DeleteIPAddressesAsync(int[] addresses)
        {
            // The addresses array goes to the controller as the caller's own reference.
            return await System.Threading.Tasks.Task.Run(() => _base.DeleteIPAddresses(addresses));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> AddPhoneNumbersRangeAsync(IPAddressPool pool, int serverId, string externalIP, string endIP, string internalIP, string subnetMask, string defaultGateway, string comments)
        {
            // Same argument order as AddIPAddressesRangeAsync, with endIP in third position.
            return await System.Threading.Tasks.Task.Run(() => _base.AddPhoneNumbersRange(pool, serverId, externalIP, endIP, internalIP, subnetMask, defaultGateway, comments));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> UpdatePhoneNumberAsync(int addressId, IPAddressPool pool, int serverId, string externalIP, string internalIP, string subnetMask, string defaultGateway, string comments)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.UpdatePhoneNumber(addressId, pool, serverId, externalIP, internalIP, subnetMask, defaultGateway, comments));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> UpdatePhoneNumbersAsync(int[] addresses, IPAddressPool pool, int serverId, string subnetMask, string defaultGateway, string comments)
        {
            // Batch counterpart of UpdatePhoneNumberAsync, mirroring UpdateIPAddressesAsync.
            return await System.Threading.Tasks.Task.Run(() => _base.UpdatePhoneNumbers(addresses, pool, serverId, subnetMask, defaultGateway, comments));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> DeletePhoneNumberAsync(int addressId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.DeletePhoneNumber(addressId));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> DeletePhoneNumbersAsync(int[] addresses)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.DeletePhoneNumbers(addresses));
        }

        public async System.Threading.Tasks.Task<IPAddressInfo[]> GetUnallottedIPAddressesAsync(int packageId, string groupName, IPAddressPool pool, int orgId = 0)
        {
            // orgId defaults to 0 when omitted, and that 0 is sent as is. The result goes through
            // ToArray and must not be null.
            return (await System.Threading.Tasks.Task.Run(() => _base.GetUnallottedIPAddresses(packageId, groupName, pool, orgId))).ToArray();
        }

        public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Virtualization.PackageIPAddressesPaged> GetPackageIPAddressesAsync(int packageId, int orgId, IPAddressPool pool, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, bool recursive)
        {
            // recursive is the last argument, after the paging values. The paged object comes back
            // as the controller builds it.
            return await System.Threading.Tasks.Task.Run(() => _base.GetPackageIPAddresses(packageId, orgId, pool, filterColumn, filterValue, sortColumn, startRow, maximumRows, recursive));
        }

        public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Virtualization.PackageIPAddressesPaged> GetLocationPackageIPAddressesAsync(int packageId, int orgId, IPAddressPool pool, int locationId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, bool recursive)
        {
            // locationId sits right after pool here. In GetAllLocationsIPAddressesAsync it comes
            // after recursive instead, so the two calls are not interchangeable by position.
            return await System.Threading.Tasks.Task.Run(() => _base.GetLocationPackageIPAddresses(packageId, orgId, pool, locationId, filterColumn, filterValue, sortColumn, startRow, maximumRows, recursive));
        }

        public async System.Threading.Tasks.Task<int> GetPackageIPAddressesCountAsync(int packageId, int orgId, IPAddressPool pool)
        {
            // The count is computed by the controller with the same packageId, orgId and pool
            // filters as GetPackageIPAddressesAsync, minus paging.
            return await System.Threading.Tasks.Task.Run(() => _base.GetPackageIPAddressesCount(packageId, orgId, pool));
        }

        public async System.Threading.Tasks.Task<int> GetLocationPackageIPAddressesCountAsync(int packageId, int orgId, IPAddressPool pool, int locationId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetLocationPackageIPAddressesCount(packageId, orgId, pool, locationId));
        }

        public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Virtualization.PackageIPAddress> GetPackageIPAddressAsync(int packageAddressId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetPackageIPAddress(packageAddressId));
        }

        public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Virtualization.PackageIPAddress[]> GetPackageUnassignedIPAddressesAsync(int packageId, int orgId, IPAddressPool pool)
        {
            // ToArray turns the controller's sequence into a PackageIPAddress array after the
            // await.
            return (await System.Threading.Tasks.Task.Run(() => _base.GetPackageUnassignedIPAddresses(packageId, orgId, pool))).ToArray();
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> AllocatePackageIPAddressesAsync(int packageId, int orgId, string groupName, IPAddressPool pool, bool allocateRandom, int addressesNumber, int[] addressId)
        {
            // allocateRandom, addressesNumber and addressId are all forwarded together. The
            // wrapper does not decide which of them applies; the controller does.
            return await System.Threading.Tasks.Task.Run(() => _base.AllocatePackageIPAddresses(packageId, orgId, groupName, pool, allocateRandom, addressesNumber, addressId));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> AllocateLocationPackageIPAddressesAsync(int packageId, int orgId, string groupName, IPAddressPool pool, int[] addressId, int locationId)
        {
            // Unlike AllocatePackageIPAddressesAsync, there is no random or count option here, and
            // locationId comes last.
            return await System.Threading.Tasks.Task.Run(() => _base.AllocateLocationPackageIPAddresses(packageId, orgId, groupName, pool, addressId, locationId));
        }

        public async System.Threading.Tasks.Task SyncIpAddressesAsync(int[] addressId)
        {
            // No result is returned, so a failure is seen only through the awaited task.
            await System.Threading.Tasks.Task.Run(() => _base.SyncIpAddresses(addressId));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> AllocateMaximumPackageIPAddressesAsync(int packageId, string groupName, IPAddressPool pool)
        {
            // Takes no orgId, unlike the other allocation wrappers.
            return await System.Threading.Tasks.Task.Run(() => _base.AllocateMaximumPackageIPAddresses(packageId, groupName, pool));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> DeallocatePackageIPAddressesAsync(int packageId, int[] addressId)
        {
            // The addressId array is passed as is and the ResultObject is returned unchanged.
            return await System.Threading.Tasks.Task.Run(() => _base.DeallocatePackageIPAddresses(packageId, addressId));
        }

        public async System.Threading.Tasks.Task<ClusterInfo[]> GetClustersAsync()
        {
            // The cluster list is converted with ToArray, so a null result throws
            // ArgumentNullException.
            return (await System.Threading.Tasks.Task.Run(() => _base.GetClusters())).ToArray();
        }

        public async System.Threading.Tasks.Task<int> AddClusterAsync(ClusterInfo cluster)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.AddCluster(cluster));
        }

        public async System.Threading.Tasks.Task<int> DeleteClusterAsync(int clusterId)
        {
            // The controller's int is returned without interpretation, as with the other delete
            // wrappers.
            return await System.Threading.Tasks.Task.Run(() => _base.DeleteCluster(clusterId));
        }

        public async System.Threading.Tasks.Task<DataSet> GetRawDnsRecordsByServiceAsync(int serviceId)
        {
            // The raw DataSet form of GetDnsRecordsByServiceAsync. The next three wrappers differ
            // only in the id used to select the records.
            return await System.Threading.Tasks.Task.Run(() => _base.GetRawDnsRecordsByService(serviceId));
        }

        public async System.Threading.Tasks.Task<DataSet> GetRawDnsRecordsByServerAsync(int serverId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetRawDnsRecordsByServer(serverId));
        }

        public async System.Threading.Tasks.Task<DataSet> GetRawDnsRecordsByPackageAsync(int packageId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetRawDnsRecordsByPackage(packageId));
        }

        public async System.Threading.Tasks.Task<DataSet> GetRawDnsRecordsByGroupAsync(int groupId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetRawDnsRecordsByGroup(groupId));
        }

        public async System.Threading.Tasks.Task<GlobalDnsRecord[]> GetDnsRecordsByServiceAsync(int serviceId)
        {
            // Typed form of the service lookup. ToArray after the await yields a GlobalDnsRecord
            // array.
            return (await System.Threading.Tasks.Task.Run(() => _base.GetDnsRecordsByService(serviceId))).ToArray();
        }

        public async System.Threading.Tasks.Task<GlobalDnsRecord[]> GetDnsRecordsByServerAsync(int serverId)
        {
            // Same as GetDnsRecordsByServiceAsync but keyed by server id.
            return (await System.Threading.Tasks.Task.Run(() => _base.GetDnsRecordsByServer(serverId))).ToArray();
        }

        public async System.Threading.Tasks.Task<GlobalDnsRecord[]> GetDnsRecordsByPackageAsync(int packageId)
        {
            // Same form, keyed by package id.
            return (await System.Threading.Tasks.Task.Run(() => _base.GetDnsRecordsByPackage(packageId))).ToArray();
        }

        public async System.Threading.Tasks.Task<GlobalDnsRecord[]> GetDnsRecordsByGroupAsync(int groupId)
        {
            // Same form, keyed by group id.
            return (await System.Threading.Tasks.Task.Run(() => _base.GetDnsRecordsByGroup(groupId))).ToArray();
        }

        public async System.Threading.Tasks.Task<GlobalDnsRecord> GetDnsRecordAsync(int recordId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetDnsRecord(recordId));
        }

        public async System.Threading.Tasks.Task<int> AddDnsRecordAsync(GlobalDnsRecord record)
        {
            // The GlobalDnsRecord reference is shared with the controller until the task
            // completes.
            return await System.Threading.Tasks.Task.Run(() => _base.AddDnsRecord(record));
        }

        public async System.Threading.Tasks.Task<int> UpdateDnsRecordAsync(GlobalDnsRecord record)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.UpdateDnsRecord(record));
        }

        public async System.Threading.Tasks.Task<int> DeleteDnsRecordAsync(int recordId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.DeleteDnsRecord(recordId));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.DNS.DnsRecord> GetDomainDnsRecordAsync(int domainId, string recordName, TalleRex.Providers.Base.DNS.DnsRecordType recordType)
        {
            // domainId, recordName and recordType are forwarded in that order. The single
            // DnsRecord is returned as produced, possibly null.
            return await System.Threading.Tasks.Task.Run(() => _base.GetDomainDnsRecord(domainId, recordName, recordType));
        }

        public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.DnsServers.ExternalDnsLookupResult> GetDomainDnsRecordSetAsync(int domainId, string recordName, TalleRex.Providers.Base.DNS.DnsRecordType recordType)
        {
            // Takes the same arguments as GetDomainDnsRecordAsync, but returns the controller's
            // lookup-result object instead of a single record.
            return await System.Threading.Tasks.Task.Run(() => _base.GetDomainDnsRecordSet(domainId, recordName, recordType));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.DomainLookup.DnsRecordInfo[]> GetDomainDnsRecordsAsync(int domainId)
        {
            // Records are converted to a DnsRecordInfo array after the await.
            return (await System.Threading.Tasks.Task.Run(() => _base.GetDomainDnsRecords(domainId))).ToArray();
        }

        public async System.Threading.Tasks.Task<DomainInfo[]> GetDomainsAsync(int packageId)
        {
            // Each domain list below uses the same ToArray form and returns a DomainInfo array.
            // Only the controller method and the id passed to it differ.
            return (await System.Threading.Tasks.Task.Run(() => _base.GetDomains(packageId))).ToArray();
        }

        public async System.Threading.Tasks.Task<DomainInfo[]> GetDomainPointersAsync(int domainId)
        {
            return (await System.Threading.Tasks.Task.Run(() => _base.GetDomainPointers(domainId))).ToArray();
        }

        public async System.Threading.Tasks.Task<DomainInfo[]> GetDomainsByDomainIdAsync(int domainId)
        {
            return (await System.Threading.Tasks.Task.Run(() => _base.GetDomainsByDomainId(domainId))).ToArray();
        }

        public async System.Threading.Tasks.Task<DomainInfo[]> GetMyDomainsAsync(int packageId)
        {
            return (await System.Threading.Tasks.Task.Run(() => _base.GetMyDomains(packageId))).ToArray();
        }

        public async System.Threading.Tasks.Task<DomainInfo[]> GetResellerDomainsAsync(int packageId)
        {
            return (await System.Threading.Tasks.Task.Run(() => _base.GetResellerDomains(packageId))).ToArray();
        }

        public async System.Threading.Tasks.Task<DomainInfo[]> GetDomainsForInstantAliasAsync(int packageId)
        {
            return (await System.Threading.Tasks.Task.Run(() => _base.GetDomainsForInstantAlias(packageId))).ToArray();
        }

        public async System.Threading.Tasks.Task<DomainInfo[]> GetDomainsForHyperVAsync(int packageId)
        {
            return (await System.Threading.Tasks.Task.Run(() => _base.GetDomainsForHyperV(packageId))).ToArray();
        }

        public async System.Threading.Tasks.Task<int> AddDomainAsync(DomainInfo domain)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.AddDomain(domain));
        }

        /// <summary>
        /// Paging, filtering and the recursive flag are applied by the controller, and the result
        /// stays a DataSet.
        /// </summary>
        public async System.Threading.Tasks.Task<DataSet> GetDomainsPagedAsync(int packageId, int serverId, bool recursive, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetDomainsPaged(packageId, serverId, recursive, filterColumn, filterValue, sortColumn, startRow, maximumRows));
        }

        public async System.Threading.Tasks.Task<int> GetActiveDomainsCountByUserIdAsync(int userId)
        {
            // Awaited directly like GetIPAddressesCountByUserIdAsync, because the controller
            // already returns an awaitable int.
            return await _base.GetActiveDomainsCountByUserId(userId);
        }

        public async System.Threading.Tasks.Task<DomainInfo> GetDomainAsync(int domainId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetDomain(domainId));
        }

        public async System.Threading.Tasks.Task<DomainStatus?> GetDomainStatusAsync(int domainId)
        {
            // Awaited directly. A null DomainStatus from the controller passes through to the
            // caller unchanged.
            return await _base.GetDomainStatus(domainId);
        }

        public async System.Threading.Tasks.Task<int> AddDomainWithProvisioningAsync(int packageId, string domainName, DomainType domainType, bool createWebSite, bool enableSSLForWebSite, int pointWebSiteId, int pointMailDomainId, bool createDnsZone, bool allowSubDomains, string hostName, bool isAutoRenew, bool isUseForInstanceAliasHostnames, bool allowHypervHostnames, bool allowHypervForAllCustomers, bool excludeDomainFromDmarcAutoCorrection, bool cwDisableTicketCreationDkimDnsMissing, bool cwDisableTicketCreationSpfDnsMissing, bool cwDisableTicketCreationDmarcDnsMissing, bool cwDisableTicketCreationDkimSignatureNotConfigured, bool cwDisableTicketCreationDmarcRecordIsNonCompliant)
        {
            // All twenty arguments are passed by position, and fourteen of them are bool. Swapping
            // two of them in either signature still compiles, so this lambda and the controller's
            // parameter list must stay in the same order. AddDomainWithBackgroundProvisioningAsync
            // below carries its options in a model object instead.
            return await System.Threading.Tasks.Task.Run(() => _base.AddDomainWithProvisioning(packageId, domainName, domainType, createWebSite, enableSSLForWebSite, pointWebSiteId, pointMailDomainId, createDnsZone, allowSubDomains, hostName, isAutoRenew, isUseForInstanceAliasHostnames, allowHypervHostnames, allowHypervForAllCustomers, excludeDomainFromDmarcAutoCorrection, cwDisableTicketCreationDkimDnsMissing, cwDisableTicketCreationSpfDnsMissing, cwDisableTicketCreationDmarcDnsMissing, cwDisableTicketCreationDkimSignatureNotConfigured, cwDisableTicketCreationDmarcRecordIsNonCompliant));
        }

        public async System.Threading.Tasks.Task<int> AddDomainWithBackgroundProvisioningAsync(int packageId, AddDomainWithProvisioningModel addDomain)
        {
            // The model object is passed as the caller's reference, together with packageId.
            return await System.Threading.Tasks.Task.Run(() => _base.AddDomainWithBackgroundProvisioning(packageId, addDomain));
        }

        public async System.Threading.Tasks.Task<int> UpdateDomainAsync(DomainInfo domain)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.UpdateDomain(domain));
        }

        public async System.Threading.Tasks.Task<int> DeleteDomainAsync(int domainId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.DeleteDomain(domainId));
        }

        public async System.Threading.Tasks.Task<int> DetachDomainAsync(int domainId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.DetachDomain(domainId));
        }

        public async System.Threading.Tasks.Task<int> EnableDomainDnsAsync(int domainId)
        {
            // The enable, disable, suspend and resume wrappers all take only domainId and return
            // the controller's int unchanged.
            return await System.Threading.Tasks.Task.Run(() => _base.EnableDomainDns(domainId));
        }

        public async System.Threading.Tasks.Task<int> DisableDomainDnsAsync(int domainId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.DisableDomainDns(domainId));
        }

        public async System.Threading.Tasks.Task<int> SuspendDomainDnsAsync(int domainId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.SuspendDomainDns(domainId));
        }

        public async System.Threading.Tasks.Task<int> ResumeDomainDnsAsync(int domainId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.ResumeDomainDns(domainId));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.DNS.DnsZoneState> GetDomainDnsStateAsync(int domainId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetDomainDnsState(domainId));
        }

        public async System.Threading.Tasks.Task<Dictionary<int, TalleRex.Providers.Base.DNS.DnsZoneState>> GetDomainDnsStatesAsync(int packageId, int[] domainIds)
        {
            // The controller builds the dictionary of states keyed by domain id; domainIds is
            // passed as the caller's array.
            return await System.Threading.Tasks.Task.Run(() => _base.GetDomainDnsStates(packageId, domainIds));
        }

        public async System.Threading.Tasks.Task<int> CreateDomainInstantAliasAsync(int domainIdForInstantAlias, int domainId)
        {
            // domainIdForInstantAlias comes before domainId. Both are int, so a swap at a call
            // site would not be caught by the compiler.
            return await System.Threading.Tasks.Task.Run(() => _base.CreateDomainInstantAlias(domainIdForInstantAlias, domainId));
        }

        public async System.Threading.Tasks.Task<int> DeleteDomainInstantAliasAsync(int domainId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.DeleteDomainInstantAlias(domainId));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.DNS.DnsRecord[]> GetDnsZoneRecordsAsync(int domainId)
        {
            // The DnsRecord array is returned directly, without ToArray.
            return await System.Threading.Tasks.Task.Run(() => _base.GetDnsZoneRecords(domainId));
        }

        public async System.Threading.Tasks.Task<DataSet> GetRawDnsZoneRecordsAsync(int domainId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetRawDnsZoneRecords(domainId));
        }

        public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Common.CloudflareZoneInfo> GetCloudflareZoneInfoAsync(int domainId)
        {
            // The zone information object is returned exactly as the controller produces it.
            return await System.Threading.Tasks.Task.Run(() => _base.GetCloudflareZoneInfo(domainId));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.DNS.DnsRecord[]> GetDnsRecordsFromFileAsync(byte[] fileData)
        {
            // fileData is the caller's byte array, used by the controller while the task runs. The
            // parsed records go through ToArray.
            return (await System.Threading.Tasks.Task.Run(() => _base.GetDnsRecordsFromFile(fileData))).ToArray();
        }

        public async System.Threading.Tasks.Task<int> AddDnsZoneRecordAsync(int domainId, string recordName, TalleRex.Providers.Base.DNS.DnsRecordType recordType, string recordData, uint timeToLive, int mxPriority, int srvPriority, int srvWeight, int srvPortNumber, int caaFlags, string caaTag, string recordText = null)
        {
            // recordText defaults to null when omitted. timeToLive is uint, while the MX, SRV and
            // CAA numbers are int, and all are passed positionally.
            return await System.Threading.Tasks.Task.Run(() => _base.AddDnsZoneRecord(domainId, recordName, recordType, recordData, timeToLive, mxPriority, srvPriority, srvWeight, srvPortNumber, caaFlags, caaTag, recordText));
        }

        public async System.Threading.Tasks.Task<int> AddMultipleDnsZoneRecordsAsync(int domainId, TalleRex.Providers.Base.DNS.DnsRecord[] dnsRecords, bool overrideDuplicates)
        {
            // ToList runs before the controller call, on the caller's thread. A null dnsRecords
            // throws ArgumentNullException, which the async method places in the returned task.
            // The controller's own task is then awaited directly, with no Task.Run.
            return await _base.AddMultipleDnsZoneRecords(domainId, dnsRecords.ToList(), overrideDuplicates);
        }

        public async System.Threading.Tasks.Task RepairDnsZoneAsync(int packageId, string zoneName, bool ignoreGlobalDNSRecords)
        {
            // Awaited directly with no result; ignoreGlobalDNSRecords is passed unchanged.
            await _base.RepairDnsZone(packageId, zoneName, ignoreGlobalDNSRecords);
        }

        public async System.Threading.Tasks.Task<int> UpdateDnsZoneRecordAsync(int domainId, string originalRecordName, string originalRecordData, string recordName, TalleRex.Providers.Base.DNS.DnsRecordType recordType, string recordData, uint timeToLive, int mxPriority, int srvPriority, int srvWeight, int srvPortNumber, int caaFlags, string caaTag, string recordText = null)
        {
            // The original name and data come first, followed by the new values in the same order
            // AddDnsZoneRecordAsync uses. recordText defaults to null here as well.
            return await System.Threading.Tasks.Task.Run(() => _base.UpdateDnsZoneRecord(domainId, originalRecordName, originalRecordData, recordName, recordType, recordData, timeToLive, mxPriority, srvPriority, srvWeight, srvPortNumber, caaFlags, caaTag, recordText));
        }

        public async System.Threading.Tasks.Task<int> DeleteDnsZoneRecordAsync(int domainId, string recordName, TalleRex.Providers.Base.DNS.DnsRecordType recordType, string recordData)
        {
            // The record is identified by domain, name, type and data together.
            return await System.Threading.Tasks.Task.Run(() => _base.DeleteDnsZoneRecord(domainId, recordName, recordType, recordData));
        }

        public async System.Threading.Tasks.Task<int> DeleteDnsZoneRecordsAsync(int domainId, TalleRex.Providers.Base.DNS.DnsRecord[] records)
        {
            // ToList runs inside the lambda, so a null records array throws on the pool thread and
            // surfaces at the await.
            return await System.Threading.Tasks.Task.Run(() => _base.DeleteDnsZoneRecords(domainId, records.ToList()));
        }

        public async System.Threading.Tasks.Task<int> DeleteAllDomainDnsZoneRecordsAsync(int domainId)
        {
            // Only domainId is needed. The controller's int is returned unchanged.
            return await System.Threading.Tasks.Task.Run(() => _base.DeleteAllDomainDnsZoneRecords(domainId));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.DNS.DnsSOARecord> GetDnsSOARecordAsync(int domainId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetDnsSOARecord(domainId));
        }

        public async System.Threading.Tasks.Task<int> SetDnsSOARecordAsync(int domainId, TalleRex.Providers.Base.DNS.DnsSOARecord dnsSoa)
        {
            // The SOA object is shared with the controller for the length of the call.
            return await System.Threading.Tasks.Task.Run(() => _base.SetDnsSOARecord(domainId, dnsSoa));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.DNS.ExportDnsRecord[]> ExportDnsZoneRecordAsync(int domainId)
        {
            // The export array is returned directly, without conversion.
            return await System.Threading.Tasks.Task.Run(() => _base.ExportDnsZoneRecord(domainId));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.Common.TerminalSession[]> GetTerminalServicesSessionsAsync(int serverId)
        {
            // The sessions array comes straight from the controller.
            return await System.Threading.Tasks.Task.Run(() => _base.GetTerminalServicesSessions(serverId));
        }

        public async System.Threading.Tasks.Task<int> CloseTerminalServicesSessionAsync(int serverId, int sessionId)
        {
            // serverId and sessionId are both int, so their order at call sites matters.
            return await System.Threading.Tasks.Task.Run(() => _base.CloseTerminalServicesSession(serverId, sessionId));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.Common.SystemProcess[]> GetSystemProcessesAsync(int serverId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetSystemProcesses(serverId));
        }

        public async System.Threading.Tasks.Task<int> TerminateSystemProcessAsync(int serverId, int pid)
        {
            // pid is forwarded as given; the wrapper does not check whether it exists.
            return await System.Threading.Tasks.Task.Run(() => _base.TerminateSystemProcess(serverId, pid));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.Common.SystemService[]> GetSystemServicesAsync(int serverId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetSystemServices(serverId));
        }

        public async System.Threading.Tasks.Task<int> ChangeSystemServiceStatusAsync(int serverId, string id, TalleRex.Providers.Base.Common.SystemServiceStatus status)
        {
            // id is a string, not a number, and goes to the controller with the requested status.
            return await System.Threading.Tasks.Task.Run(() => _base.ChangeSystemServiceStatus(serverId, id, status));
        }

        public async System.Threading.Tasks.Task<string[]> GetLogNamesAsync(int serverId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetLogNames(serverId));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.Common.SystemLogEntry[]> GetLogEntriesAsync(int serverId, string logName)
        {
            // Returns every entry of the named log. The paged variants below limit the result with
            // startRow and maximumRows.
            return await System.Threading.Tasks.Task.Run(() => _base.GetLogEntries(serverId, logName));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.Common.SystemLogEntriesPaged> GetLogEntriesPagedAsync(int serverId, string logName, int startRow, int maximumRows)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetLogEntriesPaged(serverId, logName, startRow, maximumRows));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.Common.SystemLogEntriesPaged> GetLogEntriesPagedExtAsync(int serverId, string logName, TalleRex.Providers.Base.Common.SystemLogEntryType entryType, string filterColumn, string filterValue, int startRow, int maximumRows)
        {
            // entryType, filterColumn and filterValue narrow the log before paging, all on the
            // controller side.
            return await System.Threading.Tasks.Task.Run(() => _base.GetLogEntriesPagedExt(serverId, logName, entryType, filterColumn, filterValue, startRow, maximumRows));
        }

        public async System.Threading.Tasks.Task<int> ClearLogAsync(int serverId, string logName)
        {
            // The log is named by string and forwarded unchanged.
            return await System.Threading.Tasks.Task.Run(() => _base.ClearLog(serverId, logName));
        }

        public async System.Threading.Tasks.Task<bool> IsDailyJournalEmailsSettingsEnabledAsync(int packageId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.IsDailyJournalEmailsSettingsEnabled(packageId));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.EmailSecurity.EmailSecurityRecipientProtectionReportFrequencyEnum> GetDailyJournalEmailsSettingsFrequencyAsync(int packageId)
        {
            // The frequency enum value is returned as the controller resolves it for the package.
            return await System.Threading.Tasks.Task.Run(() => _base.GetDailyJournalEmailsSettingsFrequency(packageId));
        }

        public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Virtualization.PackageIPAddressesPaged> GetAllLocationsIPAddressesAsync(int packageId, int orgId, IPAddressPool pool, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, bool recursive, int locationId, bool includeGeolocationData = false)
        {
            // includeGeolocationData defaults to false, and locationId comes after recursive. This
            // order differs from GetLocationPackageIPAddressesAsync.
            return await System.Threading.Tasks.Task.Run(() => _base.GetAllLocationsIPAddresses(packageId, orgId, pool, filterColumn, filterValue, sortColumn, startRow, maximumRows, recursive, locationId, includeGeolocationData));
        }

        public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.Virtualization.PackageIPAddress> GetLocationIPAddressByExternalIPAsync(int packageId, int orgId, string externalIP)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetLocationIPAddressByExternalIP(packageId, orgId, externalIP));
        }

        public async System.Threading.Tasks.Task<IPAddressesPaged> GetAllLocationsIPAddressesFormattedToGeneralAsync(int packageId, int orgId, IPAddressPool pool, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, bool recursive, int locationId)
        {
            // Same arguments as GetAllLocationsIPAddressesAsync without includeGeolocationData,
            // but the result type is IPAddressesPaged.
            return await System.Threading.Tasks.Task.Run(() => _base.GetAllLocationsIPAddressesFormattedToGeneral(packageId, orgId, pool, filterColumn, filterValue, sortColumn, startRow, maximumRows, recursive, locationId));
        }

        public async System.Threading.Tasks.Task<TalleRex.Providers.Base.ResultObjects.ResultObject> DeallocateLocationPackageIPAddressesAsync(int packageId, int[] packageIPAddresses, bool remove)
        {
            // remove is forwarded as given alongside the caller's packageIPAddresses array.
            return await System.Threading.Tasks.Task.Run(() => _base.DeallocateLocationPackageIPAddresses(packageId, packageIPAddresses, remove));
        }

        public async System.Threading.Tasks.Task<byte[]> GenerateLocationsIPAddressesReportExcelAsync(int itemId)
        {
            // The report bytes are returned exactly as the controller produced them. The three
            // report wrappers differ only in the id they take.
            return await System.Threading.Tasks.Task.Run(() => _base.GenerateLocationsIPAddressesReportExcel(itemId));
        }

        public async System.Threading.Tasks.Task<byte[]> GenerateIPAddressesReportExcelAsync(int serverId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GenerateIPAddressesReportExcel(serverId));
        }

        public async System.Threading.Tasks.Task<byte[]> GenerateSystemIPAddressesReportExcelAsync(int serverId)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GenerateSystemIPAddressesReportExcel(serverId));
        }

        public async System.Threading.Tasks.Task<LocationsIPAddressesDeviceInfo[]> GetUnallocatedIPAddressesCommentsWithDevicesInfoAsync(int itemId, bool includeNotAssociatedDeviceIps)
        {
            // includeNotAssociatedDeviceIps is passed through, and the result goes through
            // ToArray.
            return (await System.Threading.Tasks.Task.Run(() => _base.GetUnallocatedIPAddressesCommentsWithDevicesInfo(itemId, includeNotAssociatedDeviceIps))).ToArray();
        }

        public async System.Threading.Tasks.Task<UnallocatedIPAddressComment[]> GetUnallocatedIPAddressesCommentsAsync(int itemId)
        {
            return (await System.Threading.Tasks.Task.Run(() => _base.GetUnallocatedIPAddressesComments(itemId))).ToArray();
        }

        public async System.Threading.Tasks.Task<UnallocatedIPAddressComment> GetUnallocatedIPAddressesCommentAsync(int itemId, int id, string externalIP)
        {
            // itemId, id and externalIP are all forwarded; the wrapper does not decide which of
            // them the lookup uses.
            return await System.Threading.Tasks.Task.Run(() => _base.GetUnallocatedIPAddressesComment(itemId, id, externalIP));
        }

        public async System.Threading.Tasks.Task AddUnallocatedIPAddressCommentAsync(UnallocatedIPAddressComment data)
        {
            // The comment object is the caller's reference, and no id or result is returned.
            await System.Threading.Tasks.Task.Run(() => _base.AddUnallocatedIPAddressComment(data));
        }

        public async System.Threading.Tasks.Task UpdateUnallocatedIPAddressCommentAsync(int itemId, int id, string comments, DateTime? lastSeen)
        {
            // lastSeen may be null and is forwarded as is, together with the new comments.
            await System.Threading.Tasks.Task.Run(() => _base.UpdateUnallocatedIPAddressComment(itemId, id, comments, lastSeen));
        }

        public async System.Threading.Tasks.Task UpdateUnallocatedIPAddressCommentLastSeenAsync(int itemId, int id, DateTime? lastSeen)
        {
            // Same as UpdateUnallocatedIPAddressCommentAsync without the comment text.
            await System.Threading.Tasks.Task.Run(() => _base.UpdateUnallocatedIPAddressCommentLastSeen(itemId, id, lastSeen));
        }

        public async System.Threading.Tasks.Task<IpGeolocationDataDbModel> GetIpGeolocationAsync(string externalIp)
        {
            // Returns the same model type as GetIpGeolocationDataFromDbAsync. Which source each
            // one reads is decided inside the controller.
            return await System.Threading.Tasks.Task.Run(() => _base.GetIpGeolocation(externalIp));
        }

        public async System.Threading.Tasks.Task<IpGeolocationDataDbModel> GetIpGeolocationDataFromDbAsync(string externalIp)
        {
            return await System.Threading.Tasks.Task.Run(() => _base.GetIpGeolocationDataFromDb(externalIp));
        }

        public async System.Threading.Tasks.Task<IpGeolocationDataDbModel[]> GetIpGeolocationDataByIdsAsync(int[] ids)
        {
            // ids is turned into a list inside the lambda, so a null array fails on the pool
            // thread. The result then goes through ToArray.
            return (await System.Threading.Tasks.Task.Run(() => _base.GetIpGeolocationDataByIds(ids.ToList()))).ToArray();
        }

        public async System.Threading.Tasks.Task<bool> CheckIfIpGeolocationAPIEnabledAsync()
        {
            return await System.Threading.Tasks.Task.Run(() => _base.CheckIfIpGeolocationAPIEnabled());
        }

        public async System.Threading.Tasks.Task<AzureMapsSasToken> GetAzureMapsSasTokenAsync()
        {
            // The token object is handed back unchanged. The wrapper does not cache it between
            // calls.
            return await System.Threading.Tasks.Task.Run(() => _base.GetAzureMapsSasToken());
        }

        public async System.Threading.Tasks.Task CheckAndUpdateIpGeolocationDataFromApiAsync(string ipAddress, int numberOfDaysBetweenIpGeolocationDataRefresh, int orgId, bool includeCheckIfApiEnabled)
        {
            // All four arguments are forwarded. includeCheckIfApiEnabled is a plain flag, and no
            // result comes back.
            await System.Threading.Tasks.Task.Run(() => _base.CheckAndUpdateIpGeolocationDataFromApi(ipAddress, numberOfDaysBetweenIpGeolocationDataRefresh, orgId, includeCheckIfApiEnabled));
        }

        public async System.Threading.Tasks.Task<ServicePAMShadowGroup[]> GetServicePAMShadowGroupsAsync(int serviceId)
        {
            // Shadow groups come back through ToArray, so a null result throws
            // ArgumentNullException.
            return (await System.Threading.Tasks.Task.Run(() => _base.GetServicePAMShadowGroups(serviceId))).ToArray();
        }

        public async System.Threading.Tasks.Task UpdateServicePAMShadowGroupsAsync(int serviceId, ServicePAMShadowGroup[] shadowGroups)
        {
            // ToList runs on the pool thread inside the lambda, so a null shadowGroups surfaces at
            // the await.
            await System.Threading.Tasks.Task.Run(() => _base.UpdateServicePAMShadowGroups(serviceId, shadowGroups.ToList()));
        }

        public async System.Threading.Tasks.Task<TalleRex.EnterpriseServer.Base.HostedSolution.PAMServiceModel> FindHostedOrgPAMServiceWithGroupsAsync(string domainName)
        {
            // Looked up by domain name only. The PAM service model is returned as produced,
            // possibly null.
            return await System.Threading.Tasks.Task.Run(() => _base.FindHostedOrgPAMServiceWithGroups(domainName));
        }

        public async System.Threading.Tasks.Task<DomainsWidgetInfo> GetDomainsWidgetInfoAsync(int packageId)
        {
            // The widget information for the package is returned exactly as the controller builds
            // it.
            return await System.Threading.Tasks.Task.Run(() => _base.GetDomainsWidgetInfo(packageId));
        }
    }
}
