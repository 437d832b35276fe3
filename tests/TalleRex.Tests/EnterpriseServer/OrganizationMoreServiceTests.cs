using System;
using System.Linq;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.EnterpriseServer.Base.HostedSolution;
using TalleRex.EnterpriseServer.Base.PendingActiveUserRequests;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.HostedSolution;
using Xunit;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The organization service's deferred on/off schedules, e-mail signatures, automation requests, verification
/// tokens and letters and the Remote AD mapping of a user, on the service class with a customer's organization and
/// another customer's.
/// </summary>
public class OrganizationMoreServiceTests
{
    private sealed record Org(int CustomerId, int OtherCustomerId, int ItemId, int AliceId, int BobId);

    private static Org Seed(EsDatabase db)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
        var bravo = new UsersEntity { OwnerID = 1, Username = "bravo", RoleID = (int)UserRole.User, StatusID = 1 };
        context.AddRange(alpha, bravo);
        context.SaveChanges();
        var space = new PackagesEntity { UserID = alpha.UserID, PackageName = "A", StatusID = 1 };
        context.Add(space);
        context.SaveChanges();
        var org = new ServiceItemsEntity { PackageID = space.PackageID, ItemName = "Acme", CreatedDate = DateTime.UtcNow };
        context.Add(org);
        context.SaveChanges();
        context.Add(new ExchangeOrganizationsEntity { ItemID = org.ItemID, OrganizationID = "acme" });
        var alice = Account(org.ItemID, "alice");
        var bob = Account(org.ItemID, "bob");
        context.AddRange(alice, bob);
        context.SaveChanges();
        return new Org(alpha.UserID, bravo.UserID, org.ItemID, alice.AccountID, bob.AccountID);
    }

    private static ExchangeAccountsEntity Account(int itemId, string name) => new()
    {
        ItemID = itemId, AccountType = (int)ExchangeAccountType.User, AccountName = name, SamAccountName = name, DisplayName = name,
        UserPrincipalName = $"{name}@acme.test", PrimaryEmailAddress = $"{name}@acme.test", CreatedDate = DateTime.UtcNow,
    };

    private static OrganizationController Service(IServiceScope scope) =>
        ActivatorUtilities.CreateInstance<OrganizationController>(scope.ServiceProvider);

    [Fact]
    public void A_customer_schedules_a_user_off_and_the_users_list_reads_one_schedule_an_account()
    {
        using var db = new EsDatabase();
        var org = Seed(db);
        using (var scope = db.Scope(org.CustomerId, UserRole.User))
        {
            var orgs = Service(scope);
            var first = orgs.ScheduleOrgUserDeferredOnOff(org.ItemId, org.AliceId, DateTime.UtcNow.AddDays(2), false);
            var second = orgs.ScheduleOrgUserDeferredOnOff(org.ItemId, org.AliceId, DateTime.UtcNow.AddDays(3), true);
            Assert.True(first > 0 && second > first);

            var all = orgs.GetAllOrgUserDeferredOnOffSchedules(org.ItemId);
            var only = Assert.Single(all);
            Assert.Equal("True", only.Parameters.Single(p => p.ParameterId == "ACTIVATE").ParameterValue);
            Assert.Equal(second, orgs.GetScheduledOrgUserDeferredOnOff(org.AliceId).ScheduleId);

            orgs.CancelScheduledOrgUserDeferredOnOff(org.AliceId);
            Assert.Empty(orgs.GetAllOrgUserDeferredOnOffSchedules(org.ItemId));
        }
        using (var other = db.Scope(org.OtherCustomerId, UserRole.User))
        {
            Assert.Equal(OrganizationController.ErrorAccessDenied,
                Service(other).ScheduleOrgUserDeferredOnOff(org.ItemId, org.AliceId, DateTime.UtcNow.AddDays(1), true));
            Assert.Throws<UnauthorizedAccessException>(() => Service(other).GetAllOrgUserDeferredOnOffSchedules(org.ItemId));
        }
    }

    [Fact]
    public void Default_signatures_reach_only_accounts_without_one_and_a_deleted_signature_leaves_its_accounts()
    {
        using var db = new EsDatabase();
        var org = Seed(db);
        using var scope = db.Scope(org.CustomerId, UserRole.User);
        var orgs = Service(scope);
        var standard = new EmailSignature { ItemID = org.ItemId, Name = "Standard", Html = "<p>Acme</p>" };
        var personal = new EmailSignature { ItemID = org.ItemId, Name = "Mine", AccountId = org.BobId };
        orgs.AddEmailSignature(standard);
        orgs.AddEmailSignature(personal);
        orgs.SetExchangeAccountEmailSignature(org.BobId, personal.ID);
        Assert.Throws<ArgumentException>(() => orgs.SetExchangeAccountEmailSignature(org.AliceId, personal.ID));

        orgs.UpdateOrganizationEmailSignatureSettings(org.ItemId, new EmailSignatureSettings { SignatureId = standard.ID }, true);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        Assert.Equal(standard.ID, context.ExchangeAccounts.Single(a => a.AccountID == org.AliceId).EmailSignatureId);
        Assert.Equal(personal.ID, context.ExchangeAccounts.Single(a => a.AccountID == org.BobId).EmailSignatureId);
        Assert.Equal(["Standard"], orgs.GetOrganizationEmailSignatures(org.ItemId).Select(s => s.Name));
        Assert.Equal(2, orgs.GetEmailSignaturesPaged(org.ItemId, org.BobId, true, 10, 0, null!, null!, "Name DESC").Result.Total);

        orgs.DeleteEmailSignature(standard.ID, org.ItemId);
        Assert.Null(context.ExchangeAccounts.Single(a => a.AccountID == org.AliceId).EmailSignatureId);
    }

    [Fact]
    public void A_queued_create_request_is_listed_declined_once_and_hidden_from_another_customer()
    {
        using var db = new EsDatabase();
        var org = Seed(db);
        int id;
        using (var scope = db.Scope(org.CustomerId, UserRole.User))
        {
            var orgs = Service(scope);
            var queued = orgs.AddCreateUserRequest(new CreateActiveUserRequestData { OrganizationId = org.ItemId, AccountName = "carl", DomainName = "acme.test", DisplayName = "Carl" }).Result;
            Assert.True(queued.IsSuccess);
            id = queued.Value;
            Assert.True(orgs.IsPendingActiveUserRequestsEnabled());
            var page = orgs.GetPendingActiveUserRequests(org.ItemId, new DataQueryOptions { PageSize = 10 }).Result;
            Assert.Equal(ActiveUserRequestStatus.Pending, Assert.Single(page.Data).Status);

            orgs.RejectActiveUserRequest(id, "Not hired").Wait();
            Assert.Equal("Not hired", orgs.GetActiveUserRequestById(id).Result.RejectionReason);
            Assert.ThrowsAsync<InvalidOperationException>(() => orgs.ApproveActiveUserRequest(id)).Wait();
        }
        using (var other = db.Scope(org.OtherCustomerId, UserRole.User))
        {
            Assert.False(Service(other).IsPendingActiveUserRequestsEnabled());
            Assert.ThrowsAsync<UnauthorizedAccessException>(() => Service(other).GetActiveUserRequestById(id)).Wait();
        }
    }

    [Fact]
    public void The_automation_lookups_answer_the_customers_organizations_and_their_users_by_id_and_name()
    {
        using var db = new EsDatabase();
        var org = Seed(db);
        using var scope = db.Scope(org.CustomerId, UserRole.User);
        var orgs = Service(scope);
        Assert.Equal([(org.ItemId, "Acme")], orgs.GetOrganizationsLookup().Select(i => (i.Id, i.Name)));
        Assert.Equal([(org.AliceId, "alice"), (org.BobId, "bob")], orgs.GetOrgUsersLookup(org.ItemId).Select(i => (i.Id, i.Name)));
    }

    [Fact]
    public void A_create_request_without_a_field_that_the_policy_requires_is_refused_where_the_organization_has_no_override()
    {
        using var db = new EsDatabase();
        var org = Seed(db);
        using (var admin = db.Scope(1))
            admin.ServiceProvider.GetRequiredService<IUserController>().UpdateUserSettings(1, new UserSettings { UserId = 1, SettingsName = UserSettings.USER_AUTOMATION_INTEGRATION_POLICY,
                SettingsArray = [[UserSettings.USER_AUTOMATION_INTEGRATION_POLICY_REQUIRED_FIELDS, "{\"JobTitle\":true,\"Department\":false}"]] });
        using var scope = db.Scope(org.CustomerId, UserRole.User);
        var orgs = Service(scope);
        var carl = new CreateActiveUserRequestData { OrganizationId = org.ItemId, AccountName = "carl", DomainName = "acme.test", DisplayName = "Carl" };
        var refused = orgs.AddCreateUserRequest(carl).Result;
        Assert.Equal((ResultErrorType.Validation, "JobTitle"), (Assert.Single(refused.Errors).Type, refused.Errors[0].Name));
        carl.JobTitle = "Engineer";
        Assert.True(orgs.AddCreateUserRequest(carl).Result.IsSuccess);
    }

    [Fact]
    public void A_verification_link_works_until_it_expires_or_is_deleted()
    {
        using var db = new EsDatabase();
        var org = Seed(db);
        var open = Guid.NewGuid();
        var expired = Guid.NewGuid();
        using (var seed = db.Scope(1))
        {
            var context = seed.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            context.AccessTokens.AddRange(
                new AccessTokensEntity { AccessTokenGuid = open, AccountID = org.AliceId, ItemID = org.ItemId, ExpirationDate = DateTime.UtcNow.AddHours(1) },
                new AccessTokensEntity { AccessTokenGuid = expired, AccountID = org.AliceId, ItemID = org.ItemId, ExpirationDate = DateTime.UtcNow.AddHours(-1) });
            context.SaveChanges();
        }
        using var anonymous = db.Scope(0);
        var orgs = Service(anonymous);
        Assert.Equal("alice@acme.test", orgs.GetPasswordResetTokenUserName(open));
        Assert.Null(orgs.GetUserVerificationAccessToken(expired));
        Assert.False(orgs.IsVerifiedIdAllowedForToken(open));

        orgs.CreateUserVerification(open, UserVerificationMethod.AuthenticatorApp, UserVerificationStatus.Success);
        var context2 = anonymous.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        Assert.Equal(org.AliceId, context2.UserVerifications.Single().AccountId);

        orgs.DeleteUserVerificationAccessToken(open);
        Assert.Null(orgs.GetUserVerificationAccessToken(open));
    }

    [Fact]
    public async System.Threading.Tasks.Task Verified_ID_is_offered_on_the_WebDAV_verification_page_only_where_the_request_allowed_it()
    {
        using var db = new EsDatabase();
        var org = Seed(db);
        System.Collections.Generic.Dictionary<int, Guid> tokens;
        using (var scope = db.Scope(org.CustomerId, UserRole.User))
        {
            var orgs = Service(scope);
            orgs.UpdateOrganizationGeneralSettings(org.ItemId, new OrganizationGeneralSettings { EnableVerifiedId = true });
            orgs.SendUserVerificationSms(org.ItemId, org.AliceId, "New phone", "+15550100", false, true);
            orgs.SendUserVerificationSms(org.ItemId, org.BobId, "New phone", "+15550101", false, false);
            tokens = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().AccessTokens.ToDictionary(t => t.AccountID, t => t.AccessTokenGuid);
        }

        // The page that the letter's link opens, with no one signed in, in the WebDavPortal's process.
        SecurityContext.IsWebDav = true;
        try
        {
            using var anonymous = db.Scope();
            var page = new TalleRex.Core.WebDavPortal.Server.Controllers.UserVerificationController(new TalleRex.Core.WebDavPortal.Server.Common.ProxyProvider(anonymous.ServiceProvider),
                new TalleRex.Core.WebDavPortal.Server.Services.DistributedMemoryCache(new Microsoft.Extensions.Caching.Distributed.MemoryDistributedCache(
                    Microsoft.Extensions.Options.Options.Create(new Microsoft.Extensions.Caching.Memory.MemoryDistributedCacheOptions()))));
            var alice = await page.GetVerificationMethods(tokens[org.AliceId]);
            Assert.True(alice.IsTokenValid && alice.AllowVerifiedId);
            Assert.False((await page.GetVerificationMethods(tokens[org.BobId])).AllowVerifiedId);
        }
        finally
        {
            SecurityContext.IsWebDav = false;
        }
    }

    [Fact]
    public void The_verification_letter_links_the_WebDAV_portals_verification_page_of_its_token()
    {
        using var db = new EsDatabase();
        var org = Seed(db);
        using var run = new ScheduledTaskRun(db);
        using (var admin = db.Scope(1))
            admin.ServiceProvider.GetRequiredService<TalleRex.EnterpriseServer.Code.System.ISystemController>().SetSystemSettings(SystemSettings.WebdavPortalSettings,
                new SystemSettings { [SystemSettings.WebdavPortalUrl] = "https://files.acme.test/" });
        using var scope = db.Scope(org.CustomerId, UserRole.User);
        Service(scope).SendUserVerificationEmail(org.ItemId, org.AliceId, "New phone", "alice@home.test", false, true);

        var token = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().AccessTokens.Single().AccessTokenGuid;
        Assert.Contains($"https://files.acme.test/account/user-verification/{token}", run.Letters.Single(l => l.To == "alice@home.test").Body);
    }

    [Fact]
    public void The_reset_letter_links_the_WebDAV_portals_reset_page_whose_token_names_the_user()
    {
        using var db = new EsDatabase();
        var org = Seed(db);
        using var run = new ScheduledTaskRun(db);
        using (var admin = db.Scope(1))
            admin.ServiceProvider.GetRequiredService<TalleRex.EnterpriseServer.Code.System.ISystemController>().SetSystemSettings(SystemSettings.WebdavPortalSettings,
                new SystemSettings { [SystemSettings.WebdavPortalUrl] = "https://files.acme.test/" });
        using var scope = db.Scope(org.CustomerId, UserRole.User);
        Service(scope).SendResetUserPasswordEmail(org.ItemId, org.AliceId, "Forgotten", "alice@home.test");

        var link = System.Text.RegularExpressions.Regex.Match(run.Letters.Single(l => l.To == "alice@home.test").Body,
            @"https://files\.acme\.test/account/password-reset/step-2/(\S+)");
        Assert.Equal("alice@acme.test", Service(scope).GetPasswordResetTokenUserName(Guid.Parse(link.Groups[1].Value)));
    }

    [Fact]
    public void The_Azure_security_settings_of_an_organization_that_saved_none_give_the_pages_pickers_empty_choices()
    {
        using var db = new EsDatabase();
        var org = Seed(db);
        using var scope = db.Scope(org.CustomerId, UserRole.User);

        var page = TalleRex.Core.WebPortal.Server.Mapper.WebMapper.ToAzureSecuritySettingsUi(Service(scope).GetOrganizationAzureSecuritySettings(org.ItemId))!;

        Assert.Empty(page.EmsSettingsSelectedLocations);
        Assert.Empty(page.ConsentApproverPeerIds);
        Assert.Empty(page.EmsSettingsBlockLegacyAuthenticationExcludeUsers);
        Assert.Empty(page.IdentityProtectionMedHighRiskyUserBlockSelectedLocations);
    }

    [Fact]
    public void The_remote_users_chosen_on_the_users_page_are_mapped_to_the_account()
    {
        using var db = new EsDatabase();
        var org = Seed(db);
        int device, ann, ben;
        using (var seed = db.Scope(1))
        {
            var context = seed.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var row = new DeviceEntity { Guid = Guid.NewGuid(), Name = "DC-1", FriendlyName = "", ApiKey = "", Settings = "", IoTName = "", ExclusionReason = "",
                AzureAdMigrationStatusDescription = "", PrimaryUserPrincipalName = "", ItemID = org.ItemId, IsRemoteAd = true };
            context.Device.Add(row);
            context.SaveChanges();
            var users = new[] { "ann", "ben" }.Select(n => new RemoteAdUsersEntity { DeviceId = row.ID, UserPrincipalName = n + "@corp.test", DisplayName = n, IsImported = true }).ToList();
            context.RemoteAdUsers.AddRange(users);
            context.SaveChanges();
            (device, ann, ben) = (row.ID, users[0].ID, users[1].ID);
        }
        using var scope = db.Scope(org.CustomerId, UserRole.User);
        Service(scope).SetupRemoteAdMapping(null, org.ItemId, org.AliceId, "Pa55word!", [new TalleRex.EnterpriseServer.Base.WindowsAgent.RemoteAd.RemoteAdUser { Id = ann, DeviceId = device }], true);

        var mapped = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().RemoteAdUsers.ToDictionary(u => u.ID, u => u.MappedAccountId);
        Assert.Equal(org.AliceId, mapped[ann]);
        Assert.Null(mapped[ben]);
    }
}
