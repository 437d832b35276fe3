using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Dto.Settings.MailTemplates;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Account;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Core.WebPortal.Server.Services.Settings.MailTemplates;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The peers half of the users service on a new SQLite database: peers, peer roles and mail templates, reached as the
/// portal server reaches them.
/// </summary>
public class UserPeersServiceTests
{
    private static (IProxyProvider Proxies, AuthorizedUserProvider Authorized) Portal(IServiceScope scope)
    {
        var accessor = new HttpContextAccessor { HttpContext = Request() };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        return (proxies, new AuthorizedUserProvider(accessor, proxies));
    }

    /// <summary>Two customers of serveradmin; their ids.</summary>
    private static (int A, int B) Customers(EsDatabase db)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var a = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1, Email = "alpha@example.test" };
        var b = new UsersEntity { OwnerID = 1, Username = "bravo", RoleID = (int)UserRole.User, StatusID = 1 };
        context.Users.AddRange(a, b);
        context.SaveChanges();
        return (a.UserID, b.UserID);
    }

    [Fact]
    public async Task A_peer_added_by_a_customer_is_listed_for_it_and_refused_to_another_customer()
    {
        using var db = new EsDatabase();
        var (a, b) = Customers(db);

        int peerId;
        using (var scope = db.Scope(a, UserRole.User))
        {
            var users = Portal(scope).Proxies.Users;
            peerId = await users.AddPeerAsync(a, new UserInfo { Username = "alpha.helper", FirstName = "Al", Email = "helper@example.test" }, false, "Str0ng!Pass");
            Assert.True(peerId > 0);
            Assert.Equal(UserController_ErrorUserAlreadyExists, await users.AddPeerAsync(a, new UserInfo { Username = "alpha.helper" }, false, "Str0ng!Pass"));

            var peer = Assert.Single(await users.GetUserPeersAsync(a));
            Assert.Equal((peerId, true, (int)UserRole.User, a), (peer.UserId, peer.IsPeer, peer.RoleId, peer.OwnerId));
            Assert.Equal(1, await users.GetPeersCountAsync(a));
        }

        using (var scope = db.Scope(b, UserRole.User))
        {
            var users = Portal(scope).Proxies.Users;
            await Assert.ThrowsAnyAsync<Exception>(() => users.GetUserPeersAsync(a));
            await Assert.ThrowsAnyAsync<Exception>(() => users.GetUserPeerByIdAsync(peerId));
            await Assert.ThrowsAnyAsync<Exception>(() => users.AddPeerAsync(a, new UserInfo { Username = "intruder" }, false, "Str0ng!Pass"));
        }
    }

    [Fact]
    public async Task A_peer_role_added_on_its_page_is_read_back_and_deleted_once_no_peer_holds_it()
    {
        using var db = new EsDatabase();
        var (a, _) = Customers(db);
        using var scope = db.Scope(a, UserRole.User);
        var (proxies, authorized) = Portal(scope);
        var page = new PeerRolesController(proxies, authorized, null!, null!) { ControllerContext = new ControllerContext { HttpContext = Request() } };

        await page.AddPeerRole(new PeerRoleUi
        {
            OwnerUserId = a,
            Name = "Help desk",
            // As the page builds it from PeerPerm.UserPeers: a whole-page grant has an empty control.
            PeerRoleModules = [new PeerRoleModuleModelUi { Page = "UserPeers", Control = "", AllowView = true, AllowEdit = true }]
        });
        var role = Assert.Single(await page.GetPeerRoles(a));
        Assert.Equal("Help desk", role.Name);
        var module = Assert.Single(await page.GetPeerRoleModules(role.Id));
        Assert.Equal(("UserPeers", "", 2), (module.Page, module.Control, module.AccessType));

        var peerId = await proxies.Users.AddPeerAsync(a, new UserInfo { Username = "desk", PeerRoleId = role.Id }, false, null);
        Assert.True(await proxies.Users.DeletePeerRoleAsync(role.Id) < 0);

        var peer = await proxies.Users.GetUserPeerByIdAsync(peerId);
        peer.PeerRoleId = 0;
        Assert.Equal(0, await proxies.Users.UpdateUserPeerTaskAsync(null, peer, false));
        Assert.Equal(0, await proxies.Users.DeletePeerRoleAsync(role.Id));
        Assert.Empty(await page.GetPeerRoles(a));
    }

    [Fact]
    public async Task A_mail_template_set_by_a_customer_overrides_the_inherited_one_until_it_is_reset()
    {
        using var db = new EsDatabase();
        var (a, _) = Customers(db);
        using (var scope = db.Scope(1))
        {
            var admin = new MailTemplatesEditorService(Portal(scope).Proxies);
            await admin.SetMailTemplateSettings(1, new SettingMailTemplateItemEditUi { Name = "PeerInvitationLetter", Subject = "Welcome [FirstName]", HtmlBody = "<p>[Link]</p>" });
        }

        using (var scope = db.Scope(a, UserRole.User))
        {
            var editor = new MailTemplatesEditorService(Portal(scope).Proxies);
            Assert.Equal("Welcome [FirstName]", (await editor.GetMailTemplateSettings(a, "PeerInvitationLetter")).Subject);

            await editor.SetMailTemplateSettings(a, new SettingMailTemplateItemEditUi { Name = "PeerInvitationLetter", Subject = "Join us", HtmlBody = "<p>[Link]</p>", IsDocumentProtected = true });
            var edited = await editor.GetMailTemplateSettings(a, "PeerInvitationLetter");
            Assert.Equal(("Join us", true), (edited.Subject, edited.IsDocumentProtected));
            Assert.Contains("[Link]", edited.AvailableVariables);
            var status = Assert.Single((await editor.GetMailTemplatesCustomisationStatus(a))!);
            Assert.Equal(("PeerInvitationLetter", false), (status.Name, status.IsHtmlCustomised));
            Assert.Equal("Welcome [FirstName]", (await editor.GetDefaultMailTemplateSettings(a, "PeerInvitationLetter")).Subject);

            await editor.ResetMailTemplateSettings(a, "PeerInvitationLetter");
            Assert.Equal("Welcome [FirstName]", (await editor.GetMailTemplateSettings(a, "PeerInvitationLetter")).Subject);
            Assert.Empty((await editor.GetMailTemplatesCustomisationStatus(a))!);
        }
    }

    [Fact]
    public async Task A_letter_reads_its_template_with_the_global_footer_and_css_and_goes_out_as_before_once_reset()
    {
        using var db = new EsDatabase();
        using var run = new ScheduledTaskRun(db);
        var (a, _) = Customers(db);
        using (var scope = db.Scope(1))
        {
            var admin = new MailTemplatesEditorService(Portal(scope).Proxies);
            await admin.SetMailTemplateFooterSettings(1, new SettingMailTemplateFooterEditUi { HtmlBody = "<p>Kind regards, [FirstName]'s host</p>" });
            await admin.SetMailTemplateCssSettings(1, "GlobalMailTemplateCSS", new SettingMailTemplateCssEditUi { CSS = "p{color:navy}" });
        }

        using var customer = db.Scope(a, UserRole.User);
        var (proxies, _) = Portal(customer);
        var editor = new MailTemplatesEditorService(proxies);
        await editor.SetMailTemplateSettings(a, new SettingMailTemplateItemEditUi
        {
            Name = "AccountSummaryLetter", From = "desk@alpha.test", Subject = "Welcome [FirstName]", HtmlBody = "<html><head></head><body><p>[Username]</p></body></html>"
        });
        Assert.True(await proxies.Users.AddPeerAsync(a, new UserInfo { Username = "alpha.one", FirstName = "Al", Email = "one@example.test" }, true, "Str0ng!Pass") > 0);
        SpinWait.SpinUntil(() => run.Smtp.ReceivedEmailCount == 1, 5000);
        var letter = Assert.Single(run.Smtp.ReceivedEmail);
        Assert.Equal(("desk@alpha.test", "Welcome Al"), (letter.FromAddress.Address, letter.Subject));
        Assert.Equal("<html><head><style type=\"text/css\">p{color:navy}</style></head><body><p>alpha.one</p><p>Kind regards, Al's host</p></body></html>",
            letter.MessageParts[0].BodyData.Trim());

        await editor.ResetMailTemplateSettings(a, "AccountSummaryLetter");
        Assert.True(await proxies.Users.AddPeerAsync(a, new UserInfo { Username = "alpha.two", FirstName = "Bo", Email = "two@example.test" }, true, "Str0ng!Pass") > 0);
        SpinWait.SpinUntil(() => run.Smtp.ReceivedEmailCount == 2, 5000);
        var asBefore = run.Smtp.ReceivedEmail.Single(m => m.ToAddresses[0].Address == "two@example.test");
        Assert.Equal(("panel@tallerex.test", "AccountSummaryLetter"), (asBefore.FromAddress.Address, asBefore.Subject));
        Assert.DoesNotContain("Kind regards", asBefore.MessageParts[0].BodyData);
    }

    private const int UserController_ErrorUserAlreadyExists = TalleRex.EnterpriseServer.Code.Users.UserController.ErrorUserAlreadyExists;
}
