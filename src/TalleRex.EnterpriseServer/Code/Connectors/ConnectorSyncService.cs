using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Connectors.Base;
using TalleRex.Connectors.Base.Models;
using TalleRex.EnterpriseServer.Base.Connectors;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.Connectors;

/// <summary>
/// Reads each enabled connection of an organization from its connector and replaces what was captured of it: the
/// license catalogue, the users' licenses (matched to the organization's accounts by address), storage and single
/// sign-on where the connector reports them. One failed connection is recorded and the others go on.
/// </summary>
public class ConnectorSyncService : IConnectorSyncService
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly IServiceProvider _services;

    public ConnectorSyncService(EnterpriseServerContext db, SecurityContext security, IServiceProvider services)
    {
        _db = db;
        _security = security;
        _services = services;
    }

    public async Task<ConnectorSyncResultInfo> SyncOrganization(int orgItemId)
    {
        ConnectorStore.CheckOrganization(_db, _security, orgItemId);
        var registry = ConnectorStore.Registry(_services);
        var accounts = ConnectorStore.AccountsByAddress(_db, orgItemId);
        var lines = new List<string>();
        var success = true;
        var connections = ConnectorStore.Connections(_db, orgItemId, enabledOnly: true);
        if (connections.Count == 0)
            lines.Add("The organization has no enabled connections.");

        foreach (var row in connections)
        {
            string status = "Succeeded", error = null!;
            try
            {
                if (!registry.TryGet(row.ConnectorKey, out var connector))
                    throw new InvalidOperationException($"The connector '{row.ConnectorKey}' is not installed.");
                lines.AddRange(await SyncConnection(connector, row, accounts));
            }
            catch (Exception ex)
            {
                success = false;
                status = "Failed";
                error = ex.Message;
                lines.Add($"{row.DisplayName}: failed: {ex.Message}");
            }
            var state = _db.ConnectorSyncState.FirstOrDefault(s => s.ConnectionId == row.Id);
            if (state == null)
                _db.ConnectorSyncState.Add(state = new ConnectorSyncStateEntity { ConnectionId = row.Id });
            state.Status = status;
            state.ErrorMessage = error;
            state.LastSyncAt = DateTimeOffset.UtcNow;
            state.UpdatedAt = DateTimeOffset.UtcNow;
            _db.SaveChanges();
        }
        return new ConnectorSyncResultInfo { Success = success, Lines = lines };
    }

    private async Task<List<string>> SyncConnection(ISaaSConnector connector, ConnectorConnectionEntity row, Dictionary<string, int> accounts)
    {
        var lines = new List<string>();
        var connection = ConnectorStore.ToConnection(_db, row);
        var capabilities = connector.GetEffectiveCapabilities(connection);
        var now = DateTimeOffset.UtcNow;

        var licenses = await connector.GetLicenseInventoryAsync(connection);
        var assignments = await connector.GetAssignmentsAsync(connection);

        _db.ConnectorLicenses.RemoveRange(_db.ConnectorLicenses.Where(l => l.ConnectionId == row.Id));
        _db.SaveChanges();
        foreach (var l in licenses.GroupBy(l => l.Sku, StringComparer.OrdinalIgnoreCase).Select(g => g.First()))
            _db.ConnectorLicenses.Add(new ConnectorLicenseEntity
            {
                ConnectionId = row.Id,
                Sku = l.Sku,
                Name = string.IsNullOrEmpty(l.Name) ? l.Sku : l.Name,
                Total = l.Total,
                Assigned = l.Assigned,
                UnitCostMonthly = l.UnitCostMonthly,
                Currency = string.IsNullOrEmpty(l.Currency) ? "USD" : l.Currency,
                CapturedAt = now,
            });
        lines.Add($"{row.DisplayName}: {licenses.Count} license(s) read.");

        _db.ConnectorUserLicenses.RemoveRange(_db.ConnectorUserLicenses.Where(u => u.ConnectionId == row.Id));
        _db.SaveChanges();
        var matched = 0;
        foreach (var a in assignments.GroupBy(a => (a.ExternalUserId, a.Sku)).Select(g => g.First()))
        {
            int? accountId = accounts.TryGetValue(a.Email ?? "", out var id) ? id : null;
            if (accountId != null)
                matched++;
            _db.ConnectorUserLicenses.Add(new ConnectorUserLicenseEntity
            {
                ConnectionId = row.Id,
                ExternalUserId = string.IsNullOrEmpty(a.ExternalUserId) ? a.Email : a.ExternalUserId,
                Email = a.Email ?? "",
                FirstName = a.FirstName!,
                LastName = a.LastName!,
                Sku = a.Sku,
                AssignedDate = a.AssignedDate,
                LastActivityDate = a.LastActivityDate,
                Status = a.Status!,
                CynedexAccountId = accountId,
            });
        }
        lines.Add($"{row.DisplayName}: {assignments.Count} user license(s) read, {matched} matched to the organization's accounts.");

        if (capabilities.HasFlag(ConnectorCapabilities.Storage))
        {
            var report = await connector.GetStorageReportAsync(connection);
            if (!report.IsEmpty)
            {
                CaptureStorage(row.Id, report, accounts, now);
                lines.Add($"{row.DisplayName}: storage of {report.Users.Count} user(s) and {report.SharedAreas.Count} shared area(s) read.");
            }
        }

        if (capabilities.HasFlag(ConnectorCapabilities.SsoRead))
        {
            var sso = await connector.GetSsoStatusAsync(connection);
            ConnectorSsoService.Capture(_db, row.Id, sso, null);
            lines.Add($"{row.DisplayName}: single sign-on is {sso.Health}.");
        }

        _db.SaveChanges();
        return lines;
    }

    private void CaptureStorage(int connectionId, ConnectorStorageReport report, Dictionary<string, int> accounts, DateTimeOffset now)
    {
        if (report.UsersIncluded)
        {
            _db.ConnectorUserStorage.RemoveRange(_db.ConnectorUserStorage.Where(s => s.ConnectionId == connectionId));
            _db.SaveChanges();
            foreach (var u in report.Users.GroupBy(u => u.ExternalUserId).Select(g => g.First()))
                _db.ConnectorUserStorage.Add(new ConnectorUserStorageEntity
                {
                    ConnectionId = connectionId,
                    ExternalUserId = string.IsNullOrEmpty(u.ExternalUserId) ? u.Email : u.ExternalUserId,
                    Email = u.Email ?? "",
                    TotalBytes = u.TotalBytes,
                    FilesBytes = u.FilesBytes,
                    MailBytes = u.MailBytes,
                    PhotosBytes = u.PhotosBytes,
                    AsOf = u.AsOf,
                    CynedexAccountId = accounts.TryGetValue(u.Email ?? "", out var id) ? id : null,
                    CapturedAt = now,
                });
        }
        if (report.SharedAreasIncluded)
        {
            _db.ConnectorSharedStorage.RemoveRange(_db.ConnectorSharedStorage.Where(s => s.ConnectionId == connectionId));
            _db.SaveChanges();
            foreach (var s in report.SharedAreas.GroupBy(s => s.ExternalId).Select(g => g.First()))
                _db.ConnectorSharedStorage.Add(new ConnectorSharedStorageEntity
                {
                    ConnectionId = connectionId,
                    ExternalId = s.ExternalId,
                    Name = string.IsNullOrEmpty(s.Name) ? s.ExternalId : s.Name,
                    CreatedDate = s.CreatedDate,
                    AdministratorEmails = string.Join("; ", s.AdministratorEmails),
                    MemberCount = s.MemberCount,
                    ActiveMemberCount = s.ActiveMemberCount,
                    SizeBytes = s.SizeBytes,
                    IsOrphaned = s.IsOrphaned,
                    CapturedAt = now,
                });
        }
        if (report.Position is { } p)
        {
            var position = _db.ConnectorStoragePosition.FirstOrDefault(x => x.ConnectionId == connectionId);
            if (position == null)
                _db.ConnectorStoragePosition.Add(position = new ConnectorStoragePositionEntity { ConnectionId = connectionId });
            position.TotalBytes = p.TotalBytes;
            position.UsedBytes = p.UsedBytes;
            position.UserCount = p.UserCount;
            position.AsOf = p.AsOf;
            position.CapturedAt = now;
        }
    }
}
