/*
 * Keeps an application's certificate and client-secret credentials current through a Graph
 * applications client, and passes tenant report and audit-log requests on to Graph clients. The
 * certificate path decodes the configured PKCS#12 certificate and compares its thumbprint with the
 * application's key credentials, pushing it only when none match. The password helpers match the
 * stored secret to a credential by its hint, read its end date through GetPasswordEndDateTime, and
 * add a new secret when the end falls inside the refresh window. Each public report method builds
 * a new client for the requested tenant. The async audit-log methods route through AuditLogAction,
 * which turns Graph and HTTP failures into BusinessErrorException.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Applications;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;
using TalleRex.Providers.Base.HostedSolution;
using Microsoft.Graph.Models.ODataErrors;
using TalleRex.Base.Extensions;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Extensions;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Exceptions;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AuditLog;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    public partial class MicrosoftOnlineServices
    {
        /// <summary>
        /// Builds a list of zero or one certificate from the base64 setting. It does nothing when
        /// any existing key credential's CustomKeyIdentifier equals a certificate thumbprint,
        /// ignoring case. If no certificate is configured, the list is empty, the match check is
        /// false, and an empty key credential array is sent.
        /// </summary>
        private void UpdateApplicationKeyCredentials(string id, GraphRestApiClientApplications client,
            KeyCredential[] applicationKeyCredentials)
        {
            List<X509Certificate2> certificates = new List<X509Certificate2>();
            if (!MsolTenantApplicationClientCertificate.IsNullOrEmpty())
            {
                // The PKCS#12 blob is loaded with a null password and the default key set.
                X509Certificate2 certificate = X509CertificateLoader.LoadPkcs12(System.Convert.FromBase64String(MsolTenantApplicationClientCertificate), null, X509KeyStorageFlags.DefaultKeySet);
                certificates.Add(certificate);
            }

            // The finally block disposes the loaded certificates even when the Graph update
            // throws.
            try
            {
                // One matching credential is enough to treat the application as current, whatever
                // other credentials it holds.
                bool isUpToDate =
                    applicationKeyCredentials.Any(k =>
                        certificates.Any(c => c.Thumbprint.EqualsCI(k.CustomKeyIdentifier)));
                if (isUpToDate) return;

                UpdateApplicationCertificate(id, client, certificates.ToArray());
            }
            finally
            {
                foreach (X509Certificate2 certificate in certificates)
                {
                    certificate.Dispose();
                }
            }
        }

        /// <summary>
        /// Sends an Application object whose only set property is KeyCredentials, so the update
        /// carries exactly one entry per given certificate.
        /// </summary>
        private static void UpdateApplicationCertificate(string id, GraphRestApiClientApplications client,
            X509Certificate2[] certificates)
        {
            Application application = new Application();
            List<KeyCredential> updatedKeyCredentials = new List<KeyCredential>();
            foreach (X509Certificate2 certificate in certificates)
            {
                // The thumbprint is uppercased so that later comparisons against
                // CustomKeyIdentifier match. KeyId is a new GUID in hyphenated "D" form. Key holds
                // the base64 of the public certificate, because X509ContentType.Cert exports no
                // private key.
                KeyCredential keyCredential = new KeyCredential
                {
                    CustomKeyIdentifier = certificate.Thumbprint.ToUpperInvariant(),
                    DisplayName = certificate.FriendlyName,
                    KeyId = Guid.NewGuid().ToString("D", CultureInfo.InvariantCulture),
                    Type = "AsymmetricX509Cert",
                    Usage = "Verify",
                    Key = System.Convert.ToBase64String(certificate.Export(X509ContentType.Cert))
                };
                updatedKeyCredentials.Add(keyCredential);
            }

            application.KeyCredentials = updatedKeyCredentials.ToArray();
            client.UpdateApplication(application, id);
        }

        /// <summary>
        /// Returns the client secret to use for an application registration, adding
        /// a fresh one when the current credential is missing or expires within
        /// the given number of days.
        /// </summary>
        /// <param name="appSecret">Current stored client secret</param>
        private static string AddOrUpdateApplicationPassword(Application application, string appSecret,
            GraphRestApiClientApplications client, int daysBeforePasswordExpire)
        {
            // A Graph credential hint holds the first characters of the secret, so the credential
            // is found by prefix, ignoring case. A null appSecret throws here. With no match,
            // endDateTime stays MinValue, and a new secret is always added.
            PasswordCredential currentPasswordCredentials = Array.Find(application.PasswordCredentials,
                item => appSecret.StartsWith(item.Hint, StringComparison.OrdinalIgnoreCase));

            DateTime endDateTime = DateTime.MinValue;
            if (currentPasswordCredentials != null)
            {
                endDateTime = GetPasswordEndDateTime(currentPasswordCredentials);
            }

            // With daysBeforePasswordExpire at 30, a secret ending in 20 days is renewed and one
            // ending in 40 days is kept. The local time is converted to UTC because the parsed end
            // time is UTC wall time.
            DateTime refreshWindowEnd = DateTime.Now;
            refreshWindowEnd = refreshWindowEnd.AddDays(daysBeforePasswordExpire);
            if (refreshWindowEnd.ToUniversalTime() > endDateTime)
            {
                // The old credential is not removed here. The caller must store the returned
                // SecretText, since Graph returns it only at creation.
                PasswordCredential newPassword = client.AddApplicationPassword(application.Id);
                appSecret = newPassword.SecretText;
            }

            return appSecret;
        }

        /// <summary>
        /// Returns the client secret to use for an Enterprise application (service
        /// principal), adding a fresh one when the current credential is missing or
        /// expires within the given number of days.
        /// The service principal is located by the client id (<c>appId</c>).
        /// </summary>
        /// <param name="secret">Current stored client secret</param>
        private static string AddOrUpdateServicePrincipalPassword(string appId, string secret, GraphRestApiClientApplications client, int daysBeforePasswordExpire)
        {
            // A missing service principal becomes a business error before any credential lookup.
            ServicePrincipal servicePrincipal = client.GetServicePrincipal(appId);

            if (servicePrincipal == null)
            {
                throw new BusinessErrorException([new BusinessError
                {
                    Message =
                        $"Service principal with AppId '{appId}' not found.",
                    Code = "ServicePrincipalNotFound"
                }]);
            }

            // The matching, window and renewal steps mirror AddOrUpdateApplicationPassword, but
            // they run against the service principal's credentials and its object Id.
            PasswordCredential currentPasswordCredentials = Array.Find(servicePrincipal.PasswordCredentials,
                item => secret.StartsWith(item.Hint, StringComparison.OrdinalIgnoreCase));

            DateTime endDateTime = DateTime.MinValue;
            if (currentPasswordCredentials != null)
            {
                endDateTime = GetPasswordEndDateTime(currentPasswordCredentials);
            }

            DateTime refreshWindowEnd = DateTime.Now;
            refreshWindowEnd = refreshWindowEnd.AddDays(daysBeforePasswordExpire);
            if (refreshWindowEnd.ToUniversalTime() > endDateTime)
            {
                PasswordCredential newPassword = client.AddServicePrincipalPassword(servicePrincipal.Id);
                secret = newPassword.SecretText;
            }

            return secret;
        }

        /// <summary>
        /// If the string cannot be parsed, the result is MinValue, so callers treat the credential
        /// as already expired: it gets renewed, and RemoveExpiredPasswords deletes it. A null
        /// EndDateTime throws in Regex.Replace.
        /// </summary>
        private static DateTime GetPasswordEndDateTime(PasswordCredential currentPasswordCredentials)
        {
            DateTime endDateTime;
            // Graph emits a varying number of fractional second digits
            // ('2026-06-09T01:59:57.6207400Z'), so they are stripped to match
            // a fixed format.
            if (!DateTime.TryParseExact(Regex.Replace(currentPasswordCredentials.EndDateTime, @"\.\d+Z$", "Z"), "yyyy-MM-ddTHH:mm:ssZ", null, DateTimeStyles.None, out endDateTime))
            {
                endDateTime = DateTime.MinValue;
            }

            return endDateTime;
        }

        /// <summary>
        /// Deletes every credential whose end time is already past, including those with
        /// unparseable end dates. Each removal is a separate Graph call keyed by the application Id
        /// and the credential KeyId.
        /// </summary>
        private static void RemoveExpiredPasswords(Application application, GraphRestApiClientApplications client)
        {
            foreach (var item in application.PasswordCredentials)
            {
                DateTime endDateTime = GetPasswordEndDateTime(item);

                if (DateTime.Now.ToUniversalTime() > endDateTime)
                {
                    client.RemovePassword(application.Id, item.KeyId);
                }
            }
        }

        /// <summary>
        /// Union removes duplicates by the element type's equality before the two lists are
        /// combined into one array.
        /// </summary>
        public ApplicationExpiration[] GetApplicationsExpirations(string tenantId)
        {
            return RunWithProcessException(() =>
            {
                // Each call builds its own client from the TalleRex tenant application
                // credentials, scoped to the target tenant.
                MicrosoftGraphApiClientApplications client = new MicrosoftGraphApiClientApplications(TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, tenantId);
                // Both the Enterprise applications (service principals) and the
                // Application registrations are included in the report.
                return client.GetEnterpriseApplicationsExpirations()
                    .Union(client.GetApplicationRegistrationsExpirations())
                    .ToArray();
            });
        }

        public ConsentedAppReportItem[] GetConsentedAppsReport(string tenantId)
        {
            return RunWithProcessException(() =>
            {
                MicrosoftGraphApiClientApplications client = new MicrosoftGraphApiClientApplications(TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, tenantId);

                return client.GetConsentedAppsReport().ToArray();
            });
        }

        public AppRegistrationHygieneItem[] GetAppRegistrationsHygiene(string tenantId)
        {
            return RunWithProcessException(() =>
            {
                MicrosoftGraphApiClientApplications client = new MicrosoftGraphApiClientApplications(TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, tenantId);

                return client.GetAppRegistrationsHygiene().ToArray();
            });
        }

        public AppConsentAuditItem[] GetConsentedAppsAudit(string tenantId)
        {
            return RunWithProcessException(() =>
            {
                MicrosoftGraphApiClientApplications client = new MicrosoftGraphApiClientApplications(TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, tenantId);

                return client.GetConsentedAppsAudit(tenantId).ToArray();
            });
        }

        public ServicePrincipalConsentItem[] GetServicePrincipalsConsentState(string tenantId)
        {
            return RunWithProcessException(() =>
            {
                MicrosoftGraphApiClientApplications client = new MicrosoftGraphApiClientApplications(TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, tenantId);

                return client.GetServicePrincipalsConsentState(tenantId).ToArray();
            });
        }

        public AppConsentSignalItem[] GetAppConsentSignals(string tenantId)
        {
            return RunWithProcessException(() =>
            {
                MicrosoftGraphApiClientApplications client = new MicrosoftGraphApiClientApplications(TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, tenantId);

                return client.GetAppConsentSignals().ToArray();
            });
        }

        /// <summary>
        /// A null result from the client is also returned as an empty array.
        /// </summary>
        public AppSignInActivityItem[] GetServicePrincipalSignInActivities(string tenantId)
        {
            // The service-principal sign-in report requires Entra ID P1 plus the
            // AuditLog.Read.All permission. When it is unavailable the failure is
            // logged and an empty activity list is returned.
            try
            {
                GraphRestApiClientReports client = new GraphRestApiClientReports(tenantId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);
                return client.GetServicePrincipalSignInActivities() ?? [];
            }
            catch (Exception ex)
            {
                TalleRex.Base.Log.Log.WriteWarning(
                    $"GetServicePrincipalSignInActivities unavailable for tenant '{tenantId}' (requires Entra ID P1 + AuditLog.Read.All): {ex.Message}");
                return [];
            }
        }

        /// <summary>
        /// The ArgumentException clause must stay ahead of the general catch. Otherwise invalid
        /// paging input would be logged and hidden as an empty page.
        /// </summary>
        public AppSignInActivitiesPage GetServicePrincipalSignInActivitiesPage(string tenantId, int pageSize, string pageToken)
        {
            // Same degrade-to-empty-page behaviour as the unpaged variant above:
            // when the report is unavailable an empty page is returned.
            try
            {
                GraphRestApiClientReports client = new GraphRestApiClientReports(tenantId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);
                AppSignInActivitiesPage result = client.GetServicePrincipalSignInActivitiesPage(pageSize, pageToken);
                // A null page is replaced with an empty one, so callers never receive null.
                return result ?? new AppSignInActivitiesPage { Items = [] };
            }
            catch (ArgumentException)
            {
                // Programming bug (e.g. pageSize <= 0). Surface it.
                throw;
            }
            catch (Exception ex)
            {
                TalleRex.Base.Log.Log.WriteWarning(
                    $"GetServicePrincipalSignInActivitiesPage unavailable for tenant '{tenantId}' (requires Entra ID P1 + AuditLog.Read.All): {ex.Message}");
                return new AppSignInActivitiesPage { Items = [] };
            }
        }

        /// <summary>
        /// This method and the other async audit-log methods below go through AuditLogAction, so
        /// Graph OData errors reach callers as BusinessErrorException.
        /// </summary>
        public async Task<AuditLogQuery> CreateAuditLogQuery(string tenantId,
            AuditLogQuery auditLogQuery)
        {
            return await AuditLogAction(tenantId, async client => await client.CreateAuditLogQuery(auditLogQuery));
        }

        public async Task<AuditLogQuery> GetAuditLogQuery(string tenantId,
            string queryId)
        {
            return await AuditLogAction(tenantId, async client => await client.GetAuditLogQuery(queryId));
        }

        public async Task<AuditLogRecord[]> GetAuditLogRecords(string tenantId,
            string queryId)
        {
            return await AuditLogAction(tenantId, async client => await client.GetAuditLogRecords(queryId));
        }

        public async Task<AuditLogRecordsPage> GetAuditLogRecordsPage(string tenantId,
            string queryId, int pageSize, string pageToken)
        {
            return await AuditLogAction(tenantId,
                async client => await client.GetAuditLogRecordsPage(queryId, pageSize, pageToken));
        }

        public async Task DeleteAuditLogQuery(string tenantId, string queryId)
        {
            await AuditLogAction(tenantId, async client => await client.DeleteAuditLogQuery(queryId));
        }

        /// <summary>
        /// Unlike the audit-log methods, failures here are never raised to the caller. Any
        /// exception becomes a warning and an empty array.
        /// </summary>
        public LegacyAuthSignInSummaryItem[] GetLegacyAuthSignInSummary(string tenantId, int days)
        {
            // Sign-in logs require Entra ID P1 plus AuditLog.Read.All. When the
            // read fails a warning is logged and an empty summary is returned.
            try
            {
                GraphRestApiClientReports client = GetGraphReportsClient(tenantId);
                return client.GetLegacyAuthSignInSummary(days) ?? [];
            }
            catch (Exception ex)
            {
                TalleRex.Base.Log.Log.WriteWarning(
                    $"GetLegacyAuthSignInSummary unavailable for tenant '{tenantId}' (requires Entra ID P1 + AuditLog.Read.All): {ex.Message}");
                return [];
            }
        }

        /// <summary>
        /// Start and end times may be null and are passed to the client unchanged.
        /// </summary>
        public async Task<List<SignInLogModel>> GetSignInLogsBeta(string tenantId, string userPrincipalName,
            DateTimeOffset? startDateTime, DateTimeOffset? endDateTime)
        {
            return await AuditLogAction(tenantId, async client =>
                await client.GetSignInLogs(userPrincipalName, startDateTime, endDateTime));
        }

        public async Task<SignInLogsPage> GetTenantSignInLogsPage(string tenantId, TenantSignInLogQuery query,
            int pageSize, string pageToken)
        {
            return await AuditLogAction(tenantId,
                async client => await client.GetTenantSignInLogsPage(query, pageSize, pageToken));
        }

        /// <summary>
        /// Builds the Graph reports client for a tenant.
        /// </summary>
        private GraphRestApiClientReports GetGraphReportsClient(string tenantId)
        {
            return new GraphRestApiClientReports(tenantId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);
        }

        /// <summary>
        /// The first branch maps a direct ODataError. The second maps any exception whose immediate
        /// inner exception is an ODataError. The third maps HttpRequestExceptionExt, using
        /// ShortMessage as the error code. Any other exception propagates unchanged, and an
        /// HttpRequestExceptionExt wrapping an ODataError is caught by the second branch.
        /// </summary>
        private async Task<T> AuditLogAction<T>(string tenantId, Func<GraphRestApiClientReports, Task<T>> action)
        {
            try
            {
                GraphRestApiClientReports client = GetGraphReportsClient(tenantId);
                return await action(client);
            }
            catch (ODataError graphApiError)
            {
                throw graphApiError.GetBusinessErrorException();
            }
            catch (Exception ex) when (ex.InnerException is ODataError graphApiError)
            {
                throw graphApiError.GetBusinessErrorException();
            }
            catch (HttpRequestExceptionExt exception)
            {
                throw new BusinessErrorException([new BusinessError { Code = exception.ShortMessage, Message = exception.Message }]);
            }
        }

        /// <summary>
        /// This is the non-generic twin used for actions without a result, such as
        /// DeleteAuditLogQuery. Its catch clauses must stay in step with the generic overload.
        /// </summary>
        private async Task AuditLogAction(string tenantId, Func<GraphRestApiClientReports, Task> action)
        {
            try
            {
                GraphRestApiClientReports client = GetGraphReportsClient(tenantId);
                await action(client);
            }
            catch (ODataError graphApiError)
            {
                throw graphApiError.GetBusinessErrorException();
            }
            catch (Exception ex) when (ex.InnerException is ODataError graphApiError)
            {
                throw graphApiError.GetBusinessErrorException();
            }
            catch (HttpRequestExceptionExt exception)
            {
                throw new BusinessErrorException([new BusinessError { Code = exception.ShortMessage, Message = exception.Message }]);
            }
        }

        /// <summary>
        /// The tenant is resolved first. The Azure settings check then throws before any
        /// subscription lookup, and only the first resolved subscription id is used. An empty
        /// result throws at the index.
        /// </summary>
        private void GetClientParameters(OrganizationO365Settings o365Settings, out string tenantId,
            out string subscriptionId)
        {
            tenantId = GetTenantId(o365Settings);
            CheckAzureSubscriptionExistence(o365Settings);
            subscriptionId = ResolveSubscriptionIds(o365Settings)[0];
        }

        private void GetClientParameters(OrganizationO365Settings o365Settings, out string tenantId)
        {
            tenantId = GetTenantId(o365Settings);
        }

        /// <summary>
        /// This is the same sequence as the single-subscription overload, but every resolved
        /// subscription id is returned.
        /// </summary>
        private void GetClientsParameters(OrganizationO365Settings o365Settings, out string tenantId,
            out string[] subscriptionId)
        {
            tenantId = GetTenantId(o365Settings);
            CheckAzureSubscriptionExistence(o365Settings);
            subscriptionId = ResolveSubscriptionIds(o365Settings);
        }

        /// <summary>
        /// Only a null OrganizationAzureSettings counts as missing. The contents of the settings
        /// are not checked here.
        /// </summary>
        private static void CheckAzureSubscriptionExistence(OrganizationO365Settings o365Settings)
        {
            if (o365Settings.OrganizationAzureSettings == null)
            {
                throw new BasePanelException("Azure subscription is not exists");
            }
        }
    }
}
