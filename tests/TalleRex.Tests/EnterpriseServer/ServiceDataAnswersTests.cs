using System.Text.Json.Nodes;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Connectors;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.Documentation.TaggedItems;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Code.Connectors;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Documentation.Passwords;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.WebServers;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>The integrations edit page's Entra groups, read from the organization's tenant on the cloud stand-in.</summary>
[Collection(nameof(MicrosoftCloudStandInTests))]
public class EntraAccessGroupCandidatesTests : IAsyncLifetime
{
    private readonly MicrosoftCloudStandInTests _stand = new();

    public Task InitializeAsync() => _stand.InitializeAsync();
    public Task DisposeAsync() => _stand.DisposeAsync();

    [Fact]
    public void The_tenant_s_security_groups_are_the_candidates_and_a_mail_enabled_one_is_unusable()
    {
        var tenant = _stand.Cloud.Services.GetRequiredService<MicrosoftCloud.Api.Tenant>();
        tenant.Locked(() =>
        {
            tenant.Collection("groups").Add(JsonNode.Parse("""{ "id": "g-sales", "displayName": "Sales", "securityEnabled": true, "mailEnabled": false, "groupTypes": [] }"""));
            tenant.Collection("groups").Add(JsonNode.Parse("""{ "id": "g-all", "displayName": "All staff", "securityEnabled": true, "mailEnabled": true, "groupTypes": [] }"""));
            tenant.Collection("groups").Add(JsonNode.Parse("""{ "id": "g-news", "displayName": "News", "securityEnabled": false, "mailEnabled": true, "groupTypes": [] }"""));
            return 0;
        });
        using var db = new EsDatabase();
        var (alpha, itemId) = _stand.Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);

        var candidates = ActivatorUtilities.CreateInstance<ConnectorsController>(scope.ServiceProvider).GetEntraAccessGroupCandidates(itemId);

        Assert.Equal(EntraAccessGroupAvailability.Available, candidates.Availability);
        Assert.Equal(new[] { ("g-all", EntraAccessGroupUnusableReason.MailEnabledSecurity), ("g-sales", EntraAccessGroupUnusableReason.None) },
            candidates.Groups!.Where(g => g.GroupId!.StartsWith("g-")).Select(g => (g.GroupId!, g.UnusableReason)));
    }
}

/// <summary>Answers that the pages read from the panel's own tables.</summary>
public class ServiceDataAnswersTests
{
    private static T Service<T>(IServiceScope scope) => ActivatorUtilities.CreateInstance<T>(scope.ServiceProvider);

    [Fact]
    public void Partner_type_is_the_one_that_the_azure_policy_of_the_user_or_its_owner_sets()
    {
        using var db = new EsDatabase();
        var org = UserRolesServiceTests.SeedOrganization(db);
        using (var seed = db.Scope(1))
        {
            var context = seed.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            context.UserSettings.Add(new UserSettingsEntity { UserID = org.CustomerId, SettingsName = UserSettings.AZURE_POLICY, PropertyName = UserSettings.AZURE_BILLING_POLICY,
                PropertyValue = "1;0;1;0;80;_;0;0;1;False;1;_;0;False" });
            context.SaveChanges();
        }

        using var alpha = db.Scope(org.CustomerId, UserRole.User);
        Assert.Equal(CloudSolutionPartnerType.InDirect, Service<AzureSubscriptionsController>(alpha).GetCloudSolutionPartnerType(org.CustomerId));
        using var bravo = db.Scope(org.OtherCustomerId, UserRole.User);
        Assert.Equal(CloudSolutionPartnerType.Direct, Service<AzureSubscriptionsController>(bravo).GetCloudSolutionPartnerType(org.OtherCustomerId));
        Assert.ThrowsAny<Exception>(() => Service<AzureSubscriptionsController>(bravo).GetCloudSolutionPartnerType(org.CustomerId));
    }

    [Fact]
    public void A_service_level_s_licences_that_the_user_holds_neither_as_such_nor_upgraded_are_missing()
    {
        using var db = new EsDatabase();
        var org = UserRolesServiceTests.SeedOrganization(db);
        int levelId;
        using (var seed = db.Scope(1))
        {
            var context = seed.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            O365OffersEntity Offer(string id, string name) => new() { OfferId = id, DisplayName = name, OfferUrl = "", UnitType = "Licenses" };
            context.O365Offers.AddRange(Offer("E3", "Office 365 E3"), Offer("E5", "Office 365 E5"), Offer("DEF", "Defender for Office 365"));
            var level = new SupportServiceLevelsEntity { LevelName = "Gold", LevelDescription = "", Color = "", ConnectWiseContactTypeName = "" };
            level.SupportServiceLevelsLicenses.Add(new SupportServiceLevelsLicensesEntity { OfferId = "E3" });
            level.SupportServiceLevelsLicenses.Add(new SupportServiceLevelsLicensesEntity { OfferId = "DEF" });
            context.SupportServiceLevels.Add(level);
            context.Office365ServiceLevelOfferUpgrades.Add(new Office365ServiceLevelOfferUpgradesEntity { ParentOfferId = "E3", OfferId = "E5" });
            context.Office365ServiceLevelOfferUpgrades.Add(new Office365ServiceLevelOfferUpgradesEntity { ParentOfferId = "DEF", OfferId = "E5" });
            context.O365UserLicenses.Add(new O365UserLicensesEntity { ItemID = org.ItemId, AccountID = org.Ann, OfferId = "E3", Name = "E3" });
            context.SaveChanges();
            levelId = level.LevelID;
        }

        using var page = db.Scope(org.CustomerId, UserRole.User);
        var missing = Assert.Single(Service<OrganizationController>(page).GetUserServiceLevelMissingLicenses(org.ItemId, org.Ann, levelId));
        Assert.Equal("Defender for Office 365", missing.DisplayName);
        Assert.Equal(new[] { "Office 365 E5" }, missing.UpgradeDisplayNames);
        Assert.Equal(2, Service<OrganizationController>(page).GetUserServiceLevelMissingLicenses(org.ItemId, org.Ben, levelId).Length);
    }

    [Fact]
    public void A_new_service_level_is_a_quota_that_a_space_gives_and_the_organization_counts_renamed_with_it()
    {
        using var db = new EsDatabase();
        var org = UserRolesServiceTests.SeedOrganization(db);
        using var admin = db.Scope(1);
        var orgs = Service<OrganizationController>(admin);
        var levelId = orgs.AddSupportServiceLevel(new ServiceLevel { LevelName = "Gold", LicenseOffers = [] });
        var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var quota = context.Quotas.Single(q => q.QuotaName == "ServiceLevel.Gold");
        var package = context.Packages.Single(p => p.PackageID == org.PackageId);
        package.OverrideQuotas = true;
        context.PackageResources.Add(new PackageResourcesEntity { PackageID = package.PackageID, GroupID = quota.GroupID });
        context.PackageQuotas.Add(new PackageQuotasEntity { PackageID = package.PackageID, QuotaID = quota.QuotaID, QuotaValue = 3 });
        context.ExchangeAccounts.Single(a => a.AccountID == org.Ann).LevelID = levelId;
        context.SaveChanges();

        var level = Assert.Single(orgs.GetOrganizationStatistics(org.ItemId).ServiceLevels);
        Assert.Equal(("ServiceLevel.Gold", 3, 1), (level.QuotaName, level.QuotaAllocatedValue, level.QuotaUsedValue));
        orgs.UpdateSupportServiceLevel(new ServiceLevel { LevelId = levelId, LevelName = "Platinum", LicenseOffers = [] });
        Assert.Equal("ServiceLevel.Platinum", Assert.Single(orgs.GetOrganizationStatistics(org.ItemId).ServiceLevels).QuotaName);
    }

    [Fact]
    public async Task A_mailed_password_list_link_shows_the_password_from_the_vault()
    {
        using var db = new EsDatabase();
        var org = UserRolesServiceTests.SeedOrganization(db);
        int passwordId, other;
        string link;
        using (var page = db.Scope(org.CustomerId, UserRole.User))
        {
            var passwords = Service<PasswordsController>(page);
            passwordId = passwords.AddPassword("Router", false, org.CustomerId, [], LinkedItemType.Password, DateTime.UtcNow, DateTime.UtcNow, org.CustomerId, org.CustomerId, "s3cret!", false);
            other = passwords.AddPassword("NAS", false, org.CustomerId, [], LinkedItemType.Password, DateTime.UtcNow, DateTime.UtcNow, org.CustomerId, org.CustomerId, "other", false);
            var system = Service<SystemController>(page);
            Assert.Throws<ArgumentException>(() => system.SendPasswordsListViewEmail(org.CustomerId, [passwordId], "", org.CustomerId, "https://portal.test/x", false));
            // No SMTP server is set: the link is kept, the mail's failure answered.
            Assert.Equal(SystemController.ErrorSmtpNotConfigured, system.SendPasswordsListViewEmail(org.CustomerId, [passwordId], "ann@acme.test", org.CustomerId, "https://portal.test/x", false, 2));
            link = page.ServiceProvider.GetRequiredService<EnterpriseServerContext>().PublicLinks.Single().Link;
        }
        Assert.StartsWith("https://portal.test/x/", link);

        using var visitor = db.Scope();
        var orgs = Service<OrganizationController>(visitor);
        var code = link[(link.LastIndexOf('/') + 1)..];
        Assert.Equal("s3cret!", await orgs.PressShowPasswordButtonAccessTokenLink(code, passwordId, "10.0.0.1"));
        Assert.Null(await orgs.PressShowPasswordButtonAccessTokenLink(code, other, "10.0.0.1"));
    }

    [Fact]
    public void A_site_is_infected_while_its_last_antivirus_scan_found_infected_files()
    {
        using var db = new EsDatabase();
        var org = UserRolesServiceTests.SeedOrganization(db);
        int siteId;
        using (var seed = db.Scope(1))
        {
            var context = seed.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var name = typeof(TalleRex.Providers.Base.Web.WebSite).FullName!;
            var type = context.ServiceItemTypes.First(t => t.TypeName == name || t.TypeName!.StartsWith(name + ","));
            var site = new ServiceItemsEntity { PackageID = org.PackageId, ItemTypeID = type.ItemTypeID, ItemName = "acme.test", CreatedDate = DateTime.UtcNow };
            context.ServiceItems.Add(site);
            context.SaveChanges();
            siteId = site.ItemID;
            var scan = new AntivirusScanHistoryEntity { SiteID = siteId, IsInfected = 1, StartTime = DateTime.UtcNow.AddHours(-2), EndTime = DateTime.UtcNow.AddHours(-2) };
            context.AntivirusScanHistory.Add(scan);
            context.SaveChanges();
            context.AntivirusInfectedHistory.Add(new AntivirusInfectedHistoryEntity { SiteID = siteId, ScanID = scan.ID, FileName = "wwwroot/shell.php", VirusName = "PHP.Webshell", Date = DateTime.UtcNow });
            context.SaveChanges();
        }

        using var page = db.Scope(org.CustomerId, UserRole.User);
        Assert.True(Service<WebServerController>(page).IsSiteInfected(siteId));
        var context2 = page.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        context2.AntivirusScanHistory.Add(new AntivirusScanHistoryEntity { SiteID = siteId, IsInfected = 0, StartTime = DateTime.UtcNow, EndTime = DateTime.UtcNow });
        context2.SaveChanges();
        Assert.False(Service<WebServerController>(page).IsSiteInfected(siteId));
    }

    [Fact]
    public void Meter_rates_and_a_local_user_s_logins_carry_their_values()
    {
        using var db = new EsDatabase();
        var org = UserRolesServiceTests.SeedOrganization(db);
        using var admin = db.Scope(1);
        var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        context.AzureRateCardMeterRates.AddRange(new AzureRateCardMeterRatesEntity { MeterId = 7, Quantity = 100, Rate = 0.04m },
            new AzureRateCardMeterRatesEntity { MeterId = 7, Quantity = 0, Rate = 0.05m }, new AzureRateCardMeterRatesEntity { MeterId = 8, Quantity = 0, Rate = 9m });
        context.SaveChanges();
        Assert.Equal(new[] { (0m, 0.05m), (100m, 0.04m) }, Service<AzureSubscriptionsController>(admin).GetAzureRateCardMeteRates(7).Select(r => (r.Quantity, r.Price)));

        var device = new DeviceEntity { Guid = Guid.NewGuid(), Name = "PC-1", FriendlyName = "", ApiKey = "", Settings = "", IoTName = "", ExclusionReason = "",
            AzureAdMigrationStatusDescription = "", PrimaryUserPrincipalName = "", ItemID = org.ItemId, LastHeartbeat = DateTime.UtcNow };
        context.Add(device);
        context.SaveChanges();
        var userGuid = Guid.NewGuid();
        context.DeviceLocalUser.Add(new DeviceLocalUserEntity { Id = userGuid, DeviceId = device.ID, Name = "ann", FullName = "", Description = "", Caption = "", Domain = "", Status = "", SID = "S-1-5-21-1", LocalAccount = true });
        var login = new DateTime(2026, 12, 1, 8, 30, 0);
        context.DeviceActiveUsersHistory.Add(new DeviceActiveUsersHistoryEntity { DeviceId = device.ID, DeviceGuid = device.Guid, UserGuid = userGuid, LoginDate = login });
        context.SaveChanges();
        Assert.Equal(login, Assert.Single(Service<TalleRex.EnterpriseServer.Code.WindowsAgent.WindowsAgentController>(admin).GetLoginHistoryByLocalUserId(userGuid)).LoginDate);
    }
}
