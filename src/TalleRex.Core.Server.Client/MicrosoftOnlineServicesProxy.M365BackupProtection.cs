/*
 * Wraps a set of server routes under "MicrosoftOnlineServices/" as client methods for backup
 * restore sessions, billing policies, protection overviews, backup sites, service app
 * registration, token generation and a Verified ID issuance request. Each method builds a POST
 * body, resolves the route through EnviromentHelper.GetUri, sends it with the base class's
 * SendPostRequestAsync, and either returns the typed Data or throws the exception that the
 * response builds. Most operations come as a blocking method and an awaitable method that send the
 * same route and body. The methods keep no state of their own and can be called in any order.
 */
using TalleRex.Base.BaseProxy;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureBackups;
using TalleRex.Providers.Base.MicrosoftOnlineServices.VerifiedId;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : ServiceProxy
    {

        #region Azure Backups



		/// <summary>
		/// Sends the settings, workload name and session id as one body with the fields
		/// o365Settings, workloadName and restoreSessionId, and returns the server's restore
		/// session. The strings are forwarded as given, so null or empty values are not checked
		/// here.
		/// </summary>
		public Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRestoreSession GetM365BackupRestoreSession(Providers.Base.HostedSolution.OrganizationO365Settings o365Settings, System.String workloadName, System.String restoreSessionId)
        {
            // Property names of the anonymous object become the body's field names when
            // serialized, so renaming a C# parameter is harmless but renaming a property changes
            // what the server receives.
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRestoreSession, Object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetM365BackupRestoreSession"), new { o365Settings = o365Settings, workloadName = workloadName, restoreSessionId = restoreSessionId }));
            // A failed response never returns partial Data: the caller gets an exception from
            // response.GetException instead, so callers must catch rather than test for null.
            if (!response.IsSuccess)
                throw response.GetException();
            // On success Data is returned as deserialized, with no further checks or copying here.
            return response.Data;
        }


		/// <summary>
		/// Awaitable counterpart of the method above, with the same route and body; any change to
		/// the route string or field names must be made in both, or the two variants will call
		/// different endpoints.
		/// </summary>
		public async Task<Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRestoreSession> GetM365BackupRestoreSessionAsync(Providers.Base.HostedSolution.OrganizationO365Settings o365Settings, System.String workloadName, System.String restoreSessionId)
        {
            var response = await this.SendPostRequestAsync<Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRestoreSession, Object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetM365BackupRestoreSession"), new { o365Settings = o365Settings, workloadName = workloadName, restoreSessionId = restoreSessionId });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }


		/// <summary>
		/// Returns the list of restore sessions for the organization described by the settings.
		/// </summary>
		public Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRestoreSessionList GetM365BackupRestoreSessions(Providers.Base.HostedSolution.OrganizationO365Settings o365Settings)
        {
            // Unlike the multi-argument calls, the settings object itself is the whole body, not
            // wrapped in a field named o365Settings, so the server reads its properties at the top
            // level.
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRestoreSessionList, Object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetM365BackupRestoreSessions"), o365Settings));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }


		/// <summary>
		/// Awaitable form of the session list call; it posts the bare settings object just as the
		/// blocking form does.
		/// </summary>
		public async Task<Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRestoreSessionList> GetM365BackupRestoreSessionsAsync(Providers.Base.HostedSolution.OrganizationO365Settings o365Settings)
        {
            var response = await this.SendPostRequestAsync<Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupRestoreSessionList, Object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetM365BackupRestoreSessions"), o365Settings);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Fetches the billing policies for the organization, posting the settings object alone as
        /// the body.
        /// </summary>
        public Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupBillingPolicyResult GetM365BackupBillingPolicies(Providers.Base.HostedSolution.OrganizationO365Settings o365Settings)
        {
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupBillingPolicyResult, Object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetM365BackupBillingPolicies"), o365Settings));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaitable form of the billing policy fetch, same route and bare settings body.
        /// </summary>
        public async Task<Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupBillingPolicyResult> GetM365BackupBillingPoliciesAsync(Providers.Base.HostedSolution.OrganizationO365Settings o365Settings)
        {
            var response = await this.SendPostRequestAsync<Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupBillingPolicyResult, Object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetM365BackupBillingPolicies"), o365Settings);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Posts the subscription id, resource group and region together with the settings and
        /// returns a billing policy result of the same type the fetch methods return, so callers
        /// can handle both the same way.
        /// </summary>
        public Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupBillingPolicyResult EnsureM365BackupBillingPolicy(Providers.Base.HostedSolution.OrganizationO365Settings o365Settings, System.String subscriptionId, System.String resourceGroup, System.String region)
        {
            // All four values go into one body as o365Settings, subscriptionId, resourceGroup and
            // region; nothing is validated before sending, so empty strings reach the server
            // unchanged.
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupBillingPolicyResult, Object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/EnsureM365BackupBillingPolicy"), new { o365Settings = o365Settings, subscriptionId = subscriptionId, resourceGroup = resourceGroup, region = region }));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaitable form of the billing policy call above; the body fields must stay in step with
        /// the blocking version.
        /// </summary>
        public async Task<Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupBillingPolicyResult> EnsureM365BackupBillingPolicyAsync(Providers.Base.HostedSolution.OrganizationO365Settings o365Settings, System.String subscriptionId, System.String resourceGroup, System.String region)
        {
            var response = await this.SendPostRequestAsync<Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupBillingPolicyResult, Object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/EnsureM365BackupBillingPolicy"), new { o365Settings = o365Settings, subscriptionId = subscriptionId, resourceGroup = resourceGroup, region = region });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Returns a protection overview for the organization, sending the settings object alone as
        /// the body.
        /// </summary>
        public Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupProtectionOverview GetM365BackupProtectionOverview(Providers.Base.HostedSolution.OrganizationO365Settings o365Settings)
        {
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupProtectionOverview, Object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetM365BackupProtectionOverview"), o365Settings));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        public async Task<Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupProtectionOverview> GetM365BackupProtectionOverviewAsync(Providers.Base.HostedSolution.OrganizationO365Settings o365Settings)
        {
            var response = await this.SendPostRequestAsync<Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupProtectionOverview, Object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetM365BackupProtectionOverview"), o365Settings);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Returns the same overview type as the plain overview call but hits a separate route,
        /// "GetM365BackupProtectionOverviewWithUnits", so the two must not be merged by type alone.
        /// </summary>
        public Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupProtectionOverview GetM365BackupProtectionOverviewWithUnits(Providers.Base.HostedSolution.OrganizationO365Settings o365Settings)
        {
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupProtectionOverview, Object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetM365BackupProtectionOverviewWithUnits"), o365Settings));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaitable form of the overview-with-units call, sharing its route string with the
        /// blocking form.
        /// </summary>
        public async Task<Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupProtectionOverview> GetM365BackupProtectionOverviewWithUnitsAsync(Providers.Base.HostedSolution.OrganizationO365Settings o365Settings)
        {
            var response = await this.SendPostRequestAsync<Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupProtectionOverview, Object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetM365BackupProtectionOverviewWithUnits"), o365Settings);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Returns the list result of backup sites for the organization, posting the bare settings
        /// object.
        /// </summary>
        public Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupSiteListResult GetM365BackupSites(Providers.Base.HostedSolution.OrganizationO365Settings o365Settings)
        {
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupSiteListResult, Object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetM365BackupSites"), o365Settings));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaitable form of the site list call with the same route and body.
        /// </summary>
        public async Task<Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupSiteListResult> GetM365BackupSitesAsync(Providers.Base.HostedSolution.OrganizationO365Settings o365Settings)
        {
            var response = await this.SendPostRequestAsync<Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupSiteListResult, Object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetM365BackupSites"), o365Settings);
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Posts the settings, auth code, redirect URI and the confirmTakeover flag, and returns
        /// the resulting service app status.
        /// </summary>
        public Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupServiceAppStatus RegisterAndActivateM365BackupServiceApp(Providers.Base.HostedSolution.OrganizationO365Settings o365Settings, System.String authCode, System.String redirectUri, System.Boolean confirmTakeover)
        {
            // The boolean is sent as the field confirmTakeover with its value as given; false is a
            // real value here, not an absent field.
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupServiceAppStatus, Object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/RegisterAndActivateM365BackupServiceApp"), new { o365Settings = o365Settings, authCode = authCode, redirectUri = redirectUri, confirmTakeover = confirmTakeover }));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaitable form of the register-and-activate call; body fields o365Settings, authCode,
        /// redirectUri and confirmTakeover must match the blocking version.
        /// </summary>
        public async Task<Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupServiceAppStatus> RegisterAndActivateM365BackupServiceAppAsync(Providers.Base.HostedSolution.OrganizationO365Settings o365Settings, System.String authCode, System.String redirectUri, System.Boolean confirmTakeover)
        {
            var response = await this.SendPostRequestAsync<Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupServiceAppStatus, Object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/RegisterAndActivateM365BackupServiceApp"), new { o365Settings = o365Settings, authCode = authCode, redirectUri = redirectUri, confirmTakeover = confirmTakeover });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Posts the settings, auth code, redirect URI and the service app id, and returns a status
        /// of the same type as registration.
        /// </summary>
        public Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupServiceAppStatus CancelM365BackupServiceAppTakeover(Providers.Base.HostedSolution.OrganizationO365Settings o365Settings, System.String authCode, System.String redirectUri, System.String serviceAppId)
        {
            // Compared with registration, the body swaps confirmTakeover for serviceAppId; the
            // other three field names are the same.
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupServiceAppStatus, Object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CancelM365BackupServiceAppTakeover"), new { o365Settings = o365Settings, authCode = authCode, redirectUri = redirectUri, serviceAppId = serviceAppId }));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaitable form of the takeover cancel call, same route and four-field body.
        /// </summary>
        public async Task<Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupServiceAppStatus> CancelM365BackupServiceAppTakeoverAsync(Providers.Base.HostedSolution.OrganizationO365Settings o365Settings, System.String authCode, System.String redirectUri, System.String serviceAppId)
        {
            var response = await this.SendPostRequestAsync<Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupServiceAppStatus, Object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CancelM365BackupServiceAppTakeover"), new { o365Settings = o365Settings, authCode = authCode, redirectUri = redirectUri, serviceAppId = serviceAppId });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Posts only the settings and the service app id and returns the resulting app status.
        /// </summary>
        public Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupServiceAppStatus RemoveM365BackupServiceApp(Providers.Base.HostedSolution.OrganizationO365Settings o365Settings, System.String serviceAppId)
        {
            // The body carries two fields, o365Settings and serviceAppId; no auth code is sent on
            // this route.
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupServiceAppStatus, Object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveM365BackupServiceApp"), new { o365Settings = o365Settings, serviceAppId = serviceAppId }));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaitable form of the removal call with the same two-field body.
        /// </summary>
        public async Task<Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupServiceAppStatus> RemoveM365BackupServiceAppAsync(Providers.Base.HostedSolution.OrganizationO365Settings o365Settings, System.String serviceAppId)
        {
            var response = await this.SendPostRequestAsync<Providers.Base.MicrosoftOnlineServices.AzureBackups.M365BackupServiceAppStatus, Object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveM365BackupServiceApp"), new { o365Settings = o365Settings, serviceAppId = serviceAppId });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Posts the settings, auth code, redirect address and expiration in days, and returns the
        /// token result.
        /// </summary>
        public Providers.Base.MicrosoftOnlineServices.AzureBackups.BprtTokenResult GenerateBprtToken(Providers.Base.HostedSolution.OrganizationO365Settings o365Settings, System.String authCode, System.String redirectUrl, System.Int32 expirationDays)
        {
            // This body names its address field redirectUrl, while the service app calls name it
            // redirectUri, so the two cannot share a payload type without changing what the server
            // reads. The expirationDays value is sent as is; zero or negative numbers are not
            // checked here.
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<Providers.Base.MicrosoftOnlineServices.AzureBackups.BprtTokenResult, Object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GenerateBprtToken"), new { o365Settings = o365Settings, authCode = authCode, redirectUrl = redirectUrl, expirationDays = expirationDays }));
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }

        /// <summary>
        /// Awaitable form of the token call; keep redirectUrl and expirationDays spelled exactly as
        /// in the blocking form.
        /// </summary>
        public async Task<Providers.Base.MicrosoftOnlineServices.AzureBackups.BprtTokenResult> GenerateBprtTokenAsync(Providers.Base.HostedSolution.OrganizationO365Settings o365Settings, System.String authCode, System.String redirectUrl, System.Int32 expirationDays)
        {
            var response = await this.SendPostRequestAsync<Providers.Base.MicrosoftOnlineServices.AzureBackups.BprtTokenResult, Object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GenerateBprtToken"), new { o365Settings = o365Settings, authCode = authCode, redirectUrl = redirectUrl, expirationDays = expirationDays });
            if (!response.IsSuccess)
                throw response.GetException();
            return response.Data;
        }


		/// <summary>
		/// Posts the issuer config, claims, state, callback API key and PIN code as one body and
		/// returns the issuance result. Unlike the other methods here, it takes no organization
		/// settings, so the config object is the only context the server gets.
		/// </summary>
		public TalleRex.Providers.Base.MicrosoftOnlineServices.VerifiedId.VerifiedIdIssuanceResult CreateVerifiedIdIssuanceRequest(TalleRex.Providers.Base.MicrosoftOnlineServices.VerifiedId.VerifiedIdIssuerConfig cfg, TalleRex.Providers.Base.MicrosoftOnlineServices.VerifiedId.VerifiedIdClaims claims, System.String state, System.String callbackApiKey, System.String pinCode)
        {
            // Fields are sent as cfg, claims, state, callbackApiKey and pinCode; a null PIN code
            // is passed through, and nothing here decides whether a PIN is required.
            var response = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<TalleRex.Providers.Base.MicrosoftOnlineServices.VerifiedId.VerifiedIdIssuanceResult, Object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateVerifiedIdIssuanceRequest"), new { cfg = cfg, claims = claims, state = state, callbackApiKey = callbackApiKey, pinCode = pinCode }));
            if (!response.IsSuccess)
                throw response.GetException();
            // Returns the deserialized issuance result on success; failures have already thrown
            // above, as in the other calls.
            return response.Data;
        }



        #endregion
    }
}
