using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using TalleRex.Connectors.Base;
using TalleRex.Connectors.Base.Models;
using TalleRex.EnterpriseServer.Base.Connectors;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.Connectors;

/// <summary>
/// A user's seats on the organization's connections: granting and taking them back through the connector (the
/// captured user licenses follow what the connector did), what offboarding would give back, and the user's choice
/// not to have third-party licenses suspended with the account.
/// </summary>
public class ConnectorLifecycleService : IConnectorLifecycleService
{
    /// <summary>The key of the suspend opt-out in a user's per-connection settings (ConnectorUserSettings.SettingsJson).</summary>
    private const string SuspendOptOutKey = "suspendOptOut";

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly IServiceProvider _services;

    public ConnectorLifecycleService(EnterpriseServerContext db, SecurityContext security, IServiceProvider services)
    {
        _db = db;
        _security = security;
        _services = services;
    }

    public ConnectorOffboardPreviewInfo GetOffboardPreview(int orgItemId, int accountId)
    {
        ConnectorStore.CheckOrganization(_db, _security, orgItemId);
        var registry = ConnectorStore.Registry(_services);
        var connections = ConnectorStore.Connections(_db, orgItemId, enabledOnly: true);
        var preview = new ConnectorOffboardPreviewInfo { HasConnections = connections.Count > 0, Items = new List<ConnectorOffboardPreviewItemInfo>() };
        foreach (var c in connections)
        {
            var skus = _db.ConnectorUserLicenses.Where(u => u.ConnectionId == c.Id && u.CynedexAccountId == accountId)
                .Select(u => u.Sku).ToList();
            var costs = _db.ConnectorLicenses.Where(l => l.ConnectionId == c.Id && skus.Contains(l.Sku)).ToList();
            var item = new ConnectorOffboardPreviewItemInfo
            {
                ConnectionId = c.Id,
                ConnectorKey = c.ConnectorKey,
                ConnectionName = c.DisplayName,
                LicenseCount = skus.Count,
                MonthlyCostRecoverable = skus.Sum(s => costs.FirstOrDefault(l => l.Sku == s)?.UnitCostMonthly ?? 0m),
                Currency = costs.Select(l => l.Currency).FirstOrDefault() ?? "USD",
            };
            if (registry.TryGet(c.ConnectorKey, out var connector))
            {
                var connection = ConnectorStore.ToConnection(_db, c);
                item.CanDeleteAccount = connector.GetEffectiveCapabilities(connection).HasFlag(ConnectorCapabilities.AccountDelete);
                if (!item.CanDeleteAccount)
                    item.CannotDeleteReason = connector.ExplainUnsupported(connection, ConnectorCapabilities.AccountDelete)
                        ?? "This connector cannot delete accounts.";
            }
            else
            {
                item.CannotDeleteReason = $"The connector '{c.ConnectorKey}' is not installed.";
            }
            preview.Items.Add(item);
        }
        preview.TotalLicenseCount = preview.Items.Sum(i => i.LicenseCount);
        preview.TotalMonthlyCostRecoverable = preview.Items.Sum(i => i.MonthlyCostRecoverable);
        preview.Currency = preview.Items.Where(i => i.LicenseCount > 0).Select(i => i.Currency).FirstOrDefault() ?? "USD";
        preview.AnyAccountDeletable = preview.Items.Any(i => i.CanDeleteAccount);
        return preview;
    }

    public Task<ConnectorActionResultInfo> AssignUserLicense(int orgItemId, int accountId, int connectionId, string sku) =>
        SetLicense(orgItemId, accountId, connectionId, sku, assign: true);

    public Task<ConnectorActionResultInfo> RevokeUserLicense(int orgItemId, int accountId, int connectionId, string sku) =>
        SetLicense(orgItemId, accountId, connectionId, sku, assign: false);

    public Task<IList<ConnectorBulkUserResultInfo>> AssignUserLicensesBulk(int orgItemId, List<int> accountIds, int connectionId, string sku) =>
        SetLicenses(orgItemId, accountIds, connectionId, sku, assign: true);

    public Task<IList<ConnectorBulkUserResultInfo>> RevokeUserLicensesBulk(int orgItemId, List<int> accountIds, int connectionId, string sku) =>
        SetLicenses(orgItemId, accountIds, connectionId, sku, assign: false);

    public bool GetSuspendOptOut(int orgItemId, int accountId)
    {
        ConnectorStore.CheckOrganization(_db, _security, orgItemId);
        var ids = _db.ConnectorConnections.Where(c => c.OrgItemId == orgItemId).Select(c => c.Id).ToList();
        return _db.ConnectorUserSettings.Where(s => ids.Contains(s.ConnectionId) && s.AccountId == accountId)
            .Select(s => s.SettingsJson).ToList()
            .Any(json => ReadSettings(json)[SuspendOptOutKey]?.GetValue<bool>() == true);
    }

    /// <summary>The choice is kept on every connection of the organization, where the suspension would act.</summary>
    public void SetSuspendOptOut(int orgItemId, int accountId, bool optOut)
    {
        ConnectorStore.CheckOrganization(_db, _security, orgItemId);
        foreach (var id in _db.ConnectorConnections.Where(c => c.OrgItemId == orgItemId).Select(c => c.Id).ToList())
        {
            var row = _db.ConnectorUserSettings.FirstOrDefault(s => s.ConnectionId == id && s.AccountId == accountId);
            if (row == null)
                _db.ConnectorUserSettings.Add(row = new ConnectorUserSettingsEntity { ConnectionId = id, AccountId = accountId });
            var settings = ReadSettings(row.SettingsJson);
            settings[SuspendOptOutKey] = optOut;
            row.SettingsJson = settings.ToJsonString();
        }
        _db.SaveChanges();
    }

    private static JsonObject ReadSettings(string? json) =>
        string.IsNullOrWhiteSpace(json) ? new JsonObject() : JsonNode.Parse(json) as JsonObject ?? new JsonObject();

    private async Task<ConnectorActionResultInfo> SetLicense(int orgItemId, int accountId, int connectionId, string sku, bool assign)
    {
        ConnectorStore.CheckOrganization(_db, _security, orgItemId);
        var row = ConnectorStore.Connection(_db, orgItemId, connectionId);
        var address = ConnectorStore.AccountAddress(_db, orgItemId, accountId);
        if (string.IsNullOrWhiteSpace(address))
            return ConnectorStore.Fail("The user has no email address that the connector could know it by.");
        if (string.IsNullOrWhiteSpace(sku))
            return ConnectorStore.Fail("No license was chosen.");
        if (!ConnectorStore.Registry(_services).TryGet(row.ConnectorKey, out var connector))
            return ConnectorStore.Fail($"The connector '{row.ConnectorKey}' is not installed.");
        var connection = ConnectorStore.ToConnection(_db, row);
        var capability = assign ? ConnectorCapabilities.Provisioning : ConnectorCapabilities.Deprovisioning;
        if (!connector.GetEffectiveCapabilities(connection).HasFlag(capability))
            return ConnectorStore.Fail(connector.ExplainUnsupported(connection, capability) ?? "The connector cannot change licenses on this connection.");

        ConnectorActionResult result;
        try
        {
            result = assign
                ? await connector.AssignLicenseAsync(connection, address, sku)
                : await connector.RevokeLicenseAsync(connection, address, sku);
        }
        catch (Exception ex)
        {
            return ConnectorStore.Fail(ex.Message);
        }
        if (result.Success)
        {
            Record(row.Id, accountId, address, sku, assign, result.ExternalUserId);
            _db.SaveChanges();
        }
        return ConnectorStore.ToInfo(result);
    }

    private async Task<IList<ConnectorBulkUserResultInfo>> SetLicenses(int orgItemId, List<int> accountIds, int connectionId, string sku, bool assign)
    {
        ConnectorStore.CheckOrganization(_db, _security, orgItemId);
        var row = ConnectorStore.Connection(_db, orgItemId, connectionId);
        var results = new List<ConnectorBulkUserResultInfo>();
        var addressed = new List<(int AccountId, string Address)>();
        foreach (var id in accountIds ?? new List<int>())
        {
            var address = ConnectorStore.AccountAddress(_db, orgItemId, id);
            if (string.IsNullOrWhiteSpace(address))
                results.Add(new ConnectorBulkUserResultInfo { AccountId = id, Success = false, Message = "The user has no email address." });
            else
                addressed.Add((id, address));
        }
        if (addressed.Count == 0)
            return results;

        string? refusal = null;
        ISaaSConnector? connector = null;
        ConnectorConnection? connection = null;
        var capability = assign ? ConnectorCapabilities.Provisioning : ConnectorCapabilities.Deprovisioning;
        if (!ConnectorStore.Registry(_services).TryGet(row.ConnectorKey, out connector))
            refusal = $"The connector '{row.ConnectorKey}' is not installed.";
        else if (!connector.GetEffectiveCapabilities(connection = ConnectorStore.ToConnection(_db, row)).HasFlag(capability))
            refusal = connector.ExplainUnsupported(connection, capability) ?? "The connector cannot change licenses on this connection.";
        else if (string.IsNullOrWhiteSpace(sku))
            refusal = "No license was chosen.";

        IReadOnlyList<ConnectorBulkItemResult> items;
        if (refusal != null)
            items = addressed.Select(a => ConnectorBulkItemResult.Fail(a.Address, refusal)).ToList();
        else
        {
            try
            {
                items = await connector!.SetLicenseBulkAsync(connection!, addressed.Select(a => a.Address).ToList(), sku, assign);
            }
            catch (Exception ex)
            {
                items = addressed.Select(a => ConnectorBulkItemResult.Fail(a.Address, ex.Message)).ToList();
            }
        }

        // The connector answers one item per user in input order.
        for (var i = 0; i < addressed.Count; i++)
        {
            var item = i < items.Count ? items[i] : ConnectorBulkItemResult.Fail(addressed[i].Address, "The connector gave no answer for this user.");
            if (item.Success)
                Record(row.Id, addressed[i].AccountId, addressed[i].Address, sku, assign, null);
            results.Add(new ConnectorBulkUserResultInfo { AccountId = addressed[i].AccountId, Success = item.Success, Message = item.Message });
        }
        _db.SaveChanges();
        return results;
    }

    /// <summary>Makes the captured seat of the user follow what the connector just did, and the SKU's count with it.</summary>
    private void Record(int connectionId, int accountId, string address, string sku, bool assign, string? externalUserId)
    {
        var existing = _db.ConnectorUserLicenses.Where(u => u.ConnectionId == connectionId && u.Sku == sku
            && (u.CynedexAccountId == accountId || u.Email == address)).ToList();
        var license = _db.ConnectorLicenses.FirstOrDefault(l => l.ConnectionId == connectionId && l.Sku == sku);
        if (assign)
        {
            if (existing.Count > 0)
                return;
            var known = _db.ConnectorUserLicenses.Where(u => u.ConnectionId == connectionId && (u.CynedexAccountId == accountId || u.Email == address))
                .Select(u => u.ExternalUserId).FirstOrDefault();
            _db.ConnectorUserLicenses.Add(new ConnectorUserLicenseEntity
            {
                ConnectionId = connectionId,
                ExternalUserId = externalUserId ?? known ?? address,
                Email = address,
                Sku = sku,
                AssignedDate = DateTime.UtcNow,
                CynedexAccountId = accountId,
            });
            if (license != null)
                license.Assigned++;
        }
        else if (existing.Count > 0)
        {
            _db.ConnectorUserLicenses.RemoveRange(existing);
            if (license != null)
                license.Assigned = Math.Max(0, license.Assigned - existing.Count);
        }
    }
}
