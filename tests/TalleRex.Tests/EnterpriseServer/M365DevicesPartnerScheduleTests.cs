using System.Text.Json.Nodes;
using Microsoft.Extensions.DependencyInjection;
using TalleRex.EnterpriseServer.Base.Intune;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Code.WindowsAgent;
using TalleRex.Providers.Base.Intune.Configs;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// The Microsoft 365 task kinds of devices, Intune, Autopilot, partner relationships, subscriptions and agreements, each
/// saved and run as the add-schedule page and "run now" do (<see cref="ScheduledTaskRun"/>), on customer alpha's
/// organization joined to the stand-in's tenant (<see cref="MicrosoftCloudStandInTests"/>), its service signed in to
/// Partner Center as the partner.
/// </summary>
[Collection(nameof(MicrosoftCloudStandInTests))]
public class M365DevicesPartnerScheduleTests : IAsyncLifetime
{
    private readonly MicrosoftCloudStandInTests _m = new();
    private readonly string _dev1 = Guid.NewGuid().ToString(), _dev2 = Guid.NewGuid().ToString();
    private EsDatabase _db = null!;
    private ScheduledTaskRun _run = null!;
    private int _alpha, _itemId, _package, _adminPackage;

    public async Task InitializeAsync()
    {
        await _m.InitializeAsync();
        var t = _m._tenantId;
        Tenant.Application["refreshTokens"] = new JsonArray("partner-refresh");
        Tenant.Data["partnerCenter/agreements"] = JsonNode.Parse("""[ { "templateId": "mca-1", "type": "MicrosoftCustomerAgreement" } ]""");
        Tenant.Data["partnerCenter/customers"] = JsonNode.Parse($$"""
            [ { "id": "{{t}}", "companyProfile": { "tenantId": "{{t}}", "domain": "acme.onmicrosoft.com", "companyName": "Acme" }, "relationshipToPartner": "reseller",
                "_subscriptions": [
                  { "id": "{{Guid.NewGuid()}}", "offerId": "CFQ7TTC0LF8Q:0001", "offerName": "Microsoft 365 E3", "friendlyName": "Microsoft 365 E3", "quantity": 5, "unitType": "Licenses", "status": "active",
                    "termDuration": "P1Y", "billingCycle": "monthly", "commitmentEndDate": "{{DateTime.UtcNow.AddDays(10):yyyy-MM-dd}}" },
                  { "id": "{{Guid.NewGuid()}}", "offerId": "CFQ7TTC0LFLX:0002", "offerName": "Teams Phone", "friendlyName": "Teams Phone", "quantity": 1, "unitType": "Licenses", "status": "active",
                    "termDuration": "P1Y", "billingCycle": "monthly", "commitmentEndDate": "{{DateTime.UtcNow.AddDays(200):yyyy-MM-dd}}" } ] } ]
            """);
        Tenant.Data["tenantRelationships/delegatedAdminRelationships"] = JsonNode.Parse($$"""
            [ { "id": "rel-1", "displayName": "Acme admins", "status": "active", "customer": { "tenantId": "{{t}}", "displayName": "Acme" }, "endDateTime": "{{DateTime.UtcNow.AddDays(5):o}}",
                "accessDetails": { "unifiedRoles": [ { "roleDefinitionId": "62e90394-69f5-4237-9190-012177145e10" } ] } },
              { "id": "rel-2", "displayName": "Acme readers", "status": "active", "customer": { "tenantId": "{{t}}", "displayName": "Acme" }, "endDateTime": "{{DateTime.UtcNow.AddDays(400):o}}",
                "accessDetails": { "unifiedRoles": [ { "roleDefinitionId": "88d8e3e3-8f55-4a1e-953a-9b9898b8876b" } ] } } ]
            """);
        Tenant.Data["partnerCenter/offerMatrix"] = JsonNode.Parse("""
            [ { "productTitle": "Microsoft 365 E3", "productId": "CFQ7TTC0LF8Q", "skuId": "0001", "skuTitle": "Microsoft 365 E3", "termDuration": "P1Y", "billingPlan": "Monthly" },
              { "productTitle": "Teams Phone", "productId": "CFQ7TTC0LFLX", "skuId": "0002", "skuTitle": "Teams Phone Standard", "termDuration": "P1M", "billingPlan": "Monthly" } ]
            """);
        Tenant.Data["partnerCenter/invoices"] = JsonNode.Parse($$"""
            [ { "id": "G000111", "invoiceDate": "{{DateTime.UtcNow.AddDays(-3):o}}", "currencyCode": "USD", "totalCharges": 120.5, "paidAmount": 0,
                "billingPeriodStartDate": "2026-11-01T00:00:00Z", "billingPeriodEndDate": "2026-11-30T00:00:00Z",
                "_lineitems": [ { "customerId": "{{t}}", "customerName": "Acme", "productName": "Microsoft 365 E3", "quantity": 5, "total": 100.5, "currency": "USD" },
                                { "customerId": "{{t}}", "customerName": "Acme", "productName": "Teams Phone", "quantity": 1, "total": 20, "currency": "USD" } ] },
              { "id": "G000099", "invoiceDate": "2025-01-03T00:00:00Z", "currencyCode": "USD", "totalCharges": 10, "paidAmount": 10,
                "billingPeriodStartDate": "2024-12-01T00:00:00Z", "billingPeriodEndDate": "2024-12-31T00:00:00Z" } ]
            """);
        Tenant.Data["devices"] = JsonNode.Parse($$"""
            [ { "id": "{{Guid.NewGuid()}}", "deviceId": "{{_dev1}}", "displayName": "PC-1", "operatingSystem": "Windows", "accountEnabled": true, "registrationDateTime": "2026-01-05T08:00:00Z" },
              { "id": "{{Guid.NewGuid()}}", "deviceId": "{{_dev2}}", "displayName": "PC-2", "operatingSystem": "Windows", "accountEnabled": true, "registrationDateTime": "2026-02-05T08:00:00Z" } ]
            """);
        Tenant.Data["deviceManagement/windowsAutopilotDeviceIdentities"] = JsonNode.Parse($$"""
            [ { "id": "{{Guid.NewGuid()}}", "serialNumber": "SN-1", "azureActiveDirectoryDeviceId": "{{_dev1}}" } ]
            """);
        Tenant.Save();

        _db = new EsDatabase();
        (_alpha, _itemId) = _m.Seed(_db);
        _run = new ScheduledTaskRun(_db);
        var context = Context;
        _package = context.ServiceItems.Single(i => i.ItemID == _itemId).PackageID!.Value;
        var service = context.Services.Single(s => s.ServiceName == "Microsoft 365").ServiceID;
        foreach (var (name, value) in new[] { ("CSPartnerId", _m._tenantId), ("ApiAuthRefreshToken", "partner-refresh"),
                     ("TalleRexApplicationClientId", _m._appId), ("TalleRexApplicationClientSecret", "app-secret") })
            context.Add(new ServicePropertiesEntity { ServiceID = service, PropertyName = name, PropertyValue = value });
        context.Users.Single(u => u.UserID == _alpha).Email = "alpha@customer.test";
        var admin = new PackagesEntity { UserID = 1, PackageName = "Partner", StatusID = 1 };
        context.Add(admin);
        context.SaveChanges();
        _adminPackage = admin.PackageID;
    }

    public async Task DisposeAsync()
    {
        _run.Dispose();
        _db.Dispose();
        await _m.DisposeAsync();
    }

    private MicrosoftCloud.Api.Tenant Tenant => _m._cloud.Services.GetRequiredService<MicrosoftCloud.Api.Tenant>();

    private EnterpriseServerContext Context => _db.Scope(1).ServiceProvider.GetRequiredService<EnterpriseServerContext>();

    private List<JsonObject> Collection(string name) =>
        Tenant.Locked(() => Tenant.Collection(name).OfType<JsonObject>().Select(o => o.DeepClone().AsObject()).ToList());

    /// <summary>An agent device of the organization under the template, with its Entra device id.</summary>
    private Guid Device(string name, string azureAdId, int? templateId = null)
    {
        var context = Context;
        var device = new DeviceEntity { Guid = Guid.NewGuid(), Name = name, FriendlyName = "", ApiKey = "", Settings = "", IoTName = "", ExclusionReason = "",
            AzureAdMigrationStatusDescription = "", PrimaryUserPrincipalName = "", ItemID = _itemId, SettingId = templateId, LastHeartbeat = DateTime.UtcNow };
        context.Add(device);
        context.SaveChanges();
        context.Add(new DeviceInfoEntity { Id = device.ID, Guid = device.Guid, Info = "{}", AgentVersion = "", AzureAdId = Guid.Parse(azureAdId) });
        context.SaveChanges();
        return device.Guid;
    }

    private int Template(Action<WinAgentSettings> set)
    {
        var template = new WinAgentSettings { Type = WinAgentSettingsType.Workstation, ItemId = _itemId, Name = "Laptops" };
        set(template);
        using var scope = _db.Scope(_alpha, UserRole.User);
        return scope.ServiceProvider.GetRequiredService<IWindowsAgentController>().CreateOrUpdateWinAgentSettings(template);
    }

    [Fact]
    public async Task Managed_devices_sync_keeps_the_tenant_s_Entra_devices_and_the_unmanaged_list_shows_those_without_the_agent()
    {
        Device("PC-2", _dev2);
        await _run.Run(_package, "SCHEDULE_TASK_AZURE_MANAGED_DEVICES_SYNC", new Dictionary<string, string> { ["ORGANIZATION_ID"] = "acme" }, _alpha, UserRole.User);
        Assert.Equal(["PC-1", "PC-2"], Context.ManagedDevice.Where(d => d.OrgItemId == _itemId).Select(d => d.DisplayName).Order().ToArray());
        using (var scope = _db.Scope(_alpha, UserRole.User))
        {
            var page = await scope.ServiceProvider.GetRequiredService<IWindowsAgentController>().GetUnmanagedDevices(new UnmanagedDevicesFilterPaged { OrgItemId = _itemId, PageSize = 10, ShowMdm = true });
            Assert.Equal(["PC-1"], page.Items.Select(d => d.DisplayName).ToArray());
        }

        await _run.Run(_package, "SCHEDULE_TASK_AZURE_MANAGED_DEVICES_SYNC", new Dictionary<string, string> { ["ORGANIZATION_ID"] = "nope" }, _alpha, UserRole.User);
        Assert.Contains("nope is not a Microsoft 365 organization", _run.Log("SCHEDULE_TASK_AZURE_MANAGED_DEVICES_SYNC"));
    }

    [Fact]
    public async Task Devices_group_sync_puts_a_template_s_devices_in_its_Entra_group()
    {
        var template = Template(t => t[WinAgentSettingsKey.AzureDevicesGroupEnabled].BoolValue = true);
        Device("PC-1", _dev1, template);
        await _run.Run(_package, "SCHEDULE_TASK_AZURE_DEVICES_GROUP_SYNC", new Dictionary<string, string> { ["ORGANIZATION_ID"] = "acme", ["DEVICE_TEMPLATE_ID"] = "" }, _alpha, UserRole.User);
        var group = Collection("groups").Single(g => (string?)g["displayName"] == "acme Laptops Devices");
        Assert.Single(group["_members"]!.AsArray());
    }

    [Fact]
    public async Task Intune_sync_writes_the_space_s_device_templates_to_the_tenant()
    {
        Template(t => t[WinAgentSettingsKey.IntuneSettings].Set(new DeviceIntuneSettings { IntuneProfileEnabled = true,
            ToggleSettings = new() { ["device_vendor_msft_policy_config_camera_allowcamera"] = false } }));
        await _run.Run(_package, IntuneSyncTask.TaskId, new Dictionary<string, string>(), _alpha, UserRole.User);
        Assert.Equal("Laptops", (string?)Collection("deviceManagement/configurationPolicies").Single()["name"]);
    }

    [Fact]
    public async Task Intune_apps_sync_deploys_an_organization_s_new_app()
    {
        using (var scope = _db.Scope(_alpha, UserRole.User))
            await MicrosoftCloudStandInTests.Online(scope, _alpha).CreateIntuneAppAsync(new IntuneApp { Name = "Office", OrgItemId = _itemId, Publisher = "Microsoft", Config = new IntuneMicrosoft365AppConfig() });
        await _run.Run(_adminPackage, IntuneAppsSyncTask.TaskId, new Dictionary<string, string> { ["ORG_ITEM_ID"] = _itemId.ToString() });
        Assert.Equal(["Office"], Collection("deviceAppManagement/mobileApps").Select(a => (string?)a["displayName"]).ToArray());
    }

    [Fact]
    public async Task Autopilot_sync_keeps_each_device_s_registration()
    {
        var registered = Device("PC-1", _dev1);
        var other = Device("PC-2", _dev2);
        await _run.Run(_package, WindowsAutopilotSyncTask.TaskId, new Dictionary<string, string> { ["ORGANIZATION_ID"] = "" }, _alpha, UserRole.User);
        var states = Context.DeviceInfo.Where(i => i.Guid == registered || i.Guid == other).ToDictionary(i => i.Guid, i => i.WindowsAutopilotState);
        Assert.Equal("Registered", states[registered]);
        Assert.Equal("NotRegistered", states[other]);
    }

    [Fact]
    public async Task Gdap_check_mails_the_relationships_about_to_end()
    {
        await _run.Run(_adminPackage, GdapAdminRelationshipsCheckingTask.TaskId, new Dictionary<string, string>
            { ["NOTIFY_EMAIL"] = "noc@partner.test", ["DAYS_BEFORE_EXPIRATION_NOTIFY"] = "30", ["TEST_MODE"] = "False", ["CREATE_CW_TICKET"] = "False", ["NOT_ESCALATE_AFTER_HOURS"] = "False" });
        var letter = Assert.Single(_run.Letters);
        Assert.Equal("noc@partner.test", letter.To);
        Assert.Contains("Acme admins", letter.Body);
        Assert.DoesNotContain("Acme readers", letter.Body);
    }

    [Fact]
    public async Task Removing_customers_partner_relationships_ends_the_queued_customer_s_and_reports_it()
    {
        var context = Context;
        context.CustomersPendingForDelete.Add(new CustomersPendingForDeleteEntity { TenantId = Guid.Parse(_m._tenantId), Name = "Acme", StartDeleteTime = DateTime.UtcNow.AddMinutes(-1) });
        context.SaveChanges();
        await _run.Run(_adminPackage, RemoveCustomersPartnerRelationshipTask.TaskId, new Dictionary<string, string> { ["NOTIFY_EMAIL"] = "noc@partner.test", ["NOTIFY_ON_FAIL"] = "True", ["NOTIFY_ON_SUCCESS"] = "True" });
        Assert.Empty(Context.CustomersPendingForDelete);
        Assert.Equal("none", (string?)Collection("partnerCenter/customers").Single()["relationshipToPartner"], ignoreCase: true);
        Assert.Contains("Removed: Acme", Assert.Single(_run.Letters).Body);
    }

    [Fact]
    public async Task Importing_New_Commerce_offers_adds_the_offers_the_panel_lacks_and_reports_them()
    {
        var context = Context;
        context.O365Offers.Add(new O365OffersEntity { OfferId = "CFQ7TTC0LF8Q/0001/P1Y/Monthly", DisplayName = "Microsoft 365 E3", OfferUrl = "", UnitType = "Licenses" });
        context.SaveChanges();
        await _run.Run(_adminPackage, ImportNewCommerceOffersTask.TaskId, new Dictionary<string, string> { ["NOTIFY_EMAIL"] = "noc@partner.test", ["NOTIFY_ON_FAIL"] = "True", ["NOTIFY_ON_SUCCESS"] = "True" });
        Assert.Equal("Teams Phone Standard", Context.O365Offers.Single(o => o.OfferId == "CFQ7TTC0LFLX/0002/P1M/Monthly").DisplayName);
        var letter = Assert.Single(_run.Letters);
        Assert.Contains("Added: Teams Phone Standard", letter.Body);
        Assert.DoesNotContain("Microsoft 365 E3", letter.Body);
    }

    [Fact]
    public async Task Subscriptions_expiration_report_mails_the_subscriptions_about_to_end()
    {
        await _run.Run(_package, O365SubscriptionsExpirationReportTask.TaskId, new Dictionary<string, string>
            { ["EMAIL_ADDRESS_TO_NOTIFY"] = "alpha@customer.test", ["DAYS_BEFORE_EXPIRATION_NOTIFY"] = "30", ["ITEM_ID"] = "0", ["TEST_MODE"] = "False", ["TERMS_AND_BILLINGS"] = "P1Y/Monthly" }, _alpha, UserRole.User);
        var letter = Assert.Single(_run.Letters);
        Assert.Contains("Microsoft 365 E3", letter.Body);
        Assert.DoesNotContain("Teams Phone", letter.Body);
    }

    [Fact]
    public async Task Partner_invoices_of_the_last_days_are_kept_with_their_line_items()
    {
        await _run.Run(_adminPackage, PartnerInvoicesReconciliationSyncTask.TaskId, new Dictionary<string, string> { ["DAYS_BEFORE"] = "30" });
        var invoice = Context.PartnerInvoices.Single();
        Assert.Equal(("G000111", 120.5m), (invoice.Id, invoice.TotalAmount));
        Assert.Equal(["Microsoft 365 E3", "Teams Phone"], Context.PartnerInvoiceItems.Where(i => i.InvoiceNumber == "G000111").Select(i => i.ProductName).Order().ToArray());
    }

    [Fact]
    public async Task Cloud_agreement_links_go_to_customers_who_have_not_accepted_and_the_report_lists_them()
    {
        await _run.Run(_adminPackage, MsCloudAgreementTask.TaskId, new Dictionary<string, string> { ["WEB_PORTAL_URL"] = "http://portal.test/" });
        var link = Assert.Single(_run.Letters);
        Assert.Equal("alpha@customer.test", link.To);
        Assert.Contains("http://portal.test/x/", link.Body);

        await _run.Run(_adminPackage, MsCloudAgreementReportTask.TaskId, new Dictionary<string, string> { ["EMAIL_ADDRESS_TO_NOTIFY"] = "sales@partner.test" });
        Assert.Contains("Acme: sent to alpha@customer.test, not accepted yet", _run.Letters.Single(l => l.To == "sales@partner.test").Body);
    }

    [Fact]
    public async Task Customer_snapshot_report_mails_the_organization_s_scores()
    {
        await _run.Run(_package, "SCHEDULE_TASK_CUSTOMER_SNAPSHOT_REPORT", new Dictionary<string, string> { ["RECIPIENTS"] = "alpha@customer.test", ["ORGANIZATION_ID"] = "", ["DAY_OF_MONTH"] = "1" }, _alpha, UserRole.User);
        Assert.Contains("Acme: Secure Score", Assert.Single(_run.Letters).Body);
    }
}
