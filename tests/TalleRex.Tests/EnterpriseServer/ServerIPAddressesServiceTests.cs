using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Packages;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.EnterpriseServer.Code.Tasks;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The server's IP addresses page and a space's addresses, on a new SQLite database. The portal's IP address
/// controllers are out of the build (the IPAddressPool/IPAddressPoolUi mismatch) and ServerController joins
/// IServerController when its three parts are in, so the service is taken as esServers would reach it.
/// </summary>
public class ServerIPAddressesServiceTests
{
    private static ServerController Servers(IServiceScope scope)
    {
        var sp = scope.ServiceProvider;
        return new ServerController(sp.GetRequiredService<EnterpriseServerContext>(), sp.GetRequiredService<SecurityContext>(),
            sp.GetRequiredService<ITaskManager>(), sp.GetRequiredService<IPackageController>());
    }

    /// <summary>A server, and customers alpha and bravo of the administrator, each with a space on it (alpha's allowed 2 web addresses).</summary>
    private static (int Server, int Alpha, int AlphaSpace, int BravoSpace) Seed(EsDatabase db)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var server = new ServersEntity { ServerName = "web1" };
        var alpha = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
        var bravo = new UsersEntity { OwnerID = 1, Username = "bravo", RoleID = (int)UserRole.User, StatusID = 1 };
        context.AddRange(server, alpha, bravo);
        context.SaveChanges();
        var alphaSpace = new PackagesEntity { UserID = alpha.UserID, PackageName = "Alpha space", ServerID = server.ServerID, StatusID = 1, OverrideQuotas = true };
        var bravoSpace = new PackagesEntity { UserID = bravo.UserID, PackageName = "Bravo space", ServerID = server.ServerID, StatusID = 1 };
        context.AddRange(alphaSpace, bravoSpace);
        context.SaveChanges();
        var ipQuota = context.Quotas.Single(q => q.QuotaName == "Web.IPAddresses");
        context.AddRange(new PackageResourcesEntity { PackageID = alphaSpace.PackageID, GroupID = ipQuota.GroupID },
            new PackageQuotasEntity { PackageID = alphaSpace.PackageID, QuotaID = ipQuota.QuotaID, QuotaValue = 2 });
        context.SaveChanges();
        return (server.ServerID, alpha.UserID, alphaSpace.PackageID, bravoSpace.PackageID);
    }

    [Fact]
    public void The_IP_addresses_page_adds_an_address_and_a_range_lists_them_paged_and_filtered_edits_and_deletes()
    {
        using var db = new EsDatabase();
        var (server, _, _, _) = Seed(db);
        using var scope = db.Scope(1);
        var servers = Servers(scope);
        const IPAddressPool pool = IPAddressPool.HostedEnterpriseServer;

        var single = servers.AddIPAddress(pool, server, "198.51.100.200", "10.0.0.200", "255.255.255.0", "198.51.100.1", "mail");
        Assert.True(single.IsSuccess);
        Assert.True(servers.AddIPAddressesRange(pool, server, "198.51.100.10", "198.51.100.14", "10.0.0.10", "255.255.255.0", "198.51.100.1", "web").IsSuccess);

        var page = servers.GetIPAddressesPaged(pool, server, "", "", "ExternalIP DESC", 2, 2);
        Assert.Equal(6, page.Count);
        Assert.Equal(["198.51.100.13", "198.51.100.12"], page.Items.Select(a => a.ExternalIP));
        Assert.Equal("10.0.0.13", page.Items[0].InternalIP);
        Assert.Equal("web1", page.Items[0].ServerName);
        Assert.Equal("198.51.100.200", Assert.Single(servers.GetIPAddressesPaged(pool, server, "Comments", "%mai%", "", 0, 10).Items).ExternalIP);

        Assert.True(servers.UpdateIPAddress(single.Value, pool, server, "198.51.100.201", "", "255.255.255.0", "", "moved").IsSuccess);
        Assert.Equal("198.51.100.201", servers.GetIPAddress(single.Value).ExternalIP);
        Assert.True(servers.DeleteIPAddresses([single.Value]).IsSuccess);
        Assert.Equal(5, servers.GetIPAddresses(pool, server).Count);
    }

    [Fact]
    public void Ranges_take_a_CIDR_block_without_its_network_and_broadcast_and_refuse_what_the_pool_holds_or_is_too_large()
    {
        using var db = new EsDatabase();
        var (server, _, _, _) = Seed(db);
        using var scope = db.Scope(1);
        var servers = Servers(scope);
        const IPAddressPool pool = IPAddressPool.EnterpriseServer;

        Assert.True(servers.AddIPAddressesRange(pool, server, "203.0.113.8/29", "", "", "", "", "").IsSuccess);
        Assert.Equal(6, servers.GetIPAddresses(pool, server).Count);
        Assert.Equal("IP_ADDRESSES_ALREADY_EXIST", Assert.Single(servers.AddIPAddressesRange(pool, server, "203.0.113.9", "203.0.113.10", "", "", "", "").ErrorCodes));
        Assert.Equal("IP_ADDRESS_ALREADY_EXISTS", Assert.Single(servers.AddIPAddress(pool, server, "203.0.113.9", "", "", "", "").ErrorCodes));
        Assert.Equal("IP_ADDRESS_RANGE_TOO_LARGE", Assert.Single(servers.AddIPAddressesRange(pool, server, "10.0.0.0/16", "", "", "", "", "").ErrorCodes));
    }

    [Fact]
    public void Addresses_are_allocated_to_a_customers_space_list_there_and_are_refused_to_another_customers_space()
    {
        using var db = new EsDatabase();
        var (server, alpha, alphaSpace, bravoSpace) = Seed(db);
        const IPAddressPool pool = IPAddressPool.HostedEnterpriseServer;
        using (var admin = db.Scope(1))
            Assert.True(Servers(admin).AddIPAddressesRange(pool, server, "192.0.2.1", "192.0.2.4", "", "", "", "").IsSuccess);

        using var scope = db.Scope(alpha, UserRole.User);
        var servers = Servers(scope);
        var free = servers.GetUnallottedIPAddresses(alphaSpace, "Web", pool, 0);
        Assert.Equal(4, free.Count);

        Assert.True(servers.AllocatePackageIPAddresses(alphaSpace, 0, "Web", pool, false, 0, [free[0].AddressId, free[1].AddressId]).IsSuccess);
        var held = servers.GetPackageIPAddresses(alphaSpace, 0, pool, "", "", "", 0, 10, false);
        Assert.Equal(["192.0.2.1", "192.0.2.2"], held.Items.Select(a => a.ExternalIP));
        Assert.Equal(2, servers.GetUnallottedIPAddresses(alphaSpace, "Web", pool, 0).Count);

        var refused = servers.AllocatePackageIPAddresses(bravoSpace, 0, "Web", pool, true, 1, []);
        Assert.False(refused.IsSuccess);
        Assert.Equal("PACKAGE_ACCESS_DENIED", Assert.Single(refused.ErrorCodes));
        Assert.Throws<UnauthorizedAccessException>(() => servers.GetPackageIPAddresses(bravoSpace, 0, pool, "", "", "", 0, 10, false));

        Assert.True(servers.DeallocatePackageIPAddresses(alphaSpace, [held.Items[0].PackageAddressID]).IsSuccess);
        Assert.Equal(3, servers.GetUnallottedIPAddresses(alphaSpace, "Web", pool, 0).Count);
    }
}
