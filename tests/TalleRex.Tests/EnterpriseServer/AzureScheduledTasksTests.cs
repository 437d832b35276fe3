using System.Globalization;
using System.Net;
using System.Text;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.WindowsAgent;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The Azure section's scheduled task kinds, each saved and run as the scheduled tasks page does (<see cref="ScheduledTaskRun"/>)
/// for the organization "Acme" of <see cref="MicrosoftOnlineServices1ServiceTests"/>, its Core.Server answered in-process
/// (the Resource Manager and Partner Center reads that the kind's path makes); the result read in the panel's rows and letters.
/// </summary>
public class AzureScheduledTasksTests
{
    /// <summary>Answers Core.Server's "MicrosoftOnlineServices/*" routes from <see cref="Answers"/> (else null).</summary>
    private sealed class MsolHost : HttpMessageHandler
    {
        public Dictionary<string, string> Answers { get; } = new();

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var route = request.RequestUri!.AbsolutePath.Split('/')[^1];
            var body = Answers.TryGetValue(route, out var answer) ? answer : "null";
            return Task.FromResult(new HttpResponseMessage(HttpStatusCode.OK) { Content = new StringContent(body, Encoding.UTF8, "application/json") });
        }
    }

    private static Dictionary<string, string> Values(params (string Id, object Value)[] values) =>
        values.ToDictionary(v => v.Id, v => Convert.ToString(v.Value, CultureInfo.InvariantCulture)!);

    /// <summary>The customer's organization, with Microsoft 365 settings, and its space.</summary>
    private static readonly Guid TenantId = Guid.NewGuid();

    private static (MicrosoftOnlineServices1ServiceTests.Tenant Tenant, int Package) Seed(EsDatabase db)
    {
        var tenant = MicrosoftOnlineServices1ServiceTests.Seed(db);
        using var scope = db.Scope(1);
        scope.ServiceProvider.GetRequiredService<IOrganizationController>()
            .UpdateOrganizationO365Settings(tenant.ItemId, new OrganizationO365Settings { TenantId = TenantId, TenantDefaultDomain = "acme.onmicrosoft.com" });
        return (tenant, scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().ServiceItems.Single(i => i.ItemID == tenant.ItemId).PackageID!.Value);
    }

    /// <summary>A space of the administrator, where the panel-wide kinds are scheduled.</summary>
    private static int AdminSpace(EsDatabase db)
    {
        using var scope = db.Scope(1);
        var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
        var space = new PackagesEntity { UserID = 1, PackageName = "Admin", StatusID = 1 };
        context.Add(space);
        context.SaveChanges();
        return space.PackageID;
    }

    [Fact]
    public async Task Alert_rules_sync_imports_the_tenant_s_new_rules_as_the_customer_s_templates_and_reports_them()
    {
        using var db = new EsDatabase();
        var (tenant, package) = Seed(db);
        var host = new MsolHost();
        host.Answers["GetAzureAlertRules"] = """[{"Name":"CPU high","ResourceType":"Microsoft.Compute/virtualMachines","Enabled":true,"ResourceId":"/subscriptions/s1/resourceGroups/rg/providers/Microsoft.Insights/metricAlerts/CPU high"},{"Name":"Disk full","ResourceType":"Microsoft.Compute/virtualMachines","Enabled":true,"ResourceId":"/subscriptions/s1/resourceGroups/rg/providers/Microsoft.Insights/metricAlerts/Disk full"}]""";
        using var client = new HttpClient(host);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        using var run = new ScheduledTaskRun(db);

        await run.Run(package, AzureAlertRulesSyncTask.TaskId, Values(("ORGANIZATION_ITEM_ID", 0), ("EMAIL_ADDRESS_TO_NOTIFY", "ops@acme.test")), tenant.CustomerId, UserRole.User);

        using var scope = db.Scope(1);
        var templates = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().AlertsTemplates.AsNoTracking().Where(t => t.UserId == tenant.CustomerId).ToList();
        Assert.Equal(["CPU high", "Disk full"], templates.Select(t => t.Name).OrderBy(n => n));
        // The provider names a rule by its Resource Manager id, which the alert templates page takes for an imported rule.
        Assert.All(templates, t => Assert.EndsWith("/metricAlerts/" + t.Name, t.AzureRuleId));
        var letter = Assert.Single(run.Letters);
        Assert.Equal("ops@acme.test", letter.To);
        Assert.Contains("Imported: 2", letter.Body);
    }

    [Fact]
    public async Task Advisor_recommendations_go_to_the_administrator_s_address_in_admin_mode()
    {
        using var db = new EsDatabase();
        var (tenant, package) = Seed(db);
        var host = new MsolHost();
        host.Answers["GetAdvisorRecommendationsByCategory"] = """[{"Category":"Cost","Impact":"High","ImpactedValue":"vm1","Problem":"Right-size vm1","AnnualSavingsAmount":120.5,"SavingsCurrency":"USD"},{"Category":"Security","Impact":"Medium","ImpactedValue":"st1","Problem":"Enable secure transfer on st1"}]""";
        using var client = new HttpClient(host);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        using var run = new ScheduledTaskRun(db);

        await run.Run(package, AzureAdvisorRecommendationsTask.TaskId, Values(("ADMIN_MODE", true), ("CUSTOMER_MODE", false), ("EMAIL_ADDRESS_TO_NOTIFY", "admin@panel.test")));

        var letter = Assert.Single(run.Letters);
        Assert.Equal("admin@panel.test", letter.To);
        Assert.Contains("Right-size vm1", letter.Body);
        Assert.Contains("Enable secure transfer on st1", letter.Body);
        Assert.Contains("120.50 USD", letter.Body);
    }

    /// <summary>The organization's Azure budget and its alert address; the administrator's Azure policy (system-wide limit, warning percentage).</summary>
    private static void Budget(EsDatabase db, int itemId, int budget, int limit, int warningPercentage)
    {
        using var scope = db.Scope(1);
        var orgs = scope.ServiceProvider.GetRequiredService<IOrganizationController>();
        var settings = orgs.GetOrganizationO365Settings(itemId);
        settings.OrganizationAzureSettings = new OrganizationAzureSettings { Budget = budget, BudgetAlertEmail = "billing@acme.test" };
        orgs.UpdateOrganizationO365Settings(itemId, settings);
        var policy = new UserSettings { UserId = 1, SettingsName = UserSettings.AZURE_POLICY };
        policy[UserSettings.AZURE_BILLING_POLICY] = $"1;0;1;{limit};{warningPercentage};_;1;1;0;False;1;_;0;False";
        scope.ServiceProvider.GetRequiredService<IUserController>().UpdateUserSettings(1, policy);
    }

    private static MsolHost Costs(decimal total) =>
        new() { Answers = { ["GetAzureCosts"] = $$"""{"TotalCost":{{total.ToString(CultureInfo.InvariantCulture)}},"Currency":"USD","Rows":[]}""" } };

    [Fact]
    public async Task Budget_exceed_tells_the_customer_s_alert_address_and_the_administrators_once_the_cost_is_over_the_budget()
    {
        using var db = new EsDatabase();
        var (tenant, package) = Seed(db);
        Budget(db, tenant.ItemId, budget: 100, limit: 0, warningPercentage: 80);
        using var client = new HttpClient(Costs(150.25m));
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        using var run = new ScheduledTaskRun(db);

        await run.Run(package, AzureBudgetTask.ExceedTaskId, Values(("CUSTOMER_ITEM_ID", tenant.ItemId), ("NOTIFY_ON_ADMIN", true), ("ADMIN_EMAIL_ADDRESSES_TO_NOTIFY", "admin@panel.test")));

        Assert.Equal(["admin@panel.test", "billing@acme.test"], run.Letters.Select(l => l.To).OrderBy(t => t));
        Assert.All(run.Letters, l => Assert.Contains("150.25", l.Body));
    }

    [Fact]
    public async Task Budget_warning_is_sent_at_the_policy_s_percentage_and_not_below_it()
    {
        using var db = new EsDatabase();
        var (tenant, package) = Seed(db);
        Budget(db, tenant.ItemId, budget: 100, limit: 0, warningPercentage: 80);
        var parameters = Values(("CUSTOMER_ITEM_ID", 0), ("NOTIFY_ON_ADMIN", false), ("ADMIN_EMAIL_ADDRESSES_TO_NOTIFY", ""));
        using var run = new ScheduledTaskRun(db);
        using (var low = new HttpClient(Costs(79m)))
        using (ServiceProxyFactory.UseHttpClient(_ => low))
            await run.Run(package, AzureBudgetTask.WarningTaskId, parameters, tenant.CustomerId, UserRole.User);
        Assert.Empty(run.Letters);

        using var high = new HttpClient(Costs(85m));
        using var route = ServiceProxyFactory.UseHttpClient(_ => high);
        await run.Run(package, AzureBudgetTask.WarningTaskId, parameters, tenant.CustomerId, UserRole.User);
        var letter = Assert.Single(run.Letters);
        Assert.Equal("billing@acme.test", letter.To);
        Assert.Contains("85.00", letter.Body);
    }

    [Fact]
    public async Task Systemwide_limit_warning_adds_up_the_organizations_costs_against_the_policy_s_limit()
    {
        using var db = new EsDatabase();
        var (tenant, package) = Seed(db);
        Budget(db, tenant.ItemId, budget: 0, limit: 1000, warningPercentage: 80);
        using var client = new HttpClient(Costs(900m));
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        using var run = new ScheduledTaskRun(db);

        await run.Run(package, AzureSystemwideLimitWarningTask.TaskId, Values(("ADMIN_EMAIL_ADDRESSES_TO_NOTIFY", "admin@panel.test")));

        var letter = Assert.Single(run.Letters);
        Assert.Equal("admin@panel.test", letter.To);
        Assert.Contains("Acme", letter.Body);
        Assert.Contains("900.00", letter.Body);
    }

    [Fact]
    public async Task IoT_messages_give_the_hub_s_active_devices_their_heartbeat_and_warn_of_one_the_hub_lacks()
    {
        using var db = new EsDatabase();
        var (tenant, _) = Seed(db);
        var (active, gone) = ($"iot-{Guid.NewGuid()}", $"iot-{Guid.NewGuid()}");
        var old = DateTime.UtcNow.AddDays(-3);
        using (var scope = db.Scope(1))
        {
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            foreach (var (name, iot) in new[] { ("PC-1", active), ("PC-2", gone) })
                context.Add(new DeviceEntity { Guid = Guid.NewGuid(), Name = name, FriendlyName = "", ApiKey = "", Settings = "", IoTName = iot, ExclusionReason = "",
                    AzureAdMigrationStatusDescription = "", PrimaryUserPrincipalName = "", ItemID = tenant.ItemId, LastHeartbeat = old });
            context.SaveChanges();
        }
        AzureIoTHub.IoTHub.Instance.AddDevice(active).Report(new Dictionary<string, string> { ["agentVersion"] = "5.1" });
        using var run = new ScheduledTaskRun(db);

        await run.Run(AdminSpace(db), AzureIoTMessagesTask.TaskId, Values(("START_DATE", DateTime.MinValue.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture))));

        using (var scope = db.Scope(1))
        {
            var devices = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().Device.AsNoTracking().ToDictionary(d => d.Name, d => d.LastHeartbeat);
            Assert.True(devices["PC-1"] > DateTime.UtcNow.AddMinutes(-1));
            Assert.Equal(old, devices["PC-2"], TimeSpan.FromSeconds(1));
        }
        Assert.Contains("PC-2 is not on the IoT hub", run.Log(AzureIoTMessagesTask.TaskId));
        AzureIoTHub.IoTHub.Instance.RemoveDevice(active);
    }

    [Fact]
    public async Task Plan_utilization_update_keeps_the_tenant_s_records_where_the_burn_rate_adds_them_up()
    {
        using var db = new EsDatabase();
        var (tenant, _) = Seed(db);
        var today = DateTime.UtcNow.Date;
        string Record(string resource, double cost, string customer) =>
            $$"""{"CustomerId":"{{customer}}","UsageStartTimeUtc":"{{today:yyyy-MM-dd}}T00:00:00Z","ResourceName":"{{resource}}","ResourceCategory":"Virtual Machines","ResourceUri":"/subscriptions/s1/resourceGroups/rg1/providers/x/{{resource}}","SubscriptionId":"s1","BillingTotal":{{cost.ToString(CultureInfo.InvariantCulture)}},"Currency":"USD"}""";
        var host = new MsolHost { Answers = { ["GetAzurePlanUtilizationRecordsV2"] = $"[{Record("vm1", 12.5, TenantId.ToString())},{Record("vm2", 7.5, TenantId.ToString())},{Record("vm9", 99, Guid.NewGuid().ToString())}]" } };
        using var client = new HttpClient(host);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        using var run = new ScheduledTaskRun(db);

        await run.Run(AdminSpace(db), AzurePlanUtilizationRecordsUpdateTask.TaskId, Values(("EMAIL_ADDRESSES_TO_NOTIFY", "admin@panel.test"), ("NOTIFY_ON_SUCCESS", true), ("NOTIFY_ON_FAIL", true), ("ALGO_VERSION", 2)));

        var letter = Assert.Single(run.Letters);
        Assert.Contains("2 utilization record(s)", letter.Body);
        using (var scope = db.Scope(1))
        {
            var burn = scope.ServiceProvider.GetRequiredService<IAzureChartsController>().GetAzureBurnRateData(tenant.ItemId, today.Year, today.Month, today.Day, false, null!, null!);
            Assert.Equal(20.0, burn.MonthToDateValues.Last());
        }
    }

    [Fact]
    public async Task Backups_import_keeps_the_tenant_s_backup_units_once_for_the_customer_s_backup_report_and_mails_its_alert()
    {
        using var db = new EsDatabase();
        var (tenant, package) = Seed(db);
        var now = DateTime.UtcNow.ToString("o", CultureInfo.InvariantCulture);
        string Unit(int type) => $$"""{"Id":"u{{type}}","Microsoft365Backup":{"UnitType":{{type}},"ProtectionStatus":"protected","DirectoryObjectId":"0f0f","LastRestorePointDateTime":"{{now}}","RestorePointCount":3 } }""";
        var host = new MsolHost { Answers = { ["GetMicrosoft365BackupPackage"] = $$"""{"Success":true,"ProtectedItems":[{{Unit(0)}},{{Unit(1)}}]}""" } };
        using var client = new HttpClient(host);
        using var route = ServiceProxyFactory.UseHttpClient(_ => client);
        using var run = new ScheduledTaskRun(db);
        using (var customer = db.Scope(tenant.CustomerId, UserRole.User))
            customer.ServiceProvider.GetRequiredService<IMicrosoftOnlineServicesController>().SetBackupNotificationSettings(tenant.CustomerId,
                new TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportNotificationSettings { Enabled = true, Email = "backup@acme.test", ResultFlag = TalleRex.EnterpriseServer.Base.WindowsAgent.BackupReportObjectResultFlag.Success });

        await run.Run(package, AzureBackupsImportTask.TaskId, Values(("ORG_ID", tenant.ItemId), ("APP_SECRET", "")), tenant.CustomerId, UserRole.User);
        await run.Run(package, AzureBackupsImportTask.TaskId, Values(("ORG_ID", ""), ("APP_SECRET", "")), tenant.CustomerId, UserRole.User);

        using var scope = db.Scope(tenant.CustomerId, UserRole.User);
        Assert.Equal(2, scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().AzureBackupsProtectedItemMicrosoft365Backups.Count());
        Assert.NotNull(scope.ServiceProvider.GetRequiredService<IMicrosoftOnlineServicesController>().GetLatestAzureBackupReportDate(tenant.CustomerId));
        // The customer's backup alert (successes ticked) goes out after each import with the report's successful units.
        Assert.Equal(2, run.Letters.Count(l => l.To == "backup@acme.test" && l.Subject.EndsWith(": 2 item(s)") && l.Body.Contains("<td>Success</td>")));
    }

    [Fact]
    public async Task Azure_invoices_bill_last_month_s_kept_use_on_the_space_s_subscription_once()
    {
        using var db = new EsDatabase();
        var (tenant, package) = Seed(db);
        var month = DateTime.UtcNow.AddMonths(-1);
        using (var scope = db.Scope(1))
        {
            var orgs = scope.ServiceProvider.GetRequiredService<IOrganizationController>();
            var settings = orgs.GetOrganizationO365Settings(tenant.ItemId);
            settings.OrganizationAzureSettings = new OrganizationAzureSettings { AzurePlanId = "plan-1" };
            orgs.UpdateOrganizationO365Settings(tenant.ItemId, settings);
            var context = scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();
            var plan = new HostingPlansEntity { UserID = 1, PlanName = "Azure", Available = true };
            context.Add(plan);
            foreach (var cost in new[] { 30.0, 12.5 })
                context.Add(new AzurePlanUtilizationRecordsEntity { ItemId = tenant.ItemId, UsageDate = new DateTime(month.Year, month.Month, 2, 0, 0, 0, DateTimeKind.Utc), ResourceName = "vm1", Cost = cost });
            context.SaveChanges();
            var store = new TalleRex.EnterpriseServer.Code.Ecommerce.EcommerceController(context, scope.ServiceProvider.GetRequiredService<TalleRex.EnterpriseServer.Code.Common.SecurityContext>());
            store.CreateEcProduct(new TalleRex.EnterpriseServer.Base.Ecommerce.Product { PlanId = plan.PlanID, Name = "Azure", Prices = new() { new TalleRex.EnterpriseServer.Base.Ecommerce.ProductPrice { Name = "Monthly", Price = 0, Interval = 1, IntervalUnit = TalleRex.EnterpriseServer.Base.Ecommerce.PriceIntervalUnit.Month } } });
            context.Add(new EcSubscriptionsEntity { Id = 500, UserId = tenant.CustomerId, PackageId = package, PriceId = store.GetProductPrices(plan.PlanID, false).Single().PriceId, CreatedAt = month, NextBillingAt = DateTime.UtcNow.AddDays(5), IsNew = false });
            context.SaveChanges();
        }
        using var run = new ScheduledTaskRun(db);
        var admin = AdminSpace(db);
        var parameters = Values(("NOTIFY_ON_ADMIN", true), ("ADMIN_EMAIL_ADDRESSES_TO_NOTIFY", "admin@panel.test"), ("ORGANIZATION_ITEM_ID", 0));

        await run.Run(admin, TalleRex.EnterpriseServer.Code.Ecommerce.AzureInvoiceCreateTask.TaskId, parameters);
        await run.Run(admin, TalleRex.EnterpriseServer.Code.Ecommerce.AzureInvoiceCreateTask.TaskId, parameters);

        using (var scope = db.Scope(1))
        {
            var invoice = Assert.Single(scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>().EcInvoices.AsNoTracking().Where(i => i.UserId == tenant.CustomerId && i.IsAzure));
            Assert.Equal(42.5m, invoice.Amount);
        }
        Assert.Single(run.Letters, l => l.To == "admin@panel.test" && l.Body.Contains("42.50"));
        Assert.Single(run.Letters, l => l.To == "alpha@acme.test" && l.Subject == "Invoice 1: 42.50");
    }
}
