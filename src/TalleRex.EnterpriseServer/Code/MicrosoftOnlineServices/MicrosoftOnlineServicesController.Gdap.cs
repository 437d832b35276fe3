using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.EnterpriseServer.Base.Azure.AzureSecurity;
using TalleRex.EnterpriseServer.Base.Users;
using TalleRex.EnterpriseServer.Code.Data.Entity.Entities;
using TalleRex.EnterpriseServer.Code.Users;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap;

namespace TalleRex.EnterpriseServer.Code.MicrosoftOnlineServices;

/// <summary>
/// GDAP: the partner's delegated admin relationships with its customers' tenants. The relationships live in Partner
/// Center; the panel keeps the ones it created (GdapTickets, by organization) and the policies they are made from
/// (the administrator's AzureGdapPolicy settings, inherited down the owners' tree).
/// </summary>
public partial class MicrosoftOnlineServicesController
{
    private const string GdapActiveStatus = "active";
    private const string GdapApprovalLinkFormat =
        "https://admin.microsoft.com/AdminPortal/Home#/partners/invitation/granularAdminRelationships/{0}";

    public DelegatedAdminRelationship[] GetDelegatedAdminRelationships(bool onlyCreatedInControlPanel, bool onlyPolicyNonCompliant, bool onlyActive)
    {
        var proxy = MsoPartnerProxy();
        var all = proxy.GetDelegatedAdminRelationships() ?? [];
        return GdapFilter(all, onlyCreatedInControlPanel, onlyPolicyNonCompliant, onlyActive, GdapPolicies(GdapAdminUserId()));
    }

    public DelegatedAdminRelationship[] GetDelegatedAdminRelationshipsForOrgExt(int itemId, bool onlyCreatedInControlPanel, bool onlyPolicyNonCompliant, bool onlyActive)
    {
        var tenant = MsoTenantOf(itemId);
        var all = tenant.Proxy.GetDelegatedAdminRelationshipsForOrg(tenant.TenantId) ?? [];
        return GdapFilter(all, onlyCreatedInControlPanel, onlyPolicyNonCompliant, onlyActive, GdapPolicies(GdapOwnerOf(tenant.Org)));
    }

    public DelegatedAdminRelationship[] GetDelegatedAdminRelationshipsForOrg(int itemId)
    {
        // An organization not joined to a tenant yet (the Azure settings page's new tenant form) has no relationship.
        if (_orgs.GetOrganizationO365TenantId(itemId) == null)
            return [];
        var tenant = MsoTenantOf(itemId);
        return tenant.Proxy.GetDelegatedAdminRelationshipsForOrg(tenant.TenantId) ?? [];
    }

    /// <summary>
    /// Asks the customer's tenant for a relationship with the policy's roles and duration (the organization's default
    /// policy when none is named) and keeps it as the panel's.
    /// </summary>
    public DelegatedAdminRelationship CreateDelegatedAdminRelationship(int itemId, string policyName)
    {
        var tenant = MsoTenantOf(itemId);
        var policy = GdapPolicyFor(tenant, policyName)
            ?? throw new InvalidOperationException("No GDAP policy is set: choose one in the Azure GDAP settings.");
        var request = new DelegatedAdminRelationship
        {
            DisplayName = GdapDisplayName(policy, tenant),
            Duration = (policy.Duration > 0 ? policy.Duration : 730).ToString(global::System.Globalization.CultureInfo.InvariantCulture),
            Customer = new GdapCustomer { TenantId = tenant.TenantId, DisplayName = tenant.Org.Name },
            AccessDetails = new AccessDetails
            {
                UnifiedRoles = policy.RoleDefinitionsIds.Select(id => new UnifiedRole { RoleDefinitionId = id }).ToArray(),
            },
        };
        var created = MsoInTask("CREATE_GDAP_RELATIONSHIP", tenant.Org.Name,
            () => tenant.Proxy.CreateDelegatedAdminRelationship(request));
        if (!string.IsNullOrEmpty(created?.Id) && !_db.GdapTickets.Any(t => t.AdminRelationshipId == created.Id))
        {
            _db.GdapTickets.Add(new GdapTicketsEntity
            {
                AdminRelationshipId = created.Id,
                OrgItemId = itemId,
                CreatedTime = DateTimeOffset.UtcNow,
            });
            _db.SaveChanges();
        }
        return created!;
    }

    /// <summary>Gives the policy's security groups their roles on an approved relationship.</summary>
    public void CreateAdminRelationshipAccessAssignments(int itemId, DelegatedAdminRelationship relationship)
    {
        var tenant = MsoTenantOf(itemId);
        var policy = GdapPolicyFor(tenant, null)
            ?? throw new InvalidOperationException("No GDAP policy is set: choose one in the Azure GDAP settings.");
        var existing = tenant.Proxy.GetAccessAssignments(relationship.Id) ?? [];
        MsoInTask("CREATE_GDAP_ACCESS_ASSIGNMENTS", tenant.Org.Name, () =>
        {
            foreach (var assignment in policy.AccessAssignments.Where(a => !string.IsNullOrEmpty(a.SecurityGroupId)))
            {
                if (existing.Any(e => string.Equals(e.AccessContainer?.AccessContainerId, assignment.SecurityGroupId, StringComparison.OrdinalIgnoreCase)))
                    continue;
                tenant.Proxy.CreateAccessAssignment(relationship.Id, new AccessAssignment
                {
                    AccessContainer = new AccessContainer
                    {
                        AccessContainerId = assignment.SecurityGroupId,
                        AccessContainerName = assignment.SecurityGroupName,
                        AccessContainerType = "securityGroup",
                    },
                    AccessDetails = new AccessDetails
                    {
                        UnifiedRoles = assignment.RoleDefinitionsIds.Select(id => new UnifiedRole { RoleDefinitionId = id }).ToArray(),
                    },
                });
            }
        });
    }

    public void CreateAdminRelationshipTerminateRequest(string relationshipId) =>
        MsoInTask("TERMINATE_GDAP_RELATIONSHIP", relationshipId,
            () => MsoPartnerProxy().CreateDelegatedAdminRelationshipRequest(relationshipId, AdminRelationshipRequestAction.Unlock));

    public void CreateAdminRelationshipApprovalRequest(string relationshipId) =>
        MsoInTask("LOCK_GDAP_RELATIONSHIP", relationshipId,
            () => MsoPartnerProxy().CreateDelegatedAdminRelationshipRequest(relationshipId, AdminRelationshipRequestAction.Lock));

    public void DeleteDelegatedAdminRelationship(int itemId, DelegatedAdminRelationship delegatedAdminRelationship)
    {
        var tenant = MsoTenantOf(itemId);
        MsoInTask("DELETE_GDAP_RELATIONSHIP", tenant.Org.Name,
            () => tenant.Proxy.DeleteDelegatedAdminRelationship(delegatedAdminRelationship));
        var kept = _db.GdapTickets.Where(t => t.AdminRelationshipId == delegatedAdminRelationship.Id).ToList();
        if (kept.Count > 0)
        {
            _db.GdapTickets.RemoveRange(kept);
            _db.SaveChanges();
        }
    }

    public void DeleteAccessAssignments(int itemId, string adminRelationshipId)
    {
        var tenant = MsoTenantOf(itemId);
        MsoInTask("DELETE_GDAP_ACCESS_ASSIGNMENTS", tenant.Org.Name, () => tenant.Proxy.DeleteAccessAssignments(adminRelationshipId));
    }

    public DirectoryRole[] GetDirectoryRoles() => MsoPartnerProxy().GetDirectoryRoles() ?? [];

    public AccessAssignment[] GetAccessAssignments(string adminRelationshipId) =>
        MsoPartnerProxy().GetAccessAssignments(adminRelationshipId) ?? [];

    /// <summary>Mails the space owner the link where the customer's global administrator approves the relationship.</summary>
    public void SendAdminRelationshipInvitation(int itemId, string adminRelationshipId) =>
        GdapSendInvitation(itemId, adminRelationshipId, null);

    /// <summary>As <see cref="SendAdminRelationshipInvitation"/>, with the portal page where the new tenant's
    /// administrator password (a documentation password) is read.</summary>
    public void SendAdminRelationshipInvitationExtra(int itemId, string adminRelationshipId, Uri basePortalUrl, int passwordId)
    {
        var passwordLink = basePortalUrl == null ? null : new Uri(basePortalUrl, "documentation/passwords/" + passwordId).ToString();
        GdapSendInvitation(itemId, adminRelationshipId, passwordLink);
    }

    public bool PolicyMatchRelationshipExists(int itemId)
    {
        if (_orgs.GetOrganizationO365TenantId(itemId) == null)
            return false;
        var tenant = MsoTenantOf(itemId);
        var policy = GdapPolicyFor(tenant, null);
        if (policy == null)
            return false;
        var relationships = (tenant.Proxy.GetDelegatedAdminRelationshipsForOrg(tenant.TenantId) ?? []).Where(GdapIsActive);
        return relationships.Any(r => GdapRolesMatch(r, policy)
            && GdapAssignmentsMatch(tenant.Proxy.GetAccessAssignments(r.Id) ?? [], policy));
    }

    public bool CheckPolicyMatchForAdminRelationship(DelegatedAdminRelationship relationship) =>
        GdapPolicies(GdapAdminUserId()).Any(p => GdapRolesMatch(relationship, p));

    public bool RelationshipWithPolicyMatchRolesExists(int itemId)
    {
        var tenant = MsoTenantOf(itemId);
        var policy = GdapPolicyFor(tenant, null);
        return policy != null && (tenant.Proxy.GetDelegatedAdminRelationshipsForOrg(tenant.TenantId) ?? [])
            .Any(r => GdapIsActive(r) && GdapRolesMatch(r, policy));
    }

    public bool CheckPolicyMatchForAdminRelationshipAccessAssignments(DelegatedAdminRelationship relationship)
    {
        var assignments = MsoPartnerProxy().GetAccessAssignments(relationship.Id) ?? [];
        return GdapPolicies(GdapAdminUserId()).Any(p => GdapAssignmentsMatch(assignments, p));
    }

    public string[] GetGdapPolicyNames() =>
        GdapPolicies(_security.IsAuthenticated ? _security.EffectiveUserId : GdapAdminUserId())
            .Select(p => p.PolicyName).Where(n => !string.IsNullOrEmpty(n)).Distinct().ToArray();

    #region GDAP helpers

    /// <summary>The first administrator, whose settings hold the partner-wide GDAP policies.</summary>
    private int GdapAdminUserId() =>
        _db.Users.Where(u => u.RoleID == (int)UserRole.Administrator && !u.IsPeer)
            .OrderBy(u => u.UserID).Select(u => u.UserID).FirstOrDefault();

    private int GdapOwnerOf(TalleRex.Providers.Base.HostedSolution.Organization org) =>
        _db.Packages.Where(p => p.PackageID == org.PackageId).Select(p => p.UserID).FirstOrDefault();

    /// <summary>
    /// The named policies that bind the user; the single unnamed policy of older settings counts as the default one.
    /// </summary>
    private List<GdapPolicy> GdapPolicies(int userId)
    {
        var root = new GdapPolicy(UserSettingsStore.Load(_db, userId, UserSettings.AZURE_GDAP_POLICY));
        var policies = root.AllPolicies.ToList();
        if (policies.Count == 0 && root.RoleDefinitionsIds.Length > 0)
        {
            root.PolicyName = string.IsNullOrEmpty(root.PolicyName) ? "Default" : root.PolicyName;
            root.IsDefault = true;
            policies.Add(root);
        }
        return policies;
    }

    /// <summary>The named policy, else the organization's default, else the default one.</summary>
    private GdapPolicy? GdapPolicyFor(MsoTenant tenant, string? policyName)
    {
        var policies = GdapPolicies(GdapOwnerOf(tenant.Org));
        GdapPolicy? ByName(string? name) => string.IsNullOrEmpty(name) ? null
            : policies.FirstOrDefault(p => string.Equals(p.PolicyName, name, StringComparison.OrdinalIgnoreCase));
        return ByName(policyName) ?? ByName(tenant.Settings.DefaultGdapPolicyName)
            ?? policies.FirstOrDefault(p => p.IsDefault) ?? policies.FirstOrDefault();
    }

    /// <summary>Partner Center takes at most 50 characters and no spaces at the ends.</summary>
    private static string GdapDisplayName(GdapPolicy policy, MsoTenant tenant)
    {
        var name = $"{policy.PartnerName ?? "Partner"}_{tenant.Org.OrganizationId}_{DateTime.UtcNow:yyyyMMddHHmm}";
        return (name.Length > 50 ? name[..50] : name).Trim();
    }

    private static bool GdapIsActive(DelegatedAdminRelationship r) =>
        string.Equals(r.Status, GdapActiveStatus, StringComparison.OrdinalIgnoreCase);

    /// <summary>The relationship grants every role of the policy.</summary>
    private static bool GdapRolesMatch(DelegatedAdminRelationship relationship, GdapPolicy policy)
    {
        var granted = (relationship.AccessDetails?.UnifiedRoles ?? []).Select(r => r.RoleDefinitionId)
            .ToHashSet(StringComparer.OrdinalIgnoreCase);
        return policy.RoleDefinitionsIds.Length > 0 && policy.RoleDefinitionsIds.All(granted.Contains);
    }

    /// <summary>Every security group of the policy holds its roles on the relationship.</summary>
    private static bool GdapAssignmentsMatch(AccessAssignment[] assignments, GdapPolicy policy) =>
        policy.AccessAssignments.All(a => assignments.Any(x =>
            string.Equals(x.AccessContainer?.AccessContainerId, a.SecurityGroupId, StringComparison.OrdinalIgnoreCase)
            && a.RoleDefinitionsIds.All(id => (x.AccessDetails?.UnifiedRoles ?? [])
                .Any(r => string.Equals(r.RoleDefinitionId, id, StringComparison.OrdinalIgnoreCase)))));

    private DelegatedAdminRelationship[] GdapFilter(IEnumerable<DelegatedAdminRelationship> all, bool onlyCreatedInControlPanel,
        bool onlyPolicyNonCompliant, bool onlyActive, List<GdapPolicy> policies)
    {
        var rows = all.Where(r => r != null);
        if (onlyActive)
            rows = rows.Where(GdapIsActive);
        if (onlyCreatedInControlPanel)
        {
            var ours = _db.GdapTickets.Select(t => t.AdminRelationshipId).ToHashSet(StringComparer.OrdinalIgnoreCase);
            rows = rows.Where(r => r.Id != null && ours.Contains(r.Id));
        }
        var list = rows.ToList();
        foreach (var r in list)
            r.ComplianceStatus = policies.Any(p => GdapRolesMatch(r, p));
        return (onlyPolicyNonCompliant ? list.Where(r => r.ComplianceStatus == false) : list).ToArray();
    }

    private void GdapSendInvitation(int itemId, string adminRelationshipId, string? passwordLink)
    {
        var org = MsoOrganization(itemId);
        var ownerId = GdapOwnerOf(org);
        var to = _db.Users.Where(u => u.UserID == ownerId).Select(u => u.Email).FirstOrDefault();
        if (string.IsNullOrWhiteSpace(to))
            throw new InvalidOperationException($"The owner of organization {org.Name} has no e-mail address.");
        var link = string.Format(global::System.Globalization.CultureInfo.InvariantCulture, GdapApprovalLinkFormat,
            Uri.EscapeDataString(adminRelationshipId));
        var body = $"<p>Your partner asks for delegated administration of the Microsoft 365 tenant of {(global::System.Net.WebUtility.HtmlEncode(org.Name))}.</p>"
            + $"<p>A global administrator of the tenant approves it here: <a href=\"{link}\">{link}</a></p>"
            + (passwordLink == null ? "" : $"<p>The tenant's administrator password: <a href=\"{passwordLink}\">{passwordLink}</a></p>");
        var result = Users.MailTemplateLetters.Send(_db, _system, ownerId, "AdminRelationshipInvitationLetter", to,
            new Dictionary<string, string?> { ["OrganizationName"] = org.Name, ["Link"] = link, ["PasswordLink"] = passwordLink ?? "" },
            "Approve the delegated admin relationship", body, true);
        if (result < 0)
            throw new InvalidOperationException($"The invitation was not sent (error {result}).");
    }

    #endregion
}
