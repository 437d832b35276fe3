using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.Common;
using TalleRex.Base.BaseProxy.Configuration;

namespace TalleRex.EnterpriseServer.Code.Servers;

/// <summary>
/// The join to Core.Server: a proxy of TalleRex.Core.Server.Client aimed at the server that a service belongs to, carrying that
/// server's password (Basic authentication) and the service's provider and settings (the "Settings" header that
/// Core.Server's ApiControllerBase reads to build the provider). Named apart from Core.Server.Client's
/// ServiceProviderProxy so that both can be imported.
/// </summary>
public static class ServiceProxyFactory
{
    /// <summary>The user name of the Basic credentials; Core.Server checks the password alone.</summary>
    public const string ProxyUserName = "EnterpriseServer";

    private static readonly AsyncLocal<Func<string, HttpClient?>?> HttpClientSource = new();

    /// <summary>
    /// Sends the proxies made in this async flow through the client that the function gives for a server URL
    /// (a Core.Server hosted in-process, as a test host is), until the result is disposed.
    /// </summary>
    public static IDisposable UseHttpClient(Func<string, HttpClient?> clientForUrl)
    {
        var previous = HttpClientSource.Value;
        HttpClientSource.Value = clientForUrl;
        return new Restore(() => HttpClientSource.Value = previous);
    }

    /// <summary>
    /// A proxy to the server's URL with its password and no provider: AutoDiscovery and the server-wide calls.
    /// </summary>
    public static T Create<T>(string serverUrl, string? password, int serverId = 0,
        ServiceProviderSettings? providerSettings = null, RemoteServerSettings? serverSettings = null)
        where T : ServiceProxy, new()
    {
        var proxy = new T();
        proxy.Configure(new RemoteConfiguration
        {
            ServerUrl = serverUrl,
            Password = password ?? "",
            ServerSettings = serverSettings ?? new RemoteServerSettings { ServerId = serverId },
            ProviderSettings = providerSettings ?? new ServiceProviderSettings(),
        });
        proxy.ExternalHttpClient = HttpClientSource.Value?.Invoke(serverUrl);
        return proxy;
    }

    /// <summary>A proxy to a stored server, without a provider.</summary>
    public static T GetServerProxy<T>(EnterpriseServerContext db, int serverId) where T : ServiceProxy, new()
    {
        var server = db.Servers.FirstOrDefault(s => s.ServerID == serverId)
            ?? throw new InvalidOperationException($"Server {serverId} is not found.");
        if (string.IsNullOrEmpty(server.ServerUrl))
            throw new InvalidOperationException($"Server {serverId} ({server.ServerName}) has no URL: a virtual server is not called.");
        return Create<T>(server.ServerUrl, server.Password, server.ServerID, null, ServerSettings(server));
    }

    /// <summary>A proxy to the provider of a service, on the server that the service belongs to.</summary>
    public static T GetServiceProxy<T>(EnterpriseServerContext db, int serviceId) where T : ServiceProxy, new()
    {
        var service = db.Services.FirstOrDefault(s => s.ServiceID == serviceId)
            ?? throw new InvalidOperationException($"Service {serviceId} is not found.");
        var server = db.Servers.FirstOrDefault(s => s.ServerID == service.ServerID)
            ?? throw new InvalidOperationException($"Server {service.ServerID} of service {serviceId} is not found.");
        if (string.IsNullOrEmpty(server.ServerUrl))
            throw new InvalidOperationException($"Server {server.ServerID} ({server.ServerName}) has no URL: a virtual server is not called.");
        var settings = new ServiceProviderSettings(GetProviderSettings(db, serviceId));
        return Create<T>(server.ServerUrl, server.Password, server.ServerID, settings, ServerSettings(server));
    }

    /// <summary>A proxy to the service that gives a space (package) the resource group, e.g. "Web".</summary>
    public static T GetPackageServiceProxy<T>(EnterpriseServerContext db, int packageId, string groupName)
        where T : ServiceProxy, new()
    {
        var serviceId = GetPackageServiceId(db, packageId, groupName);
        if (serviceId == 0)
            throw new InvalidOperationException($"Space {packageId} has no service of the group {groupName}.");
        return GetServiceProxy<T>(db, serviceId);
    }

    /// <summary>The space's service of the group, 0 when it has none.</summary>
    public static int GetPackageServiceId(EnterpriseServerContext db, int packageId, string groupName) =>
        (from ps in db.PackageServices
         join s in db.Services on ps.ServiceID equals s.ServiceID
         join p in db.Providers on s.ProviderID equals p.ProviderID
         join g in db.ResourceGroups on p.GroupID equals g.GroupID
         where ps.PackageID == packageId && g.GroupName == groupName
         select s.ServiceID).FirstOrDefault();

    /// <summary>
    /// The settings that Core.Server gives the provider, as "Name=Value": the provider's defaults, overridden by
    /// the service's own, and the ServiceID, ProviderName and ProviderType that Core.Server resolves it by.
    /// </summary>
    public static string[] GetProviderSettings(EnterpriseServerContext db, int serviceId)
    {
        var service = db.Services.First(s => s.ServiceID == serviceId);
        var provider = db.Providers.FirstOrDefault(p => p.ProviderID == service.ProviderID);
        var values = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        if (provider != null)
            foreach (var d in db.ServiceDefaultProperties.Where(d => d.ProviderID == provider.ProviderID))
                values[d.PropertyName] = d.PropertyValue ?? "";
        foreach (var p in db.ServiceProperties.Where(p => p.ServiceID == serviceId))
            values[p.PropertyName] = p.PropertyValue ?? "";
        values[nameof(ServiceProviderSettings.ServiceID)] = serviceId.ToString(global::System.Globalization.CultureInfo.InvariantCulture);
        values[nameof(ServiceProviderSettings.ProviderName)] = provider?.ProviderName ?? "";
        values[nameof(ServiceProviderSettings.ProviderType)] = provider?.ProviderType ?? "";
        return values.Select(v => v.Key + "=" + v.Value).ToArray();
    }

    private static RemoteServerSettings ServerSettings(ServersEntity server) => new()
    {
        ServerId = server.ServerID,
        ADEnabled = server.ADEnabled,
        ADRootDomain = server.ADRootDomain,
    };

    private sealed class RemoteConfiguration : IRemoteServerProxyConfiguration
    {
        public string Username => ProxyUserName;
        public string Password { get; init; } = "";
        public string JwtToken => null!;
        public TimeSpan Timeout => TimeSpan.FromMinutes(2);
        public string ServerUrl { get; init; } = "";
        public RemoteServerSettings ServerSettings { get; init; } = new();
        public TalleRex.Base.BaseProxy.Base.Models.ServiceProviderSettingsSoapHeader Settings =>
            TalleRex.Base.BaseProxy.Configuration.ServerProxyConfigurator.Settings(new ServerProxyConfigurator { ProviderSettings = ProviderSettings });
        public ServiceProviderSettings ProviderSettings { get; init; } = new();
    }

    private sealed class Restore(Action action) : IDisposable
    {
        public void Dispose() => action();
    }
}
