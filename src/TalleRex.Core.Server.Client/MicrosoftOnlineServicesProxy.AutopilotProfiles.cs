/*
 * Client-side wrappers that forward Microsoft Online Services operations to server endpoints under
 * the MicrosoftOnlineServices path: Defender hunting queries, Graph security and Defender endpoint
 * resources, Windows Autopilot profiles and their assignments, enrollment status pages, and the
 * start of a two-way authentication. Most operations come as a pair, a blocking method and an
 * awaitable one, which post the same body to the same relative URI built by
 * EnviromentHelper.GetUri through the inherited SendPostRequestAsync. Every method follows one
 * rule. A reply whose IsSuccess is false becomes the exception returned by its GetException, and
 * otherwise its Data is handed back or, for deletes, ignored.
 */
using System;
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using global::TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.HostedSolution;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : ServiceProxy
    {
        /// <summary>
        /// This is the blocking form: AsyncHelpers.RunSync drives the async post on the calling
        /// thread, so the caller gets the string from Data or an exception, never a Task. The body
        /// is an anonymous object whose members take the parameter names settings and query.
        /// Renaming either parameter therefore changes the member names in the body.
        /// </summary>
        public string ExecuteDefenderHuntingQuery(OrganizationO365Settings settings, string query)
        {
            var response = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/ExecuteDefenderHuntingQuery"), new { settings, query }, true));
            // A failed reply is not returned as data. The exception comes from the response itself
            // through GetException, so its type and message are whatever the response carries.
            // Callers should catch around this call rather than test its result.
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// This is the awaitable twin of ExecuteDefenderHuntingQuery, with the same relative URI,
        /// the same body shape and the same failure handling, only without RunSync. Any change to
        /// the endpoint string or body members belongs in both, so the two forms keep sending
        /// identical requests.
        /// </summary>
        public async Task<string> ExecuteDefenderHuntingQueryAsync(OrganizationO365Settings settings, string query)
        {
            var response = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/ExecuteDefenderHuntingQuery"), new { settings, query }, true);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Posts the relative path together with the settings and returns the DefenderApiResponse
        /// from Data. Unlike most methods here, the settings member of the body is named
        /// o365Settings after this parameter. The body shape therefore differs from the
        /// settings-based calls even though the value type is the same.
        /// </summary>
        public TalleRex.Providers.Base.MicrosoftOnlineServices.DefenderTriage.DefenderApiResponse GetGraphSecurityResource(OrganizationO365Settings o365Settings, string relativePath)
        {
            // The first generic argument is the type Data is read as. The second, object, is the
            // declared type of the body, which lets the anonymous object be passed in.
            var response = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.DefenderTriage.DefenderApiResponse, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetGraphSecurityResource"), new { o365Settings, relativePath }, true));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Async counterpart of GetGraphSecurityResource, with the same endpoint, the same
        /// o365Settings and relativePath body, and the same throw-on-failure rule.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.DefenderTriage.DefenderApiResponse> GetGraphSecurityResourceAsync(OrganizationO365Settings o365Settings, string relativePath)
        {
            var response = await SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.DefenderTriage.DefenderApiResponse, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetGraphSecurityResource"), new { o365Settings, relativePath }, true);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Same shape as GetGraphSecurityResource: settings named o365Settings plus a relative
        /// path, with the reply read as DefenderApiResponse. It is sent to the
        /// GetDefenderEndpointResource endpoint, so only the URI string tells the two methods
        /// apart.
        /// </summary>
        public TalleRex.Providers.Base.MicrosoftOnlineServices.DefenderTriage.DefenderApiResponse GetDefenderEndpointResource(OrganizationO365Settings o365Settings, string relativePath)
        {
            var response = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.DefenderTriage.DefenderApiResponse, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDefenderEndpointResource"), new { o365Settings, relativePath }, true));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaitable form of GetDefenderEndpointResource; its URI and body must stay aligned with
        /// the blocking version.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.DefenderTriage.DefenderApiResponse> GetDefenderEndpointResourceAsync(OrganizationO365Settings o365Settings, string relativePath)
        {
            var response = await SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.DefenderTriage.DefenderApiResponse, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDefenderEndpointResource"), new { o365Settings, relativePath }, true);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Here the settings object itself is the request body rather than being wrapped in an
        /// anonymous object. The server therefore receives the settings' own members at the top
        /// level instead of under a settings member. A count model is read back from Data.
        /// </summary>
        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.WindowsAutopilotProfilesCountModel GetWindowsAutopilotProfilesCount(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings settings)
        {
            var response = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.WindowsAutopilotProfilesCountModel, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetWindowsAutopilotProfilesCount"), settings, true));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Async counterpart, which also posts settings unwrapped. Wrapping it in only one form
        /// would make the two forms send different bodies to the same endpoint.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.WindowsAutopilotProfilesCountModel> GetWindowsAutopilotProfilesCountAsync(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings settings)
        {
            var response = await SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.WindowsAutopilotProfilesCountModel, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetWindowsAutopilotProfilesCount"), settings, true);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Takes no settings object. The tenant id, the client secret and the user principal name
        /// go as three members of the body, and the string in Data is returned as is.
        /// </summary>
        public string BeginTwoWayAuthentication(string tenantId, string azureMfaClientSecret, string userPrincipalName)
        {
            var response = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/BeginTwoWayAuthentication"), new { tenantId, azureMfaClientSecret, userPrincipalName }, true));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaitable form of BeginTwoWayAuthentication, sending the same three-member body to the
        /// same endpoint.
        /// </summary>
        public async Task<string> BeginTwoWayAuthenticationAsync(string tenantId, string azureMfaClientSecret, string userPrincipalName)
        {
            var response = await SendPostRequestAsync<string, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/BeginTwoWayAuthentication"), new { tenantId, azureMfaClientSecret, userPrincipalName }, true);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// The includeAssignments flag is sent next to settings in the body and is not otherwise
        /// read here. Any difference it makes to the returned profiles comes from the server's
        /// reply, and the array returned is Data as read from that reply.
        /// </summary>
        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneWindowsAutopilotProfile[] GetWindowsAutopilotProfiles(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings settings, bool includeAssignments)
        {
            var response = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneWindowsAutopilotProfile[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetWindowsAutopilotProfiles"), new { settings, includeAssignments }, true));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Async form; its body members settings and includeAssignments must match the blocking
        /// call.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneWindowsAutopilotProfile[]> GetWindowsAutopilotProfilesAsync(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings settings, bool includeAssignments)
        {
            var response = await SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneWindowsAutopilotProfile[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetWindowsAutopilotProfiles"), new { settings, includeAssignments }, true);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Looks up one profile by sending its id as profileId next to settings, and returns the
        /// single profile read from Data.
        /// </summary>
        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneWindowsAutopilotProfile GetWindowsAutopilotProfileById(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings settings, string profileId)
        {
            var response = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneWindowsAutopilotProfile, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetWindowsAutopilotProfileById"), new { settings, profileId }, true));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaitable twin of GetWindowsAutopilotProfileById, with the same endpoint and body.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneWindowsAutopilotProfile> GetWindowsAutopilotProfileByIdAsync(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings settings, string profileId)
        {
            var response = await SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneWindowsAutopilotProfile, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetWindowsAutopilotProfileById"), new { settings, profileId }, true);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Sends the whole profile object in the body along with settings. The value returned is
        /// the profile read from the reply's Data, not the argument passed in, so callers should
        /// use the returned object to see what the server reports.
        /// </summary>
        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneWindowsAutopilotProfile CreateWindowsAutopilotProfile(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings settings, TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneWindowsAutopilotProfile profile)
        {
            var response = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneWindowsAutopilotProfile, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateWindowsAutopilotProfile"), new { settings, profile }, true));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Async form of CreateWindowsAutopilotProfile, with the same settings and profile body.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneWindowsAutopilotProfile> CreateWindowsAutopilotProfileAsync(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings settings, TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneWindowsAutopilotProfile profile)
        {
            var response = await SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneWindowsAutopilotProfile, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateWindowsAutopilotProfile"), new { settings, profile }, true);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Deletion has nothing to return. The overload of SendPostRequestAsync with one type
        /// argument is used and Data is never read. The only outcome a caller sees is a normal
        /// return or the exception from GetException.
        /// </summary>
        public void DeleteWindowsAutopilotProfile(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings settings, string windowsAutopilotProfileId)
        {
            var response = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteWindowsAutopilotProfile"), new { settings, windowsAutopilotProfileId }, true));
            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Awaitable delete. The returned Task completes once the reply has been checked, and
        /// faults with the response's exception when IsSuccess is false.
        /// </summary>
        public async Task DeleteWindowsAutopilotProfileAsync(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings settings, string windowsAutopilotProfileId)
        {
            var response = await SendPostRequestAsync<object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteWindowsAutopilotProfile"), new { settings, windowsAutopilotProfileId }, true);
            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Reads the assignments of one profile, identified by the windowsAutopilotProfileId member
        /// sent with settings, and returns the array from Data.
        /// </summary>
        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneWindowsAutopilotProfileAssignment[] GetWindowsAutopilotProfileAssignments(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings settings, string windowsAutopilotProfileId)
        {
            var response = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneWindowsAutopilotProfileAssignment[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetWindowsAutopilotProfileAssignments"), new { settings, windowsAutopilotProfileId }, true));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Async form of GetWindowsAutopilotProfileAssignments, with the same endpoint and body
        /// members.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneWindowsAutopilotProfileAssignment[]> GetWindowsAutopilotProfileAssignmentsAsync(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings settings, string windowsAutopilotProfileId)
        {
            var response = await SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneWindowsAutopilotProfileAssignment[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetWindowsAutopilotProfileAssignments"), new { settings, windowsAutopilotProfileId }, true);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Creating an assignment needs both the owning profile's id and the assignment object. All
        /// three values go in one body, and the created assignment is read back from Data.
        /// </summary>
        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneWindowsAutopilotProfileAssignment CreateWindowsAutopilotProfileAssignment(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings settings, string windowsAutopilotProfileId, TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneWindowsAutopilotProfileAssignment assignment)
        {
            var response = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneWindowsAutopilotProfileAssignment, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateWindowsAutopilotProfileAssignment"), new { settings, windowsAutopilotProfileId, assignment }, true));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Async form of CreateWindowsAutopilotProfileAssignment; its three body members must stay
        /// in step with the blocking version.
        /// </summary>
        public async Task<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneWindowsAutopilotProfileAssignment> CreateWindowsAutopilotProfileAssignmentAsync(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings settings, string windowsAutopilotProfileId, TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneWindowsAutopilotProfileAssignment assignment)
        {
            var response = await SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneWindowsAutopilotProfileAssignment, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateWindowsAutopilotProfileAssignment"), new { settings, windowsAutopilotProfileId, assignment }, true);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Removes one assignment; both the profile id and the assignment id are sent. As with
        /// profile deletion, Data is not read and failure surfaces only as the thrown exception.
        /// </summary>
        public void DeleteWindowsAutopilotProfileAssignment(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings settings, string windowsAutopilotProfileId, string windowsAutopilotProfileAssignmentId)
        {
            var response = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteWindowsAutopilotProfileAssignment"), new { settings, windowsAutopilotProfileId, windowsAutopilotProfileAssignmentId }, true));
            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Awaitable form of DeleteWindowsAutopilotProfileAssignment, with the same two ids in the
        /// body.
        /// </summary>
        public async Task DeleteWindowsAutopilotProfileAssignmentAsync(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings settings, string windowsAutopilotProfileId, string windowsAutopilotProfileAssignmentId)
        {
            var response = await SendPostRequestAsync<object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteWindowsAutopilotProfileAssignment"), new { settings, windowsAutopilotProfileId, windowsAutopilotProfileAssignmentId }, true);
            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Like GetWindowsAutopilotProfilesCount, this posts settings unwrapped as the body and
        /// returns the page array from Data. No awaitable counterpart is declared next to it, so
        /// callers wanting async must wrap this blocking call themselves.
        /// </summary>
        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneEnrollmentStatusPage[] GetEnrollmentStatusPages(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings settings)
        {
            var response = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.IntuneEnrollmentStatusPage[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetEnrollmentStatusPages"), settings, true));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }
    }
}
