using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.Server.Client
{
    /// <summary>
    /// Client for the server's MicrosoftOnlineServices endpoints; every method posts to a route
    /// under that prefix and turns a failed response into an exception instead of returning it.
    /// </summary>
    public partial class MicrosoftOnlineServicesProxy : ServiceProxy
    {
        /// <summary>
        /// Create a Teams PSTN gateway.
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="sbcDomain"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task<TeamsPstnGatewayInfo> CreateTeamsPstnGatewayAsync(
            string tenantId, string sbcDomain)
        {
            // The two values go as one anonymous object, so the server sees fields named tenantId
            // and sbcDomain; renaming either parameter renames the field sent.
            var response = await this.SendPostRequestAsync<TeamsPstnGatewayInfo, object>(
                this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateTeamsPstnGateway"),
                new { tenantId, sbcDomain });

            // Failure is checked before Data is read, so a caller never gets a half-filled gateway
            // from a failed call.
            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// Ensure the Teams PSTN calling policy is set to Unrestricted at the tenant level.
        /// </summary>
        /// <param name="tenantId"></param>
        /// <exception cref="Exception"></exception>         
        public void EnsureTeamsPstnUsageUnrestricted(string tenantId)
        {
            // RunSync blocks the calling thread until the post completes; the request and route
            // are the same as in the asynchronous version, so the two must be changed together.
            var response = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<string>(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/EnsureTeamsPstnUsageUnrestricted"),
                    tenantId));

            // A void call has nothing to return, so this check is the only way a server-side
            // failure reaches the caller.
            if (!response.IsSuccess)
                throw response.GetException();
        }
        
        /// <summary>
        /// Ensure the Teams PSTN calling policy is set to Unrestricted at the tenant level.
        /// </summary>
        /// <param name="tenantId"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task EnsureTeamsPstnUsageUnrestrictedAsync(string tenantId)
        {
            // Unlike the gateway and route calls, the tenant id is posted as a bare string rather
            // than wrapped in an object, so the server reads the body itself as the id.
            var response =
                await this.SendPostRequestAsync<string>(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/EnsureTeamsPstnUsageUnrestricted"),
                    tenantId);
            
            // Without this check a failed policy change would complete silently.
            if (!response.IsSuccess)
                throw response.GetException();
        }        
        
        /// <summary>
        /// Create a Teams voice route with required properties
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="identity"></param>
        /// <param name="sbcDomain"></param>
        /// <param name="minDigits"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public TeamsOnlineVoiceRouteInfo CreateTeamsVoiceRoute(
            string tenantId, string identity, string sbcDomain, int minDigits)
        {
            // Blocking wrapper over the same post as CreateTeamsVoiceRouteAsync; the anonymous
            // object's member names are the field names the server receives.
            var response = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<TeamsOnlineVoiceRouteInfo, object>(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateTeamsVoiceRoute"),
                    new { tenantId, identity, sbcDomain, minDigits }));

            // Throwing here means a returned route always comes from a successful response.
            if (!response.IsSuccess)
                throw response.GetException();

            // Data is returned as the server sent it; this method adds no null check of its own.
            return response.Data;
        }
        
        /// <summary>
        /// Asynchronously creates a Teams voice route with required properties
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="identity"></param>
        /// <param name="sbcDomain"></param>
        /// <param name="minDigits"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task<TeamsOnlineVoiceRouteInfo> CreateTeamsVoiceRouteAsync(
            string tenantId, string identity, string sbcDomain, int minDigits)
        {
            // Same route and body as the blocking version; the four parameters travel as named
            // fields, so their order in the signature does not matter to the server.
            var response =
                await this.SendPostRequestAsync<TeamsOnlineVoiceRouteInfo, object>(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateTeamsVoiceRoute"),
                    new { tenantId, identity, sbcDomain, minDigits });
            
            // Checked before Data is read, as in every call in this class.
            if (!response.IsSuccess)
                throw response.GetException();

            // Data is returned as the server sent it; this method adds no null check of its own.
            return response.Data;
        }         
        
        /// <summary>
        /// Create a Teams voice routing policy
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="identity"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public TeamsOnlineVoiceRoutingPolicyInfo CreateTeamsVoiceRoutingPolicy(
            string tenantId, string identity)
        {
            // Blocking wrapper: the calling thread waits on the post until the policy is created
            // or the call fails.
            var response = AsyncHelpers.RunSync(() =>
                this.SendPostRequestAsync<TeamsOnlineVoiceRoutingPolicyInfo, object>(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateTeamsVoiceRoutingPolicy"),
                    new { tenantId, identity }));

            // A failed creation throws rather than handing back a policy object.
            if (!response.IsSuccess)
                throw response.GetException();

            // Data is returned as the server sent it; this method adds no null check of its own.
            return response.Data;
        }

        /// <summary>
        /// Create a Teams voice routing policy
        /// </summary>
        /// <param name="tenantId"></param>
        /// <param name="identity"></param>
        /// <returns></returns>
        /// <exception cref="Exception"></exception>
        public async Task<TeamsOnlineVoiceRoutingPolicyInfo> CreateTeamsVoiceRoutingPolicyAsync(
            string tenantId, string identity)
        {
            // Same route and body as the blocking version, so the two must change together.
            var response = 
                await this.SendPostRequestAsync<TeamsOnlineVoiceRoutingPolicyInfo, object>(
                    this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateTeamsVoiceRoutingPolicy"),
                    new { tenantId, identity });

            // Checked before Data is read.
            if (!response.IsSuccess)
                throw response.GetException();

            // Data is returned as the server sent it.
            return response.Data;
        }
    }
}
