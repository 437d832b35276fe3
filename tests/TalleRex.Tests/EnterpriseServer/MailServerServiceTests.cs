using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Mail.Accounts;
using TalleRex.Core.WebPortal.Dto.Shared;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Mail;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.Mail;
using TalleRex.Tests.CoreServer;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// A space's mail on the provider of its Mail service, through Core.Server on loopback with a recording mail
/// provider: accounts made from the mail page (the first one making the domain's mail domain), the quota that
/// counts them, and the refusals.
/// </summary>
public class MailServerServiceTests : IAsyncLifetime
{
    private const string Password = "mail-s3cret";
    private WebApplication _core = null!;
    private string _url = null!;

    public async Task InitializeAsync()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        _url = $"http://localhost:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        _core = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server", "--urls", _url, "--Security:Password=" + Password]);
        await _core.StartAsync();
    }

    public async Task DisposeAsync() => await _core.DisposeAsync();

    /// <summary>Customers alpha (a space with the Mail service, two accounts allowed, domain example.com) and bravo.</summary>
    private (int Alpha, int Bravo, int Space, int DomainId) Seed(EsDatabase db)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
        var bravo = new UsersEntity { OwnerID = 1, Username = "bravo", RoleID = (int)UserRole.User, StatusID = 1 };
        var mail = context.ResourceGroups.Single(g => g.GroupName == "Mail");
        var server = new ServersEntity { ServerName = "mail01", ServerUrl = _url, Password = Password };
        context.AddRange(alpha, bravo, server);
        context.SaveChanges();
        var provider = new ProvidersEntity { GroupID = mail.GroupID, ProviderName = "SmarterMail", DisplayName = "SmarterMail", ProviderType = typeof(RecordingMailServer).AssemblyQualifiedName };
        var quota = context.Quotas.Single(q => q.QuotaName == "Mail.Accounts");
        context.Add(provider);
        context.SaveChanges();
        var service = new ServicesEntity { ServerID = server.ServerID, ProviderID = provider.ProviderID, ServiceName = "Mail" };
        var space = new PackagesEntity { UserID = alpha.UserID, PackageName = "Alpha", StatusID = 1, OverrideQuotas = true };
        context.AddRange(service, space);
        context.SaveChanges();
        var domain = new DomainsEntity { PackageID = space.PackageID, DomainName = "example.com", RegistrarName = "" };
        context.AddRange(domain,
            new PackageServicesEntity { PackageID = space.PackageID, ServiceID = service.ServiceID },
            new PackageResourcesEntity { PackageID = space.PackageID, GroupID = mail.GroupID },
            new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = quota.QuotaID, QuotaValue = 2 },
            new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = context.Quotas.Single(q => q.QuotaName == "Mail.Forwardings").QuotaID, QuotaValue = 2 });
        context.SaveChanges();
        return (alpha.UserID, bravo.UserID, space.PackageID, domain.DomainID);
    }

    private static (ProxyProvider Proxies, MailController Page) Portal(IServiceScope scope, int userId, string name)
    {
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = userId, Username = name, Role = UserRole.User }, PeerPermContext.Customer)) };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        return (proxies, new MailController(proxies, new AuthorizedUserProvider(accessor, proxies)));
    }

    private static MailAccountUi Account(int space, string name) =>
        new() { PackageId = space, PrincipalName = new PrincipalName { Name = name, Domain = "example.com" }, Password = "Pa$$w0rd!", Enabled = true };

    [Fact]
    public async Task Two_accounts_made_from_the_mail_page_make_the_mail_domain_and_a_third_is_past_the_quota()
    {
        using var db = new EsDatabase();
        var (alpha, _, space, domainId) = Seed(db);
        using var scope = db.Scope(alpha, UserRole.User);
        var (_, page) = Portal(scope, alpha, "alpha");

        await page.AddMailAccount(Account(space, "info"));
        await page.AddMailAccount(Account(space, "Sales"));

        Assert.Equal("example.com", Assert.IsType<MailDomain>(RecordingProvider.CallOf<RecordingMailServer>(nameof(IMailServer.CreateDomain))![0]).Name);
        var created = Assert.IsType<MailAccount>(RecordingProvider.CallOf<RecordingMailServer>(nameof(IMailServer.CreateAccount))![0]);
        Assert.Equal(("sales@example.com", "Pa$$w0rd!"), (created.Name, created.Password));
        var domains = await page.GetMailDomains(space, false);
        Assert.Equal("example.com", Assert.Single(domains).Name);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        Assert.Equal(domains[0].Id, context.Domains.Single(d => d.DomainID == domainId).MailDomainID);
        var accounts = await page.GetMailAccounts(space, false);
        Assert.Equal(["info", "sales"], accounts.Select(a => a.PrincipalName.Name).ToArray());
        Assert.All(accounts, a => Assert.True(a.UseExistingPassword));
        Assert.DoesNotContain(context.ServiceItemProperties.Select(p => p.PropertyValue).ToList(), v => v == "Pa$$w0rd!");

        await Assert.ThrowsAnyAsync<Exception>(() => page.AddMailAccount(Account(space, "third")));
        Assert.Equal(2, (await page.GetMailAccounts(space, false)).Length);
    }

    [Fact]
    public async Task Another_customer_a_domain_not_of_the_space_and_a_taken_address_are_refused_and_the_domain_delete_takes_its_accounts()
    {
        using var db = new EsDatabase();
        var (alpha, bravo, space, _) = Seed(db);
        using (var scope = db.Scope(bravo, UserRole.User))
        {
            var (proxies, _) = Portal(scope, bravo, "bravo");
            Assert.Equal(-55, await proxies.MailServers.AddMailAccountAsync(new MailAccount { PackageId = space, Name = "x@example.com", Password = "p" }));
        }
        using (var scope = db.Scope(alpha, UserRole.User))
        {
            var (proxies, page) = Portal(scope, alpha, "alpha");
            Assert.Equal(-1102, await proxies.MailServers.AddMailAccountAsync(new MailAccount { PackageId = space, Name = "x@other.org", Password = "p" }));
            var itemId = await proxies.MailServers.AddMailAccountAsync(new MailAccount { PackageId = space, Name = "x@example.com", Password = "p" });
            Assert.True(itemId > 0);
            Assert.Equal(-1101, await proxies.MailServers.AddMailForwardingAsync(new MailAlias { PackageId = space, Name = "X@example.com", ForwardTo = "y@elsewhere.net" }));

            var mailDomain = Assert.Single(await page.GetMailDomains(space, false));
            RecordingProvider.SetAnswer<RecordingMailServer>(nameof(IMailServer.DomainExists), true);
            try
            {
                await page.DeleteMailDomain(mailDomain.Id);
            }
            finally
            {
                RecordingProvider.SetAnswer<RecordingMailServer>(nameof(IMailServer.DomainExists), false);
            }

            Assert.Equal("example.com", RecordingProvider.CallOf<RecordingMailServer>(nameof(IMailServer.DeleteDomain))![0]);
            Assert.Empty(await page.GetMailAccounts(space, false));
            Assert.Null(await proxies.MailServers.GetMailAccountAsync(itemId));
        }
    }
}
