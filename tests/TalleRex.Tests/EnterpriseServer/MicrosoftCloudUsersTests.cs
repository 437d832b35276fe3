using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The tenant's users on the users pages, from the es* client through the Enterprise Server and Core.Server's Microsoft
/// Online provider to the stand-in of Microsoft's cloud (the set-up of MicrosoftCloudStandInTests: Ann and Ben in the
/// tenant and in the panel).
/// (The provider's cloud addresses are process-wide, so the classes that start a stand-in share one collection.)
/// </summary>
[Collection(nameof(MicrosoftCloudStandInTests))]
public class MicrosoftCloudUsersTests : IAsyncLifetime
{
    private readonly MicrosoftCloudStandInTests _cloud = new();

    public Task InitializeAsync() => _cloud.InitializeAsync();
    public Task DisposeAsync() => _cloud.DisposeAsync();

    [Fact]
    public async Task The_import_list_holds_the_tenant_s_users_that_the_panel_lacks_and_an_import_makes_their_account()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = _cloud.Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = MicrosoftCloudStandInTests.Online(scope, alpha);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        context.ExchangeAccounts.Remove(context.ExchangeAccounts.Single(a => a.ItemID == itemId && a.AccountName == "ben"));
        context.PackageQuotas.Add(new PackageQuotasEntity { PackageID = context.ServiceItems.Single(i => i.ItemID == itemId).PackageID!.Value,
            QuotaID = context.Quotas.Single(q => q.QuotaName == "HostedSolution.Users").QuotaID, QuotaValue = -1 });
        context.SaveChanges();

        var listed = await online.GetO365UsersForImportAsync(itemId);
        Assert.Equal(new[] { "ben@acme.onmicrosoft.com" }, listed.Select(a => a.UserPrincipalName));

        var owner = new UserInfo { UserId = alpha, Username = "alpha", Role = UserRole.User };
        Assert.True(await online.RunImportAADUsersTaskAsync(itemId, listed, 0, 0, owner, false) >= 0);
        var ben = context.ExchangeAccounts.AsNoTracking().Single(a => a.ItemID == itemId && a.UserPrincipalName == "ben@acme.onmicrosoft.com");
        Assert.True(ben.IsO365Account);
        Assert.Equal((string?)_cloud.Tenant()["users"]!.AsArray().Single(u => (string?)u!["userPrincipalName"] == "ben@acme.onmicrosoft.com")!["id"], ben.AzureObjectId);
        Assert.Empty(await online.GetO365UsersForImportAsync(itemId));
    }

    [Fact]
    public async Task A_cloud_only_user_s_page_reads_its_directory_sync_off_and_its_external_address_is_logged_not_refused()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = _cloud.Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var online = MicrosoftCloudStandInTests.Online(scope, alpha);
        var ann = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().ExchangeAccounts.Single(a => a.ItemID == itemId && a.AccountName == "ann");

        Assert.True(await online.IsO365AccountWithOnPremiseSyncDisabledAsync(itemId, ann.AccountID));
        await online.SetExternalEmailAsync(itemId, ann.AccountID, "ann@acme.onmicrosoft.com", "ann@acme.test");
        await Assert.ThrowsAnyAsync<Exception>(() => online.SetExternalEmailAsync(itemId, ann.AccountID, "ben@acme.onmicrosoft.com", "ann@acme.test"));
    }
}
