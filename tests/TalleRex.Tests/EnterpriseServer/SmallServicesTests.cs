using System.Net;
using System.Security.Cryptography;
using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Dto.Shared.Comment;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Shared.Address;
using TalleRex.Core.WebPortal.Server.Controllers.Settings;
using TalleRex.Core.WebPortal.Server.Controllers.Shared.Comment;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.GuardedActions;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.ClientBuiltin;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Cryptography;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.GuardedActions;
using TalleRex.EnterpriseServer.Code.Telemetry;
using PortalPublicLinks = TalleRex.Core.WebPortal.Server.Controllers.Shared.PublicLinksController;
using PublicLinkTypeUi = TalleRex.Core.WebPortal.Dto.PublicLinks.PublicLinkType;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The small Enterprise Server services on a new SQLite database: regional data, comments, public links, stored-value
/// encryption, e-mail action approvals and telemetry hub tokens.
/// </summary>
public class SmallServicesTests
{
    private static T Portal<T>(IServiceScope scope, Func<IProxyProvider, AuthorizedUserProvider, T> create, IPAddress? client = null)
        where T : ControllerBase
    {
        var context = Request();
        context.Connection.RemoteIpAddress = client;
        var accessor = new HttpContextAccessor { HttpContext = context };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        var controller = create(proxies, new AuthorizedUserProvider(accessor, proxies));
        controller.ControllerContext = new ControllerContext { HttpContext = context };
        return controller;
    }

    [Fact]
    public async Task A_new_database_gives_the_address_forms_their_countries_and_states()
    {
        using var db = new EsDatabase();
        using var scope = db.Scope(1);

        var countries = await Portal(scope, (p, a) => new CountrySelectorController(p, a)).GetAllCountries();
        Assert.True(countries.Length > 240);
        var us = Assert.Single(countries, c => c.Code == "US");
        Assert.True(us.IsStateRequired);

        var states = Portal(scope, (p, a) => new StateSelectorController(p, a));
        Assert.Contains(await states.GetStatesByCountryCode("us"), s => s.Code == "CA" && s.Name == "California");
        Assert.Empty(await states.GetStatesByCountryCode("FR"));
    }

    [Fact]
    public async Task A_comment_added_to_an_item_is_listed_with_its_author_then_deleted()
    {
        using var db = new EsDatabase();
        using var scope = db.Scope(1);
        var comments = Portal(scope, (p, a) => new CommentController(p, a, null!));

        await comments.AddComment(CommentItemType.SpaceStatistics, 7, "Disk nearly full", CommentSeverityId.Note);
        var listed = Assert.Single(await comments.GetComments(1, CommentItemType.SpaceStatistics, 7));
        Assert.Equal(("Disk nearly full", "serveradmin"), (listed.CommentText, listed.Username));
        Assert.Empty(await comments.GetComments(1, CommentItemType.SpaceStatistics, 8));

        await comments.DeleteComment(listed.CommentID);
        Assert.Empty(await comments.GetComments(1, CommentItemType.SpaceStatistics, 7));
    }

    [Fact]
    public async Task A_public_link_resolves_to_its_type_and_its_visit_is_logged_while_expired_and_unknown_links_are_refused()
    {
        using var db = new EsDatabase();
        using var scope = db.Scope();
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        void AddLink(string code, int type, TimeSpan lifetime) => context.PublicLinks.Add(new PublicLinksEntity
        {
            UserId = 1, Link = "https://portal.example/x/" + code, LinkType = type, DataJson = "{}",
            LinkHash = Convert.ToHexString(SHA256.HashData(Encoding.UTF8.GetBytes(code))),
            CreatedDate = DateTimeOffset.UtcNow, ExpirationDate = DateTimeOffset.UtcNow + lifetime,
        });
        AddLink("open-code", 1, TimeSpan.FromDays(1));
        AddLink("old-code", 1, TimeSpan.FromDays(-1));
        context.SaveChanges();
        var links = Portal(scope, (p, a) => new PortalPublicLinks(p, a), IPAddress.Loopback);

        var open = await links.GetPublicLinkType("open-code");
        Assert.Equal((true, false, PublicLinkTypeUi.DomainAccess), (open!.Succeeded, open.IsExpired, open.PublicLinkType));
        Assert.Equal(IPAddress.Loopback.ToString(), Assert.Single(context.PublicLinksHistory).IpAddress);

        var expired = await links.GetPublicLinkType("old-code");
        Assert.Equal((false, true, (PublicLinkTypeUi?)null), (expired!.Succeeded, expired.IsExpired, expired.PublicLinkType));
        Assert.False((await links.GetPublicLinkType("no-such-code"))!.Succeeded);
    }

    [Fact]
    public void A_stored_value_decrypts_under_the_configured_key_and_encrypts_differently_each_time()
    {
        using var db = new EsDatabase();
        using var scope = db.Scope();
        var crypto = scope.ServiceProvider.GetRequiredService<ICryptoController>();

        var first = CryptoUtils.Encrypt("access-token", crypto);
        Assert.NotEqual("access-token", first);
        Assert.NotEqual(first, crypto.Encrypt("access-token"));
        Assert.Equal("access-token", CryptoUtils.DecryptForAgent(first));
    }

    [Fact]
    public void An_approval_request_is_decided_once_by_an_administrator()
    {
        using var db = new EsDatabase();
        using (var customer = db.Scope(5, UserRole.User))
        {
            var asked = customer.ServiceProvider.GetRequiredService<IEmailActionApprovalController>();
            asked.RequestEmailActionApproval(3, "ReleaseQuarantineMessage", "msg-1", "False positive", 42);
            asked.RequestEmailActionApproval(3, "ReleaseQuarantineMessage", "msg-1", "Asked again", 42);
            Assert.Throws<UnauthorizedAccessException>(() => asked.GetEmailActionApprovals(null, false));
        }

        using var admin = db.Scope(1);
        var approvals = admin.ServiceProvider.GetRequiredService<IEmailActionApprovalController>();
        var pending = Assert.Single(approvals.GetEmailActionApprovals(3, false));
        Assert.Equal((EmailActionApprovalStatus.Pending, (int?)42), (pending.Status, pending.TicketId));

        var approved = approvals.ApproveEmailActionRequest(pending.Id, "ok");
        Assert.Equal((EmailActionApprovalStatus.Approved, (int?)1), (approved.Status, approved.DecidedByUserId));
        Assert.Throws<InvalidOperationException>(() => approvals.DeclineEmailActionRequest(pending.Id, "too late"));
        Assert.Empty(approvals.GetEmailActionApprovals(null, false));
        Assert.Single(approvals.GetEmailActionApprovals(null, true));
    }

    [Fact]
    public async Task A_guarded_action_runs_once_on_its_approved_request_and_the_approvals_page_shows_the_incident_s_investigation()
    {
        using var db = new EsDatabase();
        var org = UserRolesServiceTests.SeedOrganization(db, (context, _) =>
        {
            context.ExchangeAccounts.ToList().ForEach(a => a.IsO365Account = true);
            context.SaveChanges();
        });
        using (var customer = db.Scope(org.CustomerId, UserRole.User))
        {
            var triage = customer.ServiceProvider.GetRequiredService<esEmailTriage>();
            await triage.SaveSocIncidentInvestigationAsync(org.ItemId, 77, "Phishing sent from ann's mailbox");
            await triage.RequestEmailActionApprovalAsync(org.ItemId, "DisableCompromisedUserAccount", "ann@acme.test", "Compromised", 77);
            await Assert.ThrowsAsync<UnauthorizedAccessException>(() => triage.DisableCompromisedUserAccountAsync(org.ItemId, "ann@acme.test", 1, 77));
        }

        using (var admin = db.Scope(1))
        {
            var page = Portal(admin, (p, a) => new EmailActionApprovalsController(p, a));
            var incident = Assert.Single(await page.GetIncidents(false));
            Assert.Equal(("Phishing sent from ann's mailbox", (int?)77), (incident.Investigation, incident.TicketId));
            await page.Approve(Assert.Single(incident.Requests).Id, "go");
        }

        using (var customer = db.Scope(org.CustomerId, UserRole.User))
        {
            var triage = customer.ServiceProvider.GetRequiredService<esEmailTriage>();
            await triage.DisableCompromisedUserAccountAsync(org.ItemId, "ann@acme.test", 1, 77);
            await Assert.ThrowsAsync<UnauthorizedAccessException>(() => triage.DisableCompromisedUserAccountAsync(org.ItemId, "ann@acme.test", 1, 77));
            var context = customer.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            Assert.True(context.ExchangeAccounts.Single(a => a.AccountID == org.Ann).DisabledByCustomer == true);
            Assert.Equal((byte)1, Assert.Single(context.GuardedActionExecution).Status);
        }
    }

    [Fact]
    public void A_telemetry_token_is_signed_for_the_signed_in_user_and_an_existing_device_only()
    {
        using var db = new EsDatabase();
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var device = new DeviceEntity { Guid = Guid.NewGuid(), Name = "pc", FriendlyName = "", ApiKey = "", Settings = "", IoTName = "",
            ExclusionReason = "", AzureAdMigrationStatusDescription = "", PrimaryUserPrincipalName = "" };
        context.Device.Add(device);
        context.SaveChanges();
        var tokens = scope.ServiceProvider.GetRequiredService<ITelemetryHubTokenService>();

        var token = tokens.GetTelemetryHubToken(device.ID, "1").Token;
        var parts = token.Split('.');
        Assert.Equal(5, parts.Length);
        Assert.Equal(device.ID.ToString(), parts[1]);
        Assert.True(DateTimeOffset.FromUnixTimeSeconds(long.Parse(parts[3])) > DateTimeOffset.UtcNow);
        using var key = ECDsa.Create();
        key.ImportFromPem(tokens.GetTelemetryTokenPublicKey());
        Assert.True(key.VerifyData(Encoding.UTF8.GetBytes(string.Join('.', parts[..4])),
            Convert.FromBase64String(parts[4].Replace('-', '+').Replace('_', '/').PadRight((parts[4].Length + 3) / 4 * 4, '=')),
            HashAlgorithmName.SHA256));

        Assert.Null(tokens.GetTelemetryHubToken(device.ID, "2").Token);
        Assert.Null(tokens.GetTelemetryHubToken(device.ID + 1, "1").Token);
    }
}
