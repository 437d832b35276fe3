using Bunit;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using SmarterMail.Api;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Mail.Accounts;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Client.Pages.Mail.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Server.Controllers.Account;
using TalleRex.Core.WebPortal.Server.Controllers.Mail;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.Mail;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// A space's mail accounts through the portal's mail page, the Enterprise Server and Core.Server's MailServer routes
/// on loopback, to the SmarterMail100 provider and the SmarterMail stand-in (stubs/SmarterMail.Api) at the service's
/// ServiceUrl.
/// </summary>
public class SmarterMailServiceTests : IAsyncLifetime
{
    private const string Password = "mail-s3cret";
    private WebApplication _core = null!;
    private WebApplication _smarterMail = null!;

    public async Task InitializeAsync()
    {
        _core = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server", "--urls", "http://127.0.0.1:0", "--Security:Password=" + Password]);
        _smarterMail = SmarterMail.Api.Program.CreateApp(["--urls", "http://127.0.0.1:0"]);
        await _core.StartAsync();
        await _smarterMail.StartAsync();
    }

    public async Task DisposeAsync()
    {
        await _core.DisposeAsync();
        await _smarterMail.DisposeAsync();
    }

    private MailHost Host => _smarterMail.Services.GetRequiredService<MailHost>();

    /// <summary>Customer alpha with a space on the SmarterMail100 service, five accounts allowed, domain example.com.</summary>
    private (int Alpha, int Space) Seed(EsDatabase db)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
        var server = new ServersEntity { ServerName = "mail01", ServerUrl = _core.Urls.First() + "/", Password = Password };
        context.AddRange(alpha, server);
        context.SaveChanges();
        var provider = context.Providers.Single(p => p.ProviderName == "SmarterMail100");
        var service = new ServicesEntity { ServerID = server.ServerID, ProviderID = provider.ProviderID, ServiceName = "Mail" };
        var space = new PackagesEntity { UserID = alpha.UserID, PackageName = "Alpha", StatusID = 1, OverrideQuotas = true };
        context.AddRange(service, space);
        context.SaveChanges();
        context.AddRange(
            new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "ServiceUrl", PropertyValue = _smarterMail.Urls.First() },
            new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "AdminUsername", PropertyValue = "admin" },
            new DomainsEntity { PackageID = space.PackageID, DomainName = "example.com", RegistrarName = "" },
            new PackageServicesEntity { PackageID = space.PackageID, ServiceID = service.ServiceID },
            new PackageResourcesEntity { PackageID = space.PackageID, GroupID = provider.GroupID },
            new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = context.Quotas.Single(q => q.QuotaName == "Mail.Accounts").QuotaID, QuotaValue = 5 });
        context.SaveChanges();
        return (alpha.UserID, space.PackageID);
    }

    private static (ProxyProvider Proxies, MailController Page) Portal(IServiceScope scope, int userId)
    {
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = userId, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer)) };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        return (proxies, new MailController(proxies, new AuthorizedUserProvider(accessor, proxies)));
    }

    private static MailAccountUi Account(int space, string name) =>
        new() { PackageId = space, PrincipalName = new PrincipalName { Name = name, Domain = "example.com" }, Password = "Pa$$w0rd!", Enabled = true };

    [Fact]
    public async Task Two_accounts_made_from_the_mail_page_are_users_of_the_mail_domain_on_the_smartermail_host()
    {
        using var db = new EsDatabase();
        var (alpha, space) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var (proxies, page) = Portal(scope, alpha);

        await page.AddMailAccount(Account(space, "info"));
        await page.AddMailAccount(Account(space, "sales"));

        var domain = Host.Domains["example.com"];
        Assert.Equal(["info", "postmaster", "sales"], domain.Users.Keys.Order().ToArray());
        Assert.Equal("Pa$$w0rd!", (string?)domain.Users["sales"]["password"]);
        Assert.Equal("example.com", Assert.Single(await page.GetMailDomains(space, false)).Name);
        var accounts = await page.GetMailAccounts(space, false);
        Assert.Equal(["info", "sales"], accounts.Select(a => a.PrincipalName.Name).ToArray());
        var read = await proxies.MailServers.GetMailAccountAsync(accounts[1].Id);
        Assert.Equal(("sales@example.com", true), (read.Name, read.Enabled));
    }

    [Fact]
    public async Task The_account_forms_address_offers_the_spaces_domain_before_it_has_mail_and_the_first_account_makes_its_mail_domain()
    {
        using var db = new EsDatabase();
        var (alpha, space) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var (proxies, page) = Portal(scope, alpha);
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = alpha, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer)) };
        await using var form = new BunitContext();
        form.JSInterop.Mode = JSRuntimeMode.Loose;
        TalleRex.Core.WebPortal.Client.Program.AddServices(form.Services, "http://portal.test/");
        form.Services.AddSingleton<IDomainController>(new DomainController(proxies, new AuthorizedUserProvider(accessor, proxies), null!));

        // The account page's address (as Mail/Accounts/Edit renders it): the space's domain, which has no mail domain yet.
        var address = form.Render<EmailAddress>(p => p.Add(x => x.ServiceProviderItem, new MailAccountUi { PackageId = space, PrincipalName = new PrincipalName() })
            .Add(x => x.HideInstantAlias, true).Add(x => x.HideDomainPointers, true).Add(x => x.HideMailDomainPointers, true).Add(x => x.HideIdnDomains, true));
        address.WaitForAssertion(() => Assert.Equal(["example.com"], address.FindComponent<DropdownSelector<string>>().Instance.Items.Select(i => i.Key)));
        Assert.Empty(await page.GetMailDomains(space, false));

        await page.AddMailAccount(Account(space, "info"));
        await page.AddMailAccount(Account(space, "sales"));

        Assert.Equal("example.com", Assert.Single(await page.GetMailDomains(space, false)).Name);
        Assert.Equal(["info", "sales"], (await page.GetMailAccounts(space, false)).Select(a => a.PrincipalName.Name).ToArray());
        Assert.True(Host.Domains["example.com"].Users.ContainsKey("sales"));
    }

    [Fact]
    public async Task An_address_the_host_already_holds_and_an_account_past_the_domains_user_limit_are_refused()
    {
        using var db = new EsDatabase();
        var (alpha, space) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var (proxies, page) = Portal(scope, alpha);
        await page.AddMailAccount(Account(space, "info"));
        var mailDomain = Assert.Single(await proxies.MailServers.GetMailDomainsAsync(space, false));

        Assert.Equal(-1100, await proxies.MailServers.AddMailAccountAsync(new MailAccount { PackageId = space, Name = "postmaster@example.com", Password = "p" }));

        var domain = await proxies.MailServers.GetMailDomainAsync(mailDomain.Id);
        domain.MaxDomainUsers = 2;
        Assert.Equal(0, await proxies.MailServers.UpdateMailDomainAsync(domain));
        var error = await Assert.ThrowsAnyAsync<Exception>(() => proxies.MailServers.AddMailAccountAsync(new MailAccount { PackageId = space, Name = "sales@example.com", Password = "p" }));
        Assert.Contains("maximum number of users", error.Message);
        Assert.False(Host.Domains["example.com"].Users.ContainsKey("sales"));
        Assert.Single(await page.GetMailAccounts(space, false));
    }
}
