using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Server.Controllers.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.Providers.Base.HostedSolution;
using Xunit;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The Teams users of an organization's tenant through the portal's Teams users controller, the Enterprise Server and
/// Core.Server on loopback, to the Microsoft Online provider, whose runspace finds the stand-in MicrosoftTeams module
/// (stubs/MicrosoftTeams.PowerShell) by PSModulePath and connects with the service's application certificate.
/// </summary>
[Collection("PowerShell module path")]
public class TeamsStandInModuleTests : IAsyncLifetime
{
    private const string Password = "teams-s3cret";
    private const string AnnObjectId = "7c1f3e2a-0d4b-4e8f-9a61-2b5c8d7e9f01", BenObjectId = "2d9b4c61-5e7a-4f30-8b12-c4a6e8f0d235";
    private WebApplication _core = null!;
    private string _url = null!;

    public async Task InitializeAsync()
    {
        _core = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server", "--urls", "http://127.0.0.1:0", "--Security:Password=" + Password]);
        await _core.StartAsync();
        _url = _core.Urls.First() + "/";
    }

    public async Task DisposeAsync() => await _core.DisposeAsync();

    /// <summary>Customer alpha's organization "acme" on this Core.Server's Microsoft 365 service, joined to a tenant, with accounts ann and ben.</summary>
    private (int Alpha, int ItemId, int Ann) Seed(EsDatabase db)
    {
        int alphaId, itemId, annId;
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var group = context.ResourceGroups.Single(g => g.GroupName == "MicrosoftOnlineServices");
            var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
            var server = new ServersEntity { ServerName = "msol01", ServerUrl = _url, Password = Password };
            var provider = context.Providers.First(p => p.GroupID == group.GroupID && p.ProviderName == "MicrosoftOnlineServices");
            context.AddRange(alpha, server);
            context.SaveChanges();
            var service = new ServicesEntity { ServerID = server.ServerID, ProviderID = provider.ProviderID, ServiceName = "Microsoft 365" };
            var space = new PackagesEntity { UserID = alpha.UserID, PackageName = "Alpha", StatusID = 1, OverrideQuotas = true };
            context.AddRange(service, space);
            context.SaveChanges();
            // The tenant application's id and certificate (a self-signed one, as base64 PFX), as the service's settings hold them.
            using var key = RSA.Create(2048);
            var cert = new CertificateRequest("CN=acme teams", key, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1)
                .CreateSelfSigned(DateTimeOffset.UtcNow, DateTimeOffset.UtcNow.AddDays(1));
            context.ServiceProperties.AddRange(
                new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "TalleRexTenantApplicationClientId", PropertyValue = Guid.NewGuid().ToString() },
                new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "MsolTenantApplicationClientCertificate", PropertyValue = Convert.ToBase64String(cert.Export(X509ContentType.Pkcs12)) });
            var item = new ServiceItemsEntity { PackageID = space.PackageID, ServiceID = service.ServiceID, ItemName = "Acme", CreatedDate = DateTime.UtcNow };
            context.AddRange(item, new PackageServicesEntity { PackageID = space.PackageID, ServiceID = service.ServiceID },
                new PackageResourcesEntity { PackageID = space.PackageID, GroupID = group.GroupID });
            context.SaveChanges();
            context.Add(new ExchangeOrganizationsEntity { ItemID = item.ItemID, OrganizationID = "acme" });
            // The accounts' cloud object ids are the tenant's users' (the stand-in's data below).
            var accounts = new[] { ("ann", AnnObjectId), ("ben", BenObjectId) }.Select(a => new ExchangeAccountsEntity
            {
                ItemID = item.ItemID, AccountType = 7, AccountName = a.Item1, SamAccountName = a.Item1, DisplayName = a.Item1,
                UserPrincipalName = a.Item1 + "@acme.test", IsO365Account = true, AzureObjectId = a.Item2,
            }).ToList();
            context.AddRange(accounts);
            context.SaveChanges();
            (alphaId, itemId, annId) = (alpha.UserID, item.ItemID, accounts[0].AccountID);
        }
        using (var scope = db.Scope(alphaId, UserRole.User))
            scope.ServiceProvider.GetRequiredService<IOrganizationController>()
                .UpdateOrganizationO365Settings(itemId, new OrganizationO365Settings { TenantId = Guid.NewGuid(), TenantDefaultDomain = "acme.onmicrosoft.com" });
        return (alphaId, itemId, annId);
    }

    [Fact]
    public async Task The_tenants_teams_users_list_and_a_plan_given_to_one_comes_back_as_its_policies()
    {
        var root = AppContext.BaseDirectory;
        while (!Directory.Exists(Path.Combine(root, "stubs", "MicrosoftTeams.PowerShell")))
            root = Path.GetDirectoryName(root)!;
        var data = Path.Combine(Path.GetTempPath(), "teams-" + Guid.NewGuid() + ".json");
        // The tenant's Teams users, as the stand-in keeps them.
        File.WriteAllText(data, $$"""
            {"Users":[{"UserPrincipalName":"ann@acme.test","DisplayName":"Ann Lee","ObjectId":"{{AnnObjectId}}","SipAddress":"sip:ann@acme.test"},
                      {"UserPrincipalName":"ben@acme.test","DisplayName":"Ben Ray","ObjectId":"{{BenObjectId}}","SipAddress":"sip:ben@acme.test"}]}
            """);
        var modulePath = Environment.GetEnvironmentVariable("PSModulePath");
        Environment.SetEnvironmentVariable("PSModulePath", Path.Combine(root, "stubs", "MicrosoftTeams.PowerShell"));
        Environment.SetEnvironmentVariable("TEAMS_STUB_DATA", data);
        try
        {
            using var db = new EsDatabase();
            var (alpha, itemId, ann) = Seed(db);
            using var scope = db.Scope(alpha, UserRole.User);
            var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = alpha, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer)) };
            var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
            var page = new MicrosoftTeamUsersController(proxies, new AuthorizedUserProvider(accessor, proxies));

            var users = await page.GetTeamsUsersPaged(new TeamsUserTableFilter { OrgItemId = itemId, PageSize = 10 });
            Assert.Equal(["Ann Lee", "Ben Ray"], users.Data.Select(u => u.DisplayName));

            var plan = new TeamsUserPlanUi { ItemId = itemId, CustomerId = alpha, PlanName = "Sales" };
            plan.EmergencyCallingPolicy.NotificationGroup = "alerts@acme.test";
            await page.AddOrUpdateTeamsUserPlan(plan);
            // The list gives whole plans (the user page previews and checks the chosen one from it).
            var sales = Assert.Single(await page.GetTeamsUserPlans(itemId, alpha));
            Assert.Equal("alerts@acme.test", sales.EmergencyCallingPolicy.NotificationGroup);
            Assert.True(await page.SetTeamsUserPlan(itemId, ann, sales.Id));

            // The tenant now gives ann the plan's policies; the list shows her plan.
            var settings = await page.GetTeamsUserGeneralSettings(itemId, ann);
            Assert.Equal(("SalesMessaging", "SalesCalling", sales.Id), (settings.TeamsMessagingPolicy, settings.TeamsCallingPolicy, settings.TeamsUserPlanId));
            users = await page.GetTeamsUsersPaged(new TeamsUserTableFilter { OrgItemId = itemId, PageSize = 10 });
            Assert.Equal(["Sales", null], users.Data.Select(u => u.TeamsUserPlan?.PlanName));
        }
        finally
        {
            Environment.SetEnvironmentVariable("PSModulePath", modulePath);
            File.Delete(data);
        }
    }
}
