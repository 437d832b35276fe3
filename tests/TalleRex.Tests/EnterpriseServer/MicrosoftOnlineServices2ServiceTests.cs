using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.Intune;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.Intune.Configs;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using Xunit;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The Microsoft 365 service's second part: Enrollment Status Page profiles deployed to a tenant, Intune apps linked to
/// users (deployed and their groups brought in line), the records kept about users (roles, PIM groups, risks) and the
/// M365 Backup takeover's progress, with another customer's organization and tenant refused. The class is not yet under
/// its interface, so the tests build it from a request scope.
/// </summary>
public class MicrosoftOnlineServices2ServiceTests
{
    private static readonly Guid AppGuid = Guid.Parse("6a1c2b3d-0000-4000-8000-000000000001");
    private const string AnnObjectId = "0f0f0f0f-0000-4000-8000-000000000002";

    /// <summary>Answers Core.Server's "MicrosoftOnlineServices/*" routes; records the route and body of each call.</summary>
    private sealed class MsolHost : HttpMessageHandler
    {
        public List<(string Route, string Body)> Calls { get; } = new();

        public IEnumerable<string> Routes => Calls.Select(c => c.Route);

        /// <summary>Bodies that a test gives a route in place of the ones below.</summary>
        public Dictionary<string, string> Answers { get; } = new();

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var route = request.RequestUri!.AbsolutePath.Split('/')[^1];
            Calls.Add((route, request.Content == null ? "" : await request.Content.ReadAsStringAsync(cancellationToken)));
            var body = Answers.TryGetValue(route, out var answer) ? answer : route switch
            {
                "CreateEnrollmentStatusPage" => "{\"Id\":\"esp-graph-1\"}",
                "CreateEnrollmentStatusPageAssignment" => "{\"Id\":\"asg-1\"}",
                "CreateIntuneWinApp" => $"\"{AppGuid}\"",
                "CreateO365SecurityGroupIfNotExists" => $"\"{Guid.NewGuid()}\"",
                "GetEntraGroupDirectMembers" => "[]",
                "AddEntraGroupMember" => "0",
                "GetEntraGroupInfo" => "{\"DisplayName\":\"Intune App group\"}",
                "GetO365UserRoles" => "6",
                "CheckM365BackupPreflight" => "{\"CanProceed\":false,\"ErrorMessage\":\"Missing roles\"}",
                _ => "null",
            };
            return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(body, Encoding.UTF8, "application/json") };
        }
    }

    private sealed record Tenant(int CustomerId, int OtherCustomerId, int ItemId, int Ann, Guid TenantId);

    /// <summary>Customer alpha (a space with a Microsoft Online service and organization "acme" joined to a tenant, with user ann) and bravo.</summary>
    private static Tenant Seed(EsDatabase db)
    {
        int itemId, alphaId, bravoId, annId;
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
            var bravo = new UsersEntity { OwnerID = 1, Username = "bravo", RoleID = (int)UserRole.User, StatusID = 1 };
            var group = context.ResourceGroups.FirstOrDefault(g => g.GroupName == "MicrosoftOnlineServices")
                ?? new ResourceGroupsEntity { GroupName = "MicrosoftOnlineServices", GroupOrder = 99, ShowGroup = true };
            var server = new ServersEntity { ServerName = "msol01", ServerUrl = "http://msol01.test", Password = "s3cret" };
            context.AddRange(alpha, bravo, server);
            if (group.GroupID == 0)
                context.Add(group);
            context.SaveChanges();
            var provider = new ProvidersEntity { GroupID = group.GroupID, ProviderName = "MicrosoftOnlineServices", DisplayName = "Microsoft Online", ProviderType = "MicrosoftOnlineServices" };
            context.Add(provider);
            context.SaveChanges();
            var service = new ServicesEntity { ServerID = server.ServerID, ProviderID = provider.ProviderID, ServiceName = "Microsoft 365" };
            var space = new PackagesEntity { UserID = alpha.UserID, PackageName = "Alpha", StatusID = 1 };
            context.AddRange(service, space);
            context.SaveChanges();
            var item = new ServiceItemsEntity { PackageID = space.PackageID, ServiceID = service.ServiceID, ItemName = "Acme", CreatedDate = DateTime.UtcNow };
            context.AddRange(item, new PackageServicesEntity { PackageID = space.PackageID, ServiceID = service.ServiceID });
            context.SaveChanges();
            var ann = new ExchangeAccountsEntity
            {
                ItemID = item.ItemID, AccountType = 7, AccountName = "ann", SamAccountName = "ann", DisplayName = "Ann Lee",
                UserPrincipalName = "ann@acme.test", AzureObjectId = AnnObjectId, IsO365Account = true,
            };
            context.AddRange(new ExchangeOrganizationsEntity { ItemID = item.ItemID, OrganizationID = "acme" }, ann);
            context.SaveChanges();
            (itemId, alphaId, bravoId, annId) = (item.ItemID, alpha.UserID, bravo.UserID, ann.AccountID);
        }
        var tenantId = Guid.NewGuid();
        using (var scope = db.Scope(alphaId, UserRole.User))
            scope.ServiceProvider.GetRequiredService<IOrganizationController>()
                .UpdateOrganizationO365Settings(itemId, new OrganizationO365Settings { TenantId = tenantId, TenantDefaultDomain = "acme.onmicrosoft.com" });
        return new Tenant(alphaId, bravoId, itemId, annId, tenantId);
    }

    private static MicrosoftOnlineServicesController Service(IServiceScope scope) =>
        ActivatorUtilities.CreateInstance<MicrosoftOnlineServicesController>(scope.ServiceProvider);

    [Fact]
    public async Task An_Esp_template_is_deployed_to_the_tenant_assigned_and_undeployed_and_templates_are_the_administrators()
    {
        using var db = new EsDatabase();
        var tenant = Seed(db);
        var host = new MsolHost();
        using var client = new HttpClient(host);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);

        int templateId;
        using (var scope = db.Scope(1))
            templateId = await Service(scope).CreateEspProfile(new IntuneEspProfile { DisplayName = "Standard", InstallProgressTimeoutInMinutes = 45, IsDefault = true });

        using (var scope = db.Scope(tenant.CustomerId, UserRole.User))
        {
            var service = Service(scope);
            await Assert.ThrowsAsync<UnauthorizedAccessException>(() => service.CreateEspProfile(new IntuneEspProfile { DisplayName = "Mine too" }));
            var page = await service.GetEspProfiles("stand", "", 10, 0, tenant.ItemId);
            Assert.Equal((1, true), (page!.Total, Assert.Single(page.Data).IsDefault));

            var deployed = await service.DeployEspProfile(tenant.ItemId, templateId);
            Assert.Equal("esp-graph-1", deployed.GraphId);
            Assert.Contains("Standard", host.Calls.Single(c => c.Route == "CreateEnrollmentStatusPage").Body);
            var assignment = await service.CreateEspAssignment(tenant.ItemId, deployed.Id, "11111111-0000-4000-8000-000000000003");
            Assert.Equal(deployed.Id, assignment.EspOrganizationProfileId);
            await Assert.ThrowsAsync<UnauthorizedAccessException>(() => service.DeleteEspProfile(templateId));

            await service.UndeployEspProfile(tenant.ItemId, deployed.Id);
            Assert.Contains("DeleteEnrollmentStatusPage", host.Routes);
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            Assert.False(context.IntuneEspOrganizationProfile.Any() || context.IntuneEspProfileAssignment.Any());
        }

        using (var scope = db.Scope(tenant.OtherCustomerId, UserRole.User))
            await Assert.ThrowsAsync<UnauthorizedAccessException>(() => Service(scope).DeployEspProfile(tenant.ItemId, templateId));
    }

    [Fact]
    public async Task A_catalog_app_given_to_a_user_is_deployed_once_and_the_user_is_added_to_its_groups()
    {
        using var db = new EsDatabase();
        var tenant = Seed(db);
        var host = new MsolHost();
        using var client = new HttpClient(host);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);

        int appId;
        using (var scope = db.Scope(1))
            appId = await Service(scope).CreateIntuneApp(new IntuneApp
            {
                Name = "7-Zip", Publisher = "Igor Pavlov", Config = new IntuneWinAppConfig { Version = "24.08", InstallerUrl = "https://files.test/7z.msi" },
            });

        using (var scope = db.Scope(tenant.CustomerId, UserRole.User))
        {
            var service = Service(scope);
            var app = await service.GetIntuneApp(tenant.ItemId, appId);
            Assert.Equal(("24.08", false), (((IntuneWinAppConfig)app.Config).Version, app.IsAssigned));

            await service.SaveIntuneAppsForAccount(tenant.ItemId, tenant.Ann, [appId]);
            await service.SetIntuneAppsToAccount(tenant.ItemId, tenant.Ann, [appId]);

            var deployment = Assert.Single(await service.GetOrgIntuneAppsByAccountId(tenant.ItemId, tenant.Ann));
            Assert.Equal(AppGuid, deployment.AppId);
            Assert.Single(host.Calls, c => c.Route == "CreateIntuneWinApp");
            Assert.Equal(2, host.Calls.Count(c => c.Route == "AddEntraGroupMember" && c.Body.Contains(AnnObjectId)));
            Assert.Equal([tenant.Ann], await service.GetAccountIdsByIntuneAppId(tenant.ItemId, appId));

            await service.SetIntuneAppsToAccount(tenant.ItemId, tenant.Ann, []);
            Assert.Empty(await service.GetOrgIntuneAppsByAccountId(tenant.ItemId, tenant.Ann));
            await Assert.ThrowsAsync<UnauthorizedAccessException>(() => service.UpdateIntuneApp(app));
        }
    }

    [Fact]
    public void A_users_roles_risks_and_the_PIM_lists_are_kept_and_another_customer_or_tenant_is_refused()
    {
        using var db = new EsDatabase();
        var tenant = Seed(db);
        var host = new MsolHost();
        using var client = new HttpClient(host);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);

        using (var scope = db.Scope(tenant.CustomerId, UserRole.User))
        {
            var service = Service(scope);
            var synced = service.SyncUserO365Roles(tenant.ItemId, tenant.Ann);
            Assert.Equal((true, O365UserRoles.CompanyAdmin | O365UserRoles.BillingAdmin), (synced.IsSuccess, synced.Value));
            Assert.Equal(synced.Value, service.GetUserO365Roles(tenant.ItemId, tenant.Ann));

            service.UpdatePimEligibleGroupsForOrg(tenant.ItemId, [new PimEligibleEntraGroup { GroupId = "22222222-0000-4000-8000-000000000004", GroupDisplayName = "Admins" }]);
            Assert.Equal("Admins", Assert.Single(service.GetPimEligibleGroupsForOrg(tenant.ItemId)).GroupDisplayName);
            service.UpdateAuthorizationRequiredPimItems(tenant.ItemId, [new PimAuthorizationRequiredItem { AccessItemId = "role-1", AccessItemType = PimAccessItemType.DirectoryRole }]);
            Assert.Single(service.GetAuthorizationRequiredPimItems(tenant.ItemId, PimAccessItemType.DirectoryRole));
            Assert.Empty(service.GetAuthorizationRequiredPimItems(tenant.ItemId, PimAccessItemType.Group));

            service.CreateRiskTicketForOrganizationUser(tenant.ItemId, tenant.Ann, "Leaked credentials");
            Assert.True(service.OrganizationUserIsRisky(tenant.ItemId, tenant.Ann));
            Assert.Equal("ann@acme.test", Assert.Single(service.GetActiveRiskyUsers(TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.RiskStatusFilter.Active)).UserPrincipalName);
            using (var other = db.Scope(tenant.OtherCustomerId, UserRole.User))
                Assert.Empty(Service(other).GetActiveRiskyUsers(TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.RiskStatusFilter.All));
            service.CloseRiskTicketForOrganizationUser(tenant.ItemId, tenant.Ann);
            Assert.False(service.OrganizationUserIsRisky(tenant.ItemId, tenant.Ann));

            Assert.Throws<UnauthorizedAccessException>(() => service.GetSecurityPolicy(tenant.ItemId, "sub-1", Guid.NewGuid().ToString()));
        }

        using (var scope = db.Scope(tenant.OtherCustomerId, UserRole.User))
        {
            var service = Service(scope);
            Assert.Throws<UnauthorizedAccessException>(() => service.GetUserO365Roles(tenant.ItemId, tenant.Ann));
            Assert.Throws<UnauthorizedAccessException>(() => service.GetPimEligibleGroupsForOrg(tenant.ItemId));
        }
        Assert.Single(host.Calls);
    }

    [Fact]
    public void PIM_groups_saved_by_their_ids_alone_keep_their_names_or_take_the_tenants()
    {
        using var db = new EsDatabase();
        var tenant = Seed(db);
        var host = new MsolHost();
        host.Answers["GetO365SecurityGroups"] = "[{\"DisplayName\":\"Marketing\",\"AzureObjectId\":\"22222222-0000-4000-8000-000000000005\"}]";
        using var client = new HttpClient(host);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        using var scope = db.Scope(tenant.CustomerId, UserRole.User);
        var service = Service(scope);
        service.UpdatePimEligibleGroupsForOrg(tenant.ItemId, [new PimEligibleEntraGroup { GroupId = "22222222-0000-4000-8000-000000000004", GroupDisplayName = "Admins" }]);

        // The Azure settings page sends the groups' ids only.
        service.UpdatePimEligibleGroupsForOrg(tenant.ItemId,
            [new PimEligibleEntraGroup { GroupId = "22222222-0000-4000-8000-000000000004" }, new PimEligibleEntraGroup { GroupId = "22222222-0000-4000-8000-000000000005" }]);

        Assert.Equal(["Admins", "Marketing"], service.GetPimEligibleGroupsForOrg(tenant.ItemId).Select(g => g.GroupDisplayName));
    }

    [Fact]
    public void A_backup_takeover_stops_at_a_failed_preflight_and_keeps_its_progress()
    {
        using var db = new EsDatabase();
        var tenant = Seed(db);
        var host = new MsolHost();
        using var client = new HttpClient(host);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        using var scope = db.Scope(tenant.CustomerId, UserRole.User);
        var service = Service(scope);

        var result = service.RunM365BackupTakeover(tenant.ItemId, "code", "https://portal.test/cb", false, "sub-1", "rg-backup", "westeurope");

        Assert.Equal((true, "Preflight", "Missing roles"), (result.PreflightFailed, result.Stage, result.ErrorMessage));
        Assert.DoesNotContain("RegisterAndActivateM365BackupServiceApp", host.Routes);
        var progress = service.GetM365BackupTakeoverProgress(tenant.ItemId);
        Assert.Equal(("Preflight", 1, "sub-1", false), (progress.Stage, progress.RunCount, progress.SubscriptionId, progress.NeedsResume));
    }

    /// <summary>An activated billing policy of the panel's app, as Core.Server answers it, is usable: the takeover goes on to billing.</summary>
    [Fact]
    public void A_backup_takeover_goes_past_an_activated_billing_policy_of_the_panels_app()
    {
        using var db = new EsDatabase();
        var tenant = Seed(db);
        var ours = new TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupBillingPolicy { IsOurApp = true, IsActivated = true, SubscriptionState = "Active" };
        Assert.False(new TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupBillingPolicy { IsOurApp = true, SubscriptionState = "Active" }.IsUsableForBackup);
        var host = new MsolHost();
        host.Answers["CheckM365BackupPreflight"] = "{\"CanProceed\":true}";
        host.Answers["RegisterAndActivateM365BackupServiceApp"] = "{\"Status\":\"Active\"}";
        host.Answers["EnsureM365BackupBillingPolicy"] = Newtonsoft.Json.JsonConvert.SerializeObject(
            new TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupBillingPolicyResult { Policies = [ours], OurPolicy = ours });
        host.Answers["EnableM365BackupBilling"] = "{\"Succeeded\":false,\"ErrorMessage\":\"Billing refused\"}";
        using var client = new HttpClient(host);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        using var scope = db.Scope(tenant.CustomerId, UserRole.User);

        var result = Service(scope).RunM365BackupTakeover(tenant.ItemId, "code", "https://portal.test/cb", false, "sub-1", "rg-backup", "westeurope");

        Assert.Equal((true, "Billing", "Billing refused"), (result.BillingPolicyUsable, result.Stage, result.ErrorMessage));
        Assert.True(ours.IsUsableForBackup);
    }
}
