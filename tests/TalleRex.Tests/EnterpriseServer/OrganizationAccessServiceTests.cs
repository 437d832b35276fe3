using System;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.MailTemplate;
using TalleRex.EnterpriseServer.Base.System;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.EnterpriseServer.Code.Users;
using Xunit;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>Reset tokens, user summaries and privileged-access requests, on the service class.</summary>
public class OrganizationAccessServiceTests
{
    private sealed class OrgHost : HttpMessageHandler
    {
        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var body = request.RequestUri!.AbsolutePath.EndsWith("/CreateOrganization")
                ? "{\"DistinguishedName\":\"OU=acme,DC=test\",\"OrganizationId\":\"acme\"}" : "0";
            return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(body, Encoding.UTF8, "application/json") });
        }
    }

    private static (int Alpha, int Bravo, int PackageId) Seed(EsDatabase db)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
        var bravo = new UsersEntity { OwnerID = 1, Username = "bravo", RoleID = (int)UserRole.User, StatusID = 1 };
        var group = context.ResourceGroups.Single(g => g.GroupName == "Hosted Organizations");
        var server = new ServersEntity { ServerName = "org01", ServerUrl = "http://org01.test", Password = "s3cret" };
        context.AddRange(alpha, bravo, server);
        context.SaveChanges();
        var provider = new ProvidersEntity { GroupID = group.GroupID, ProviderName = "Organizations", DisplayName = "Organizations", ProviderType = "Organizations" };
        context.Add(provider);
        context.SaveChanges();
        var service = new ServicesEntity { ServerID = server.ServerID, ProviderID = provider.ProviderID, ServiceName = "Organizations" };
        var space = new PackagesEntity { UserID = alpha.UserID, PackageName = "Alpha", StatusID = 1, OverrideQuotas = true };
        context.AddRange(service, space);
        context.SaveChanges();
        context.AddRange(new DomainsEntity { PackageID = space.PackageID, DomainName = "acme.test", RegistrarName = "" },
            new PackageServicesEntity { PackageID = space.PackageID, ServiceID = service.ServiceID },
            new PackageResourcesEntity { PackageID = space.PackageID, GroupID = group.GroupID });
        context.AddRange(context.Quotas.Where(q => q.QuotaName == "HostedSolution.Organizations" || q.QuotaName == "HostedSolution.Users").ToList()
            .Select(q => new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = q.QuotaID, QuotaValue = -1 }));
        context.SaveChanges();
        return (alpha.UserID, bravo.UserID, space.PackageID);
    }

    private static OrganizationController Service(IServiceScope scope) => ActivatorUtilities.CreateInstance<OrganizationController>(scope.ServiceProvider);

    [Fact]
    public async Task A_reset_token_is_kept_until_deleted_and_summaries_stay_in_reach()
    {
        using var db = new EsDatabase();
        var (alpha, bravo, packageId) = Seed(db);
        using var client = new HttpClient(new OrgHost());
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        int itemId, ann;
        using (var scope = db.Scope(alpha, UserRole.User))
        {
            var orgs = Service(scope);
            itemId = orgs.CreateOrganization(packageId, "acme", "Acme", "acme.test", null);
            ann = orgs.CreateUser(itemId, "Ann Lee", "ann", "acme.test", "Passw0rd!x", null, null, true, false, null, false, null, null);
            var token = orgs.CreatePasswordResetAccessToken(itemId, ann);
            orgs.SetAccessTokenResponse(itemId, token.AccessTokenGuid, "123456");
            Assert.Equal(ann, orgs.GetPasswordresetAccessToken(itemId, token.AccessTokenGuid).AccountId);
            orgs.DeletePasswordresetAccessToken(itemId, token.AccessTokenGuid);
            Assert.Null(orgs.GetPasswordresetAccessToken(itemId, token.AccessTokenGuid));
            Assert.Equal(new[] { "ann@acme.test" }, (await orgs.GetOrganizationUserSummariesByIds(itemId, new[] { ann })).PageUsers.Select(u => u.UserPrincipalName));
        }
        using (var other = db.Scope(bravo, UserRole.User))
        {
            var orgs = Service(other);
            Assert.Empty(orgs.GetOrganizationUserSummariesByUpns(new[] { "ann@acme.test" }));
            await Assert.ThrowsAsync<UnauthorizedAccessException>(() => orgs.GetOrganizationUserSummariesByIds(itemId, new[] { ann }));
        }
    }

    [Fact]
    public void A_pam_request_is_decided_only_by_an_authorizer_of_its_customer_and_once()
    {
        using var db = new EsDatabase();
        var (alpha, bravo, _) = Seed(db);
        Guid token = Guid.NewGuid();
        using var run = new ScheduledTaskRun(db);
        using (var scope = db.Scope(bravo, UserRole.User))
        {
            var result = Service(scope).CreatePrivilegedAccessManagementRequest(new CreatePAMRequestData
            { CustomerId = alpha, AccessUserId = bravo, TimeToLeave = 2, ReasonForElevation = "fix", ConfirmationRequestToken = token, ConfirmationRequestPincode = run.MailedCode(bravo, token) });
            Assert.Equal(CreatePamRequestResult.RequestCreated, result);
        }
        using (var admin = db.Scope(1))
        {
            var orgs = Service(admin);
            Assert.Equal(OrganizationController.ErrorAccessDenied, orgs.EvaluateUserPermissionsToPAM(token, true, "no", bravo, 2, "127.0.0.1"));
            Assert.Equal(1, orgs.GetPamResponseData().TotalPendingCount);
            Assert.Equal(0, orgs.EvaluateUserPermissionsToPAM(token, true, "ok", 1, 3, "127.0.0.1"));
            Assert.Equal(OrganizationController.ErrorPamRequestNotPending, orgs.EvaluateUserPermissionsToPAM(token, false, "again", 1, 3, "127.0.0.1"));
            Assert.Equal(PrivilegedAccessManagementRequestStatusEnum.Approved, orgs.GetPrivilegedAccessManagementRequestData(token).Request.AccessStatus);
            Assert.Equal(0, orgs.RevokePamAccess(token, 1));
            Assert.Equal(0, orgs.GetPrivilegedAccessManagementUserData(bravo).Request.CurrentAccessStatus);
        }
    }

    /// <summary>The seeded customer with two peers, the first named in the PAM setting of its authorizer policy.</summary>
    private static (int Customer, int Named, int Other) CustomerWithPamPolicy(EsDatabase db, string setting)
    {
        var (customer, _, _) = Seed(db);
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        UsersEntity Peer(string name) => new() { OwnerID = customer, Username = name, RoleID = (int)UserRole.User, StatusID = 1, IsPeer = true };
        var (named, other) = (Peer("named"), Peer("other"));
        context.AddRange(named, other);
        context.SaveChanges();
        context.UserSettings.Add(new UserSettingsEntity { UserID = customer, SettingsName = UserSettings.AUTHORIZER_POLICY, PropertyName = setting, PropertyValue = named.UserID.ToString() });
        context.SaveChanges();
        return (customer, named.UserID, other.UserID);
    }

    private static CreatePamRequestResult Ask(EsDatabase db, ScheduledTaskRun run, int customer, int peer, Guid token)
    {
        using var scope = db.Scope(peer, UserRole.User, isPeer: true);
        return Service(scope).CreatePrivilegedAccessManagementRequest(new CreatePAMRequestData
            { CustomerId = customer, AccessUserId = peer, TimeToLeave = 3600, ReasonForElevation = "fix", ConfirmationRequestToken = token, ConfirmationRequestPincode = run.MailedCode(peer, token) });
    }

    [Fact]
    public void A_peer_that_the_policy_names_pam_authorizer_decides_the_customers_requests()
    {
        using var db = new EsDatabase();
        var (customer, authorizer, asker) = CustomerWithPamPolicy(db, UserSettings.PRIVILEGED_ACCESS_MANAGEMENT_AUTHORIZERS);
        using var run = new ScheduledTaskRun(db);
        var token = Guid.NewGuid();
        Assert.Equal(CreatePamRequestResult.RequestCreated, Ask(db, run, customer, asker, token));
        using var scope = db.Scope(authorizer, UserRole.User, isPeer: true);
        Assert.Equal(0, Service(scope).EvaluateUserPermissionsToPAM(token, true, "go ahead", authorizer, 0, "127.0.0.1"));
        var request = Service(scope).GetPrivilegedAccessManagementRequestData(token).Request;
        Assert.Equal((PrivilegedAccessManagementRequestStatusEnum.Approved, "go ahead"), (request.AccessStatus, request.Comment));
    }

    [Fact]
    public void A_request_of_a_peer_that_the_policy_auto_approves_is_approved_at_once()
    {
        using var db = new EsDatabase();
        var (customer, autoApproved, other) = CustomerWithPamPolicy(db, UserSettings.PRIVILEGED_ACCESS_MANAGEMENT_AUTO_APPROVED_USERS);
        using var run = new ScheduledTaskRun(db);
        Assert.Equal(CreatePamRequestResult.RequestCreatedAndApproved, Ask(db, run, customer, autoApproved, Guid.NewGuid()));
        Assert.Equal(CreatePamRequestResult.RequestCreated, Ask(db, run, customer, other, Guid.NewGuid()));
        // Another peer, no authorizer, may not mark the approved access revoked.
        using var admin = db.Scope(1);
        var approved = Service(admin).GetPrivilegedAccessManagementUserData(autoApproved).Request;
        using (var scope = db.Scope(other, UserRole.User, isPeer: true))
            Assert.Throws<UnauthorizedAccessException>(() => Service(scope).SetPamCurrentAccessStatusRevoked(approved.Id, other));
        Assert.Equal(1, Service(admin).GetPrivilegedAccessManagementUserData(autoApproved).Request.CurrentAccessStatus);
    }

    [Fact]
    public void A_pam_request_its_code_and_its_cancel_go_out_in_the_templates_customised_for_them()
    {
        using var db = new EsDatabase();
        var (alpha, bravo, _) = Seed(db);
        using var run = new ScheduledTaskRun(db);
        using (var admin = db.Scope(1))
        {
            var context = admin.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            context.Users.Single(u => u.UserID == 1).Email = "admin@tallerex.test";
            context.Users.Single(u => u.UserID == bravo).Email = "bravo@tallerex.test";
            context.SaveChanges();
            var users = admin.ServiceProvider.GetRequiredService<IUserController>();
            users.SetMailTemplate(1, new MailTemplateItem { Name = "PAMRequestCreationConfirmLetter", Subject = "PAM code", TextBody = "Code [Code] for [Email]" });
            users.SetMailTemplate(1, new MailTemplateItem { Name = "PrivilegedAccessRequestLetter", Subject = "[RequestedBy] asks for [Customer]", TextBody = "[Reason] at [Link]" });
            users.SetMailTemplate(1, new MailTemplateItem { Name = "PrivilegedAccessRequestReplyLetter", Subject = "Your request was [Result] by [ReviewedBy]", TextBody = "[Comment]" });
        }

        var token = Guid.NewGuid();
        using (var scope = db.Scope(bravo, UserRole.User))
        {
            var orgs = Service(scope);
            Assert.Equal(0, orgs.SendPrivilegedAccessCreationConfirmEmail(token, bravo));
            SpinWait.SpinUntil(() => run.Letters.Length > 0, 5000);
            var code = Assert.Single(run.Letters);
            Assert.Equal(("bravo@tallerex.test", "PAM code"), (code.To, code.Subject));
            var pin = System.Text.RegularExpressions.Regex.Match(code.Body, @"Code (\d{6}) for bravo@tallerex.test").Groups[1].Value;
            Assert.Equal(CreatePamRequestResult.RequestCreated, orgs.CreatePrivilegedAccessManagementRequest(new CreatePAMRequestData
            {
                CustomerId = alpha, AccessUserId = bravo, TimeToLeave = 3600, ReasonForElevation = "fix", ConfirmationRequestToken = token,
                ConfirmationRequestPincode = pin, ConfirmationPageUrl = "http://portal.test/pam/{0}/{1}",
            }));
        }
        SpinWait.SpinUntil(() => run.Letters.Length > 1, 5000);
        // No PAM authorizers named: the customer's owner reviews it.
        var request = Assert.Single(run.Letters, l => l.To == "admin@tallerex.test");
        Assert.Equal("bravo asks for alpha", request.Subject);
        Assert.Contains($"fix at http://portal.test/pam/{token}/{alpha}", request.Body);

        // The request page's cancel: the user that asked declines its own request; the authorizer is told, in the fixed text.
        using (var scope = db.Scope(bravo, UserRole.User))
            Assert.Equal(0, Service(scope).EvaluateUserPermissionsToPAM(token, false, "not now", bravo, 0, "127.0.0.1"));
        SpinWait.SpinUntil(() => run.Letters.Length > 3, 5000);
        var reply = Assert.Single(run.Letters, l => l.Subject.StartsWith("Your request"));
        Assert.Equal(("bravo@tallerex.test", "Your request was declined by bravo"), (reply.To, reply.Subject));
        Assert.Contains("not now", reply.Body);
        Assert.Contains(run.Letters, l => l.To == "admin@tallerex.test" && l.Subject == "Privileged access request declined");
    }
}
