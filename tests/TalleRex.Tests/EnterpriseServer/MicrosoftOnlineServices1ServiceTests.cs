using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EDiscovery;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap;
using Xunit;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The Microsoft 365 service's tenant work (first part of IMicrosoftOnlineServicesController): a tenant read through the
/// space's Microsoft Online provider, the records the panel keeps (eDiscovery requests, protected item settings), GDAP
/// policies, and the refusal of another customer's organization. The class is not yet under its interface (the other
/// part is written beside it), so the tests build it from a request scope rather than through the es* client.
/// </summary>
public class MicrosoftOnlineServices1ServiceTests
{
    /// <summary>Answers Core.Server's "MicrosoftOnlineServices/*" routes; records the route and body of each call.</summary>
    private sealed class MsolHost : HttpMessageHandler
    {
        public List<(string Route, string Body)> Calls { get; } = new();

        protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var route = request.RequestUri!.AbsolutePath.Split('/')[^1];
            Calls.Add((route, request.Content == null ? "" : await request.Content.ReadAsStringAsync(cancellationToken)));
            var body = route switch
            {
                "GetAzureResources" => "[{\"Id\":\"/subscriptions/s1/resourceGroups/rg/providers/Microsoft.Storage/storageAccounts/st1\",\"Name\":\"st1\",\"Type\":\"Microsoft.Storage/storageAccounts\"},"
                    + "{\"Id\":\"/subscriptions/s1/resourceGroups/rg/providers/Microsoft.Compute/virtualMachines/vm1\",\"Name\":\"vm1\",\"Type\":\"Microsoft.Compute/virtualMachines\"}]",
                _ => "null",
            };
            return new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(body, Encoding.UTF8, "application/json") };
        }
    }

    internal sealed record Tenant(int CustomerId, int OtherCustomerId, int ItemId, int Ann, int AnnArchive);

    /// <summary>Customer alpha (a space with a Microsoft Online service and organization "acme" with ann and her archive) and bravo.</summary>
    internal static Tenant Seed(EsDatabase db)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1, Email = "alpha@acme.test" };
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
        var ann = new ExchangeAccountsEntity { ItemID = item.ItemID, AccountType = 1, AccountName = "ann", SamAccountName = "ann", DisplayName = "Ann Lee", AzureObjectId = "0f0f" };
        var archive = new ExchangeAccountsEntity { ItemID = item.ItemID, AccountType = 1, AccountName = "ann-archive", SamAccountName = "ann-archive", DisplayName = "Ann's archive" };
        context.AddRange(new ExchangeOrganizationsEntity { ItemID = item.ItemID, OrganizationID = "acme" }, ann, archive);
        context.SaveChanges();
        return new Tenant(alpha.UserID, bravo.UserID, item.ItemID, ann.AccountID, archive.AccountID);
    }

    private static MicrosoftOnlineServicesController Service(IServiceScope scope) =>
        ActivatorUtilities.CreateInstance<MicrosoftOnlineServicesController>(scope.ServiceProvider);

    [Fact]
    public void A_tenants_storage_accounts_come_from_its_provider_with_its_settings_and_another_customer_is_refused()
    {
        using var db = new EsDatabase();
        var tenant = Seed(db);
        var host = new MsolHost();
        using var client = new HttpClient(host);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        var tenantId = Guid.NewGuid();

        using (var scope = db.Scope(tenant.CustomerId, UserRole.User))
        {
            scope.ServiceProvider.GetRequiredService<IOrganizationController>()
                .UpdateOrganizationO365Settings(tenant.ItemId, new OrganizationO365Settings { TenantId = tenantId, TenantDefaultDomain = "acme.onmicrosoft.com" });
            var service = Service(scope);

            Assert.True(service.HasMicrosoftOnlineService(tenant.ItemId));
            var accounts = service.GetTenantAzureStorageAccountResources(tenant.ItemId);
            Assert.Equal("st1", Assert.Single(accounts).Name);
            var call = Assert.Single(host.Calls);
            Assert.Equal("GetAzureResources", call.Route);
            Assert.Contains(tenantId.ToString(), call.Body, StringComparison.OrdinalIgnoreCase);
            Assert.Contains("acme", call.Body);
        }

        using (var scope = db.Scope(tenant.OtherCustomerId, UserRole.User))
        {
            var service = Service(scope);
            Assert.Throws<UnauthorizedAccessException>(() => service.GetTenantAzureResources(tenant.ItemId));
            Assert.Throws<UnauthorizedAccessException>(() => service.IsEDiscoverySearchInProgress(tenant.Ann));
            Assert.Empty(service.GetAllMsolServices(tenant.OtherCustomerId));
            Assert.Single(host.Calls);
        }
    }

    [Fact]
    public void An_eDiscovery_search_is_queued_once_per_account_and_a_protected_items_settings_are_kept()
    {
        using var db = new EsDatabase();
        var tenant = Seed(db);
        using var scope = db.Scope(tenant.CustomerId, UserRole.User);
        var service = Service(scope);
        var packageId = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().Packages.Single(p => p.UserID == tenant.CustomerId).PackageID;

        Assert.False(service.IsEDiscoverySearchInProgress(tenant.Ann));
        var id = service.StartEDiscoverySearch(packageId, tenant.ItemId, tenant.Ann, [tenant.AnnArchive],
            new PstSearchFilters { DateFrom = new DateTime(2026, 1, 1) }, "legal@acme.test", tenant.CustomerId);

        var row = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().PstEDiscoverySearchRequests.Single(r => r.Id == id);
        Assert.Equal(("ann-archive", 0, "legal@acme.test"), (row.ArchiveIds, row.Status, row.SendReportTo));
        Assert.True(service.IsEDiscoverySearchInProgress(tenant.Ann));
        Assert.Throws<InvalidOperationException>(() => service.StartEDiscoverySearch(packageId, tenant.ItemId, tenant.Ann,
            [tenant.AnnArchive], new PstSearchFilters(), "", tenant.CustomerId));

        service.UpdateBackupProtectedItemsSettings(new AzureBackupsProtectedItemsSettings { ItemId = tenant.ItemId, AzureId = "vault/item1", MinSqlRetentionDaysCount = 14 });
        Assert.Equal(14, service.GetBackupProtectedItemsSettings(tenant.ItemId, "vault/item1").MinSqlRetentionDaysCount);
        Assert.Null(service.GetBackupProtectedItemsSettings(tenant.ItemId, "vault/item2").MinSqlRetentionDaysCount);
    }

    [Fact]
    public void A_relationship_matches_a_gdap_policy_only_when_it_grants_all_of_its_roles()
    {
        using var db = new EsDatabase();
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        context.UserSettings.Add(new UserSettingsEntity
        {
            UserID = 1,
            SettingsName = UserSettings.AZURE_GDAP_POLICY,
            PropertyName = UserSettings.AZURE_GDAP_POLICY_VALUE,
            PropertyValue = "[{\"PolicyName\":\"Helpdesk\",\"IsDefault\":true,\"RoleDefinitionsIds\":[\"r-user\",\"r-help\"]},{\"PolicyName\":\"Billing\",\"RoleDefinitionsIds\":[\"r-bill\"]}]",
        });
        context.SaveChanges();
        var service = Service(scope);
        DelegatedAdminRelationship Granting(params string[] roles) => new()
        {
            AccessDetails = new AccessDetails { UnifiedRoles = roles.Select(r => new UnifiedRole { RoleDefinitionId = r }).ToArray() },
        };

        Assert.Equal(["Helpdesk", "Billing"], service.GetGdapPolicyNames());
        Assert.True(service.CheckPolicyMatchForAdminRelationship(Granting("r-help", "r-user", "r-extra")));
        Assert.True(service.CheckPolicyMatchForAdminRelationship(Granting("r-bill")));
        Assert.False(service.CheckPolicyMatchForAdminRelationship(Granting("r-user")));
    }
}
