using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Packages;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Controllers.Packages;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The DNS records page (its grid and record dialog) asks for its space's DNS provider under ResourceGroupsUi.DnsServers,
/// to tell Cloudflare and Azure zones from others.
/// </summary>
public class DnsRecordsProviderTests
{
    [Fact]
    public async Task The_records_page_reads_the_spaces_dns_provider()
    {
        using var db = new EsDatabase();
        int customer, space;
        using (var seed = db.Scope(1))
        {
            var context = seed.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var user = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
            var server = new ServersEntity { ServerName = "dns01", ServerUrl = "http://localhost:1/", Password = "x" };
            context.AddRange(user, server);
            context.SaveChanges();
            var provider = context.Providers.Single(p => p.ProviderName == "SimpleDNS");
            var service = new ServicesEntity { ServerID = server.ServerID, ProviderID = provider.ProviderID, ServiceName = "DNS" };
            var package = new PackagesEntity { UserID = user.UserID, PackageName = "Alpha", StatusID = 1 };
            context.AddRange(service, package);
            context.SaveChanges();
            context.PackageServices.Add(new PackageServicesEntity { PackageID = package.PackageID, ServiceID = service.ServiceID });
            context.PackageResources.Add(new PackageResourcesEntity { PackageID = package.PackageID, GroupID = provider.GroupID });
            context.SaveChanges();
            (customer, space) = (user.UserID, package.PackageID);
        }
        using var scope = db.Scope(customer, UserRole.User);
        var accessor = new HttpContextAccessor { HttpContext = Request(Claims(new UserInfo { UserId = customer, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer)) };
        var proxies = new ProxyProvider(accessor, scope.ServiceProvider);
        var page = new PackageController(proxies, new AuthorizedUserProvider(accessor, proxies), null!, null!, null!);

        var info = await page.GetPackageServiceProvider(space, ResourceGroupsUi.DnsServers);

        Assert.Equal("SimpleDNS", info.EditorControl);
    }
}
