using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Reflection;
using Microsoft.EntityFrameworkCore;
using TalleRex.Base.Core.Web;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Packages;
using TalleRex.EnterpriseServer.Code.Tasks;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.ResultObjects;

namespace TalleRex.EnterpriseServer.Code.Servers;

/// <summary>
/// Servers, services and their providers, over the context; work on a host goes to its Core.Server through
/// <see cref="ServiceProxyFactory"/>. Split over partial files by area (IP addresses, domains and DNS). Changes are
/// the administrator's; they answer the negative codes below, which the portal turns into API errors.
/// </summary>
public partial class ServerController : IServerController
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly Tasks.ITaskManager _taskManager;
    private readonly Packages.IPackageController _packages;
    // The web service (which takes this service in turn), reached when a domain is added with its web site.
    private readonly IServiceProvider? _services;

    public const int ErrorAccessDenied = -55;
    public const int ErrorServerNotFound = -700;
    /// <summary>Core.Server could not be reached at the URL (down, wrong address or port).</summary>
    public const int ErrorServerUnavailable = -701;
    /// <summary>Core.Server answered 401: the password is not the one it is set up with.</summary>
    public const int ErrorServerWrongPassword = -702;
    public const int ErrorServerHasServices = -703;
    public const int ErrorServiceNotFound = -704;
    public const int ErrorServiceInUse = -705;
    public const int ErrorServerNameEmpty = -706;
    public const int ErrorServerUrlEmpty = -707;
    public const int ErrorProviderNotFound = -708;
    public const int ErrorClusterHasServices = -709;
    public const int ErrorServerNameExists = -710;

    private const string TaskSource = "SERVER";

    public ServerController(EnterpriseServerContext db, SecurityContext security, ITaskManager taskManager,
        IPackageController packages, IServiceProvider? services = null)
    {
        _services = services;
        _db = db;
        _security = security;
        _taskManager = taskManager;
        _packages = packages;
    }

    private bool IsAdmin => _security.IsAdministrator;

    private void DemandAdmin()
    {
        if (!IsAdmin)
            throw new UnauthorizedAccessException("Only an administrator manages servers and services.");
    }

    // ---------------------------------------------------------------- servers

    public List<ServerInfo> GetAllServers()
    {
        DemandAdmin();
        return ReadServers(_db.Servers);
    }

    public DataSet GetRawAllServers() => ToDataSet(GetAllServers().Select(ServerRow));

    /// <summary>The servers that run a Core.Server (the virtual ones are listed apart).</summary>
    public List<ServerInfo> GetServers()
    {
        DemandAdmin();
        return ReadServers(_db.Servers.Where(s => !s.VirtualServer));
    }

    /// <summary>The servers, and in a second table their services (the servers list shows each server's services).</summary>
    public DataSet GetRawServers()
    {
        var servers = GetServers();
        var ids = servers.Select(s => s.ServerId).ToList();
        return WithTable(ToDataSet(servers.Select(ServerRow)), "Services", ServiceRows(_db.Services.Where(s => ids.Contains(s.ServerID))));
    }

    public DataSet GetRawServersWithInfo() => ToDataSet(GetServers().Select(s => new
    {
        ServerID = s.ServerId, s.ServerName, ServerUrl = s.ServerUrl, s.Comments, s.VirtualServer, s.ServicesNumber,
        s.Version, s.OSVersion, s.IsWindows, s.Status, s.Availability, s.CreatedAt, s.LastModifiedAt,
    }));

    public List<string> GetSupportedProviders() =>
        _db.Providers.OrderBy(p => p.ProviderName).Select(p => p.ProviderName!).Where(n => n != null).ToList();

    public ServerInfo GetServerShortDetails(int serverId)
    {
        var server = _db.Servers.AsNoTracking().FirstOrDefault(s => s.ServerID == serverId);
        return server == null ? null! : new ServerInfo
        {
            ServerId = server.ServerID, ServerName = server.ServerName, Comments = server.Comments,
            VirtualServer = server.VirtualServer, InstantDomainAlias = server.InstantDomainAlias,
        };
    }

    public ServerInfo GetServerById(int serverId)
    {
        DemandAdmin();
        var server = _db.Servers.AsNoTracking().FirstOrDefault(s => s.ServerID == serverId);
        return server == null ? null! : ToServerInfo(server, ServicesCount(serverId));
    }

    public ServerInfo GetServerByName(string serverName)
    {
        DemandAdmin();
        var server = _db.Servers.AsNoTracking().FirstOrDefault(s => s.ServerName == serverName);
        return server == null ? null! : ToServerInfo(server, ServicesCount(server.ServerID));
    }

    /// <summary>
    /// Reads the server's version and state from its Core.Server and keeps them on the record; an unreachable
    /// server or a refused password is recorded as such rather than thrown.
    /// </summary>
    public void CheckHealth(int serverId)
    {
        DemandAdmin();
        var server = _db.Servers.FirstOrDefault(s => s.ServerID == serverId);
        if (server == null || server.VirtualServer || string.IsNullOrEmpty(server.ServerUrl))
            return;
        var code = CheckServerAvailable(server.ServerUrl, server.Password ?? "");
        server.Availability = code == 0 ? "Available" : code == ErrorServerWrongPassword ? "WrongPassword" : "Unavailable";
        server.Status = code == 0 ? "OK" : "Error";
        if (code == 0)
        {
            try
            {
                var proxy = ServiceProxyFactory.GetServerProxy<AutoDiscoveryProxy>(_db, serverId);
                server.Version = proxy.GetServerVersion();
                var info = proxy.GetServerInfo();
                if (info != null)
                {
                    server.OSVersion = info.OSName;
                    server.IsWindows = info.Platform.ToString().Contains("Windows", StringComparison.OrdinalIgnoreCase);
                }
            }
            catch (Exception ex)
            {
                server.Status = "Error";
                _taskManager.WriteWarning(TaskSource, "CHECK_HEALTH", server.ServerName ?? "", ex.Message, "");
            }
        }
        server.LastModifiedAt = DateTime.UtcNow;
        _db.SaveChanges();
    }

    public int UpdateHostsEntry(int serverId, string oldEntry, string newEntry) =>
        OnServerOs(serverId, p => p.UpdateHostsEntry(oldEntry, newEntry));

    public int AddHostsEntry(int serverId, string entry) => OnServerOs(serverId, p => p.AddHostsEntry(entry));

    public int RemoveHostsEntry(int serverId, string entry) => OnServerOs(serverId, p => p.RemoveHostsEntry(entry));

    /// <summary>
    /// Adds a server. A real one must answer at its URL with the password (the Add server page shows the code
    /// otherwise); with auto-discovery, a service is added for each catalogue provider that it reports installed.
    /// </summary>
    public int AddServer(ServerInfo server, bool autoDiscovery)
    {
        if (!IsAdmin)
            return ErrorAccessDenied;
        if (string.IsNullOrWhiteSpace(server.ServerName))
            return ErrorServerNameEmpty;
        if (_db.Servers.Any(s => s.ServerName == server.ServerName))
            return ErrorServerNameExists;
        if (!server.VirtualServer)
        {
            if (string.IsNullOrWhiteSpace(server.ServerUrl))
                return ErrorServerUrlEmpty;
            var code = CheckServerAvailable(server.ServerUrl, server.Password ?? "");
            if (code < 0)
                return code;
        }

        var entity = new ServersEntity { CreatedAt = DateTime.UtcNow };
        Apply(entity, server);
        entity.VirtualServer = server.VirtualServer;
        entity.ServerUrl = server.VirtualServer ? null : server.ServerUrl.Trim();
        entity.Password = server.VirtualServer ? null : server.Password ?? "";
        entity.ADPassword = server.ADPassword;
        entity.ServicePassword = server.ServicePassword;
        entity.Availability = server.VirtualServer ? null : "Available";
        _db.Servers.Add(entity);
        _db.SaveChanges();
        _taskManager.WriteInfo(TaskSource, "ADD", entity.ServerName ?? "", $"ServerID={entity.ServerID}");

        if (!server.VirtualServer)
        {
            TryReadVersion(entity);
            if (autoDiscovery)
                DiscoverServices(entity);
        }
        return entity.ServerID;
    }

    /// <summary>
    /// 0 when Core.Server at the URL accepts the password; <see cref="ErrorServerWrongPassword"/> when it refuses
    /// it, <see cref="ErrorServerUnavailable"/> when it can't be reached. A malformed URL throws ("Invalid URI"),
    /// which the Add server page words itself.
    /// </summary>
    public int CheckServerAvailable(string serverUrl, string password)
    {
        if (string.IsNullOrWhiteSpace(serverUrl))
            return ErrorServerUrlEmpty;
        var proxy = ServiceProxyFactory.Create<AutoDiscoveryProxy>(serverUrl.Trim(), password ?? "");
        try
        {
            proxy.AuthenticationCheck();
            return 0;
        }
        catch (Exception ex) when (ex.Message.Contains("InvalidTokenException", StringComparison.Ordinal)
            || ex.Message.Contains("InvalidServerPassword", StringComparison.Ordinal))
        {
            return ErrorServerWrongPassword;
        }
        catch (Exception)
        {
            return ErrorServerUnavailable;
        }
    }

    public int UpdateServer(ServerInfo server)
    {
        if (!IsAdmin)
            return ErrorAccessDenied;
        var entity = _db.Servers.FirstOrDefault(s => s.ServerID == server.ServerId);
        if (entity == null)
            return ErrorServerNotFound;
        if (string.IsNullOrWhiteSpace(server.ServerName))
            return ErrorServerNameEmpty;
        if (_db.Servers.Any(s => s.ServerName == server.ServerName && s.ServerID != server.ServerId))
            return ErrorServerNameExists;
        Apply(entity, server);
        if (!entity.VirtualServer && !string.IsNullOrWhiteSpace(server.ServerUrl))
            entity.ServerUrl = server.ServerUrl.Trim();
        entity.LastModifiedAt = DateTime.UtcNow;
        _db.SaveChanges();
        return 0;
    }

    /// <summary>The new password is kept only when the server accepts it.</summary>
    public int UpdateServerConnectionPassword(int serverId, string password)
    {
        if (!IsAdmin)
            return ErrorAccessDenied;
        var entity = _db.Servers.FirstOrDefault(s => s.ServerID == serverId);
        if (entity == null)
            return ErrorServerNotFound;
        if (!entity.VirtualServer && !string.IsNullOrEmpty(entity.ServerUrl))
        {
            var code = CheckServerAvailable(entity.ServerUrl, password ?? "");
            if (code < 0)
                return code;
        }
        entity.Password = password ?? "";
        entity.LastModifiedAt = DateTime.UtcNow;
        _db.SaveChanges();
        return 0;
    }

    public int UpdateServerADPassword(int serverId, string adPassword)
    {
        if (!IsAdmin)
            return ErrorAccessDenied;
        var entity = _db.Servers.FirstOrDefault(s => s.ServerID == serverId);
        if (entity == null)
            return ErrorServerNotFound;
        entity.ADPassword = adPassword;
        entity.LastModifiedAt = DateTime.UtcNow;
        _db.SaveChanges();
        return 0;
    }

    /// <summary>A server that still has services (or is a virtual server's member through them) is kept.</summary>
    public int DeleteServer(int serverId)
    {
        if (!IsAdmin)
            return ErrorAccessDenied;
        var entity = _db.Servers.FirstOrDefault(s => s.ServerID == serverId);
        if (entity == null)
            return ErrorServerNotFound;
        if (_db.Services.Any(s => s.ServerID == serverId))
            return ErrorServerHasServices;
        _db.VirtualServices.RemoveRange(_db.VirtualServices.Where(v => v.ServerID == serverId));
        _db.VirtualGroups.RemoveRange(_db.VirtualGroups.Where(v => v.ServerID == serverId));
        _db.Servers.Remove(entity);
        _db.SaveChanges();
        _taskManager.WriteInfo(TaskSource, "DELETE", entity.ServerName ?? "", $"ServerID={serverId}");
        return 0;
    }

    /// <summary>Starts Core.Server's own upgrade (it runs in the background there) and reads its version.</summary>
    public int UpgradeServer(int serverId)
    {
        if (!IsAdmin)
            return ErrorAccessDenied;
        var entity = _db.Servers.FirstOrDefault(s => s.ServerID == serverId);
        if (entity == null)
            return ErrorServerNotFound;
        try
        {
            ServiceProxyFactory.GetServerProxy<ServiceProviderProxy>(_db, serverId).UpgradeServer();
        }
        catch (Exception ex)
        {
            _taskManager.WriteWarning(TaskSource, "UPGRADE", entity.ServerName ?? "", ex.Message, "");
            return ErrorServerUnavailable;
        }
        TryReadVersion(entity);
        return 0;
    }

    public string GetServerVersion(int serverId)
    {
        DemandAdmin();
        return ServiceProxyFactory.GetServerProxy<AutoDiscoveryProxy>(_db, serverId).GetServerVersion();
    }

    public ServerConnectionInfoInstance GetServerConnectionInfo(int serverId)
    {
        DemandAdmin();
        return ServiceProxyFactory.GetServerProxy<AutoDiscoveryProxy>(_db, serverId).GetServerInfo();
    }

    /// <summary>Nothing is cached here (every read goes to the context); the tracked entities are let go.</summary>
    public void ResetCache() => _db.ChangeTracker.Clear();

    // ---------------------------------------------------------------- virtual servers

    public int AddVirtualServer(ServerInfo server, bool autoDiscovery)
    {
        server.VirtualServer = true;
        return AddServer(server, false);
    }

    public ServerInfo GetVirtualServerById(int serverId)
    {
        var server = GetServerById(serverId);
        return server != null && server.VirtualServer ? server : null!;
    }

    public int UpdateVirtualServer(ServerInfo server)
    {
        if (_db.Servers.Any(s => s.ServerID == server.ServerId && !s.VirtualServer))
            return ErrorServerNotFound;
        return UpdateServer(server);
    }

    public int DeleteVirtualServer(int serverId)
    {
        if (!IsAdmin)
            return ErrorAccessDenied;
        if (!_db.Servers.Any(s => s.ServerID == serverId && s.VirtualServer))
            return ErrorServerNotFound;
        if (_db.Packages.Any(p => p.ServerID == serverId))
            return ErrorServiceInUse;
        return DeleteServer(serverId);
    }

    public DataSet GetVirtualServers() => ToDataSet(GetVirtualServersList().Select(ServerRow));

    public List<ServerInfo> GetVirtualServersList()
    {
        DemandAdmin();
        return ReadServers(_db.Servers.Where(s => s.VirtualServer));
    }

    /// <summary>The services of real servers that the virtual server doesn't hold yet: the servers, then their services.</summary>
    public DataSet GetAvailableVirtualServices(int serverId)
    {
        DemandAdmin();
        var held = _db.VirtualServices.Where(v => v.ServerID == serverId).Select(v => v.ServiceID);
        var services = ReadServices(_db.Services.Where(s => !held.Contains(s.ServiceID) && s.ServerID != serverId));
        var serverIds = services.Select(s => s.ServerId).Distinct().ToList();
        return WithTable(ToDataSet(ReadServers(_db.Servers.Where(s => serverIds.Contains(s.ServerID))).Select(ServerRow)),
            "Services", services.Select(ServiceRow));
    }

    /// <summary>The resource groups with the virtual server's distribution of each, then the services it holds.</summary>
    public DataSet GetVirtualServices(int serverId)
    {
        DemandAdmin();
        var held = _db.VirtualServices.Where(v => v.ServerID == serverId).Select(v => v.ServiceID);
        var groupOfProvider = _db.Providers.ToDictionary(p => p.ProviderID, p => p.GroupID);
        var groups = (from g in _db.ResourceGroups
                      join vg in _db.VirtualGroups.Where(v => v.ServerID == serverId) on g.GroupID equals vg.GroupID into vgs
                      from vg in vgs.DefaultIfEmpty()
                      orderby g.GroupOrder
                      select new
                      {
                          GroupID = g.GroupID, g.GroupName,
                          DistributionType = vg == null ? 0 : vg.DistributionType ?? 0,
                          BindDistributionToPrimary = vg != null && vg.BindDistributionToPrimary == true,
                          IsClusterGroup = vg != null && vg.IsClusterGroup == true,
                      }).ToList();
        return WithTable(ToDataSet(groups), "Services", ReadServices(_db.Services.Where(s => held.Contains(s.ServiceID)))
            .Select(s => new { GroupID = groupOfProvider.GetValueOrDefault(s.ProviderId), ServiceID = s.ServiceId, s.ServiceName, s.ServerName, ServerID = s.ServerId }));
    }

    /// <summary>The data set with the rows added as a second table.</summary>
    private static DataSet WithTable<T>(DataSet ds, string name, IEnumerable<T> rows)
    {
        var table = ToDataSet(rows).Tables[0].Copy();
        table.TableName = name;
        ds.Tables.Add(table);
        return ds;
    }

    public int AddVirtualServices(int serverId, int[] ids)
    {
        if (!IsAdmin)
            return ErrorAccessDenied;
        if (!_db.Servers.Any(s => s.ServerID == serverId && s.VirtualServer))
            return ErrorServerNotFound;
        var held = _db.VirtualServices.Where(v => v.ServerID == serverId).Select(v => v.ServiceID).ToHashSet();
        foreach (var id in (ids ?? []).Distinct().Where(id => !held.Contains(id) && _db.Services.Any(s => s.ServiceID == id)))
            _db.VirtualServices.Add(new VirtualServicesEntity { ServerID = serverId, ServiceID = id });
        _db.SaveChanges();
        return 0;
    }

    public int DeleteVirtualServices(int serverId, int[] ids)
    {
        if (!IsAdmin)
            return ErrorAccessDenied;
        var list = ids ?? [];
        _db.VirtualServices.RemoveRange(_db.VirtualServices.Where(v => v.ServerID == serverId && list.Contains(v.ServiceID)));
        _db.SaveChanges();
        return 0;
    }

    /// <summary>Replaces the virtual server's group distribution settings with the given ones.</summary>
    public int UpdateVirtualGroups(int serverId, VirtualGroupInfo[] groups)
    {
        if (!IsAdmin)
            return ErrorAccessDenied;
        if (!_db.Servers.Any(s => s.ServerID == serverId))
            return ErrorServerNotFound;
        _db.VirtualGroups.RemoveRange(_db.VirtualGroups.Where(v => v.ServerID == serverId));
        foreach (var g in groups ?? [])
            _db.VirtualGroups.Add(new VirtualGroupsEntity
            {
                ServerID = serverId, GroupID = g.GroupId, DistributionType = g.DistributionType,
                BindDistributionToPrimary = g.BindDistributionToPrimary, IsClusterGroup = g.IsClusterGroup,
            });
        _db.SaveChanges();
        return 0;
    }

    // ---------------------------------------------------------------- services

    /// <summary>
    /// The server's page: the resource groups shown (GroupID, GroupName), each with its add-service action, then the
    /// server's services with their group (Services: GroupID, ServiceID, ServiceName).
    /// </summary>
    public DataSet GetRawServicesByServerId(int serverId)
    {
        var providerGroups = _db.Providers.ToDictionary(p => p.ProviderID, p => p.GroupID);
        var groups = _db.ResourceGroups.Where(g => g.ShowGroup).OrderBy(g => g.GroupOrder).Select(g => new { g.GroupID, g.GroupName }).ToList();
        return WithTable(ToDataSet(groups), "Services", GetServicesByServerId(serverId)
            .Select(s => new { GroupID = providerGroups.GetValueOrDefault(s.ProviderId), ServiceID = s.ServiceId, s.ServiceName }));
    }

    public List<ServiceInfo> GetServicesByServerId(int serverId)
    {
        DemandAdmin();
        return ReadServices(_db.Services.Where(s => s.ServerID == serverId));
    }

    public List<ServiceInfo> GetServicesByServerIdGroupName(int serverId, string groupName) =>
        GetServicesByServerId(serverId).Where(s => s.GroupName == groupName).ToList();

    public DataSet GetRawServicesByGroupId(int groupId)
    {
        DemandAdmin();
        var providerIds = _db.Providers.Where(p => p.GroupID == groupId).Select(p => (int?)p.ProviderID);
        return ToDataSet(ReadServices(_db.Services.Where(s => providerIds.Contains(s.ProviderID))).Select(ServiceRow));
    }

    public DataSet GetRawServicesByGroupName(string groupName)
    {
        DemandAdmin();
        return ToDataSet(GetServicesByGroupName(groupName).Select(ServiceRow));
    }

    /// <summary>
    /// Any signed-in user: a customer's own details page names the provider of the DNS service
    /// (the portal's TalleRexPoliciesController.GetDnsCredentialsInfo).
    /// </summary>
    public List<ServiceInfo> GetServicesByGroupName(string groupName)
    {
        if (!_security.IsAuthenticated)
            throw new UnauthorizedAccessException("Sign in to read the services of a resource group.");
        // The portal asks for the Hyper-V services as "VPS", filed under the seeded group's name.
        var names = Virtualization.VirtualizationServerController.VpsGroups.Contains(groupName) ? Virtualization.VirtualizationServerController.VpsGroups : [groupName];
        var providerIds = from p in _db.Providers
                          join g in _db.ResourceGroups on p.GroupID equals g.GroupID
                          where names.Contains(g.GroupName)
                          select (int?)p.ProviderID;
        return ReadServices(_db.Services.Where(s => providerIds.Contains(s.ProviderID)));
    }

    public bool CheckServiceExists(string groupName) =>
        (from s in _db.Services
         join p in _db.Providers on s.ProviderID equals p.ProviderID
         join g in _db.ResourceGroups on p.GroupID equals g.GroupID
         where g.GroupName == groupName
         select s.ServiceID).Any();

    public ServiceInfo GetServiceInfo(int serviceId) =>
        ReadServices(_db.Services.Where(s => s.ServiceID == serviceId)).FirstOrDefault()!;

    /// <summary>
    /// Adds a service of a catalogue provider on a server, named after the provider's group when no name is given;
    /// its first settings are the provider's defaults as its Core.Server reports them.
    /// </summary>
    public int AddService(ServiceInfo service)
    {
        if (!IsAdmin)
            return ErrorAccessDenied;
        var server = _db.Servers.FirstOrDefault(s => s.ServerID == service.ServerId);
        if (server == null)
            return ErrorServerNotFound;
        var provider = _db.Providers.FirstOrDefault(p => p.ProviderID == service.ProviderId);
        if (provider == null)
            return ErrorProviderNotFound;
        var groupName = _db.ResourceGroups.Where(g => g.GroupID == provider.GroupID).Select(g => g.GroupName).FirstOrDefault();

        var entity = new ServicesEntity
        {
            ServerID = server.ServerID,
            ProviderID = provider.ProviderID,
            ServiceName = string.IsNullOrWhiteSpace(service.ServiceName) ? groupName ?? provider.DisplayName : service.ServiceName.Trim(),
            Comments = service.Comments,
            ServiceQuotaValue = service.ServiceQuotaValue,
            ClusterID = service.ClusterId > 0 ? service.ClusterId : null,
        };
        _db.Services.Add(entity);
        _db.SaveChanges();

        if (!server.VirtualServer && !string.IsNullOrEmpty(server.ServerUrl))
            SeedDefaultSettings(entity.ServiceID, server);
        _taskManager.WriteInfo(TaskSource, "ADD_SERVICE", entity.ServiceName ?? "", $"ServiceID={entity.ServiceID}; ServerID={server.ServerID}");
        return entity.ServiceID;
    }

    public int UpdateService(ServiceInfo service)
    {
        if (!IsAdmin)
            return ErrorAccessDenied;
        var entity = _db.Services.FirstOrDefault(s => s.ServiceID == service.ServiceId);
        if (entity == null)
            return ErrorServiceNotFound;
        if (!string.IsNullOrWhiteSpace(service.ServiceName))
            entity.ServiceName = service.ServiceName.Trim();
        entity.Comments = service.Comments;
        entity.ServiceQuotaValue = service.ServiceQuotaValue;
        entity.ClusterID = service.ClusterId > 0 ? service.ClusterId : null;
        _db.SaveChanges();
        return 0;
    }

    /// <summary>A service that spaces use or that holds items is kept.</summary>
    public int DeleteService(int serviceId)
    {
        if (!IsAdmin)
            return ErrorAccessDenied;
        var entity = _db.Services.FirstOrDefault(s => s.ServiceID == serviceId);
        if (entity == null)
            return ErrorServiceNotFound;
        if (_db.PackageServices.Any(p => p.ServiceID == serviceId || p.ClusterServiceId == serviceId)
            || _db.ServiceItems.Any(i => i.ServiceID == serviceId))
            return ErrorServiceInUse;
        _db.ServiceProperties.RemoveRange(_db.ServiceProperties.Where(p => p.ServiceID == serviceId));
        _db.VirtualServices.RemoveRange(_db.VirtualServices.Where(v => v.ServiceID == serviceId));
        _db.ServicePAMShadowGroup.RemoveRange(_db.ServicePAMShadowGroup.Where(g => g.ServiceId == serviceId));
        _db.Services.Remove(entity);
        _db.SaveChanges();
        _taskManager.WriteInfo(TaskSource, "DELETE_SERVICE", entity.ServiceName ?? "", $"ServiceID={serviceId}");
        return 0;
    }

    /// <summary>The settings the service holds: the provider's defaults, overridden by those saved for it.</summary>
    public KeyValue[] GetServiceSettings(int serviceId)
    {
        DemandAdmin();
        if (!_db.Services.Any(s => s.ServiceID == serviceId))
            return [];
        var providerId = _db.Services.Where(s => s.ServiceID == serviceId).Select(s => s.ProviderID).First();
        var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        foreach (var d in _db.ServiceDefaultProperties.Where(d => d.ProviderID == providerId))
            values[d.PropertyName] = d.PropertyValue ?? "";
        foreach (var p in _db.ServiceProperties.Where(p => p.ServiceID == serviceId))
            values[p.PropertyName] = p.PropertyValue ?? "";
        return values.OrderBy(v => v.Key).Select(v => new KeyValue { Key = v.Key, Value = v.Value }).ToArray();
    }

    /// <summary>Saves the "Name=Value" settings for the service; names not given keep their values.</summary>
    public int UpdateServiceSettings(int serviceId, string[] settings)
    {
        if (!IsAdmin)
            return ErrorAccessDenied;
        if (!_db.Services.Any(s => s.ServiceID == serviceId))
            return ErrorServiceNotFound;
        var stored = _db.ServiceProperties.Where(p => p.ServiceID == serviceId)
            .ToDictionary(p => p.PropertyName, StringComparer.OrdinalIgnoreCase);
        foreach (var setting in settings ?? [])
        {
            var idx = setting?.IndexOf('=') ?? -1;
            if (idx <= 0)
                continue;
            var name = setting!.Substring(0, idx).Trim();
            var value = setting.Substring(idx + 1);
            if (stored.TryGetValue(name, out var property))
                property.PropertyValue = value;
            else
            {
                property = new ServicePropertiesEntity { ServiceID = serviceId, PropertyName = name, PropertyValue = value };
                _db.ServiceProperties.Add(property);
                stored[name] = property;
            }
        }
        _db.SaveChanges();
        return 0;
    }

    /// <summary>Has the provider install what it needs on its server; the answer is its error messages.</summary>
    public string[] InstallService(int serviceId)
    {
        DemandAdmin();
        return ServiceProxyFactory.GetServiceProxy<ServiceProviderProxy>(_db, serviceId).Install() ?? [];
    }

    /// <summary>The service quota of the provider's resource group, with the service's limit as its value.</summary>
    public QuotaInfo GetProviderServiceQuota(int providerId)
    {
        var provider = _db.Providers.FirstOrDefault(p => p.ProviderID == providerId);
        if (provider == null)
            return null!;
        var quota = _db.Quotas.Where(q => q.GroupID == provider.GroupID && q.ServiceQuota).OrderBy(q => q.QuotaOrder).FirstOrDefault();
        if (quota == null)
            return null!;
        return new QuotaInfo
        {
            QuotaId = quota.QuotaID, QuotaName = quota.QuotaName, QuotaDescription = quota.QuotaDescription,
            GroupId = quota.GroupID, QuotaTypeId = quota.QuotaTypeID,
            GroupName = _db.ResourceGroups.Where(g => g.GroupID == quota.GroupID).Select(g => g.GroupName).FirstOrDefault()!,
        };
    }

    /// <summary>
    /// The application pools that the service's web provider holds, read through its Core.Server: each pool's name
    /// with its runtime, pipeline mode, identity and state.
    /// </summary>
    public KeyValue[] GetAppPoolSettings(int serviceId)
    {
        DemandAdmin();
        var pools = ServiceProxyFactory.GetServiceProxy<WebServerProxy>(_db, serviceId).GetAllApplicationPools() ?? [];
        return pools.Select(p => new KeyValue
        {
            Key = p.Name,
            Value = $"ManagedRuntimeVersion={p.ManagedRuntimeVersion};ManagedPipelineMode={p.ManagedPipelineMode};IdentityType={p.IdentityType};UserName={p.UserName};AutoStart={p.AutoStart};State={p.State}",
        }).ToArray();
    }

    // ---------------------------------------------------------------- providers and groups

    /// <summary>The group's providers that at least one service uses.</summary>
    public List<ProviderInfo> GetInstalledProviders(int groupId)
    {
        var used = _db.Services.Select(s => s.ProviderID);
        return _db.Providers.Where(p => p.GroupID == groupId && used.Contains(p.ProviderID))
            .OrderBy(p => p.DisplayName).AsEnumerable().Select(ToProviderInfo).ToList();
    }

    public List<ResourceGroupInfo> GetResourceGroups() =>
        _db.ResourceGroups.OrderBy(g => g.GroupOrder)
            .Select(g => new ResourceGroupInfo { GroupId = g.GroupID, GroupName = g.GroupName }).ToList();

    public ResourceGroupInfo GetResourceGroup(int groupId) =>
        _db.ResourceGroups.Where(g => g.GroupID == groupId)
            .Select(g => new ResourceGroupInfo { GroupId = g.GroupID, GroupName = g.GroupName }).FirstOrDefault()!;

    public ProviderInfo GetProvider(int providerId)
    {
        var provider = _db.Providers.FirstOrDefault(p => p.ProviderID == providerId);
        return provider == null ? null! : ToProviderInfo(provider);
    }

    public List<ProviderInfo> GetProviders() =>
        _db.Providers.OrderBy(p => p.GroupID).ThenBy(p => p.DisplayName).AsEnumerable().Select(ToProviderInfo).ToList();

    public List<ProviderInfo> GetProvidersByGroupId(int groupId) =>
        _db.Providers.Where(p => p.GroupID == groupId).OrderBy(p => p.DisplayName).AsEnumerable().Select(ToProviderInfo).ToList();

    /// <summary>The provider of the space's service of the group; the space must be the caller's to reach.</summary>
    public ProviderInfo GetPackageServiceProvider(int packageId, string groupName)
    {
        if (_packages.GetPackage(packageId) == null)
            return null!;
        var serviceId = ServiceProxyFactory.GetPackageServiceId(_db, packageId, groupName);
        var providerId = _db.Services.Where(s => s.ServiceID == serviceId).Select(s => s.ProviderID).FirstOrDefault();
        return providerId == null ? null! : GetProvider(providerId.Value);
    }

    /// <summary>Asks the server's Core.Server whether the provider can run there.</summary>
    public BoolResult IsInstalled(int serverId, int providerId)
    {
        DemandAdmin();
        var provider = _db.Providers.FirstOrDefault(p => p.ProviderID == providerId);
        if (provider == null)
        {
            var missing = new BoolResult { IsSuccess = false };
            missing.ErrorCodes.Add("PROVIDER_NOT_FOUND");
            return missing;
        }
        try
        {
            return ServiceProxyFactory.GetServerProxy<AutoDiscoveryProxy>(_db, serverId).IsInstalled(provider.ProviderType);
        }
        catch (Exception ex)
        {
            var failed = new BoolResult { IsSuccess = false };
            failed.ErrorCodes.Add("SERVER_UNAVAILABLE");
            failed.InfoMessages.Add(ex.Message);
            return failed;
        }
    }

    // ---------------------------------------------------------------- clusters

    public List<ClusterInfo> GetClusters() =>
        _db.Clusters.OrderBy(c => c.ClusterName)
            .Select(c => new ClusterInfo { ClusterId = c.ClusterID, ClusterName = c.ClusterName }).ToList();

    public int AddCluster(ClusterInfo cluster)
    {
        if (!IsAdmin)
            return ErrorAccessDenied;
        if (string.IsNullOrWhiteSpace(cluster?.ClusterName))
            return ErrorServerNameEmpty;
        var entity = new ClustersEntity { ClusterName = cluster.ClusterName.Trim() };
        _db.Clusters.Add(entity);
        _db.SaveChanges();
        return entity.ClusterID;
    }

    public int DeleteCluster(int clusterId)
    {
        if (!IsAdmin)
            return ErrorAccessDenied;
        var entity = _db.Clusters.FirstOrDefault(c => c.ClusterID == clusterId);
        if (entity == null)
            return 0;
        if (_db.Services.Any(s => s.ClusterID == clusterId))
            return ErrorClusterHasServices;
        _db.Clusters.Remove(entity);
        _db.SaveChanges();
        return 0;
    }

    // ---------------------------------------------------------------- PAM

    /// <summary>
    /// Privileged access requests that the caller may see (its own as the accessing user, or those of customers it
    /// reaches), filtered and paged.
    /// </summary>
    public PAMRequestsPaged GetPAMRequestsPaged(string filterColumn, string filterValue, string sortColumn, int startRow,
        int maximumRows, int userId, int accessStatusId, int currentAccessStatusId, DateTime? dateFrom, DateTime? dateTo, int customerId)
    {
        var items = QueryRequests(filterColumn, filterValue, sortColumn, userId, accessStatusId, currentAccessStatusId, dateFrom, dateTo, customerId);
        return new PAMRequestsPaged
        {
            Count = items.Count,
            Items = Page(items, startRow, maximumRows).ToArray(),
        };
    }

    /// <summary>The same requests as history items; privileged access is the one request type that is kept here.</summary>
    public AccessRequestsPaged GetAccessRequestsPaged(string filterColumn, string filterValue, string sortColumn, int startRow,
        int maximumRows, int userId, int accessStatusId, int currentAccessStatusId, DateTime? dateFrom, DateTime? dateTo, int customerId, int requestType)
    {
        if (requestType > 0 && requestType != AccessRequestHistoryItem.PrivilegedAccessRequestType)
            return new AccessRequestsPaged { Count = 0, Items = [] };
        var items = QueryRequests(filterColumn, filterValue, sortColumn, userId, accessStatusId, currentAccessStatusId, dateFrom, dateTo, customerId)
            .Select(ToHistoryItem).ToList();
        return new AccessRequestsPaged { Count = items.Count, Items = Page(items, startRow, maximumRows).ToArray() };
    }

    public PAMUserActionsHistoryPaged GetPAMAccessUserActionsHistoryPaged(string filterColumn, string filterValue, string sortColumn,
        int startRow, int maximumRows, int userId, int actionId)
    {
        var query = _db.PrivilegedAccessManagementRequestHistory.AsNoTracking().AsQueryable();
        if (userId > 0)
            query = query.Where(h => h.AccessUserId == userId);
        if (actionId > 0)
            query = query.Where(h => h.ActionId == actionId);
        var rows = query.Join(_db.Users, h => h.AccessUserId, u => u.UserID, (h, u) => new { h, u }).ToList()
            .Where(x => _security.CanAccessUser(_db, x.u.UserID))
            .Select(x => new PrivilegedAccessManagementRequestHistoryExtended
            {
                Id = x.h.Id, ActionId = x.h.ActionId, CreatedDate = x.h.CreatedDate,
                ShadowGroupDisplayName = x.h.ShadowGroupDisplayName, AccessUserId = x.h.AccessUserId,
                AccessUserUsername = x.u.Username, AccessUserEmail = x.u.Email,
            });
        if (!string.IsNullOrEmpty(filterValue))
            rows = rows.Where(r => Matches(r, filterColumn, filterValue));
        var list = Sort(rows, sortColumn, nameof(PrivilegedAccessManagementRequestHistoryExtended.CreatedDate), true).ToList();
        return new PAMUserActionsHistoryPaged { Count = list.Count, Items = Page(list, startRow, maximumRows).ToArray() };
    }

    public List<ServicePAMShadowGroup> GetServicePAMShadowGroups(int serviceId) =>
        _db.ServicePAMShadowGroup.Where(g => g.ServiceId == serviceId).OrderBy(g => g.DisplayName)
            .Select(g => new ServicePAMShadowGroup
            {
                Id = g.Id, ServiceId = g.ServiceId, DisplayName = g.DisplayName, ShadowGroup = g.ShadowGroup,
                RequiredAuthentication = g.RequiredAuthentication,
            }).ToList();

    /// <summary>The service's shadow groups become the given list: matched by id, new ones added, others removed.</summary>
    public void UpdateServicePAMShadowGroups(int serviceId, List<ServicePAMShadowGroup> shadowGroups)
    {
        DemandAdmin();
        if (!_db.Services.Any(s => s.ServiceID == serviceId))
            throw new ArgumentException($"Service {serviceId} is not found.", nameof(serviceId));
        var given = shadowGroups ?? [];
        var stored = _db.ServicePAMShadowGroup.Where(g => g.ServiceId == serviceId).ToList();
        var keep = given.Where(g => g.Id > 0).Select(g => g.Id).ToHashSet();
        foreach (var gone in stored.Where(s => !keep.Contains(s.Id)))
        {
            _db.UsersPAMShadowGroup.RemoveRange(_db.UsersPAMShadowGroup.Where(u => u.ServicePAMShadowGroupId == gone.Id));
            _db.ServicePAMShadowGroup.Remove(gone);
        }
        foreach (var g in given)
        {
            var entity = stored.FirstOrDefault(s => s.Id == g.Id && g.Id > 0);
            if (entity == null)
            {
                entity = new ServicePAMShadowGroupEntity { ServiceId = serviceId };
                _db.ServicePAMShadowGroup.Add(entity);
            }
            entity.DisplayName = g.DisplayName;
            entity.ShadowGroup = g.ShadowGroup;
            entity.RequiredAuthentication = g.RequiredAuthentication;
        }
        _db.SaveChanges();
    }

    /// <summary>
    /// The hosted-organizations service whose server's AD root domain is the domain, with its PAM shadow groups;
    /// null when no such service is there.
    /// </summary>
    public PAMServiceModel FindHostedOrgPAMServiceWithGroups(string domainName)
    {
        if (string.IsNullOrWhiteSpace(domainName))
            return null!;
        var name = domainName.Trim().ToLowerInvariant();
        var serviceId = (from s in _db.Services
                         join sv in _db.Servers on s.ServerID equals sv.ServerID
                         join p in _db.Providers on s.ProviderID equals p.ProviderID
                         join g in _db.ResourceGroups on p.GroupID equals g.GroupID
                         where g.GroupName == ResourceGroups.HostedOrganizations && sv.ADRootDomain != null
                               && sv.ADRootDomain.ToLower() == name
                         orderby s.ServiceID
                         select (int?)s.ServiceID).FirstOrDefault();
        if (serviceId == null)
            return null!;
        return new PAMServiceModel { ServiceId = serviceId.Value, ShadowGroups = GetServicePAMShadowGroups(serviceId.Value) };
    }

    // ---------------------------------------------------------------- helpers

    private List<PrivilegedAccessManagementRequestExtended> QueryRequests(string filterColumn, string filterValue, string sortColumn,
        int userId, int accessStatusId, int currentAccessStatusId, DateTime? dateFrom, DateTime? dateTo, int customerId)
    {
        var query = _db.PrivilegedAccessManagementRequest.AsNoTracking().AsQueryable();
        if (userId > 0)
            query = query.Where(r => r.AccessUserId == userId);
        if (customerId > 0)
            query = query.Where(r => r.CustomerId == customerId);
        if (accessStatusId > 0)
            query = query.Where(r => r.AccessStatus == accessStatusId);
        if (currentAccessStatusId > 0)
            query = query.Where(r => r.CurrentAccessStatus == currentAccessStatusId);
        if (dateFrom != null)
            query = query.Where(r => r.CreatedDate >= dateFrom);
        if (dateTo != null)
            query = query.Where(r => r.CreatedDate <= dateTo);
        var requests = query.ToList();
        var userIds = requests.SelectMany(r => new[] { r.AccessUserId, r.CustomerId, r.UpdatedBy ?? 0 }).Distinct().ToList();
        var users = _db.Users.AsNoTracking().Where(u => userIds.Contains(u.UserID)).ToDictionary(u => u.UserID);
        var rows = requests
            .Where(r => _security.UserId == r.AccessUserId || _security.CanAccessUser(_db, r.CustomerId))
            .Select(r =>
            {
                users.TryGetValue(r.CustomerId, out var customer);
                users.TryGetValue(r.AccessUserId, out var access);
                UsersEntity? updater = null;
                if (r.UpdatedBy != null)
                    users.TryGetValue(r.UpdatedBy.Value, out updater);
                return new PrivilegedAccessManagementRequestExtended
                {
                    Id = r.Id, AccessTokenGuid = r.AccessTokenGuid, CustomerId = r.CustomerId, AccessUserId = r.AccessUserId,
                    TimeToLeave = r.TimeToLeave, AccessStatus = (PrivilegedAccessManagementRequestStatusEnum)r.AccessStatus,
                    Status = r.AccessStatus, CreatedDate = r.CreatedDate, UpdatedDate = r.UpdatedDate, UpdatedBy = r.UpdatedBy,
                    Comment = r.Comment, ReasonForElevation = r.ReasonForElevation, ExpirationDate = r.ExpirationDate,
                    IPAddress = r.IPAddress, CurrentAccessStatus = r.CurrentAccessStatus,
                    RequestType = AccessRequestHistoryItem.PrivilegedAccessRequestType, RequestTypeString = "PrivilegedAccess",
                    CustomerUsername = customer?.Username!, CustomerEmail = customer?.Email!,
                    AccessUserUsername = access?.Username!, AccessUserEmail = access?.Email!,
                    UpdatedByUserId = r.UpdatedBy, UpdatedByUsername = updater?.Username!, UpdatedByEmail = updater?.Email!,
                };
            });
        if (!string.IsNullOrEmpty(filterValue))
            rows = rows.Where(r => Matches(r, filterColumn, filterValue));
        return Sort(rows, sortColumn, nameof(PrivilegedAccessManagementRequest.CreatedDate), true).ToList();
    }

    private static AccessRequestHistoryItem ToHistoryItem(PrivilegedAccessManagementRequestExtended r)
    {
        var item = new AccessRequestHistoryItem();
        foreach (var p in typeof(PrivilegedAccessManagementRequestExtended).GetProperties().Where(p => p.CanRead && p.CanWrite))
            p.SetValue(item, p.GetValue(r));
        return item;
    }

    /// <summary>A row matches when the named property (or, with none named, any string property) holds the text.</summary>
    private static bool Matches(object row, string column, string value)
    {
        var props = row.GetType().GetProperties().Where(p => p.PropertyType == typeof(string) || p.PropertyType.IsValueType);
        if (!string.IsNullOrEmpty(column))
            props = props.Where(p => p.Name.Equals(column, StringComparison.OrdinalIgnoreCase));
        var text = value.Replace("%", "").Replace("*", "");
        return props.Any(p => p.GetValue(row)?.ToString()?.Contains(text, StringComparison.OrdinalIgnoreCase) == true);
    }

    /// <summary>"Name" or "Name DESC"; an unknown name falls back to the default order.</summary>
    private static IEnumerable<T> Sort<T>(IEnumerable<T> rows, string sortColumn, string defaultColumn, bool defaultDescending)
    {
        var parts = (sortColumn ?? "").Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
        var prop = parts.Length > 0 ? typeof(T).GetProperty(parts[0], BindingFlags.Public | BindingFlags.Instance | BindingFlags.IgnoreCase) : null;
        var descending = prop != null ? parts.Length > 1 && parts[1].Equals("DESC", StringComparison.OrdinalIgnoreCase) : defaultDescending;
        prop ??= typeof(T).GetProperty(defaultColumn);
        if (prop == null)
            return rows;
        return descending ? rows.OrderByDescending(r => prop.GetValue(r)) : rows.OrderBy(r => prop.GetValue(r));
    }

    private int OnServerOs(int serverId, Action<OperatingSystemProxy> action)
    {
        if (!IsAdmin)
            return ErrorAccessDenied;
        if (!_db.Servers.Any(s => s.ServerID == serverId))
            return ErrorServerNotFound;
        var osServiceId = (from s in _db.Services
                           join p in _db.Providers on s.ProviderID equals p.ProviderID
                           join g in _db.ResourceGroups on p.GroupID equals g.GroupID
                           where s.ServerID == serverId && g.GroupName == ResourceGroups.Os
                           select s.ServiceID).FirstOrDefault();
        try
        {
            action(osServiceId > 0
                ? ServiceProxyFactory.GetServiceProxy<OperatingSystemProxy>(_db, osServiceId)
                : ServiceProxyFactory.GetServerProxy<OperatingSystemProxy>(_db, serverId));
            return 0;
        }
        catch (Exception ex)
        {
            _taskManager.WriteWarning(TaskSource, "HOSTS_ENTRY", serverId.ToString(), ex.Message, "");
            return ErrorServerUnavailable;
        }
    }

    private void TryReadVersion(ServersEntity server)
    {
        try
        {
            server.Version = ServiceProxyFactory.GetServerProxy<AutoDiscoveryProxy>(_db, server.ServerID).GetServerVersion();
            server.LastModifiedAt = DateTime.UtcNow;
            _db.SaveChanges();
        }
        catch (Exception ex)
        {
            _taskManager.WriteWarning(TaskSource, "GET_VERSION", server.ServerName ?? "", ex.Message, "");
        }
    }

    /// <summary>One service for each catalogue provider that the server reports installed, one per group.</summary>
    private void DiscoverServices(ServersEntity server)
    {
        var proxy = ServiceProxyFactory.GetServerProxy<AutoDiscoveryProxy>(_db, server.ServerID);
        var providers = _db.Providers.Where(p => p.DisableAutoDiscovery != true && p.ProviderType != null).OrderBy(p => p.ProviderID).ToList();
        var groupsDone = new HashSet<int>();
        foreach (var provider in providers)
        {
            if (groupsDone.Contains(provider.GroupID))
                continue;
            try
            {
                var result = proxy.IsInstalled(provider.ProviderType);
                if (result is { IsSuccess: true, Value: true }
                    && AddService(new ServiceInfo { ServerId = server.ServerID, ProviderId = provider.ProviderID }) > 0)
                    groupsDone.Add(provider.GroupID);
            }
            catch (Exception ex)
            {
                _taskManager.WriteWarning(TaskSource, "AUTO_DISCOVERY", provider.ProviderName ?? "", ex.Message, "");
            }
        }
    }

    /// <summary>The provider's default settings as Core.Server gives them become the new service's settings.</summary>
    private void SeedDefaultSettings(int serviceId, ServersEntity server)
    {
        try
        {
            var defaults = ServiceProxyFactory.GetServiceProxy<ServiceProviderProxy>(_db, serviceId).GetProviderDefaultSettings() ?? [];
            foreach (var pair in defaults.Where(d => !string.IsNullOrEmpty(d.Name)).GroupBy(d => d.Name, StringComparer.OrdinalIgnoreCase))
                _db.ServiceProperties.Add(new ServicePropertiesEntity { ServiceID = serviceId, PropertyName = pair.Key, PropertyValue = pair.Last().Value ?? "" });
            _db.SaveChanges();
        }
        catch (Exception ex)
        {
            _taskManager.WriteWarning(TaskSource, "DEFAULT_SETTINGS", server.ServerName ?? "", ex.Message, $"ServiceID={serviceId}");
        }
    }

    private int ServicesCount(int serverId) => _db.Services.Count(s => s.ServerID == serverId)
        + _db.VirtualServices.Count(v => v.ServerID == serverId);

    private List<ServerInfo> ReadServers(IQueryable<ServersEntity> query)
    {
        var servers = query.AsNoTracking().OrderBy(s => s.ServerName).ToList();
        var ids = servers.Select(s => s.ServerID).ToList();
        var counts = _db.Services.Where(s => ids.Contains(s.ServerID)).GroupBy(s => s.ServerID)
            .Select(g => new { g.Key, Count = g.Count() }).ToDictionary(x => x.Key, x => x.Count);
        var virtualCounts = _db.VirtualServices.Where(v => ids.Contains(v.ServerID)).GroupBy(v => v.ServerID)
            .Select(g => new { g.Key, Count = g.Count() }).ToDictionary(x => x.Key, x => x.Count);
        return servers.Select(s => ToServerInfo(s,
            counts.GetValueOrDefault(s.ServerID) + virtualCounts.GetValueOrDefault(s.ServerID))).ToList();
    }

    /// <summary>The server as the pages read it; its passwords stay here.</summary>
    private static ServerInfo ToServerInfo(ServersEntity s, int servicesNumber) => new()
    {
        ServerId = s.ServerID, ServerName = s.ServerName, ServerUrl = s.ServerUrl, Comments = s.Comments,
        VirtualServer = s.VirtualServer, InstantDomainAlias = s.InstantDomainAlias, PrimaryGroupId = s.PrimaryGroupID ?? 0,
        ADRootDomain = s.ADRootDomain, ADUsername = s.ADUsername, ADAuthenticationType = s.ADAuthenticationType,
        ADEnabled = s.ADEnabled, ADParentDomain = s.ADParentDomain, ADParentDomainController = s.ADParentDomainController,
        ADDomainControllers = s.ADDomainControllers, ADPrimaryDomainController = s.ADPrimaryDomainController,
        ADSslEnabled = s.ADSslEnabled, ADUsernameDomain = s.ADUsernameDomain, PingIPAddress = s.PingIPAddress,
        ServiceUsername = s.ServiceUsername, IsStandAlone = s.IsStandAlone, HyperVGroupNames = s.HyperVGroupNames,
        ExchangePublicFolderRootNamingContext = s.ExchangePublicFolderRootNamingContext, ServicesNumber = servicesNumber,
        Version = s.Version, OSVersion = s.OSVersion, IsWindows = s.IsWindows, Status = s.Status,
        Availability = s.Availability, CreatedAt = s.CreatedAt, LastModifiedAt = s.LastModifiedAt,
    };

    /// <summary>The editable fields; URL, connection password and AD password have their own members.</summary>
    private static void Apply(ServersEntity e, ServerInfo s)
    {
        e.ServerName = s.ServerName.Trim();
        e.Comments = s.Comments;
        e.InstantDomainAlias = s.InstantDomainAlias;
        e.PrimaryGroupID = s.PrimaryGroupId > 0 ? s.PrimaryGroupId : null;
        e.ADRootDomain = s.ADRootDomain;
        e.ADUsername = s.ADUsername;
        e.ADAuthenticationType = s.ADAuthenticationType;
        e.ADEnabled = s.ADEnabled;
        e.ADParentDomain = s.ADParentDomain;
        e.ADParentDomainController = s.ADParentDomainController;
        e.ADDomainControllers = s.ADDomainControllers;
        e.ADPrimaryDomainController = s.ADPrimaryDomainController;
        e.ADSslEnabled = s.ADSslEnabled;
        e.ADUsernameDomain = s.ADUsernameDomain;
        e.PingIPAddress = s.PingIPAddress;
        e.ServiceUsername = s.ServiceUsername;
        if (!string.IsNullOrEmpty(s.ServicePassword))
            e.ServicePassword = s.ServicePassword;
        e.IsStandAlone = s.IsStandAlone;
        e.HyperVGroupNames = s.HyperVGroupNames;
        e.ExchangePublicFolderRootNamingContext = s.ExchangePublicFolderRootNamingContext;
    }

    private static object ServerRow(ServerInfo s) => new
    {
        ServerID = s.ServerId, s.ServerName, s.ServerUrl, s.Comments, s.VirtualServer, s.InstantDomainAlias,
        PrimaryGroupID = s.PrimaryGroupId, s.ADEnabled, s.ADRootDomain, s.ServicesNumber,
    };

    private List<ServiceInfo> ReadServices(IQueryable<ServicesEntity> query) =>
        (from s in query
         join sv in _db.Servers on s.ServerID equals sv.ServerID
         join p in _db.Providers on s.ProviderID equals p.ProviderID into ps
         from p in ps.DefaultIfEmpty()
         join g in _db.ResourceGroups on p.GroupID equals g.GroupID into gs
         from g in gs.DefaultIfEmpty()
         orderby sv.ServerName, g.GroupOrder, s.ServiceName
         select new { s, sv.ServerName, p, g }).AsNoTracking().AsEnumerable()
        .Select(x => new ServiceInfo
        {
            ServiceId = x.s.ServiceID, ServerId = x.s.ServerID, ProviderId = x.s.ProviderID ?? 0,
            ServiceName = x.s.ServiceName, Comments = x.s.Comments, ServiceQuotaValue = x.s.ServiceQuotaValue ?? 0,
            ClusterId = x.s.ClusterID ?? 0, ServerName = x.ServerName, GroupName = x.g?.GroupName!,
            ResourceGroup = x.g?.GroupName!, ProviderName = x.p?.ProviderName!, DisplayName = x.p?.DisplayName!,
            ProviderEditorControl = x.p?.EditorControl!, FullServiceName = $"{x.ServerName} - {x.s.ServiceName}",
        }).ToList();

    private IEnumerable<object> ServiceRows(IQueryable<ServicesEntity> query) => ReadServices(query).Select(ServiceRow);

    private static object ServiceRow(ServiceInfo s) => new
    {
        ServiceID = s.ServiceId, ServerID = s.ServerId, ProviderID = s.ProviderId, s.ServiceName, s.Comments,
        s.ServiceQuotaValue, ClusterID = s.ClusterId, s.ServerName, s.GroupName, s.ProviderName, s.DisplayName,
        s.FullServiceName, s.ProviderEditorControl,
    };

    private static ProviderInfo ToProviderInfo(ProvidersEntity p) => new()
    {
        ProviderId = p.ProviderID, GroupId = p.GroupID, ProviderName = p.ProviderName, DisplayName = p.DisplayName,
        EditorControl = p.EditorControl,
    };

    /// <summary>One table whose columns are the rows' properties (the rows are all of one type).</summary>
    private static DataSet ToDataSet<T>(IEnumerable<T> rows)
    {
        var list = rows.Cast<object>().ToList();
        var table = new DataTable("Table");
        var props = list.Count > 0 ? list[0].GetType().GetProperties() : typeof(T).GetProperties();
        foreach (var p in props)
            table.Columns.Add(p.Name, Nullable.GetUnderlyingType(p.PropertyType) ?? (p.PropertyType == typeof(object) ? typeof(string) : p.PropertyType));
        foreach (var row in list)
            table.Rows.Add(props.Select(p => p.GetValue(row) ?? DBNull.Value).ToArray());
        var ds = new DataSet();
        ds.Tables.Add(table);
        return ds;
    }
}
