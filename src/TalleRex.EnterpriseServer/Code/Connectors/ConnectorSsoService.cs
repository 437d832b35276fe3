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
using ConnectorSsoHealth = TalleRex.EnterpriseServer.Base.Connectors.ConnectorSsoHealth;

namespace TalleRex.EnterpriseServer.Code.Connectors;

/// <summary>
/// Single sign-on on an organization's connections: the state last read (ConnectorSsoState), a fresh read from the
/// connector, and setting federation up where the connector can.
/// </summary>
public class ConnectorSsoService : IConnectorSsoService
{
    private const char ListSeparator = '\n';

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly IServiceProvider _services;

    public ConnectorSsoService(EnterpriseServerContext db, SecurityContext security, IServiceProvider services)
    {
        _db = db;
        _security = security;
        _services = services;
    }

    public IList<ConnectorSsoInfo> GetSsoStatus(int orgItemId)
    {
        ConnectorStore.CheckOrganization(_db, _security, orgItemId);
        var registry = ConnectorStore.Registry(_services);
        return ConnectorStore.Connections(_db, orgItemId).Select(c => ToInfo(registry, c)).ToList();
    }

    public async Task<ConnectorSsoInfo> RefreshSsoStatus(int orgItemId, int connectionId)
    {
        ConnectorStore.CheckOrganization(_db, _security, orgItemId);
        var registry = ConnectorStore.Registry(_services);
        var row = ConnectorStore.Connection(_db, orgItemId, connectionId);
        if (registry.TryGet(row.ConnectorKey, out var connector))
        {
            var connection = ConnectorStore.ToConnection(_db, row);
            if (connector.GetEffectiveCapabilities(connection).HasFlag(ConnectorCapabilities.SsoRead))
            {
                try
                {
                    Capture(_db, row.Id, await connector.GetSsoStatusAsync(connection), null);
                }
                catch (Exception ex)
                {
                    Capture(_db, row.Id, null, ex.Message);
                }
                _db.SaveChanges();
            }
        }
        return ToInfo(registry, row);
    }

    public async Task<ConnectorActionResultInfo> ProvisionSso(int orgItemId, ConnectorSsoProvisionModel model)
    {
        ConnectorStore.CheckOrganization(_db, _security, orgItemId);
        var registry = ConnectorStore.Registry(_services);
        var row = ConnectorStore.Connection(_db, orgItemId, model.ConnectionId);
        if (!registry.TryGet(row.ConnectorKey, out var connector))
            return ConnectorStore.Fail($"The connector '{row.ConnectorKey}' is not installed.");
        if (string.IsNullOrWhiteSpace(model.IdentityProviderEntityId) || string.IsNullOrWhiteSpace(model.SignInUrl))
            return ConnectorStore.Fail("The identity provider's entity id and sign-in address are required.");
        var connection = ConnectorStore.ToConnection(_db, row);
        if (!connector.GetEffectiveCapabilities(connection).HasFlag(ConnectorCapabilities.SsoProvision))
            return ConnectorStore.Fail(connector.ExplainUnsupported(connection, ConnectorCapabilities.SsoProvision)
                ?? "This connector cannot configure single sign-on.");
        ConnectorActionResult result;
        try
        {
            result = await connector.ProvisionSsoAsync(connection, new ConnectorSsoProvisionRequest
            {
                DisplayName = model.DisplayName ?? row.DisplayName,
                IdentityProviderEntityId = model.IdentityProviderEntityId.Trim(),
                SignInUrl = model.SignInUrl.Trim(),
                SignOutUrl = string.IsNullOrWhiteSpace(model.SignOutUrl) ? null : model.SignOutUrl.Trim(),
            });
        }
        catch (Exception ex)
        {
            return ConnectorStore.Fail(ex.Message);
        }
        // What the provider now holds is read back, so the page shows the federation as it stands.
        if (result.Success)
            await RefreshSsoStatus(orgItemId, model.ConnectionId);
        return ConnectorStore.ToInfo(result);
    }

    /// <summary>Keeps a read of a connection's sign-on (or the error that stopped it); the caller saves.</summary>
    internal static void Capture(EnterpriseServerContext db, int connectionId, ConnectorSsoStatus? status, string? error)
    {
        var row = db.ConnectorSsoState.FirstOrDefault(s => s.ConnectionId == connectionId);
        if (row == null)
            db.ConnectorSsoState.Add(row = new ConnectorSsoStateEntity { ConnectionId = connectionId });
        var now = DateTimeOffset.UtcNow;
        row.LastCheckedAt = now;
        row.UpdatedAt = now;
        row.ErrorMessage = error!;
        if (status == null)
            return;
        // The governing key is the one whose expiry the status itself reports as deciding.
        var governing = status.Certificates.FirstOrDefault(c => c.NotAfter == status.GoverningExpiry) ?? status.Certificates.FirstOrDefault();
        row.Health = (int)status.Health;
        row.Protocol = status.Protocol!;
        row.DisplayName = status.DisplayName!;
        row.IdentityProviderEntityId = status.IdentityProviderEntityId!;
        row.SignInUrl = status.SignInUrl!;
        row.CertificateSubject = governing?.Subject!;
        row.CertificateThumbprint = governing?.Thumbprint!;
        row.CertificateExpiresAt = status.GoverningExpiry;
        row.AppliesTo = string.Join(ListSeparator, status.AppliesTo);
        row.BypassedBy = string.Join(ListSeparator, status.BypassedBy);
        row.Findings = string.Join(ListSeparator, status.Findings);
    }

    private ConnectorSsoInfo ToInfo(ConnectorRegistry registry, ConnectorConnectionEntity c)
    {
        var info = new ConnectorSsoInfo { ConnectionId = c.Id, ConnectionName = c.DisplayName, ConnectorKey = c.ConnectorKey };
        if (registry.TryGet(c.ConnectorKey, out var connector))
        {
            var connection = ConnectorStore.ToConnection(_db, c);
            var capabilities = connector.GetEffectiveCapabilities(connection);
            info.IsSupported = capabilities.HasFlag(ConnectorCapabilities.SsoRead);
            info.CanProvision = capabilities.HasFlag(ConnectorCapabilities.SsoProvision);
            if (!info.IsSupported)
                info.UnsupportedReason = connector.ExplainUnsupported(connection, ConnectorCapabilities.SsoRead)
                    ?? "This connector does not report single sign-on.";
        }
        else
        {
            info.UnsupportedReason = $"The connector '{c.ConnectorKey}' is not installed.";
        }

        var state = _db.ConnectorSsoState.FirstOrDefault(s => s.ConnectionId == c.Id);
        if (state == null)
        {
            info.Health = info.IsSupported ? ConnectorSsoHealth.NotConfigured : ConnectorSsoHealth.NotSupported;
            return info;
        }
        info.Health = (ConnectorSsoHealth)state.Health;
        info.Protocol = state.Protocol;
        info.DisplayName = state.DisplayName;
        info.IdentityProviderEntityId = state.IdentityProviderEntityId;
        info.SignInUrl = state.SignInUrl;
        info.CertificateSubject = state.CertificateSubject;
        info.CertificateThumbprint = state.CertificateThumbprint;
        info.CertificateExpiresAt = state.CertificateExpiresAt;
        info.DaysUntilExpiry = state.CertificateExpiresAt is { } expiry ? (int)Math.Floor((expiry - DateTime.UtcNow).TotalDays) : null;
        info.AppliesTo = Split(state.AppliesTo);
        info.BypassedBy = Split(state.BypassedBy);
        info.Findings = Split(state.Findings);
        info.LastCheckedAt = state.LastCheckedAt?.UtcDateTime;
        info.ErrorMessage = state.ErrorMessage;
        return info;
    }

    private static List<string> Split(string? value) =>
        string.IsNullOrEmpty(value) ? new List<string>() : value.Split(ListSeparator, StringSplitOptions.RemoveEmptyEntries).ToList();
}
