using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using Cloudflare.Api;
using SimpleDns.HttpApi;
using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Dto.Domain;
using TalleRex.Core.WebPortal.Server.Controllers.Account;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Core.WebPortal.Server.Common;
using static TalleRex.Tests.WebPortalServer.ServerFakes;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// A domain's DNS zone through the portal's domain pages, the Enterprise Server and Core.Server on loopback, to the
/// SimpleDNS provider and the Simple DNS Plus stand-in (stubs/SimpleDns.HttpApi) at the service's SimpleDnsUrl, and to the
/// Cloudflare provider and Cloudflare's stand-in (stubs/Cloudflare.Api) at the service's ApiUrl.
/// </summary>
public class DnsServerServiceTests : IAsyncLifetime
{
    private const string Password = "dns-s3cret";
    private WebApplication _core = null!;
    private WebApplication _simpleDns = null!;
    private WebApplication _secondaryDns = null!;
    private WebApplication _cloudflare = null!;

    public async Task InitializeAsync()
    {
        _core = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server", "--urls", "http://127.0.0.1:0", "--Security:Password=" + Password]);
        _simpleDns = SimpleDns.HttpApi.Program.CreateApp(["--urls", "http://127.0.0.1:0"]);
        _secondaryDns = SimpleDns.HttpApi.Program.CreateApp(["--urls", "http://127.0.0.1:0"]);
        await _secondaryDns.StartAsync();
        _cloudflare = Cloudflare.Api.Program.CreateApp(["--urls", "http://127.0.0.1:0"]);
        await _core.StartAsync();
        await _simpleDns.StartAsync();
        await _cloudflare.StartAsync();
    }

    public async Task DisposeAsync()
    {
        await _core.DisposeAsync();
        await _simpleDns.DisposeAsync();
        await _secondaryDns.DisposeAsync();
        await _cloudflare.DisposeAsync();
    }

    /// <summary>The customer alpha and its space, on a DNS service of the provider with the settings given, allowed one domain.</summary>
    private (int alpha, int space) Seed(EsDatabase db, string providerName, params (string Name, string Value)[] settings)
    {
        using (var seed = db.Scope(1))
        {
            var context = seed.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var user = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1 };
            var server = new ServersEntity { ServerName = "dns01", ServerUrl = _core.Urls.First() + "/", Password = Password };
            context.AddRange(user, server);
            context.SaveChanges();
            var provider = context.Providers.Single(p => p.ProviderName == providerName);
            var domains = context.Quotas.Single(q => q.QuotaName == "OS.Domains");
            var service = new ServicesEntity { ServerID = server.ServerID, ProviderID = provider.ProviderID, ServiceName = "DNS" };
            var package = new PackagesEntity { UserID = user.UserID, PackageName = "Alpha", StatusID = 1, OverrideQuotas = true };
            context.AddRange(service, package);
            context.SaveChanges();
            context.ServiceProperties.AddRange(settings.Select(p => new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = p.Name, PropertyValue = p.Value }));
            context.PackageServices.Add(new PackageServicesEntity { PackageID = package.PackageID, ServiceID = service.ServiceID });
            context.PackageResources.AddRange(new PackageResourcesEntity { PackageID = package.PackageID, GroupID = provider.GroupID },
                new PackageResourcesEntity { PackageID = package.PackageID, GroupID = domains.GroupID });
            context.PackageQuotas.Add(new PackageQuotasEntity { PackageID = package.PackageID, QuotaID = domains.QuotaID, QuotaValue = 1 });
            context.SaveChanges();
            return (user.UserID, package.PackageID);
        }
    }

    [Fact]
    public async Task A_domain_gets_its_zone_on_the_dns_host_with_two_records_added_and_one_deleted()
    {
        using var db = new EsDatabase();
        var (alpha, space) = Seed(db, "SimpleDNS", ("SimpleDnsUrl", _simpleDns.Urls.First()));
        using var scope = db.Scope(alpha, UserRole.User);
        var proxies = new ProxyProvider(new HttpContextAccessor(), scope.ServiceProvider);
        var (authorized, roles) = SignedIn(proxies, Claims(new UserInfo { UserId = alpha, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer));
        var domainsPage = new DomainController(proxies, authorized, roles);
        var dnsPage = new DomainDnsController(proxies, authorized);
        string[] HostRecords() => _simpleDns.Services.GetRequiredService<DnsZones>().Find("alpha.test")!.Records
            .Where(r => r.Type == "CNAME").Select(r => $"{r.Name} {r.Data}").Order().ToArray();

        var domainId = await domainsPage.AddDomain(space, new AddDomainUi { DomainName = "alpha.test", CreateDnsZone = true });
        await dnsPage.AddDnsZoneRecord(domainId, new DnsRecordUi { RecordName = "www", RecordType = DnsRecordType.CNAME, RecordData = "web.example.net" });
        await dnsPage.AddDnsZoneRecord(domainId, new DnsRecordUi { RecordName = "shop", RecordType = DnsRecordType.CNAME, RecordData = "shop.example.net" });

        Assert.Equal(new[] { "shop.alpha.test. shop.example.net.", "www.alpha.test. web.example.net." }, HostRecords());
        Assert.Equal(new[] { "shop", "www" }, (await dnsPage.GetDnsZoneRecords(domainId)).Where(r => r.RecordType == DnsRecordType.CNAME).Select(r => r.RecordName).Order());

        await dnsPage.DeleteDnsZoneRecord(domainId, "shop", DnsRecordType.CNAME, "shop.example.net");

        Assert.Equal(new[] { "www.alpha.test. web.example.net." }, HostRecords());
        Assert.Equal("www", Assert.Single((await dnsPage.GetDnsZoneRecords(domainId)).Where(r => r.RecordType == DnsRecordType.CNAME)).RecordName);
    }

    [Fact]
    public async Task A_domain_gets_its_zone_on_cloudflare_at_the_services_address_with_two_records_added_and_one_deleted()
    {
        using var db = new EsDatabase();
        var (alpha, space) = Seed(db, "CloudflareDNS",
            ("ApiUrl", _cloudflare.Urls.First() + "/client/v4/"), ("ApiToken", "t0ken"), ("AccountId", "acc1"));
        using var scope = db.Scope(alpha, UserRole.User);
        var proxies = new ProxyProvider(new HttpContextAccessor(), scope.ServiceProvider);
        var (authorized, roles) = SignedIn(proxies, Claims(new UserInfo { UserId = alpha, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer));
        var domainsPage = new DomainController(proxies, authorized, roles);
        var dnsPage = new DomainDnsController(proxies, authorized);
        string[] HostRecords() => _cloudflare.Services.GetRequiredService<CloudflareZones>().Zones.Values.Single(z => z.Name == "cf-alpha.test").Records
            .Select(r => $"{r["type"]} {r["name"]} {r["content"]}").Order().ToArray();

        var domainId = await domainsPage.AddDomain(space, new AddDomainUi { DomainName = "cf-alpha.test", CreateDnsZone = true });
        await dnsPage.AddDnsZoneRecord(domainId, new DnsRecordUi { RecordName = "www", RecordType = DnsRecordType.A, RecordData = "192.0.2.10" });
        await dnsPage.AddDnsZoneRecord(domainId, new DnsRecordUi { RecordName = "shop", RecordType = DnsRecordType.CNAME, RecordData = "shop.example.net" });

        Assert.Equal(new[] { "A www.cf-alpha.test 192.0.2.10", "CNAME shop.cf-alpha.test shop.example.net" }, HostRecords());
        Assert.Equal(new[] { "shop", "www" }, (await dnsPage.GetDnsZoneRecords(domainId)).Select(r => r.RecordName).Order());

        await dnsPage.DeleteDnsZoneRecord(domainId, "shop", DnsRecordType.CNAME, "shop.example.net");

        Assert.Equal(new[] { "A www.cf-alpha.test 192.0.2.10" }, HostRecords());
    }

    [Fact]
    public async Task A_zone_is_made_secondary_on_the_services_secondary_with_transfers_allowed_to_it_and_removed_from_both()
    {
        using var db = new EsDatabase();
        var (alpha, space) = Seed(db, "SimpleDNS", ("SimpleDnsUrl", _simpleDns.Urls.First()));
        using (var seed = db.Scope(1))
        {
            var context = seed.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var primary = context.Services.Single();
            var server = new ServersEntity { ServerName = "dns02", ServerUrl = _core.Urls.First() + "/", Password = Password };
            context.Servers.Add(server);
            context.SaveChanges();
            var secondary = new ServicesEntity { ServerID = server.ServerID, ProviderID = primary.ProviderID, ServiceName = "DNS 2" };
            context.Services.Add(secondary);
            context.IPAddresses.AddRange(new IPAddressesEntity { ExternalIP = "192.0.2.1", ServerID = primary.ServerID },
                new IPAddressesEntity { ExternalIP = "192.0.2.2", ServerID = server.ServerID });
            context.SaveChanges();
            context.ServiceProperties.AddRange(
                new ServicePropertiesEntity { ServiceID = secondary.ServiceID, PropertyName = "SimpleDnsUrl", PropertyValue = _secondaryDns.Urls.First() },
                new ServicePropertiesEntity { ServiceID = primary.ServiceID, PropertyName = "secondarydnsservices", PropertyValue = secondary.ServiceID.ToString() });
            context.SaveChanges();
        }
        using var scope = db.Scope(alpha, UserRole.User);
        var proxies = new ProxyProvider(new HttpContextAccessor(), scope.ServiceProvider);
        var (authorized, roles) = SignedIn(proxies, Claims(new UserInfo { UserId = alpha, Username = "alpha", Role = UserRole.User }, PeerPermContext.Customer));
        var domainsPage = new DomainController(proxies, authorized, roles);
        string? Config(WebApplication host, string key) =>
            host.Services.GetRequiredService<DnsZones>().Find("beta.test")?.Config?.GetProperty(key).ToString();

        var domainId = await domainsPage.AddDomain(space, new AddDomainUi { DomainName = "beta.test", CreateDnsZone = true });

        Assert.Equal("[\"192.0.2.2\"]", Config(_simpleDns, "allowZoneTransfer"));
        Assert.Equal("Secondary", Config(_secondaryDns, "type"));
        Assert.Equal("192.0.2.1", Config(_secondaryDns, "primaryIp"));

        await domainsPage.DeleteDomain(domainId);

        Assert.Null(_simpleDns.Services.GetRequiredService<DnsZones>().Find("beta.test"));
        Assert.Null(_secondaryDns.Services.GetRequiredService<DnsZones>().Find("beta.test"));
    }
}
