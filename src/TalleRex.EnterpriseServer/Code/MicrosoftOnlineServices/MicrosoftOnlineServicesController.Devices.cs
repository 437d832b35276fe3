using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.EnterpriseServer.Base.PublicLinks;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Base.WindowsAgent.Base;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.DataCollectionRules;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EDiscovery;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// The organization's devices in its tenant (Autopilot, the Entra groups of a device template, data collection rule
/// associations) and the PST eDiscovery searches the panel queues for an account's archives.
/// </summary>
public partial class MicrosoftOnlineServicesController
{
    private const int EDiscoveryPending = 0;
    private const int EDiscoverySearching = 1;
    private const int EDiscoveryCompleted = 2;

    #region Autopilot and device groups

    /// <summary>Reads the device's Autopilot registration from the tenant and keeps it on the device's info.</summary>
    public Task<string> SyncDeviceWithWindowsAutopilot(Guid deviceGuid, int? orgItemId)
    {
        var (device, info) = MsoDevice(deviceGuid);
        var itemId = orgItemId ?? device.ItemID ?? throw new InvalidOperationException($"Device {deviceGuid} is in no organization.");
        if (device.ItemID != null && device.ItemID != itemId)
            throw new UnauthorizedAccessException($"Device {deviceGuid} is not in organization {itemId}.");
        var t = MsoTenantOf(itemId);
        string state;
        if (info?.AzureAdId == null)
            state = "NotEntraJoined";
        else
            state = t.Proxy.IsDeviceAutopilotRegistered(t.Settings, info.AzureAdId.Value.ToString()) ? "Registered" : "NotRegistered";
        if (info != null)
        {
            info.WindowsAutopilotState = state;
            _db.SaveChanges();
        }
        return Task.FromResult(state);
    }

    public Task DeleteAutopilotDevice(Guid deviceGuid)
    {
        var (device, info) = MsoDevice(deviceGuid);
        var autopilotId = info?.WindowsAutopilotId
            ?? throw new InvalidOperationException($"Device {deviceGuid} has no Autopilot registration.");
        var t = MsoTenantOf(device.ItemID ?? throw new InvalidOperationException($"Device {deviceGuid} is in no organization."));
        MsoInTask("DELETE_AUTOPILOT_DEVICE", device.Name ?? deviceGuid.ToString(),
            () => t.Proxy.DeleteAutopilotDevice(t.Settings, autopilotId.ToString()));
        info.WindowsAutopilotId = null;
        info.WindowsAutopilotState = "NotRegistered";
        _db.SaveChanges();
        return Task.CompletedTask;
    }

    /// <summary>Removes the Entra group of the template's devices.</summary>
    public Task DeleteDevicesGroup(int orgItemId, int templateId)
    {
        var (t, template) = MsoTemplateOf(orgItemId, templateId);
        MsoInTask("DELETE_DEVICES_GROUP", template.Name, () => MsoDeleteGroupNamed(t, MsoDevicesGroupName(t, template)));
        return Task.CompletedTask;
    }

    /// <summary>Removes every group the template made in the tenant (its devices' and Autopatch's).</summary>
    public Task DeleteDeviceProfileGroups(int orgItemId, int templateId)
    {
        var (t, template) = MsoTemplateOf(orgItemId, templateId);
        MsoInTask("DELETE_DEVICE_PROFILE_GROUPS", template.Name, () =>
        {
            MsoDeleteGroupNamed(t, MsoDevicesGroupName(t, template));
            MsoDeleteGroupNamed(t, MsoAutopatchGroupName(t, template));
        });
        return Task.CompletedTask;
    }

    /// <summary>Creates the Entra group of the template's devices and puts the organization's devices of it in.</summary>
    public Task CreateDevicesGroup(int orgItemId, int templateId)
    {
        var (t, template) = MsoTemplateOf(orgItemId, templateId);
        var name = MsoDevicesGroupName(t, template);
        var deviceIds = MsoTemplateDeviceIds(orgItemId, templateId);
        var ring = MsoUpdateRingOf(t, template);
        MsoInTask("CREATE_DEVICES_GROUP", template.Name, () =>
        {
            var groupId = t.Proxy.CreateO365SecurityGroupIfNotExists(t.Settings, name, $"Devices of the template {template.Name}", MsoMailNickname(name));
            if (deviceIds.Length > 0)
                t.Proxy.SetGroupDevices(t.Settings, name, deviceIds);
            if (ring == null)
                return;
            ring.Id = t.Proxy.SetWindowsUpdateRing(t.Settings, ring);
            MsoSetTemplateValue(template.Id, nameof(WinAgentSettingsKey.AzureWindowsUpdateRingObjectId), ring.Id);
            t.Proxy.AssignWindowsUpdateRing(t.Settings, ring.Id, groupId);
        });
        return Task.CompletedTask;
    }

    /// <summary>
    /// The Windows Update for Business ring of a template whose cloud update mode (its own or its parent's) updates through
    /// one, from its Cloud Update tab's values, with the ring's id kept from an earlier sync; null for other modes.
    /// </summary>
    private WindowsUpdateRing? MsoUpdateRingOf(MsoTenant t, WinAgentSettingsEntity template)
    {
        string? Own(int? id, string key) => MsoTemplateValue(_db, id, key);
        if (MsoCloudUpdateMode(_db, template.Id, template.ParentId) is not (CloudUpdateModeEnum.WindowsUpdateForBusiness or CloudUpdateModeEnum.MicrosoftToWufb
            or CloudUpdateModeEnum.WufbDrivenWsus or CloudUpdateModeEnum.UpdateRing))
            return null;
        var s = (Own(template.Id, nameof(WinAgentSettingsKey.CloudUpdateSettings)) ?? Own(template.ParentId, nameof(WinAgentSettingsKey.CloudUpdateSettings))) is { } json
            ? Newtonsoft.Json.JsonConvert.DeserializeObject<CloudUpdateSettings>(json)! : new CloudUpdateSettings();
        return new WindowsUpdateRing
        {
            Id = Own(template.Id, nameof(WinAgentSettingsKey.AzureWindowsUpdateRingObjectId))!, Name = $"{t.Org.OrganizationId} {template.Name} Update Ring",
            QualityUpdatesDeferralPeriodInDays = s.QualityUpdatesDeferralPeriodInDays, FeatureUpdatesDeferralPeriodInDays = s.FeatureUpdatesDeferralPeriodInDays,
            QualityUpdatesPaused = s.QualityUpdatesPaused, FeatureUpdatesPaused = s.FeatureUpdatesPaused,
            AutomaticUpdateMode = (WindowsUpdateRingAutomaticUpdateMode)(s.AutomaticUpdateMode ?? WindowsUpdateRingAutomaticUpdateModeEnum.AutoInstallAndRebootAtScheduledTime),
            ActiveHoursStart = s.ActiveHoursStart is int start ? TimeSpan.FromHours(start) : null, ActiveHoursEnd = s.ActiveHoursEnd is int end ? TimeSpan.FromHours(end) : null,
            DeadlineForFeatureUpdatesInDays = s.DeadlineForFeatureUpdatesInDays, DeadlineForQualityUpdatesInDays = s.DeadlineForQualityUpdatesInDays,
            DeadlineGracePeriodInDays = s.DeadlineGracePeriodInDays,
        };
    }

    /// <summary>A device template's own value of the key, null when it sets none.</summary>
    private static string? MsoTemplateValue(EnterpriseServerContext db, int? id, string key) => id == null ? null : db.WinAgentSettingsValues.AsNoTracking()
        .Where(v => v.SettingId == id && v.Key.Name == key).Select(v => v.Value).FirstOrDefault() is { Length: > 0 } value ? value : null;

    /// <summary>A device template's cloud update mode, its own or else its parent's; null when neither sets one.</summary>
    internal static CloudUpdateModeEnum? MsoCloudUpdateMode(EnterpriseServerContext db, int templateId, int? parentId) =>
        Enum.TryParse<CloudUpdateModeEnum>(MsoTemplateValue(db, templateId, nameof(WinAgentSettingsKey.CloudUpdateMode))
            ?? MsoTemplateValue(db, parentId, nameof(WinAgentSettingsKey.CloudUpdateMode)), out var mode) ? mode : null;

    /// <summary>Keeps one value of a device template (the id of what the tenant made for it).</summary>
    private void MsoSetTemplateValue(int templateId, string keyName, string value)
    {
        var key = _db.WinAgentSettingsKeys.FirstOrDefault(k => k.Name == keyName) ?? _db.WinAgentSettingsKeys.Add(new WinAgentSettingsKeysEntity { Name = keyName }).Entity;
        var row = _db.WinAgentSettingsValues.FirstOrDefault(v => v.SettingId == templateId && v.Key.Name == keyName);
        if (row == null)
            _db.WinAgentSettingsValues.Add(new WinAgentSettingsValuesEntity { SettingId = templateId, Key = key, Value = value });
        else
            row.Value = value;
        _db.SaveChanges();
    }

    public Task EnableAutopatchDevicesGroup(int orgItemId, int templateId)
    {
        var (t, template) = MsoTemplateOf(orgItemId, templateId);
        var name = MsoAutopatchGroupName(t, template);
        var deviceIds = MsoTemplateDeviceIds(orgItemId, templateId);
        MsoInTask("ENABLE_AUTOPATCH_GROUP", template.Name, () =>
        {
            t.Proxy.CreateO365SecurityGroupIfNotExists(t.Settings, name, $"Windows Autopatch devices of the template {template.Name}", MsoMailNickname(name));
            if (deviceIds.Length > 0)
                t.Proxy.SetGroupDevices(t.Settings, name, deviceIds);
        });
        return Task.CompletedTask;
    }

    public Task DisableAutopatchDevicesGroup(int orgItemId, int templateId)
    {
        var (t, template) = MsoTemplateOf(orgItemId, templateId);
        MsoInTask("DISABLE_AUTOPATCH_GROUP", template.Name, () => MsoDeleteGroupNamed(t, MsoAutopatchGroupName(t, template)));
        return Task.CompletedTask;
    }

    /// <summary>Renames the template's groups in the tenant after the template was renamed.</summary>
    public Task RenameDevicesGroup(int orgItemId, string oldGroupName, string newGroupName, string templateName)
    {
        if (string.IsNullOrWhiteSpace(oldGroupName) || string.IsNullOrWhiteSpace(newGroupName))
            throw new ArgumentException("Both group names are required.");
        var t = MsoTenantOf(orgItemId);
        if (!string.Equals(oldGroupName, newGroupName, StringComparison.Ordinal))
            MsoInTask("RENAME_DEVICES_GROUP", templateName ?? newGroupName,
                () => t.Proxy.RenameDevicesGroup(t.Settings, oldGroupName, newGroupName));
        return Task.CompletedTask;
    }

    public IntuneWindowsAutopilotProfile[] GetWindowsAutopilotProfiles(int orgItemId, bool includeAssignments)
    {
        var t = MsoTenantOf(orgItemId);
        return t.Proxy.GetWindowsAutopilotProfiles(t.Settings, includeAssignments) ?? [];
    }

    private (DeviceEntity Device, DeviceInfoEntity? Info) MsoDevice(Guid deviceGuid)
    {
        var device = _db.Device.FirstOrDefault(d => d.Guid == deviceGuid && !d.Deleted)
            ?? throw new InvalidOperationException($"Device {deviceGuid} is not found.");
        if (device.ItemID != null)
            MsoOrganization(device.ItemID.Value);
        else if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException($"The signed-in user may not reach device {deviceGuid}.");
        return (device, _db.DeviceInfo.FirstOrDefault(i => i.Guid == deviceGuid));
    }

    /// <summary>The organization's tenant and one of its device templates (or an inherited one).</summary>
    private (MsoTenant Tenant, WinAgentSettingsEntity Template) MsoTemplateOf(int orgItemId, int templateId)
    {
        var t = MsoTenantOf(orgItemId);
        var template = _db.WinAgentSettings.FirstOrDefault(s => s.Id == templateId && (s.ItemId == null || s.ItemId == orgItemId))
            ?? throw new InvalidOperationException($"Device template {templateId} is not found in organization {orgItemId}.");
        return (t, template);
    }

    private static string MsoDevicesGroupName(MsoTenant t, WinAgentSettingsEntity template) =>
        $"{t.Org.OrganizationId} {template.Name} Devices";

    private static string MsoAutopatchGroupName(MsoTenant t, WinAgentSettingsEntity template) =>
        $"{t.Org.OrganizationId} {template.Name} Autopatch";

    /// <summary>Entra mail nicknames take letters, digits and a few marks only.</summary>
    private static string MsoMailNickname(string name)
    {
        var nick = new string(name.Where(c => char.IsAsciiLetterOrDigit(c) || c is '-' or '_' or '.').ToArray());
        return nick.Length == 0 ? "devices" : nick.Length > 64 ? nick[..64] : nick;
    }

    /// <summary>The Entra device IDs of the organization's devices under the template.</summary>
    private string[] MsoTemplateDeviceIds(int orgItemId, int templateId) =>
        (from d in _db.Device
         join i in _db.DeviceInfo on d.Guid equals i.Guid
         where d.ItemID == orgItemId && d.SettingId == templateId && !d.Deleted && i.AzureAdId != null
         select i.AzureAdId).ToList().Select(id => id!.Value.ToString()).Distinct().ToArray();

    private static void MsoDeleteGroupNamed(MsoTenant t, string name)
    {
        var group = (t.Proxy.GetAllO365Groups(t.Settings) ?? [])
            .FirstOrDefault(g => string.Equals(g.DisplayName, name, StringComparison.OrdinalIgnoreCase));
        if (group != null && !string.IsNullOrEmpty(group.AzureObjectId))
            t.Proxy.DeleteMicrosoft365Group(t.Settings, group.AzureObjectId);
    }

    #endregion

    #region Data collection rule associations

    /// <summary>
    /// Associates the device's machine with the data collection rule the panel keeps for its organization (the rule is
    /// named after the organization, beside its Azure subscription's first workspace).
    /// </summary>
    public Task<AssociateDataCollectionRuleResponse?> AssociateDataCollectionRule(Guid deviceGuid)
    {
        var (device, _) = MsoDevice(deviceGuid);
        if (device.ItemID == null || !_db.DataCollectionRules.Any(r => r.OrgItemId == device.ItemID))
            return Task.FromResult<AssociateDataCollectionRuleResponse?>(null);
        var t = MsoTenantOf(device.ItemID.Value);
        var subscriptionId = t.Settings.OrganizationAzureSettings?.SubscriptionsIds?.FirstOrDefault(s => !string.IsNullOrEmpty(s));
        if (subscriptionId == null)
            return Task.FromResult<AssociateDataCollectionRuleResponse?>(null);
        var workspace = (t.Proxy.GetAzureWorkspacesSimplify(t.Settings, subscriptionId) ?? []).FirstOrDefault();
        if (workspace == null)
            return Task.FromResult<AssociateDataCollectionRuleResponse?>(null);
        var rule = (t.Proxy.GetDataCollectionRules(t.Settings, workspace.GroupName, subscriptionId) ?? []).FirstOrDefault();
        if (rule == null)
            return Task.FromResult<AssociateDataCollectionRuleResponse?>(null);
        var response = MsoInTask("ASSOCIATE_DATA_COLLECTION_RULE", device.Name ?? deviceGuid.ToString(),
            () => t.Proxy.AssociateDataCollectionRule(t.Settings, new AssociateDataCollectionRuleRequest
            {
                AzureLocation = workspace.LocationName,
                RespurceGroupName = workspace.GroupName,
                RuleName = rule.Name,
            }, subscriptionId));
        return Task.FromResult<AssociateDataCollectionRuleResponse?>(response);
    }

    public Task RemoveDataCollectionRuleAssociation(Guid deviceGuid, string objectId)
    {
        var (device, _) = MsoDevice(deviceGuid);
        var t = MsoTenantOf(device.ItemID ?? throw new InvalidOperationException($"Device {deviceGuid} is in no organization."));
        var subscriptionId = t.Settings.OrganizationAzureSettings?.SubscriptionsIds?.FirstOrDefault(s => !string.IsNullOrEmpty(s))
            ?? throw new InvalidOperationException("The organization has no Azure subscription.");
        MsoInTask("REMOVE_DATA_COLLECTION_RULE_ASSOCIATION", device.Name ?? deviceGuid.ToString(),
            () => t.Proxy.RemoveDataCollectionRuleAssociation(t.Settings, objectId, subscriptionId));
        return Task.CompletedTask;
    }

    #endregion

    #region PST eDiscovery searches

    public bool IsEDiscoverySearchInProgress(int accountId)
    {
        var account = _db.ExchangeAccounts.FirstOrDefault(a => a.AccountID == accountId)
            ?? throw new InvalidOperationException($"Account {accountId} is not found.");
        MsoOrganization(account.ItemID);
        return _db.PstEDiscoverySearchRequests.Any(r => r.AccountId == accountId
            && (r.Status == EDiscoveryPending || r.Status == EDiscoverySearching));
    }

    /// <summary>
    /// Queues a search of the account's PST archives (the worker scans them one by one); one search at a time per
    /// account. Answers the request's ID.
    /// </summary>
    public int StartEDiscoverySearch(int packageId, int itemId, int accountId, int[] archiveIds, PstSearchFilters filters,
        string sendReportTo, int createdBy)
    {
        var org = MsoOrganization(itemId);
        if (org.PackageId != packageId)
            throw new UnauthorizedAccessException($"Organization {itemId} is not in space {packageId}.");
        if (!_db.ExchangeAccounts.Any(a => a.AccountID == accountId && a.ItemID == itemId))
            throw new InvalidOperationException($"Account {accountId} is not in organization {itemId}.");
        var ids = (archiveIds ?? []).Distinct().ToList();
        if (ids.Count == 0)
            throw new ArgumentException("Choose at least one archive.", nameof(archiveIds));
        if (IsEDiscoverySearchInProgress(accountId))
            throw new InvalidOperationException("A search of this account is already running.");
        var names = _db.ExchangeAccounts.Where(a => a.ItemID == itemId && ids.Contains(a.AccountID))
            .Select(a => a.SamAccountName ?? a.AccountName).ToList();
        if (names.Count != ids.Count)
            throw new InvalidOperationException("An archive is not in the organization.");
        var request = new PstEDiscoverySearchRequestsEntity
        {
            OrgItemId = itemId,
            AccountId = accountId,
            ArchiveIds = string.Join(",", names),
            Filters = global::System.Text.Json.JsonSerializer.Serialize(filters ?? new PstSearchFilters()),
            SendReportTo = (sendReportTo ?? "").Length > 500 ? sendReportTo![..500] : sendReportTo ?? "",
            Status = EDiscoveryPending,
            // The column takes no null: the worker writes the result's key when the search completes.
            ResultFileName = "",
            CreatedBy = createdBy,
            CreatedDate = DateTime.UtcNow,
        };
        _db.PstEDiscoverySearchRequests.Add(request);
        _db.SaveChanges();
        _taskManager.WriteInfo(MsoTaskSource, "START_EDISCOVERY_SEARCH", org.Name, $"RequestID={request.Id};AccountID={accountId}");
        return request.Id;
    }

    /// <summary>The result's file name behind a download link (anonymous: the link is the right).</summary>
    public string GetEDiscoverySearchResultFileName(string linkCode, string ipAddress) =>
        Path.GetFileName(MsoEDiscoveryResult(linkCode).ResultFileName);

    public byte[] GetEDiscoverySearchResultChunk(string linkCode, string ipAddress, long offset, int length)
    {
        if (offset < 0 || length <= 0)
            throw new ArgumentOutOfRangeException(nameof(offset), "The chunk's range is wrong.");
        var path = MsoEDiscoveryResult(linkCode).ResultFileName;
        if (!File.Exists(path))
            throw new FileNotFoundException("The search's result file is not on this server.", Path.GetFileName(path));
        using var file = File.OpenRead(path);
        if (offset >= file.Length)
            return [];
        file.Seek(offset, SeekOrigin.Begin);
        var buffer = new byte[(int)Math.Min(length, Math.Min(4 * 1024 * 1024, file.Length - offset))];
        var read = file.ReadAtLeast(buffer, buffer.Length, throwOnEndOfStream: false);
        return read == buffer.Length ? buffer : buffer[..read];
    }

    /// <summary>The completed search an unexpired eDiscovery download link names (its data holds the request ID).</summary>
    private PstEDiscoverySearchRequestsEntity MsoEDiscoveryResult(string linkCode)
    {
        if (string.IsNullOrWhiteSpace(linkCode))
            throw new ArgumentException("No link was given.", nameof(linkCode));
        var code = linkCode.Trim();
        var hash = PublicLinks.PublicLinksController.HashLink(code);
        var link = _db.PublicLinks.Where(l => l.LinkHash == hash && l.LinkType == (int)PublicLinkType.EDiscoveryDownload)
            .AsEnumerable()
            .FirstOrDefault(l => l.Link == code || (l.Link ?? "").EndsWith("/" + code, StringComparison.Ordinal))
            ?? throw new UnauthorizedAccessException("The link was not found.");
        if (link.ExpirationDate <= DateTimeOffset.UtcNow)
            throw new UnauthorizedAccessException("The link has expired.");
        var requestId = 0;
        if (!string.IsNullOrEmpty(link.DataJson))
        {
            using var json = global::System.Text.Json.JsonDocument.Parse(link.DataJson);
            foreach (var name in new[] { "RequestId", "requestId", "Id", "id" })
                if (json.RootElement.ValueKind == global::System.Text.Json.JsonValueKind.Object
                    && json.RootElement.TryGetProperty(name, out var value) && value.TryGetInt32(out requestId))
                    break;
        }
        var request = _db.PstEDiscoverySearchRequests.FirstOrDefault(r => r.Id == requestId)
            ?? throw new InvalidOperationException("The link names no search.");
        if (request.Status != EDiscoveryCompleted || string.IsNullOrEmpty(request.ResultFileName))
            throw new InvalidOperationException("The search has no result yet.");
        return request;
    }

    #endregion
}
