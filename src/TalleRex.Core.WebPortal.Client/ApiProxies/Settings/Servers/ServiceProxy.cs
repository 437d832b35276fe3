/*
 * Forwards each service-settings operation of IServiceController from the client to the server as
 * an HTTP POST, so callers can use the interface as if it were local. Every method builds its
 * route from the fixed prefix "Settings/Servers/Service/" plus the interface member's name. It
 * then hands that route and a request body to the Post or PostNullable helpers of ProxyBase; the
 * longer overloads also pass a cancellation token and timeout. The class keeps no state of its
 * own, and its constructor arguments go straight to the base, so the proxy itself imposes no order
 * between calls.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Client.ApiProxies;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Server;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Settings.Servers.ServiceSettings;
using TalleRex.Core.WebPortal.Dto.Web;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings.Servers;

/// <summary>
/// Implements IServiceController and also passes it as ProxyBase's type argument, so the compiler
/// ties each proxy method to an interface member, and every nameof below must name a member that
/// exists on the interface. The primary-constructor parameters are only forwarded to the base
/// constructor; no member here captures them.
/// </summary>
public class ServiceProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : ProxyBase<IServiceController>(httpClientFactory, navigationManager), IServiceController
{
    /// <summary>
    /// The route segment comes from nameof, so GetServiceInfo(42) posts to
    /// "Settings/Servers/Service/GetServiceInfo" with the bare integer 42 as the body. Renaming the
    /// interface member changes the URL, and the server endpoint has to follow it.
    /// </summary>
    public async Task<ServiceInfoEntryUi?> GetServiceInfo(int serviceId)
        => await Post<ServiceInfoEntryUi?>("Settings/Servers/Service/" + nameof(IServiceController.GetServiceInfo), serviceId);

    /// <summary>
    /// The long overload does not call the short one: both build the route and call Post on their
    /// own, so a route or body change must be made in both. The nullable token and timeout are
    /// passed on unchanged, and how a null for either is treated is left to ProxyBase.
    /// </summary>
    public async Task<ServiceInfoEntryUi?> GetServiceInfo(int serviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<ServiceInfoEntryUi?>("Settings/Servers/Service/" + nameof(IServiceController.GetServiceInfo), serviceId, cancellationToken, timeout);

    /// <summary>
    /// Commands with no result use the non-generic Post, so the caller gets no value back, only
    /// completion of the returned task.
    /// </summary>
    public async Task DeleteService(int serviceId)
        => await Post("Settings/Servers/Service/" + nameof(IServiceController.DeleteService), serviceId);

    public async Task DeleteService(int serviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Settings/Servers/Service/" + nameof(IServiceController.DeleteService), serviceId, cancellationToken, timeout);

    /// <summary>
    /// A single int is posted as the body itself rather than wrapped, so for serviceId 5 the
    /// request body is just the number 5, and the server action must bind a scalar body. The
    /// settings come back as a string-to-string map.
    /// </summary>
    public async Task<Dictionary<string, string>> GetServiceSettings(int serviceId)
        => await Post<Dictionary<string, string>>("Settings/Servers/Service/" + nameof(IServiceController.GetServiceSettings), serviceId);

    public async Task<Dictionary<string, string>> GetServiceSettings(int serviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<Dictionary<string, string>>("Settings/Servers/Service/" + nameof(IServiceController.GetServiceSettings), serviceId, cancellationToken, timeout);

    /// <summary>
    /// Two arguments are packed into an anonymous object whose property names come from the
    /// parameter names. So UpdateServiceSettings(7, map) sends the fields serviceId and settings,
    /// and renaming either parameter renames the field the server binds.
    /// </summary>
    public async Task UpdateServiceSettings(int serviceId, Dictionary<string, string> settings)
        => await Post("Settings/Servers/Service/" + nameof(IServiceController.UpdateServiceSettings), new { serviceId, settings });

    /// <summary>
    /// Same anonymous-object shape as the short overload; both go to the same route, so the two
    /// bodies must stay identical.
    /// </summary>
    public async Task UpdateServiceSettings(int serviceId, Dictionary<string, string> settings, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Settings/Servers/Service/" + nameof(IServiceController.UpdateServiceSettings), new { serviceId, settings }, cancellationToken, timeout);

    /// <summary>
    /// Sends the whole ServiceInfoEntryUi as the body, the same type GetServiceInfo returns, so an
    /// entry read there can be edited and posted back here.
    /// </summary>
    public async Task UpdateService(ServiceInfoEntryUi model)
        => await Post("Settings/Servers/Service/" + nameof(IServiceController.UpdateService), model);

    public async Task UpdateService(ServiceInfoEntryUi model, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Settings/Servers/Service/" + nameof(IServiceController.UpdateService), model, cancellationToken, timeout);

    /// <summary>
    /// The server's string array is handed to the caller as received; this proxy neither counts nor
    /// interprets the lines.
    /// </summary>
    public async Task<string[]> InstallService(int serviceId)
        => await Post<string[]>("Settings/Servers/Service/" + nameof(IServiceController.InstallService), serviceId);

    public async Task<string[]> InstallService(int serviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<string[]>("Settings/Servers/Service/" + nameof(IServiceController.InstallService), serviceId, cancellationToken, timeout);

    /// <summary>
    /// Same scalar-body pattern with a PhpVersionUi array as the result; the route segment is the
    /// full member name GetPhpExecutablesRegisteredInIis, spelled exactly as on the interface.
    /// </summary>
    public async Task<PhpVersionUi[]> GetPhpExecutablesRegisteredInIis(int serviceId)
        => await Post<PhpVersionUi[]>("Settings/Servers/Service/" + nameof(IServiceController.GetPhpExecutablesRegisteredInIis), serviceId);

    public async Task<PhpVersionUi[]> GetPhpExecutablesRegisteredInIis(int serviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<PhpVersionUi[]>("Settings/Servers/Service/" + nameof(IServiceController.GetPhpExecutablesRegisteredInIis), serviceId, cancellationToken, timeout);

    /// <summary>
    /// This class declares only the plain form for GetAppPoolSettings, so a caller that needs a
    /// cancellation token or timeout for this route cannot get one through this class.
    /// </summary>
    public async Task<Dictionary<string, string>> GetAppPoolSettings(int serviceId)
        => await Post<Dictionary<string, string>>("Settings/Servers/Service/" + nameof(IServiceController.GetAppPoolSettings), serviceId);

    /// <summary>
    /// Returns a bool read from the response; true or false from the server is the only signal, and
    /// this method adds no interpretation of its own.
    /// </summary>
    public async Task<bool> CheckFileServicesInstallation(int serviceId)
        => await Post<bool>("Settings/Servers/Service/" + nameof(IServiceController.CheckFileServicesInstallation), serviceId);

    public async Task<bool> CheckFileServicesInstallation(int serviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<bool>("Settings/Servers/Service/" + nameof(IServiceController.CheckFileServicesInstallation), serviceId, cancellationToken, timeout);

    public async Task<Dictionary<string, string>> GetFtpSitesForDropdown(int serviceId)
        => await Post<Dictionary<string, string>>("Settings/Servers/Service/" + nameof(IServiceController.GetFtpSitesForDropdown), serviceId);

    public async Task<Dictionary<string, string>> GetFtpSitesForDropdown(int serviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<Dictionary<string, string>>("Settings/Servers/Service/" + nameof(IServiceController.GetFtpSitesForDropdown), serviceId, cancellationToken, timeout);

    /// <summary>
    /// The ResourceGroupsUi value travels as a property named resourceGroups next to serviceId in
    /// one anonymous object. Compare GetServicesByGroupNameForDropdown, which posts a
    /// ResourceGroupsUi alone and gets int keys back.
    /// </summary>
    public async Task<Dictionary<string, string>> GetRawServicesByGroupName(int serviceId, ResourceGroupsUi resourceGroups)
        => await Post<Dictionary<string, string>>("Settings/Servers/Service/" + nameof(IServiceController.GetRawServicesByGroupName), new { serviceId, resourceGroups });

    public async Task<Dictionary<string, string>> GetRawServicesByGroupName(int serviceId, ResourceGroupsUi resourceGroups, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<Dictionary<string, string>>("Settings/Servers/Service/" + nameof(IServiceController.GetRawServicesByGroupName), new { serviceId, resourceGroups }, cancellationToken, timeout);

    /// <summary>
    /// The first parameter is named exchangesServiceId, so the body field is exchangesServiceId
    /// rather than serviceId as elsewhere in this class, and the server must bind that name. The
    /// apiKey travels in the body with esPath, and logLevel and refreshInterval are forwarded as
    /// plain ints with no range check here.
    /// </summary>
    public async Task InstallSbrDll(int exchangesServiceId, string esPath, string apiKey, int logLevel, int refreshInterval)
        => await Post("Settings/Servers/Service/" + nameof(IServiceController.InstallSbrDll), new { exchangesServiceId, esPath, apiKey, logLevel, refreshInterval });

    public async Task InstallSbrDll(int exchangesServiceId, string esPath, string apiKey, int logLevel, int refreshInterval, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Settings/Servers/Service/" + nameof(IServiceController.InstallSbrDll), new { exchangesServiceId, esPath, apiKey, logLevel, refreshInterval }, cancellationToken, timeout);

    /// <summary>
    /// The status check sits beside InstallSbrDll and UninstallSbrDll on the same prefix. Install
    /// sends five values, while this check and UninstallSbrDll send only the service id as a bare
    /// integer.
    /// </summary>
    public async Task<bool> IsSbrInstalled(int serviceId)
        => await Post<bool>("Settings/Servers/Service/" + nameof(IServiceController.IsSbrInstalled), serviceId);

    public async Task<bool> IsSbrInstalled(int serviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<bool>("Settings/Servers/Service/" + nameof(IServiceController.IsSbrInstalled), serviceId, cancellationToken, timeout);

    public async Task UninstallSbrDll(int serviceId)
        => await Post("Settings/Servers/Service/" + nameof(IServiceController.UninstallSbrDll), serviceId);

    public async Task UninstallSbrDll(int serviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Settings/Servers/Service/" + nameof(IServiceController.UninstallSbrDll), serviceId, cancellationToken, timeout);

    /// <summary>
    /// With no arguments, the body is an empty anonymous object, new { }, passed to Post in place
    /// of a value, so the request still carries an object body. The result maps int keys to
    /// strings.
    /// </summary>
    public async Task<Dictionary<int, string>> GetEmailSecurityRoutes()
        => await Post<Dictionary<int, string>>("Settings/Servers/Service/" + nameof(IServiceController.GetEmailSecurityRoutes), new { });

    public async Task<Dictionary<int, string>> GetEmailSecurityRoutes(CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<Dictionary<int, string>>("Settings/Servers/Service/" + nameof(IServiceController.GetEmailSecurityRoutes), new { }, cancellationToken, timeout);

    /// <summary>
    /// Unlike most routes here, the key is a pair, serverId and providerId, sent as two fields of
    /// one object. The nullable result is read with Post, as in GetServiceInfo.
    /// </summary>
    public async Task<ServiceInstalledResultEntryUi?> ServiceIsInstalled(int serverId, int providerId)
        => await Post<ServiceInstalledResultEntryUi?>("Settings/Servers/Service/" + nameof(IServiceController.ServiceIsInstalled), new { serverId, providerId });

    public async Task<ServiceInstalledResultEntryUi?> ServiceIsInstalled(int serverId, int providerId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<ServiceInstalledResultEntryUi?>("Settings/Servers/Service/" + nameof(IServiceController.ServiceIsInstalled), new { serverId, providerId }, cancellationToken, timeout);

    /// <summary>
    /// Returns the int the server sends back without inspecting it, so the meaning of any value,
    /// including zero or a negative number, is left to the caller.
    /// </summary>
    public async Task<int> AddService(AddServiceEntryUi service)
        => await Post<int>("Settings/Servers/Service/" + nameof(IServiceController.AddService), service);

    public async Task<int> AddService(AddServiceEntryUi service, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<int>("Settings/Servers/Service/" + nameof(IServiceController.AddService), service, cancellationToken, timeout);

    /// <summary>
    /// Keyed by groupId rather than serviceId, still posted as a bare integer; the string result is
    /// declared non-nullable in this signature.
    /// </summary>
    public async Task<string> GetResourceGroupName(int groupId)
        => await Post<string>("Settings/Servers/Service/" + nameof(IServiceController.GetResourceGroupName), groupId);

    public async Task<string> GetResourceGroupName(int groupId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<string>("Settings/Servers/Service/" + nameof(IServiceController.GetResourceGroupName), groupId, cancellationToken, timeout);

    public async Task<List<ProviderInfoUi>> GetProvidersByGroupId(int groupId)
        => await Post<List<ProviderInfoUi>>("Settings/Servers/Service/" + nameof(IServiceController.GetProvidersByGroupId), groupId);

    public async Task<List<ProviderInfoUi>> GetProvidersByGroupId(int groupId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<List<ProviderInfoUi>>("Settings/Servers/Service/" + nameof(IServiceController.GetProvidersByGroupId), groupId, cancellationToken, timeout);

    /// <summary>
    /// Returns one AclTestResultEntryUi per entry the server reports. FixAcls below is keyed by
    /// itemId, a different identifier from the serviceId used here.
    /// </summary>
    public async Task<AclTestResultEntryUi[]> GetServiceAcls(int serviceId)
        => await Post<AclTestResultEntryUi[]>("Settings/Servers/Service/" + nameof(IServiceController.GetServiceAcls), serviceId);

    public async Task<AclTestResultEntryUi[]> GetServiceAcls(int serviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<AclTestResultEntryUi[]>("Settings/Servers/Service/" + nameof(IServiceController.GetServiceAcls), serviceId, cancellationToken, timeout);

    /// <summary>
    /// Posts itemId as a bare integer; nothing here checks that it came from a GetServiceAcls
    /// result, so any int reaches the server.
    /// </summary>
    public async Task FixAcls(int itemId)
        => await Post("Settings/Servers/Service/" + nameof(IServiceController.FixAcls), itemId);

    public async Task FixAcls(int itemId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Settings/Servers/Service/" + nameof(IServiceController.FixAcls), itemId, cancellationToken, timeout);

    public async Task<ServiceOrganizationEntryUi[]> GetOrganizationsByServiceId(int serviceId)
        => await Post<ServiceOrganizationEntryUi[]>("Settings/Servers/Service/" + nameof(IServiceController.GetOrganizationsByServiceId), serviceId);

    public async Task<ServiceOrganizationEntryUi[]> GetOrganizationsByServiceId(int serviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<ServiceOrganizationEntryUi[]>("Settings/Servers/Service/" + nameof(IServiceController.GetOrganizationsByServiceId), serviceId, cancellationToken, timeout);

    /// <summary>
    /// serviceId and computerName go as two body fields; the string is sent as given, empty or not,
    /// because nothing here validates it.
    /// </summary>
    public async Task<Dictionary<string, string>> GetExternalSwitches(int serviceId, string computerName)
        => await Post<Dictionary<string, string>>("Settings/Servers/Service/" + nameof(IServiceController.GetExternalSwitches), new { serviceId, computerName });

    public async Task<Dictionary<string, string>> GetExternalSwitches(int serviceId, string computerName, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<Dictionary<string, string>>("Settings/Servers/Service/" + nameof(IServiceController.GetExternalSwitches), new { serviceId, computerName }, cancellationToken, timeout);

    /// <summary>
    /// IsReplicaServerExist, UnsetReplicaServer and GetCertificates all send the same two field
    /// names, serviceId and remoteServer. Renaming a parameter in only one of them changes that
    /// route's body alone.
    /// </summary>
    public async Task<bool> IsReplicaServerExist(int serviceId, string remoteServer)
        => await Post<bool>("Settings/Servers/Service/" + nameof(IServiceController.IsReplicaServerExist), new { serviceId, remoteServer });

    public async Task<bool> IsReplicaServerExist(int serviceId, string remoteServer, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<bool>("Settings/Servers/Service/" + nameof(IServiceController.IsReplicaServerExist), new { serviceId, remoteServer }, cancellationToken, timeout);

    public async Task UnsetReplicaServer(int serviceId, string remoteServer)
        => await Post("Settings/Servers/Service/" + nameof(IServiceController.UnsetReplicaServer), new { serviceId, remoteServer });

    public async Task UnsetReplicaServer(int serviceId, string remoteServer, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Settings/Servers/Service/" + nameof(IServiceController.UnsetReplicaServer), new { serviceId, remoteServer }, cancellationToken, timeout);

    public async Task<Dictionary<string, string>> GetCertificates(int serviceId, string remoteServer)
        => await Post<Dictionary<string, string>>("Settings/Servers/Service/" + nameof(IServiceController.GetCertificates), new { serviceId, remoteServer });

    public async Task<Dictionary<string, string>> GetCertificates(int serviceId, string remoteServer, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<Dictionary<string, string>>("Settings/Servers/Service/" + nameof(IServiceController.GetCertificates), new { serviceId, remoteServer }, cancellationToken, timeout);

    public async Task<Dictionary<string, string>> GetReplicaServices(int serviceId)
        => await Post<Dictionary<string, string>>("Settings/Servers/Service/" + nameof(IServiceController.GetReplicaServices), serviceId);

    public async Task<Dictionary<string, string>> GetReplicaServices(int serviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<Dictionary<string, string>>("Settings/Servers/Service/" + nameof(IServiceController.GetReplicaServices), serviceId, cancellationToken, timeout);

    /// <summary>
    /// Posts a whole SetReplicaServerUi instead of separate fields, unlike the neighbouring replica
    /// calls, and returns only a bool.
    /// </summary>
    public async Task<bool> SetReplicaServer(SetReplicaServerUi setReplica)
        => await Post<bool>("Settings/Servers/Service/" + nameof(IServiceController.SetReplicaServer), setReplica);

    public async Task<bool> SetReplicaServer(SetReplicaServerUi setReplica, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<bool>("Settings/Servers/Service/" + nameof(IServiceController.SetReplicaServer), setReplica, cancellationToken, timeout);

    public async Task<Dictionary<string, string>> GetPortProfiles(int serviceId)
        => await Post<Dictionary<string, string>>("Settings/Servers/Service/" + nameof(IServiceController.GetPortProfiles), serviceId);

    public async Task<Dictionary<string, string>> GetPortProfiles(int serviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<Dictionary<string, string>>("Settings/Servers/Service/" + nameof(IServiceController.GetPortProfiles), serviceId, cancellationToken, timeout);

    /// <summary>
    /// Uses PostNullable for its nullable result, as GetRdsCertificateByServiceId and
    /// GetOrganizationPackageId do, while GetServiceInfo and ServiceIsInstalled call Post. Which
    /// helper a method calls decides which ProxyBase path reads the response, so switching it is a
    /// behavioural change.
    /// </summary>
    public async Task<ScheduleInfoEntryUi?> GetScheduleInfoEntry(int serviceId)
        => await PostNullable<ScheduleInfoEntryUi?>("Settings/Servers/Service/" + nameof(IServiceController.GetScheduleInfoEntry), serviceId);

    public async Task<ScheduleInfoEntryUi?> GetScheduleInfoEntry(int serviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await PostNullable<ScheduleInfoEntryUi?>("Settings/Servers/Service/" + nameof(IServiceController.GetScheduleInfoEntry), serviceId, cancellationToken, timeout);

    /// <summary>
    /// Keyed by taskId, not serviceId; the scalar id is the whole body.
    /// </summary>
    public async Task DeleteScheduleTask(int taskId)
        => await Post("Settings/Servers/Service/" + nameof(IServiceController.DeleteScheduleTask), taskId);

    public async Task DeleteScheduleTask(int taskId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Settings/Servers/Service/" + nameof(IServiceController.DeleteScheduleTask), taskId, cancellationToken, timeout);

    /// <summary>
    /// The anonymous object lists scheduleInfoEntry before serviceId, the reverse of the other
    /// two-field bodies here. Property names, not positions, carry the meaning, so the order only
    /// affects how the object is written.
    /// </summary>
    public async Task UpdateScheduleTask(ScheduleInfoEntryUi scheduleInfoEntry, int serviceId)
        => await Post("Settings/Servers/Service/" + nameof(IServiceController.UpdateScheduleTask), new { scheduleInfoEntry, serviceId });

    public async Task UpdateScheduleTask(ScheduleInfoEntryUi scheduleInfoEntry, int serviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Settings/Servers/Service/" + nameof(IServiceController.UpdateScheduleTask), new { scheduleInfoEntry, serviceId }, cancellationToken, timeout);

    /// <summary>
    /// Source, taskName and serviceId go together in one object; this proxy writes nothing locally
    /// and only posts the three values.
    /// </summary>
    public async Task WriteAuditLogInfo(string source, string taskName, int serviceId)
        => await Post("Settings/Servers/Service/" + nameof(IServiceController.WriteAuditLogInfo), new { source, taskName, serviceId });

    public async Task WriteAuditLogInfo(string source, string taskName, int serviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Settings/Servers/Service/" + nameof(IServiceController.WriteAuditLogInfo), new { source, taskName, serviceId }, cancellationToken, timeout);

    /// <summary>
    /// ResourceGroupsUi is the entire body here, not a field, and the result has int keys.
    /// GetRawServicesByGroupName instead wraps the same type beside serviceId and returns string
    /// keys.
    /// </summary>
    public async Task<Dictionary<int, string>> GetServicesByGroupNameForDropdown(ResourceGroupsUi resourceGroups)
        => await Post<Dictionary<int, string>>("Settings/Servers/Service/" + nameof(IServiceController.GetServicesByGroupNameForDropdown), resourceGroups);

    public async Task<Dictionary<int, string>> GetServicesByGroupNameForDropdown(ResourceGroupsUi resourceGroups, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<Dictionary<int, string>>("Settings/Servers/Service/" + nameof(IServiceController.GetServicesByGroupNameForDropdown), resourceGroups, cancellationToken, timeout);

    public async Task<List<ServicePamShadowGroupEntryUi>> GetServicePamShadowGroups(int serviceId)
        => await Post<List<ServicePamShadowGroupEntryUi>>("Settings/Servers/Service/" + nameof(IServiceController.GetServicePamShadowGroups), serviceId);

    public async Task<List<ServicePamShadowGroupEntryUi>> GetServicePamShadowGroups(int serviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<List<ServicePamShadowGroupEntryUi>>("Settings/Servers/Service/" + nameof(IServiceController.GetServicePamShadowGroups), serviceId, cancellationToken, timeout);

    /// <summary>
    /// The IList parameter accepts any list implementation and is sent as the shadowGroups field
    /// beside serviceId. GetServicePamShadowGroups returns a List of the same entry type, so its
    /// result can be edited and posted back here.
    /// </summary>
    public async Task UpdateServicePamShadowGroups(int serviceId, IList<ServicePamShadowGroupEntryUi> shadowGroups)
        => await Post("Settings/Servers/Service/" + nameof(IServiceController.UpdateServicePamShadowGroups), new { serviceId, shadowGroups });

    public async Task UpdateServicePamShadowGroups(int serviceId, IList<ServicePamShadowGroupEntryUi> shadowGroups, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Settings/Servers/Service/" + nameof(IServiceController.UpdateServicePamShadowGroups), new { serviceId, shadowGroups }, cancellationToken, timeout);

    /// <summary>
    /// Parameterless like GetEmailSecurityRoutes, so it also posts an empty anonymous object and
    /// returns int-keyed pairs.
    /// </summary>
    public async Task<Dictionary<int, string>> GetAzureConnectedOrganizations()
        => await Post<Dictionary<int, string>>("Settings/Servers/Service/" + nameof(IServiceController.GetAzureConnectedOrganizations), new { });

    public async Task<Dictionary<int, string>> GetAzureConnectedOrganizations(CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<Dictionary<int, string>>("Settings/Servers/Service/" + nameof(IServiceController.GetAzureConnectedOrganizations), new { }, cancellationToken, timeout);

    /// <summary>
    /// The nullable certificate result is read through PostNullable, so a caller must handle null.
    /// AddRdsCertificate below posts the same CertificateEntryUi type as its whole body.
    /// </summary>
    public async Task<CertificateEntryUi?> GetRdsCertificateByServiceId(int serviceId)
        => await PostNullable<CertificateEntryUi?>("Settings/Servers/Service/" + nameof(IServiceController.GetRdsCertificateByServiceId), serviceId);

    public async Task<CertificateEntryUi?> GetRdsCertificateByServiceId(int serviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await PostNullable<CertificateEntryUi?>("Settings/Servers/Service/" + nameof(IServiceController.GetRdsCertificateByServiceId), serviceId, cancellationToken, timeout);

    public async Task AddRdsCertificate(CertificateEntryUi certificateEntry)
        => await Post("Settings/Servers/Service/" + nameof(IServiceController.AddRdsCertificate), certificateEntry);

    public async Task AddRdsCertificate(CertificateEntryUi certificateEntry, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post("Settings/Servers/Service/" + nameof(IServiceController.AddRdsCertificate), certificateEntry, cancellationToken, timeout);

    /// <summary>
    /// Sends serviceId and clusterName and returns only a bool, so the reason for a false result is
    /// not carried back through this proxy.
    /// </summary>
    public async Task<bool> TestRemoteConnection(int serviceId, string clusterName)
        => await Post<bool>("Settings/Servers/Service/" + nameof(IServiceController.TestRemoteConnection), new { serviceId, clusterName });

    public async Task<bool> TestRemoteConnection(int serviceId, string clusterName, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<bool>("Settings/Servers/Service/" + nameof(IServiceController.TestRemoteConnection), new { serviceId, clusterName }, cancellationToken, timeout);

    /// <summary>
    /// Shares serviceId and clusterName with TestRemoteConnection and adds poolName as a third
    /// field; all three strings and ints are forwarded unchecked.
    /// </summary>
    public async Task<bool> TestPoolName(int serviceId, string clusterName, string poolName)
        => await Post<bool>("Settings/Servers/Service/" + nameof(IServiceController.TestPoolName), new { serviceId, clusterName, poolName });

    public async Task<bool> TestPoolName(int serviceId, string clusterName, string poolName, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<bool>("Settings/Servers/Service/" + nameof(IServiceController.TestPoolName), new { serviceId, clusterName, poolName }, cancellationToken, timeout);

    /// <summary>
    /// Posts serviceId as a scalar and gets an int-keyed map, like
    /// GetServicesByGroupNameForDropdown, whereas GetFtpSitesForDropdown returns string keys.
    /// </summary>
    public async Task<Dictionary<int, string>> GetStatisticsServersForDropdown(int serviceId)
        => await Post<Dictionary<int, string>>("Settings/Servers/Service/" + nameof(IServiceController.GetStatisticsServersForDropdown), serviceId);

    public async Task<Dictionary<int, string>> GetStatisticsServersForDropdown(int serviceId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<Dictionary<int, string>>("Settings/Servers/Service/" + nameof(IServiceController.GetStatisticsServersForDropdown), serviceId, cancellationToken, timeout);

    /// <summary>
    /// Keyed by serverId, so the integer passed must identify a server, not a service; the proxy
    /// cannot tell the two apart because both are plain ints.
    /// </summary>
    public async Task<List<ServerGroupServicesEntryUi>> GetServerGroupServices(int serverId)
        => await Post<List<ServerGroupServicesEntryUi>>("Settings/Servers/Service/" + nameof(IServiceController.GetServerGroupServices), serverId);

    public async Task<List<ServerGroupServicesEntryUi>> GetServerGroupServices(int serverId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<List<ServerGroupServicesEntryUi>>("Settings/Servers/Service/" + nameof(IServiceController.GetServerGroupServices), serverId, cancellationToken, timeout);

    /// <summary>
    /// Sends three fields, with clusterName and fileServerName forwarded exactly as given; the bool
    /// result is the server's answer alone.
    /// </summary>
    public async Task<bool> IsFileServer(int serviceId, string clusterName, string fileServerName)
        => await Post<bool>("Settings/Servers/Service/" + nameof(IServiceController.IsFileServer), new { serviceId, clusterName, fileServerName });

    public async Task<bool> IsFileServer(int serviceId, string clusterName, string fileServerName, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<bool>("Settings/Servers/Service/" + nameof(IServiceController.IsFileServer), new { serviceId, clusterName, fileServerName }, cancellationToken, timeout);

    /// <summary>
    /// The only method here keyed by a string id: organizationId is posted as a bare string body.
    /// The int? result goes through PostNullable, so a caller must handle null as well as a number.
    /// </summary>
    public async Task<int?> GetOrganizationPackageId(string organizationId)
        => await PostNullable<int?>("Settings/Servers/Service/" + nameof(IServiceController.GetOrganizationPackageId), organizationId);

    public async Task<int?> GetOrganizationPackageId(string organizationId, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await PostNullable<int?>("Settings/Servers/Service/" + nameof(IServiceController.GetOrganizationPackageId), organizationId, cancellationToken, timeout);

    /// <summary>
    /// serverName is sent as a field beside serviceId, and the bool result is all that comes back
    /// from the connection attempt.
    /// </summary>
    public async Task<bool> ConnectToScmmServer(int serviceId, string serverName)
        => await Post<bool>("Settings/Servers/Service/" + nameof(IServiceController.ConnectToScmmServer), new { serviceId, serverName });

    public async Task<bool> ConnectToScmmServer(int serviceId, string serverName, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<bool>("Settings/Servers/Service/" + nameof(IServiceController.ConnectToScmmServer), new { serviceId, serverName }, cancellationToken, timeout);

    /// <summary>
    /// The apiKey is placed in the request body next to serverUrl, and useExistingApiKey travels as
    /// a separate bool field. This proxy sends whatever apiKey holds regardless of the flag, so how
    /// each combination is handled depends entirely on the server.
    /// </summary>
    public async Task<bool> TestRenvedorPbxConnection(int serviceId, string serverUrl, string apiKey, bool useExistingApiKey)
        => await Post<bool>("Settings/Servers/Service/" + nameof(IServiceController.TestRenvedorPbxConnection), new { serviceId, serverUrl, apiKey, useExistingApiKey });

    public async Task<bool> TestRenvedorPbxConnection(int serviceId, string serverUrl, string apiKey, bool useExistingApiKey, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<bool>("Settings/Servers/Service/" + nameof(IServiceController.TestRenvedorPbxConnection), new { serviceId, serverUrl, apiKey, useExistingApiKey }, cancellationToken, timeout);

    /// <summary>
    /// useExistingPassword pairs with password the same way as in TestRenvedorPbxConnection. The
    /// password is sent in the request body.
    /// </summary>
    public async Task<bool> TestEmailSecurityConnection(int serviceId, string schema, string url, string user, string password, bool useExistingPassword)
        => await Post<bool>("Settings/Servers/Service/" + nameof(IServiceController.TestEmailSecurityConnection), new { serviceId, schema, url, user, password, useExistingPassword });

    /// <summary>
    /// Carries the same six fields as the overload above, plus the token and timeout. Both bodies
    /// go to the same route, so a field added to one must be added to the other.
    /// </summary>
    public async Task<bool> TestEmailSecurityConnection(int serviceId, string schema, string url, string user, string password, bool useExistingPassword, CancellationToken? cancellationToken, TimeSpan? timeout)
        => await Post<bool>("Settings/Servers/Service/" + nameof(IServiceController.TestEmailSecurityConnection), new { serviceId, schema, url, user, password, useExistingPassword }, cancellationToken, timeout);
}
