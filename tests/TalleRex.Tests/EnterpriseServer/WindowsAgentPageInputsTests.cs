using System;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using Xunit;
using static TalleRex.Tests.EnterpriseServer.WindowsAgentMoreServiceTests;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// What the devices pages ask beside the device: the tickets tab's refresh, the application's devices searched in one
/// column, and the map with the IP geolocation API on or off. Signed in as the organization's owner.
/// </summary>
public class WindowsAgentPageInputsTests
{
    [Fact]
    public async Task Device_tickets_refresh_takes_the_connectwise_status_first()
    {
        using var db = new EsDatabase();
        var s = Seed(db);
        await using var connectWise = global::ConnectWise.Api.Program.CreateApp(["--urls", "http://127.0.0.1:0"]);
        await connectWise.StartAsync();
        var url = connectWise.Urls.First() + "/v4_6_release/apis/3.0/";
        using var http = new System.Net.Http.HttpClient();
        http.DefaultRequestHeaders.Authorization = new("Basic", Convert.ToBase64String("c+p:k"u8.ToArray()));
        (await http.PostAsync(url + "service/tickets", System.Net.Http.Json.JsonContent.Create(new { summary = "PC slow", status = new { name = "Closed" }, closedFlag = true }))).EnsureSuccessStatusCode();
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            foreach (var (name, value) in new[] { (UserSettings.CONNECT_WISE_POLICY_INTEGRATION_ENABLED, "True"), (UserSettings.CONNECT_WISE_POLICY_API_URL, url) })
                context.UserSettings.Add(new UserSettingsEntity { UserID = 1, SettingsName = UserSettings.CONNECT_WISE_POLICY, PropertyName = name, PropertyValue = value });
            context.DeviceDiagnosisTickets.Add(new DeviceDiagnosisTicketsEntity { TicketId = 1, DeviceId = s.DeviceId, Summary = "PC slow", LastStatusName = "New", CreatedUtc = DateTime.UtcNow });
            context.SaveChanges();
        }

        using var page = db.Scope(s.CustomerId, UserRole.User);
        Assert.Equal(("New", false), (await Service(page).GetDeviceTickets(s.DeviceId, false)).Select(t => (t.StatusName, t.IsClosed)).Single());
        Assert.Equal(("Closed", true), (await Service(page).GetDeviceTickets(s.DeviceId, true)).Select(t => (t.StatusName, t.IsClosed)).Single());
    }

    /// <summary>The tickets tab's rows pass the portal's mapper: their source, which the Enterprise Server leaves at its default, is ConnectWise.</summary>
    [Fact]
    public void A_device_ticket_reaches_the_tickets_tab_as_a_ConnectWise_ticket() =>
        Assert.Equal(TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceTicketSourceUi.ConnectWise,
            TalleRex.Core.WebPortal.Server.Mapper.WebMapper.ToDeviceTicketInfoUi(new DeviceTicketInfo { TicketId = 1 })!.Source);

    [Fact]
    public async Task Application_devices_are_searched_in_the_chosen_column()
    {
        using var db = new EsDatabase();
        var s = Seed(db);
        int appId;
        using (var scope = db.Scope(1))
        {
            Service(scope).RegisterDevice(Guid.NewGuid(), Guid.NewGuid(), DeviceType.Windows, "pcadmin", "LAPTOP-7", s.OrgItemId, 0, false, true, null);
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var app = new ApplicationsEntity { Name = "7-Zip", Version = "24.08", Vendor = "Igor Pavlov" };
            foreach (var device in context.Device.Where(d => d.ItemID == s.OrgItemId).ToList())
                device.Application.Add(app);
            context.SaveChanges();
            appId = app.Id;
        }

        using var page = db.Scope(s.CustomerId, UserRole.User);
        async Task<string[]> Names(string column, string value) =>
            (await Service(page).GetApplicationDevicesPaged(s.OrgItemId, appId, 10, 0, column, value, "DeviceName")).Data.Select(d => d.DeviceName).ToArray();
        Assert.Equal(["PC-01"], await Names("DeviceName", "pc"));
        Assert.Equal(["LAPTOP-7"], await Names("CurrentUser", "pc"));
        Assert.Equal(["LAPTOP-7", "PC-01"], await Names("", "pc"));
    }

    [Fact]
    public async Task Devices_map_places_by_ip_only_with_the_geolocation_api_on()
    {
        using var db = new EsDatabase();
        var s = Seed(db);
        using (var scope = db.Scope(1))
        {
            Service(scope).RegisterDevice(Guid.NewGuid(), Guid.NewGuid(), DeviceType.Windows, "ann", "LAPTOP-7", s.OrgItemId, 0, false, true, null);
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var geo = new IpGeolocationDataEntity { ItemId = s.OrgItemId, ExternalIp = "203.0.113.7", LocationLatitude = 52.5, LocationLongitude = 13.4, CreatedDate = DateTime.UtcNow };
            context.Add(geo);
            context.SaveChanges();
            context.Device.Single(d => d.ID == s.DeviceId).IpGeolocationDataId = geo.Id;
            context.SaveChanges();
        }

        using var page = db.Scope(s.CustomerId, UserRole.User);
        var filter = new DevicesFilterPaged { OrgItemId = s.OrgItemId };
        var located = Assert.Single(await Service(page).GetDevicesOnMapByFilter(filter, true));
        Assert.Equal(("PC-01", "jo", "Online", 52.5m, s.OrgItemId), (located.Name, located.CurrentUser, located.Status, located.Latitude!.Value, located.OrgItemId));
        Assert.Equal(["LAPTOP-7", "PC-01"], (await Service(page).GetDevicesOnMapByFilter(filter, false)).Select(d => d.Name).Order().ToArray());
    }
}
