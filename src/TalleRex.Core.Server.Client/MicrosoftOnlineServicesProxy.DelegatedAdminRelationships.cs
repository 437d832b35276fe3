/*
 * Forwards Partner Center delegated-admin, directory-role, partner security group and Exchange
 * Online Safe Links operations to the server as POST requests, one endpoint per operation under
 * the MicrosoftOnlineServices path. Each operation comes as a pair: the async method awaits
 * SendPostRequestAsync directly, while the sync twin hands the same call to AsyncHelpers.RunSync
 * and waits for its result. Both then check IsSuccess, throw the exception the result supplies on
 * failure, and otherwise return Data or nothing. The methods keep no state of their own, so they
 * can be called in any order, and every input travels in the request body.
 */
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap;

namespace TalleRex.Core.Server.Client;

public partial class MicrosoftOnlineServicesProxy : ServiceProxy
{
    #region Partner Center

    /// <summary>
    /// Sends the tenant id itself as the request body, not wrapped in an object, and returns the
    /// relationship array decoded into Data. When the call fails, this method throws and returns no
    /// array at all.
    /// </summary>
    public DelegatedAdminRelationship[] GetDelegatedAdminRelationshipsForOrg(string tenantId)
    {
        // The second type argument is object, so the body is whatever the caller passes, here a
        // plain string. The endpoint text must match the one in the async twin so both paths reach
        // the same server action.
        var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<DelegatedAdminRelationship[], object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDelegatedAdminRelationshipsForOrg"), tenantId));

        // Checking IsSuccess before reading Data keeps a failed response from being handed back to
        // the caller as if it were a valid value.
        if (!result.IsSuccess) throw result.GetException();

        return result.Data;
    }

    /// <summary>
    /// Issues the same request as the sync method above but awaits it, so the calling thread is not
    /// held while the server responds.
    /// </summary>
    public async Task<DelegatedAdminRelationship[]> GetDelegatedAdminRelationshipsForOrgAsync(string tenantId)
    {
        var result = await SendPostRequestAsync<DelegatedAdminRelationship[], object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDelegatedAdminRelationshipsForOrg"), tenantId);

        if (!result.IsSuccess) throw result.GetException();

        return result.Data;
    }

    /// <summary>
    /// Posts the whole relationship object as the body and returns the relationship that the
    /// response carries in Data.
    /// </summary>
    public DelegatedAdminRelationship CreateDelegatedAdminRelationship(DelegatedAdminRelationship delegatedAdminRelationship)
    {
        var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<DelegatedAdminRelationship, object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateDelegatedAdminRelationship"), delegatedAdminRelationship));

        if (!result.IsSuccess) throw result.GetException();

        return result.Data;
    }

    public async Task<DelegatedAdminRelationship> CreateDelegatedAdminRelationshipAsync(DelegatedAdminRelationship delegatedAdminRelationship)
    {
        var result = await SendPostRequestAsync<DelegatedAdminRelationship, object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateDelegatedAdminRelationship"), delegatedAdminRelationship);

        if (!result.IsSuccess) throw result.GetException();

        return result.Data;
    }

    /// <summary>
    /// Uses the SendPostRequestAsync overload without a result type, so only success is checked and
    /// nothing is read from the response. A failure still surfaces as an exception.
    /// </summary>
    public void DeleteDelegatedAdminRelationship(DelegatedAdminRelationship delegatedAdminRelationship)
    {
        var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteDelegatedAdminRelationship"), delegatedAdminRelationship));

        if (!result.IsSuccess) throw result.GetException();
    }

    public async Task DeleteDelegatedAdminRelationshipAsync(DelegatedAdminRelationship delegatedAdminRelationship)
    {
        var result = await SendPostRequestAsync(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteDelegatedAdminRelationship"), delegatedAdminRelationship);

        if (!result.IsSuccess) throw result.GetException();
    }

    public AccessAssignment[] GetAccessAssignments(string adminRelationshipId)
    {
        var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<AccessAssignment[], object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAccessAssignments"), adminRelationshipId));

        if (!result.IsSuccess) throw result.GetException();

        return result.Data;
    }

    public async Task<AccessAssignment[]> GetAccessAssignmentsAsync(string adminRelationshipId)
    {
        var result = await SendPostRequestAsync<AccessAssignment[], object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAccessAssignments"), adminRelationshipId);

        if (!result.IsSuccess) throw result.GetException();

        return result.Data;
    }

    /// <summary>
    /// Bundles both arguments into an anonymous object whose property names, adminRelationshipId
    /// and accessAssignment, are inferred from the parameter names. Renaming either parameter
    /// therefore changes the body the server receives.
    /// </summary>
    public AccessAssignment CreateAccessAssignment(string adminRelationshipId, AccessAssignment accessAssignment)
    {
        var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<AccessAssignment, object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateAccessAssignment"), new { adminRelationshipId, accessAssignment }));

        if (!result.IsSuccess) throw result.GetException();

        return result.Data;
    }

    public async Task<AccessAssignment> CreateAccessAssignmentAsync(string adminRelationshipId, AccessAssignment accessAssignment)
    {
        var result = await SendPostRequestAsync<AccessAssignment, object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateAccessAssignment"), new { adminRelationshipId, accessAssignment });

        if (!result.IsSuccess) throw result.GetException();

        return result.Data;
    }

    /// <summary>
    /// Posts only the relationship id, with no individual assignment, so this request identifies a
    /// relationship rather than a single assignment.
    /// </summary>
    public void DeleteAccessAssignments(string adminRelationshipId)
    {
        var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteAccessAssignments"), adminRelationshipId));

        if (!result.IsSuccess) throw result.GetException();
    }

    public async Task DeleteAccessAssignmentsAsync(string adminRelationshipId)
    {
        var result = await SendPostRequestAsync(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteAccessAssignments"), adminRelationshipId);

        if (!result.IsSuccess) throw result.GetException();
    }

    /// <summary>
    /// The action value travels next to the relationship id in one anonymous object, and both
    /// property names are inferred from the parameters in the same way as in
    /// CreateAccessAssignment.
    /// </summary>
    public void CreateDelegatedAdminRelationshipRequest(string adminRelationshipId, AdminRelationshipRequestAction action)
    {
        var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateDelegatedAdminRelationshipRequest"), new { adminRelationshipId, action }));

        if (!result.IsSuccess) throw result.GetException();
    }

    public async Task CreateDelegatedAdminRelationshipRequestAsync(string adminRelationshipId, AdminRelationshipRequestAction action)
    {
        var result = await SendPostRequestAsync(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateDelegatedAdminRelationshipRequest"), new { adminRelationshipId, action });

        if (!result.IsSuccess) throw result.GetException();
    }

    #endregion

    #region AzureAD

    public DirectoryRole[] GetDirectoryRoles()
    {
        // Sends an empty anonymous object as the body because this call has no inputs, yet the
        // POST helper still takes a payload.
        var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<DirectoryRole[], object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDirectoryRoles"), new { }));

        if (!result.IsSuccess) throw result.GetException();

        return result.Data;
    }

    public async Task<DirectoryRole[]> GetDirectoryRolesAsync()
    {
        var result = await SendPostRequestAsync<DirectoryRole[], object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDirectoryRoles"), new { });

        if (!result.IsSuccess) throw result.GetException();

        return result.Data;
    }

    #endregion

    #region GDAP

    /// <summary>
    /// Like GetDirectoryRoles, this call has no inputs and posts an empty anonymous object to
    /// satisfy the helper's payload parameter.
    /// </summary>
    public OrganizationSecurityGroup[] GetPartnerSecurityGroups()
    {
        var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<OrganizationSecurityGroup[], object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetPartnerSecurityGroups"), new { }));

        if (!result.IsSuccess) throw result.GetException();

        return result.Data;
    }

    public async Task<OrganizationSecurityGroup[]> GetPartnerSecurityGroupsAsync()
    {
        var result = await SendPostRequestAsync<OrganizationSecurityGroup[], object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetPartnerSecurityGroups"), new { });

        if (!result.IsSuccess) throw result.GetException();

        return result.Data;
    }

    #endregion

    #region Safe Links Policy

    /// <summary>
    /// Credentials are sent in the same anonymous object as the identity on every Safe Links call,
    /// because this proxy stores no credentials between requests.
    /// </summary>
    public ExchangeOnlineSafeLinksPolicy[] GetSafeLinksPolicies(ExchangeOnlineCredentials credentials, string identity)
    {
        var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeOnlineSafeLinksPolicy[], object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSafeLinksPolicies"), new { credentials, identity }));

        if (!result.IsSuccess) throw result.GetException();

        return result.Data;
    }

    public async Task<ExchangeOnlineSafeLinksPolicy[]> GetSafeLinksPoliciesAsync(ExchangeOnlineCredentials credentials, string identity)
    {
        var result = await SendPostRequestAsync<ExchangeOnlineSafeLinksPolicy[], object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSafeLinksPolicies"), new { credentials, identity });

        if (!result.IsSuccess) throw result.GetException();

        return result.Data;
    }

    /// <summary>
    /// Returns the string that the endpoint places in Data. Unlike update and remove, the create
    /// call reads a result back from the response.
    /// </summary>
    public string CreateSafeLinksPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineSafeLinksPolicy policy)
    {
        var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateSafeLinksPolicy"), new { credentials, policy }));

        if (!result.IsSuccess) throw result.GetException();

        return result.Data;
    }

    public async Task<string> CreateSafeLinksPolicyAsync(ExchangeOnlineCredentials credentials, ExchangeOnlineSafeLinksPolicy policy)
    {
        var result = await SendPostRequestAsync<string, object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateSafeLinksPolicy"), new { credentials, policy });

        if (!result.IsSuccess) throw result.GetException();

        return result.Data;
    }

    /// <summary>
    /// Sends the full policy together with the credentials. Like remove, it reports nothing back
    /// and signals failure only through an exception.
    /// </summary>
    public void UpdateSafeLinksPolicy(ExchangeOnlineCredentials credentials, ExchangeOnlineSafeLinksPolicy policy)
    {
        var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateSafeLinksPolicy"), new { credentials, policy }));

        if (!result.IsSuccess) throw result.GetException();
    }

    public async Task UpdateSafeLinksPolicyAsync(ExchangeOnlineCredentials credentials, ExchangeOnlineSafeLinksPolicy policy)
    {
        var result = await SendPostRequestAsync(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateSafeLinksPolicy"), new { credentials, policy });

        if (!result.IsSuccess) throw result.GetException();
    }

    /// <summary>
    /// Names the policy to remove by an identity string, the same kind of value the Get methods
    /// take, rather than by a policy object.
    /// </summary>
    public void RemoveSafeLinksPolicy(ExchangeOnlineCredentials credentials, string identity)
    {
        var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveSafeLinksPolicy"), new { credentials, identity }));

        if (!result.IsSuccess) throw result.GetException();
    }

    public async Task RemoveSafeLinksPolicyAsync(ExchangeOnlineCredentials credentials, string identity)
    {
        var result = await SendPostRequestAsync(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveSafeLinksPolicy"), new { credentials, identity });

        if (!result.IsSuccess) throw result.GetException();
    }

    #endregion

    #region Safe Links Rule

    /// <summary>
    /// Uses the same payload shape as GetSafeLinksPolicies, credentials plus identity, and differs
    /// only in its endpoint and result type.
    /// </summary>
    public ExchangeOnlineSafeLinksRule[] GetSafeLinksRules(ExchangeOnlineCredentials credentials, string identity)
    {
        var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<ExchangeOnlineSafeLinksRule[], object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSafeLinksRules"), new { credentials, identity }));

        if (!result.IsSuccess) throw result.GetException();

        return result.Data;
    }

    public async Task<ExchangeOnlineSafeLinksRule[]> GetSafeLinksRulesAsync(ExchangeOnlineCredentials credentials, string identity)
    {
        var result = await SendPostRequestAsync<ExchangeOnlineSafeLinksRule[], object>(
            EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSafeLinksRules"), new { credentials, identity });

        if (!result.IsSuccess) throw result.GetException();

        return result.Data;
    }
    #endregion
}
