using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Microsoft.EntityFrameworkCore;
using TalleRex.EnterpriseServer.Base.MicrosoftOnlineServices.DefenderTriage;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Base.WindowsAgent;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.MicrosoftThreatProtectionApi;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

namespace TalleRex.EnterpriseServer.Code.Bot;

/// <summary>
/// The bot's reads of the organization's tenant through the Microsoft Online provider of its space: Defender incidents
/// (their alerts, investigations and devices come with them), Entra risk, Intune devices and the bot's Teams app.
/// The provider has no Defender for Endpoint calls for the hunting schema, indicators, files, IP statistics and
/// remediation, so those are refused with the reason once the organization is checked.
/// </summary>
public partial class BotController
{
    /// <summary>The tenant settings as the provider takes them, naming the organization they belong to.</summary>
    private OrganizationO365Settings TenantSettings(int itemId)
    {
        var settings = O365Settings(itemId) ?? new OrganizationO365Settings();
        if (settings.TenantId == null)
            throw new InvalidOperationException($"Organization {itemId} is not joined to a Microsoft 365 tenant.");
        settings.Customer ??= new OrganizationO365SettingsCustomer
        {
            OrganizationId = Db.ExchangeOrganizations.Where(o => o.ItemID == itemId).Select(o => o.OrganizationID).FirstOrDefault()
        };
        return settings;
    }

    private static NotSupportedException NoDefenderCall(string what) =>
        new($"The Microsoft Online provider has no Defender for Endpoint call for {what}.");

    private static bool Within(DateTime? value, DateTime? after, DateTime? before) =>
        (after == null || value >= after) && (before == null || value <= before);

    private static bool Matches(string value, string filter) =>
        string.IsNullOrWhiteSpace(filter) || string.Equals(value?.Trim(), filter.Trim(), StringComparison.OrdinalIgnoreCase);

    /// <summary>The organization's incidents since the date given (the provider counts back in whole days).</summary>
    private List<MicrosoftDefenderIncident> Incidents(int itemId, DateTime? createdAfter)
    {
        int? days = createdAfter == null ? null : Math.Max(1, (int)Math.Ceiling((DateTime.UtcNow - createdAfter.Value.ToUniversalTime()).TotalDays));
        var result = Proxy(itemId).GetMicrosoftDefenderIncidents(TenantSettings(itemId), days);
        if (result == null)
            return [];
        if (result.HasErrors)
            throw new InvalidOperationException($"Defender answered {(int)result.ErrorStatusCode}: {result.ErrorResponseContent}");
        return result.Incidents ?? [];
    }

    private static IEnumerable<MicrosoftDefenderIncidentAlert> Alerts(IEnumerable<MicrosoftDefenderIncident> incidents) =>
        incidents.SelectMany(i => i.Alerts ?? []);

    /// <summary>The alert ids of an incident, as its full JSON names them (the parsed alerts keep none).</summary>
    private static IEnumerable<string> AlertIds(MicrosoftDefenderIncident incident)
    {
        if (string.IsNullOrWhiteSpace(incident.FullJson))
            yield break;
        JsonDocument json;
        try { json = JsonDocument.Parse(incident.FullJson); }
        catch (JsonException) { yield break; }
        using (json)
        {
            if (!json.RootElement.TryGetProperty("alerts", out var alerts) || alerts.ValueKind != JsonValueKind.Array)
                yield break;
            foreach (var alert in alerts.EnumerateArray())
                if (alert.TryGetProperty("alertId", out var id) && id.ValueKind == JsonValueKind.String)
                    yield return id.GetString();
        }
    }

    public MicrosoftDefenderIncident GetMicrosoftDefenderIncident(int itemId, long incidentId) =>
        Proxy(itemId).GetMicrosoftDefenderIncidentById(TenantSettings(itemId), incidentId);

    public DefenderIncident GetDefenderIncident(int itemId, string incidentId)
    {
        if (!long.TryParse(incidentId?.Trim(), out var id))
            throw new ArgumentException($"\"{incidentId}\" is not a Defender incident id.");
        return GetMicrosoftDefenderIncident(itemId, id) == null ? null : new DefenderIncident();
    }

    /// <summary>The incidents that the filters keep are read (the page model carries none of them yet).</summary>
    public DefenderIncidentPage ListMicrosoftDefenderIncidents(int itemId, string status, string severity, string assignedTo, string classification,
        DateTime? createdAfter, DateTime? createdBefore, DateTime? updatedAfter, string cursor, int? top)
    {
        var kept = Incidents(itemId, createdAfter)
            .Where(i => Matches(i.Status?.Value, status) && Matches(i.Severity?.Value, severity) && Matches(i.AssignedTo, assignedTo)
                && Matches(i.Classification, classification) && Within(i.CreatedTime, createdAfter, createdBefore))
            .Take(top is > 0 ? top.Value : int.MaxValue).ToList();
        return new DefenderIncidentPage();
    }

    public DefenderAlertPage ListMicrosoftDefenderAlerts(int itemId, string incidentId, string status, string severity, string serviceSource,
        string classification, DateTime? createdAfter, DateTime? createdBefore, string cursor, int? top)
    {
        var incidents = Incidents(itemId, createdAfter)
            .Where(i => string.IsNullOrWhiteSpace(incidentId) || i.IncidentId.ToString() == incidentId.Trim())
            .Where(i => Matches(i.Severity?.Value, severity) && Matches(i.Classification, classification));
        var kept = Alerts(incidents).Where(a => Matches(a.Status?.Value, status) && Matches(a.ServiceSource, serviceSource)
            && Within(a.FirstActivity, createdAfter, createdBefore)).Take(top is > 0 ? top.Value : int.MaxValue).ToList();
        return new DefenderAlertPage();
    }

    public DefenderAlert GetMicrosoftDefenderAlert(int itemId, string alertId)
    {
        var id = (alertId ?? string.Empty).Trim();
        return Incidents(itemId, null).Any(i => AlertIds(i).Contains(id, StringComparer.OrdinalIgnoreCase)) ? new DefenderAlert() : null;
    }

    /// <summary>The query's answer as Defender's advanced hunting gives it (JSON).</summary>
    public string ExecuteDefenderHuntingQuery(int itemId, string query) =>
        Proxy(itemId).ExecuteDefenderHuntingQuery(TenantSettings(itemId), query);

    public DefenderHuntingSchema GetDefenderHuntingSchema(int itemId, string table)
    {
        OrgItem(itemId);
        throw NoDefenderCall("the advanced hunting schema");
    }

    /// <summary>The automated investigations that the incidents' alerts started.</summary>
    public DefenderInvestigationPage ListDefenderInvestigations(int itemId, string state, string machineId, string triggeringAlertId,
        DateTime? startedAfter, DateTime? startedBefore, string cursor, int? top)
    {
        var kept = Alerts(Incidents(itemId, startedAfter)).Where(a => a.InvestigationId != null && Matches(a.InvestigationState?.Value, state)
                && (string.IsNullOrWhiteSpace(machineId) || (a.Devices ?? []).Any(d => d.MdatpDeviceId == machineId.Trim()))
                && Within(a.FirstActivity, startedAfter, startedBefore))
            .Select(a => a.InvestigationId).Distinct().Take(top is > 0 ? top.Value : int.MaxValue).ToList();
        return new DefenderInvestigationPage();
    }

    public DefenderInvestigation GetDefenderInvestigation(int itemId, string investigationId) =>
        Alerts(Incidents(itemId, null)).Any(a => a.InvestigationId?.ToString() == investigationId?.Trim()) ? new DefenderInvestigation() : null;

    public DefenderRemediationActivityPage ListDefenderRemediationActivities(int itemId, string status, DateTime? createdAfter, DateTime? createdBefore, string cursor, int? top)
    {
        OrgItem(itemId);
        throw NoDefenderCall("remediation activities");
    }

    public DefenderIndicatorPage ListDefenderIndicators(int itemId, string indicatorType, string indicatorValue, string action, string severity, string title,
        DateTime? createdAfter, DateTime? createdBefore, string cursor, int? top)
    {
        OrgItem(itemId);
        throw NoDefenderCall("indicators");
    }

    public DefenderFileInfo GetDefenderFileInfo(int itemId, string hash, int? lookBackHours)
    {
        OrgItem(itemId);
        throw NoDefenderCall("file information");
    }

    public DefenderIpStatistics GetDefenderIpStatistics(int itemId, string ipAddress, int? lookBackHours)
    {
        OrgItem(itemId);
        throw NoDefenderCall("IP statistics");
    }

    public DefenderMachinesByIp FindDefenderMachinesByIp(int itemId, string ipAddress, DateTime timestampUtc)
    {
        OrgItem(itemId);
        throw NoDefenderCall("machines by IP address");
    }

    /// <summary>One entry for each device of the incidents' alerts whose name holds the text (or whose Defender id is it).</summary>
    public List<DefenderMachine> FindDefenderMachines(int itemId, string machine)
    {
        var text = (machine ?? string.Empty).Trim();
        return Alerts(Incidents(itemId, null)).SelectMany(a => a.Devices ?? [])
            .Where(d => text.Length == 0 || (d.DeviceDnsName ?? string.Empty).Contains(text, StringComparison.OrdinalIgnoreCase) || d.MdatpDeviceId == text)
            .Select(d => d.MdatpDeviceId ?? d.DeviceDnsName).Distinct().Select(_ => new DefenderMachine()).ToList();
    }

    public Task<RiskySignIn> GetRiskySignIn(int itemId, string signInId) =>
        Task.FromResult(_mso.GetRiskySignIns(itemId, null, null)?.FirstOrDefault(s => s.RequestId == signInId?.Trim()));

    /// <summary>By the Entra user's object id or sign-in name.</summary>
    public Task<RiskyUserModel> GetRiskyUser(int itemId, string userId)
    {
        var id = userId?.Trim();
        return Task.FromResult(_mso.GetRiskyUsers(itemId)?.FirstOrDefault(u => u.Id == id || string.Equals(u.UserPrincipalName, id, StringComparison.OrdinalIgnoreCase)));
    }

    public Task<RiskDetection> GetRiskyDetection(int itemId, string detectionId) =>
        Task.FromResult(_mso.GetRiskDetections(itemId, null)?.FirstOrDefault(d => d.Id == detectionId?.Trim()));

    // Teams app

    /// <summary>The bot's Teams app: the manifest id of the bot policy that binds the organization's owner.</summary>
    private string AppManifestId(int itemId) => BotPolicy(OrgOwner(itemId))[UserSettings.BOT_POLICY_APP_MANIFEST_ID];

    /// <summary>Not installed while the organization has no tenant or the bot policy no app; else as the tenant answers.</summary>
    public TeamsAppInstallationStatus GetBotInstalledVersionInfo(int itemId)
    {
        OrgItem(itemId);
        var manifestId = AppManifestId(itemId);
        var tenantId = O365Settings(itemId)?.TenantId;
        if (tenantId == null || string.IsNullOrWhiteSpace(manifestId))
            return new TeamsAppInstallationStatus { IsInstalled = false };
        return Proxy(itemId).GetTeamsAppInstallationStatus(tenantId.ToString(), manifestId)
            ?? new TeamsAppInstallationStatus { IsInstalled = false };
    }

    private (string TenantId, string ManifestId, List<string> Users) TeamsAppTarget(int itemId)
    {
        var tenantId = TenantSettings(itemId).TenantId!.Value.ToString();
        var manifestId = AppManifestId(itemId);
        if (string.IsNullOrWhiteSpace(manifestId))
            throw new InvalidOperationException("The bot policy holds no Teams app package.");
        var users = Db.ExchangeAccounts.AsNoTracking().Where(a => a.ItemID == itemId && a.AzureObjectId != null && a.AzureObjectId != ""
                && (a.AccountType == (int)ExchangeAccountType.User || a.AccountType == (int)ExchangeAccountType.Mailbox))
            .Select(a => a.AzureObjectId).ToList();
        return (tenantId, manifestId, users);
    }

    /// <summary>The app is added for each of the organization's users with an Entra object; failures are logged and counted.</summary>
    public Task AddTeamsAppForOrganizationUsers(int itemId)
    {
        var (tenantId, manifestId, users) = TeamsAppTarget(itemId);
        var proxy = Proxy(itemId);
        // A user's app is installed by its id in the tenant's catalogue, not by the manifest's (external) id.
        var appId = proxy.GetTeamsAppInstallationStatus(tenantId, manifestId) is { IsInstalled: true } app ? app.InternalAppId
            : throw new InvalidOperationException("The bot's Teams app is not in the tenant's app catalogue.");
        var failed = users.Count(user => proxy.AddTeamsAppForUser(tenantId, user, appId) is { IsSuccess: false });
        _taskManager.WriteInfo(TaskSource, "ADD_TEAMS_APP", itemId.ToString(), $"Users={users.Count}; Failed={failed}");
        if (failed > 0)
            throw new InvalidOperationException($"The Teams app could not be added for {failed} of {users.Count} users.");
        return Task.CompletedTask;
    }

    /// <summary>The organization-wide permission of the app, then each user's consent.</summary>
    public Task AddOrUpdateTeamsAppConsentForOrganizationUsers(int itemId)
    {
        var (tenantId, manifestId, users) = TeamsAppTarget(itemId);
        var proxy = Proxy(itemId);
        var organization = proxy.AddOrUpdateTeamsAppApplicationPermisionForOrganization(tenantId, manifestId);
        if (organization is { IsSuccess: false })
            throw new InvalidOperationException($"The Teams app permission could not be set: {string.Join(", ", organization.ErrorCodes)}");
        var failed = users.Count(user => proxy.AddOrUpdateTeamsAppConsentForUser(tenantId, user, manifestId) is { IsSuccess: false });
        _taskManager.WriteInfo(TaskSource, "TEAMS_APP_CONSENT", itemId.ToString(), $"Users={users.Count}; Failed={failed}");
        if (failed > 0)
            throw new InvalidOperationException($"The Teams app consent could not be set for {failed} of {users.Count} users.");
        return Task.CompletedTask;
    }

    public bool UpdateBotUserAdminRole(int itemId, int accountId, bool isAdmin, bool isBotDebugEnabled)
    {
        OrgItem(itemId);
        var account = Account(itemId, accountId);
        account.IsBotAdmin = isAdmin;
        account.IsBotDebugEnabled = isBotDebugEnabled;
        Db.SaveChanges();
        _taskManager.WriteInfo(TaskSource, "UPDATE_BOT_USER_ROLE", account.DisplayName ?? account.AccountName, $"ItemId={itemId}; Admin={isAdmin}; Debug={isBotDebugEnabled}");
        return true;
    }

    // Intune devices

    /// <summary>The organizations the caller may reach whose space has a Microsoft Online service and which are joined to a tenant.</summary>
    private IEnumerable<int> TenantOrgs()
    {
        var items = Security.IsAdministrator ? Db.ExchangeOrganizations.Select(o => o.ItemID).ToList()
            : ReachableAccounts().Select(a => a.ItemID).Distinct().ToList();
        foreach (var itemId in items.OrderBy(i => i))
        {
            var packageId = Db.ServiceItems.Where(i => i.ItemID == itemId).Select(i => i.PackageID).FirstOrDefault() ?? 0;
            if (packageId > 0 && ServiceProxyFactory.GetPackageServiceId(Db, packageId, ResourceGroups.MicrosoftOnlineServices) > 0
                && O365Settings(itemId)?.TenantId != null)
                yield return itemId;
        }
    }

    private ManagedDeviceInfo[] ManagedDevices(int itemId) => Proxy(itemId).GetManagedDevices(TenantSettings(itemId)) ?? [];

    private static bool IsDevice(ManagedDeviceInfo d, Guid id) =>
        (Guid.TryParse(d.DeviceId, out var a) && a == id) || (Guid.TryParse(d.ObjectId, out var b) && b == id);

    public Task<ManagedDeviceInfo> GetManagedDevice(string deviceName)
    {
        var name = (deviceName ?? string.Empty).Trim();
        foreach (var itemId in TenantOrgs())
        {
            var device = ManagedDevices(itemId).FirstOrDefault(d => string.Equals(d.DisplayName, name, StringComparison.OrdinalIgnoreCase));
            if (device != null)
                return Task.FromResult(device);
        }
        return Task.FromResult<ManagedDeviceInfo>(null);
    }

    public Task<ManagedDeviceInfo> GetManagedDeviceByOrg(int orgItemId, string deviceName)
    {
        var name = (deviceName ?? string.Empty).Trim();
        return Task.FromResult(ManagedDevices(orgItemId).FirstOrDefault(d => string.Equals(d.DisplayName, name, StringComparison.OrdinalIgnoreCase)));
    }

    /// <summary>The agent's device of the organization that has the managed device's name.</summary>
    private DeviceInfo AgentDevice(int itemId, ManagedDeviceInfo managed)
    {
        if (managed == null)
            return null;
        var id = Db.Device.Where(d => d.ItemID == itemId && !d.Deleted && d.Name == managed.DisplayName).Select(d => (int?)d.ID).FirstOrDefault();
        return id == null ? null : _agent.GetDeviceById(id.Value, false);
    }

    public Task<DeviceInfo> GetDeviceByManagedDeviceId(Guid deviceId)
    {
        foreach (var itemId in TenantOrgs())
        {
            var managed = ManagedDevices(itemId).FirstOrDefault(d => IsDevice(d, deviceId));
            if (managed != null)
                return Task.FromResult(AgentDevice(itemId, managed));
        }
        return Task.FromResult<DeviceInfo>(null);
    }

    public Task<DeviceInfo> GetDeviceByManagedDeviceIdForOrg(Guid deviceId, int orgItemId) =>
        Task.FromResult(AgentDevice(orgItemId, ManagedDevices(orgItemId).FirstOrDefault(d => IsDevice(d, deviceId))));
}
