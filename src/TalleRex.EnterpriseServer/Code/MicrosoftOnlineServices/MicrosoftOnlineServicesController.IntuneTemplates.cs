using TalleRex.EnterpriseServer.Base;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices;
using TalleRex.EnterpriseServer.Base.o365.MSCloudAgreement;
using System.Threading.Tasks;
using System;
using TalleRex.EnterpriseServer.Controllers;
using TalleRex.EnterpriseServer.Code;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;
using TalleRex.EnterpriseServer.Base.Azure;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.AzureInformationProtection;
using TalleRex.EnterpriseServer.Base.Common;
using TalleRex.Providers.Base.ResultObjects;
using TalleRex.EnterpriseServer.Models;
using System.Linq;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Office365;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureStorageAccounts;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureCost;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Sql;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DefenderForCloud;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Databases;
using TalleRex.Providers.Base.MicrosoftOnlineServices.ActivityLog;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Compute;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DataProtection;
using TalleRex.Providers.Base.MicrosoftOnlineServices.LogAnalytics;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Network;
using TalleRex.Providers.Base.MicrosoftOnlineServices.RecoveryServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.ResourceManagement;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AiServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AuditLog;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Copilot;
using TalleRex.Providers.Base.MicrosoftOnlineServices.KeyVault;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SharePointOnline;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Web;
using System.Collections.Generic;
using TalleRex.EnterpriseServer.Base.Intune;
using TalleRex.EnterpriseServer.Base.Packages;
using TalleRex.Providers.Base.DNS;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzurePlanSubscriptions;
using TalleRex.Providers.Base.MicrosoftOnlineServices.CustomerSnapshotReport;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EDiscovery;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SensitivityLabels;
using TalleRex.EnterpriseServer.Base.o365;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.Providers.Base.MicrosoftOnlineServices.ServicesHealth;
using global::System.Data;
using RiskyUser = TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.RiskyUser;
using RiskStatusFilter = TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.RiskStatusFilter;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SecurityCenter;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.EntraRolesPim;

using System.Text.Json;
using System.Text.Json.Nodes;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// The panel's Intune device and compliance templates: written into an organization's tenant as its policies, or
/// exported as a Settings Catalog policy file (the JSON that Intune's import takes).
/// </summary>
public partial class MicrosoftOnlineServicesController
{
    private const string SettingsCatalogSetting = "#microsoft.graph.deviceManagementConfigurationSetting";

    /// <summary>
    /// Writes the device template's Intune settings (the organization's device settings profile that the devices page saves,
    /// whose id the portal sends) into the tenant as a Settings Catalog policy named after it, assigned to the template's
    /// devices group when its assignment is on (off, the assignment is removed); with its profile off, the policy leaves the tenant.
    /// </summary>
    public Task SyncIntuneDevicesTemplateSettings(int orgItemId, int templateId)
    {
        var (t, template) = MsoTemplateOf(orgItemId, templateId);
        var intune = MsoTemplateValue<DeviceIntuneSettings>(templateId, nameof(WinAgentSettingsKey.IntuneSettings)) ?? new DeviceIntuneSettings();
        var instances = IntuneInstancesOf(intune);
        var ids = instances.Select(i => i.SettingDefinitionId).ToList();
        var catalog = _db.IntuneSettingsCatalog.AsNoTracking().Where(c => ids.Contains(c.SettingId) && !c.Deleted).ToList()
            .GroupBy(c => c.SettingId).ToDictionary(g => g.Key, g => g.First());
        var profile = new IntuneDevicesProfile
        {
            Name = template.Name, Platforms = IntunePlatformName(IntuneSettingsPlatformType.Windows), Technologies = "mdm",
            Settings = instances.Select(i => new IntuneDeviceProfileSetting { Id = i.SettingDefinitionId, SettingInstance = IntuneProviderForm(i, catalog.GetValueOrDefault(i.SettingDefinitionId)) }).ToList(),
        };
        MsoInTask("SYNC_DEVICE_TEMPLATE", template.Name, () =>
        {
            if (!intune.IntuneProfileEnabled)
            {
                t.Proxy.DeleteIntuneDevicesProfile(t.Settings, template.Name);
                return;
            }
            t.Proxy.SetIntuneDevicesProfile(t.Settings, profile);
            if (intune.IntuneAssignmentEnabled)
                t.Proxy.AssignIntuneDevicesProfile(t.Settings, template.Name, MsoDevicesGroupName(t, template));
            else
                t.Proxy.RemoveIntuneDevicesProfileAssignment(t.Settings, template.Name, MsoDevicesGroupName(t, template));
        });
        return Task.CompletedTask;
    }

    /// <summary>
    /// Writes the device template's compliance settings into the tenant as a compliance policy named after it, assigned to
    /// the template's devices group when its assignment is on (off, removed); with its compliance profile off, the policy leaves the tenant.
    /// </summary>
    public Task SyncIntuneComplianceTemplateSettings(int orgItemId, int templateId)
    {
        var (t, template) = MsoTemplateOf(orgItemId, templateId);
        var compliance = MsoTemplateValue<IntuneComplianceDeviceTemplate>(templateId, nameof(WinAgentSettingsKey.IntuneCompliance)) ?? new IntuneComplianceDeviceTemplate();
        var platform = compliance.Platform ?? IntuneComplianceProfilePlatform.Windows;
        var ids = (compliance.Settings ?? []).Select(s => s.SettingId).ToList();
        var known = _db.IntuneComplianceSetting.AsNoTracking().Where(s => ids.Contains(s.Id)).ToDictionary(s => s.Id);
        var profile = new IntuneComplianceProfile
        {
            Name = template.Name, Platform = platform,
            Settings = (compliance.Settings ?? []).Where(s => known.ContainsKey(s.SettingId)).Select(s => new IntuneComplianceProfileSetting
                { Id = known[s.SettingId].Name, Platform = platform, ControlType = known[s.SettingId].ControlType, Value = s.SettingValue }).ToArray(),
        };
        MsoInTask("SYNC_COMPLIANCE_TEMPLATE", template.Name, () =>
        {
            if (!compliance.IntuneComplianceProfileEnabled)
            {
                t.Proxy.DeleteIntuneComplianceProfile(t.Settings, template.Name);
                return;
            }
            t.Proxy.SetIntuneComplianceProfile(t.Settings, profile);
            if (compliance.IntuneComplianceAssignmentEnabled)
                t.Proxy.AssignIntuneComplianceProfile(t.Settings, template.Name, MsoDevicesGroupName(t, template));
            else
                t.Proxy.RemoveIntuneComplianceProfileAssignment(t.Settings, template.Name, MsoDevicesGroupName(t, template));
        });
        return Task.CompletedTask;
    }

    /// <summary>
    /// A setting in the form that the provider's policy write takes: its kind is the catalog definition's type (a choice's
    /// when the catalog doesn't hold it) and every value, a choice's option too, is in SimpleSettingValue.
    /// </summary>
    private static IntuneSettingInstance IntuneProviderForm(IntuneSettingInstance i, IntuneSettingsCatalogEntity? definition) => new()
    {
        SettingDefinitionId = i.SettingDefinitionId, RootDefinitionId = definition?.RootDefinitionId!,
        SettingType = definition?.SettingType ?? (i.ChoiceSettingValue != null ? "#microsoft.graph.deviceManagementConfigurationChoiceSettingDefinition" : null!),
        SimpleSettingValue = new IntuneSimpleSettingValue { Value = i.ChoiceSettingValue?.Value ?? i.SimpleSettingValue?.Value! },
    };

    /// <summary>A device template's own value of a setting (JSON, as the devices page saves it).</summary>
    private T? MsoTemplateValue<T>(int templateId, string key) where T : class =>
        _db.WinAgentSettingsValues.AsNoTracking().Where(v => v.SettingId == templateId && v.Key.Name == key).Select(v => v.Value).FirstOrDefault() is { Length: > 0 } json
            ? Newtonsoft.Json.JsonConvert.DeserializeObject<T>(json) : null;

    /// <summary>Device Intune settings by setting ID as Settings Catalog instances: switches and choices pick an option, texts are plain values.</summary>
    private static List<IntuneSettingInstance> IntuneInstancesOf(DeviceIntuneSettings settings)
    {
        var instances = new List<IntuneSettingInstance>();
        foreach (var (id, on) in settings.ToggleSettings ?? new Dictionary<string, bool>())
            instances.Add(IntuneChoice(id, null, $"{id}_{(on ? 1 : 0)}"));
        foreach (var (id, choice) in settings.SelectSettings ?? new Dictionary<string, int>())
            instances.Add(IntuneChoice(id, null, $"{id}_{choice}"));
        foreach (var (id, text) in settings.TextSettings ?? new Dictionary<string, string>())
            instances.Add(new IntuneSettingInstance { SettingDefinitionId = id, SettingType = "simple", SimpleSettingValue = new IntuneSimpleSettingValue { Value = text } });
        return instances;
    }

    /// <summary>The device's Intune settings (by setting ID: switches, choices and texts) as a Windows policy file.</summary>
    public Task<byte[]> ExportIntuneDevicesPolicyFromDeviceSettings(DeviceIntuneSettings settings)
    {
        ArgumentNullException.ThrowIfNull(settings);
        return Task.FromResult(IntunePolicyFile("Device settings", IntuneSettingsPlatformType.Windows, IntuneInstancesOf(settings)));
    }

    /// <summary>Template settings as a policy file; a setting with options is a choice (its value an option's ID), else a plain value.</summary>
    public Task<byte[]> ExportIntuneDevicesPolicy(IntuneDeviceTemplateSetting[] settings, IntuneSettingsPlatformType platform)
    {
        var instances = (settings ?? Array.Empty<IntuneDeviceTemplateSetting>()).Where(s => !string.IsNullOrEmpty(s.SettingId))
            .Select(s => IntuneSettingInstanceOf(s.SettingId, null, s.Options, null, s.Value)).ToList();
        return Task.FromResult(IntunePolicyFile("Device template", platform, instances));
    }

    private static IntuneSettingInstance IntuneSettingInstanceOf(string settingId, string? rootId, string? options, string? settingType, string? value)
    {
        var isChoice = string.Equals(settingType, "choice", StringComparison.OrdinalIgnoreCase)
            || (string.IsNullOrEmpty(settingType) && !string.IsNullOrWhiteSpace(options) && options.Trim() is not ("[]" or "null"));
        if (isChoice)
            return IntuneChoice(settingId, rootId, value != null && value.StartsWith(settingId, StringComparison.OrdinalIgnoreCase) ? value : $"{settingId}_{value}");
        return new IntuneSettingInstance
        {
            SettingDefinitionId = settingId, RootDefinitionId = rootId!, SettingType = "simple",
            SimpleSettingValue = new IntuneSimpleSettingValue { Value = value! },
        };
    }

    private static IntuneSettingInstance IntuneChoice(string settingId, string? rootId, string choice) => new()
    {
        SettingDefinitionId = settingId, RootDefinitionId = rootId!, SettingType = "choice",
        ChoiceSettingValue = new IntuneChoiceSettingValue { Value = choice },
    };

    private static string IntunePlatformName(IntuneSettingsPlatformType platform) => platform switch
    {
        IntuneSettingsPlatformType.Mac => "macOS",
        IntuneSettingsPlatformType.iOS => "iOS",
        IntuneSettingsPlatformType.Android => "android",
        _ => "windows10",
    };

    /// <summary>The Settings Catalog policy JSON that Intune imports, as UTF-8.</summary>
    private static byte[] IntunePolicyFile(string name, IntuneSettingsPlatformType platform, List<IntuneSettingInstance> instances)
    {
        var settings = new JsonArray();
        foreach (var i in instances)
        {
            var instance = new JsonObject { ["settingDefinitionId"] = i.SettingDefinitionId };
            if (i.ChoiceSettingValue != null)
            {
                instance["@odata.type"] = "#microsoft.graph.deviceManagementConfigurationChoiceSettingInstance";
                instance["choiceSettingValue"] = new JsonObject { ["value"] = i.ChoiceSettingValue.Value, ["children"] = new JsonArray() };
            }
            else
            {
                instance["@odata.type"] = "#microsoft.graph.deviceManagementConfigurationSimpleSettingInstance";
                instance["simpleSettingValue"] = new JsonObject
                {
                    ["@odata.type"] = int.TryParse(i.SimpleSettingValue?.Value, out _)
                        ? "#microsoft.graph.deviceManagementConfigurationIntegerSettingValue"
                        : "#microsoft.graph.deviceManagementConfigurationStringSettingValue",
                    ["value"] = i.SimpleSettingValue?.Value,
                };
            }
            settings.Add(new JsonObject { ["@odata.type"] = SettingsCatalogSetting, ["settingInstance"] = instance });
        }
        var policy = new JsonObject
        {
            ["name"] = name,
            ["description"] = "",
            ["platforms"] = IntunePlatformName(platform),
            ["technologies"] = "mdm",
            ["settings"] = settings,
        };
        return JsonSerializer.SerializeToUtf8Bytes(policy, new JsonSerializerOptions { WriteIndented = true });
    }
}
