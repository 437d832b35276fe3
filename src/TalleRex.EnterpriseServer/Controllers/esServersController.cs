using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using TalleRex.EnterpriseServer.Code.OperatingSystems;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.Base.Core.Web;

namespace TalleRex.EnterpriseServer.Controllers;

/// <summary>
/// Controller behind esServers: passes each call on to the service that does the work, with the arguments as given.
/// Terminal sessions, processes, services, event logs and reboots go to the operating system service, the rest to the
/// server service. The security context is taken as esServers hands it over; the services do their own access checks.
/// </summary>
public class esServersController
{
    private readonly IServerController _serverController;
    private readonly IOperatingSystemController _operatingSystemController;

    public esServersController(IServerController serverController, IOperatingSystemController operatingSystemController, SecurityContext securityContext)
    {
        _serverController = serverController;
        _operatingSystemController = operatingSystemController;
    }

    public int RebootSystem(int serverId) => _operatingSystemController.RebootSystem(serverId);

    public int UpgradeServer(int serverId) => _serverController.UpgradeServer(serverId);

    public PAMRequestsPaged GetPAMRequestsPaged(string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int userId, int accessStatusId, int currentAccessStatusId, DateTime? dateFrom, DateTime? dateTo, int customerId) => _serverController.GetPAMRequestsPaged(filterColumn, filterValue, sortColumn, startRow, maximumRows, userId, accessStatusId, currentAccessStatusId, dateFrom, dateTo, customerId);

    public AccessRequestsPaged GetAccessRequestsPaged(string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int userId, int accessStatusId, int currentAccessStatusId, DateTime? dateFrom, DateTime? dateTo, int customerId, int requestType) => _serverController.GetAccessRequestsPaged(filterColumn, filterValue, sortColumn, startRow, maximumRows, userId, accessStatusId, currentAccessStatusId, dateFrom, dateTo, customerId, requestType);

    public PAMUserActionsHistoryPaged GetPAMAccessUserActionsHistoryPaged(string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, int userId, int actionId) => _serverController.GetPAMAccessUserActionsHistoryPaged(filterColumn, filterValue, sortColumn, startRow, maximumRows, userId, actionId);

    public List<ServerInfo> GetAllServers() => _serverController.GetAllServers();

    public DataSet GetRawAllServers() => _serverController.GetRawAllServers();

    public List<ServerInfo> GetServers() => _serverController.GetServers();

    public List<string> GetSupportedProviders() => _serverController.GetSupportedProviders();

    public DataSet GetRawServers() => _serverController.GetRawServers();

    public DataSet GetRawServersWithInfo() => _serverController.GetRawServersWithInfo();

    public ServerInfo GetServerShortDetails(int serverId) => _serverController.GetServerShortDetails(serverId);

    public ServerInfo GetServerById(int serverId) => _serverController.GetServerById(serverId);

    public void CheckHealth(int serverId) => _serverController.CheckHealth(serverId);

    public int UpdateHostsEntry(int serverId, string oldEntry, string newEntry) => _serverController.UpdateHostsEntry(serverId, oldEntry, newEntry);

    public int AddHostsEntry(int serverId, string entry) => _serverController.AddHostsEntry(serverId, entry);

    public int RemoveHostsEntry(int serverId, string entry) => _serverController.RemoveHostsEntry(serverId, entry);

    public ServerInfo GetServerByName(string serverName) => _serverController.GetServerByName(serverName);

    public int AddServer(ServerInfo server, bool autoDiscovery) => _serverController.AddServer(server, autoDiscovery);

    public int CheckServerAvailable(string serverUrl, string password) => _serverController.CheckServerAvailable(serverUrl, password);

    public int UpdateServer(ServerInfo server) => _serverController.UpdateServer(server);

    public int UpdateServerConnectionPassword(int serverId, string password) => _serverController.UpdateServerConnectionPassword(serverId, password);

    public int UpdateServerADPassword(int serverId, string adPassword) => _serverController.UpdateServerADPassword(serverId, adPassword);

    public int DeleteServer(int serverId) => _serverController.DeleteServer(serverId);

    public int AddVirtualServer(ServerInfo server, bool autoDiscovery) => _serverController.AddVirtualServer(server, autoDiscovery);

    public ServerInfo GetVirtualServerById(int serverId) => _serverController.GetVirtualServerById(serverId);

    public int UpdateVirtualServer(ServerInfo server) => _serverController.UpdateVirtualServer(server);

    public int DeleteVirtualServer(int serverId) => _serverController.DeleteVirtualServer(serverId);

    public DataSet GetVirtualServers() => _serverController.GetVirtualServers();

    public List<ServerInfo> GetVirtualServersList() => _serverController.GetVirtualServersList();

    public DataSet GetAvailableVirtualServices(int serverId) => _serverController.GetAvailableVirtualServices(serverId);

    public DataSet GetVirtualServices(int serverId) => _serverController.GetVirtualServices(serverId);

    public int AddVirtualServices(int serverId, int[] ids) => _serverController.AddVirtualServices(serverId, ids);

    public int DeleteVirtualServices(int serverId, int[] ids) => _serverController.DeleteVirtualServices(serverId, ids);

    public int UpdateVirtualGroups(int serverId, VirtualGroupInfo[] groups) => _serverController.UpdateVirtualGroups(serverId, groups);

    public DataSet GetRawServicesByServerId(int serverId) => _serverController.GetRawServicesByServerId(serverId);

    public List<ServiceInfo> GetServicesByServerId(int serverId) => _serverController.GetServicesByServerId(serverId);

    public List<ServiceInfo> GetServicesByServerIdGroupName(int serverId, string groupName) => _serverController.GetServicesByServerIdGroupName(serverId, groupName);

    public DataSet GetRawServicesByGroupId(int groupId) => _serverController.GetRawServicesByGroupId(groupId);

    public DataSet GetRawServicesByGroupName(string groupName) => _serverController.GetRawServicesByGroupName(groupName);

    public List<ServiceInfo> GetServicesByGroupName(string groupName) => _serverController.GetServicesByGroupName(groupName);

    public bool CheckServiceExists(string groupName) => _serverController.CheckServiceExists(groupName);

    public ServiceInfo GetServiceInfo(int serviceId) => _serverController.GetServiceInfo(serviceId);

    public int AddService(ServiceInfo service) => _serverController.AddService(service);

    public int UpdateService(ServiceInfo service) => _serverController.UpdateService(service);

    public int DeleteService(int serviceId) => _serverController.DeleteService(serviceId);

    public TalleRex.Providers.Base.Common.KeyValue[] GetServiceSettings(int serviceId) => _serverController.GetServiceSettings(serviceId);

    public int UpdateServiceSettings(int serviceId, string[] settings) => _serverController.UpdateServiceSettings(serviceId, settings);

    public string[] InstallService(int serviceId) => _serverController.InstallService(serviceId);

    public TalleRex.EnterpriseServer.Base.Packages.QuotaInfo GetProviderServiceQuota(int providerId) => _serverController.GetProviderServiceQuota(providerId);

    public TalleRex.Providers.Base.Common.KeyValue[] GetAppPoolSettings(int serviceId) => _serverController.GetAppPoolSettings(serviceId);

    public List<ProviderInfo> GetInstalledProviders(int groupId) => _serverController.GetInstalledProviders(groupId);

    public List<ResourceGroupInfo> GetResourceGroups() => _serverController.GetResourceGroups();

    public ResourceGroupInfo GetResourceGroup(int groupId) => _serverController.GetResourceGroup(groupId);

    public ProviderInfo GetProvider(int providerId) => _serverController.GetProvider(providerId);

    public List<ProviderInfo> GetProviders() => _serverController.GetProviders();

    public List<ProviderInfo> GetProvidersByGroupId(int groupId) => _serverController.GetProvidersByGroupId(groupId);

    public ProviderInfo GetPackageServiceProvider(int packageId, string groupName) => _serverController.GetPackageServiceProvider(packageId, groupName);

    public TalleRex.Providers.Base.ResultObjects.BoolResult IsInstalled(int serverId, int providerId) => _serverController.IsInstalled(serverId, providerId);

    public string GetServerVersion(int serverId) => _serverController.GetServerVersion(serverId);

    public ServerConnectionInfoInstance GetServerConnectionInfo(int serverId) => _serverController.GetServerConnectionInfo(serverId);

    public void ResetCache() => _serverController.ResetCache();

    public List<IPAddressInfo> GetIPAddresses(IPAddressPool pool, int serverId) => _serverController.GetIPAddresses(pool, serverId);

    public Task<int> GetIPAddressesCountByUserId(int userId) => _serverController.GetIPAddressesCountByUserId(userId);

    public IPAddressesPaged GetIPAddressesPaged(IPAddressPool pool, int serverId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows) => _serverController.GetIPAddressesPaged(pool, serverId, filterColumn, filterValue, sortColumn, startRow, maximumRows);

    public TalleRex.Providers.Base.ResultObjects.IntResult AddIPAddress(IPAddressPool pool, int serverId, string externalIP, string internalIP, string subnetMask, string defaultGateway, string comments) => _serverController.AddIPAddress(pool, serverId, externalIP, internalIP, subnetMask, defaultGateway, comments);

    public IPAddressInfo GetIPAddress(int addressId) => _serverController.GetIPAddress(addressId);

    public TalleRex.Providers.Base.ResultObjects.ResultObject AddIPAddressesRange(IPAddressPool pool, int serverId, string externalIP, string endIP, string internalIP, string subnetMask, string defaultGateway, string comments) => _serverController.AddIPAddressesRange(pool, serverId, externalIP, endIP, internalIP, subnetMask, defaultGateway, comments);

    public int[] AddCustomerIPAddressesRange(int packageId, int orgId, IPAddressPool pool, int serverId, string externalIP, string endIP, string internalIP, string subnetMask, string defaultGateway, string comments) => _serverController.AddCustomerIPAddressesRange(packageId, orgId, pool, serverId, externalIP, endIP, internalIP, subnetMask, defaultGateway, comments);

    public int[] AddLocationIPAddresses(int packageId, int orgId, int locationId, string startIP, string endIP, string natIP, string subnetMask, string defaultGateway, string comments) => _serverController.AddLocationIPAddresses(packageId, orgId, locationId, startIP, endIP, natIP, subnetMask, defaultGateway, comments);

    public TalleRex.Providers.Base.ResultObjects.ResultObject UpdateLocationIPAddress(int packageId, int orgId, int addressId, string externalIP, string natIP, string subnetMask, string defaultGateway, string comments) => _serverController.UpdateLocationIPAddress(packageId, orgId, addressId, externalIP, natIP, subnetMask, defaultGateway, comments);

    public TalleRex.Providers.Base.ResultObjects.ResultObject DeleteLocationIPAddresses(int packageId, int orgId, int[] addressIds) => _serverController.DeleteLocationIPAddresses(packageId, orgId, addressIds);

    public TalleRex.Providers.Base.ResultObjects.ResultObject UpdateCustomerIPAddress(int packageId, int orgId, int addressId, IPAddressPool pool, int serverId, string externalIP, string internalIP, string subnetMask, string defaultGateway, string comments) => _serverController.UpdateCustomerIPAddress(packageId, orgId, addressId, pool, serverId, externalIP, internalIP, subnetMask, defaultGateway, comments);

    public TalleRex.Providers.Base.ResultObjects.ResultObject UpdateIPAddress(int addressId, IPAddressPool pool, int serverId, string externalIP, string internalIP, string subnetMask, string defaultGateway, string comments) => _serverController.UpdateIPAddress(addressId, pool, serverId, externalIP, internalIP, subnetMask, defaultGateway, comments);

    public TalleRex.Providers.Base.ResultObjects.ResultObject UpdateIPAddresses(int[] addresses, IPAddressPool pool, int serverId, string subnetMask, string defaultGateway, string comments) => _serverController.UpdateIPAddresses(addresses, pool, serverId, subnetMask, defaultGateway, comments);

    public TalleRex.Providers.Base.ResultObjects.ResultObject DeleteIPAddress(int addressId) => _serverController.DeleteIPAddress(addressId);

    public TalleRex.Providers.Base.ResultObjects.IntResult AddPhoneNumber(IPAddressPool pool, int serverId, string externalIP, string internalIP, string subnetMask, string defaultGateway, string comments) => _serverController.AddPhoneNumber(pool, serverId, externalIP, internalIP, subnetMask, defaultGateway, comments);

    public TalleRex.Providers.Base.ResultObjects.ResultObject DeleteIPAddresses(int[] addresses) => _serverController.DeleteIPAddresses(addresses);

    public TalleRex.Providers.Base.ResultObjects.ResultObject AddPhoneNumbersRange(IPAddressPool pool, int serverId, string externalIP, string endIP, string internalIP, string subnetMask, string defaultGateway, string comments) => _serverController.AddPhoneNumbersRange(pool, serverId, externalIP, endIP, internalIP, subnetMask, defaultGateway, comments);

    public TalleRex.Providers.Base.ResultObjects.ResultObject UpdatePhoneNumber(int addressId, IPAddressPool pool, int serverId, string externalIP, string internalIP, string subnetMask, string defaultGateway, string comments) => _serverController.UpdatePhoneNumber(addressId, pool, serverId, externalIP, internalIP, subnetMask, defaultGateway, comments);

    public TalleRex.Providers.Base.ResultObjects.ResultObject UpdatePhoneNumbers(int[] addresses, IPAddressPool pool, int serverId, string subnetMask, string defaultGateway, string comments) => _serverController.UpdatePhoneNumbers(addresses, pool, serverId, subnetMask, defaultGateway, comments);

    public TalleRex.Providers.Base.ResultObjects.ResultObject DeletePhoneNumber(int addressId) => _serverController.DeletePhoneNumber(addressId);

    public TalleRex.Providers.Base.ResultObjects.ResultObject DeletePhoneNumbers(int[] addresses) => _serverController.DeletePhoneNumbers(addresses);

    public List<IPAddressInfo> GetUnallottedIPAddresses(int packageId, string groupName, IPAddressPool pool, int orgId) => _serverController.GetUnallottedIPAddresses(packageId, groupName, pool, orgId);

    public TalleRex.EnterpriseServer.Base.Virtualization.PackageIPAddressesPaged GetPackageIPAddresses(int packageId, int orgId, IPAddressPool pool, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, bool recursive) => _serverController.GetPackageIPAddresses(packageId, orgId, pool, filterColumn, filterValue, sortColumn, startRow, maximumRows, recursive);

    public TalleRex.EnterpriseServer.Base.Virtualization.PackageIPAddressesPaged GetLocationPackageIPAddresses(int packageId, int orgId, IPAddressPool pool, int locationId, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, bool recursive) => _serverController.GetLocationPackageIPAddresses(packageId, orgId, pool, locationId, filterColumn, filterValue, sortColumn, startRow, maximumRows, recursive);

    public int GetPackageIPAddressesCount(int packageId, int orgId, IPAddressPool pool) => _serverController.GetPackageIPAddressesCount(packageId, orgId, pool);

    public int GetLocationPackageIPAddressesCount(int packageId, int orgId, IPAddressPool pool, int locationId) => _serverController.GetLocationPackageIPAddressesCount(packageId, orgId, pool, locationId);

    public TalleRex.EnterpriseServer.Base.Virtualization.PackageIPAddress GetPackageIPAddress(int packageAddressId) => _serverController.GetPackageIPAddress(packageAddressId);

    public List<TalleRex.EnterpriseServer.Base.Virtualization.PackageIPAddress> GetPackageUnassignedIPAddresses(int packageId, int orgId, IPAddressPool pool) => _serverController.GetPackageUnassignedIPAddresses(packageId, orgId, pool);

    public TalleRex.Providers.Base.ResultObjects.ResultObject AllocatePackageIPAddresses(int packageId, int orgId, string groupName, IPAddressPool pool, bool allocateRandom, int addressesNumber, int[] addressId) => _serverController.AllocatePackageIPAddresses(packageId, orgId, groupName, pool, allocateRandom, addressesNumber, addressId);

    public TalleRex.Providers.Base.ResultObjects.ResultObject AllocateLocationPackageIPAddresses(int packageId, int orgId, string groupName, IPAddressPool pool, int[] addressId, int locationId) => _serverController.AllocateLocationPackageIPAddresses(packageId, orgId, groupName, pool, addressId, locationId);

    public void SyncIpAddresses(int[] addressId) => _serverController.SyncIpAddresses(addressId);

    public TalleRex.Providers.Base.ResultObjects.ResultObject AllocateMaximumPackageIPAddresses(int packageId, string groupName, IPAddressPool pool) => _serverController.AllocateMaximumPackageIPAddresses(packageId, groupName, pool);

    public TalleRex.Providers.Base.ResultObjects.ResultObject DeallocatePackageIPAddresses(int packageId, int[] addressId) => _serverController.DeallocatePackageIPAddresses(packageId, addressId);

    public List<ClusterInfo> GetClusters() => _serverController.GetClusters();

    public int AddCluster(ClusterInfo cluster) => _serverController.AddCluster(cluster);

    public int DeleteCluster(int clusterId) => _serverController.DeleteCluster(clusterId);

    public DataSet GetRawDnsRecordsByService(int serviceId) => _serverController.GetRawDnsRecordsByService(serviceId);

    public DataSet GetRawDnsRecordsByServer(int serverId) => _serverController.GetRawDnsRecordsByServer(serverId);

    public DataSet GetRawDnsRecordsByPackage(int packageId) => _serverController.GetRawDnsRecordsByPackage(packageId);

    public DataSet GetRawDnsRecordsByGroup(int groupId) => _serverController.GetRawDnsRecordsByGroup(groupId);

    public List<GlobalDnsRecord> GetDnsRecordsByService(int serviceId) => _serverController.GetDnsRecordsByService(serviceId);

    public List<GlobalDnsRecord> GetDnsRecordsByServer(int serverId) => _serverController.GetDnsRecordsByServer(serverId);

    public List<GlobalDnsRecord> GetDnsRecordsByPackage(int packageId) => _serverController.GetDnsRecordsByPackage(packageId);

    public List<GlobalDnsRecord> GetDnsRecordsByGroup(int groupId) => _serverController.GetDnsRecordsByGroup(groupId);

    public GlobalDnsRecord GetDnsRecord(int recordId) => _serverController.GetDnsRecord(recordId);

    public int AddDnsRecord(GlobalDnsRecord record) => _serverController.AddDnsRecord(record);

    public int UpdateDnsRecord(GlobalDnsRecord record) => _serverController.UpdateDnsRecord(record);

    public int DeleteDnsRecord(int recordId) => _serverController.DeleteDnsRecord(recordId);

    public TalleRex.Providers.Base.DNS.DnsRecord GetDomainDnsRecord(int domainId, string recordName, TalleRex.Providers.Base.DNS.DnsRecordType recordType) => _serverController.GetDomainDnsRecord(domainId, recordName, recordType);

    public TalleRex.EnterpriseServer.Base.DnsServers.ExternalDnsLookupResult GetDomainDnsRecordSet(int domainId, string recordName, TalleRex.Providers.Base.DNS.DnsRecordType recordType) => _serverController.GetDomainDnsRecordSet(domainId, recordName, recordType);

    public List<TalleRex.Providers.Base.DomainLookup.DnsRecordInfo> GetDomainDnsRecords(int domainId) => _serverController.GetDomainDnsRecords(domainId);

    public List<DomainInfo> GetDomains(int packageId) => _serverController.GetDomains(packageId);

    public List<DomainInfo> GetDomainPointers(int domainId) => _serverController.GetDomainPointers(domainId);

    public List<DomainInfo> GetDomainsByDomainId(int domainId) => _serverController.GetDomainsByDomainId(domainId);

    public List<DomainInfo> GetMyDomains(int packageId) => _serverController.GetMyDomains(packageId);

    public List<DomainInfo> GetResellerDomains(int packageId) => _serverController.GetResellerDomains(packageId);

    public List<DomainInfo> GetDomainsForInstantAlias(int packageId) => _serverController.GetDomainsForInstantAlias(packageId);

    public List<DomainInfo> GetDomainsForHyperV(int packageId) => _serverController.GetDomainsForHyperV(packageId);

    public int AddDomain(DomainInfo domain) => _serverController.AddDomain(domain);

    public DataSet GetDomainsPaged(int packageId, int serverId, bool recursive, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows) => _serverController.GetDomainsPaged(packageId, serverId, recursive, filterColumn, filterValue, sortColumn, startRow, maximumRows);

    public Task<int> GetActiveDomainsCountByUserId(int userId) => _serverController.GetActiveDomainsCountByUserId(userId);

    public DomainInfo GetDomain(int domainId) => _serverController.GetDomain(domainId);

    public Task<DomainStatus?> GetDomainStatus(int domainId) => _serverController.GetDomainStatus(domainId);

    public int AddDomainWithProvisioning(int packageId, string domainName, DomainType domainType, bool createWebSite, bool enableSSLForWebSite, int pointWebSiteId, int pointMailDomainId, bool createDnsZone, bool allowSubDomains, string hostName, bool isAutoRenew, bool isUseForInstanceAliasHostnames, bool allowHypervHostnames, bool allowHypervForAllCustomers, bool excludeDomainFromDmarcAutoCorrection, bool cwDisableTicketCreationDkimDnsMissing, bool cwDisableTicketCreationSpfDnsMissing, bool cwDisableTicketCreationDmarcDnsMissing, bool cwDisableTicketCreationDkimSignatureNotConfigured, bool cwDisableTicketCreationDmarcRecordIsNonCompliant) => _serverController.AddDomainWithProvisioning(packageId, domainName, domainType, createWebSite, enableSSLForWebSite, pointWebSiteId, pointMailDomainId, createDnsZone, allowSubDomains, hostName, isAutoRenew, isUseForInstanceAliasHostnames, allowHypervHostnames, allowHypervForAllCustomers, excludeDomainFromDmarcAutoCorrection, cwDisableTicketCreationDkimDnsMissing, cwDisableTicketCreationSpfDnsMissing, cwDisableTicketCreationDmarcDnsMissing, cwDisableTicketCreationDkimSignatureNotConfigured, cwDisableTicketCreationDmarcRecordIsNonCompliant);

    public int AddDomainWithBackgroundProvisioning(int packageId, AddDomainWithProvisioningModel addDomain) => _serverController.AddDomainWithBackgroundProvisioning(packageId, addDomain);

    public int UpdateDomain(DomainInfo domain) => _serverController.UpdateDomain(domain);

    public int DeleteDomain(int domainId) => _serverController.DeleteDomain(domainId);

    public int DetachDomain(int domainId) => _serverController.DetachDomain(domainId);

    public int EnableDomainDns(int domainId) => _serverController.EnableDomainDns(domainId);

    public int DisableDomainDns(int domainId) => _serverController.DisableDomainDns(domainId);

    public int SuspendDomainDns(int domainId) => _serverController.SuspendDomainDns(domainId);

    public int ResumeDomainDns(int domainId) => _serverController.ResumeDomainDns(domainId);

    public TalleRex.Providers.Base.DNS.DnsZoneState GetDomainDnsState(int domainId) => _serverController.GetDomainDnsState(domainId);

    public Dictionary<int, TalleRex.Providers.Base.DNS.DnsZoneState> GetDomainDnsStates(int packageId, int[] domainIds) => _serverController.GetDomainDnsStates(packageId, domainIds);

    public int CreateDomainInstantAlias(int domainIdForInstantAlias, int domainId) => _serverController.CreateDomainInstantAlias(domainIdForInstantAlias, domainId);

    public int DeleteDomainInstantAlias(int domainId) => _serverController.DeleteDomainInstantAlias(domainId);

    public TalleRex.Providers.Base.DNS.DnsRecord[] GetDnsZoneRecords(int domainId) => _serverController.GetDnsZoneRecords(domainId);

    public DataSet GetRawDnsZoneRecords(int domainId) => _serverController.GetRawDnsZoneRecords(domainId);

    public TalleRex.EnterpriseServer.Base.Common.CloudflareZoneInfo GetCloudflareZoneInfo(int domainId) => _serverController.GetCloudflareZoneInfo(domainId);

    public List<TalleRex.Providers.Base.DNS.DnsRecord> GetDnsRecordsFromFile(byte[] fileData) => _serverController.GetDnsRecordsFromFile(fileData);

    public int AddDnsZoneRecord(int domainId, string recordName, TalleRex.Providers.Base.DNS.DnsRecordType recordType, string recordData, uint timeToLive, int mxPriority, int srvPriority, int srvWeight, int srvPortNumber, int caaFlags, string caaTag, string recordText) => _serverController.AddDnsZoneRecord(domainId, recordName, recordType, recordData, timeToLive, mxPriority, srvPriority, srvWeight, srvPortNumber, caaFlags, caaTag, recordText);

    public Task<int> AddMultipleDnsZoneRecords(int domainId, List<TalleRex.Providers.Base.DNS.DnsRecord> dnsRecords, bool overrideDuplicates) => _serverController.AddMultipleDnsZoneRecords(domainId, dnsRecords, overrideDuplicates);

    public Task RepairDnsZone(int packageId, string zoneName, bool ignoreGlobalDNSRecords) => _serverController.RepairDnsZone(packageId, zoneName, ignoreGlobalDNSRecords);

    public int UpdateDnsZoneRecord(int domainId, string originalRecordName, string originalRecordData, string recordName, TalleRex.Providers.Base.DNS.DnsRecordType recordType, string recordData, uint timeToLive, int mxPriority, int srvPriority, int srvWeight, int srvPortNumber, int caaFlags, string caaTag, string recordText) => _serverController.UpdateDnsZoneRecord(domainId, originalRecordName, originalRecordData, recordName, recordType, recordData, timeToLive, mxPriority, srvPriority, srvWeight, srvPortNumber, caaFlags, caaTag, recordText);

    public int DeleteDnsZoneRecord(int domainId, string recordName, TalleRex.Providers.Base.DNS.DnsRecordType recordType, string recordData) => _serverController.DeleteDnsZoneRecord(domainId, recordName, recordType, recordData);

    public int DeleteDnsZoneRecords(int domainId, List<TalleRex.Providers.Base.DNS.DnsRecord> records) => _serverController.DeleteDnsZoneRecords(domainId, records);

    public int DeleteAllDomainDnsZoneRecords(int domainId) => _serverController.DeleteAllDomainDnsZoneRecords(domainId);

    public TalleRex.Providers.Base.DNS.DnsSOARecord GetDnsSOARecord(int domainId) => _serverController.GetDnsSOARecord(domainId);

    public int SetDnsSOARecord(int domainId, TalleRex.Providers.Base.DNS.DnsSOARecord dnsSoa) => _serverController.SetDnsSOARecord(domainId, dnsSoa);

    public TalleRex.Providers.Base.DNS.ExportDnsRecord[] ExportDnsZoneRecord(int domainId) => _serverController.ExportDnsZoneRecord(domainId);

    public TalleRex.Providers.Base.Common.TerminalSession[] GetTerminalServicesSessions(int serverId) => _operatingSystemController.GetTerminalServicesSessions(serverId);

    public int CloseTerminalServicesSession(int serverId, int sessionId) => _operatingSystemController.CloseTerminalServicesSession(serverId, sessionId);

    public TalleRex.Providers.Base.Common.SystemProcess[] GetSystemProcesses(int serverId) => _operatingSystemController.GetSystemProcesses(serverId);

    public int TerminateSystemProcess(int serverId, int pid) => _operatingSystemController.TerminateSystemProcess(serverId, pid);

    public TalleRex.Providers.Base.Common.SystemService[] GetSystemServices(int serverId) => _operatingSystemController.GetSystemServices(serverId);

    public int ChangeSystemServiceStatus(int serverId, string id, TalleRex.Providers.Base.Common.SystemServiceStatus status) => _operatingSystemController.ChangeSystemServiceStatus(serverId, id, status);

    public string[] GetLogNames(int serverId) => _operatingSystemController.GetLogNames(serverId);

    public TalleRex.Providers.Base.Common.SystemLogEntry[] GetLogEntries(int serverId, string logName) => _operatingSystemController.GetLogEntries(serverId, logName);

    public TalleRex.Providers.Base.Common.SystemLogEntriesPaged GetLogEntriesPaged(int serverId, string logName, int startRow, int maximumRows) => _operatingSystemController.GetLogEntriesPaged(serverId, logName, startRow, maximumRows);

    public TalleRex.Providers.Base.Common.SystemLogEntriesPaged GetLogEntriesPagedExt(int serverId, string logName, TalleRex.Providers.Base.Common.SystemLogEntryType entryType, string filterColumn, string filterValue, int startRow, int maximumRows) => _operatingSystemController.GetLogEntriesPagedExt(serverId, logName, entryType, filterColumn, filterValue, startRow, maximumRows);

    public int ClearLog(int serverId, string logName) => _operatingSystemController.ClearLog(serverId, logName);

    public bool IsDailyJournalEmailsSettingsEnabled(int packageId) => _serverController.IsDailyJournalEmailsSettingsEnabled(packageId);

    public TalleRex.Providers.Base.EmailSecurity.EmailSecurityRecipientProtectionReportFrequencyEnum GetDailyJournalEmailsSettingsFrequency(int packageId) => _serverController.GetDailyJournalEmailsSettingsFrequency(packageId);

    public TalleRex.EnterpriseServer.Base.Virtualization.PackageIPAddressesPaged GetAllLocationsIPAddresses(int packageId, int orgId, IPAddressPool pool, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, bool recursive, int locationId, bool includeGeolocationData) => _serverController.GetAllLocationsIPAddresses(packageId, orgId, pool, filterColumn, filterValue, sortColumn, startRow, maximumRows, recursive, locationId, includeGeolocationData);

    public TalleRex.EnterpriseServer.Base.Virtualization.PackageIPAddress GetLocationIPAddressByExternalIP(int packageId, int orgId, string externalIP) => _serverController.GetLocationIPAddressByExternalIP(packageId, orgId, externalIP);

    public IPAddressesPaged GetAllLocationsIPAddressesFormattedToGeneral(int packageId, int orgId, IPAddressPool pool, string filterColumn, string filterValue, string sortColumn, int startRow, int maximumRows, bool recursive, int locationId) => _serverController.GetAllLocationsIPAddressesFormattedToGeneral(packageId, orgId, pool, filterColumn, filterValue, sortColumn, startRow, maximumRows, recursive, locationId);

    public TalleRex.Providers.Base.ResultObjects.ResultObject DeallocateLocationPackageIPAddresses(int packageId, int[] packageIPAddresses, bool remove) => _serverController.DeallocateLocationPackageIPAddresses(packageId, packageIPAddresses, remove);

    public byte[] GenerateLocationsIPAddressesReportExcel(int itemId) => _serverController.GenerateLocationsIPAddressesReportExcel(itemId);

    public byte[] GenerateIPAddressesReportExcel(int serverId) => _serverController.GenerateIPAddressesReportExcel(serverId);

    public byte[] GenerateSystemIPAddressesReportExcel(int serverId) => _serverController.GenerateSystemIPAddressesReportExcel(serverId);

    public List<LocationsIPAddressesDeviceInfo> GetUnallocatedIPAddressesCommentsWithDevicesInfo(int itemId, bool includeNotAssociatedDeviceIps) => _serverController.GetUnallocatedIPAddressesCommentsWithDevicesInfo(itemId, includeNotAssociatedDeviceIps);

    public List<UnallocatedIPAddressComment> GetUnallocatedIPAddressesComments(int itemId) => _serverController.GetUnallocatedIPAddressesComments(itemId);

    public UnallocatedIPAddressComment GetUnallocatedIPAddressesComment(int itemId, int id, string externalIP) => _serverController.GetUnallocatedIPAddressesComment(itemId, id, externalIP);

    public void AddUnallocatedIPAddressComment(UnallocatedIPAddressComment data) => _serverController.AddUnallocatedIPAddressComment(data);

    public void UpdateUnallocatedIPAddressComment(int itemId, int id, string comments, DateTime? lastSeen) => _serverController.UpdateUnallocatedIPAddressComment(itemId, id, comments, lastSeen);

    public void UpdateUnallocatedIPAddressCommentLastSeen(int itemId, int id, DateTime? lastSeen) => _serverController.UpdateUnallocatedIPAddressCommentLastSeen(itemId, id, lastSeen);

    public IpGeolocationDataDbModel GetIpGeolocation(string externalIp) => _serverController.GetIpGeolocation(externalIp);

    public IpGeolocationDataDbModel GetIpGeolocationDataFromDb(string externalIp) => _serverController.GetIpGeolocationDataFromDb(externalIp);

    public List<IpGeolocationDataDbModel> GetIpGeolocationDataByIds(List<int> ids) => _serverController.GetIpGeolocationDataByIds(ids);

    public bool CheckIfIpGeolocationAPIEnabled() => _serverController.CheckIfIpGeolocationAPIEnabled();

    public AzureMapsSasToken GetAzureMapsSasToken() => _serverController.GetAzureMapsSasToken();

    public void CheckAndUpdateIpGeolocationDataFromApi(string ipAddress, int numberOfDaysBetweenIpGeolocationDataRefresh, int orgId, bool includeCheckIfApiEnabled) => _serverController.CheckAndUpdateIpGeolocationDataFromApi(ipAddress, numberOfDaysBetweenIpGeolocationDataRefresh, orgId, includeCheckIfApiEnabled);

    public List<ServicePAMShadowGroup> GetServicePAMShadowGroups(int serviceId) => _serverController.GetServicePAMShadowGroups(serviceId);

    public void UpdateServicePAMShadowGroups(int serviceId, List<ServicePAMShadowGroup> shadowGroups) => _serverController.UpdateServicePAMShadowGroups(serviceId, shadowGroups);

    public TalleRex.EnterpriseServer.Base.HostedSolution.PAMServiceModel FindHostedOrgPAMServiceWithGroups(string domainName) => _serverController.FindHostedOrgPAMServiceWithGroups(domainName);

    public DomainsWidgetInfo GetDomainsWidgetInfo(int packageId) => _serverController.GetDomainsWidgetInfo(packageId);
}
