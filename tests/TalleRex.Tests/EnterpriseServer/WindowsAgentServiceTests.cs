using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Base.WindowsAgent.AzureIoT;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.WindowsAgent;
using Xunit;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// Devices and their agent, run on the service class (it joins its interface, and so the es* clients, once all its
/// members are written): the agent's side as the WebDavPortal server's DeviceManager calls it, the page's side signed in.
/// </summary>
public class WindowsAgentServiceTests
{
    internal sealed record Orgs(int CustomerId, int OtherCustomerId, int OrgItemId, int OtherOrgItemId);

    internal static Orgs Seed(EsDatabase db)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
        var bravo = new UsersEntity { OwnerID = 1, Username = "bravo", RoleID = (int)UserRole.User, StatusID = 1 };
        context.AddRange(alpha, bravo);
        context.SaveChanges();
        var spaceA = new PackagesEntity { UserID = alpha.UserID, PackageName = "A", StatusID = 1 };
        var spaceB = new PackagesEntity { UserID = bravo.UserID, PackageName = "B", StatusID = 1 };
        context.AddRange(spaceA, spaceB);
        context.SaveChanges();
        var orgA = new ServiceItemsEntity { PackageID = spaceA.PackageID, ItemName = "acme" };
        var orgB = new ServiceItemsEntity { PackageID = spaceB.PackageID, ItemName = "other" };
        var domain = new DomainsEntity { PackageID = spaceA.PackageID, DomainName = "acme.test", RegistrarName = "" };
        context.AddRange(orgA, orgB, domain);
        context.SaveChanges();
        context.Add(new ExchangeOrganizationDomainsEntity { ItemID = orgA.ItemID, DomainID = domain.DomainID, IsHost = true });
        context.SaveChanges();
        return new Orgs(alpha.UserID, bravo.UserID, orgA.ItemID, orgB.ItemID);
    }

    private static WindowsAgentController Service(IServiceScope scope) =>
        ActivatorUtilities.CreateInstance<WindowsAgentController>(scope.ServiceProvider);

    private static DeviceInfo_App App(string name, string version) =>
        new() { AdditionalData = new Dictionary<string, JToken> { ["Name"] = name, ["Version"] = version, ["Publisher"] = "Contoso" } };

    [Fact]
    public async Task Device_registers_with_the_org_key_reports_and_shows_in_the_list_with_its_reported_domain_and_windows_version()
    {
        using var db = new EsDatabase();
        var orgs = Seed(db);
        string key;
        using (var page = db.Scope(orgs.CustomerId, UserRole.User))
        {
            Service(page).RenewUserlessKey(orgs.OrgItemId, UserlessKeyLifetime.Week);
            key = Service(page).GetUserlessKey(orgs.OrgItemId).Key;
        }

        var guid = Guid.NewGuid();
        using (var agent = db.Scope())
        {
            var service = Service(agent);
            Assert.True(service.CheckUserlessCredentials("acme.test", key, null));
            Assert.False(service.CheckUserlessCredentials("acme.test", "wrong", null));
            var id = service.RegisterDevice(Guid.Empty, guid, DeviceType.Windows, "", "PC-01", orgs.OrgItemId, 0, false, true, null);
            Assert.True(id > 0);
            Assert.Equal(0, service.SetInfo(id, "{\"SystemInfo\":{\"Ip\":{\"ExternalIp\":\"203.0.113.9\"},\"OS\":{\"Caption\":\"Windows 11 Pro\",\"DisplayVersion\":\"23H2\"},\"System\":{\"Domain\":\"acme.local\"}}}"));
            await service.SetDeviceApplications(id, new List<DeviceInfo_App> { App("7-Zip", "23.01"), App("Firefox", "126.0") });
            Assert.Throws<ArgumentException>(() => service.SetInfo(0, "{}"));
        }

        using (var page = db.Scope(orgs.CustomerId, UserRole.User))
        {
            var list = Service(page).GetDevicesPagedByFilter(new DevicesFilterPaged { OrgItemId = orgs.OrgItemId, PageSize = 10, OrderByAscDirection = true });
            var row = Assert.Single(list.Items);
            Assert.Equal("PC-01", row.Name);
            Assert.Equal("Windows 11 Pro", Service(page).GetDeviceById(row.ID, true).OperatingSystem);
            Assert.Equal(1, Service(page).GetDeviceGridPropertyFilters(new DevicesFilter { OrgItemId = orgs.OrgItemId })[DevicePropertyFilter.Domain]["acme.local"]);
            Assert.Equal("23H2", Assert.Single(Service(page).GetDashboardDevicesPaged(new UpdateDashboardFilter { OrgItemId = orgs.OrgItemId }).Items).OsDisplayVersion);
            var context = page.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            Assert.Equal(2, context.Device.Where(d => d.ID == row.ID).SelectMany(d => d.Application).Count());
        }
    }

    [Fact]
    public void Command_sent_from_the_page_is_fetched_by_the_agent_and_ends_when_run()
    {
        using var db = new EsDatabase();
        var orgs = Seed(db);
        var guid = Guid.NewGuid();
        int id;
        using (var agent = db.Scope())
            id = Service(agent).RegisterDevice(Guid.NewGuid(), guid, DeviceType.Windows, "jo", "PC-02", orgs.OrgItemId, 0, false, true, null);

        using (var page = db.Scope(orgs.CustomerId, UserRole.User))
            Service(page).AddDeviceLog(id, default, "panel", "hello");

        using (var agent = db.Scope())
        {
            var service = Service(agent);
            var command = Assert.Single(service.GetDeviceCommandsByDeviceId(id));
            Assert.Contains("WriteLogCommand", command.CommandType);
            Assert.Contains("hello", command.SerializedContent);
            Assert.Equal(command.ID, (int)service.GetHeartbeatCommandFlagByGuid(guid));
            service.RemoveHeartbeatCommandFlagByGuid(guid, (HeartbeatCommandFlag)command.ID);
            Assert.Empty(service.GetDeviceCommandsByDeviceId(id));
        }
    }

    [Fact]
    public void Device_of_another_organization_and_a_bad_key_are_refused()
    {
        using var db = new EsDatabase();
        var orgs = Seed(db);
        int id;
        using (var agent = db.Scope())
        {
            var service = Service(agent);
            id = service.RegisterDevice(Guid.Empty, Guid.NewGuid(), DeviceType.Windows, "", "PC-03", orgs.OrgItemId, 0, false, true, null);
            Assert.True(service.RegisterDevice(Guid.Empty, Guid.Empty, DeviceType.Windows, "", "X", orgs.OrgItemId, 0, false, true, null) < 0);
            Assert.False(service.CheckUserlessCredentials("acme.test", "any", null));
        }

        using var other = db.Scope(orgs.OtherCustomerId, UserRole.User);
        Assert.Throws<UnauthorizedAccessException>(() => Service(other).GetDeviceById(id, false));
        Assert.Throws<UnauthorizedAccessException>(() => Service(other).RebootDevice(id));
        Assert.Throws<UnauthorizedAccessException>(() => Service(other).GetDevicesPagedByFilter(new DevicesFilterPaged { OrgItemId = orgs.OrgItemId }));
    }

    [Fact]
    public async Task Twin_of_a_device_on_the_IoT_hub_holds_the_page_s_desired_and_the_device_s_reported_properties()
    {
        using var db = new EsDatabase();
        var orgs = Seed(db);
        var guid = Guid.NewGuid();
        int id;
        using (var agent = db.Scope())
            id = Service(agent).RegisterDevice(Guid.Empty, guid, DeviceType.Windows, "", "PC-04", orgs.OrgItemId, 0, true, true, null);
        AzureIoTHub.IoTHub.Instance.GetDevice(guid.ToString()).Report(new Dictionary<string, string> { ["AgentVersion"] = "5.1" });

        using var page = db.Scope(orgs.CustomerId, UserRole.User);
        var es = page.ServiceProvider.GetRequiredService<esWindowsAgent>();
        await es.UpdateIoTDesiredProperiesAsync(id, [new TwinProperty("TelemetryInterval", "30")]);
        var twin = await es.GetIoTTwinAsync(id);
        Assert.Equal(("30", "5.1", true), (twin.GetDesiredProperty("TelemetryInterval"), twin.GetReportedProperty("AgentVersion"), twin.IsOnline));

        await es.RemoveDeviceFromAzureIoTHubAsync(guid, orgs.OrgItemId);
        Assert.False((await es.GetDeviceByIdAsync(id, false)).IoTEnabled);
        Assert.Throws<KeyNotFoundException>(() => AzureIoTHub.IoTHub.Instance.GetDevice(guid.ToString()));
    }
}
