using ARSoft.Tools.Net.Dns;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.DnsServers.External;
using TalleRex.EnterpriseServer.Code.EmailSecurity;
using TalleRex.EnterpriseServer.Code.ExchangeOnline;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Servers;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The scheduled task kinds of "Domains, mail filtering and addresses", each saved as its add-schedule panel saves it
/// and run as "run now" runs it (<see cref="ScheduledTaskRun"/>), its lookups answered by <see cref="TestNameServer"/>.
/// </summary>
public class DomainsMailFilteringAddressesTasksTests
{
    /// <summary>The administrator's space with the domains named, and the domain policy pointed at the test's name and WHOIS servers.</summary>
    private static int SeedDomains(EsDatabase db, TestNameServer ns, params string[] domains)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var package = new PackagesEntity { UserID = 1, PackageName = "Domains", StatusID = 1 };
        context.Packages.Add(package);
        context.SaveChanges();
        context.Domains.AddRange(domains.Select(d => new DomainsEntity { PackageID = package.PackageID, DomainName = d, RegistrarName = "" }));
        foreach (var (name, value) in new[] { (UserSettings.DOMAIN_POLICY_EXTERNAL_DNS_RESOLVERS, TestNameServer.Address), (UserSettings.DOMAIN_POLICY_WHOIS_QUERY_PORT, $"{ns.WhoisPort}") })
            context.UserSettings.Add(new UserSettingsEntity { UserID = 1, SettingsName = UserSettings.DOMAIN_POLICY, PropertyName = name, PropertyValue = value });
        context.SaveChanges();
        return package.PackageID;
    }

    [Fact]
    public async Task Domain_expiration_looks_the_domains_up_and_mails_the_expiring_missing_and_external_ones()
    {
        using var db = new EsDatabase();
        using var ns = new TestNameServer();
        using var run = new ScheduledTaskRun(db);
        var expires = DateTime.UtcNow.AddDays(10).Date;
        ns.Registrations["expiring.test"] = $"Registrar: Stand-in Registrar\r\nRegistry Expiry Date: {expires:yyyy-MM-ddTHH:mm:ssZ}\r\n";
        ns.Registrations["later.test"] = "Registrar: Stand-in Registrar\r\nRegistry Expiry Date: 2040-01-01T00:00:00Z\r\n";
        ns.Add("later.test", RecordType.Ns, "ns1.elsewhere.test");
        var package = SeedDomains(db, ns, "expiring.test", "later.test", "gone.test");

        await run.Run(package, DomainExpirationTask.TaskId, new Dictionary<string, string>
        {
            ["ENABLE_NOTIFICATION"] = "True", ["INCLUDE_NONEXISTEN_DOMAINS"] = "True", ["INCLUDE_EXTERNAL_NS_DOMAINS"] = "True",
            ["MAIL_TO"] = "ops@tallerex.test", ["DAYS_BEFORE"] = "30", ["WEB_PORTAL_URL"] = "http://portal.test/",
        });

        var letter = Assert.Single(run.Letters);
        Assert.Equal("ops@tallerex.test", letter.To);
        Assert.Contains($"expiring.test: expires {expires:yyyy-MM-dd}", letter.Body);
        Assert.Contains("gone.test: not found at its registry", letter.Body);
        Assert.Contains("later.test: ns1.elsewhere.test", letter.Body);
        Assert.DoesNotContain("later.test: expires", letter.Body);
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        Assert.Equal(new DateTime(2040, 1, 1), context.Domains.Single(d => d.DomainName == "later.test").ExpirationDate);
        Assert.Equal("ns1.elsewhere.test", context.DomainDnsRecords.Single(r => r.Domain.DomainName == "later.test").Value);
    }

    [Fact]
    public async Task Domain_lookup_mails_the_changed_name_servers_and_mx_records_and_keeps_them_unless_testing()
    {
        using var db = new EsDatabase();
        using var ns = new TestNameServer();
        using var run = new ScheduledTaskRun(db);
        ns.Add("alpha.test", RecordType.Ns, "ns1.panel.test");
        ns.Add("alpha.test", RecordType.Mx, "mx.alpha.test");
        ns.Add("beta.test", RecordType.Ns, "ns1.elsewhere.test");
        var package = SeedDomains(db, ns, "alpha.test", "beta.test");
        int Kept()
        {
            using var scope = db.Scope(1);
            return scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().DomainDnsRecords.Count();
        }

        await run.Run(package, DomainLookupTask.TaskId, new Dictionary<string, string> { ["MAIL_TO"] = "ops@tallerex.test", ["PAUSE_BETWEEN_QUERIES"] = "10", ["TEST_MODE"] = "True" });
        Assert.Equal(0, Kept());
        await run.Run(package, DomainLookupTask.TaskId, new Dictionary<string, string> { ["MAIL_TO"] = "ops@tallerex.test", ["PAUSE_BETWEEN_QUERIES"] = "0", ["TEST_MODE"] = "False" });

        Assert.Equal(3, Kept());
        Assert.Equal(2, run.Letters.Length);
        Assert.Single(run.Letters, l => l.Subject.Contains("(test mode)"));
        Assert.All(run.Letters, l => Assert.Contains("alpha.test MX was none, now mx.alpha.test", l.Body));
        Assert.All(run.Letters, l => Assert.Contains("beta.test NS was none, now ns1.elsewhere.test", l.Body));
    }

    [Fact]
    public async Task Unprotected_domains_report_mails_the_organization_domains_that_lack_spf_dmarc_or_mx()
    {
        using var db = new EsDatabase();
        using var ns = new TestNameServer();
        using var run = new ScheduledTaskRun(db);
        SeedDomains(db, ns);
        var org = UserRolesServiceTests.SeedOrganization(db, (context, space) =>
        {
            var domains = new[] { "safe.test", "nodmarc.test", "open.test" }.Select(d => new DomainsEntity { PackageID = space.PackageID, DomainName = d, RegistrarName = "" }).ToList();
            context.Domains.AddRange(domains);
            context.SaveChanges();
            context.ExchangeOrganizationDomains.AddRange(domains.Select(d => new ExchangeOrganizationDomainsEntity { ItemID = context.ExchangeOrganizations.Single().ItemID, DomainID = d.DomainID }));
            context.SaveChanges();
        });
        foreach (var d in new[] { "safe.test", "nodmarc.test", "open.test" })
            ns.Add(d, RecordType.Mx, "mx." + d);
        ns.Add("safe.test", RecordType.Txt, "v=spf1 mx -all");
        ns.Add("_dmarc.safe.test", RecordType.Txt, "v=DMARC1; p=reject");
        ns.Add("nodmarc.test", RecordType.Txt, "v=spf1 mx -all");
        ns.Add("_dmarc.open.test", RecordType.Txt, "v=DMARC1; p=none");

        await run.Run(org.PackageId, UnprotectedDomainsReportTask.TaskId, new Dictionary<string, string>
        {
            ["EMAIL_ADDRESS_TO_NOTIFY"] = "sec@tallerex.test", ["ORGANIZATION_ID"] = $"{org.ItemId}", ["ENABLE_DMARC_RECORD_AUTO_CORRECTION"] = "True", ["TEST_MODE"] = "False",
        });

        var letter = Assert.Single(run.Letters);
        Assert.Equal("sec@tallerex.test", letter.To);
        Assert.DoesNotContain("safe.test", letter.Body);
        Assert.Contains("<td>nodmarc.test</td><td>ok</td><td>missing</td><td>ok</td><td>DMARC not corrected: the domain is not on the panel&#39;s DNS</td>", letter.Body);
        Assert.Contains("<td>open.test</td><td>missing</td><td>p=none (not enforced)</td>", letter.Body);
    }

    [Fact]
    public async Task Global_quarantine_report_mails_the_mail_held_for_the_filtered_domains_to_the_panel_and_the_organization()
    {
        using var db = new EsDatabase();
        using var run = new ScheduledTaskRun(db);
        var log = Path.GetTempFileName();
        File.WriteAllText(log, """
            [{"domain": "acme.test", "date": "2026-01-02T08:00:00Z", "sender": "x@spam.test", "recipient": "ann@acme.test", "subject": "Invoice overdue", "status": "quarantined"},
             {"domain": "acme.test", "date": "2026-01-02T09:00:00Z", "sender": "bob@friend.test", "recipient": "ben@acme.test", "subject": "Lunch", "status": "delivered"}]
            """);
        await using var core = TalleRex.Core.Server.Program.CreateApp(["--applicationName=TalleRex.Core.Server", "--urls", "http://127.0.0.1:0", "--Security:Password=core-s3cret"]);
        await using var filter = SpamExperts.Api.Program.CreateApp(["--urls", "http://127.0.0.1:0", "--MailLog", log]);
        await Task.WhenAll(core.StartAsync(), filter.StartAsync());
        using (var http = new HttpClient())
        {
            http.DefaultRequestHeaders.Authorization = new("Basic", Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("admin:filter-pass")));
            (await http.GetAsync($"{filter.Urls.First()}/api/domain/add/domain/acme.test/destinations/{Uri.EscapeDataString("[\"mx.acme.test\"]")}/")).EnsureSuccessStatusCode();
        }
        var org = UserRolesServiceTests.SeedOrganization(db, (context, space) =>
        {
            var server = new ServersEntity { ServerName = "core", ServerUrl = core.Urls.First() + "/", Password = "core-s3cret" };
            context.Servers.Add(server);
            context.SaveChanges();
            var provider = context.Providers.Single(p => p.ProviderName == "SpamExperts");
            var service = new ServicesEntity { ServerID = server.ServerID, ProviderID = provider.ProviderID, ServiceName = "EmailSecurity" };
            context.Services.Add(service);
            context.SaveChanges();
            foreach (var (name, value) in new[] { ("url", filter.Urls.First()), ("user", "admin"), ("password", "filter-pass") })
                context.ServiceProperties.Add(new ServicePropertiesEntity { ServiceID = service.ServiceID, PropertyName = name, PropertyValue = value });
            context.PackageServices.Add(new PackageServicesEntity { PackageID = space.PackageID, ServiceID = service.ServiceID });
            context.PackageResources.Add(new PackageResourcesEntity { PackageID = space.PackageID, GroupID = provider.GroupID });
            var domain = new DomainsEntity { PackageID = space.PackageID, DomainName = "acme.test", RegistrarName = "", EmailSecurity = true };
            context.Domains.Add(domain);
            context.SaveChanges();
            context.ExchangeOrganizationDomains.Add(new ExchangeOrganizationDomainsEntity { ItemID = context.ExchangeOrganizations.Single().ItemID, DomainID = domain.DomainID });
            context.SaveChanges();
        });
        using (var scope = db.Scope(1))
            Assert.Equal(0, scope.ServiceProvider.GetRequiredService<IOrganizationController>().UpdateOrganizationMicrosoft365SecuritySettings(org.ItemId,
                new() { SendGlobalQuarantineReportEnabled = true, SendGlobalQuarantineReportEmailAddressToNotify = "it@acme.test" }));

        await run.Run(org.PackageId, GlobalQuarantineReportTask.TaskId, new Dictionary<string, string> { ["EMAIL_ADDRESS_TO_NOTIFY"] = "noc@tallerex.test" });

        Assert.Equal(["it@acme.test", "noc@tallerex.test"], run.Letters.Select(l => l.To).Order());
        Assert.All(run.Letters, l => Assert.Contains("<td>x@spam.test</td><td>ann@acme.test</td><td>Invoice overdue</td>", l.Body));
        Assert.All(run.Letters, l => Assert.DoesNotContain("Lunch", l.Body));
    }

    [Fact]
    public async Task Locations_ip_addresses_report_mails_the_locations_addresses_with_their_kept_geolocation()
    {
        using var db = new EsDatabase();
        using var run = new ScheduledTaskRun(db);
        var org = UserRolesServiceTests.SeedOrganization(db, (context, space) =>
        {
            var item = context.ExchangeOrganizations.Single().ItemID;
            var (hq, branch) = (new OrganizationLocationsEntity { ItemID = item, LocationName = "HQ", LocationId = "hq" }, new OrganizationLocationsEntity { ItemID = item, LocationName = "Branch", LocationId = "br" });
            var (a, b) = (new IPAddressesEntity { ExternalIP = "203.0.113.10", InternalIP = "10.0.0.1" }, new IPAddressesEntity { ExternalIP = "198.51.100.7" });
            context.AddRange(hq, branch, a, b);
            context.SaveChanges();
            context.PackageIPAddresses.AddRange(new PackageIPAddressesEntity { PackageID = space.PackageID, AddressID = a.AddressID, OrgID = item, LocationId = hq.ID },
                new PackageIPAddressesEntity { PackageID = space.PackageID, AddressID = b.AddressID, OrgID = item, LocationId = branch.ID });
            context.IpGeolocationData.Add(new IpGeolocationDataEntity { ItemId = item, ExternalIp = "203.0.113.10", LocationCountry = "Netherlands", LocationCity = "Amsterdam", WhoisLastRefreshedDate = DateTime.UtcNow });
            context.SaveChanges();
        });

        await run.Run(org.PackageId, LocationsIpAddressesReportTask.TaskId, new Dictionary<string, string>
        {
            ["EMAIL_ADDRESS_TO_NOTIFY"] = "net@tallerex.test", ["INCLUDE_ALL_IP_ADDRESSES"] = "False", ["ORGANIZATION_ITEM_ID"] = $"{org.ItemId}", ["IP_BAN_SYNC"] = "False", ["SEND_LOCATION_REPORT"] = "True",
        });

        var letter = Assert.Single(run.Letters);
        Assert.Equal("net@tallerex.test", letter.To);
        Assert.Contains("<td>HQ</td><td>203.0.113.10</td><td>10.0.0.1</td><td>Netherlands</td><td>Amsterdam</td>", letter.Body);
        Assert.Contains("<td>Branch</td><td>198.51.100.7</td><td></td><td></td>", letter.Body);
    }

    [Fact]
    public async Task Reapplying_the_global_spam_filtering_policy_sets_it_on_the_tenants_that_take_it()
    {
        using var db = new EsDatabase();
        using var run = new ScheduledTaskRun(db);
        var tenant = new ExchangeOnlineServiceTests.TenantHost();
        using var client = new HttpClient(tenant);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        var org = ExchangeOnlineServiceTests.Seed(db);
        int packageId;
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            packageId = context.ServiceItems.Single(i => i.ItemID == org.ItemId).PackageID!.Value;
            context.UserSettings.Add(new UserSettingsEntity { UserID = 1, SettingsName = UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY, PropertyName = UserSettings.GLOBAL_EXCHANGE_ONLINE_SECURITY_POLICY_ANTI_SPAM_BULK_THRESHOLD, PropertyValue = "6" });
            context.SaveChanges();
            Assert.Equal(0, scope.ServiceProvider.GetRequiredService<IOrganizationController>().UpdateOrganizationMicrosoft365SecuritySettings(org.ItemId, new() { SpamFilteringEnabled = true }));
        }

        await run.Run(packageId, ReapplyGlobalSpamFilteringPolicyTask.TaskId, new Dictionary<string, string> { ["REMOVE_SCHEDULE_AFTER_EXECUTION"] = "False" });

        Assert.Matches("\"BulkThreshold\":\\s*6\\b", tenant.Body("CreateHostedContentFilterPolicy"));
        Assert.Contains("applied to 1 organizations", run.Log(ReapplyGlobalSpamFilteringPolicyTask.TaskId));
    }
}
