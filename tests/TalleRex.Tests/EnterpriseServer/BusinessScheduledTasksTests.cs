using System.Net.Http.Json;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.WebPortal.Dto.Ecommerce.Subscriptions;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.EnterpriseServer.Base.Ecommerce;
using TalleRex.EnterpriseServer.Base.Ecommerce.ApiClients;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Connectors;
using TalleRex.EnterpriseServer.Code.ConnectWise.Services;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Ecommerce;
using Xunit;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>The task kinds of e-commerce, the service desk, connectors and outside lists, run as the schedules list runs them.</summary>
[Collection("PowerShell module path")]
public class BusinessScheduledTasksTests
{
    /// <summary>The administrator's space (where its schedules live) and two customers, each with an unpaid subscription of 10 (the first paid by card).</summary>
    private static (int Space, int[] Customers) SeedStore(EsDatabase db)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var space = new PackagesEntity { UserID = 1, PackageName = "Admin", StatusID = 1 };
        var ann = new UsersEntity { OwnerID = 1, Username = "ann", Email = "ann@customer.test", RoleID = (int)UserRole.User, StatusID = 1 };
        var bob = new UsersEntity { OwnerID = 1, Username = "bob", Email = "", RoleID = (int)UserRole.User, StatusID = 1 };
        var plan = new HostingPlansEntity { UserID = 1, PlanName = "Basic", Available = true };
        context.AddRange(space, ann, bob, plan);
        context.SaveChanges();
        var store = new EcommerceController(context, scope.ServiceProvider.GetRequiredService<SecurityContext>());
        store.CreateEcProduct(new Product { PlanId = plan.PlanID, Name = "Basic", Prices = new() { new ProductPrice { Name = "Monthly", Price = 10, Interval = 1, IntervalUnit = PriceIntervalUnit.Month } } });
        var price = store.GetProductPrices(plan.PlanID, false).Single().PriceId;
        var card = store.CreateCustomerPaymentProfile(ann.UserID, new EsCustomerPaymentProfile
        {
            PaymentProfileType = PaymentProfileType.CreditCard, FirstName = "Ann", LastName = "C",
            CreditCard = new CustomerPaymentProfileCreditCard { CardNumber = "4111111111111111", ExpirationDateYear = DateTime.UtcNow.Year + 2, ExpirationDateMonth = MonthCode.January },
        }, "");
        store.NewSubscription(ann.UserID, plan.PlanID, price, null, card, default, 0, [], null, null!);
        store.NewSubscription(bob.UserID, plan.PlanID, price, null, null, default, 0, [], null, null!);
        return (space.PackageID, [ann.UserID, bob.UserID]);
    }

    [Fact]
    public async Task Ecommerce_charge_is_declined_by_the_gateway_and_the_invoices_stay_unpaid()
    {
        using var db = new EsDatabase();
        using var run = new ScheduledTaskRun(db);
        var (space, customers) = SeedStore(db);
        await run.Run(space, EcommerceChargeTask.TaskId, new Dictionary<string, string> { ["BILL_THRU_DAYS"] = "3" });

        var log = run.Log(EcommerceChargeTask.TaskId);
        Assert.Contains("declined", log);
        Assert.Contains("no payment profile", log);
        using var scope = db.Scope(1);
        Assert.Equal(2, scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().EcInvoices.Count(i => i.UnpaidAmount == 10 && customers.Contains(i.UserId)));
    }

    [Fact]
    public void A_subscriptions_transactions_read_as_the_portals_transactions_page_reads_them()
    {
        using var db = new EsDatabase();
        var (_, customers) = SeedStore(db);
        using var scope = db.Scope(1);
        var store = new EcommerceController(scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>(), scope.ServiceProvider.GetRequiredService<SecurityContext>());

        var row = Assert.Single(store.GetTransactionsDataSource(customers[0], null, "", 0, 10, false).CreateDataReader().ToTransactionRowList());
        Assert.Equal(TransactionStateUi.Success, row.TransactionState);
        Assert.Equal(10, row.Amount);
    }

    [Fact]
    public async Task Account_statements_go_to_the_customers_and_the_administrator()
    {
        using var db = new EsDatabase();
        using var run = new ScheduledTaskRun(db);
        var (space, _) = SeedStore(db);
        await run.Run(space, AccountStatementTask.TaskId, new Dictionary<string, string> { ["NOTIFY_ON_ADMIN"] = "true", ["ADMIN_EMAIL_ADDRESSES_TO_NOTIFY"] = "billing@panel.test" });

        var letter = Assert.Single(run.Letters);
        Assert.Equal("ann@customer.test;billing@panel.test", letter.To);
        Assert.StartsWith("Account statement #", letter.Subject);
        Assert.Contains("has no e-mail address", run.Log(AccountStatementTask.TaskId));
    }

    [Fact]
    public async Task Customers_over_their_credit_limit_are_told_and_listed_to_the_administrator()
    {
        using var db = new EsDatabase();
        using var run = new ScheduledTaskRun(db);
        var (space, customers) = SeedStore(db);
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            foreach (var (name, value) in new[] { (UserSettings.EC_CREDIT_LIMIT_POLICY_Enabled, "True"), (UserSettings.EC_CREDIT_LIMIT_POLICY_SubscriptionsCreditLimit, "5") })
                context.UserSettings.Add(new UserSettingsEntity { UserID = customers[0], SettingsName = UserSettings.EC_CREDIT_LIMIT_POLICY, PropertyName = name, PropertyValue = value });
            context.SaveChanges();
        }
        await run.Run(space, EcommerceCreditLimitTask.TaskId, new Dictionary<string, string> { ["NOTIFY_ON_ADMIN"] = "true", ["ADMIN_EMAIL_ADDRESSES_TO_NOTIFY"] = "billing@panel.test" });

        Assert.Equal(["ann@customer.test", "billing@panel.test"], run.Letters.Select(l => l.To).Order().ToArray());
        var list = run.Letters.Single(l => l.To == "billing@panel.test").Body;
        Assert.Contains("ann: balance 10.00 over the credit limit 5.00", list);
        Assert.DoesNotContain("bob", list);
    }

    [Fact]
    public async Task Connector_health_monitor_tests_each_enabled_connection_and_mails_the_failures()
    {
        using var db = new EsDatabase();
        using var run = new ScheduledTaskRun(db);
        var (space, _) = SeedStore(db);
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var org = new ServiceItemsEntity { PackageID = space, ItemName = "Contoso", CreatedDate = DateTime.UtcNow };
            context.ServiceItems.Add(org);
            context.SaveChanges();
            foreach (var (name, enabled) in new[] { ("Sales", true), ("Old", false) })
                context.ConnectorConnections.Add(new ConnectorConnectionEntity { OrgItemId = org.ItemID, ConnectorKey = "nosuch", DisplayName = name, IsEnabled = enabled, CreatedAt = DateTimeOffset.UtcNow, UpdatedAt = DateTimeOffset.UtcNow });
            context.SaveChanges();
        }
        await run.Run(space, ConnectorAuthHealthMonitorTask.TaskId, new Dictionary<string, string> { ["NOTIFY_EMAIL"] = "ops@panel.test", ["CREATE_CW_TICKET"] = "false" });

        var letter = Assert.Single(run.Letters);
        Assert.Equal("ops@panel.test", letter.To);
        Assert.Contains("Contoso: Sales (nosuch): The connector 'nosuch' is not installed.", letter.Body);
        Assert.DoesNotContain("Old", letter.Body);
    }

    [Fact]
    public async Task Ticket_dashboard_mails_the_open_tickets_of_each_client_to_the_chosen_users()
    {
        using var db = new EsDatabase();
        using var run = new ScheduledTaskRun(db);
        var (space, _) = SeedStore(db);
        await using var connectWise = global::ConnectWise.Api.Program.CreateApp(["--urls", "http://127.0.0.1:0"]);
        await connectWise.StartAsync();
        var url = connectWise.Urls.First() + "/v4_6_release/apis/3.0/";
        using var http = new HttpClient();
        http.DefaultRequestHeaders.Authorization = new("Basic", Convert.ToBase64String("c+p:k"u8.ToArray()));
        foreach (var (company, closed) in new[] { ("Contoso", false), ("Fabrikam", false), ("Contoso", true) })
            (await http.PostAsync(url + "service/tickets", JsonContent.Create(new { summary = "Printer", company = new { name = company }, closedFlag = closed }))).EnsureSuccessStatusCode();
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            foreach (var (name, value) in new[] { (UserSettings.CONNECT_WISE_POLICY_INTEGRATION_ENABLED, "True"), (UserSettings.CONNECT_WISE_POLICY_API_URL, url) })
                context.UserSettings.Add(new UserSettingsEntity { UserID = 1, SettingsName = UserSettings.CONNECT_WISE_POLICY, PropertyName = name, PropertyValue = value });
            context.Users.Single(u => u.UserID == 1).Email = "lead@panel.test";
            context.SaveChanges();
        }
        await run.Run(space, TicketDashboardTask.TaskId, new Dictionary<string, string> { ["RECIPIENTS"] = "1" });

        var letter = Assert.Single(run.Letters);
        Assert.Equal("lead@panel.test", letter.To);
        Assert.Contains("Contoso: 1", letter.Body);
        Assert.Contains("Fabrikam: 1", letter.Body);
    }

    [Fact]
    public async Task Mailchimp_sync_puts_the_organizations_users_into_the_ticked_lists()
    {
        using var db = new EsDatabase();
        using var run = new ScheduledTaskRun(db);
        var (space, _) = SeedStore(db);
        var seed = Path.GetTempFileName();
        File.WriteAllText(seed, """{"apiKey":"k-us1","lists":[{"id":"L1","name":"Customers","members":[{"email":"ann@contoso.test"}]}]}""");
        await using var mailchimp = global::Mailchimp.Api.Program.CreateApp(["--urls", "http://127.0.0.1:0", "--Seed", seed]);
        await mailchimp.StartAsync();
        db.Services.GetRequiredService<Microsoft.Extensions.Configuration.IConfiguration>()["Connectors:Mailchimp:ApiBaseUrl"] = mailchimp.Urls.First() + "/3.0";
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            context.UserSettings.Add(new UserSettingsEntity { UserID = 1, SettingsName = UserSettings.MAILCHIMP_POLICY, PropertyName = UserSettings.MAILCHIMP_POLICY_API_KEY, PropertyValue = "k-us1" });
            var org = new ServiceItemsEntity { PackageID = space, ItemName = "Contoso", CreatedDate = DateTime.UtcNow };
            context.ServiceItems.Add(org);
            context.SaveChanges();
            foreach (var (mail, excluded) in new[] { ("ann@contoso.test", false), ("bob@contoso.test", false), ("cy@contoso.test", true) })
                context.ExchangeAccounts.Add(new ExchangeAccountsEntity { ItemID = org.ItemID, AccountType = 7, AccountName = mail, DisplayName = mail, PrimaryEmailAddress = mail, ExcludeFromMailchimpSync = excluded, CreatedDate = DateTime.UtcNow });
            context.SaveChanges();
        }
        await run.Run(space, global::TalleRex.EnterpriseServer.Code.Mailchimp.MailchimpSyncTask.TaskId, new Dictionary<string, string>
        {
            ["LIST1_USE"] = "true", ["LIST1_ID"] = "L1", ["LIST1_NAME"] = "Customers", ["LIST2_USE"] = "true", ["LIST2_ID"] = "gone", ["LIST2_NAME"] = "Old",
            ["EMAIL_ADDRESS_TO_NOTIFY"] = "ops@panel.test",
        });

        var letter = Assert.Single(run.Letters);
        Assert.Equal("ops@panel.test", letter.To);
        Assert.Contains("Customers (L1): 1 added, 1 updated.", letter.Body);
        Assert.Contains("Old (gone): not synced: Mailchimp answered 404", letter.Body);
    }

    [Fact]
    public async Task Google_shared_contacts_sync_makes_the_domains_contacts_the_organizations_users()
    {
        using var db = new EsDatabase();
        using var run = new ScheduledTaskRun(db);
        var org = UserRolesServiceTests.SeedOrganization(db);
        var seed = Path.GetTempFileName();
        File.WriteAllText(seed, """{"domain":"acme.test","contactsClient":{"clientId":"c","clientSecret":"s","refreshToken":"r"},"sharedContacts":[{"email":"ann@acme.test"},{"email":"old@acme.test"}]}""");
        await using var google = global::Google.Api.Program.CreateApp(["--urls", "http://127.0.0.1:0", "--Seed", seed]);
        await google.StartAsync();
        var configuration = db.Services.GetRequiredService<Microsoft.Extensions.Configuration.IConfiguration>();
        configuration["Connectors:Google:TokenEndpoint"] = google.Urls.First() + "/token";
        configuration["Connectors:Google:ContactsBaseUrl"] = google.Urls.First();
        using (var scope = db.Scope(1))
        {
            var orgs = scope.ServiceProvider.GetRequiredService<global::TalleRex.EnterpriseServer.Code.HostedSolution.IOrganizationController>();
            var settings = orgs.GetOrganizationGeneralSettings(org.ItemId);
            (settings.GoogleDomainSharedContactsSyncEnabled, settings.GoogleDomainSharedContactsSyncAllLocations) = (true, true);
            (settings.GoogleDomainSharedContactsSyncClientId, settings.GoogleDomainSharedContactsSyncClientSecret, settings.GoogleDomainSharedContactsSyncClientRefreshToken) = ("c", "s", "r");
            settings.GoogleDomainSharedContactsSyncDomains = ["acme.test", "other.test"];
            orgs.UpdateOrganizationGeneralSettings(org.ItemId, settings);
        }
        await run.Run(org.PackageId, global::TalleRex.EnterpriseServer.Code.Google.GoogleDomainSharedContactsSyncTask.TaskId, new Dictionary<string, string> { ["EMAIL_ADDRESS_TO_NOTIFY"] = "ops@panel.test" });

        var letter = Assert.Single(run.Letters);
        Assert.Contains("Acme: acme.test: 1 added (ben@acme.test), 1 deleted (old@acme.test), 2 users.", letter.Body);
        Assert.Contains("Acme: other.test: not synced: Google answered 403", letter.Body);
        Assert.Equal(["ann@acme.test", "ben@acme.test"], google.Services.GetRequiredService<global::Google.Api.GoogleTenant>().Contacts.Select(c => c.Email).Order().ToArray());
    }

    [Fact]
    public async Task UltiPro_sync_writes_the_switched_on_fields_of_the_matching_users()
    {
        using var db = new EsDatabase();
        using var run = new ScheduledTaskRun(db);
        // ann is a Microsoft 365 account: no directory is reached, so the panel's own fields are read back here.
        var org = UserRolesServiceTests.SeedOrganization(db, (context, _) =>
        {
            context.ExchangeAccounts.Single(a => a.AccountName == "ann").IsO365Account = true;
            context.SaveChanges();
        });
        var seed = Path.GetTempFileName();
        File.WriteAllText(seed, """{"userName":"api","password":"p","apiKey":"K1","employees":[{"employeeId":"E1","emailAddress":"ANN@acme.test","emailAddressAlternate":"ann@home.test","dateOfBirth":"1990-04-01","jobDescription":"Engineer","originalHireDate":"2019-03-01"},{"employeeId":"E2","emailAddress":"zed@acme.test","originalHireDate":"2020-01-01"}]}""");
        await using var ultiPro = global::UltiPro.Api.Program.CreateApp(["--urls", "http://127.0.0.1:0", "--Seed", seed]);
        await ultiPro.StartAsync();
        db.Services.GetRequiredService<Microsoft.Extensions.Configuration.IConfiguration>()["Connectors:UltiPro:ApiBaseUrl"] = ultiPro.Urls.First();
        using (var scope = db.Scope(1))
        {
            var orgs = scope.ServiceProvider.GetRequiredService<global::TalleRex.EnterpriseServer.Code.HostedSolution.IOrganizationController>();
            var settings = orgs.GetOrganizationGeneralSettings(org.ItemId);
            (settings.UltimateSyncEnabled, settings.UltimateApiUserName, settings.UltimateApiPassword, settings.UltimateApiKey) = (true, "api", "p", "K1");
            (settings.SyncAlternateEmailWithUltimate, settings.SyncHireDateWithUltimate) = (true, true);
            orgs.UpdateOrganizationGeneralSettings(org.ItemId, settings);
        }
        var taskId = global::TalleRex.EnterpriseServer.Code.HostedSolution.UltiProSyncTask.TaskId;
        await run.Run(org.PackageId, taskId, new Dictionary<string, string> { ["EMAIL_ADDRESS_TO_NOTIFY"] = "hr@panel.test", ["TEST_MODE"] = "true" });
        await run.Run(org.PackageId, taskId, new Dictionary<string, string> { ["EMAIL_ADDRESS_TO_NOTIFY"] = "hr@panel.test" });

        // Test mode wrote nothing: the real run still finds both changes.
        Assert.All(run.Letters, l => Assert.Contains("Acme: ann@acme.test: alternate e-mail &#39;&#39; -&gt; &#39;ann@home.test&#39;, hire date &#39;&#39; -&gt; &#39;2019-03-01&#39;", l.Body));
        Assert.Contains("1 of 2 employees matched users, 1 would be changed (test mode).", run.Letters.Single(l => l.Subject == "UltiPro sync (test mode)").Body);
        using var check = db.Scope(1);
        var orgs2 = check.ServiceProvider.GetRequiredService<global::TalleRex.EnterpriseServer.Code.HostedSolution.IOrganizationController>();
        var ann = orgs2.GetUserGeneralSettings(org.ItemId, org.Ann);
        Assert.Equal(("ann@home.test", null), (ann.AlternateEmailAddress, ann.JobTitle));
        Assert.Equal(new DateTime(2019, 3, 1), orgs2.GetOrganizationUserDateProperty(org.Ann, global::TalleRex.EnterpriseServer.Base.HostedSolution.UserProperty.DateOfHire));
        Assert.Null(orgs2.GetOrganizationUserDateProperty(org.Ann, global::TalleRex.EnterpriseServer.Base.HostedSolution.UserProperty.DateOfBirth));
    }

    [Fact]
    public async Task Service_desk_sync_makes_the_technicians_requests_connectwise_tickets_with_their_notes()
    {
        using var db = new EsDatabase();
        using var run = new ScheduledTaskRun(db);
        var org = UserRolesServiceTests.SeedOrganization(db);
        var seed = Path.GetTempFileName();
        File.WriteAllText(seed, """{"clients":[{"clientId":"c","clientSecret":"s","refreshToken":"r"}],"portals":{"acme":[{"subject":"Printer jams","status":"Open","priority":"High","technician":"tech@msp.test","notes":["Tray checked"]},{"subject":"New laptop","technician":"other@acme.test"}]}}""");
        await using var sdp = global::ManageEngine.ServiceDeskPlus.Program.CreateApp(["--urls", "http://127.0.0.1:0", "--Seed", seed]);
        await using var connectWise = global::ConnectWise.Api.Program.CreateApp(["--urls", "http://127.0.0.1:0"]);
        await Task.WhenAll(sdp.StartAsync(), connectWise.StartAsync());
        var cw = connectWise.Urls.First() + "/v4_6_release/apis/3.0/";
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            foreach (var (set, name, value) in new[] { (UserSettings.CONNECT_WISE_POLICY, UserSettings.CONNECT_WISE_POLICY_INTEGRATION_ENABLED, "True"), (UserSettings.CONNECT_WISE_POLICY, UserSettings.CONNECT_WISE_POLICY_API_URL, cw),
                (UserSettings.MANAGE_ENGINE_SDP_POLICY, UserSettings.MANAGE_ENGINE_SDP_POLICY_INTEGRATION_ENABLED, "True"), (UserSettings.MANAGE_ENGINE_SDP_POLICY, UserSettings.MANAGE_ENGINE_SDP_POLICY_API_DOMAIN_URL, sdp.Urls.First()),
                (UserSettings.MANAGE_ENGINE_SDP_POLICY, UserSettings.MANAGE_ENGINE_SDP_POLICY_ACCCOUNTS_SERVER_URL, sdp.Urls.First()) })
                context.UserSettings.Add(new UserSettingsEntity { UserID = 1, SettingsName = set, PropertyName = name, PropertyValue = value });
            context.ManageEngineSdpConnectWiseMapping.Add(new ManageEngineSdpConnectWiseMappingEntity { ItemId = org.ItemId, MappingType = 1, FieldType = 2, FromValue = "High", ToValue = "Priority 1" });
            context.SaveChanges();
            var orgs = scope.ServiceProvider.GetRequiredService<global::TalleRex.EnterpriseServer.Code.HostedSolution.IOrganizationController>();
            var settings = orgs.GetOrganizationGeneralSettings(org.ItemId);
            (settings.ManageEngineSdpSyncEnabled, settings.ManageEngineSdpPortalUrlName, settings.ManageEngineSdpSyncTechnicianEmailId) = (true, "acme", "tech@msp.test");
            (settings.ManageEngineSdpClientId, settings.ManageEngineSdpClientSecret, settings.ManageEngineSdpClientRefreshToken) = ("c", "s", "r");
            (settings.ManageEngineSdpSyncConnectWiseCompanyId, settings.ManageEngineSdpSyncConnectWiseBoardName) = (7, "Help Desk");
            orgs.UpdateOrganizationGeneralSettings(org.ItemId, settings);
            // Saved again as the page saves it: the stored secret and refresh token kept ("use existing").
            (settings.ManageEngineSdpClientSecret, settings.UseExistingManageEngineSdpClientSecret, settings.ManageEngineSdpClientRefreshToken, settings.UseExistingManageEngineSdpClientRefreshToken) = (null, true, null, true);
            orgs.UpdateOrganizationGeneralSettings(org.ItemId, settings);
        }
        await run.Run(org.PackageId, global::TalleRex.EnterpriseServer.Code.ManageEngine.ServiceDeskConnectWiseSyncTask.TaskId, new Dictionary<string, string> { ["EMAIL_ADDRESS_TO_NOTIFY"] = "ops@panel.test" });

        using var http = new HttpClient();
        http.DefaultRequestHeaders.Authorization = new("Basic", Convert.ToBase64String("c+p:k"u8.ToArray()));
        var ticket = Assert.Single(await http.GetFromJsonAsync<System.Text.Json.Nodes.JsonArray>(cw + "service/tickets") ?? [])!;
        Assert.Equal(("SDP #1001: Printer jams", "Help Desk", "Priority 1"), (ticket["summary"]!.ToString(), ticket["board"]!["name"]!.ToString(), ticket["priority"]!["name"]!.ToString()));
        Assert.Equal("Tray checked", Assert.Single(await http.GetFromJsonAsync<System.Text.Json.Nodes.JsonArray>(cw + "service/tickets/1/notes") ?? [])!["text"]!.ToString());
        Assert.Contains("Acme: request 1001 (Printer jams) became ticket 1.", Assert.Single(run.Letters).Body);
    }

    [Fact]
    public async Task ConnectWise_sync_makes_the_organizations_users_contacts_its_sites_locations_and_tickets_of_its_admins_without_mfa()
    {
        using var db = new EsDatabase();
        using var run = new ScheduledTaskRun(db);
        using var ns = new TestNameServer();
        ns.Add("acme.test", ARSoft.Tools.Net.Dns.RecordType.Txt, "v=spf1 mx -all");
        await using var connectWise = global::ConnectWise.Api.Program.CreateApp(["--urls", "http://127.0.0.1:0"]);
        await connectWise.StartAsync();
        var url = connectWise.Urls.First() + "/v4_6_release/apis/3.0/";
        using var http = new HttpClient();
        http.DefaultRequestHeaders.Authorization = new("Basic", Convert.ToBase64String("c+p:k"u8.ToArray()));
        async Task Post(string path, object body) => (await http.PostAsync(url + path, JsonContent.Create(body))).EnsureSuccessStatusCode();
        await Post("company/companies", new { identifier = "ACME", name = "Acme" });
        await Post("company/contacts", new { firstName = "Old", company = new { id = 1 }, communicationItems = new[] { new { communicationType = "Email", value = "old@acme.test" } } });
        await Post("company/companies/1/sites", new { name = "Main office" });
        var org = UserRolesServiceTests.SeedOrganization(db, (context, space) =>
        {
            context.Users.Single(u => u.UserID == space.UserID).ConnectWiseCompanyId = "ACME";
            context.ExchangeAccounts.Single(a => a.AccountName == "ben").IsBotAdmin = true;
            foreach (var (name, value) in new[] { (UserSettings.CONNECT_WISE_POLICY_INTEGRATION_ENABLED, "True"), (UserSettings.CONNECT_WISE_POLICY_API_URL, url) })
                context.UserSettings.Add(new UserSettingsEntity { UserID = 1, SettingsName = UserSettings.CONNECT_WISE_POLICY, PropertyName = name, PropertyValue = value });
            context.UserSettings.Add(new UserSettingsEntity { UserID = 1, SettingsName = UserSettings.DOMAIN_POLICY, PropertyName = UserSettings.DOMAIN_POLICY_EXTERNAL_DNS_RESOLVERS, PropertyValue = TestNameServer.Address });
            var domains = new[] { "acme.test", "beta.test" }.Select(d => new DomainsEntity { PackageID = space.PackageID, DomainName = d, RegistrarName = "" }).ToList();
            context.Domains.AddRange(domains);
            context.SaveChanges();
            context.ExchangeOrganizationDomains.AddRange(domains.Select(d => new ExchangeOrganizationDomainsEntity { ItemID = context.ServiceItems.Single(i => i.PackageID == space.PackageID).ItemID, DomainID = d.DomainID }));
            context.SaveChanges();
        });
        // A site becomes a location: an OU of the organization in its directory.
        var folder = Path.Combine(Path.GetTempPath(), "ad-" + Guid.NewGuid());
        await using var directory = await OrganizationDirectoryTests.StartDirectory(db, org, folder);
        await run.Run(org.PackageId, ConnectWiseSyncTask.TaskId, new Dictionary<string, string>
        {
            ["SYNC_CONTACTS_MARK_NOT_MATCHED_AS_INACTIVE"] = "true", ["ADD_NEW_SITES_FROM_CW"] = "true", ["EMAIL_ADDRESS_TO_NOTIFY"] = "ops@panel.test",
            ["DISABLE_SYNC_DOMAINS_DKIM_RECORDS_DOES_NOT_EXIST"] = "true", ["DISABLE_SYNC_DOMAINS_DMARC_RECORDS_DOES_NOT_EXIST"] = "true",
        });

        var letter = Assert.Single(run.Letters);
        Assert.Contains("contact ann@acme.test added", letter.Body);
        Assert.Contains("made inactive", letter.Body);
        // A ticket for the admin without MFA, and one for the domain without an SPF record (acme.test has one).
        var tickets = (await http.GetFromJsonAsync<System.Text.Json.Nodes.JsonArray>(url + "service/tickets"))!.Select(t => (t!["summary"]!.ToString(), (int)t["company"]!["id"]!));
        Assert.Equal(new[] { ("Global administrator without MFA: ben@acme.test", 1), ("SPF record does not exist: beta.test", 1) }, tickets.Order());
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var location = context.ConnectWiseOrganizationLocation.Single();
        Assert.Equal("Main office", context.OrganizationLocations.Single(l => l.ID == location.OrganizationLocationId).LocationName);
        Assert.Contains("ou=main office,ou=acme,", File.ReadAllText(Path.Combine(folder, "ad.json")));
    }
}
