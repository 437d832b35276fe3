using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.EnterpriseServer.Base.Scheduling.Models;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Tests.CoreServer;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The create-user and delete-user pages' jobs for a Microsoft 365 user, from the es* client through the Enterprise Server
/// and Core.Server's Microsoft Online provider to the stand-in of Microsoft's cloud (the set-up of MicrosoftCloudStandInTests).
/// </summary>
[Collection(nameof(MicrosoftCloudStandInTests))]
public class MicrosoftCloudCreateUserTests : IAsyncLifetime
{
    private readonly MicrosoftCloudStandInTests _cloud = new();

    public Task InitializeAsync() => _cloud.InitializeAsync();
    public Task DisposeAsync() => _cloud.DisposeAsync();

    private static TalleRex.EnterpriseServer.ClientBuiltin.esOrganizations Orgs(IServiceScope scope, int userId)
    {
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = userId, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer)) };
        return new ProxyProvider(accessor, scope.ServiceProvider).Organizations;
    }

    private (int Alpha, int ItemId) Seed(EsDatabase db)
    {
        var (alpha, itemId) = _cloud.Seed(db);
        using var admin = db.Scope(1);
        var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var packageId = context.ServiceItems.Single(i => i.ItemID == itemId).PackageID!.Value;
        var domain = new DomainsEntity { PackageID = packageId, DomainName = "acme.onmicrosoft.com", RegistrarName = "" };
        context.AddRange(domain, new PackageQuotasEntity { PackageID = packageId, QuotaID = context.Quotas.Single(q => q.QuotaName == "HostedSolution.Users").QuotaID, QuotaValue = -1 });
        context.SaveChanges();
        context.ExchangeOrganizationDomains.Add(new ExchangeOrganizationDomainsEntity { ItemID = itemId, DomainID = domain.DomainID });
        context.SaveChanges();
        return (alpha, itemId);
    }

    private string[] TenantUsers() => _cloud.Tenant()["users"]!.AsArray().Select(u => (string)u!["userPrincipalName"]!).ToArray();

    [Fact]
    public async Task A_Microsoft_365_user_made_on_the_create_page_is_made_in_the_tenant_and_deleting_it_removes_it_there()
    {
        using var db = new EsDatabase();
        using var letters = new ScheduledTaskRun(db);
        var (alpha, itemId) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var orgs = Orgs(scope, alpha);
        scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().Users.Single(u => u.UserID == alpha).Email = "alpha@acme.test";
        scope.ServiceProvider.GetRequiredService<global::TalleRex.EnterpriseServer.Code.Users.IUserController>().SetMailTemplate(alpha,
            new global::TalleRex.EnterpriseServer.Base.MailTemplate.MailTemplateItem { Name = "DeleteAccountSuccessMessage", Subject = "[UserPrincipalName] is gone", TextBody = "[Report]" });

        var accountId = await orgs.CreateUserAsync(itemId, "Cy Doe", "cy", "acme.onmicrosoft.com", "Str0ng!Pass#67", "", "", true, false, "", true, null!, null);
        Assert.True(accountId > 0, $"CreateUser answered {accountId}");
        Assert.Equal(0, await orgs.SetCreateNewUserTaskAsync(new CreateUserTaskExecuteDataModel { ItemId = itemId, AccountId = accountId, IsO365User = true }));
        Assert.Contains("cy@acme.onmicrosoft.com", TenantUsers());
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        Assert.NotNull(context.ExchangeAccounts.AsNoTracking().Single(a => a.AccountID == accountId).AzureObjectId);

        Assert.Equal(0, await orgs.SetDeletedUserAsync(new DeleteUserTaskExecuteDataModel { ItemId = itemId, AccountId = accountId }));
        Assert.DoesNotContain("cy@acme.onmicrosoft.com", TenantUsers());
        Assert.Equal((int)ExchangeAccountType.DeletedUser, context.ExchangeAccounts.AsNoTracking().Single(a => a.AccountID == accountId).AccountType);
        // Each task is told to the user who ran it: the create in its plain letter, the delete in the customised template.
        Assert.Equal(["The user cy@acme.onmicrosoft.com is created", "cy@acme.onmicrosoft.com is gone"], letters.Letters.Where(l => l.To == "alpha@acme.test").Select(l => l.Subject).Order(StringComparer.Ordinal));
    }

    [Fact]
    public async Task A_Microsoft_365_user_left_in_the_tenant_on_delete_stays_there_and_its_custom_fields_do_not_reach_the_directory()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var orgs = Orgs(scope, alpha);
        var ann = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().ExchangeAccounts.Single(a => a.ItemID == itemId && a.AccountName == "ann").AccountID;

        await orgs.UpdateUserCustomDataAsync(itemId, ann, "cost-6701", "", "", "", "", "", "", "", "", "");
        Assert.NotEqual("ann", RecordingProvider.CallOf<RecordingOrganization>(nameof(IOrganization.UpdateUserCustomData))?[1]);

        Assert.Equal(0, await orgs.SetDeletedUserAsync(new DeleteUserTaskExecuteDataModel { ItemId = itemId, AccountId = ann, LeaveO365User = true }));
        Assert.Contains("ann@acme.onmicrosoft.com", TenantUsers());
    }
}
