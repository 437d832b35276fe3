using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging.Abstractions;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Users;
using System.Net.Mail;
using TalleRex.Core.WebPortal.Dto.Settings.MailTemplates;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Settings.MailTemplates;
using TalleRex.Core.WebPortal.Server.Services.Settings.MailTemplates;
using TalleRex.Core.WebPortal.Server.Controllers.Account;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Account;
using TalleRex.Core.WebPortal.Server.Services.Settings;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.Users.Helpers;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Users;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The users half of the users service on a new SQLite database: customers and resellers handled from the portal's
/// customers pages, the access rule and the password policy.
/// </summary>
public class UserServiceTests
{
    private static readonly UserInfo Admin = new() { UserId = 1, Username = "serveradmin", Role = UserRole.Administrator };

    private static (IProxyProvider Proxies, UsersController Page) Portal(IServiceScope scope, UserInfo user, PeerPermContext type)
    {
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(user, type)) };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        var authorized = new AuthorizedUserProvider(accessor, proxies);
        var settings = new UserSettingsService(proxies, authorized, scope.ServiceProvider);
        var quotas = new TalleRex.Core.WebPortal.Server.Services.Package.PackageQuotasService(
            new TalleRex.Core.WebPortal.Server.Services.PackageContextService(proxies, accessor), proxies, new Keys<TalleRex.Core.WebPortal.Server.Services.Package.PackageQuotasService>());
        var users = new UsersService(proxies, settings, quotas, authorized, NullLogger<UsersService>.Instance);
        return (proxies, new UsersController(proxies, authorized, users, null!, null!, accessor, null!));
    }

    [Fact]
    public async Task A_reseller_and_its_customer_are_created_edited_listed_and_deleted_from_the_customers_pages()
    {
        using var db = new EsDatabase();
        using var scope = db.Scope(1);
        var (proxies, page) = Portal(scope, Admin, PeerPermContext.Admin);

        var reseller = await page.AddCustomer(new UserCreationModel { Username = "north", Role = UserRoleUi.Reseller, OwnerId = 1, Password = "Str0ng!Pass", Email = "north@example.test" });
        var customer = await page.AddCustomer(new UserCreationModel { Username = "acme", OwnerId = reseller, Password = "Str0ng!Pass", CompanyName = "Acme" });

        await page.UpdateUserAccount(new UserEditModel { UserId = customer, UserName = "acme", FirstName = "Ann", CompanyName = "Acme Ltd", OwnerId = reseller, Role = UserRoleUi.Customer, Status = UserStatusUi.Active }, false, false);
        var edited = await page.GetUserInfo(customer);
        Assert.Equal(("Ann", "Acme Ltd"), (edited.FirstName, edited.CompanyName));

        // Direct children only; the recursive pages reach the customer, filtered and paged.
        Assert.Equal(["north"], (await page.GetCustomersAll(1)).Select(r => r.UserName));
        var filtered = await proxies.Users.GetUsersPagedRecursiveAsync(1, "CompanyName", "ltd", 0, 0, "Username", 0, 10);
        Assert.Equal((1, "acme"), ((int)filtered.Tables[0].Rows[0][0], (string)filtered.Tables[1].Rows[0]["Username"]));
        var second = await proxies.Users.GetUsersPagedRecursiveAsync(1, "", "", 0, 0, "Username DESC", 1, 1);
        Assert.Equal((2, "acme"), ((int)second.Tables[0].Rows[0][0], (string)second.Tables[1].Rows[0]["Username"]));
        var resellers = await proxies.Users.GetUsersPagedAsync(1, "", "", 0, (int)UserRole.Reseller, "", 0, 10);
        Assert.Equal(reseller, (int)Assert.Single(resellers.Tables[1].Rows.Cast<System.Data.DataRow>())["UserID"]);

        await page.DeleteUser(new UserDeletionOptions { UserId = reseller });
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        Assert.False(context.Users.Any(u => u.UserID == reseller || u.UserID == customer));
    }

    [Fact]
    public async Task The_summary_letter_template_saved_enabled_on_its_page_ticks_the_customers_letter_which_goes_from_its_sender_and_priority()
    {
        using var db = new EsDatabase();
        using var smtp = netDumbster.smtp.SimpleSmtpServer.Start();
        using var scope = db.Scope(1);
        var (proxies, page) = Portal(scope, Admin, PeerPermContext.Admin);
        // An SMTP server without a mailbox address: the template's sender sends.
        await proxies.System.SetSystemSettingsAsync(SystemSettings.SmtpSettings, new SystemSettings { ["SmtpServer"] = "127.0.0.1", ["SmtpPort"] = smtp.Configuration.Port.ToString() });
        var editor = new MailTemplatesEditorController(proxies, null!, new MailTemplatesEditorService(proxies));
        await editor.SetMailTemplateSettings(1, new SettingMailTemplateItemEditUi
        {
            Name = "AccountSummaryLetter", Enable = true, Priority = MailPriority.High, From = "letters@tallerex.test",
            Subject = "Welcome [Username]", TextBody = "Hello [FullName] of [CompanyName]", SmsBody = "Hi [Username]", NoitificationDays = "5",
        });

        var shown = await editor.GetMailTemplateSettings(1, "AccountSummaryLetter");
        Assert.Equal((true, MailPriority.High, "Hi [Username]", "5"), (shown.Enable, shown.Priority, shown.SmsBody, shown.NoitificationDays));
        Assert.True((await new TalleRex.Core.WebPortal.Server.Controllers.Settings.UserSettingsController(proxies, null!).GetAccountSummaryLetterSettings(1)).EnableLetter);

        await page.AddCustomer(new UserCreationModel { Username = "acme", OwnerId = 1, FirstName = "Ann", LastName = "Lee", Email = "ann@acme.test", CompanyName = "Acme", SendAccountSummaryLetter = true });
        SpinWait.SpinUntil(() => smtp.ReceivedEmailCount > 0, 5000);
        var letter = Assert.Single(smtp.ReceivedEmail);
        Assert.Equal(("Welcome acme", "letters@tallerex.test", "1"), (letter.Subject, letter.FromAddress.Address, letter.Headers["X-Priority"]));
        Assert.StartsWith("Hello Ann Lee of Acme", letter.MessageParts[0].BodyData);
    }

    [Fact]
    public async Task A_customer_reaches_only_its_own_account_and_passwords_must_meet_the_policy()
    {
        using var db = new EsDatabase();
        int a, b;
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
            var bravo = new UsersEntity { OwnerID = 1, Username = "bravo", RoleID = (int)UserRole.User, StatusID = 1 };
            context.Users.AddRange(alpha, bravo);
            context.SaveChanges();
            (a, b) = (alpha.UserID, bravo.UserID);

            var policy = new UserPasswordPolicyExtended { MinLength = 12, MinNumbers = 1 }; // as its page saves it: no switch, in force
            var users = Portal(scope, Admin, PeerPermContext.Admin).Proxies.Users;
            Assert.Equal(0, await users.UpdateUserSettingsAsync(1, new UserSettings
            {
                UserId = 1, SettingsName = UserSettings.TalleRex_POLICY,
                SettingsArray = [[UserSettings.TALLEREX_POLICY_PASSWORD_POLICY, UserPasswordPolicyHelper.FormatUserPasswordPolicy(policy, true, true, true)]]
            }));
            Assert.Equal(UserController.ErrorPasswordPolicy, await users.AddUserAsync(1, new UserInfo { Username = "charlie" }, false, "short1"));
        }

        using (var scope = db.Scope(a, UserRole.User))
        {
            var alpha = new UserInfo { UserId = a, Username = "alpha", Role = UserRole.User };
            var users = Portal(scope, alpha, PeerPermContext.Customer).Proxies.Users;
            Assert.Equal(12, (await users.GetPasswordPolicyAsync(a)).MinLength);
            Assert.Equal(UserController.ErrorPasswordPolicy, await users.ChangeUserPasswordAsync(a, "no-digits-here"));
            Assert.Equal(0, await users.ChangeUserPasswordAsync(a, "long enough 1"));

            Assert.False(await users.HasAccessToUserAsync(b));
            await Assert.ThrowsAnyAsync<Exception>(() => users.GetUserByIdAsync(b));
            await Assert.ThrowsAnyAsync<Exception>(() => users.ChangeUserPasswordAsync(b, "long enough 1"));
        }
    }

    [Fact]
    public async Task A_resellers_space_given_two_customers_on_the_plan_editor_lets_it_create_two_from_the_customers_page()
    {
        using var db = new EsDatabase();
        int reseller;
        using (var scope = db.Scope(1))
        {
            var (proxies, page) = Portal(scope, Admin, PeerPermContext.Admin);
            reseller = await page.AddCustomer(new UserCreationModel { Username = "north", Role = UserRoleUi.Reseller, OwnerId = 1, Password = "Str0ng!Pass", Email = "north@example.test" });

            // The customers quota as the plan editor offers it: in a group that the editor shows (it leaves out System).
            var editor = await proxies.Packages.GetHostingPlanQuotasAsync(-1, 0, 0);
            var quota = editor.Tables[1].Rows.Cast<System.Data.DataRow>().Single(q => (string)q["QuotaName"] == "AccountManagement.Customers");
            var group = editor.Tables[0].Rows.Cast<System.Data.DataRow>().Single(g => (int)g["GroupID"] == (int)quota["GroupID"]);
            Assert.NotEqual("System", (string)group["GroupName"]);
            var planId = await proxies.Packages.AddHostingPlanAsync(new HostingPlanInfo
            {
                PlanName = "Resellers", UserId = 1, Available = true,
                Groups = [new HostingPlanGroupInfo { GroupId = (int)group["GroupID"], Enabled = true }],
                Quotas = [new HostingPlanQuotaInfo { QuotaId = (int)quota["QuotaID"], QuotaValue = 2 }],
            });
            Assert.True((await proxies.Packages.AddPackageWithResourcesAsync(reseller, planId, "North", 1, false, false, "", false, false, null, false, "")).Result > 0);
        }

        // Each page call is a request of its own, as from the create-customer page.
        async Task<T> AsReseller<T>(Func<UsersController, Task<T>> call)
        {
            using var scope = db.Scope(reseller, UserRole.Reseller);
            return await call(Portal(scope, new UserInfo { UserId = reseller, Username = "north", Role = UserRole.Reseller }, PeerPermContext.Reseller).Page);
        }
        UserCreationModel Customer(string name) => new() { Username = name, OwnerId = reseller, Password = "Str0ng!Pass", Email = name + "@example.test" };
        await AsReseller(page => page.AddCustomer(Customer("alpha")));
        await AsReseller(page => page.AddCustomer(Customer("bravo")));
        Assert.Equal(["alpha", "bravo"], (await AsReseller(page => page.GetCustomersAll(reseller))).Select(c => c.UserName).Order());
        var full = await Assert.ThrowsAsync<InvalidOperationException>(() => AsReseller(page => page.AddCustomer(Customer("charlie"))));
        Assert.StartsWith("Customer creation limit reached", full.Message);

        // The reseller policy switched off (the administrator's, which the reseller inherits) refuses before the quota.
        using (var scope = db.Scope(1))
            Assert.Equal(0, await Portal(scope, Admin, PeerPermContext.Admin).Proxies.Users.UpdateUserSettingsAsync(1, new UserSettings
            {
                UserId = 1, SettingsName = UserSettings.TALLEREX_RESELLER_ACCOUNT_PROFILE_POLICY,
                SettingsArray = [[UserSettings.TALLEREX_RESELLER_POLICY_ALLOW_CUSTOMER_CREATION, "false"]],
            }));
        var refused = await Assert.ThrowsAsync<InvalidOperationException>(() => AsReseller(page => page.AddCustomer(Customer("delta"))));
        Assert.Equal("Customer creation is not allowed for resellers.", refused.Message);
    }
}
