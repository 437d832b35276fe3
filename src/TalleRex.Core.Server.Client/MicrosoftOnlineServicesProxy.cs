/*
 * Forwards Microsoft Online Services operations for audit log queries, Azure AD sign-in logs and
 * policies, and PowerShell modules to a remote server through SendPostRequestAsync from the
 * ServiceProxy base class. Every operation comes as a blocking method and an awaitable method.
 * Both forms post the same payload to the same relative route, resolved by
 * EnviromentHelper.GetUri. Each method checks the result's IsSuccess flag and throws the exception
 * from GetException on failure; otherwise it returns Data or nothing. No state is kept here
 * between calls, so any ordering between operations is left to the caller and the server.
 */
using System;
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AuditLog;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : ServiceProxy
    {
        #region AuditLog

        /// <summary>
        /// Blocking form of CreateAuditLogQueryAsync. It returns the AuditLogQuery from the
        /// server's response, not the object passed in, so callers should use the returned
        /// instance.
        /// </summary>
        public AuditLogQuery CreateAuditLogQuery(string tenantId, AuditLogQuery auditLogQuery)
        {
            // RunSync receives a lambda that starts the request, not a task that is already
            // running, and the calling thread waits for its result. The anonymous object takes its
            // property names from the parameters, so renaming tenantId or auditLogQuery changes
            // the names the server receives.
            var result = AsyncHelpers.RunSync(
                () => SendPostRequestAsync<AuditLogQuery,
                object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateAuditLogQuery"), new { tenantId, auditLogQuery }));
            // A failed call never returns data. The exception from GetException is thrown instead,
            // so callers handle failures with try/catch rather than by inspecting a result object.
            if (!result.IsSuccess)
                throw result.GetException();
            // Data is handed back exactly as deserialized, and this proxy does not check it for
            // null.
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of CreateAuditLogQuery, with the same route and payload. A change to one
        /// must be mirrored in the other, or the two forms will send different requests.
        /// </summary>
        public async Task<AuditLogQuery> CreateAuditLogQueryAsync(string tenantId, AuditLogQuery auditLogQuery)
        {
            var result = await SendPostRequestAsync<AuditLogQuery,
                object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateAuditLogQuery"), new { tenantId, auditLogQuery });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Reads a query back by tenantId and queryId. As in the other query-specific methods
        /// below, both identifiers travel together in one payload object.
        /// </summary>
        public AuditLogQuery GetAuditLogQuery(string tenantId, string queryId)
        {
            var result = AsyncHelpers.RunSync(
                () => SendPostRequestAsync<AuditLogQuery,
                object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAuditLogQuery"), new { tenantId, queryId }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        public async Task<AuditLogQuery> GetAuditLogQueryAsync(string tenantId, string queryId)
        {
            var result = await SendPostRequestAsync<AuditLogQuery,
                object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAuditLogQuery"), new { tenantId, queryId });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Returns all records of a query as one array in a single response. GetAuditLogRecordsPage
        /// instead lets the caller bound each response with pageSize.
        /// </summary>
        public AuditLogRecord[] GetAuditLogRecords(string tenantId, string queryId)
        {
            var result = AsyncHelpers.RunSync(
                () => SendPostRequestAsync<AuditLogRecord[],
                object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAuditLogRecords"), new { tenantId, queryId }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        public async Task<AuditLogRecord[]> GetAuditLogRecordsAsync(string tenantId, string queryId)
        {
            var result = await SendPostRequestAsync<AuditLogRecord[],
                object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAuditLogRecords"), new { tenantId, queryId });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// pageSize and pageToken are forwarded unchecked, so zero, negative or null values reach
        /// the server as given. This proxy does no looping: reading further pages is left to the
        /// caller, which supplies the next pageToken on each call.
        /// </summary>
        public AuditLogRecordsPage GetAuditLogRecordsPage(string tenantId, string queryId, int pageSize, string pageToken)
        {
            var result = AsyncHelpers.RunSync(
                () => SendPostRequestAsync<AuditLogRecordsPage,
                object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAuditLogRecordsPage"), new { tenantId, queryId, pageSize, pageToken }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends the same four-field payload as the blocking version. The field names tenantId,
        /// queryId, pageSize and pageToken come straight from the parameter names.
        /// </summary>
        public async Task<AuditLogRecordsPage> GetAuditLogRecordsPageAsync(string tenantId, string queryId, int pageSize, string pageToken)
        {
            var result = await SendPostRequestAsync<AuditLogRecordsPage,
                object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAuditLogRecordsPage"), new { tenantId, queryId, pageSize, pageToken });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Uses the non-generic SendPostRequestAsync because no data comes back. The result is only
        /// checked for success, and nothing is returned.
        /// </summary>
        public void DeleteAuditLogQuery(string tenantId, string queryId)
        {
            var result = AsyncHelpers.RunSync(
                () => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteAuditLogQuery"), new { tenantId, queryId }));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable form of DeleteAuditLogQuery. Because the method is async, a failure is stored
        /// in the returned task and surfaces as the GetException exception when the task is
        /// awaited.
        /// </summary>
        public async Task DeleteAuditLogQueryAsync(string tenantId, string queryId)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteAuditLogQuery"), new { tenantId, queryId });
            if (!result.IsSuccess)
                throw result.GetException();
        }

        #endregion

        #region AzureAD

        /// <summary>
        /// Both date bounds are nullable and are forwarded as they are. The proxy applies no
        /// default range and does not check that startDateTime precedes endDateTime.
        /// </summary>
        public SignInLogModel[] GetSignInLogsBeta(string tenantId, string userPrincipalName, DateTimeOffset? startDateTime, DateTimeOffset? endDateTime)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<SignInLogModel[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSignInLogsBeta"), new { tenantId, userPrincipalName, startDateTime, endDateTime }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        public async Task<SignInLogModel[]> GetSignInLogsBetaAsync(string tenantId, string userPrincipalName, DateTimeOffset? startDateTime, DateTimeOffset? endDateTime)
        {
            var result = await SendPostRequestAsync<SignInLogModel[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetSignInLogsBeta"), new { tenantId, userPrincipalName, startDateTime, endDateTime });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// The TenantSignInLogQuery object is nested under a query property of the payload, next to
        /// the paging values. As with audit log pages, the caller supplies pageToken from call to
        /// call.
        /// </summary>
        public SignInLogsPage GetTenantSignInLogsPage(string tenantId, TenantSignInLogQuery query, int pageSize, string pageToken)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<SignInLogsPage, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTenantSignInLogsPage"), new { tenantId, query, pageSize, pageToken }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        public async Task<SignInLogsPage> GetTenantSignInLogsPageAsync(string tenantId, TenantSignInLogQuery query, int pageSize, string pageToken)
        {
            var result = await SendPostRequestAsync<SignInLogsPage, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTenantSignInLogsPage"), new { tenantId, query, pageSize, pageToken });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// days is sent unchanged, so zero or negative values are not rejected here. The array
        /// returned is whatever the server builds for that window.
        /// </summary>
        public LegacyAuthSignInSummaryItem[] GetLegacyAuthSignInSummary(string tenantId, int days)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<LegacyAuthSignInSummaryItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetLegacyAuthSignInSummary"), new { tenantId, days }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        public async Task<LegacyAuthSignInSummaryItem[]> GetLegacyAuthSignInSummaryAsync(string tenantId, int days)
        {
            var result = await SendPostRequestAsync<LegacyAuthSignInSummaryItem[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetLegacyAuthSignInSummary"), new { tenantId, days });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Sends the tenant settings and the update model together in one object. A false result is
        /// returned as an ordinary value; only a failed request raises an exception.
        /// </summary>
        public Boolean UpdatePasswordResetPolicy(OrganizationO365Settings settings, PasswordResetPoliciesUpdateModel updateModel)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<Boolean, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdatePasswordResetPolicy"), new { settings, updateModel }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        public async Task<Boolean> UpdatePasswordResetPolicyAsync(OrganizationO365Settings settings, PasswordResetPoliciesUpdateModel updateModel)
        {
            var result = await SendPostRequestAsync<Boolean, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdatePasswordResetPolicy"), new { settings, updateModel });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Unlike most methods above, settings is posted directly as the whole payload instead of
        /// being wrapped in an anonymous object. Its fields are therefore not nested under a
        /// settings property.
        /// </summary>
        public UserSettingsModel GetUserSettingsModel(OrganizationO365Settings settings)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<UserSettingsModel, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetUserSettingsModel"), settings));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        public async Task<UserSettingsModel> GetUserSettingsModelAsync(OrganizationO365Settings settings)
        {
            var result = await SendPostRequestAsync<UserSettingsModel, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetUserSettingsModel"), settings);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Also posts settings as the bare payload, the same shape as GetUserSettingsModel.
        /// UpdateAuthorizationPolicyUserConsent below wraps settings and userConsent in one object
        /// instead.
        /// </summary>
        public AuthorizationPolicy GetAuthorizationPolicy(OrganizationO365Settings settings)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<AuthorizationPolicy, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAuthorizationPolicy"), settings));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        public async Task<AuthorizationPolicy> GetAuthorizationPolicyAsync(OrganizationO365Settings settings)
        {
            var result = await SendPostRequestAsync<AuthorizationPolicy, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAuthorizationPolicy"), settings);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Returns nothing. The only outcome the caller sees is whether an exception is thrown,
        /// since the result carries no data beyond its success flag.
        /// </summary>
        public void UpdateAuthorizationPolicyUserConsent(OrganizationO365Settings settings, AuthorizationPolicyUserConsent userConsent)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateAuthorizationPolicyUserConsent"), new { settings, userConsent }));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        public async Task UpdateAuthorizationPolicyUserConsentAsync(OrganizationO365Settings settings, AuthorizationPolicyUserConsent userConsent)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateAuthorizationPolicyUserConsent"), new { settings, userConsent });
            if (!result.IsSuccess)
                throw result.GetException();
        }

        #endregion

        #region Powershell

        /// <summary>
        /// The module name is posted as a bare string payload, not as a named property, the same
        /// shape InstallPowershellModule uses.
        /// </summary>
        public Boolean IsPowershellModuleInstalled(String name)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync<Boolean, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/IsPowershellModuleInstalled"), name));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        public async Task<Boolean> IsPowershellModuleInstalledAsync(String name)
        {
            var result = await SendPostRequestAsync<Boolean, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/IsPowershellModuleInstalled"), name);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Posts only the module name and returns once the result reports success. Calling
        /// IsPowershellModuleInstalled first lets a caller skip the install request when the module
        /// is already present.
        /// </summary>
        public void InstallPowershellModule(String name)
        {
            var result = AsyncHelpers.RunSync(() => SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/InstallPowershellModule"), name));
            if (!result.IsSuccess)
                throw result.GetException();
        }

        /// <summary>
        /// Awaitable form of InstallPowershellModule. A failed install surfaces as the GetException
        /// exception when the returned task is awaited.
        /// </summary>
        public async Task InstallPowershellModuleAsync(String name)
        {
            var result = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/InstallPowershellModule"), name);
            if (!result.IsSuccess)
                throw result.GetException();
        }

        #endregion
    }
}
