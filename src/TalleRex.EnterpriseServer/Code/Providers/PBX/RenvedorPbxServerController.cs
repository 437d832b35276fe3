using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using TalleRex.Core.Server.Client;
using TalleRex.EnterpriseServer.Base.PBX;
using TalleRex.EnterpriseServer.Base.Servers;
using TalleRex.EnterpriseServer.Code.Common;
using TalleRex.EnterpriseServer.Code.Data.Entity;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.HostedSolution;
using TalleRex.EnterpriseServer.Code.Servers;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.PBX;

namespace TalleRex.EnterpriseServer.Code.Providers.PBX;

/// <summary>
/// The voice PBX of a space: Renvedor tenants (a PbxTenants row each, made on the PBX of the space's Pbx service),
/// each linked to at most one organization of the space (VoicePbxOrgs). What hangs on that organization is kept in its
/// ServiceItemProperties: the extension links ("PbxExt:{extension id}" = account id), the Teams app that the PBX signs
/// in to Teams with, and the voice components chosen for it. Extensions and DIDs are read live from the PBX; the Teams
/// side goes to the space's MicrosoftOnlineServices service, in the organization's Azure tenant.
/// </summary>
public class RenvedorPbxServerController : IRenvedorPbxServerController
{
    private const string LinkPrefix = "PbxExt:";
    private const string TeamsAppClientId = "PbxTeamsAppClientId";
    private const string TeamsAppDisplayName = "PbxTeamsAppDisplayName";
    private const string TeamsAppSecretExpiry = "PbxTeamsAppSecretExpiry";
    private const string PstnGatewayIdentity = "PbxPstnGateway";
    private const string VoiceRouteIdentity = "PbxVoiceRoute";
    private const string VoiceRoutingPolicyIdentity = "PbxVoiceRoutingPolicy";

    /// <summary>The global PSTN usage that EnsureTeamsPstnUsageUnrestricted keeps.</summary>
    public const string PstnUsageName = "Unrestricted";

    /// <summary>The fewest digits a number that the voice route sends to the PBX has.</summary>
    public const int VoiceRouteMinDigits = 3;

    private readonly EnterpriseServerContext _db;
    private readonly SecurityContext _security;
    private readonly IOrganizationController _organizations;

    public RenvedorPbxServerController(EnterpriseServerContext db, SecurityContext security, IOrganizationController organizations)
    {
        _db = db;
        _security = security;
        _organizations = organizations;
    }

    /// <summary>The service page's test of its form; with useExistingApiKey the stored key stands in for the blank one.</summary>
    public bool TestRenvedorPbxConnection(int serviceId, string serverUrl, string apiKey, bool useExistingApiKey = false)
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator tests a service.");
        if (useExistingApiKey)
            apiKey = _db.ServiceProperties.Where(p => p.ServiceID == serviceId && p.PropertyName == "ApiKey")
                .Select(p => p.PropertyValue).FirstOrDefault() ?? "";
        return ServiceProxyFactory.GetServiceProxy<RenvedorPbxProxy>(_db, serviceId).TestConnectionWithCredentials(serverUrl, apiKey);
    }

    public List<PbxTenant> GetPbxTenants(int packageId)
    {
        CheckPackage(packageId);
        return _db.PbxTenants.Where(t => t.PackageId == packageId).OrderBy(t => t.TenantCode).ToList()
            .Select(t => ToTenant(t, null)).ToList();
    }

    /// <summary>The tenant with the limits that the PBX holds; the panel's record alone when the PBX can't be reached.</summary>
    public PbxTenant GetPbxTenant(int packageId, int tenantId)
    {
        CheckPackage(packageId);
        var entity = _db.PbxTenants.FirstOrDefault(t => t.Id == tenantId && t.PackageId == packageId);
        if (entity == null)
            return null!;
        RenvedorTenantInfo? live = null;
        if (entity.RenvedorObjectId is int objectId)
        {
            try { live = Proxy(entity).GetTenant(objectId); }
            catch (Exception) { live = null; }
        }
        return ToTenant(entity, live);
    }

    /// <summary>The PBX's tenants that no space holds yet.</summary>
    public List<PbxTenant> GetImportablePbxTenants(int packageId)
    {
        CheckAdministrator();
        CheckPackage(packageId);
        var held = _db.PbxTenants.Select(t => t.TenantCode).ToList().ToHashSet(StringComparer.OrdinalIgnoreCase);
        return PackageProxy(packageId).GetTenants()
            .Where(t => !string.IsNullOrEmpty(t.TenantCode) && !held.Contains(t.TenantCode))
            .Select(t => Merge(new PbxTenant { IsImportCandidate = true }, t)).OrderBy(t => t.TenantCode).ToList();
    }

    public int AddPbxTenant(int packageId, PbxTenant tenant)
    {
        CheckPackage(packageId);
        ArgumentNullException.ThrowIfNull(tenant);
        var code = (tenant.TenantCode ?? "").Trim();
        var name = (tenant.TenantName ?? "").Trim();
        if (code.Length == 0 || name.Length == 0)
            throw new ArgumentException("A tenant needs a code and a name.");
        if (tenant.ExtensionStart <= 0 || tenant.ExtensionEnd < tenant.ExtensionStart)
            throw new ArgumentException("The extension range must start above 0 and end at or after its start.");
        if (_db.PbxTenants.Any(t => t.TenantCode == code))
            throw new InvalidOperationException($"A tenant with the code {code} exists already.");
        if (tenant.OrgItemId is int orgId)
            CheckOrgFree(packageId, orgId, null);

        var serviceId = PackageServiceId(packageId);
        var proxy = ServiceProxyFactory.GetServiceProxy<RenvedorPbxProxy>(_db, serviceId);
        var objectId = proxy.CreateTenant(code, name, tenant.ExtensionStart, tenant.ExtensionEnd);
        tenant.TenantCode = code;
        tenant.TenantName = name;
        proxy.UpdateTenant(objectId, ToLive(tenant, objectId));

        var entity = new PbxTenantsEntity
        {
            PackageId = packageId, ServiceId = serviceId, TenantCode = code, TenantName = name,
            ExtensionStart = tenant.ExtensionStart, ExtensionEnd = tenant.ExtensionEnd,
            CreatedDate = DateTime.UtcNow, RenvedorObjectId = objectId,
        };
        _db.PbxTenants.Add(entity);
        _db.SaveChanges();
        SetOrg(entity, tenant.OrgItemId);
        tenant.Id = entity.Id;
        return entity.Id;
    }

    /// <summary>The code and the start of the range stay as made; the PBX takes the rest.</summary>
    public void UpdatePbxTenant(int packageId, PbxTenant tenant)
    {
        CheckPackage(packageId);
        ArgumentNullException.ThrowIfNull(tenant);
        var entity = Tenant(packageId, tenant.Id);
        if (string.IsNullOrWhiteSpace(tenant.TenantName))
            throw new ArgumentException("A tenant needs a name.");
        if (tenant.ExtensionEnd < (entity.ExtensionStart ?? 0))
            throw new ArgumentException("The extension range must end at or after its start.");
        if (tenant.OrgItemId is int orgId)
            CheckOrgFree(packageId, orgId, entity.Id);

        tenant.TenantCode = entity.TenantCode;
        tenant.ExtensionStart = entity.ExtensionStart ?? 0;
        if (entity.RenvedorObjectId is int objectId)
            Proxy(entity).UpdateTenant(objectId, ToLive(tenant, objectId));
        entity.TenantName = tenant.TenantName.Trim();
        entity.ExtensionEnd = tenant.ExtensionEnd;
        _db.SaveChanges();
        SetOrg(entity, tenant.OrgItemId);
    }

    public void DeletePbxTenant(int packageId, int tenantId)
    {
        CheckPackage(packageId);
        var entity = Tenant(packageId, tenantId);
        if (entity.RenvedorObjectId is int objectId)
            Proxy(entity).DeleteTenant(objectId);
        SetOrg(entity, null);
        _db.PbxTenants.Remove(entity);
        _db.SaveChanges();
    }

    public void ImportPbxTenant(int packageId, string tenantCode)
    {
        CheckAdministrator();
        CheckPackage(packageId);
        var code = (tenantCode ?? "").Trim();
        if (_db.PbxTenants.Any(t => t.TenantCode == code))
            throw new InvalidOperationException($"The tenant {code} is held by a space already.");
        var serviceId = PackageServiceId(packageId);
        var live = ServiceProxyFactory.GetServiceProxy<RenvedorPbxProxy>(_db, serviceId).GetTenants()
            .FirstOrDefault(t => string.Equals(t.TenantCode, code, StringComparison.OrdinalIgnoreCase))
            ?? throw new InvalidOperationException($"The PBX has no tenant {code}.");
        _db.PbxTenants.Add(new PbxTenantsEntity
        {
            PackageId = packageId, ServiceId = serviceId, TenantCode = live.TenantCode, TenantName = live.TenantName,
            ExtensionStart = live.ExtensionStart, ExtensionEnd = live.ExtensionEnd,
            CreatedDate = DateTime.UtcNow, RenvedorObjectId = live.RenvedorObjectId,
        });
        _db.SaveChanges();
    }

    /// <summary>The space's organizations that no other tenant holds (the tenant being edited keeps its own).</summary>
    public List<PbxAvailableOrg> GetAvailableOrgsForTenant(int packageId, int? excludeTenantId)
    {
        CheckPackage(packageId);
        var taken = _db.VoicePbxOrgs.Where(v => excludeTenantId == null || v.PbxTenantId != excludeTenantId.Value)
            .Select(v => v.OrgItemId).ToList();
        return (from o in _db.ExchangeOrganizations
                join i in _db.ServiceItems on o.ItemID equals i.ItemID
                where i.PackageID == packageId && !taken.Contains(o.ItemID)
                orderby i.ItemName
                select new PbxAvailableOrg { OrgItemId = o.ItemID, Name = i.ItemName }).ToList();
    }

    public PbxTeamsAppInfo GetTeamsApp(int packageId, int pbxTenantId)
    {
        CheckPackage(packageId);
        var entity = Tenant(packageId, pbxTenantId);
        var orgId = OrgOf(entity);
        var clientId = orgId == null ? null : Property(orgId.Value, TeamsAppClientId);
        if (string.IsNullOrEmpty(clientId))
            return null!;
        var info = StoredApp(entity.Id, orgId!.Value);
        try
        {
            var live = MsProxy(packageId).GetTeamsPresenceApp(AzureTenantId(orgId.Value), clientId);
            if (live == null)
                info.ComplianceStatus = PbxTeamsAppComplianceStatus.MissingPermissions;
            else
            {
                info.AzureTenantId = live.AzureTenantId;
                info.DisplayName = live.DisplayName ?? info.DisplayName;
                info.SecretExpirationUtc = live.SecretExpirationUtc ?? info.SecretExpirationUtc;
                info.MissingPermissions = live.MissingPermissions ?? new List<string>();
                info.ComplianceStatus = live.IsCompliant ? PbxTeamsAppComplianceStatus.Compliant
                    : info.MissingPermissions.Count > 0 ? PbxTeamsAppComplianceStatus.PartialConsent
                    : PbxTeamsAppComplianceStatus.MissingPermissions;
            }
        }
        catch (Exception)
        {
            info.ComplianceStatus = PbxTeamsAppComplianceStatus.Unreachable;
        }
        return info;
    }

    /// <summary>An app made in the organization's Azure tenant, its credentials given to the PBX tenant.</summary>
    public PbxTeamsAppInfo CreateTeamsApp(int packageId, int pbxTenantId)
    {
        CheckPackage(packageId);
        var entity = Tenant(packageId, pbxTenantId);
        var orgId = RequireOrg(entity);
        var app = MsProxy(packageId).CreateTeamsPresenceApp(AzureTenantId(orgId), $"Renvedor PBX {entity.TenantCode}");
        return KeepApp(entity, orgId, app.ApplicationClientId, app.ClientSecret, app.DisplayName, app.SecretExpirationUtc);
    }

    public PbxTeamsAppInfo LinkExistingTeamsApp(int packageId, int pbxTenantId, string clientId, string clientSecret)
    {
        CheckPackage(packageId);
        if (string.IsNullOrWhiteSpace(clientId) || string.IsNullOrWhiteSpace(clientSecret))
            throw new ArgumentException("The app's client id and secret are required.");
        var entity = Tenant(packageId, pbxTenantId);
        var orgId = RequireOrg(entity);
        var app = MsProxy(packageId).ValidateTeamsPresenceApp(AzureTenantId(orgId), clientId.Trim(), clientSecret)
            ?? throw new InvalidOperationException("The client id and secret don't sign in to the organization's tenant.");
        return KeepApp(entity, orgId, clientId.Trim(), clientSecret, app.DisplayName, app.SecretExpirationUtc);
    }

    public void UnlinkTeamsApp(int packageId, int pbxTenantId)
    {
        CheckPackage(packageId);
        var entity = Tenant(packageId, pbxTenantId);
        Proxy(entity).ClearTeamsCredentials(entity.TenantCode);
        if (OrgOf(entity) is int orgId)
        {
            _db.ServiceItemProperties.RemoveRange(_db.ServiceItemProperties.Where(p => p.ItemID == orgId
                && (p.PropertyName == TeamsAppClientId || p.PropertyName == TeamsAppDisplayName || p.PropertyName == TeamsAppSecretExpiry)));
            _db.SaveChanges();
        }
    }

    public PbxTeamsAppInfo RotateTeamsApp(int packageId, int pbxTenantId)
    {
        CheckPackage(packageId);
        var entity = Tenant(packageId, pbxTenantId);
        var orgId = RequireOrg(entity);
        var clientId = Property(orgId, TeamsAppClientId);
        if (string.IsNullOrEmpty(clientId))
            throw new InvalidOperationException("The tenant has no Teams app to rotate.");
        var app = MsProxy(packageId).RotateTeamsPresenceAppSecret(AzureTenantId(orgId), clientId);
        return KeepApp(entity, orgId, clientId, app.ClientSecret, app.DisplayName ?? Property(orgId, TeamsAppDisplayName), app.SecretExpirationUtc);
    }

    public bool IsOrgLinkedToPbxTenant(int packageId, int orgItemId)
    {
        CheckPackage(packageId);
        return _db.VoicePbxOrgs.Any(v => v.OrgItemId == orgItemId && v.PbxTenant.PackageId == packageId);
    }

    public List<PbxUserExtension> GetUserExtensions(int packageId, int accountId)
    {
        CheckPackage(packageId);
        var account = _db.ExchangeAccounts.FirstOrDefault(a => a.AccountID == accountId);
        if (account == null)
            return new List<PbxUserExtension>();
        var entity = TenantOfOrg(packageId, account.ItemID);
        if (entity == null)
            return new List<PbxUserExtension>();
        var ids = Links(account.ItemID).Where(l => l.Value == accountId).Select(l => l.Key).ToHashSet();
        if (ids.Count == 0)
            return new List<PbxUserExtension>();
        return Extensions(entity).Where(e => ids.Contains(e.RenvedorExtensionId))
            .Select(e => ToUserExtension(accountId, e)).ToList();
    }

    public List<RenvedorExtensionInfo> GetAvailableExtensionsForUser(int packageId, int orgItemId)
    {
        CheckPackage(packageId);
        var entity = TenantOfOrg(packageId, orgItemId);
        if (entity == null)
            return new List<RenvedorExtensionInfo>();
        var linked = Links(orgItemId).Keys.ToHashSet();
        return Extensions(entity).Where(e => !linked.Contains(e.RenvedorExtensionId)).OrderBy(e => e.ExtensionNumber).ToList();
    }

    public PbxUserExtension LinkUserExtension(int packageId, int accountId, int orgItemId, int renvedorExtensionId)
    {
        CheckPackage(packageId);
        var entity = TenantOfOrg(packageId, orgItemId)
            ?? throw new InvalidOperationException("The organization is linked to no PBX tenant.");
        var extension = Extensions(entity).FirstOrDefault(e => e.RenvedorExtensionId == renvedorExtensionId)
            ?? throw new InvalidOperationException($"The tenant has no extension {renvedorExtensionId}.");
        var reason = Link(orgItemId, accountId, renvedorExtensionId);
        if (reason != null)
            throw new InvalidOperationException(reason);
        _db.SaveChanges();
        return ToUserExtension(accountId, extension);
    }

    public void UnlinkUserExtension(int packageId, int accountId, int renvedorExtensionId)
    {
        CheckPackage(packageId);
        var account = _db.ExchangeAccounts.FirstOrDefault(a => a.AccountID == accountId)
            ?? throw new InvalidOperationException($"Account {accountId} is not found.");
        var name = LinkPrefix + renvedorExtensionId.ToString(CultureInfo.InvariantCulture);
        var value = accountId.ToString(CultureInfo.InvariantCulture);
        _db.ServiceItemProperties.RemoveRange(_db.ServiceItemProperties.Where(p => p.ItemID == account.ItemID && p.PropertyName == name && p.PropertyValue == value));
        _db.SaveChanges();
    }

    public PbxTenantExtensionStats GetTenantExtensionStats(int packageId, int tenantId)
    {
        CheckPackage(packageId);
        var entity = Tenant(packageId, tenantId);
        var stats = new PbxTenantExtensionStats();
        try
        {
            var extensions = Extensions(entity);
            var linked = OrgOf(entity) is int orgId ? Links(orgId) : new Dictionary<int, int>();
            stats.LinkedCount = extensions.Count(e => linked.ContainsKey(e.RenvedorExtensionId));
            var unlinked = Unlinked(entity, extensions, linked);
            stats.UnlinkedCount = unlinked.Count;
            stats.UnlinkedMatchableCount = unlinked.Count(u => u.MatchedAccountId != null);
            stats.MisconfiguredCount = Misconfigured(entity, extensions).Count;
            stats.LivePbxReachable = true;
        }
        catch (Exception)
        {
            stats.LivePbxReachable = false;
        }
        return stats;
    }

    public List<PbxLinkedExtension> GetLinkedExtensions(int packageId, int tenantId)
    {
        CheckPackage(packageId);
        var entity = Tenant(packageId, tenantId);
        if (OrgOf(entity) is not int orgId)
            return new List<PbxLinkedExtension>();
        var links = Links(orgId);
        var accounts = Accounts(orgId).ToDictionary(a => a.AccountID);
        return Extensions(entity).Where(e => links.ContainsKey(e.RenvedorExtensionId)).Select(e =>
        {
            var account = accounts.GetValueOrDefault(links[e.RenvedorExtensionId]);
            return new PbxLinkedExtension
            {
                Id = e.RenvedorExtensionId, PbxTenantId = entity.Id, AccountId = links[e.RenvedorExtensionId],
                RenvedorExtensionId = e.RenvedorExtensionId, ExtensionNumber = e.ExtensionNumber ?? "",
                ExtensionName = e.ExtensionName ?? "", IsTeamsAuth = e.IsTeamsAuth,
                LinkedDisplayName = account?.DisplayName ?? "", LinkedUserPrincipalName = account?.UserPrincipalName ?? "",
            };
        }).OrderBy(e => e.ExtensionNumber).ToList();
    }

    public List<PbxUnlinkedExtension> GetUnlinkedExtensions(int packageId, int tenantId)
    {
        CheckPackage(packageId);
        var entity = Tenant(packageId, tenantId);
        var links = OrgOf(entity) is int orgId ? Links(orgId) : new Dictionary<int, int>();
        return Unlinked(entity, Extensions(entity), links);
    }

    public PbxBulkLinkResult BulkLinkExtensions(int packageId, int tenantId, PbxExtensionLinkRequest[] requests)
    {
        CheckPackage(packageId);
        var entity = Tenant(packageId, tenantId);
        var orgId = RequireOrg(entity);
        var extensions = Extensions(entity).Select(e => e.RenvedorExtensionId).ToHashSet();
        var result = new PbxBulkLinkResult();
        foreach (var request in requests ?? [])
        {
            var reason = !extensions.Contains(request.RenvedorExtensionId) ? "The tenant has no such extension."
                : Link(orgId, request.AccountId, request.RenvedorExtensionId);
            if (reason == null)
            {
                _db.SaveChanges();
                result.SuccessCount++;
            }
            else
                result.Failures.Add(new PbxBulkLinkFailure { RenvedorExtensionId = request.RenvedorExtensionId, Reason = reason });
        }
        return result;
    }

    /// <summary>The organization's accounts that can take an extension: those with a sign-in name.</summary>
    public List<PbxUserPicker> GetTenantOrgUsers(int packageId, int tenantId)
    {
        CheckPackage(packageId);
        var entity = Tenant(packageId, tenantId);
        if (OrgOf(entity) is not int orgId)
            return new List<PbxUserPicker>();
        return Accounts(orgId).Where(a => !string.IsNullOrEmpty(a.UserPrincipalName))
            .OrderBy(a => a.DisplayName)
            .Select(a => new PbxUserPicker { AccountId = a.AccountID, DisplayName = a.DisplayName ?? "", UserPrincipalName = a.UserPrincipalName ?? "" })
            .ToList();
    }

    public List<PbxMisconfiguredExtension> GetMisconfiguredExtensions(int packageId, int tenantId)
    {
        CheckPackage(packageId);
        var entity = Tenant(packageId, tenantId);
        return Misconfigured(entity, Extensions(entity));
    }

    public PbxBulkUnlinkResult BulkUnlinkExtensions(int packageId, int tenantId, int[] renvedorExtensionIds)
    {
        CheckPackage(packageId);
        var entity = Tenant(packageId, tenantId);
        var result = new PbxBulkUnlinkResult();
        var orgId = OrgOf(entity);
        foreach (var id in (renvedorExtensionIds ?? []).Distinct())
        {
            var name = LinkPrefix + id.ToString(CultureInfo.InvariantCulture);
            var row = orgId == null ? null : _db.ServiceItemProperties.FirstOrDefault(p => p.ItemID == orgId.Value && p.PropertyName == name);
            if (row == null)
            {
                result.Failures.Add(new PbxBulkUnlinkFailure { RenvedorExtensionId = id, Reason = "The extension is linked to no user." });
                continue;
            }
            _db.ServiceItemProperties.Remove(row);
            result.SuccessCount++;
        }
        _db.SaveChanges();
        return result;
    }

    /// <summary>Deletes the extensions on the PBX, and their links with them.</summary>
    public PbxBulkDeleteResult BulkDeleteExtensions(int packageId, int tenantId, int[] renvedorExtensionIds)
    {
        CheckPackage(packageId);
        var entity = Tenant(packageId, tenantId);
        var proxy = Proxy(entity);
        var orgId = OrgOf(entity);
        var result = new PbxBulkDeleteResult();
        foreach (var id in (renvedorExtensionIds ?? []).Distinct())
        {
            try
            {
                proxy.DeleteExtension(entity.TenantCode, id);
            }
            catch (Exception ex)
            {
                result.Failures.Add(new PbxBulkDeleteFailure { RenvedorExtensionId = id, Reason = ex.Message });
                continue;
            }
            if (orgId != null)
            {
                var name = LinkPrefix + id.ToString(CultureInfo.InvariantCulture);
                _db.ServiceItemProperties.RemoveRange(_db.ServiceItemProperties.Where(p => p.ItemID == orgId.Value && p.PropertyName == name));
                _db.SaveChanges();
            }
            result.SuccessCount++;
        }
        return result;
    }

    public PbxTenantVoicePoliciesStatus GetTenantVoicePoliciesStatus(int packageId, int tenantId)
    {
        CheckPackage(packageId);
        return VoiceStatus(packageId, Tenant(packageId, tenantId));
    }

    public List<PbxVoicePolicyPicker> ListTenantPstnGateways(int packageId, int tenantId) =>
        Snapshot(packageId, tenantId).Gateways?.Select(g => new PbxVoicePolicyPicker
        {
            Identity = g.Identity ?? "",
            Summary = $"{g.Fqdn}:{g.SipSignalingPort}{(g.Enabled ? "" : " (disabled)")}",
        }).ToList() ?? new List<PbxVoicePolicyPicker>();

    public List<PbxVoicePolicyPicker> ListTenantVoiceRoutes(int packageId, int tenantId) =>
        Snapshot(packageId, tenantId).VoiceRoutes?.Select(r => new PbxVoicePolicyPicker
        {
            Identity = r.Identity ?? "",
            Summary = $"{r.NumberPattern} → {string.Join(", ", r.OnlinePstnGatewayList ?? [])} [{string.Join(", ", r.OnlinePstnUsages ?? [])}]",
        }).ToList() ?? new List<PbxVoicePolicyPicker>();

    public List<PbxVoicePolicyPicker> ListTenantVoiceRoutingPolicies(int packageId, int tenantId) =>
        Snapshot(packageId, tenantId).VoiceRoutingPolicies?.Select(p => new PbxVoicePolicyPicker
        {
            Identity = p.Identity ?? "",
            Summary = string.Join(", ", p.OnlinePstnUsages ?? []),
        }).ToList() ?? new List<PbxVoicePolicyPicker>();

    /// <summary>The PBX's own host, the SBC that Teams Direct Routing sends calls to.</summary>
    public PbxTenantVoicePoliciesStatus CreatePstnGateway(int packageId, int tenantId)
    {
        CheckPackage(packageId);
        var entity = Tenant(packageId, tenantId);
        var orgId = RequireOrg(entity);
        var gateway = MsProxy(packageId).CreateTeamsPstnGateway(AzureTenantId(orgId), SbcDomain(entity));
        SetProperty(orgId, PstnGatewayIdentity, gateway?.Identity ?? SbcDomain(entity));
        return VoiceStatus(packageId, entity);
    }

    public PbxTenantVoicePoliciesStatus EnsurePstnUsage(int packageId, int tenantId)
    {
        CheckPackage(packageId);
        var entity = Tenant(packageId, tenantId);
        MsProxy(packageId).EnsureTeamsPstnUsageUnrestricted(AzureTenantId(RequireOrg(entity)));
        return VoiceStatus(packageId, entity);
    }

    public PbxTenantVoicePoliciesStatus CreateVoiceRoute(int packageId, int tenantId)
    {
        CheckPackage(packageId);
        var entity = Tenant(packageId, tenantId);
        var orgId = RequireOrg(entity);
        var identity = Expected(orgId, VoiceRouteIdentity, DefaultIdentity(entity));
        var route = MsProxy(packageId).CreateTeamsVoiceRoute(AzureTenantId(orgId), identity, Expected(orgId, PstnGatewayIdentity, SbcDomain(entity)), VoiceRouteMinDigits);
        SetProperty(orgId, VoiceRouteIdentity, route?.Identity ?? identity);
        return VoiceStatus(packageId, entity);
    }

    public PbxTenantVoicePoliciesStatus CreateVoiceRoutingPolicy(int packageId, int tenantId)
    {
        CheckPackage(packageId);
        var entity = Tenant(packageId, tenantId);
        var orgId = RequireOrg(entity);
        var identity = Expected(orgId, VoiceRoutingPolicyIdentity, DefaultIdentity(entity));
        var policy = MsProxy(packageId).CreateTeamsVoiceRoutingPolicy(AzureTenantId(orgId), identity);
        SetProperty(orgId, VoiceRoutingPolicyIdentity, policy?.Identity ?? identity);
        return VoiceStatus(packageId, entity);
    }

    /// <summary>Components that exist in the Teams tenant already become the ones this tenant is checked against.</summary>
    public PbxTenantVoicePoliciesStatus LinkExistingVoicePolicies(int packageId, int tenantId, string pstnGatewayIdentity, string voiceRouteIdentity, string voiceRoutingPolicyIdentity)
    {
        CheckPackage(packageId);
        var entity = Tenant(packageId, tenantId);
        var orgId = RequireOrg(entity);
        if (!string.IsNullOrWhiteSpace(pstnGatewayIdentity))
            SetProperty(orgId, PstnGatewayIdentity, pstnGatewayIdentity.Trim());
        if (!string.IsNullOrWhiteSpace(voiceRouteIdentity))
            SetProperty(orgId, VoiceRouteIdentity, voiceRouteIdentity.Trim());
        if (!string.IsNullOrWhiteSpace(voiceRoutingPolicyIdentity))
            SetProperty(orgId, VoiceRoutingPolicyIdentity, voiceRoutingPolicyIdentity.Trim());
        return VoiceStatus(packageId, entity);
    }

    private PbxTenantVoicePoliciesStatus VoiceStatus(int packageId, PbxTenantsEntity entity)
    {
        var status = new PbxTenantVoicePoliciesStatus();
        if (OrgOf(entity) is not int orgId)
            return status;
        status.TenantHasOrg = true;
        var gateway = Expected(orgId, PstnGatewayIdentity, SbcDomain(entity));
        var route = Expected(orgId, VoiceRouteIdentity, DefaultIdentity(entity));
        var policy = Expected(orgId, VoiceRoutingPolicyIdentity, DefaultIdentity(entity));
        status.PstnGateway.ExpectedIdentity = gateway;
        status.PstnUsage.ExpectedIdentity = PstnUsageName;
        status.VoiceRoute.ExpectedIdentity = route;
        status.VoiceRoutingPolicy.ExpectedIdentity = policy;

        TeamsTenantVoicePolicySnapshot snapshot;
        try { snapshot = MsProxy(packageId).GetTeamsTenantVoicePolicySnapshot(AzureTenantId(orgId)); }
        catch (Exception ex) { snapshot = new TeamsTenantVoicePolicySnapshot { Reachable = false, ErrorMessage = ex.Message }; }
        status.Reachable = snapshot.Reachable;
        status.ErrorMessage = snapshot.ErrorMessage ?? "";
        if (!snapshot.Reachable)
        {
            foreach (var check in new[] { status.PstnGateway, status.PstnUsage, status.VoiceRoute, status.VoiceRoutingPolicy })
                check.Status = PbxVoicePolicyStatus.Unreachable;
            return status;
        }

        var g = snapshot.Gateways?.FirstOrDefault(x => Same(x.Identity, gateway) || Same(x.Fqdn, gateway));
        if (g != null)
        {
            status.PstnGateway.LiveIsActive = g.Enabled;
            status.PstnGateway.Details.Add(new PbxVoicePolicyDetail { Label = "FQDN", Value = g.Fqdn ?? "" });
            status.PstnGateway.Details.Add(new PbxVoicePolicyDetail { Label = "SIP port", Value = g.SipSignalingPort.ToString(CultureInfo.InvariantCulture) });
            if (!g.Enabled)
                status.PstnGateway.Issues.Add("The gateway is disabled.");
        }
        Judge(status.PstnGateway, g != null);

        Judge(status.PstnUsage, snapshot.GlobalPstnUsages?.Any(u => Same(u, PstnUsageName)) == true);

        var r = snapshot.VoiceRoutes?.FirstOrDefault(x => Same(x.Identity, route));
        if (r != null)
        {
            status.VoiceRoute.Details.Add(new PbxVoicePolicyDetail { Label = "Number pattern", Value = r.NumberPattern ?? "" });
            if (r.OnlinePstnGatewayList?.Any(x => Same(x, gateway)) != true)
                status.VoiceRoute.Issues.Add($"The route doesn't send calls to {gateway}.");
            if (r.OnlinePstnUsages?.Any(x => Same(x, PstnUsageName)) != true)
                status.VoiceRoute.Issues.Add($"The route lacks the PSTN usage {PstnUsageName}.");
        }
        Judge(status.VoiceRoute, r != null);

        // Teams names a policy that is not the global one "Tag:<name>"; one made here is kept by its plain name.
        var p = snapshot.VoiceRoutingPolicies?.FirstOrDefault(x => Same(x.Identity, policy) || Same(x.Identity, "Tag:" + policy));
        if (p != null && p.OnlinePstnUsages?.Any(x => Same(x, PstnUsageName)) != true)
            status.VoiceRoutingPolicy.Issues.Add($"The policy lacks the PSTN usage {PstnUsageName}.");
        Judge(status.VoiceRoutingPolicy, p != null);
        return status;
    }

    private static void Judge(PbxVoicePolicyCheck check, bool present)
    {
        check.Status = !present ? PbxVoicePolicyStatus.Missing
            : check.Issues.Count > 0 ? PbxVoicePolicyStatus.Misconfigured : PbxVoicePolicyStatus.Present;
        if (present && check.Details.Count == 0)
            check.LiveIsActive = true;
    }

    private TeamsTenantVoicePolicySnapshot Snapshot(int packageId, int tenantId)
    {
        CheckPackage(packageId);
        var orgId = RequireOrg(Tenant(packageId, tenantId));
        return MsProxy(packageId).GetTeamsTenantVoicePolicySnapshot(AzureTenantId(orgId));
    }

    private List<PbxUnlinkedExtension> Unlinked(PbxTenantsEntity entity, List<RenvedorExtensionInfo> extensions, Dictionary<int, int> links)
    {
        var byObjectId = OrgOf(entity) is int orgId
            ? Accounts(orgId).Where(a => !string.IsNullOrEmpty(a.AzureObjectId) && !links.ContainsValue(a.AccountID))
                .GroupBy(a => a.AzureObjectId!.ToLowerInvariant()).ToDictionary(g => g.Key, g => g.First())
            : new Dictionary<string, ExchangeAccountsEntity>();
        return extensions.Where(e => !links.ContainsKey(e.RenvedorExtensionId)).Select(e =>
        {
            var match = string.IsNullOrEmpty(e.TeamsUserAzureObjectId) ? null : byObjectId.GetValueOrDefault(e.TeamsUserAzureObjectId.ToLowerInvariant());
            return new PbxUnlinkedExtension
            {
                RenvedorExtensionId = e.RenvedorExtensionId, ExtensionNumber = e.ExtensionNumber ?? "",
                ExtensionName = e.ExtensionName ?? "", IsTeamsAuth = e.IsTeamsAuth,
                TeamsUserAzureObjectId = e.TeamsUserAzureObjectId ?? "", MatchedAccountId = match?.AccountID,
                MatchedDisplayName = match?.DisplayName ?? "", MatchedUserPrincipalName = match?.UserPrincipalName ?? "",
            };
        }).OrderBy(e => e.ExtensionNumber).ToList();
    }

    /// <summary>
    /// An extension's outbound number must be a DID of the tenant that routes to that extension, and its external
    /// caller id must be that number.
    /// </summary>
    private List<PbxMisconfiguredExtension> Misconfigured(PbxTenantsEntity entity, List<RenvedorExtensionInfo> extensions)
    {
        var proxy = Proxy(entity);
        var dids = proxy.GetDids(entity.TenantCode);
        var links = OrgOf(entity) is int orgId ? Links(orgId) : new Dictionary<int, int>();
        var names = links.Count == 0 ? new Dictionary<int, string?>()
            : _db.ExchangeAccounts.Where(a => links.Values.Contains(a.AccountID)).ToDictionary(a => a.AccountID, a => a.DisplayName);
        var result = new List<PbxMisconfiguredExtension>();
        foreach (var e in extensions.Where(e => !string.IsNullOrEmpty(e.OutboundNumber)))
        {
            var issues = new List<PbxMisconfigurationIssue>();
            var did = dids.FirstOrDefault(d => SameNumber(d.Number, e.OutboundNumber));
            if (did == null)
                issues.Add(new PbxMisconfigurationIssue { IssueType = PbxMisconfigurationIssueType.DidNotInTenant, Description = $"{e.OutboundNumber} is not a DID of the tenant." });
            else if (!proxy.GetDidDestinations(entity.TenantCode, did.DidId)
                         .Any(d => d.TargetId == e.RenvedorExtensionId && (d.Type ?? "").Contains("EXT", StringComparison.OrdinalIgnoreCase)))
                issues.Add(new PbxMisconfigurationIssue { IssueType = PbxMisconfigurationIssueType.DidNotRoutedHere, Description = $"{did.Number} does not route to extension {e.ExtensionNumber}." });
            if (!string.IsNullOrEmpty(e.ExternalCallerId) && !SameNumber(e.ExternalCallerId, e.OutboundNumber))
                issues.Add(new PbxMisconfigurationIssue { IssueType = PbxMisconfigurationIssueType.OutboundCallerIdMismatch, Description = $"The caller id {e.ExternalCallerId} differs from the outbound number {e.OutboundNumber}." });
            if (issues.Count == 0)
                continue;
            result.Add(new PbxMisconfiguredExtension
            {
                RenvedorExtensionId = e.RenvedorExtensionId, ExtensionNumber = e.ExtensionNumber ?? "",
                ExtensionName = e.ExtensionName ?? "", OutboundNumber = e.OutboundNumber ?? "",
                AuthenticationCallerId = e.AuthenticationCallerId ?? "", ExternalCallerId = e.ExternalCallerId ?? "",
                IsTeamsAuth = e.IsTeamsAuth, Issues = issues,
                LinkedDisplayName = links.TryGetValue(e.RenvedorExtensionId, out var acc) ? names.GetValueOrDefault(acc) ?? "" : "",
            });
        }
        return result;
    }

    /// <summary>Why the link can't be made, or null once it is added (saved by the caller).</summary>
    private string? Link(int orgItemId, int accountId, int renvedorExtensionId)
    {
        if (!_db.ExchangeAccounts.Any(a => a.AccountID == accountId && a.ItemID == orgItemId))
            return "The account is not a user of the tenant's organization.";
        var name = LinkPrefix + renvedorExtensionId.ToString(CultureInfo.InvariantCulture);
        if (_db.ServiceItemProperties.Any(p => p.ItemID == orgItemId && p.PropertyName == name))
            return "The extension is linked to a user already.";
        _db.ServiceItemProperties.Add(new ServiceItemPropertiesEntity
        {
            ItemID = orgItemId, PropertyName = name, PropertyValue = accountId.ToString(CultureInfo.InvariantCulture),
        });
        return null;
    }

    /// <summary>Extension id → account id of the organization's links.</summary>
    private Dictionary<int, int> Links(int orgItemId)
    {
        var result = new Dictionary<int, int>();
        foreach (var p in _db.ServiceItemProperties.Where(p => p.ItemID == orgItemId && p.PropertyName.StartsWith(LinkPrefix)).ToList())
            if (int.TryParse(p.PropertyName[LinkPrefix.Length..], NumberStyles.Integer, CultureInfo.InvariantCulture, out var ext)
                && int.TryParse(p.PropertyValue, NumberStyles.Integer, CultureInfo.InvariantCulture, out var account))
                result[ext] = account;
        return result;
    }

    private List<ExchangeAccountsEntity> Accounts(int orgItemId) =>
        _db.ExchangeAccounts.Where(a => a.ItemID == orgItemId).ToList();

    private List<RenvedorExtensionInfo> Extensions(PbxTenantsEntity entity) =>
        Proxy(entity).GetExtensions(entity.TenantCode).ToList();

    private PbxTeamsAppInfo KeepApp(PbxTenantsEntity entity, int orgId, string clientId, string? secret, string? displayName, DateTime? expiry)
    {
        Proxy(entity).PushTeamsCredentials(entity.TenantCode, clientId, secret!);
        SetProperty(orgId, TeamsAppClientId, clientId);
        SetProperty(orgId, TeamsAppDisplayName, displayName ?? "");
        SetProperty(orgId, TeamsAppSecretExpiry, expiry?.ToUniversalTime().ToString("o", CultureInfo.InvariantCulture) ?? "");
        var info = StoredApp(entity.Id, orgId);
        info.ComplianceStatus = PbxTeamsAppComplianceStatus.Compliant;
        return info;
    }

    private PbxTeamsAppInfo StoredApp(int tenantId, int orgId)
    {
        var o365 = _organizations.GetOrganizationO365Settings(orgId);
        return new PbxTeamsAppInfo
        {
            PbxTenantId = tenantId,
            AzureTenantId = o365?.TenantId ?? Guid.Empty,
            ApplicationClientId = Property(orgId, TeamsAppClientId),
            DisplayName = Property(orgId, TeamsAppDisplayName),
            SecretExpirationUtc = DateTime.TryParse(Property(orgId, TeamsAppSecretExpiry), CultureInfo.InvariantCulture,
                DateTimeStyles.RoundtripKind, out var expiry) ? expiry : null,
            MissingPermissions = new List<string>(),
        };
    }

    private string AzureTenantId(int orgItemId)
    {
        var tenant = _organizations.GetOrganizationO365Settings(orgItemId)?.TenantId;
        if (tenant == null || tenant == Guid.Empty)
            throw new InvalidOperationException("The organization is connected to no Microsoft 365 tenant.");
        return tenant.Value.ToString();
    }

    private string? Property(int itemId, string name) =>
        _db.ServiceItemProperties.Where(p => p.ItemID == itemId && p.PropertyName == name).Select(p => p.PropertyValue).FirstOrDefault();

    private void SetProperty(int itemId, string name, string value)
    {
        var row = _db.ServiceItemProperties.FirstOrDefault(p => p.ItemID == itemId && p.PropertyName == name);
        if (row == null)
            _db.ServiceItemProperties.Add(new ServiceItemPropertiesEntity { ItemID = itemId, PropertyName = name, PropertyValue = value });
        else
            row.PropertyValue = value;
        _db.SaveChanges();
    }

    private string Expected(int orgItemId, string property, string fallback)
    {
        var value = Property(orgItemId, property);
        return string.IsNullOrEmpty(value) ? fallback : value;
    }

    private static string DefaultIdentity(PbxTenantsEntity entity) => "Renvedor-" + entity.TenantCode;

    /// <summary>The host of the PBX service's address.</summary>
    private string SbcDomain(PbxTenantsEntity entity)
    {
        var url = _db.ServiceProperties.Where(p => p.ServiceID == entity.ServiceId && p.PropertyName == "ServerUrl")
            .Select(p => p.PropertyValue).FirstOrDefault();
        return Uri.TryCreate(url, UriKind.Absolute, out var uri) ? uri.Host
            : throw new InvalidOperationException("The PBX service has no server address.");
    }

    private int? OrgOf(PbxTenantsEntity entity) =>
        _db.VoicePbxOrgs.Where(v => v.PbxTenantId == entity.Id).Select(v => (int?)v.OrgItemId).FirstOrDefault();

    private int RequireOrg(PbxTenantsEntity entity) =>
        OrgOf(entity) ?? throw new InvalidOperationException("Link the tenant to an organization first.");

    private PbxTenantsEntity? TenantOfOrg(int packageId, int orgItemId) =>
        _db.VoicePbxOrgs.Where(v => v.OrgItemId == orgItemId && v.PbxTenant.PackageId == packageId).Select(v => v.PbxTenant).FirstOrDefault();

    private void CheckOrgFree(int packageId, int orgItemId, int? tenantId)
    {
        if (!_db.ServiceItems.Any(i => i.ItemID == orgItemId && i.PackageID == packageId))
            throw new InvalidOperationException($"Organization {orgItemId} is not in space {packageId}.");
        if (_db.VoicePbxOrgs.Any(v => v.OrgItemId == orgItemId && (tenantId == null || v.PbxTenantId != tenantId.Value)))
            throw new InvalidOperationException("The organization is linked to another PBX tenant.");
    }

    /// <summary>Moves the tenant's organization link; the old organization's extension links and Teams values go with it.</summary>
    private void SetOrg(PbxTenantsEntity entity, int? orgItemId)
    {
        var current = _db.VoicePbxOrgs.FirstOrDefault(v => v.PbxTenantId == entity.Id);
        if (current?.OrgItemId == orgItemId)
            return;
        if (current != null)
        {
            var old = current.OrgItemId;
            _db.ServiceItemProperties.RemoveRange(_db.ServiceItemProperties.Where(p => p.ItemID == old &&
                (p.PropertyName.StartsWith(LinkPrefix) || p.PropertyName.StartsWith("Pbx"))));
            _db.VoicePbxOrgs.Remove(current);
        }
        if (orgItemId is int orgId)
            _db.VoicePbxOrgs.Add(new VoicePbxOrgsEntity { PbxTenantId = entity.Id, OrgItemId = orgId });
        _db.SaveChanges();
    }

    private PbxTenantsEntity Tenant(int packageId, int tenantId) =>
        _db.PbxTenants.FirstOrDefault(t => t.Id == tenantId && t.PackageId == packageId)
        ?? throw new InvalidOperationException($"Space {packageId} has no PBX tenant {tenantId}.");

    private RenvedorPbxProxy Proxy(PbxTenantsEntity entity) =>
        ServiceProxyFactory.GetServiceProxy<RenvedorPbxProxy>(_db, entity.ServiceId);

    private RenvedorPbxProxy PackageProxy(int packageId) =>
        ServiceProxyFactory.GetServiceProxy<RenvedorPbxProxy>(_db, PackageServiceId(packageId));

    private MicrosoftOnlineServicesProxy MsProxy(int packageId) =>
        ServiceProxyFactory.GetPackageServiceProxy<MicrosoftOnlineServicesProxy>(_db, packageId, ResourceGroups.MicrosoftOnlineServices);

    private int PackageServiceId(int packageId)
    {
        var serviceId = ServiceProxyFactory.GetPackageServiceId(_db, packageId, ResourceGroups.Pbx);
        return serviceId != 0 ? serviceId : throw new InvalidOperationException($"Space {packageId} has no PBX service.");
    }

    private void CheckPackage(int packageId)
    {
        var owner = _db.Packages.Where(p => p.PackageID == packageId).Select(p => (int?)p.UserID).FirstOrDefault()
            ?? throw new InvalidOperationException($"Space {packageId} is not found.");
        _security.CheckUserAccess(_db, owner);
    }

    private void CheckAdministrator()
    {
        if (!_security.IsAdministrator)
            throw new UnauthorizedAccessException("Only an administrator imports PBX tenants.");
    }

    private PbxUserExtension ToUserExtension(int accountId, RenvedorExtensionInfo e) => new()
    {
        Id = e.RenvedorExtensionId, AccountId = accountId, RenvedorExtensionId = e.RenvedorExtensionId,
        ExtensionNumber = e.ExtensionNumber ?? "", ExtensionName = e.ExtensionName ?? "",
        OutboundNumber = e.OutboundNumber ?? "", ExternalCallerId = e.ExternalCallerId ?? "", IsTeamsAuth = e.IsTeamsAuth,
    };

    private PbxTenant ToTenant(PbxTenantsEntity entity, RenvedorTenantInfo? live)
    {
        var tenant = new PbxTenant();
        if (live != null)
            Merge(tenant, live);
        tenant.Id = entity.Id;
        tenant.TenantCode = entity.TenantCode;
        tenant.TenantName = entity.TenantName;
        tenant.ExtensionStart = entity.ExtensionStart ?? 0;
        tenant.ExtensionEnd = entity.ExtensionEnd ?? 0;
        var org = _db.VoicePbxOrgs.Where(v => v.PbxTenantId == entity.Id).Select(v => (int?)v.OrgItemId).FirstOrDefault();
        tenant.OrgItemId = org;
        if (org != null)
        {
            tenant.OrgName = _db.ServiceItems.Where(i => i.ItemID == org).Select(i => i.ItemName).FirstOrDefault();
            tenant.TeamsAppLinked = !string.IsNullOrEmpty(Property(org.Value, TeamsAppClientId));
        }
        return tenant;
    }

    private static PbxTenant Merge(PbxTenant t, RenvedorTenantInfo l)
    {
        t.TenantCode = l.TenantCode ?? ""; t.TenantName = l.TenantName ?? "";
        t.ExtensionStart = l.ExtensionStart; t.ExtensionEnd = l.ExtensionEnd; t.IsDisabled = l.IsDisabled;
        t.AlertEmail = l.AlertEmail; t.Note = l.Note; t.ExpirationDate = l.ExpirationDate;
        t.MaxExtensions = l.MaxExtensions; t.MaxChannels = l.MaxChannels; t.MaxInboundChannels = l.MaxInboundChannels;
        t.MaxOutboundChannels = l.MaxOutboundChannels; t.MaxAnyChannels = l.MaxAnyChannels;
        t.MaxVirtualExtensions = l.MaxVirtualExtensions; t.MaxExternalAgents = l.MaxExternalAgents;
        t.MaxFaxChannels = l.MaxFaxChannels; t.MaxIvrs = l.MaxIvrs; t.MaxHunts = l.MaxHunts;
        t.MaxConferences = l.MaxConferences; t.MaxQueues = l.MaxQueues; t.MaxDisas = l.MaxDisas;
        t.MaxVoicemails = l.MaxVoicemails; t.MaxCampaigns = l.MaxCampaigns; t.MaxDids = l.MaxDids;
        t.MaxMediaFiles = l.MaxMediaFiles; t.MaxConditions = l.MaxConditions; t.MaxPagings = l.MaxPagings;
        t.MaxFlows = l.MaxFlows; t.MaxCustoms = l.MaxCustoms; t.MaxFeatures = l.MaxFeatures;
        t.MaxShortNumbers = l.MaxShortNumbers; t.MaxCallerIdBlacklist = l.MaxCallerIdBlacklist;
        t.MaxAgiScripts = l.MaxAgiScripts; t.MaxConduits = l.MaxConduits; t.MaxPhonebooks = l.MaxPhonebooks;
        t.MaxProvisioning = l.MaxProvisioning;
        return t;
    }

    private static RenvedorTenantInfo ToLive(PbxTenant t, int objectId) => new()
    {
        RenvedorObjectId = objectId, TenantCode = t.TenantCode, TenantName = t.TenantName,
        ExtensionStart = t.ExtensionStart, ExtensionEnd = t.ExtensionEnd, IsDisabled = t.IsDisabled,
        AlertEmail = t.AlertEmail ?? "", Note = t.Note ?? "", ExpirationDate = t.ExpirationDate ?? "",
        MaxExtensions = t.MaxExtensions, MaxChannels = t.MaxChannels, MaxInboundChannels = t.MaxInboundChannels,
        MaxOutboundChannels = t.MaxOutboundChannels, MaxAnyChannels = t.MaxAnyChannels,
        MaxVirtualExtensions = t.MaxVirtualExtensions, MaxExternalAgents = t.MaxExternalAgents,
        MaxFaxChannels = t.MaxFaxChannels, MaxIvrs = t.MaxIvrs, MaxHunts = t.MaxHunts,
        MaxConferences = t.MaxConferences, MaxQueues = t.MaxQueues, MaxDisas = t.MaxDisas,
        MaxVoicemails = t.MaxVoicemails, MaxCampaigns = t.MaxCampaigns, MaxDids = t.MaxDids,
        MaxMediaFiles = t.MaxMediaFiles, MaxConditions = t.MaxConditions, MaxPagings = t.MaxPagings,
        MaxFlows = t.MaxFlows, MaxCustoms = t.MaxCustoms, MaxFeatures = t.MaxFeatures,
        MaxShortNumbers = t.MaxShortNumbers, MaxCallerIdBlacklist = t.MaxCallerIdBlacklist,
        MaxAgiScripts = t.MaxAgiScripts, MaxConduits = t.MaxConduits, MaxPhonebooks = t.MaxPhonebooks,
        MaxProvisioning = t.MaxProvisioning,
    };

    private static bool Same(string? a, string? b) => string.Equals(a?.Trim(), b?.Trim(), StringComparison.OrdinalIgnoreCase);

    /// <summary>Numbers compare on their digits, so "+39 02 1234" is "39021234".</summary>
    private static bool SameNumber(string? a, string? b)
    {
        var x = new string((a ?? "").Where(char.IsDigit).ToArray());
        var y = new string((b ?? "").Where(char.IsDigit).ToArray());
        return x.Length > 0 && (x == y || x.TrimStart('0') == y.TrimStart('0'));
    }
}
