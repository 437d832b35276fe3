/*
 * Exposes POST endpoints that let the portal view and edit a server service and its
 * provider-specific extras. Every action forwards to a proxy from IProxyProvider and reshapes the
 * reply into UI DTOs or into id-to-name dictionaries for dropdowns. GetServiceInfo is the hub: it
 * joins a service with its provider and resource group, and other actions reuse it to compare
 * provider ids or to build the antivirus schedule name. Settings go out as a case-insensitive
 * dictionary and come back as "key=value" strings, passing through ServiceSettingSecrets in both
 * directions. Several save and install actions turn token or server-password failures into a
 * generic connection message while letting cancellation propagate.
 */
using System.Data;
using System.Globalization;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using TalleRex.Core.WebPortal.Controllers.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Dto.Server;
using TalleRex.Core.WebPortal.Dto.Settings.Servers;
using TalleRex.Core.WebPortal.Dto.Settings.Servers.ServiceSettings;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Helpers;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Shared.Exceptions;
using TalleRex.Core.WebPortal.Shared.Helpers;
using TalleRex.EnterpriseServer.Base.EmailSecurity;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Tasks;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.FTP;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.HostedSolution.ACL;
using TalleRex.Providers.Base.RemoteDesktopServices;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.Providers.Base.Statistics;
using TalleRex.Providers.Base.Virtualization;
using TalleRex.Providers.Base.Virtualization.Replication;
using TalleRex.Providers.Base.Web;
using AclTestIssues = TalleRex.Core.WebPortal.Dto.Settings.Servers.AclTestIssues;

namespace TalleRex.Core.WebPortal.Server.Controllers.Settings.Servers;

/// <summary>
/// Routes resolve to api/Settings/Servers/Service/{action}; every action is POST-only, and
/// [Authorize] requires an authenticated caller before any proxy is reached.
/// </summary>
[Route("api/Settings/Servers/[controller]/[action]")]
[ApiController]
[Authorize]
public class ServiceController(IProxyProvider proxies, AuthorizedUserProvider authorizedUser)
    : ControllerBaseExt(proxies, authorizedUser),
        IServiceController
{
    /// <summary>
    /// The primary-constructor parameter is also handed to the base class; this field keeps a copy
    /// for GetScheduleInfo, which needs the current user's id to list schedules.
    /// </summary>
    private readonly AuthorizedUserProvider _authorizedUser = authorizedUser;

    /// <summary>
    /// Must equal the TaskID column of a schedule row for GetScheduleInfo to pick it, and is
    /// written back as the TaskId of the SERVICE_ID parameter on update.
    /// </summary>
    private const string DefaultScheduleTaskId = "SCHEDULE_TASK_ANTIVIRUS_SCAN";
    /// <summary>
    /// GetScheduleTaskName fills this with the service's server name, so server "web01" yields
    /// "Anti Virus Web Sites scan.web01"; two services on the same server resolve to the same
    /// schedule name.
    /// </summary>
    private readonly string _scheduleNamePattern = "Anti Virus Web Sites scan.{0}";

    [HttpPost]
    public async Task<ServiceInfoEntryUi> GetServiceInfo(int serviceId)
    {
        // Three calls run in sequence because each needs an id from the previous reply: the
        // service, then its provider, then the provider's resource group. A missing service raises
        // ApiException rather than returning null.
        var serviceInfo = await Proxies.Servers.GetServiceInfoAsync(serviceId);
        if (serviceInfo == null)
        {
            throw new ApiException();
        }

        var provider = await Proxies.Servers.GetProviderAsync(serviceInfo.ProviderId);
        var groupInfo = await Proxies
            .Servers
            .GetResourceGroupAsync(provider.GroupId);

        var serviceInfoUi = serviceInfo.ToServiceInfoEntryUi();
        serviceInfoUi.GroupName = groupInfo.GroupName;
        serviceInfoUi.ProviderName = provider.DisplayName;
        serviceInfoUi.ProviderEditorControl = provider.EditorControl;
        
        // The group name is matched to the enum ignoring case, e.g. "vps" matches a member named
        // Vps; a name with no matching member falls back to Unknown instead of failing.
        serviceInfoUi.ResourceGroup = Enum.TryParse(groupInfo.GroupName, true, out ResourceGroupsUi resGroup)
            ? resGroup
            : ResourceGroupsUi.Unknown;
        
        return serviceInfoUi;
    }

    [HttpPost]
    public async Task DeleteService(int serviceId)
    {
        var result = await Proxies
            .Servers
            .DeleteServiceAsync(serviceId);

        // Errors reported in the result are raised as an ApiException; nothing is returned on
        // success.
        result.ThrowApiExceptionIfError();
    }

    [HttpPost]
    public async Task<Dictionary<string, string>> GetServiceSettings(int serviceId)
    {
        var settingsArray = await Proxies.Servers.GetServiceSettingsAsync(serviceId);

        // Keys are compared ignoring case, so "port" and "Port" from the proxy collapse into one
        // entry, and the later one wins.
        var settings = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (var item in settingsArray)
        {
            settings[item.Key] = item.Value;
        }

        // The dictionary passes through ServiceSettingSecrets.Blank before it reaches the client,
        // which is why UpdateServiceSettings may need to re-read the stored values.
        return ServiceSettingSecrets.Blank(settings);
    }

    [HttpPost]
    public async Task UpdateServiceSettings(int serviceId, Dictionary<string, string> settings)
    {
        try
        {
            // A secret flagged to be kept takes its stored value (the flags are not saved). Each entry
            // becomes "key=value", so {"Port":"21"} is sent as "Port=21".
            var stored = ServiceSettingSecrets.KeepsStoredSecret(settings)
                ? (await Proxies.Servers.GetServiceSettingsAsync(serviceId)).ToDictionary(s => s.Key, s => s.Value, StringComparer.OrdinalIgnoreCase)
                : [];
            // Order matters: ForSave runs on the submitted settings first, then Restore fills from
            // the stored copy. That copy is an empty dictionary when nothing asked to be kept, so
            // no extra read happens in that case, and its lookups ignore key case.
            var settingsArray =
                ServiceSettingSecrets.Restore(ServiceSettingSecrets.ForSave(settings), stored)
                    .Select(s => s.Key + "=" + s.Value)
                    .ToArray();

            // An error in the reply becomes an ApiException, which the filtered catch below
            // intercepts only if its message names a token or server-password failure.
            var result = await Proxies.Servers.UpdateServiceSettingsAsync(serviceId, settingsArray);
            result.ThrowApiExceptionIfError();
        }
        catch (OperationCanceledException)
        {
            // Cancellation is rethrown untouched before the filtered catch, so an aborted request
            // is never reported as a connection error.
            throw;
        }
        catch (Exception ex) when (IsAuthRelatedError(ex))
        {
            // The original exception is dropped and the client sees only this generic text; every
            // other exception propagates unchanged.
            throw new Exception("Service connection error. Check server connectivity and try again.");
        }
    }

    [HttpPost]
    public async Task UpdateService(ServiceInfoEntryUi model)
    {
        try
        {
            // Same error translation as UpdateServiceSettings: the DTO is mapped back to
            // ServiceInfo, and a reply error is raised as ApiException before the filter inspects
            // it.
            var serviceInfo = model.ToServiceInfo();
            var result = await Proxies.Servers.UpdateServiceAsync(serviceInfo);
            result.ThrowApiExceptionIfError();
        }
        catch (OperationCanceledException)
        {
            throw;
        }
        catch (Exception ex) when (IsAuthRelatedError(ex))
        {
            throw new Exception("Service connection error. Check server connectivity and try again.");
        }
    }

    /// <summary>
    /// Classifies an error only by a case-sensitive substring of its own message; inner exceptions
    /// and the exception type are not inspected.
    /// </summary>
    private static bool IsAuthRelatedError(Exception ex)
    {
        return ex.Message.Contains("InvalidTokenException")
               || ex.Message.Contains("InvalidServerPassword");
    }

    [HttpPost]
    public async Task<string[]> InstallService(int serviceId)
    {
        try
        {
            // The proxy's messages are returned as they come. Failures are not thrown but turned
            // into a single-message array, so the client receives them like ordinary output.
            var result = await Proxies.Servers.InstallServiceAsync(serviceId);
            return result;
        }
        catch (OperationCanceledException)
        {
            // Without this clause, the catch-all below would turn a cancelled request into a
            // returned message.
            throw;
        }
        catch (Exception ex)
        {
            // Auth failures get a fixed explanation that notes the settings were saved; any other
            // failure passes its own Message as the only array element.
            var message = IsAuthRelatedError(ex)
                ? "Installation check failed: server connection error. Your settings were saved. Check server connectivity and try saving again."
                : ex.Message;
            return [message];
        }
    }

    [HttpPost]
    public async Task<PhpVersionUi[]> GetPhpExecutablesRegisteredInIis(int serviceId)
    {
        var phpVersions = await Proxies.WebServers.GetAllPhpExeAsync(serviceId);
        // A null reply becomes an empty array, so the client always receives an array.
        return (phpVersions ?? Array.Empty<PhpVersion>()).ToArray<PhpVersion, PhpVersionUi>(WebMapper.ToPhpVersionUi);
    }

    /// <summary>
    /// ToDictionary uses case-sensitive keys and throws if the proxy returns the same key twice.
    /// </summary>
    [HttpPost]
    public async Task<Dictionary<string, string>> GetAppPoolSettings(int serviceId)
        => (await Proxies.Servers.GetAppPoolSettingsAsync(serviceId)).ToDictionary(pool => pool.Key, pool => pool.Value);

    [HttpPost]
    public async Task<bool> CheckFileServicesInstallation(int serviceId)
    {
        var result = await Proxies.OperatingSystems.CheckFileServicesInstallationAsync(serviceId);
        return result;
    }

    [HttpPost]
    public async Task<Dictionary<string, string>> GetFtpSitesForDropdown(int serviceId)
    {
        var ftpSites = await Proxies.FtpServers.GetFtpSitesAsync(serviceId);
        var dropdownList = new Dictionary<string, string>();

        // A null reply or no sites gives an empty dictionary, never null.
        if (ftpSites == null || ftpSites.Length == 0)
        {
            return dropdownList;
        }

        foreach (var item in ftpSites)
        {
            // Sites lacking a name or an id are skipped. The SiteId becomes the key, so two sites
            // with the same id make Add throw.
            if (item.Name != null && item.SiteId != null)
            {
                dropdownList.Add(item.SiteId, item.Name);
            }
        }

        return dropdownList;
    }

    [HttpPost]
    public async Task<Dictionary<string, string>> GetRawServicesByGroupName(int serviceId,
        ResourceGroupsUi resourceGroups)
    {
        // The requested service is loaded first for its ProviderId. Each row then costs another
        // GetServiceInfo of three proxy calls, so a group with 10 services makes 34 proxy calls in
        // all.
        var serviceInfo = await GetServiceInfo(serviceId);
        // The group is passed as the enum's ToString name here, whereas
        // GetServicesByGroupNameForDropdown uses ToStringValue.
        var services = await Proxies.Servers.GetRawServicesByGroupNameAsync(resourceGroups.ToString());

        var result = new Dictionary<string, string>();

        if (services != null && services.Tables.Count > 0)
        {
            foreach (DataRowView dr in services.Tables[0].DefaultView)
            {
                var currentServiceId = (int)dr["ServiceID"];
                var currentServiceInfo = await GetServiceInfo(currentServiceId);
                // Only services of the same provider qualify. The requested service itself and
                // rows with an empty FullServiceName are left out, keys are invariant-culture id
                // strings, and TryAdd keeps the first entry for a repeated id.
                if (currentServiceInfo == null || currentServiceInfo.ProviderId == serviceInfo.ProviderId)
                {
                    var name = dr["FullServiceName"].ToString();
                    if (serviceId != currentServiceId && !string.IsNullOrEmpty(name))
                    {
                        result.TryAdd(currentServiceId.ToString(CultureInfo.InvariantCulture), name);
                    }
                }
            }
        }

        return result;
    }

    [HttpPost]
    public async Task<Dictionary<int, string>> GetServicesByGroupNameForDropdown(ResourceGroupsUi resourceGroups)
    {
        var servicesByGroup = await Proxies.Servers.GetServicesByGroupNameAsync(resourceGroups.ToStringValue());
        var dropdownListByGroup = new Dictionary<int, string>();

        if (servicesByGroup != null && servicesByGroup.Any())
        {
            foreach (var item in servicesByGroup)
            {
                // Dropdown text joins service and server, e.g. service "IIS" on server "web01"
                // shows "IIS (web01)"; a repeated ServiceId makes Add throw.
                dropdownListByGroup.Add(item.ServiceId, item.ServiceName + " (" + item.ServerName + ")");
            }
        }

        return dropdownListByGroup;
    }

    [HttpPost]
    public async Task InstallSbrDll(int exchangesServiceId, string esPath, string apiKey, int logLevel,
        int refreshInterval)
    {
        // All arguments are forwarded as given; nothing is validated here and no result is
        // checked.
        await Proxies.ExchangeServer.InstallSbrDllAsync(exchangesServiceId, esPath, apiKey, logLevel, refreshInterval);
    }

    [HttpPost]
    public async Task<bool> IsSbrInstalled(int serviceId)
    {
        var response = await Proxies.ExchangeServer.IsSbrInstalledAsync(serviceId);
        return response;
    }

    [HttpPost]
    public async Task UninstallSbrDll(int serviceId)
    {
        await Proxies.ExchangeServer.UninstallSbrDllAsync(serviceId);
    }

    [HttpPost]
    public async Task<Dictionary<int, string>> GetEmailSecurityRoutes()
    {
        var result = new Dictionary<int, string>();

        // Routes are requested with the literal argument 0. TryAdd keeps the first name when two
        // routes share an ID.
        var routes = await Proxies.EmailSecurity.GetEmailSecurityRoutesAsync(0);

        foreach (var route in routes)
        {
            result.TryAdd(route.ID, route.Name);
        }

        return result;
    }

    [HttpPost]
    public async Task<ServiceInstalledResultEntryUi> ServiceIsInstalled(int serverId, int providerId)
    {
        // Value and IsSuccess are copied from the result; only the first info message survives, or
        // an empty string when there are none.
        var result = await Proxies.Servers.IsInstalledAsync(serverId, providerId);

        return new ServiceInstalledResultEntryUi
        {
            IsInstalled = result.Value,
            IsSuccess = result.IsSuccess,
            Message = result.InfoMessages.FirstOrDefault() ?? string.Empty
        };
    }
    
    [HttpPost]
    public async Task<int> AddService(AddServiceEntryUi service)
    {
        var serviceInfo = service.ToServiceInfo();
        // An error in the result raises ApiException before the new id is returned.
        var result = await Proxies.Servers.AddServiceAsync(serviceInfo);
        result.ThrowApiExceptionIfError();
        return result;
    }

    [HttpPost]
    public async Task<string> GetResourceGroupName(int groupId)
    {
        var groupInfo = await Proxies.Servers.GetResourceGroupAsync(groupId);
        return groupInfo.GroupName;
    }

    [HttpPost]
    public async Task<List<ProviderInfoUi>> GetProvidersByGroupId(int groupId)
    {
        var providers = await Proxies.Servers.GetProvidersByGroupIdAsync(groupId);
        return WebMapper.ToList(providers, WebMapper.ToProviderInfoUi);
    }

    [HttpPost]
    public async Task<AclTestResultEntryUi[]> GetServiceAcls(int serviceId)
    {
        var aclTestResult = await Proxies.Organizations.CheckServiceAclIssuesAsync(serviceId);
        // One UI entry is produced per ACL test result, in the proxy's order.
        return aclTestResult.ToArray<AclTestResult, AclTestResultEntryUi>(WebMapper.ToAclTestResultEntryUi);
    }

    [HttpPost]
    public async Task FixAcls(int itemId)
    {
        await Proxies.Organizations.FixAclIssuesAsync(itemId);
    }

    [HttpPost]
    public async Task<ServiceOrganizationEntryUi[]> GetOrganizationsByServiceId(int serviceId)
    {
        // Each organization's ACL check runs one after another, so there is one extra proxy call
        // per organization on top of this one.
        var allOrgs = await Proxies.Organizations.GetOrganizationsByServiceIdAsync(serviceId);
        var serviceOrganizations = allOrgs.ToList(WebMapper.ToServiceOrganizationEntryUi);
        if (serviceOrganizations.Any())
        {
            foreach (var serviceOrganization in serviceOrganizations)
            {
                var issues = serviceOrganization.Issues;
                // AddRange extends the list already held by the DTO, so each returned object
                // carries both its mapped issues and its ACL issues.
                issues.AddRange(await AddAclIssues(serviceOrganization.Id));
            }
        }

        return serviceOrganizations.ToArray();
    }
    
    [HttpPost]
    public async Task<Dictionary<string, string>> GetExternalSwitches(int serviceId, string computerName)
    {
        var result = new Dictionary<string, string>();

        // TryAdd keeps the first name when two switches share a SwitchId.
        var switches = await Proxies.VirtualizationServer.GetExternalSwitchesAsync(serviceId, computerName);

        foreach (var item in switches)
        {
            result.TryAdd(item.SwitchId, item.Name);
        }

        return result;
    }

    [HttpPost]
    public async Task UnsetReplicaServer(int serviceId, string remoteServer)
    {
        await Proxies.VirtualizationServer.UnsetReplicaServerAsync(serviceId, remoteServer);
    }

    [HttpPost]
    public async Task<bool> IsReplicaServerExist(int serviceId, string remoteServer)
    {
        var result = await Proxies.VirtualizationServer.GetReplicaServerAsync(serviceId, remoteServer);
        // Any non-null reply counts as existing; its content is not inspected.
        return result != null;
    }

    [HttpPost]
    public async Task<bool> SetReplicaServer(SetReplicaServerUi setReplica)
    {
        // A missing body returns false instead of throwing, the same answer as a failed or null
        // proxy reply.
        if (setReplica == null)
        {
            return false;
        }
        
        var result = await Proxies.VirtualizationServer.SetReplicaServerAsync(
            setReplica.ServiceId,
            setReplica.RemoteServer,
            setReplica.Thumbprint,
            setReplica.StoragePath);
        
        return result != null && result.IsSuccess;
    }
    
    [HttpPost]
    public async Task<Dictionary<string, string>> GetCertificates(int serviceId, string remoteServer)
    {
        var result = new Dictionary<string, string>();
        // Keyed by certificate title, with the thumbprint as value; two certificates sharing a
        // title make Add throw.
        var certificates = await Proxies.VirtualizationServer.GetCertificatesAsync(serviceId, remoteServer);

        foreach (var certificate in certificates)
        {
            result.Add(certificate.Title, certificate.Thumbprint);
        }
        
        return result;
    }

    [HttpPost]
    public async Task<Dictionary<string, string>> GetPortProfiles(int serviceId)
    {
        var result = new Dictionary<string, string>();
        // Port profile Id maps to Name; a repeated Id makes Add throw.
        var portProfiles = await Proxies.VirtualizationServer.GetPortProfilesAsync(serviceId);
        
        foreach (var portProfile in portProfiles)
        {
            result.Add(portProfile.Id, portProfile.Name);
        }
        
        return result;
    }

    [HttpPost]
    public async Task<bool> ConnectToScmmServer(int serviceId, string serverName)
    {
        var result = await Proxies.VirtualizationServer.ConnectToScmmServerAsync(serviceId, serverName);
        return result;
    }

    [HttpPost]
    public async Task<bool> TestRenvedorPbxConnection(int serviceId, string serverUrl, string apiKey, bool useExistingApiKey)
    {
        // With useExistingApiKey set, an empty string replaces the typed key, so a submitted key
        // is never forwarded and only the flag travels with the request.
        var result = await Proxies.RenvedorPbx.TestRenvedorPbxConnectionAsync(
            serviceId, 
            serverUrl, 
            useExistingApiKey ? string.Empty : apiKey, 
            useExistingApiKey);
        return result;
    }

    [HttpPost]
    public async Task<bool> TestEmailSecurityConnection(int serviceId, string schema, string url, string user, string password, bool useExistingPassword)
    {
        // With useExistingPassword set, an empty string replaces the typed password, so only the
        // flag and the other connection fields are forwarded.
        var result = await Proxies.EmailSecurity.TestConnectionAsync(
            serviceId,
            schema,
            url,
            user,
            useExistingPassword ? string.Empty : password,
            useExistingPassword);
        return result;
    }

    [HttpPost]
    public async Task<ScheduleInfoEntryUi> GetScheduleInfoEntry(int serviceId)
    {
        // Finds the schedule by the service's server name; a missing schedule is handed to
        // ToScheduleInfoEntryUi as null.
        var scheduleInfo = await GetScheduleInfo(serviceId);
        return scheduleInfo.ToScheduleInfoEntryUi();
    }

    [HttpPost]
    public async Task DeleteScheduleTask(int taskId)
    {
        await Proxies.Scheduler.DeleteScheduleAsync(taskId);
    }

    [HttpPost]
    public async Task UpdateScheduleTask(ScheduleInfoEntryUi scheduleInfoEntry, int serviceId)
    {
        // Only an existing schedule is updated. When none matches, the call returns silently and
        // nothing is created.
        var scheduleInfo = await GetScheduleInfo(serviceId);
        if (scheduleInfo == null)
        {
            return;
        }

        MapScheduleInfoFields(scheduleInfoEntry, scheduleInfo, serviceId);
        await Proxies.Scheduler.UpdateScheduleAsync(scheduleInfo);
    }

    [HttpPost]
    public async Task WriteAuditLogInfo(string source, string taskName, int serviceId)
    {
        // The third audit field is always empty, and the service id is sent as an
        // invariant-culture string, e.g. 42 becomes "42".
        await Proxies.AuditLog.WriteInfoAsync(source, taskName, string.Empty,
            serviceId.ToString(CultureInfo.InvariantCulture));
    }

    [HttpPost]
    public async Task<List<ServicePamShadowGroupEntryUi>> GetServicePamShadowGroups(int serviceId)
    {
        var result = await Proxies.Servers.GetServicePAMShadowGroupsAsync(serviceId);
        return result.ToList(WebMapper.ToServicePamShadowGroupEntryUi);
    }

    [HttpPost]
    public async Task UpdateServicePamShadowGroups(int serviceId,
        IList<ServicePamShadowGroupEntryUi> shadowGroups)
    {
        // Each entry is mapped back to the service-side shadow group type, and the whole array is
        // sent in one call.
        var shadowGroupsArray = shadowGroups.ToArray(WebMapper.ToServicePAMShadowGroup);
        await Proxies.Servers.UpdateServicePAMShadowGroupsAsync(serviceId, shadowGroupsArray);
    }
    private async Task<ScheduleInfo?> GetScheduleInfo(int serviceId)
    {
        // The name is derived first because matching needs both the task id and this per-server
        // name.
        var taskName = await GetScheduleTaskName(serviceId);

        var userInfo = await _authorizedUser.GetUser();
        var schedules = await Proxies.Scheduler.GetSchedulesAsync(userInfo.Id);
        // Only the first table is read. Both columns must match exactly, including case, since the
        // InvariantCulture comparison is case-sensitive. The first matching row wins, and its
        // ScheduleID is fetched in full.
        foreach (DataRow dr in schedules.Tables[0].Rows)
        {
            if (string.Equals((string)dr["TaskID"], DefaultScheduleTaskId, StringComparison.InvariantCulture)
                && string.Equals((string)dr["ScheduleName"], taskName, StringComparison.InvariantCulture))
            {
                var result = await Proxies.Scheduler.GetScheduleAsync((int)dr["ScheduleID"]);
                return result;
            }
        }

        // Null means the current user has no antivirus scan schedule under this server's name.
        return null;
    }

    private async Task<string> GetScheduleTaskName(int serviceId)
    {
        // Costs three proxy calls through GetServiceInfo just to obtain ServerName.
        var serviceInfo = await GetServiceInfo(serviceId);
        return string.Format(CultureInfo.InvariantCulture, _scheduleNamePattern, serviceInfo.ServerName);
    }

    private static void MapScheduleInfoFields(ScheduleInfoEntryUi scheduleInfoEntry, ScheduleInfo scheduleInfo,
        int serviceId)
    {
        scheduleInfo.Enabled = scheduleInfoEntry.Enabled;
        scheduleInfo.ScheduleTypeId = scheduleInfoEntry.ScheduleTypeId;
        scheduleInfo.FromTime = scheduleInfoEntry.FromTime;
        scheduleInfo.ToTime = scheduleInfoEntry.ToTime;
        scheduleInfo.Interval = scheduleInfoEntry.Interval;
        scheduleInfo.StartTime = scheduleInfoEntry.StartTime;
        // The UI sends a day number and the schedule stores one flag bit: 1 gives 1, and 3 gives
        // 1<<2 = 4, so exactly one weekday is set.
        scheduleInfo.WeekDays = (ScheduleWeekDays)(1 << (scheduleInfoEntry.WeekDays - 1));
        scheduleInfo.MonthDay = scheduleInfoEntry.MonthDay;

        // The parameter list is replaced outright with a single SERVICE_ID entry, so no other
        // parameters the schedule held are kept.
        scheduleInfo.Parameters =
        [
            new ScheduleTaskParameterInfo
            {
                TaskId = DefaultScheduleTaskId,
                DataType = ScheduleTaskParameterType.Integer,
                ParameterId = "SERVICE_ID",
                ParameterValue = serviceId.ToString(CultureInfo.InvariantCulture)
            }
        ];
    }

    /// <summary>
    /// Returns the organization's ACL issues mapped to the UI enum; the caller does the appending.
    /// </summary>
    private async Task<List<AclTestIssues>> AddAclIssues(int organizationId)
    {
        try
        {
            var aclIssues = await Proxies.Organizations.CheckAclIssuesAsync(organizationId);
            return aclIssues.Issues.ToList(x => x.MapEnum<AclTestIssues>());
        }
        catch (Exception)
        {
            // Any failure collapses into one InternalError entry, so a single broken organization
            // does not fail the whole list.
            return [AclTestIssues.InternalError];
        }
    }
    #region Replica Services

    [HttpPost]
    public async Task<Dictionary<string, string>> GetReplicaServices(int serviceId)
    {
        var serviceInfo = await GetServiceInfo(serviceId);
        // The VPS group name is fixed here, unlike GetRawServicesByGroupName, which takes the
        // group from the caller. Each row costs three proxy calls for GetServiceInfo, plus one for
        // its settings when the provider matches.
        var allServicesInGroup = await Proxies.Servers.GetRawServicesByGroupNameAsync("VPS");

        var result = new Dictionary<string, string>();
        foreach (DataRowView dr in allServicesInGroup.Tables[0].DefaultView)
        {
            var currentServiceId = (int)dr["ServiceID"];
            var currentServiceInfo = await GetServiceInfo(currentServiceId);
            if (currentServiceInfo != null && currentServiceInfo.ProviderId == serviceInfo.ProviderId)
            {
                // GetServiceSettings blanks secret values, but ReplicaMode is still read as plain
                // text. The mode is compared by its enum name, as the Hyper-V settings editor stores it ("ReplicaServer").
                var serviceReplicaSettings = await GetServiceSettings(currentServiceId);
                if (serviceReplicaSettings.TryGetValue("ReplicaMode", out var replicaMode))
                {
                    if (replicaMode == ReplicaMode.ReplicaServer.ToString())
                    {
                        var name = dr["FullServiceName"].ToString();
                        if (!string.IsNullOrEmpty(name))
                        {
                            // Add throws if the same ServiceID appears in two qualifying rows.
                            result.Add(currentServiceId.ToString(CultureInfo.InvariantCulture), name);
                        }
                    }
                }
            }
        }

        return result;
    }

    [HttpPost]
    public async Task<Dictionary<int, string>> GetAzureConnectedOrganizations()
    {
        var result = await Proxies.RDS.GetAzureConnectedOrganizationsForDropdownAsync();
        return result;
    }

    [HttpPost]
    public async Task<CertificateEntryUi?> GetRdsCertificateByServiceId(int serviceId)
    {
        var certificate = await Proxies.RDS.GetRdsCertificateByServiceIdAsync(serviceId);
        // No certificate, an Id of 0, or a null IssuedBy all yield null, so the client treats them
        // alike.
        if (certificate == null || certificate.Id == 0 || certificate.IssuedBy == null)
        {
            return null;
        }

        // Attribute prefixes are stripped by plain text replacement, e.g. "CN=Example CA,
        // O=Example, C=US" becomes "Example CA, Example, US". ExpiryDate uses the server's current
        // culture for its long date and stays null when absent.
        var certificateEntryUi = new CertificateEntryUi
        {
            Id = certificate.Id,
            ServiceId = certificate.ServiceId,
            FileName = certificate.FileName,
            IssuedBy = certificate.IssuedBy.Replace("CN=", "", StringComparison.InvariantCulture)
                .Replace("OU=", "", StringComparison.InvariantCulture)
                .Replace("O=", "", StringComparison.InvariantCulture)
                .Replace("L=", "", StringComparison.InvariantCulture)
                .Replace("S=", "", StringComparison.InvariantCulture)
                .Replace("C=", "", StringComparison.InvariantCulture),
            ExpiryDate = certificate.ExpiryDate?.ToLongDateString(),
            SanName = certificate.SubjectName?.Replace("CN=", "", StringComparison.InvariantCulture)
        };

        return certificateEntryUi;
    }

    [HttpPost]
    public async Task AddRdsCertificate(CertificateEntryUi certificateEntry)
    {
        // The DTO is mapped to the RDS certificate type and added; the outcome is not checked
        // here.
        var certificate = certificateEntry.ToRdsCertificate();

        await Proxies.RDS.AddRdsCertificateAsync(certificate);
    }
    #endregion
    #region Storage Spaces

    [HttpPost]
    public async Task<bool> TestRemoteConnection(int serviceId, string clusterName)
    {
        var result = await Proxies.ElraLia.TestRemoteConnectionAsync(serviceId, clusterName);
        return result;
    }

    [HttpPost]
    public async Task<bool> TestPoolName(int serviceId, string clusterName, string poolName)
    {
        var result = await Proxies.ElraLia.TestPoolNameAsync(serviceId, clusterName, poolName);
        return result;
    }
    #endregion
    #region Web Statistics

    [HttpPost]
    public async Task<Dictionary<int, string>> GetStatisticsServersForDropdown(int serviceId)
    {
        // Declared outside the try, so servers added before a failure are still returned.
        var result = new Dictionary<int, string>();
        try
        {
            var servers = await Proxies.StatisticsServers.GetServersAsync(serviceId);

            if (servers != null)
            {
                foreach (var server in servers)
                {
                    result.Add(server.ServerId, server.Name);
                }
            }
        }
        catch (Exception e)
        {
            // A failure is written to the audit log as an error with the full exception text and
            // then swallowed; the caller receives the dictionary as filled so far, possibly empty.
            await Proxies.Auth.WriteAuditLogAsync(
                AuditLogSeverity.Error,
                AuditLogSource.Default,
                nameof(GetStatisticsServersForDropdown), null, e.ToString());
        }

        return result;
    }
    #endregion

    [HttpPost]
    public async Task<List<ServerGroupServicesEntryUi>> GetServerGroupServices(int serverId)
    {
        // The reply holds two tables: groups in the first and services in the second, tied by the
        // group id column.
        var result = await Proxies.Servers.GetRawServicesByServerIdAsync(serverId);

        var serverGroups = new List<ServerGroupServicesEntryUi>();

        foreach (DataRowView item in result.Tables[0].DefaultView)
        {
            var group = new ServerGroupServicesEntryUi
            {
                GroupId = (int)item["GroupID"],
                GroupName = (string)item["GroupName"]
            };

            // The second table is rescanned for every group, so work grows with groups times
            // services; within each group, services come out sorted by name.
            var groupServices = result
                .Tables[1]
                .Rows
                .Cast<DataRow>()
                .Where(r => (int)r["GroupId"] == group.GroupId)
                .OrderBy(r => (string)r["ServiceName"]);

            foreach (var serviceItem in groupServices)
            {
                group.Services.Add((int)serviceItem["ServiceID"], (string)serviceItem["ServiceName"]);
            }

            serverGroups.Add(group);
        }
        
        // Groups are sorted by name only at the end, after each group's services are filled.
        return serverGroups
            .OrderBy(g => g.GroupName)
            .ToList();
    }

    [HttpPost]
    public async Task<bool> IsFileServer(int serviceId, string clusterName, string fileServerName)
    {
        var result = await  Proxies.ElraLia.IsFileServerAsync(serviceId, clusterName, fileServerName);
        return result;
    }
    
    [HttpPost]
    public async Task<int?> GetOrganizationPackageId(string organizationId)
    {
        var org = await Proxies.Organizations.GetOrganizationByIdAsync(organizationId);
        // Null when no organization matches the id.
        return org?.PackageId;
    }
}
