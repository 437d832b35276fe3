using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds;
using TalleRex.Core.WebPortal.Dto.Organizations.Rds.EditCollection;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Server.Services.Organizations.Rds;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.RemoteDesktopServices;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.RemoteDesktopServices;
using TalleRex.Tests.CoreServer;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// An organization's Remote Desktop Services from the RDS pages through the es* clients to the RDS service on SQLite,
/// and Core.Server on loopback with a recording RDS provider: a session host, a collection, an application and a
/// user; then the plan's RDS quotas, the host's place between organization and collection, and access refusal.
/// </summary>
[Collection("PowerShell module path")]
public partial class RemoteDesktopServiceTests : IAsyncLifetime
{
    private const string Password = "rds-s3cret";
    private WebApplication _core = null!;
    private string _url = null!;

    public async Task InitializeAsync()
    {
        // Port 0: the server takes a free port itself (a port probed first could be taken by another test meanwhile).
        _core = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server", "--urls", "http://127.0.0.1:0", "--Security:Password=" + Password]);
        await _core.StartAsync();
        _url = _core.Urls.First() + "/";
    }

    public async Task DisposeAsync() => await _core.DisposeAsync();

    /// <summary>The organization "acme" of alpha's space, which gets an RDS service on this Core.Server and its RDS quotas (5 each unless given).</summary>
    private UserRolesServiceTests.Org Seed(EsDatabase db, params (string Name, int Value)[] quotas) => Seed(db, typeof(RecordingRemoteDesktopServices), quotas);

    private UserRolesServiceTests.Org Seed(EsDatabase db, Type providerType, params (string Name, int Value)[] quotas) => UserRolesServiceTests.SeedOrganization(db, (context, space) =>
    {
        var group = context.ResourceGroups.Single(g => g.GroupName == "RDS");
        var server = new ServersEntity { ServerName = "rdcb01", ServerUrl = _url, Password = Password };
        var provider = new ProvidersEntity { GroupID = group.GroupID, ProviderName = "RemoteDesktopServices2019", DisplayName = "RDS", ProviderType = providerType.AssemblyQualifiedName };
        context.AddRange(server, provider);
        context.SaveChanges();
        var service = new ServicesEntity { ServerID = server.ServerID, ProviderID = provider.ProviderID, ServiceName = "RDS" };
        context.Services.Add(service);
        context.SaveChanges();
        context.ServiceProperties.AddRange(new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "RootOu", PropertyValue = "OU=Hosting,DC=acme,DC=test" },
            new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "ComputersRootOu", PropertyValue = "OU=RDS,DC=acme,DC=test" });
        space.OverrideQuotas = true;
        context.SaveChanges();
        context.PackageServices.Add(new PackageServicesEntity { PackageID = space.PackageID, ServiceID = service.ServiceID });
        context.PackageResources.Add(new PackageResourcesEntity { PackageID = space.PackageID, GroupID = group.GroupID });
        var plan = new Dictionary<string, int> { ["RDS.Collections"] = 5, ["RDS.Servers"] = 5, ["RDS.Users"] = 5 };
        foreach (var (name, value) in quotas)
            plan[name] = value;
        foreach (var (name, value) in plan)
            context.PackageQuotas.Add(new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = context.Quotas.Single(q => q.QuotaName == name).QuotaID, QuotaValue = value });
        context.SaveChanges();
    });

    private static IRemoteDesktopServicesController Rds(IServiceScope scope) => scope.ServiceProvider.GetRequiredService<IRemoteDesktopServicesController>();

    /// <summary>A session host answering the provider's checks, recorded by an administrator and given to the organization.</summary>
    private static int Host(EsDatabase db, int? itemId, string fqdn)
    {
        RecordingProvider.SetAnswer<RecordingRemoteDesktopServices>(nameof(RecordingRemoteDesktopServices.CheckServerAvailability), true);
        RecordingProvider.SetAnswer<RecordingRemoteDesktopServices>(nameof(RecordingRemoteDesktopServices.CheckSessionHostFeatureInstallation), true);
        using var scope = db.Scope(1);
        var added = Rds(scope).AddRdsServer(new RdsServer { FqdName = fqdn }, itemId);
        Assert.True(added.IsSuccess, string.Join(";", added.ErrorCodes));
        return int.Parse(added.AdditionalInfo);
    }

    private static (IProxyProvider Proxies, RdsController Rds, RdsCollectionController Collection) Pages(IServiceScope scope, int userId)
    {
        var proxies = new ProxyProvider(new HttpContextAccessor(), scope.ServiceProvider);
        var (authorized, _) = SignedIn(proxies, Claims(new UserInfo { UserId = userId, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer));
        return (proxies, new RdsController(proxies, authorized, null!, null!),
            new RdsCollectionController(proxies, authorized, new RdsCollectionEditService(proxies, null!)));
    }

    [Fact]
    public async Task A_collection_gets_a_session_host_an_application_and_a_user_from_the_RDS_pages()
    {
        using var db = new EsDatabase();
        var org = Seed(db);
        var hostId = Host(db, org.ItemId, "RDSH01.acme.test");
        using var scope = db.Scope(org.CustomerId, UserRole.User);
        var (proxies, rds, page) = Pages(scope, org.CustomerId);

        RecordingProvider.SetAnswer<RecordingRemoteDesktopServices>(nameof(RecordingRemoteDesktopServices.CreateCollection), new ExternalLogResult<string> { Result = "acmedesk" });
        var collectionId = await proxies.RDS.SetCreateRdsCollectionTaskAsync(org.ItemId, new RdsCollection { Name = "Desk", Servers = [new RdsServer { Id = hostId }] });
        Assert.True(collectionId > 0, collectionId.ToString());
        var created = (RdsCollection)RecordingProvider.CallOf<RecordingRemoteDesktopServices>(nameof(RecordingRemoteDesktopServices.CreateCollection))![1]!;
        Assert.Equal(("Desk", "rdsh01.acme.test"), (created.Name, Assert.Single(created.Servers).FqdName));
        Assert.Equal("rdsh01.acme.test", Assert.Single((await page.GetRdsCollection(collectionId)).Servers).FqdName);
        // The collections list links a collection once it is active.
        var listed = Assert.Single((await rds.GetOrganizationRdsCollectionsPaged(new RdsCollectionsTablePagedFilter { OrgItemId = org.ItemId, PageSize = 10 })).Data);
        Assert.Equal(RdsCollectionStatusUi.Active, listed.CollectionStatus);

        RecordingProvider.SetAnswer<RecordingRemoteDesktopServices>(nameof(RecordingRemoteDesktopServices.GetCollectionRemoteApplications), new List<RemoteApplication>());
        RecordingProvider.SetAnswer<RecordingRemoteDesktopServices>(nameof(RecordingRemoteDesktopServices.AddRemoteApplication), new TalleRex.Providers.Base.ResultObjects.ResultObject { IsSuccess = true });
        await page.UpdateRdsCollectionRemoteApplications(new EditCollectionAppsUi
        {
            OrgItemId = org.ItemId, CollectionId = collectionId,
            CollectionApps = [new RemoteApplicationUi { Alias = "calc", DisplayName = "Calculator", FilePath = @"c:\windows\system32\calc.exe" }],
        });
        var app = RecordingProvider.CallOf<RecordingRemoteDesktopServices>(nameof(RecordingRemoteDesktopServices.AddRemoteApplication))!;
        Assert.Equal(("Desk", "calc"), ((string)app[0]!, ((RemoteApplication)app[1]!).Alias));
        Assert.Equal("acmedesk", RecordingProvider.CallOf<RecordingRemoteDesktopServices>(nameof(RecordingRemoteDesktopServices.SetFullDesktopSettings))![0]);

        await page.UpdateRdsCollectionUsers(new EditCollectionUsersUi { OrgItemId = org.ItemId, PackageId = org.PackageId, CollectionId = collectionId, CollectionAccountIds = [org.Ann] });
        Assert.Equal(new object?[] { "acme", "Desk" }, RecordingProvider.CallOf<RecordingRemoteDesktopServices>(nameof(RecordingRemoteDesktopServices.SetUsersInCollection))![..2]);
        Assert.Equal("ANN", Assert.Single(await page.GetRdsCollectionUsers(collectionId)).DisplayName);
        Assert.Equal("Desk", Assert.Single(await rds.GetAccountRdsCollections(org.Ann)).Name);
    }

    [Fact]
    public async Task On_the_RDS_provider_and_the_stand_in_module_a_collection_gets_hosts_an_application_and_a_user()
    {
        // Core.Server's runspaces find the stand-in RemoteDesktop and ActiveDirectory modules (stubs/*.PowerShell) by PSModulePath, as README starts it.
        var root = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(root, "stubs", "RemoteDesktop.PowerShell")))
            root = Path.GetDirectoryName(root)!;
        var (modulePath, data, directory) = (Environment.GetEnvironmentVariable("PSModulePath"), Path.Combine(Path.GetTempPath(), "rds-" + Guid.NewGuid() + ".json"), Path.Combine(Path.GetTempPath(), "ad-" + Guid.NewGuid() + ".json"));
        Environment.SetEnvironmentVariable("PSModulePath", string.Join(Path.PathSeparator, new[] { "RemoteDesktop", "ActiveDirectory", "ServerManager" }.Select(m => Path.Combine(root, "stubs", m + ".PowerShell"))));
        Environment.SetEnvironmentVariable("RDS_STUB_DATA", data);
        Environment.SetEnvironmentVariable("AD_STUB_DATA", directory);
        Environment.SetEnvironmentVariable("SERVERMANAGER_STUB_DATA", directory + ".features");
        try
        {
            using var db = new EsDatabase();
            var org = Seed(db, typeof(TalleRex.Core.Providers.RemoteDesktopServices.Windows.RemoteDesktopServicesProvider));
            var (first, second) = (Host(db, org.ItemId, "rdsh01.acme.test"), Host(db, org.ItemId, "rdsh02.acme.test"));
            using var scope = db.Scope(org.CustomerId, UserRole.User);
            var (proxies, rds, page) = Pages(scope, org.CustomerId);

            var collectionId = await proxies.RDS.SetCreateRdsCollectionTaskAsync(org.ItemId, new RdsCollection { Name = "Front Desk", Servers = [new RdsServer { Id = first }] });
            Assert.True(collectionId > 0, collectionId.ToString());
            Assert.True(Rds(scope).EditRdsCollection(org.ItemId, new RdsCollection { Id = collectionId, Servers = [new RdsServer { Id = first }, new RdsServer { Id = second }] }).IsSuccess);
            await page.UpdateRdsCollectionRemoteApplications(new EditCollectionAppsUi
            {
                OrgItemId = org.ItemId, CollectionId = collectionId,
                CollectionApps = [new RemoteApplicationUi { DisplayName = "Calculator", FilePath = @"C:\Windows\System32\calc.exe" }, new RemoteApplicationUi { IsFullDesktop = true }],
            });
            await page.UpdateRdsCollectionUsers(new EditCollectionUsersUi { OrgItemId = org.ItemId, PackageId = org.PackageId, CollectionId = collectionId, CollectionAccountIds = [org.Ann] });

            // Read back from the stand-in through the provider.
            var rdsService = Rds(scope);
            Assert.Equal(["rdsh01.acme.test", "rdsh02.acme.test"], rdsService.GetRdsCollectionSessionHosts(collectionId));
            Assert.Equal(("calc", "Calculator"), rdsService.GetCollectionRemoteApplications(org.ItemId, "Front Desk").Select(a => (a.Alias, a.DisplayName)).Single());
            Assert.True(rdsService.GetFullDesktopSettings(org.ItemId, collectionId).Enabled);
            // The applications page offers the hosts' programs; each carries a (empty) user group list, which the page reads.
            var offered = (await page.GetCollectionRemoteApplications(org.ItemId, collectionId)).All;
            Assert.Contains(offered, a => a.DisplayName == "Notepad" && a.UserGroups.Length == 0);
            Assert.Equal("ANN", Assert.Single(await page.GetRdsCollectionUsers(collectionId)).DisplayName);
            var deployment = System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(data))!;
            Assert.Equal("ann@acme.test", deployment["Collections"]!["Front Desk"]!["UserGroups"]![0]!.GetValue<string>());
            Assert.NotNull(System.Text.Json.Nodes.JsonNode.Parse(File.ReadAllText(directory))!["Objects"]!["cn=rdsh02,ou=front desk,ou=acme,ou=hosting,dc=acme,dc=test"]);
        }
        finally
        {
            Environment.SetEnvironmentVariable("PSModulePath", modulePath);
            Environment.SetEnvironmentVariable("AD_STUB_DATA", null);
            Environment.SetEnvironmentVariable("SERVERMANAGER_STUB_DATA", null);
            File.Delete(data);
            File.Delete(directory);
            File.Delete(directory + ".features");
        }
    }

    [Fact]
    public async Task A_session_host_added_for_an_organization_chosen_by_name_on_the_add_page_is_the_organizations()
    {
        using var db = new EsDatabase();
        var org = Seed(db);
        RecordingProvider.SetAnswer<RecordingRemoteDesktopServices>(nameof(RecordingRemoteDesktopServices.CheckServerAvailability), true);
        RecordingProvider.SetAnswer<RecordingRemoteDesktopServices>(nameof(RecordingRemoteDesktopServices.CheckSessionHostFeatureInstallation), true);
        using var scope = db.Scope(1);
        var proxies = new ProxyProvider(new HttpContextAccessor(), scope.ServiceProvider);
        var (authorized, _) = SignedIn(proxies, Claims(new UserInfo { UserId = 1, Username = "serveradmin", Role = UserRole.Administrator }, PeerPermContext.Admin));

        // The page sends the organization's name (ItemName), no item id.
        await new RdsController(proxies, authorized, null!, null!).AddRdsServer(new RdsServerUi { FqdName = "rdsh05.acme.test", ServerId = 1, ItemName = "Acme" }, null);
        Assert.Equal(org.ItemId, scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().RDSServers.Single().ItemID);
        Assert.Equal("acme", RecordingProvider.CallOf<RecordingRemoteDesktopServices>(nameof(RecordingRemoteDesktopServices.MoveRdsServerToTenantOu))![1]);
    }

    [Fact]
    public void The_plans_RDS_quotas_refuse_a_second_collection_and_a_user_over_the_count()
    {
        using var db = new EsDatabase();
        var org = Seed(db, ("RDS.Collections", 1), ("RDS.Users", 1));
        var first = Host(db, org.ItemId, "rdsh01.acme.test");
        var second = Host(db, org.ItemId, "rdsh02.acme.test");
        using var scope = db.Scope(org.CustomerId, UserRole.User);
        var rds = Rds(scope);
        RecordingProvider.SetAnswer<RecordingRemoteDesktopServices>(nameof(RecordingRemoteDesktopServices.CreateCollection), new ExternalLogResult<string> { Result = "a" });

        var desk = rds.AddRdsCollection(org.ItemId, new RdsCollection { Name = "Desk", Servers = [new RdsServer { Id = first }] });
        Assert.True(desk > 0);
        Assert.Equal(RemoteDesktopServicesController.CodeInvalidData, rds.AddRdsCollection(org.ItemId, new RdsCollection { Name = "Apps", Servers = [new RdsServer { Id = second }] }));

        Assert.True(rds.SetUserToRDSCollections(org.ItemId, org.Ann, [desk]).IsSuccess);
        var refused = rds.SetUserToRDSCollections(org.ItemId, org.Ben, [desk]);
        Assert.Equal("RDS_USERS_QUOTA_HAS_BEEN_REACHED: Exception of type 'System.Exception' was thrown.", Assert.Single(refused.ErrorCodes));
        Assert.Equal(1, rds.GetOrganizationRdsUsersCount(org.ItemId));
    }

    [Fact]
    public void A_host_in_a_collection_stays_with_its_organization_until_the_collection_goes_and_another_customer_is_refused()
    {
        using var db = new EsDatabase();
        var org = Seed(db);
        var hostId = Host(db, org.ItemId, "rdsh01.acme.test");
        Host(db, null, "rdsh09.acme.test");
        using var customer = db.Scope(org.CustomerId, UserRole.User);
        var rds = Rds(customer);
        Assert.Equal("rdsh09.acme.test", Assert.Single(rds.GetFreeRdsServersPaged(org.PackageId, "", "", "", 0, 10).Servers).FqdName);
        RecordingProvider.SetAnswer<RecordingRemoteDesktopServices>(nameof(RecordingRemoteDesktopServices.CreateCollection), new ExternalLogResult<string> { Result = "a" });
        var desk = rds.AddRdsCollection(org.ItemId, new RdsCollection { Name = "Desk", Servers = [new RdsServer { Id = hostId }] });

        Assert.Equal(RemoteDesktopServicesController.ErrorServerNotFree, Assert.Single(rds.RemoveRdsServerFromOrganization(org.ItemId, hostId).ErrorCodes));
        RecordingProvider.SetAnswer<RecordingRemoteDesktopServices>(nameof(RecordingRemoteDesktopServices.RemoveCollection), true);
        Assert.True(rds.RemoveRdsCollection(org.ItemId, rds.GetRdsCollection(desk)).IsSuccess);
        Assert.Equal(hostId, Assert.Single(rds.GetOrganizationFreeRdsServersPaged(org.ItemId, "", "", "", 0, 10).Servers).Id);
        Assert.True(rds.RemoveRdsServerFromOrganization(org.ItemId, hostId).IsSuccess);

        using var other = db.Scope(org.OtherCustomerId, UserRole.User);
        Assert.Throws<UnauthorizedAccessException>(() => Rds(other).GetOrganizationRdsCollections(org.ItemId));
        Assert.Equal(RemoteDesktopServicesController.CodeAccessDenied, Rds(other).AddRdsCollection(org.ItemId, new RdsCollection { Name = "X", Servers = [new RdsServer { Id = hostId }] }));
    }
}
