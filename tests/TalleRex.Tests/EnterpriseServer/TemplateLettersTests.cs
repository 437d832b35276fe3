using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.CheckIn;
using TalleRex.EnterpriseServer.Base.MailTemplate;
using TalleRex.EnterpriseServer.Base.PendingActiveUserRequests;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.System;
using TalleRex.EnterpriseServer.Code.Users;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// Letters that page actions now send from their mail templates: a time off request and its decision, the
/// update dashboard's maintenance mode, an automation integration's user request; caught by the test's own SMTP listener.
/// </summary>
public class TemplateLettersTests
{
    [Fact]
    public async Task A_time_off_request_goes_to_the_authorizers_in_the_customers_template_and_its_decline_to_the_employee()
    {
        using var db = new EsDatabase();
        using var run = new ScheduledTaskRun(db);
        var s = CheckInServiceTests.Seed(db);
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            context.Users.Single(u => u.UserID == s.Ann).Email = "ann@alpha.test";
            context.Users.Single(u => u.UserID == s.Bob).Email = "bob@alpha.test";
            context.SaveChanges();
            var users = scope.ServiceProvider.GetRequiredService<IUserController>();
            users.UpdateUserSettings(s.Alpha, new UserSettings { UserId = s.Alpha, SettingsName = UserSettings.CHECK_IN_POLICY, SettingsArray = [[UserSettings.CHECK_IN_POLICY_PTO_AUTHORIZERS, s.Bob.ToString()]] });
            users.SetMailTemplate(s.Alpha, new MailTemplateItem { Name = "PtoRequestApprovalNotification", Subject = "Time off of [FullName] from [DateFrom]", TextBody = "[Reason]" });
        }

        var from = DateTime.Today.AddDays(10);
        using (var scope = db.Scope(s.Ann, UserRole.User, s.Alpha, isPeer: true))
            await CheckInServiceTests.CheckIn(scope).CreatePtoRequestAsync(new PtoRequest { DateFrom = from, DateTo = from.AddDays(2), Reason = "Trip" });
        SpinWait.SpinUntil(() => run.Letters.Length > 0, 5000);
        var request = Assert.Single(run.Letters);
        Assert.Equal(("bob@alpha.test", $"Time off of ann from {from:d}"), (request.To, request.Subject));
        Assert.Contains("Trip", request.Body);

        using (var scope = db.Scope(s.Bob, UserRole.User, s.Alpha, isPeer: true))
        {
            var id = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().PtoRequests.Single().Id;
            await CheckInServiceTests.CheckIn(scope).DeclinePtoRequestsAsync([id]);
        }
        SpinWait.SpinUntil(() => run.Letters.Length > 2, 5000);
        // No template of its own: the employee's letter goes out as written.
        Assert.Contains(run.Letters, l => l.To == "ann@alpha.test" && l.Subject == "Your time off request was declined");
    }

    [Fact]
    public void Maintenance_mode_turned_on_is_mailed_to_the_update_dashboards_addresses_once()
    {
        using var db = new EsDatabase();
        using var run = new ScheduledTaskRun(db);
        using var scope = db.Scope(1);
        var users = scope.ServiceProvider.GetRequiredService<IUserController>();
        users.UpdateUserSettings(1, new UserSettings { UserId = 1, SettingsName = UserSettings.UPDATE_DASHBOARD, SettingsArray = [["EmailsNotification", "ops@tallerex.test"]] });
        users.SetMailTemplate(1, new MailTemplateItem { Name = "SettingsSystemGoesIntoMaintenanceModeLetter", Subject = "Down since [Date]", HtmlBody = "<p>Back soon</p>" });
        var system = scope.ServiceProvider.GetRequiredService<ISystemController>();

        Assert.Equal(0, system.SetMaintenanceMode(MaintenanceMode.Enabled));
        Assert.Equal(0, system.SetMaintenanceMode(MaintenanceMode.Enabled));
        SpinWait.SpinUntil(() => run.Letters.Length > 0, 5000);
        var letter = Assert.Single(run.Letters);
        Assert.Equal("ops@tallerex.test", letter.To);
        Assert.StartsWith($"Down since {DateTime.Now:yyyy-MM-dd}", letter.Subject);
    }

    [Fact]
    public async Task A_queued_user_request_goes_to_the_policys_authorizers_in_the_customers_template_and_its_decline_to_the_submitter()
    {
        using var db = new EsDatabase();
        using var run = new ScheduledTaskRun(db);
        var org = UserRolesServiceTests.SeedOrganization(db);
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            context.Users.Single(u => u.UserID == 1).Email = "admin@tallerex.test";
            context.Users.Single(u => u.UserID == org.CustomerId).Email = "alpha@acme.test";
            context.SaveChanges();
            var users = scope.ServiceProvider.GetRequiredService<IUserController>();
            users.UpdateUserSettings(1, new UserSettings { UserId = 1, SettingsName = UserSettings.USER_AUTOMATION_INTEGRATION_POLICY, SettingsArray = [[UserSettings.USER_AUTOMATION_INTEGRATION_POLICY_AUTHORIZERS, "1"]] });
            users.SetMailTemplate(org.CustomerId, new MailTemplateItem { Name = "AutomationActiveUserRequestNotificationLetter", Subject = "Request [RequestId] of [Organization]", HtmlBody = "<p>[Type] by [SubmittedBy]</p>" });
        }

        int id;
        using (var scope = db.Scope(org.CustomerId, UserRole.User))
        {
            id = (await scope.ServiceProvider.GetRequiredService<esAutomationIntegrationActions>().AddCreateUserRequestAsync(new CreateActiveUserRequestData { OrganizationId = org.ItemId, AccountName = "carl", DomainName = "acme.test", DisplayName = "Carl" })).Value;
            // The request's page reads it through the portal's mapper, which takes only a stored source of the enum's.
            var details = TalleRex.Core.WebPortal.Server.Mapper.WebMapper.ToActiveUserRequestDetailsUi(await scope.ServiceProvider.GetRequiredService<esOrganizations>().GetActiveUserRequestByIdAsync(id));
            Assert.Equal(TalleRex.Core.WebPortal.Dto.Organizations.Organization.ActiveUsers.ActiveUsersRequests.ActiveUserRequestSource.Automatically, details.Source);
        }
        SpinWait.SpinUntil(() => run.Letters.Length > 0, 5000);
        var queued = Assert.Single(run.Letters);
        Assert.Equal(("admin@tallerex.test", $"Request {id} of Acme"), (queued.To, queued.Subject));
        Assert.Contains("NewUser by alpha", queued.Body);

        using (var scope = db.Scope(1))
            await scope.ServiceProvider.GetRequiredService<esOrganizations>().RejectActiveUserRequestAsync(id, "Not hired");
        SpinWait.SpinUntil(() => run.Letters.Length > 2, 5000);
        // No template of its own: the submitter's letter goes out as written, with the reason.
        var outcome = Assert.Single(run.Letters, l => l.To == "alpha@acme.test");
        Assert.Equal($"Your user request {id} was declined", outcome.Subject);
        Assert.Contains("Not hired", outcome.Body);
        Assert.Contains(run.Letters, l => l.To == "admin@tallerex.test" && l.Subject == $"User request {id} of Acme was declined");
    }

    [Fact]
    public async Task A_disable_request_is_approved_as_it_comes_where_the_administrators_policy_says_so_and_the_submitter_is_told()
    {
        using var db = new EsDatabase();
        using var run = new ScheduledTaskRun(db);
        var org = UserRolesServiceTests.SeedOrganization(db);
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            context.Users.Single(u => u.UserID == org.CustomerId).Email = "alpha@acme.test";
            // A Microsoft 365 account of an organization with no tenant: its disable stays in the panel.
            context.ExchangeAccounts.Single(a => a.AccountID == org.Ann).IsO365Account = true;
            context.SaveChanges();
            scope.ServiceProvider.GetRequiredService<IUserController>().UpdateUserSettings(1, new UserSettings { UserId = 1, SettingsName = UserSettings.USER_AUTOMATION_INTEGRATION_POLICY,
                SettingsArray = [[UserSettings.USER_AUTOMATION_INTEGRATION_POLICY_AUTO_APPROVE_DISABLE_USER, "True"]] });
        }

        using var customer = db.Scope(org.CustomerId, UserRole.User);
        var actions = customer.ServiceProvider.GetRequiredService<esAutomationIntegrationActions>();
        var disable = (await actions.AddDisableUserRequestAsync(new DisableActiveUserRequestData { OrganizationId = org.ItemId, AccountId = org.Ann })).Value;
        var update = (await actions.AddUpdateUserRequestAsync(new UpdateActiveUserRequestData { OrganizationId = org.ItemId, AccountId = org.Ben })).Value;
        var orgs = customer.ServiceProvider.GetRequiredService<esOrganizations>();
        Assert.Equal(ActiveUserRequestStatus.Approved, (await orgs.GetActiveUserRequestByIdAsync(disable)).Status);
        Assert.Equal(ActiveUserRequestStatus.Pending, (await orgs.GetActiveUserRequestByIdAsync(update)).Status);
        SpinWait.SpinUntil(() => run.Letters.Any(l => l.Subject == $"Your user request {disable} was approved"), 5000);
        Assert.Equal("alpha@acme.test", Assert.Single(run.Letters, l => l.Subject == $"Your user request {disable} was approved").To);
    }
}
