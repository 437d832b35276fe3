using System;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.OS;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.Providers.Base.HostedSolution;
using Xunit;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The organization service's locations, group lists, reminders and feed tokens, run on the service class itself
/// (OrganizationController is joined to its interface, and so to the es* clients, once all its parts are written).
/// </summary>
public class OrganizationUsersServiceTests
{
    private sealed record Org(int CustomerId, int OtherCustomerId, int ItemId, int OtherItemId, int AliceId, int BobId);

    private static Org Seed(EsDatabase db)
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
        var orgA = new ServiceItemsEntity { PackageID = spaceA.PackageID, ItemName = "Acme", CreatedDate = DateTime.UtcNow };
        var orgB = new ServiceItemsEntity { PackageID = spaceB.PackageID, ItemName = "Bolt", CreatedDate = DateTime.UtcNow };
        context.AddRange(orgA, orgB);
        context.SaveChanges();
        context.AddRange(new ExchangeOrganizationsEntity { ItemID = orgA.ItemID, OrganizationID = "acme" },
            new ExchangeOrganizationsEntity { ItemID = orgB.ItemID, OrganizationID = "bolt" });
        var alice = Account(orgA.ItemID, ExchangeAccountType.User, "alice", "Alice Smith");
        var bob = Account(orgA.ItemID, ExchangeAccountType.User, "bob", "Bob Jones");
        context.AddRange(alice, bob,
            Account(orgA.ItemID, ExchangeAccountType.SecurityGroup, "sales", "Sales"),
            Account(orgA.ItemID, ExchangeAccountType.SecurityGroup, "support", "Support"),
            Account(orgA.ItemID, ExchangeAccountType.DefaultSecurityGroup, "acme_users", "Acme users"),
            Account(orgB.ItemID, ExchangeAccountType.SecurityGroup, "bolt_sales", "Bolt sales"));
        context.SaveChanges();
        return new Org(alpha.UserID, bravo.UserID, orgA.ItemID, orgB.ItemID, alice.AccountID, bob.AccountID);
    }

    private static ExchangeAccountsEntity Account(int itemId, ExchangeAccountType type, string name, string displayName) => new()
    {
        ItemID = itemId, AccountType = (int)type, AccountName = name, SamAccountName = name, DisplayName = displayName,
        UserPrincipalName = type == ExchangeAccountType.User ? $"{name}@acme.test" : null, CreatedDate = DateTime.UtcNow,
    };

    private static OrganizationController Service(IServiceScope scope) =>
        ActivatorUtilities.CreateInstance<OrganizationController>(scope.ServiceProvider);

    [Fact]
    public void A_customer_reaches_neither_the_locations_nor_the_groups_of_another_customers_organization()
    {
        using var db = new EsDatabase();
        var org = Seed(db);
        using var scope = db.Scope(org.OtherCustomerId, UserRole.User);
        var orgs = Service(scope);

        Assert.Equal(OrganizationController.ErrorAccessDenied,
            orgs.AddOrganizationLocation(org.ItemId, new OrganizationLocation { LocationName = "Intrusion" }));
        Assert.Equal(OrganizationController.ErrorAccessDenied, orgs.DeleteSecurityGroup(org.ItemId, org.AliceId));
        Assert.Throws<UnauthorizedAccessException>(() => orgs.GetOrganizationSecurityGroupsPaged(org.ItemId, "", "", "", 0, 10, 0));
        Assert.Empty(orgs.GetAllOrgUsers([org.ItemId]));
        Assert.Single(orgs.GetAllOrgUsers([org.ItemId, org.OtherItemId]));
    }

    [Fact]
    public void Security_groups_are_paged_filtered_and_sorted_and_pickers_search_users_and_groups()
    {
        using var db = new EsDatabase();
        var org = Seed(db);
        using var scope = db.Scope(org.CustomerId, UserRole.User);
        var orgs = Service(scope);

        var page = orgs.GetOrganizationSecurityGroupsPaged(org.ItemId, "DisplayName", "%s%", "DISPLAYNAME DESC", 0, 2, 0);
        Assert.Equal(3, page.RecordsCount);
        Assert.Equal(["Support", "Sales"], page.PageItems.Select(g => g.DisplayName));
        Assert.Equal(["Support"], orgs.GetOrganizationSecurityGroupsPaged(org.ItemId, "", "", "", 2, 2, 0).PageItems.Select(g => g.DisplayName));

        Assert.Equal(["Alice Smith", "Bob Jones"], orgs.SearchOrganizationAccounts(org.ItemId, "UserPrincipalName", "%acme.test", "", false)
            .Select(a => a.DisplayName));
        Assert.Equal(3, orgs.SearchOrganizationAccounts(org.ItemId, "", "", "", true).Count);
        Assert.Equal(2, orgs.GetOrganizationUsersCount(org.ItemId).Result);
        Assert.Equal(OrganizationController.ErrorInvalidData, orgs.CreateSecurityGroup(org.ItemId, "  "));
    }

    [Fact]
    public void A_password_reset_reminder_is_replaced_then_archived_with_the_reset_time()
    {
        using var db = new EsDatabase();
        var org = Seed(db);
        using (var scope = db.Scope(org.CustomerId, UserRole.User))
        {
            var orgs = Service(scope);
            orgs.AddAccountPasswordResetState(new PasswordResetState { AccountId = org.AliceId, RestoreType = "Email", Address = "a@x.test" });
            orgs.AddAccountPasswordResetState(new PasswordResetState { AccountId = org.AliceId, RestoreType = "Sms", Address = "+100" });
            Assert.True(orgs.IsExistsAccountPasswordResetState(org.AliceId));
            orgs.RemoveAccountPasswordResetState(org.AliceId, true);
            Assert.False(orgs.IsExistsAccountPasswordResetState(org.AliceId));
        }
        using var check = db.Scope(1);
        var archived = check.ServiceProvider.GetRequiredService<EnterpriseServerContext>().ExchangeAccountPasswordResetStateArchive.Single();
        Assert.Equal("Sms", archived.RestoreType);
        Assert.NotNull(archived.TimeOfPasswordReset);
    }

    [Fact]
    public void A_feed_sign_in_token_is_good_once_and_only_in_its_organization()
    {
        using var db = new EsDatabase();
        var org = Seed(db);
        using var scope = db.Scope();
        var orgs = Service(scope);

        orgs.SetExchangeAccountsRdsToken(org.AliceId, "hash1");
        Assert.False(orgs.ValidateRdsToken("alice@acme.test", "hash1", org.OtherItemId).IsValid);
        Assert.False(orgs.ValidateRdsToken("alice@acme.test", "other", org.ItemId).IsValid);
        Assert.True(orgs.ValidateRdsToken("ALICE@acme.test", "hash1", org.ItemId).IsValid);
        Assert.False(orgs.ValidateRdsToken("alice@acme.test", "hash1", org.ItemId).IsValid);
    }
}
