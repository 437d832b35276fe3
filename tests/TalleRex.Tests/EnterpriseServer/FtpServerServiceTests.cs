using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Web.Administration;
using TalleRex.Base.Access;
using TalleRex.Core.Providers.Web.IIs;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Web;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Web;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Providers.Base.FTP;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// A space's FTP accounts through the portal's FTP controller, the Enterprise Server and Core.Server on loopback, to
/// the IIS provider's FTP service (the MSFTP10 provider that a new database lists) over the stand-in's configuration
/// files, whose FTP site "ftp" holds the accounts.
/// </summary>
[Collection("IIs applicationHost")]
public class FtpServerServiceTests : IAsyncLifetime
{
    private readonly string _dir = Directory.CreateTempSubdirectory("ftp-spaces-").FullName;
    private const string Password = "ftp-s3cret";
    private WebApplication _core = null!;
    private string _url = null!;

    private string Config => Path.Combine(_dir, "applicationHost.config");

    public async Task InitializeAsync()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        _url = $"http://localhost:{((IPEndPoint)probe.LocalEndpoint).Port}/";
        probe.Stop();
        Environment.SetEnvironmentVariable(ServerManager.ConfigPathSetting, Config);
        File.WriteAllText(Config, "<configuration><system.applicationHost><sites>" +
            "<site name=\"Default Web Site\" id=\"1\"><bindings><binding protocol=\"http\" bindingInformation=\"*:80:\" /></bindings></site>" +
            $"<site name=\"ftp\" id=\"2\"><bindings><binding protocol=\"ftp\" bindingInformation=\"*:21:\" /></bindings><application path=\"/\"><virtualDirectory path=\"/\" physicalPath=\"{_dir}\" /></application></site>" +
            "</sites></system.applicationHost></configuration>");
        _core = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server", "--urls", _url, "--Security:Password=" + Password]);
        await _core.StartAsync();
    }

    public async Task DisposeAsync()
    {
        await _core.DisposeAsync();
        Environment.SetEnvironmentVariable(ServerManager.ConfigPathSetting, null);
        Directory.Delete(_dir, true);
    }

    /// <summary>Customer alpha, whose space has this Core.Server's FTP service with the given number of accounts.</summary>
    private (int Alpha, int Space, int Service) Seed(EsDatabase db, int accounts)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
        var quota = context.Quotas.Single(q => q.QuotaName == "FTP.Accounts");
        var server = new ServersEntity { ServerName = "ftp01", ServerUrl = _url, Password = Password };
        context.AddRange(alpha, server);
        context.SaveChanges();
        var provider = context.Providers.Single(p => p.ProviderName == "MSFTP10");
        var service = new ServicesEntity { ServerID = server.ServerID, ProviderID = provider.ProviderID, ServiceName = "FTP" };
        var space = new PackagesEntity { UserID = alpha.UserID, PackageName = "Alpha", StatusID = 1, OverrideQuotas = true };
        context.AddRange(service, space);
        context.SaveChanges();
        context.ServiceProperties.Add(new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "UsersHome", PropertyValue = _dir });
        context.ServiceProperties.Add(new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = "siteid", PropertyValue = "ftp" });
        context.PackageServices.Add(new PackageServicesEntity { PackageID = space.PackageID, ServiceID = service.ServiceID });
        context.PackageResources.Add(new PackageResourcesEntity { PackageID = space.PackageID, GroupID = quota.GroupID });
        context.PackageQuotas.Add(new PackageQuotasEntity { PackageID = space.PackageID, QuotaID = quota.QuotaID, QuotaValue = accounts });
        context.SaveChanges();
        return (alpha.UserID, space.PackageID, service.ServiceID);
    }

    private static FtpController Page(IServiceScope scope, int userId)
    {
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = userId, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer)) };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        return new FtpController(proxies, new AuthorizedUserProvider(accessor, proxies));
    }

    [Fact]
    public async Task An_account_is_made_in_the_ftp_site_listed_and_disabled()
    {
        using var db = new EsDatabase();
        var (alpha, space, service) = Seed(db, 2);
        using var scope = db.Scope(alpha, UserRole.User);
        var page = Page(scope, alpha);

        await page.AddFtpAccount(new FtpAccountUi { PackageId = space, Name = "alpha_ftp", Password = "Pa55-word", Folder = @"\", CanRead = true, CanWrite = true });

        var listed = (await page.GetFtpAccountsPagedList(space, new TableSearchPagedFilter(), false)).Data.Single();
        Assert.Equal("alpha_ftp", listed.Name);
        var account = await page.GetFtpAccount(listed.Id);
        Assert.Equal((_dir + "/alpha", true, true, true), (account.Folder, account.CanRead, account.CanWrite, account.Enabled));
        Assert.Contains($"<virtualDirectory path=\"/alpha_ftp\" physicalPath=\"{_dir}/alpha\" />", File.ReadAllText(Config));
        var users = File.ReadAllText(Path.Combine(_dir, "administration.config"));
        Assert.Contains("name=\"alpha_ftp\"", users);
        Assert.DoesNotContain("Pa55-word", users);
        Assert.True(Directory.Exists(Path.Combine(_dir, "alpha")));

        account.Enabled = false;
        account.CanWrite = false;
        await page.UpdateFtpAccount(account);

        var changed = await page.GetFtpAccount(listed.Id);
        Assert.Equal((true, false, false), (changed.CanRead, changed.CanWrite, changed.Enabled));
        Assert.Equal(new[] { false }, await page.GetFtpAccountsIsEnabledList(["alpha_ftp"], service));
    }

    [Fact]
    public async Task Accounts_past_the_quota_or_of_a_name_the_server_holds_are_refused()
    {
        using var db = new EsDatabase();
        var (alpha, space, _) = Seed(db, 1);
        new IIs10().GrantWebManagementAccess("Default Web Site", "taken", "Pa55-word");
        using var scope = db.Scope(alpha, UserRole.User);
        var page = Page(scope, alpha);

        var taken = await Assert.ThrowsAnyAsync<Exception>(() => page.AddFtpAccount(new FtpAccountUi { PackageId = space, Name = "taken", Password = "Pa55-word", CanRead = true }));
        Assert.Contains("-801", taken.ToString());
        await page.AddFtpAccount(new FtpAccountUi { PackageId = space, Name = "first", Password = "Pa55-word", CanRead = true });
        var refused = await Assert.ThrowsAnyAsync<Exception>(() => page.AddFtpAccount(new FtpAccountUi { PackageId = space, Name = "second", Password = "Pa55-word", CanRead = true }));
        Assert.Contains("-302", refused.ToString());

        Assert.Equal(["first"], (await page.GetFtpAccounts(space, false)).Select(a => a.Name));
        Assert.DoesNotContain("second", File.ReadAllText(Config));
    }
}
