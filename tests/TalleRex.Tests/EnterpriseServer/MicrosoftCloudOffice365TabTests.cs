using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.HostedSolution;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// A Microsoft 365 account's settings as the Office 365 tab reads them (the tenant's values, through Core.Server's provider on the
/// stand-in) and the organization's accounts as the Microsoft 365 group pickers list them (the set-up of MicrosoftCloudStandInTests).
/// </summary>
[Collection(nameof(MicrosoftCloudStandInTests))]
public class MicrosoftCloudOffice365TabTests : IAsyncLifetime
{
    private readonly MicrosoftCloudStandInTests _cloud = new();

    public Task InitializeAsync() => _cloud.InitializeAsync();
    public Task DisposeAsync() => _cloud.DisposeAsync();

    private static TalleRex.EnterpriseServer.ClientBuiltin.esOrganizations Orgs(IServiceScope scope, int userId)
    {
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = userId, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer)) };
        return new ProxyProvider(accessor, scope.ServiceProvider).Organizations;
    }

    [Fact]
    public async Task A_Microsoft_365_account_s_settings_carry_the_country_saved_in_its_tenant()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = _cloud.Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var ann = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().ExchangeAccounts.Single(a => a.ItemID == itemId && a.AccountName == "ann").AccountID;
        Assert.Null((await Orgs(scope, alpha).GetUserGeneralSettingsAsync(itemId, ann)).Country);

        var saved = await MicrosoftCloudStandInTests.Online(scope, alpha).UpdateO365UserAttributesAsync(
            new OrganizationUser { ItemId = itemId, AccountId = ann, DisplayName = "Ann Lee", LastName = "Lee", Office = "HQ", Country = "NL" }, itemId, ann, null!);
        Assert.True(saved.IsSuccess, string.Join(", ", saved.ErrorCodes));

        var user = await Orgs(scope, alpha).GetUserGeneralSettingsAsync(itemId, ann);
        Assert.Equal(("NL", "HQ", "Lee"), (user.Country, user.Office, user.LastName));
    }

    [Fact]
    public async Task The_group_pickers_list_the_organization_s_cloud_users_as_Entra_users_and_others_by_their_own_type()
    {
        using var db = new EsDatabase();
        var (alpha, itemId) = _cloud.Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        context.ExchangeAccounts.Add(new ExchangeAccountsEntity { ItemID = itemId, AccountType = (int)ExchangeAccountType.User, AccountName = "dan", DisplayName = "Dan",
            UserPrincipalName = "dan@acme.test", CreatedDate = DateTime.Now });
        context.SaveChanges();

        var accounts = (await Orgs(scope, alpha).GetAllOrganizationAccountsAsync(itemId)).ToDictionary(a => a.AccountName!);
        Assert.Equal((ExchangeAccountType.AadUser, true), (accounts["ann"].AccountType, accounts["ann"].IsO365Account));
        Assert.Equal((ExchangeAccountType.User, false), (accounts["dan"].AccountType, accounts["dan"].IsO365Account));
        Assert.Equal(TalleRex.Core.WebPortal.Dto.Organizations.Organization.ExchangeAccountType.AadUser,
            TalleRex.Core.WebPortal.Server.Mapper.WebMapper.ToExchangeAccountUi(accounts["ben"])!.AccountType);
    }
}
