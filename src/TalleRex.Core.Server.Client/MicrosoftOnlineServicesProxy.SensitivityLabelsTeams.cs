/*
 * Forwards Entra group membership, tenant sensitivity label, Teams ownership and channel document
 * operations to a server. Each call's arguments are posted to a "MicrosoftOnlineServices/..."
 * route resolved through EnviromentHelper.GetUri. Every operation comes as a blocking method and
 * an async twin that post the same route and body, and the blocking form runs the async send
 * through Helpers.AsyncHelpers.RunSync. Each method checks the response's IsSuccess and throws the
 * exception built by GetException on failure. Otherwise it returns Data unchanged, so callers get
 * either a result or an exception, never an unsuccessful response.
 */
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAccessGroups;
using TalleRex.Providers.Base.MicrosoftOnlineServices.SensitivityLabels;
using TalleRex.Providers.Base.MicrosoftOnlineServices.TeamsChannelsDocuments;
using OrganizationO365Settings = TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings;
using Helpers = TalleRex.Base.BaseProxy.Helpers;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : ServiceProxy
    {
        /// <summary>
        /// Blocking form of AddEntraGroupMemberAsync; both post the same route and body, so a
        /// change to one must be mirrored in the other.
        /// </summary>
        public EntraGroupMembershipChange AddEntraGroupMember(OrganizationO365Settings settings, string groupId, string memberId)
        {
            // The body is an anonymous object whose member names come from the variables settings,
            // groupId and memberId, so renaming a parameter also renames the posted member.
            var response = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<EntraGroupMembershipChange, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/AddEntraGroupMember"), new { settings, groupId, memberId }));
            // A failed response is turned into an exception here instead of being returned, so the
            // caller never receives Data from an unsuccessful call.
            if (!response.IsSuccess) throw response.GetException();
            // On success Data is returned as received, with no null or content check in this
            // method.
            return response.Data;
        }

        /// <summary>
        /// Awaits the post instead of blocking, and applies the same success check and exception
        /// path as the blocking form.
        /// </summary>
        public async Task<EntraGroupMembershipChange> AddEntraGroupMemberAsync(OrganizationO365Settings settings, string groupId, string memberId)
        {
            var response = await SendPostRequestAsync<EntraGroupMembershipChange, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/AddEntraGroupMember"), new { settings, groupId, memberId });
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Mirrors AddEntraGroupMember with the same settings, groupId and memberId body but posts
        /// to the RemoveEntraGroupMember route; both operations share the
        /// EntraGroupMembershipChange result type.
        /// </summary>
        public EntraGroupMembershipChange RemoveEntraGroupMember(OrganizationO365Settings settings, string groupId, string memberId)
        {
            var response = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<EntraGroupMembershipChange, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveEntraGroupMember"), new { settings, groupId, memberId }));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Async twin of RemoveEntraGroupMember; the route, body members and failure handling must
        /// stay identical to it.
        /// </summary>
        public async Task<EntraGroupMembershipChange> RemoveEntraGroupMemberAsync(OrganizationO365Settings settings, string groupId, string memberId)
        {
            var response = await SendPostRequestAsync<EntraGroupMembershipChange, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveEntraGroupMember"), new { settings, groupId, memberId });
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Unlike the other operations, this one posts settings itself as the body rather than
        /// wrapping it in an anonymous object, so the body is the settings object and has no member
        /// named settings.
        /// </summary>
        public TenantSensitivityLabel[] GetTenantSensitivityLabels(OrganizationO365Settings settings)
        {
            var response = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<TenantSensitivityLabel[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTenantSensitivityLabels"), settings));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Uses the same unwrapped settings body as the blocking form and returns the label array
        /// as received.
        /// </summary>
        public async Task<TenantSensitivityLabel[]> GetTenantSensitivityLabelsAsync(OrganizationO365Settings settings)
        {
            var response = await SendPostRequestAsync<TenantSensitivityLabel[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTenantSensitivityLabels"), settings);
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Sends tenantDomain, the label definitions and policyName together with settings in one
        /// body, so the whole deployment is a single request and the returned
        /// SensitivityLabelDeploymentResult is all the caller learns about it.
        /// </summary>
        public SensitivityLabelDeploymentResult DeployDefaultSensitivityLabels(OrganizationO365Settings settings, string tenantDomain, SensitivityLabelDefinition[] labels, string policyName)
        {
            var response = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<SensitivityLabelDeploymentResult, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/DeployDefaultSensitivityLabels"), new { settings, tenantDomain, labels, policyName }));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Async twin of DeployDefaultSensitivityLabels with the same four-member body and route.
        /// </summary>
        public async Task<SensitivityLabelDeploymentResult> DeployDefaultSensitivityLabelsAsync(OrganizationO365Settings settings, string tenantDomain, SensitivityLabelDefinition[] labels, string policyName)
        {
            var response = await SendPostRequestAsync<SensitivityLabelDeploymentResult, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeployDefaultSensitivityLabels"), new { settings, tenantDomain, labels, policyName });
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Posts the expected label names alongside settings; no comparison against the tenant's
        /// labels happens in this method, which only returns the status the server sends back.
        /// </summary>
        public SensitivityLabelComplianceStatus CheckSensitivityLabelCompliance(OrganizationO365Settings settings, string[] expectedLabelNames)
        {
            var response = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<SensitivityLabelComplianceStatus, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CheckSensitivityLabelCompliance"), new { settings, expectedLabelNames }));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Async twin of CheckSensitivityLabelCompliance; same route, body and exception path.
        /// </summary>
        public async Task<SensitivityLabelComplianceStatus> CheckSensitivityLabelComplianceAsync(OrganizationO365Settings settings, string[] expectedLabelNames)
        {
            var response = await SendPostRequestAsync<SensitivityLabelComplianceStatus, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CheckSensitivityLabelCompliance"), new { settings, expectedLabelNames });
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// The body carries teamId, documentsPolicy and the owner user principal names with
        /// settings, and the returned TeamChannelSettings is passed through unchanged.
        /// </summary>
        public TeamChannelSettings AttachTeam(OrganizationO365Settings settings, string teamId, DocumentsPolicy documentsPolicy, string[] teamOwnerUserPrincipalNames)
        {
            var response = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<TeamChannelSettings, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/AttachTeam"), new { settings, teamId, documentsPolicy, teamOwnerUserPrincipalNames }));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Async twin of AttachTeam; keep its anonymous body members identical, since their names
        /// are part of what is posted.
        /// </summary>
        public async Task<TeamChannelSettings> AttachTeamAsync(OrganizationO365Settings settings, string teamId, DocumentsPolicy documentsPolicy, string[] teamOwnerUserPrincipalNames)
        {
            var response = await SendPostRequestAsync<TeamChannelSettings, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/AttachTeam"), new { settings, teamId, documentsPolicy, teamOwnerUserPrincipalNames });
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Returns the server's TeamOwnerActionResult array; this method does not check its length
        /// against teamOwnerUserPrincipalNames.
        /// </summary>
        public TeamOwnerActionResult[] SyncTeamOwners(OrganizationO365Settings settings, string teamId, string[] teamOwnerUserPrincipalNames)
        {
            var response = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<TeamOwnerActionResult[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/SyncTeamOwners"), new { settings, teamId, teamOwnerUserPrincipalNames }));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Async twin of SyncTeamOwners with the same teamId and owner-name body.
        /// </summary>
        public async Task<TeamOwnerActionResult[]> SyncTeamOwnersAsync(OrganizationO365Settings settings, string teamId, string[] teamOwnerUserPrincipalNames)
        {
            var response = await SendPostRequestAsync<TeamOwnerActionResult[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/SyncTeamOwners"), new { settings, teamId, teamOwnerUserPrincipalNames });
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Returns a named tuple; the names GroupId and OwnerResults exist only at compile time,
        /// and the value itself is a ValueTuple whose fields are Item1 and Item2.
        /// </summary>
        public (string GroupId, TeamOwnerActionResult[] OwnerResults) CreateTeamBaseGroup(OrganizationO365Settings settings, string teamBaseName, DocumentsPolicy documentsPolicy, string[] teamOwnerUserPrincipalNames)
        {
            // The tuple type is the response type argument, so reading Data has to produce a
            // ValueTuple whose Item1 holds the group id and Item2 the owner results.
            var response = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<(string GroupId, TeamOwnerActionResult[] OwnerResults), object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateTeamBaseGroup"), new { settings, teamBaseName, documentsPolicy, teamOwnerUserPrincipalNames }));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Async twin of CreateTeamBaseGroup; the same tuple response type and four-member body.
        /// </summary>
        public async Task<(string GroupId, TeamOwnerActionResult[] OwnerResults)> CreateTeamBaseGroupAsync(OrganizationO365Settings settings, string teamBaseName, DocumentsPolicy documentsPolicy, string[] teamOwnerUserPrincipalNames)
        {
            var response = await SendPostRequestAsync<(string GroupId, TeamOwnerActionResult[] OwnerResults), object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateTeamBaseGroup"), new { settings, teamBaseName, documentsPolicy, teamOwnerUserPrincipalNames });
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Uses the SendPostRequestAsync overload without a response type, so no Data is read and
        /// success shows only as returning without an exception.
        /// </summary>
        public void HideGroupFromAddressLists(OrganizationO365Settings settings, string groupId)
        {
            // The body holds settings and groupId, and nothing from the response beyond IsSuccess
            // is used.
            var response = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/HideGroupFromAddressLists"), new { settings, groupId }));
            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Async twin of HideGroupFromAddressLists; completes the returned Task on success and
        /// throws on failure.
        /// </summary>
        public async Task HideGroupFromAddressListsAsync(OrganizationO365Settings settings, string groupId)
        {
            var response = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/HideGroupFromAddressLists"), new { settings, groupId });
            if (!response.IsSuccess) throw response.GetException();
        }

        /// <summary>
        /// Posts baseGroupId and channelDisplayName with settings and returns the server's
        /// TeamChannelSettings, the same type AttachTeam returns.
        /// </summary>
        public TeamChannelSettings CreateTeamAndChannel(OrganizationO365Settings settings, string baseGroupId, string channelDisplayName)
        {
            var response = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<TeamChannelSettings, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateTeamAndChannel"), new { settings, baseGroupId, channelDisplayName }));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Async twin of CreateTeamAndChannel with the same route and body.
        /// </summary>
        public async Task<TeamChannelSettings> CreateTeamAndChannelAsync(OrganizationO365Settings settings, string baseGroupId, string channelDisplayName)
        {
            var response = await SendPostRequestAsync<TeamChannelSettings, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateTeamAndChannel"), new { settings, baseGroupId, channelDisplayName });
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Posts driveId and rootFolderId with settings; the return type is a flat
        /// TeamChannelDocument array, and this method adds no nesting or ordering of its own.
        /// </summary>
        public TeamChannelDocument[] GetTeamsChannelDocumentsTree(OrganizationO365Settings settings, string driveId, string rootFolderId)
        {
            var response = Helpers.AsyncHelpers.RunSync(() => SendPostRequestAsync<TeamChannelDocument[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTeamsChannelDocumentsTree"), new { settings, driveId, rootFolderId }));
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Async twin of GetTeamsChannelDocumentsTree; same route, body and success check.
        /// </summary>
        public async Task<TeamChannelDocument[]> GetTeamsChannelDocumentsTreeAsync(OrganizationO365Settings settings, string driveId, string rootFolderId)
        {
            var response = await SendPostRequestAsync<TeamChannelDocument[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTeamsChannelDocumentsTree"), new { settings, driveId, rootFolderId });
            if (!response.IsSuccess) throw response.GetException();
            return response.Data;
        }
    }
}
