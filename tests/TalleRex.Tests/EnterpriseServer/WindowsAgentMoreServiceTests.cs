using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Linq;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Diagnostics;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Infos;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.WindowsAgent;
using TalleRex.EnterpriseServer.Code.WindowsAgent.Diagnostics;
using TalleRex.Providers.Base.HostedSolution;
using Xunit;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The device's settings profiles, local users, diagnostics, logs and location, run on the service class (it joins its
/// interface, and so the es* clients and the portal's controllers, once all its members are written): the agent's side
/// as the WebDavPortal server calls it, the page's side signed in as the organization's owner.
/// </summary>
public class WindowsAgentMoreServiceTests
{
    internal sealed record Seeded(int CustomerId, int OtherCustomerId, int OrgItemId, int OtherOrgItemId, Guid DeviceGuid, int DeviceId);

    internal static Seeded Seed(EsDatabase db)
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
        context.AddRange(orgA, orgB);
        context.SaveChanges();
        var guid = Guid.NewGuid();
        var id = Service(scope).RegisterDevice(Guid.NewGuid(), guid, DeviceType.Windows, "jo", "PC-01", orgA.ItemID, 0, false, true, null);
        return new Seeded(alpha.UserID, bravo.UserID, orgA.ItemID, orgB.ItemID, guid, id);
    }

    internal static WindowsAgentController Service(IServiceScope scope) =>
        ActivatorUtilities.CreateInstance<WindowsAgentController>(scope.ServiceProvider);

    private static WinAgentSettingsValue Value(string key, string value) => new() { Key = key, Value = value };

    [Fact]
    public void Organization_profile_reaches_the_agent_over_the_platform_default()
    {
        using var db = new EsDatabase();
        var s = Seed(db);
        using (var admin = db.Scope(1))
        {
            var def = Service(admin).GetWinAgentSettingsDefault();
            def.Settings = [Value(nameof(WinAgentSettingsKey.MaxUploadSize), "10"), Value(nameof(WinAgentSettingsKey.NumberOfDaysBeforeOrphaned), "30")];
            Service(admin).CreateOrUpdateWinAgentSettings(def);
        }

        int profileId;
        using (var page = db.Scope(s.CustomerId, UserRole.User))
        {
            profileId = Service(page).CreateOrUpdateWinAgentSettings(new WinAgentSettings
            {
                Name = "Acme", ItemId = s.OrgItemId, Type = WinAgentSettingsType.WinAgentSettingsDefault,
                Settings = [Value(nameof(WinAgentSettingsKey.MaxUploadSize), "50")],
            });
            var def = Service(page).GetWinAgentSettingsDefault();
            Assert.Throws<UnauthorizedAccessException>(() => Service(page).CreateOrUpdateWinAgentSettings(def));
        }

        using (var agent = db.Scope())
        {
            var settings = Service(agent).GetOrganizationDeviceSettingsByDeviceGuid(s.DeviceGuid, s.OrgItemId);
            Assert.Equal(50, settings.MaxUploadSize);
            Assert.Equal(30, settings.NumberOfDaysBeforeOrphaned);
            Assert.Equal(profileId, settings.Id);
        }

        using var other = db.Scope(s.OtherCustomerId, UserRole.User);
        Assert.Throws<UnauthorizedAccessException>(() => Service(other).GetWinAgentSettings(profileId));
        Assert.Throws<UnauthorizedAccessException>(() => Service(other).GetDeviceSettings(s.DeviceId));
    }

    [Fact]
    public void Local_users_of_the_report_list_on_the_page_and_changes_go_back_as_commands()
    {
        using var db = new EsDatabase();
        var s = Seed(db);
        LocalUsersInfo Report(params string[] users) => new()
        {
            AdditionalData = new Dictionary<string, JToken>
            {
                ["Users"] = new JArray(users.Select(u => new JObject { ["Name"] = u, ["SID"] = "S-1-" + u, ["FullName"] = u.ToUpper() })),
                ["Groups"] = new JArray(new JObject { ["Name"] = "Administrators", ["SID"] = "S-1-5-32-544" }),
                ["Memberships"] = new JArray(new JObject { ["UserSID"] = "S-1-alice", ["GroupSID"] = "S-1-5-32-544" }),
            },
        };
        using (var agent = db.Scope())
            Service(agent).SetLocalUsersInfo(s.DeviceId, Report("alice", "bob"));

        using (var page = db.Scope(s.CustomerId, UserRole.User))
        {
            var service = Service(page);
            Assert.Equal(2, service.GetDeviceLocalUsers(s.DeviceId, "", "", "", 0, 10).Count);
            var alice = Assert.Single(service.GetDeviceLocalUsers(s.DeviceId, "Name", "%ali%", "Name", 0, 10).Items);
            Assert.Equal("Administrators", Assert.Single(service.GetDeviceLocalGroupsForUser(alice.Id)).Name);
            var bob = service.GetDeviceLocalUsers(s.DeviceId, "Name", "%bob%", "", 0, 10).Items.Single();
            service.DeleteLocalUserCommand(bob.Id);
            var command = Assert.Single(service.GetDeviceCommandsByDeviceId(s.DeviceId));
            Assert.Contains("DeleteLocalUserCommand", command.CommandType);
            Assert.Contains("S-1-bob", command.SerializedContent);
        }

        using (var agent = db.Scope())
            Service(agent).SetLocalUsersInfo(s.DeviceId, Report("alice"));
        using (var page = db.Scope(s.CustomerId, UserRole.User))
            Assert.Equal("alice", Assert.Single(Service(page).GetDeviceLocalUsers(s.DeviceId, "", "", "", 0, 10).Items).Name);
    }

    [Fact]
    public async Task Diagnostics_asked_for_on_the_page_become_available_when_the_agent_uploads()
    {
        using var db = new EsDatabase();
        var s = Seed(db);
        using (var page = db.Scope(s.CustomerId, UserRole.User))
        {
            Service(page).RequestDeviceDiagnostics(s.DeviceId, DiagnosticCollectionProfile.Standard, false, "slow start", null);
            var bundle = Assert.Single(await Service(page).GetDeviceDiagnosticBundles(s.DeviceId, s.OrgItemId));
            Assert.Equal(DiagnosticBundleStatus.Pending, bundle.Status);
            Assert.Contains("CollectDiagnosticsCommand", Assert.Single(Service(page).GetDeviceCommandsByDeviceId(s.DeviceId)).CommandType);
        }

        using (var agent = db.Scope())
        {
            await Service(agent).BeginDiagnosticBundleUpload(s.DeviceGuid, new DiagnosticBundleUploadBeginRequest(), s.OrgItemId);
            Assert.True(await Service(agent).CompleteDiagnosticBundleUpload(s.DeviceGuid, new DiagnosticBundleUploadCompleteRequest()));
            Assert.False(await Service(agent).CompleteDiagnosticBundleUpload(s.DeviceGuid, new DiagnosticBundleUploadCompleteRequest()));
        }

        using (var page = db.Scope(s.CustomerId, UserRole.User))
            Assert.Equal(DiagnosticBundleStatus.Available, Assert.Single(await Service(page).GetDeviceDiagnosticBundles(s.DeviceId, null)).Status);
        using var other = db.Scope(s.OtherCustomerId, UserRole.User);
        await Assert.ThrowsAsync<UnauthorizedAccessException>(() => Service(other).GetDeviceDiagnosticBundles(s.DeviceId, null));
    }

    [Fact]
    public void Logs_are_taken_once_for_a_request_and_refused_without_one()
    {
        using var db = new EsDatabase();
        var s = Seed(db);
        using (var agent = db.Scope())
            Assert.Throws<InvalidOperationException>(() => Service(agent).SendLogsEmail(s.DeviceGuid, [1, 2, 3], null, s.OrgItemId));

        using (var page = db.Scope(s.CustomerId, UserRole.User))
            Service(page).SendLogs("it@acme.test", s.DeviceId, DiagnosticCollectionProfile.AgentLogs, false, null!, null);

        using var agent2 = db.Scope();
        var context = agent2.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var request = Assert.Single(context.DeviceLogMailRequests.ToList());
        Service(agent2).SendLogsEmail(s.DeviceGuid, [1, 2, 3], request.RequestGuid, s.OrgItemId);
        Assert.Throws<InvalidOperationException>(() => Service(agent2).SendLogsEmail(s.DeviceGuid, [1, 2, 3], request.RequestGuid, s.OrgItemId));
    }

    [Fact]
    public void Location_follows_the_ip_within_the_devices_organization()
    {
        using var db = new EsDatabase();
        var s = Seed(db);
        int own, foreign;
        using (var admin = db.Scope(1))
        {
            var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var office = new OrganizationLocationsEntity { ItemID = s.OrgItemId, LocationName = "Office", LocationId = "", LocationCode = "", WebsiteUrl = "" };
            var elsewhere = new OrganizationLocationsEntity { ItemID = s.OtherOrgItemId, LocationName = "Elsewhere", LocationId = "", LocationCode = "", WebsiteUrl = "" };
            context.AddRange(office, elsewhere);
            var address = new IPAddressesEntity { ExternalIP = "198.51.100.7", PoolID = 1 };
            context.Add(address);
            context.SaveChanges();
            var package = context.ServiceItems.Where(i => i.ItemID == s.OrgItemId).Select(i => i.PackageID).First()!.Value;
            context.Add(new PackageIPAddressesEntity { PackageID = package, AddressID = address.AddressID, OrgID = s.OrgItemId, LocationId = office.ID });
            context.SaveChanges();
            (own, foreign) = (office.ID, elsewhere.ID);
        }

        using var agent = db.Scope();
        var service = Service(agent);
        Assert.Equal(own, service.GetLocationByIPAddress("198.51.100.7", s.OrgItemId));
        Assert.Equal(0, service.GetLocationByIPAddress("198.51.100.7", s.OtherOrgItemId));
        service.UpdateDeviceOrgLocationById(s.DeviceId, own, false);
        Assert.Throws<ArgumentException>(() => service.UpdateDeviceOrgLocationById(s.DeviceId, foreign, false));
        Assert.Equal(own, service.GetDeviceLite(s.DeviceGuid, false).OrganizationLocationId);
    }

    [Fact]
    public void Domain_users_synced_by_the_agent_are_imported_and_mapped_to_the_organizations_users()
    {
        using var db = new EsDatabase();
        var s = Seed(db);
        int accountId;
        using (var admin = db.Scope(1))
        {
            var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var account = new ExchangeAccountsEntity { ItemID = s.OrgItemId, AccountName = "ann", DisplayName = "Ann", UserPrincipalName = "ann@acme.test", CreatedDate = DateTime.UtcNow };
            context.Add(account);
            context.SaveChanges();
            accountId = account.AccountID;
        }

        var users = new List<OrganizationUser>
        {
            new() { UserPrincipalName = "ann@acme.test", DisplayName = "Ann", DistinguishedName = "CN=Ann,DC=acme" },
            new() { UserPrincipalName = "joe@acme.test", DisplayName = "Joe" },
        };
        using (var agent = db.Scope())
        {
            var remoteAd = agent.ServiceProvider.GetRequiredService<IRemoteAdController>();
            remoteAd.SetDeviceRemoteAd(s.DeviceId, true);
            remoteAd.UpdateRemoteAdUsers(s.DeviceId, users);
        }

        using (var page = db.Scope(s.CustomerId, UserRole.User))
        {
            var remoteAd = page.ServiceProvider.GetRequiredService<IRemoteAdController>();
            Assert.True(remoteAd.AnyRemoteAdDevice(s.OrgItemId));
            var listed = remoteAd.GetRemoteAdUsersPaged(s.DeviceId, false, "", "", "DisplayName", 0, 10, false);
            Assert.Equal(2, listed.Count);
            remoteAd.ImportRemoteAdUsers(s.DeviceId, listed.Items.Select(u => u.Id).ToList(), true);
            var imported = remoteAd.GetRemoteAdUsersPaged(s.DeviceId, true, "", "", "", 0, 10, false).Items;
            Assert.Equal(accountId, imported.Single(u => u.UserPrincipalName == "ann@acme.test").MappedAccountId);
            Assert.Equal("CN=Ann,DC=acme", imported.Single(u => u.UserPrincipalName == "ann@acme.test").LocalDN);
            Assert.Equal(0, imported.Single(u => u.UserPrincipalName == "joe@acme.test").MappedAccountId);
            Assert.True(remoteAd.IsRemoteAdUser(accountId));
        }

        using (var agent = db.Scope())
            agent.ServiceProvider.GetRequiredService<IRemoteAdController>().UpdateRemoteAdUsers(s.DeviceId, users.Skip(1).ToList());
        using (var page = db.Scope(s.CustomerId, UserRole.User))
            Assert.False(page.ServiceProvider.GetRequiredService<IRemoteAdController>().IsRemoteAdUser(accountId));
        using var other = db.Scope(s.OtherCustomerId, UserRole.User);
        Assert.Throws<UnauthorizedAccessException>(() => other.ServiceProvider.GetRequiredService<IRemoteAdController>().GetRemoteAdUsersPaged(s.DeviceId, true, "", "", "", 0, 10, false));
    }

    [Fact]
    public void Update_dashboard_places_devices_by_the_age_of_their_last_update()
    {
        using var db = new EsDatabase();
        var s = Seed(db);
        using (var admin = db.Scope(1))
        {
            var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var second = Service(admin).RegisterDevice(Guid.Empty, Guid.NewGuid(), DeviceType.Windows, "", "PC-02", s.OrgItemId, 0, false, true, null);
            Service(admin).SetInfo(s.DeviceId, "{}");
            Service(admin).SetInfo(second, "{}");
            context.DeviceInfo.Single(i => i.Id == s.DeviceId).DateOfLastWindowsUpdate = DateTime.UtcNow.AddDays(-5);
            context.DeviceInfo.Single(i => i.Id == second).DateOfLastWindowsUpdate = DateTime.UtcNow.AddDays(-45);
            context.SaveChanges();
            Service(admin).SaveUpdateDashboardQualityThresholds(new UpdateDashboardQualityThresholds { CurrentMaxDays = 10, ExposedMaxDays = 30 });
        }

        using var page = db.Scope(s.CustomerId, UserRole.User);
        var totals = Service(page).GetUpdateDashboardAggregates(new UpdateDashboardFilter { OrgItemId = s.OrgItemId });
        Assert.Equal((2, 1, 0, 1), (totals.TotalDevices, totals.QualityCurrent, totals.QualityExposed, totals.QualityCritical));
        var critical = Service(page).GetDashboardDevicesPaged(new UpdateDashboardFilter { OrgItemId = s.OrgItemId, PageSize = 10, StatusFilter = WindowsUpdateDashboardStatus.FeatureCritical });
        Assert.Equal("PC-02", Assert.Single(critical.Items).Name);
        Assert.Throws<UnauthorizedAccessException>(() => Service(page).SaveUpdateDashboardQualityThresholds(new UpdateDashboardQualityThresholds { CurrentMaxDays = 1, ExposedMaxDays = 2 }));
    }

    [Fact]
    public async Task Problem_reported_from_the_device_is_collected_once_and_only_in_its_organization()
    {
        using var db = new EsDatabase();
        var s = Seed(db);
        using (var agent = db.Scope())
        {
            var reports = agent.ServiceProvider.GetRequiredService<IDeviceProblemReportService>();
            Assert.Contains("not registered", (await reports.ReportDeviceProblem(s.DeviceGuid, s.OtherOrgItemId, "jo@acme.test", "slow")).Message);
            Assert.Contains("Thank you", (await reports.ReportDeviceProblem(s.DeviceGuid, s.OrgItemId, "jo@acme.test", "Outlook freezes")).Message);
            Assert.Contains("earlier report", (await reports.ReportDeviceProblem(s.DeviceGuid, s.OrgItemId, "jo@acme.test", "again")).Message);
        }

        using var page = db.Scope(s.CustomerId, UserRole.User);
        var bundle = Assert.Single(await Service(page).GetDeviceDiagnosticBundles(s.DeviceId, s.OrgItemId));
        Assert.Equal((DiagnosticCollectionProfile.Triage, DiagnosticBundleStatus.Pending), (bundle.Profile, bundle.Status));
        Assert.Contains("CollectDiagnosticsCommand", Assert.Single(Service(page).GetDeviceCommandsByDeviceId(s.DeviceId)).CommandType);
    }

    [Fact]
    public async Task Mailed_download_link_gives_the_bundle_only_with_its_pincode_while_it_lives()
    {
        using var db = new EsDatabase();
        var s = Seed(db);
        using (var page = db.Scope(s.CustomerId, UserRole.User))
            Service(page).RequestDeviceDiagnostics(s.DeviceId, DiagnosticCollectionProfile.Standard, false, "slow start", null);
        using (var agent = db.Scope())
        {
            await Service(agent).BeginDiagnosticBundleUpload(s.DeviceGuid, new DiagnosticBundleUploadBeginRequest(), s.OrgItemId);
            await Service(agent).CompleteDiagnosticBundleUpload(s.DeviceGuid, new DiagnosticBundleUploadCompleteRequest());
        }

        using var scope = db.Scope(s.CustomerId, UserRole.User);
        var bundleId = Assert.Single(await Service(scope).GetDeviceDiagnosticBundles(s.DeviceId, s.OrgItemId)).Id;
        await Service(scope).CreateDiagnosticBundleDownloadLink(bundleId, "help@acme.test", s.OrgItemId);
        var row = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().DeviceDiagnosticBundles.Single(b => b.Id == bundleId);
        var token = row.DownloadTokenGuid!.Value;

        Assert.Equal(DiagnosticBundleRedemptionStatus.PincodeRequired, (await Service(scope).RedeemDiagnosticBundlePublicLink(token.ToString(), "")).Status);
        Assert.Equal(DiagnosticBundleRedemptionStatus.Invalid, (await Service(scope).RedeemDiagnosticBundleDownloadLink(token, "x" + row.DownloadPincode)).Status);
        Assert.Equal(DiagnosticBundleRedemptionStatus.Success, (await Service(scope).RedeemDiagnosticBundleDownloadLink(token, row.DownloadPincode)).Status);
        row.DownloadTokenExpiresAtUtc = DateTime.UtcNow.AddMinutes(-1);
        await scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().SaveChangesAsync();
        Assert.Equal(DiagnosticBundleRedemptionStatus.Expired, (await Service(scope).RedeemDiagnosticBundleDownloadLink(token, row.DownloadPincode)).Status);
    }
}
