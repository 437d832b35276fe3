using Microsoft.Extensions.DependencyInjection;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.Intune;
using TalleRex.EnterpriseServer.Base.Scheduling;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.Intune.Configs;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.Tests.EnterpriseServer;

/// <summary>
/// Intune, Windows Autopilot and conditional access jobs through the Enterprise Server (and, where it holds no service
/// for a job, the Microsoft Online provider through the Core.Server proxy that the Enterprise Server aims) on the
/// stand-in of Microsoft's cloud, set up as in <see cref="MicrosoftCloudStandInTests"/>.
/// </summary>
[Collection(nameof(MicrosoftCloudStandInTests))]
public class MicrosoftCloudIntuneTests : IAsyncLifetime
{
    private readonly MicrosoftCloudStandInTests _cloud = new();
    private EsDatabase _db = null!;
    private IServiceScope _scope = null!;
    private int _itemId;
    private TalleRex.EnterpriseServer.ClientBuiltin.esMicrosoftOnlineServices _online = null!;
    private MicrosoftOnlineServicesProxy _provider = null!;
    private OrganizationO365Settings _settings = null!;

    public async Task InitializeAsync()
    {
        await _cloud.InitializeAsync();
        _db = new EsDatabase();
        var (alpha, itemId) = _cloud.Seed(_db);
        _itemId = itemId;
        _scope = _db.Scope(alpha, UserRole.User);
        _online = MicrosoftCloudStandInTests.Online(_scope, alpha);
        var context = Context;
        var packageId = context.ServiceItems.Single(i => i.ItemID == itemId).PackageID!.Value;
        _provider = ServiceProxyFactory.GetPackageServiceProxy<MicrosoftOnlineServicesProxy>(context, packageId, ResourceGroups.MicrosoftOnlineServices);
        _settings = new OrganizationO365Settings { TenantId = Guid.Parse(_cloud._tenantId) };
    }

    public async Task DisposeAsync()
    {
        _scope.Dispose();
        _db.Dispose();
        await _cloud.DisposeAsync();
    }

    private EnterpriseServerContext Context => _scope.ServiceProvider.GetRequiredService<EnterpriseServerContext>();

    private string Group(string name) => _provider.CreateO365SecurityGroupIfNotExists(_settings, name, name, name.ToLowerInvariant());

    private MicrosoftCloud.Api.Tenant Tenant => _cloud._cloud.Services.GetRequiredService<MicrosoftCloud.Api.Tenant>();

    /// <summary>The stand-in's collection as it holds it now (read under its lock; the provider sends some deletes without waiting).</summary>
    private List<System.Text.Json.Nodes.JsonObject> Collection(string name) =>
        Tenant.Locked(() => Tenant.Collection(name).OfType<System.Text.Json.Nodes.JsonObject>().Select(o => o.DeepClone().AsObject()).ToList());

    [Fact]
    public async Task Autopilot_devices_are_imported_a_profile_is_assigned_and_a_panel_device_s_registration_is_read_and_deleted()
    {
        var sn1 = _provider.AddAutopilotImportedDevice(_settings, new AutopilotImportedDevice { SerialNumber = "SN-100", HardwareIdentifier = [1, 2, 3], GroupTag = "Sales" });
        _provider.AddAutopilotImportedDevice(_settings, new AutopilotImportedDevice { SerialNumber = "SN-200", HardwareIdentifier = [4, 5, 6] });
        var again = _provider.AddAutopilotImportedDevice(_settings, new AutopilotImportedDevice { SerialNumber = "SN-100", HardwareIdentifier = [1, 2, 3] });
        Assert.Equal(AutopilotDeviceImportStatus.Complete, _provider.GetAutopilotImportedDevice(_settings, sn1.Id).DeviceImportStatus);
        Assert.Equal(AutopilotDeviceImportStatus.Error, _provider.GetAutopilotImportedDevice(_settings, again.Id).DeviceImportStatus);

        var kiosk = _provider.CreateWindowsAutopilotProfile(_settings, new IntuneWindowsAutopilotProfile { DisplayName = "Kiosk", Description = "Shared kiosks", Locale = "en-US" });
        _provider.CreateWindowsAutopilotProfile(_settings, new IntuneWindowsAutopilotProfile { DisplayName = "Office", Description = "Office laptops", Locale = "en-US" });
        var kiosks = Group("Kiosks");
        _provider.CreateWindowsAutopilotProfileAssignment(_settings, kiosk.Id, new IntuneWindowsAutopilotProfileAssignment
            { Target = new IntuneWindowsAutopilotProfileAssignmentTarget { Type = "#microsoft.graph.groupAssignmentTarget", GroupId = kiosks } });
        var profiles = await _online.GetWindowsAutopilotProfilesAsync(_itemId, true);
        Assert.Equal(new[] { "Kiosk", "Office" }, profiles.Select(p => p.DisplayName).Order());
        Assert.Equal(kiosks, profiles.Single(p => p.DisplayName == "Kiosk").Assignments.Single().Target.GroupId);

        var identity = Collection("deviceManagement/windowsAutopilotDeviceIdentities").Single(i => (string?)i["serialNumber"] == "SN-200");
        var device = new DeviceEntity { Guid = Guid.NewGuid(), Name = "PC-200", FriendlyName = "", ApiKey = "", Settings = "", IoTName = "", ExclusionReason = "",
            AzureAdMigrationStatusDescription = "", PrimaryUserPrincipalName = "", ItemID = _itemId, LastHeartbeat = DateTime.UtcNow };
        Context.Add(device);
        Context.SaveChanges();
        Context.Add(new DeviceInfoEntity { Id = device.ID, Guid = device.Guid, Info = "{}", AgentVersion = "", AzureAdId = Guid.Parse((string)identity["azureActiveDirectoryDeviceId"]!),
            WindowsAutopilotId = Guid.Parse((string)identity["id"]!) });
        Context.SaveChanges();
        Assert.Equal("Registered", await _online.SyncDeviceWithWindowsAutopilotAsync(device.Guid, _itemId));
        await _online.DeleteAutopilotDeviceAsync(device.Guid);
        Assert.Equal("NotRegistered", await _online.SyncDeviceWithWindowsAutopilotAsync(device.Guid, _itemId));
        Assert.Equal(new[] { "SN-100" }, Collection("deviceManagement/windowsAutopilotDeviceIdentities").Select(i => (string?)i["serialNumber"]));
    }

    [Fact]
    public void Managed_devices_are_listed_and_one_is_made_a_company_device()
    {
        var tenant = Tenant;
        tenant.Locked(() =>
        {
            foreach (var (name, owner) in new[] { ("PC-1", "personal"), ("PC-2", "company") })
                tenant.Collection("deviceManagement/managedDevices").Add(new System.Text.Json.Nodes.JsonObject
                {
                    ["id"] = Guid.NewGuid().ToString(), ["deviceName"] = name, ["complianceState"] = "compliant", ["managedDeviceOwnerType"] = owner,
                    ["userPrincipalName"] = "ann@acme.onmicrosoft.com", ["azureADDeviceId"] = Guid.NewGuid().ToString(), ["lastSyncDateTime"] = "2026-12-01T08:00:00Z",
                });
            return 0;
        });

        var devices = _provider.GetAllManagedDevices(_settings);
        Assert.Equal(new[] { "PC-1", "PC-2" }, devices.Select(d => d.DisplayName).Order());
        var pc1 = devices.Single(d => d.DisplayName == "PC-1");
        Assert.Equal(AadManagedDeviceOwnerType.Personal, pc1.OwnerType);

        _provider.UpdateManagedDeviceOwnerType(_settings, pc1.Id, AadManagedDeviceOwnerType.Company);
        Assert.All(_provider.GetAllManagedDevices(_settings), d => Assert.Equal(AadManagedDeviceOwnerType.Company, d.OwnerType));
    }

    private static IntuneDevicesProfile Policy(string name, string value) => new()
    {
        Name = name, Platforms = "windows10", Technologies = "mdm",
        Settings = [new IntuneDeviceProfileSetting { Id = "0", SettingInstance = new IntuneSettingInstance { SettingDefinitionId = "device_vendor_msft_policy_config_camera_allowcamera",
            SettingType = "simple", SimpleSettingValue = new IntuneSimpleSettingValue { Value = value } } }],
    };

    [Fact]
    public async Task Configuration_policies_are_made_changed_assigned_and_deleted()
    {
        _provider.SetIntuneDevicesProfile(_settings, Policy("Camera", "1"));
        _provider.SetIntuneDevicesProfile(_settings, Policy("Camera off", "0"));
        _provider.SetIntuneDevicesProfile(_settings, Policy("Camera", "0"));
        var listed = await _online.GetIntuneDevicesProfilesAsync(_itemId);
        Assert.Equal(new[] { "Camera", "Camera off" }, listed.Select(p => p.Name).Order());
        Assert.Equal("0", listed.Single(p => p.Name == "Camera").Settings.Single().SettingInstance.SimpleSettingValue.Value);

        var staff = Group("Staff");
        _provider.AssignIntuneDevicesProfile(_settings, "Camera", "Staff");
        Assert.Equal(staff, (string?)Collection("deviceManagement/configurationPolicies").Single(p => (string?)p["name"] == "Camera")["assignments"]![0]!["target"]!["groupId"]);

        _provider.DeleteIntuneDevicesProfile(_settings, "Camera off");
        await Eventually(() => Collection("deviceManagement/configurationPolicies").Count() == 1);
    }

    [Fact]
    public async Task Compliance_policies_are_made_changed_assigned_and_deleted()
    {
        foreach (var (name, length) in new[] { ("Laptops", "8"), ("Desktops", "6"), ("Laptops", "12") })
            _provider.SetIntuneComplianceProfile(_settings, new IntuneComplianceProfile { Name = name, Platform = IntuneComplianceProfilePlatform.Windows,
                Settings = [new IntuneComplianceProfileSetting { Id = "passwordMinimumLength", Platform = IntuneComplianceProfilePlatform.Windows, Value = length }] });
        var policies = Collection("deviceManagement/deviceCompliancePolicies");
        Assert.Equal(new[] { "Desktops", "Laptops" }, policies.Select(p => (string?)p["displayName"]).Order());
        Assert.Equal("12", policies.Single(p => (string?)p["displayName"] == "Laptops")["passwordMinimumLength"]!.ToString());

        var staff = Group("Staff");
        _provider.AssignIntuneComplianceProfile(_settings, "Laptops", "Staff");
        Assert.Equal(staff, (string?)Collection("deviceManagement/deviceCompliancePolicies").Single(p => (string?)p["displayName"] == "Laptops")["assignments"]![0]!["target"]!["groupId"]);

        _provider.DeleteIntuneComplianceProfile(_settings, "Desktops");
        await Eventually(() => Collection("deviceManagement/deviceCompliancePolicies").Count() == 1);
    }

    [Fact]
    public void Feature_update_profiles_are_made_changed_assigned_and_deleted()
    {
        var w11 = _provider.SetWindowsFeatureUpdateProfile(_settings, new WindowsFeatureUpdateProfile { Name = "Windows 11", FeatureUpdateVersion = "Windows 11, version 23H2" });
        var w10 = _provider.SetWindowsFeatureUpdateProfile(_settings, new WindowsFeatureUpdateProfile { Name = "Windows 10", FeatureUpdateVersion = "Windows 10, version 22H2" });
        Assert.Equal(w11, _provider.SetWindowsFeatureUpdateProfile(_settings, new WindowsFeatureUpdateProfile { Name = "Windows 11", FeatureUpdateVersion = "Windows 11, version 24H2" }));
        Assert.Equal("Windows 11, version 24H2", (string?)Collection("deviceManagement/windowsFeatureUpdateProfiles").Single(p => (string?)p["id"] == w11)["featureUpdateVersion"]);

        var staff = Group("Staff");
        _provider.AssignWindowsFeatureUpdateProfile(_settings, w11, staff);
        Assert.Equal(staff, (string?)Collection("deviceManagement/windowsFeatureUpdateProfiles").Single(p => (string?)p["id"] == w11)["assignments"]![0]!["target"]!["groupId"]);

        _provider.DeleteWindowsFeatureUpdateProfile(_settings, w10);
        Assert.Equal(new[] { w11 }, Collection("deviceManagement/windowsFeatureUpdateProfiles").Select(p => (string?)p["id"]));
    }

    [Fact]
    public async Task An_organization_s_Microsoft_365_apps_are_deployed_to_its_tenant_changed_and_removed()
    {
        foreach (var name in new[] { "Office", "Office (shared)" })
            await _online.CreateIntuneAppAsync(new IntuneApp { Name = name, OrgItemId = _itemId, Publisher = "Microsoft", Config = new IntuneMicrosoft365AppConfig() });
        await _online.SyncIntuneAppsAsync(_itemId, false);
        Assert.Equal(new[] { "Office", "Office (shared)" }, Collection("deviceAppManagement/mobileApps").Select(a => (string?)a["displayName"]).Order());

        var groups = Collection("groups").ToDictionary(g => (string)g["id"]!, g => (string?)g["displayName"]);
        Assert.Equal(new[] { "available: Intune App - Office - Company Portal", "required: Intune App - Office - Required" },
            Collection("deviceAppManagement/mobileApps").Single(a => (string?)a["displayName"] == "Office")["assignments"]!.AsArray()
                .Select(a => $"{a!["intent"]}: {groups[(string)a["target"]!["groupId"]!]}").Order());

        var shared = (await _online.GetIntuneAppsAsync(_itemId)).Single(a => a.Name == "Office (shared)");
        shared.Description = "For the front desk";
        await _online.UpdateIntuneAppAsync(shared);
        await _online.SyncIntuneAppsAsync(_itemId, true);
        Assert.Equal("For the front desk", (string?)Collection("deviceAppManagement/mobileApps").Single(a => (string?)a["displayName"] == "Office (shared)")["description"]);

        await _online.DeleteIntuneAppAsync(_itemId, shared.Id);
        Assert.Equal(new[] { "Office" }, Collection("deviceAppManagement/mobileApps").Select(a => (string?)a["displayName"]));
    }

    [Fact]
    public async Task A_device_template_s_Intune_settings_and_compliance_become_its_policies_and_leave_the_tenant_when_turned_off()
    {
        var length = new IntuneComplianceSettingEntity { Name = "passwordMinimumLength", DisplayName = "Minimum password length", ControlType = "textbox",
            Category = "Password", AvailableValues = "", DependsOnSetting = "", DependsOnValue = "" };
        Context.Add(length);
        Context.SaveChanges();
        var template = new WinAgentSettings { Type = WinAgentSettingsType.Workstation, ItemId = _itemId, Name = "Laptops" };
        template[WinAgentSettingsKey.IntuneSettings].Set(new DeviceIntuneSettings { IntuneProfileEnabled = true,
            ToggleSettings = new() { ["device_vendor_msft_policy_config_camera_allowcamera"] = false } });
        template[WinAgentSettingsKey.IntuneCompliance].Set(new IntuneComplianceDeviceTemplate { IntuneComplianceProfileEnabled = true,
            Platform = IntuneComplianceProfilePlatform.Windows, Settings = [new IntuneComplianceProfileSettingItem { SettingId = length.Id, SettingValue = "10" }] });
        var agent = _scope.ServiceProvider.GetRequiredService<TalleRex.EnterpriseServer.Code.WindowsAgent.IWindowsAgentController>();
        template.Id = agent.CreateOrUpdateWinAgentSettings(template);

        await _online.SyncIntuneDevicesTemplateSettingsAsync(_itemId, template.Id);
        await _online.SyncIntuneComplianceTemplateSettingsAsync(_itemId, template.Id);
        var policy = Collection("deviceManagement/configurationPolicies").Single();
        Assert.Equal("Laptops", (string?)policy["name"]);
        Assert.Equal("device_vendor_msft_policy_config_camera_allowcamera_0", (string?)policy["settings"]![0]!["settingInstance"]!["choiceSettingValue"]!["value"]);
        Assert.Equal("10", Collection("deviceManagement/deviceCompliancePolicies").Single(p => (string?)p["displayName"] == "Laptops")["passwordMinimumLength"]!.ToString());

        template[WinAgentSettingsKey.IntuneSettings].Set(new DeviceIntuneSettings { IntuneProfileEnabled = false });
        agent.CreateOrUpdateWinAgentSettings(template);
        await _online.SyncIntuneDevicesTemplateSettingsAsync(_itemId, template.Id);
        await Eventually(() => Collection("deviceManagement/configurationPolicies").Count == 0);
    }

    [Fact]
    public async Task The_devices_group_sync_of_a_Windows_Update_for_Business_template_sets_its_update_ring_keeps_its_id_and_assigns_it_to_the_group()
    {
        var template = new WinAgentSettings { Type = WinAgentSettingsType.Workstation, ItemId = _itemId, Name = "Laptops" };
        template[WinAgentSettingsKey.CloudUpdateMode].IntValue = (int)CloudUpdateModeEnum.WindowsUpdateForBusiness;
        template[WinAgentSettingsKey.CloudUpdateSettings].Set(new CloudUpdateSettings { QualityUpdatesDeferralPeriodInDays = 7, ActiveHoursStart = 8 });
        template.Id = _scope.ServiceProvider.GetRequiredService<TalleRex.EnterpriseServer.Code.WindowsAgent.IWindowsAgentController>().CreateOrUpdateWinAgentSettings(template);
        var packageId = Context.ServiceItems.Single(i => i.ItemID == _itemId).PackageID!.Value;
        var alpha = Context.Packages.Single(p => p.PackageID == packageId).UserID;
        using var run = new ScheduledTaskRun(_db);
        var values = new Dictionary<string, string> { [ScheduleTaskParamters.AzureDevicesGroupSyncTask.OrganizationId] = "acme" };

        await run.Run(packageId, ScheduleTaskParamters.AzureDevicesGroupSyncTask.ScheduleTaskId, values, alpha, UserRole.User);
        await run.Run(packageId, ScheduleTaskParamters.AzureDevicesGroupSyncTask.ScheduleTaskId, values, alpha, UserRole.User);

        var ring = Collection("deviceManagement/deviceConfigurations").Single();
        Assert.Equal((7, "08:00:00"), ((int)ring["qualityUpdatesDeferralPeriodInDays"]!, (string?)ring["activeHoursStart"]));
        Assert.Equal((string?)Collection("groups").Single(g => (string?)g["displayName"] == "acme Laptops Devices")["id"], (string?)ring["assignments"]![0]!["target"]!["groupId"]);
        Assert.Equal((string?)ring["id"], Context.WinAgentSettingsValues.Single(v => v.SettingId == template.Id && v.Key.Name == nameof(WinAgentSettingsKey.AzureWindowsUpdateRingObjectId)).Value);
    }

    private static AadConditionalAccessPolicy Mfa(string name) => new()
    {
        DisplayName = name, State = AadConditionalAccessPolicyState.enabled, GrantControlsOperator = "OR", BuiltInControls = [AadConditionalAccessGrantControl.mfa],
        IncludeApplications = ["All"], IncludeUsers = ["All"], ClientAppTypes = ["all"],
    };

    [Fact]
    public async Task Conditional_access_policies_are_made_listed_changed_and_deleted_and_one_without_a_name_is_refused()
    {
        _provider.AddConditionalAccessPolicy(_settings, Mfa("Require MFA"));
        _provider.AddConditionalAccessPolicy(_settings, Mfa("Require MFA for admins"));
        var refused = Assert.ThrowsAny<Exception>(() => _provider.AddConditionalAccessPolicy(_settings, Mfa("")));
        Assert.Contains("displayName", refused.ToString());

        var policies = await _online.GetAllConditionalAccessPoliciesAsync(_itemId);
        Assert.Equal(new[] { "Require MFA", "Require MFA for admins" }, policies.Select(p => p.DisplayName).Order());
        var mfa = policies.Single(p => p.DisplayName == "Require MFA");
        await _online.ExcludeUserFromConditionalAccessPolicyAsync(_itemId, mfa.Id, _cloud._ann);
        Assert.Equal(new[] { _cloud._ann }, (await _online.GetAllConditionalAccessPoliciesAsync(_itemId)).Single(p => p.Id == mfa.Id).ExcludeUsers);

        _provider.DeleteConditionalAccessPolicy(_settings, mfa.Id);
        Assert.Equal(new[] { "Require MFA for admins" }, (await _online.GetAllConditionalAccessPoliciesAsync(_itemId)).Select(p => p.DisplayName));
    }

    /// <summary>The provider sends some deletes without waiting for them.</summary>
    private static async Task Eventually(Func<bool> done)
    {
        for (var i = 0; i < 50 && !done(); i++)
            await Task.Delay(100);
        Assert.True(done());
    }
}
