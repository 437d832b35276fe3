using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc.Testing;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Packages;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// Settings → Servers against a Core.Server hosted in-process with a password: the server added (and refused with a
/// wrong password), a Web service on it with the IIS provider, its settings saved and read back, its application
/// pools read through Core.Server.
/// </summary>
public class ServerServiceTests
{
    private const string Password = "s3cret";

    private static ServerController Controller(IServiceScope scope) => new(
        scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>(),
        scope.ServiceProvider.GetRequiredService<SecurityContext>(),
        scope.ServiceProvider.GetRequiredService<ITaskManager>(),
        scope.ServiceProvider.GetRequiredService<IPackageController>());

    private static WebApplicationFactory<TalleRex.Core.Server.Program> CoreServer() =>
        new WebApplicationFactory<TalleRex.Core.Server.Program>().WithWebHostBuilder(b => b.UseSetting("Security:Password", Password));

    [Fact]
    public void A_server_is_added_with_its_password_and_refused_with_a_wrong_one()
    {
        using var core = CoreServer();
        var client = core.CreateClient();
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        using var db = new EsDatabase();
        using var scope = db.Scope(1);
        var servers = Controller(scope);
        var url = client.BaseAddress!.ToString();

        Assert.Equal(ServerController.ErrorServerWrongPassword, servers.CheckServerAvailable(url, "wrong"));
        Assert.Equal(ServerController.ErrorServerWrongPassword,
            servers.AddServer(new ServerInfo { ServerName = "Core", ServerUrl = url, Password = "wrong" }, false));
        Assert.Empty(servers.GetServers());

        var serverId = servers.AddServer(new ServerInfo { ServerName = "Core", ServerUrl = url, Password = Password }, false);

        Assert.True(serverId > 0);
        var server = servers.GetServerById(serverId);
        Assert.Equal("Core", server.ServerName);
        Assert.False(string.IsNullOrEmpty(server.Version));
        Assert.Null(server.Password);
    }

    [Fact]
    public void A_web_service_is_added_with_the_IIS_provider_and_its_settings_saved_and_read_through_core_server()
    {
        using var core = CoreServer();
        var client = core.CreateClient();
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        using var db = new EsDatabase();
        using var scope = db.Scope(1);
        var servers = Controller(scope);
        var serverId = servers.AddServer(new ServerInfo { ServerName = "Core", ServerUrl = client.BaseAddress!.ToString(), Password = Password }, false);
        var web = servers.GetResourceGroups().Single(g => g.GroupName == ResourceGroups.Web);
        var iis = servers.GetProvidersByGroupId(web.GroupId).Single(p => p.ProviderName == "IIS10");

        var serviceId = servers.AddService(new ServiceInfo { ServerId = serverId, ProviderId = iis.ProviderId });
        Assert.Equal((serverId, serviceId), servers.GetRawServers().Tables[1].Rows.Cast<System.Data.DataRow>().Select(r => ((int)r["ServerID"], (int)r["ServiceID"])).Single());
        Assert.Equal(0, servers.UpdateServiceSettings(serviceId, ["SharedIP=", "WebGroupName=TRWebUsers", "bad"]));

        var service = servers.GetServiceInfo(serviceId);
        Assert.Equal(ResourceGroups.Web, service.GroupName);
        Assert.Equal("IIS10", service.ProviderEditorControl);
        var settings = servers.GetServiceSettings(serviceId).ToDictionary(s => s.Key, s => s.Value);
        Assert.Equal("TRWebUsers", settings["WebGroupName"]);
        Assert.Equal("", settings["SharedIP"]);
        Assert.NotNull(servers.GetAppPoolSettings(serviceId));
    }

    [Fact]
    public async Task Saving_a_web_services_settings_on_its_page_runs_the_providers_install_check_on_core_server()
    {
        using var core = CoreServer();
        var client = core.CreateClient();
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        using var db = new EsDatabase();
        using var scope = db.Scope(1);
        var servers = Controller(scope);
        var serverId = servers.AddServer(new ServerInfo { ServerName = "Core", ServerUrl = client.BaseAddress!.ToString(), Password = Password }, false);
        var iis = servers.GetProviders().Single(p => p.ProviderName == "IIS10");
        var serviceId = servers.AddService(new ServiceInfo { ServerId = serverId, ProviderId = iis.ProviderId });
        var accessor = new Microsoft.AspNetCore.Http.HttpContextAccessor
        {
            HttpContext = TalleRex.Tests.WebPortalServer.ServerFakes.Request(TalleRex.Tests.WebPortalServer.ServerFakes.Claims(
                new TalleRex.EnterpriseServer.Base.Users.UserInfo { UserId = 1, Username = "serveradmin", Role = TalleRex.EnterpriseServer.Base.Users.UserRole.Administrator },
                TalleRex.Base.Access.PeerPermContext.Admin)),
        };
        var proxies = new TalleRex.Core.WebPortal.Server.Common.ProxyProvider(accessor, scope.ServiceProvider);
        var page = new TalleRex.Core.WebPortal.Server.Controllers.Settings.Servers.ServiceController(proxies,
            new TalleRex.Core.WebPortal.Server.Services.AuthorizedUserProvider(accessor, proxies));

        // The page saves the settings, then asks Core.Server's ServiceProvider controller to install (it answered 404).
        Assert.Empty(await page.InstallService(serviceId));
    }

    [Fact]
    public void Only_an_administrator_changes_servers_and_a_server_with_services_is_kept()
    {
        using var db = new EsDatabase();
        using (var admin = db.Scope(1))
        {
            var servers = Controller(admin);
            var virtualId = servers.AddVirtualServer(new ServerInfo { ServerName = "Group" }, false);
            var iis = servers.GetProviders().Single(p => p.ProviderName == "IIS10");
            var serviceId = servers.AddService(new ServiceInfo { ServerId = virtualId, ProviderId = iis.ProviderId });
            Assert.True(serviceId > 0);
            Assert.Equal(ServerController.ErrorServerHasServices, servers.DeleteServer(virtualId));
            Assert.Equal(0, servers.DeleteService(serviceId));
            Assert.Equal(0, servers.DeleteServer(virtualId));
        }
        using var customer = db.Scope(1, TalleRex.EnterpriseServer.Base.Users.UserRole.User);
        Assert.Equal(ServerController.ErrorAccessDenied,
            Controller(customer).AddServer(new ServerInfo { ServerName = "X", VirtualServer = true }, false));
    }

    [Fact]
    public async Task A_virtual_server_takes_a_service_of_a_real_server_and_lists_it_under_its_group()
    {
        using var db = new EsDatabase();
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var real = new TalleRex.EnterpriseServer.Code.Data.Entity.Entities.ServersEntity { ServerName = "web1", ServerUrl = "http://web1.test", Password = "" };
        context.Add(real);
        context.SaveChanges();
        var servers = Controller(scope);
        var iis = servers.GetProviders().Single(p => p.ProviderName == "IIS10");
        var serviceId = servers.AddService(new ServiceInfo { ServerId = real.ServerID, ProviderId = iis.ProviderId });
        var virtualId = servers.AddVirtualServer(new ServerInfo { ServerName = "Cluster" }, false);
        var accessor = new Microsoft.AspNetCore.Http.HttpContextAccessor
        {
            HttpContext = TalleRex.Tests.WebPortalServer.ServerFakes.Request(TalleRex.Tests.WebPortalServer.ServerFakes.Claims(
                new TalleRex.EnterpriseServer.Base.Users.UserInfo { UserId = 1, Username = "serveradmin", Role = TalleRex.EnterpriseServer.Base.Users.UserRole.Administrator },
                TalleRex.Base.Access.PeerPermContext.Admin)),
        };
        var page = new TalleRex.Core.WebPortal.Server.Controllers.Settings.Servers.VirtualServersController(
            new TalleRex.Core.WebPortal.Server.Common.ProxyProvider(accessor, scope.ServiceProvider), null!);

        var available = Assert.Single((await page.GetAvailableVirtualServices(virtualId)).Servers);
        Assert.Equal(("web1", serviceId), (available.ServerName, available.Services.Single().ServiceId));
        Assert.Equal(0, servers.AddVirtualServices(virtualId, [serviceId]));
        var web = (await page.GetVirtualServers()).Single().GroupedServices.Single(g => g.Services.Count > 0);
        Assert.Equal((ResourceGroups.Web, "web1"), (web.GroupName, web.Services.Single().ServerName));
        Assert.Empty((await page.GetAvailableVirtualServices(virtualId)).Servers);
    }

    [Fact]
    public async Task The_server_page_lists_the_resource_groups_with_the_server_s_services_in_theirs()
    {
        using var db = new EsDatabase();
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var server = new ServersEntity { ServerName = "web1", ServerUrl = "http://127.0.0.1:1/" };
        context.Servers.Add(server);
        context.SaveChanges();
        var unix = context.Providers.First(p => p.ProviderName == "Unix");
        context.Services.Add(new ServicesEntity { ServerID = server.ServerID, ProviderID = unix.ProviderID, ServiceName = "Files" });
        context.SaveChanges();
        var accessor = new HttpContextAccessor { HttpContext = TalleRex.Tests.WebPortalServer.ServerFakes.Request(TalleRex.Tests.WebPortalServer.ServerFakes.Claims(
            new TalleRex.EnterpriseServer.Base.Users.UserInfo { UserId = 1, Username = "serveradmin", Role = TalleRex.EnterpriseServer.Base.Users.UserRole.Administrator }, TalleRex.Base.Access.PeerPermContext.Admin)) };
        var page = new TalleRex.Core.WebPortal.Server.Controllers.Settings.Servers.ServiceController(
            new TalleRex.Core.WebPortal.Server.Common.ProxyProvider(accessor, scope.ServiceProvider), new TalleRex.Core.WebPortal.Server.Services.AuthorizedUserProvider(accessor, null));

        var groups = await page.GetServerGroupServices(server.ServerID);

        Assert.Equal(context.ResourceGroups.Count(g => g.ShowGroup), groups.Count);
        Assert.Equal("Files", Assert.Single(Assert.Single(groups, g => g.GroupId == unix.GroupID).Services).Value);
        Assert.All(groups.Where(g => g.GroupId != unix.GroupID), g => Assert.Empty(g.Services));
    }
}
