using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using TalleRex.Connectors.Base;
using TalleRex.EnterpriseServer.Base.Connectors;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;

namespace TalleRex.EnterpriseServer.Code.Connectors;

/// <summary>
/// An organization's connections to the SaaS connectors of the registry, and what the last sync captured of them
/// (licenses, user licenses, storage, access groups). The figures are read from the captured tables, which
/// <see cref="ConnectorSyncService"/> fills; only the connection test asks the connector's service itself.
/// </summary>
public class ConnectorsController : IConnectorsController
{
    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly IServiceProvider _services;

    public ConnectorsController(EnterpriseServerContext db, SecurityContext security, IServiceProvider services)
    {
        _db = db;
        _security = security;
        _services = services;
    }

    private ConnectorRegistry Registry => ConnectorStore.Registry(_services);

    public IList<ConnectorTypeInfo> GetAvailableConnectorTypes() =>
        Registry.Describe().Select(d =>
        {
            var connector = Registry.Get(d.ConnectorKey);
            return new ConnectorTypeInfo
            {
                ConnectorKey = d.ConnectorKey,
                DisplayName = d.DisplayName,
                Capabilities = (int)d.Capabilities,
                Settings = connector.SettingDescriptors.Select(s => new ConnectorSettingDescriptorInfo
                {
                    Key = s.Key,
                    Label = s.Label,
                    Kind = (int)s.Kind,
                    Scope = (int)s.Scope,
                    HelpText = s.HelpText,
                    DefaultValue = s.DefaultValue,
                    Required = s.Required,
                    Choices = s.Choices.Select(c => new ConnectorSettingChoiceInfo { Value = c.Value, Label = c.Label }).ToList(),
                }).ToList(),
                Credentials = connector.CredentialDescriptors.Select(c => new ConnectorCredentialDescriptorInfo
                {
                    Key = c.Key,
                    Label = c.Label,
                    Kind = (int)c.Kind,
                    HelpText = c.HelpText,
                    Required = c.Required,
                    IsSecret = c.IsSecret,
                    Choices = c.Choices.Select(ch => new ConnectorSettingChoiceInfo { Value = ch.Value, Label = ch.Label }).ToList(),
                }).ToList(),
                ExternalOrgIdLabel = d.ExternalOrgIdField?.Label,
                ExternalOrgIdHelpText = d.ExternalOrgIdField?.HelpText,
                ExternalOrgIdRequired = d.ExternalOrgIdField?.Required ?? false,
                ExternalOrgIdSupported = d.ExternalOrgIdField != null,
            };
        }).ToList();

    public IList<ConnectorConnectionInfo> GetConnections(int orgItemId)
    {
        ConnectorStore.CheckOrganization(_db, _security, orgItemId);
        return ConnectorStore.Connections(_db, orgItemId).Select(ToInfo).ToList();
    }

    public ConnectorConnectionInfo GetConnection(int orgItemId, int connectionId)
    {
        ConnectorStore.CheckOrganization(_db, _security, orgItemId);
        var row = _db.ConnectorConnections.FirstOrDefault(c => c.Id == connectionId && c.OrgItemId == orgItemId);
        return row == null ? null! : ToInfo(row);
    }

    public bool HasEnabledConnections(int orgItemId)
    {
        ConnectorStore.CheckOrganization(_db, _security, orgItemId);
        return _db.ConnectorConnections.Any(c => c.OrgItemId == orgItemId && c.IsEnabled);
    }

    /// <summary>Licenses of the enabled connections whose connector can give a new user a seat.</summary>
    public IList<ConnectorLicenseInfo> GetLicensesForUserProvisioning(int orgItemId)
    {
        ConnectorStore.CheckOrganization(_db, _security, orgItemId);
        var able = ConnectorStore.Connections(_db, orgItemId, enabledOnly: true)
            .Where(c => Registry.TryGet(c.ConnectorKey, out var connector)
                && connector.GetEffectiveCapabilities(ConnectorStore.ToConnection(_db, c)).HasFlag(ConnectorCapabilities.Provisioning))
            .ToList();
        return Licenses(able);
    }

    public IList<ConnectorLicenseInfo> GetLicenses(int orgItemId)
    {
        ConnectorStore.CheckOrganization(_db, _security, orgItemId);
        return Licenses(ConnectorStore.Connections(_db, orgItemId));
    }

    public IList<ConnectorUserLicenseInfo> GetUserLicenses(int orgItemId, int accountId)
    {
        ConnectorStore.CheckOrganization(_db, _security, orgItemId);
        return UserLicenses(orgItemId, accountId);
    }

    public IList<ConnectorUserLicenseInfo> GetOrganizationUserLicenses(int orgItemId)
    {
        ConnectorStore.CheckOrganization(_db, _security, orgItemId);
        return UserLicenses(orgItemId, null);
    }

    /// <summary>
    /// The organization's Entra security groups, read from its Microsoft 365 tenant through the Microsoft Online provider
    /// of its space; a mail-enabled security group is listed as unusable. An organization with no tenant is told so.
    /// </summary>
    public EntraAccessGroupCandidatesInfo GetEntraAccessGroupCandidates(int orgItemId)
    {
        ConnectorStore.CheckOrganization(_db, _security, orgItemId);
        if (HostedSolution.OrganizationController.O365Tenant(_db, orgItemId) is not (var proxy, var settings))
            return new EntraAccessGroupCandidatesInfo
            {
                Availability = EntraAccessGroupAvailability.TenantNotConnected,
                Message = "The organization has no Microsoft 365 tenant connected, so its Entra groups cannot be listed.",
                Groups = new List<EntraAccessGroupCandidateInfo>(),
            };
        var mailEnabled = proxy.GetO365DistributionListGroups(settings).Select(g => g.AzureObjectId).ToHashSet(StringComparer.OrdinalIgnoreCase);
        return new EntraAccessGroupCandidatesInfo
        {
            Availability = EntraAccessGroupAvailability.Available,
            Groups = proxy.GetO365SecurityGroups(settings).OrderBy(g => g.DisplayName, StringComparer.OrdinalIgnoreCase).Select(g => new EntraAccessGroupCandidateInfo
            {
                GroupId = g.AzureObjectId, DisplayName = g.DisplayName,
                UnusableReason = mailEnabled.Contains(g.AzureObjectId ?? "") ? EntraAccessGroupUnusableReason.MailEnabledSecurity : EntraAccessGroupUnusableReason.None,
            }).ToList(),
        };
    }

    public IList<ConnectorUserAccessGroupStatusInfo> GetUserAccessGroupStatus(int orgItemId, int accountId)
    {
        ConnectorStore.CheckOrganization(_db, _security, orgItemId);
        var result = new List<ConnectorUserAccessGroupStatusInfo>();
        foreach (var c in ConnectorStore.Connections(_db, orgItemId).Where(c => !string.IsNullOrEmpty(c.EntraAccessGroupId)))
        {
            var state = _db.ConnectorAccessGroupState.FirstOrDefault(s => s.ConnectionId == c.Id);
            var member = _db.ConnectorAccessGroupMembers.Where(m => m.ConnectionId == c.Id && m.CynedexAccountId == accountId)
                .Select(m => (DateTimeOffset?)m.CapturedAt).FirstOrDefault();
            result.Add(new ConnectorUserAccessGroupStatusInfo
            {
                ConnectionId = c.Id,
                ConnectionName = c.DisplayName,
                ConnectorKey = c.ConnectorKey,
                GroupId = c.EntraAccessGroupId,
                GroupName = c.EntraAccessGroupName,
                IsMember = member != null,
                AsOf = (member ?? state?.CheckedAt)?.UtcDateTime,
                // A group never read stands as not connected: no tenant read has answered for it.
                GroupStatus = state == null ? ConnectorAccessGroupStatus.TenantNotConnected : (ConnectorAccessGroupStatus)state.Status,
            });
        }
        return result;
    }

    public IList<ConnectorUserStorageInfo> GetOrganizationUserStorage(int orgItemId)
    {
        ConnectorStore.CheckOrganization(_db, _security, orgItemId);
        return UserStorage(orgItemId, null);
    }

    public IList<ConnectorUserStorageInfo> GetUserStorage(int orgItemId, int accountId)
    {
        ConnectorStore.CheckOrganization(_db, _security, orgItemId);
        return UserStorage(orgItemId, accountId);
    }

    public IList<ConnectorSharedStorageInfo> GetSharedStorage(int orgItemId)
    {
        ConnectorStore.CheckOrganization(_db, _security, orgItemId);
        var connections = ConnectorStore.Connections(_db, orgItemId).ToDictionary(c => c.Id);
        var ids = connections.Keys.ToList();
        return _db.ConnectorSharedStorage.Where(s => ids.Contains(s.ConnectionId)).OrderBy(s => s.Name).ToList()
            .Select(s => new ConnectorSharedStorageInfo
            {
                ConnectionId = s.ConnectionId,
                ConnectionName = connections[s.ConnectionId].DisplayName,
                ConnectorKey = connections[s.ConnectionId].ConnectorKey,
                ExternalId = s.ExternalId,
                Name = s.Name,
                CreatedDate = s.CreatedDate,
                AdministratorEmails = s.AdministratorEmails,
                MemberCount = s.MemberCount,
                ActiveMemberCount = s.ActiveMemberCount,
                SizeBytes = s.SizeBytes,
                IsOrphaned = s.IsOrphaned,
            }).ToList();
    }

    public IList<ConnectorStoragePositionInfo> GetStoragePositions(int orgItemId)
    {
        ConnectorStore.CheckOrganization(_db, _security, orgItemId);
        var connections = ConnectorStore.Connections(_db, orgItemId).ToDictionary(c => c.Id);
        var ids = connections.Keys.ToList();
        return _db.ConnectorStoragePosition.Where(p => ids.Contains(p.ConnectionId)).ToList()
            .Select(p => new ConnectorStoragePositionInfo
            {
                ConnectionId = p.ConnectionId,
                ConnectionName = connections[p.ConnectionId].DisplayName,
                ConnectorKey = connections[p.ConnectionId].ConnectorKey,
                TotalBytes = p.TotalBytes,
                UsedBytes = p.UsedBytes,
                UserCount = p.UserCount,
                AsOf = p.AsOf,
            }).ToList();
    }

    /// <summary>Adds a connection of a registered connector; its secrets are kept encrypted, never returned.</summary>
    public int AddConnection(ConnectorConnectionSaveModel model)
    {
        ConnectorStore.CheckOrganization(_db, _security, model.OrgItemId);
        Validate(model);
        var now = DateTimeOffset.UtcNow;
        var row = new ConnectorConnectionEntity
        {
            OrgItemId = model.OrgItemId,
            ConnectorKey = Registry.Get(model.ConnectorKey!).ConnectorKey,
            CreatedAt = now,
        };
        Apply(row, model, now);
        _db.ConnectorConnections.Add(row);
        _db.SaveChanges();
        if (model.Secret != null && !model.ClearSecret)
        {
            ConnectorStore.SetSecrets(_db, row, model.Secret);
            _db.SaveChanges();
        }
        return row.Id;
    }

    /// <summary>The connector of a connection stays as it was added; a null secret keeps the stored one.</summary>
    public void UpdateConnection(ConnectorConnectionSaveModel model)
    {
        ConnectorStore.CheckOrganization(_db, _security, model.OrgItemId);
        var row = ConnectorStore.Connection(_db, model.OrgItemId, model.Id);
        model.ConnectorKey ??= row.ConnectorKey;
        if (!string.Equals(model.ConnectorKey, row.ConnectorKey, StringComparison.OrdinalIgnoreCase))
            throw new ArgumentException("The connector of a connection cannot be changed; add a new connection instead.");
        Validate(model);
        Apply(row, model, DateTimeOffset.UtcNow);
        if (model.ClearSecret)
            ConnectorStore.SetSecrets(_db, row, null);
        else if (model.Secret != null)
            ConnectorStore.SetSecrets(_db, row, model.Secret);
        _db.SaveChanges();
    }

    /// <summary>Removes the connection with everything captured of it and its secrets.</summary>
    public void DeleteConnection(int orgItemId, int connectionId)
    {
        ConnectorStore.CheckOrganization(_db, _security, orgItemId);
        var row = ConnectorStore.Connection(_db, orgItemId, connectionId);
        _db.ConnectorLicenses.RemoveRange(_db.ConnectorLicenses.Where(x => x.ConnectionId == connectionId));
        _db.ConnectorUserLicenses.RemoveRange(_db.ConnectorUserLicenses.Where(x => x.ConnectionId == connectionId));
        _db.ConnectorUserStorage.RemoveRange(_db.ConnectorUserStorage.Where(x => x.ConnectionId == connectionId));
        _db.ConnectorSharedStorage.RemoveRange(_db.ConnectorSharedStorage.Where(x => x.ConnectionId == connectionId));
        _db.ConnectorStoragePosition.RemoveRange(_db.ConnectorStoragePosition.Where(x => x.ConnectionId == connectionId));
        _db.ConnectorSsoState.RemoveRange(_db.ConnectorSsoState.Where(x => x.ConnectionId == connectionId));
        _db.ConnectorSyncState.RemoveRange(_db.ConnectorSyncState.Where(x => x.ConnectionId == connectionId));
        _db.ConnectorUserSettings.RemoveRange(_db.ConnectorUserSettings.Where(x => x.ConnectionId == connectionId));
        _db.ConnectorSuspendedLicenses.RemoveRange(_db.ConnectorSuspendedLicenses.Where(x => x.ConnectionId == connectionId));
        _db.ConnectorAccessGroupMembers.RemoveRange(_db.ConnectorAccessGroupMembers.Where(x => x.ConnectionId == connectionId));
        _db.ConnectorAccessGroupState.RemoveRange(_db.ConnectorAccessGroupState.Where(x => x.ConnectionId == connectionId));
        _db.ConnectorSuspendedAccessGroups.RemoveRange(_db.ConnectorSuspendedAccessGroups.Where(x => x.ConnectionId == connectionId));
        ConnectorStore.SetSecrets(_db, row, null);
        _db.ConnectorConnections.Remove(row);
        _db.SaveChanges();
    }

    /// <summary>Asks the connector's service with the stored connection; a thrown failure reads as a failed test.</summary>
    public async Task<ConnectorActionResultInfo> TestConnection(int orgItemId, int connectionId)
    {
        ConnectorStore.CheckOrganization(_db, _security, orgItemId);
        var row = ConnectorStore.Connection(_db, orgItemId, connectionId);
        if (!Registry.TryGet(row.ConnectorKey, out var connector))
            return ConnectorStore.Fail($"The connector '{row.ConnectorKey}' is not installed.");
        try
        {
            return ConnectorStore.ToInfo(await connector.TestConnectionAsync(ConnectorStore.ToConnection(_db, row)));
        }
        catch (Exception ex)
        {
            return ConnectorStore.Fail(ex.Message);
        }
    }

    private void Validate(ConnectorConnectionSaveModel model)
    {
        if (string.IsNullOrWhiteSpace(model.ConnectorKey) || !Registry.TryGet(model.ConnectorKey, out var connector))
            throw new ArgumentException($"The connector '{model.ConnectorKey}' is not installed.");
        if (string.IsNullOrWhiteSpace(model.DisplayName))
            throw new ArgumentException("The connection needs a name.");
        if (connector.ExternalOrgIdField is { Required: true } field && string.IsNullOrWhiteSpace(model.ExternalOrgId))
            throw new ArgumentException($"{field.Label} is required.");
    }

    private static void Apply(ConnectorConnectionEntity row, ConnectorConnectionSaveModel model, DateTimeOffset now)
    {
        row.DisplayName = model.DisplayName!.Trim();
        row.ExternalOrgId = string.IsNullOrWhiteSpace(model.ExternalOrgId) ? null! : model.ExternalOrgId.Trim();
        row.IsEnabled = model.IsEnabled;
        row.SettingsJson = model.Settings == null || model.Settings.Count == 0 ? null! : JsonSerializer.Serialize(model.Settings);
        var groupId = string.IsNullOrWhiteSpace(model.EntraAccessGroupId) ? null : model.EntraAccessGroupId.Trim();
        // The group's name is read with the group; a changed group drops the name of the one before.
        if (!string.Equals(groupId, row.EntraAccessGroupId, StringComparison.OrdinalIgnoreCase))
            row.EntraAccessGroupName = null!;
        row.EntraAccessGroupId = groupId!;
        row.UpdatedAt = now;
    }

    private ConnectorConnectionInfo ToInfo(ConnectorConnectionEntity row)
    {
        var info = new ConnectorConnectionInfo
        {
            Id = row.Id,
            OrgItemId = row.OrgItemId,
            ConnectorKey = row.ConnectorKey,
            DisplayName = row.DisplayName,
            ExternalOrgId = row.ExternalOrgId,
            IsEnabled = row.IsEnabled,
            SecretExists = row.SecretExists,
            EntraAccessGroupId = row.EntraAccessGroupId,
            EntraAccessGroupName = row.EntraAccessGroupName,
            Settings = ConnectorStore.Settings(row),
            UnsupportedReasons = new Dictionary<string, string>(),
        };
        if (Registry.TryGet(row.ConnectorKey, out var connector))
        {
            var connection = ConnectorStore.ToConnection(_db, row);
            info.EffectiveCapabilities = (int)connector.GetEffectiveCapabilities(connection);
            foreach (var flag in Enum.GetValues<ConnectorCapabilities>().Where(f => f != ConnectorCapabilities.None))
                if (connector.ExplainUnsupported(connection, flag) is { } reason)
                    info.UnsupportedReasons[flag.ToString()] = reason;
        }
        return info;
    }

    private List<ConnectorLicenseInfo> Licenses(List<ConnectorConnectionEntity> connections)
    {
        var byId = connections.ToDictionary(c => c.Id);
        var ids = byId.Keys.ToList();
        return _db.ConnectorLicenses.Where(l => ids.Contains(l.ConnectionId)).ToList()
            .OrderBy(l => byId[l.ConnectionId].DisplayName).ThenBy(l => l.Name)
            .Select(l => new ConnectorLicenseInfo
            {
                ConnectionId = l.ConnectionId,
                ConnectionName = byId[l.ConnectionId].DisplayName,
                ConnectorKey = byId[l.ConnectionId].ConnectorKey,
                Sku = l.Sku,
                Name = l.Name,
                Total = l.Total ?? l.Assigned,
                Assigned = l.Assigned,
                Available = l.Total == null ? 0 : Math.Max(0, l.Total.Value - l.Assigned),
                UnitCostMonthly = l.UnitCostMonthly,
                Currency = l.Currency,
            }).ToList();
    }

    private List<ConnectorUserLicenseInfo> UserLicenses(int orgItemId, int? accountId)
    {
        var byId = ConnectorStore.Connections(_db, orgItemId).ToDictionary(c => c.Id);
        var ids = byId.Keys.ToList();
        var licenses = _db.ConnectorLicenses.Where(l => ids.Contains(l.ConnectionId)).ToList()
            .ToDictionary(l => (l.ConnectionId, l.Sku));
        return _db.ConnectorUserLicenses
            .Where(u => ids.Contains(u.ConnectionId) && (accountId == null || u.CynedexAccountId == accountId))
            .OrderBy(u => u.Email).ToList()
            .Select(u =>
            {
                licenses.TryGetValue((u.ConnectionId, u.Sku), out var license);
                return new ConnectorUserLicenseInfo
                {
                    ConnectionId = u.ConnectionId,
                    ConnectionName = byId[u.ConnectionId].DisplayName,
                    ConnectorKey = byId[u.ConnectionId].ConnectorKey,
                    ExternalUserId = u.ExternalUserId,
                    Email = u.Email,
                    Sku = u.Sku,
                    Name = license?.Name ?? u.Sku,
                    AssignedDate = u.AssignedDate,
                    LastActivityDate = u.LastActivityDate,
                    Status = u.Status,
                    UnitCostMonthly = license?.UnitCostMonthly,
                    Currency = license?.Currency,
                    CynedexAccountId = u.CynedexAccountId,
                };
            }).ToList();
    }

    private List<ConnectorUserStorageInfo> UserStorage(int orgItemId, int? accountId)
    {
        var byId = ConnectorStore.Connections(_db, orgItemId).ToDictionary(c => c.Id);
        var ids = byId.Keys.ToList();
        return _db.ConnectorUserStorage
            .Where(s => ids.Contains(s.ConnectionId) && (accountId == null || s.CynedexAccountId == accountId))
            .OrderBy(s => s.Email).ToList()
            .Select(s => new ConnectorUserStorageInfo
            {
                ConnectionId = s.ConnectionId,
                ConnectionName = byId[s.ConnectionId].DisplayName,
                ConnectorKey = byId[s.ConnectionId].ConnectorKey,
                ExternalUserId = s.ExternalUserId,
                Email = s.Email,
                TotalBytes = s.TotalBytes,
                FilesBytes = s.FilesBytes,
                MailBytes = s.MailBytes,
                PhotosBytes = s.PhotosBytes,
                AsOf = s.AsOf,
                CynedexAccountId = s.CynedexAccountId,
            }).ToList();
    }
}
