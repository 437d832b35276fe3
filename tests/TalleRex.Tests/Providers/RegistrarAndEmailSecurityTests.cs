using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Configuration;
using TalleRex.Core.Providers.DomainRegistrar.GoDaddy;
using TalleRex.Core.Providers.EmailSecurity.SpamExperts;
using TalleRex.Core.Server.Client;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.Tests.EnterpriseServer;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.DomainRegistrar;
using TalleRex.Providers.Base.DomainRegistrar.Godaddy;
using TalleRex.Providers.Base.EmailSecurity;

namespace TalleRex.Tests.Providers;

/// <summary>
/// The domain registrar (GoDaddyRegistrar) and email security (SpamExpertsFilter) providers through Core.Server's
/// controllers (068) and their proxies (002), on the registrar's and the filtering service's stand-ins
/// (stubs/GoDaddy.Api, stubs/SpamExperts.Api) at the addresses that the settings give.
/// </summary>
public class RegistrarAndEmailSecurityTests : IAsyncLifetime
{
    private const string Password = "core-s3cret";
    private WebApplication _core = null!;
    private WebApplication _registrar = null!;
    private WebApplication _filter = null!;

    public async Task InitializeAsync()
    {
        _core = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server", "--urls", "http://127.0.0.1:0", "--Security:Password=" + Password]);
        _registrar = GoDaddy.Api.Program.CreateApp(["--urls", "http://127.0.0.1:0", "--Taken", "taken-name.com"]);
        _filter = SpamExperts.Api.Program.CreateApp(["--urls", "http://127.0.0.1:0"]);
        await Task.WhenAll(_core.StartAsync(), _registrar.StartAsync(), _filter.StartAsync());
    }

    public async Task DisposeAsync()
    {
        await _core.DisposeAsync();
        await _registrar.DisposeAsync();
        await _filter.DisposeAsync();
    }

    private sealed class Config(string url, string[] settings) : IRemoteServerProxyConfiguration
    {
        public string Username => "server";
        public string Password => RegistrarAndEmailSecurityTests.Password;
        public string JwtToken => null!;
        public TimeSpan Timeout => TimeSpan.FromSeconds(30);
        public string ServerUrl => url;
        public RemoteServerSettings ServerSettings => new();
        public ServiceProviderSettingsSoapHeader Settings => new() { Settings = settings };
        public ServiceProviderSettings ProviderSettings => new(settings);
    }

    private T Proxy<T, TProvider>(params string[] settings) where T : ServiceProxy, new()
    {
        var proxy = new T();
        proxy.Configure(new Config(_core.Urls.First() + "/", [$"ProviderType={typeof(TProvider).AssemblyQualifiedName}", .. settings]));
        return proxy;
    }

    private DomainRegistrarProxy Registrar() => Proxy<DomainRegistrarProxy, GoDaddyRegistrar>(
        "ApiUrl=" + _registrar.Urls.First(), "ApiKey=key", "ApiSecret=secret", "Environment=Test", "NameServers=ns1.panel.test;ns2.panel.test");

    private EmailSecurityProxy Filter(params string[] more) => Proxy<EmailSecurityProxy, SpamExpertsFilter>(
        ["url=" + _filter.Urls.First(), "user=admin", "password=filter-pass", .. more]);

    private static Contact Registrant() => new()
    {
        NameFirst = "Ada", NameLast = "Lane", Email = "ada@lane.test", Phone = "+1.5550100", Address1 = "1 Main St",
        City = "Springfield", State = "IL", PostalCode = "62701", Country = "US",
    };

    [Fact]
    public void A_domain_is_checked_bought_with_its_contacts_listed_given_name_servers_and_renewed_at_the_registrar()
    {
        var registrar = Registrar();
        var shopper = registrar.CreateShopper(new Shopper { Email = "ada@lane.test", NameFirst = "Ada", NameLast = "Lane", MarketId = "en-US" }, "Sh0pper!");

        Assert.False(registrar.CheckDomain("taken-name.com", false).Available);
        var free = registrar.CheckDomain("lane-shop.com", false);
        Assert.Equal((true, 11.99m), (free.Available, free.Price));

        registrar.RegisterDomain(shopper, "lane-shop.com", Registrant(), true, 1, false);
        var bought = Assert.Single(registrar.GetRegistredDomains(shopper));
        Assert.Equal("lane-shop.com", bought.Domain);
        Assert.Equal(new[] { "ns1.panel.test", "ns2.panel.test" }, bought.NameServers);
        Assert.False(registrar.CheckDomain("lane-shop.com", false).Available);

        registrar.UpdateDomain(shopper, "lane-shop.com", null, ["ns1.elsewhere.test", "ns2.elsewhere.test"], null, null!);
        registrar.OrderDomainRenewal(shopper, "lane-shop.com", 2);

        var after = registrar.GetRegistredDomain(shopper, "lane-shop.com");
        Assert.Equal(new[] { "ns1.elsewhere.test", "ns2.elsewhere.test" }, after.NameServers);
        Assert.Equal(bought.Expires!.Value.AddYears(2), after.Expires);
    }

    [Fact]
    public void A_purchase_with_an_empty_contact_field_is_refused_naming_the_field()
    {
        var contact = Registrant();
        contact.Phone = "";

        var refused = Assert.ThrowsAny<Exception>(() => Registrar().ValidatePurchase("lane-shop.net", contact, true, 1, false));

        Assert.Contains("contactRegistrant.phone: is required", refused.Message);
    }

    [Fact]
    public void Without_an_api_url_the_registrar_is_reached_at_its_environments_address()
    {
        Assert.Equal(GoDaddyRegistrar.TestApiUrl, GoDaddyRegistrar.BaseUri(new GodaddySettings { Environment = DomainRegistrarEnv.Test }).ToString());
        Assert.Equal(GoDaddyRegistrar.ProductionApiUrl, GoDaddyRegistrar.BaseUri(new GodaddySettings { ApiUrl = " ", Environment = DomainRegistrarEnv.Production }).ToString());
        Assert.Equal("http://127.0.0.1:8060/", GoDaddyRegistrar.BaseUri(new GodaddySettings { ApiUrl = "http://127.0.0.1:8060", Environment = DomainRegistrarEnv.Production }).ToString());
    }

    [Fact]
    public async Task Two_domains_are_filtered_with_their_destinations_and_a_user_listed_and_one_removed()
    {
        var filter = Filter();

        Assert.Equal(EmailSecurityStatus.Success, (await filter.AddDomainAsync("one.test", "D0main!", "admin@one.test", ["mx1.one.test::25"])).Status);
        Assert.Equal(EmailSecurityStatus.Success, (await filter.AddDomainAsync("two.test", "D0main!", "admin@two.test", ["mx.two.test::25", "mx2.two.test::2525"])).Status);
        Assert.Equal(EmailSecurityStatus.Success, (await filter.AddEmailAsync("ann", "one.test", null!)).Status);

        Assert.Equal(new[] { "one.test", "two.test" }, (await filter.GetUsersAsync(EmailSecurityUserRole.Domain, null!, null!)).Select(u => u.Username));
        Assert.Equal(new[] { "mx.two.test::25", "mx2.two.test::2525" }, await filter.GetDomainDestinationsAsync("two.test"));
        Assert.Equal("ann@one.test", Assert.Single(await filter.GetUsersAsync(EmailSecurityUserRole.Email, "one.test", null!)).Email);

        await filter.DeleteDomainAsync("one.test");

        Assert.Equal("two.test", Assert.Single(await filter.GetUsersAsync(EmailSecurityUserRole.Domain, null!, null!)).Username);
        Assert.Null(await filter.GetUserAsync(null, "ann@one.test"));
    }

    [Fact]
    public async Task A_domain_filtered_already_answers_in_use_and_wrong_credentials_fail_the_test()
    {
        var filter = Filter();
        await filter.AddDomainAsync("same.test", null!, null!, ["mx.same.test"]);

        Assert.Equal(EmailSecurityStatus.InUse, (await filter.AddDomainAsync("same.test", null!, null!, ["mx.same.test"])).Status);
        Assert.True(await filter.TestConnectionAsync("http", _filter.Urls.First(), "admin", "pass"));
        Assert.False(await filter.TestConnectionAsync("http", _filter.Urls.First(), "admin", ""));
    }

    [Fact]
    public async Task A_report_without_a_frequency_takes_the_services_frequency_language_and_format()
    {
        var filter = Filter("frequency=" + (int)EmailSecurityRecipientProtectionReportFrequencyEnum.MondayProtectionSummaryOnly, "language=de", "format=Pdf");
        await filter.AddDomainAsync("rep.test", null!, null!, ["mx.rep.test"]);
        await filter.AddEmailAsync("bo", "rep.test", null!);

        await filter.EnableDailyRecipientProtectionReportWithServiceSettingsAsync("rep.test", "bo@rep.test", "bo@rep.test", EmailSecurityRecipientProtectionReportFrequencyEnum.NotSet);

        var report = await filter.GetRecipientProtectionReportAsync("rep.test", "bo@rep.test");
        Assert.Equal((EmailSecurityRecipientProtectionReportFrequencyEnum.MondayProtectionSummaryOnly, "de", "Pdf"), (report.Frequency, report.LanguageCode, report.ReportFormat));
    }

    [Fact]
    public void A_space_buys_and_renews_a_domain_through_the_enterprise_servers_registrar_with_the_policys_account()
    {
        using var db = new EsDatabase();
        int space;
        using (var seed = db.Scope(1))
        {
            var context = seed.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var user = new UsersEntity { OwnerID = 1, Username = "alpha", RoleID = (int)UserRole.User, StatusID = 1, FirstName = "Ada", LastName = "Lane", Email = "ada@lane.test" };
            var server = new ServersEntity { ServerName = "core", ServerUrl = _core.Urls.First() + "/", Password = Password };
            context.AddRange(user, server);
            context.SaveChanges();
            var provider = context.Providers.Single(p => p.ProviderName == "GoDaddy");
            var service = new ServicesEntity { ServerID = server.ServerID, ProviderID = provider.ProviderID, ServiceName = "DomainRegistrar" };
            var package = new PackagesEntity { UserID = user.UserID, PackageName = "Alpha", StatusID = 1 };
            context.AddRange(service, package);
            context.SaveChanges();
            context.PackageServices.Add(new PackageServicesEntity { PackageID = package.PackageID, ServiceID = service.ServiceID });
            context.PackageResources.Add(new PackageResourcesEntity { PackageID = package.PackageID, GroupID = provider.GroupID });
            foreach (var (name, value) in new[] { (UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_API_URL_PROD, _registrar.Urls.First()),
                         (UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_API_KEY_PROD, "key"), (UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_API_SECRET_PROD, "secret"),
                         (UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY_NAMESERVERS_PROD, "ns1.panel.test;ns2.panel.test") })
                context.UserSettings.Add(new UserSettingsEntity { UserID = 1, SettingsName = UserSettings.DEVICE_DOMAIN_REGISTRAR_POLICY, PropertyName = name, PropertyValue = value });
            context.SaveChanges();
            space = package.PackageID;
        }
        using var scope = db.Scope(1);
        var registrar = scope.ServiceProvider.GetRequiredService<TalleRex.EnterpriseServer.Code.DomainRegistrar.IDomainRegistrarController>();

        registrar.CreateOrUpdateShopper(space, "Sh0pper!");
        Assert.False(registrar.CheckDomain(space, "taken-name.com", false).Available);
        registrar.RegisterDomain(space, "alpha-shop.com", true, 1, false, Registrant(), false, 0);
        var row = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().DomainRegistrarDomains.Single();
        registrar.OrderRenewal(space, row.Id, 1);

        var held = _registrar.Services.GetRequiredService<GoDaddy.Api.Registry>().Domains["alpha-shop.com"];
        Assert.Equal("Ada", held.Contacts["contactRegistrant"]["nameFirst"]!.ToString());
        Assert.Equal(new[] { "ns1.panel.test", "ns2.panel.test" }, held.NameServers);
        Assert.Equal(held.CreatedAt.AddYears(2), held.Expires);
    }

    /// <summary>The customer beta's space on the SpamExperts service, with a route and the domain beta.test (its id).</summary>
    private int SeedFilteredDomain(EsDatabase db)
    {
        using (var seed = db.Scope(1))
        {
            var context = seed.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var user = new UsersEntity { OwnerID = 1, Username = "beta", RoleID = (int)UserRole.User, StatusID = 1 };
            var server = new ServersEntity { ServerName = "core", ServerUrl = _core.Urls.First() + "/", Password = Password };
            context.AddRange(user, server);
            context.SaveChanges();
            var provider = context.Providers.Single(p => p.ProviderName == "SpamExperts");
            var service = new ServicesEntity { ServerID = server.ServerID, ProviderID = provider.ProviderID, ServiceName = "EmailSecurity" };
            var package = new PackagesEntity { UserID = user.UserID, PackageName = "Beta", StatusID = 1 };
            context.AddRange(service, package);
            context.SaveChanges();
            foreach (var (name, value) in new[] { ("url", _filter.Urls.First()), ("user", "admin"), ("password", "filter-pass") })
                context.ServiceProperties.Add(new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = name, PropertyValue = value });
            context.PackageServices.Add(new PackageServicesEntity { PackageID = package.PackageID, ServiceID = service.ServiceID });
            context.PackageResources.Add(new PackageResourcesEntity { PackageID = package.PackageID, GroupID = provider.GroupID });
            var route = new EmailSecurityRouteEntity { Name = "Office", Route = "mx.beta.test:25,mx2.beta.test:2525", UserID = user.UserID, MxHosts = "" };
            var domain = new DomainsEntity { PackageID = package.PackageID, DomainName = "beta.test", RegistrarName = "" };
            context.AddRange(route, domain);
            context.SaveChanges();
            return domain.DomainID;
        }
    }

    [Fact]
    public async Task A_domains_filtering_switched_on_its_page_reaches_the_service_with_its_routes_destinations_and_off_removes_it()
    {
        using var db = new EsDatabase();
        var domainId = SeedFilteredDomain(db);
        using var scope = db.Scope(1);
        var servers = scope.ServiceProvider.GetRequiredService<TalleRex.EnterpriseServer.Code.Servers.IServerController>();
        var filter = Filter();

        var info = servers.GetDomain(domainId);
        (info.EmailSecurity, info.EmailSecurityRouteId, info.EmailSecurityEmail, info.EmailSecurityPassword) =
            (true, scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().EmailSecurityRoute.Single().ID, "admin@beta.test", "D0main!");
        Assert.Equal(0, servers.UpdateDomain(info));

        Assert.Equal(new[] { "mx.beta.test:25", "mx2.beta.test:2525" }, await filter.GetDomainDestinationsAsync("beta.test"));
        Assert.Equal("admin@beta.test", (await filter.GetUserAsync(null, "beta.test")).Email);
        Assert.True(servers.GetDomain(domainId).EmailSecurity);
        // The domains list's shield signs in at the service's panel with a ticket that it asks by the domain's id.
        var packageId = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().Domains.Single().PackageID;
        var ticket = await new TalleRex.Core.WebPortal.Server.Controllers.Shared.Mail.EmailSecurityController(new ProxyProvider(new HttpContextAccessor(), scope.ServiceProvider), null!, null!)
            .GetAuthTicket(packageId, TalleRex.Core.WebPortal.Dto.Shared.Mail.EmailSecurityAuthType.SecurityReport, domainId.ToString());
        Assert.StartsWith(_filter.Urls.First() + "/?authticket=", ticket.Result);

        info = servers.GetDomain(domainId);
        info.EmailSecurity = false;
        Assert.Equal(0, servers.UpdateDomain(info));

        Assert.Empty(await filter.GetUsersAsync(EmailSecurityUserRole.Domain, null!, null!));
        Assert.Equal(("admin@beta.test", "D0main!"), (servers.GetDomain(domainId).EmailSecurityEmail, servers.GetDomain(domainId).EmailSecurityPassword));
    }

    [Fact]
    public async Task A_domains_new_filtering_address_without_a_new_password_reaches_the_service_as_its_contact()
    {
        using var db = new EsDatabase();
        var domainId = SeedFilteredDomain(db);
        using var scope = db.Scope(1);
        var servers = scope.ServiceProvider.GetRequiredService<TalleRex.EnterpriseServer.Code.Servers.IServerController>();
        var info = servers.GetDomain(domainId);
        (info.EmailSecurity, info.EmailSecurityRouteId, info.EmailSecurityEmail, info.EmailSecurityPassword) =
            (true, scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().EmailSecurityRoute.Single().ID, "admin@beta.test", "D0main!");
        Assert.Equal(0, servers.UpdateDomain(info));

        info = servers.GetDomain(domainId);
        (info.EmailSecurityEmail, info.EmailSecurityPassword) = ("security@beta.test", null!);
        Assert.Equal(0, servers.UpdateDomain(info));

        using var http = new HttpClient();
        http.DefaultRequestHeaders.Authorization = new("Basic", Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("admin:filter-pass")));
        var answer = System.Text.Json.Nodes.JsonNode.Parse(await http.GetStringAsync(_filter.Urls.First() + "/api/domaincontact/get/domain/beta.test"));
        Assert.Equal("security@beta.test", answer!["result"]!.ToString());
        Assert.Equal("security@beta.test", servers.GetDomain(domainId).EmailSecurityEmail);
    }
}
