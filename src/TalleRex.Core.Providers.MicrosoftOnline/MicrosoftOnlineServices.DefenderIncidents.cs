/*
 * Serves Microsoft Defender and Azure activity data for one organization's Microsoft 365 tenant as
 * part of the larger MicrosoftOnlineServices class. Each call builds a fresh REST client from the
 * organization's settings, the shared application client id and secret, and HttpClientFactory,
 * makes one request, and maps the wire entities into provider models. Most methods return null
 * when the settings carry no TenantId. The incident count and single-incident calls return API
 * error responses as models with HasErrors set. Thrown exceptions are logged and rethrown. The
 * public incident-list methods differ only in the resolved-state filter and day window they pass
 * to a shared overload.
 */
using Microsoft.Kiota.Abstractions;
using Microsoft.Kiota.Abstractions.Authentication;
using TalleRex.Base.Exceptions;
using TalleRex.Base.Log;
using System;
using System.Collections.Generic;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.MicrosoftThreatProtectionApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.ActivityLog;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using Microsoft.Graph;
using System.Threading.Tasks;
using Newtonsoft.Json;
using System.Net.Http;
using System.Linq;
using System.DirectoryServices.AccountManagement;
using TalleRex.Providers.Base.SharePointOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using Microsoft.Extensions.Http;
using Microsoft.Extensions.Caching.Memory;
using TalleRex.Providers.Base.MicrosoftOnlineServices.MicrosoftThreatProtectionApi;


namespace TalleRex.Core.Providers.MicrosoftOnline
{
    public partial class MicrosoftOnlineServices :
            Core.Providers.MicrosoftOnline.ExchangeOnline.ExchangeOnlineService,
            IMicrosoftOnlineServices,
            ISharePointOnlineService,
            IExchangeOnlineServer,
            ITeamsService
    {

        /// <summary>
        /// Returns null, not the prepared result, when the settings have no TenantId, so callers
        /// must handle both a null return and a populated result. There is no try/catch here, so
        /// client exceptions reach the caller without being logged, unlike the other methods in
        /// this class.
        /// </summary>
        public async Task<ExternalLogResult<WindowsDefenderVulnerability[]>> GetDefenderRecommendationVulnerabilities(OrganizationO365Settings o365Settings,
            string recomendationId)
        {
            // Log starts as an empty ExternalLog; nothing in this method adds entries to it.
            var result = new ExternalLogResult<WindowsDefenderVulnerability[]>()
            {
                Log = new ExternalLog(),
            };

            if (!o365Settings.TenantId.HasValue)
                return null;

            // Unlike the incident-count method, which formats TenantId itself, this method takes
            // the tenant id string passed to the client from GetClientParameters.
            GetClientParameters(o365Settings, out string tenantId);
            var client = new WindowsDefenderATPRestApiMachines(tenantId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory)
            {
                Debug = false
            };
            var remediationTasks = await client.GetRecommendationVulnerabilities(recomendationId, 0);

            // Select is lazy, so MapVulnerabilityJson runs only when ToArray materialises the
            // sequence on the next line, once per item: three returned items give a three-element
            // array.
            var map = remediationTasks.Select(x => MapVulnerabilityJson(x));
            result.Result = map.ToArray();


            return result;
        }

        #region api

        /// <summary>
        /// A new client is built on every call and nothing is cached. This overload of
        /// GetClientParameters also yields a subscription id, which the activity-log client takes
        /// alongside the tenant id.
        /// </summary>
        private AzureRestApiClientActivityLog GetAzureRestApiClientActivityLog(OrganizationO365Settings o365Settings)
        {
            GetClientParameters(o365Settings, out string tenantId, out string subscriptionId);

            var clientApp = new AzureRestApiClientActivityLog(tenantId, subscriptionId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);

            return clientApp;
        }
        /// <summary>
        /// Returns organization activity log of azure graph resource
        /// </summary>
        /// <param name="o365Settings"></param>
        /// <param name="fromUtc"></param>
        /// <param name="toUtc"></param>
        /// <returns></returns>
        public AzureActivityLogEvent[] GetActivityLog(OrganizationO365Settings o365Settings,
            DateTime fromUtc, DateTime toUtc)
        {
            // The client call is synchronous here, so a failure inside it may arrive wrapped in an
            // AggregateException; the first catch clause handles that case.
            try
            {
                var api = GetAzureRestApiClientActivityLog(o365Settings);
                var result = api.GetActivityLog(fromUtc, toUtc);
                return result;
            }
            catch (AggregateException e)
            {
                // The whole aggregate is logged before it is unwrapped, so the log keeps every
                // inner exception even though only one is rethrown.
                Log.WriteError("GetActivityLog", e);
                // An aggregate with no inner exception has nothing to unwrap, so it is rethrown as
                // is.
                if (e.InnerException == null)
                    throw;

                // Rethrows the first inner exception with its original stack trace, so callers
                // catch, for example, an HttpRequestException rather than the AggregateException
                // wrapper.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                // The compiler does not treat ExceptionDispatchInfo.Throw as ending the block, so
                // this throw keeps the catch from falling through; it never runs, because the line
                // above always throws.
                throw;
            }
            catch (Exception e)
            {
                // C# requires this general clause to follow the AggregateException clause. Any
                // other exception is logged and rethrown unchanged.
                Log.WriteError("GetActivityLog", e);
                throw;
            }
        }

        #endregion
        /// <summary>
        /// Yields one of three shapes: null (no TenantId or no API result), an error model with
        /// HasErrors set and no Count, or a success model that carries only Count.
        /// </summary>
        public MicrosoftDefenderIncidentsCountModel GetMicrosoftDefenderUnresolvedIncidentsCount(OrganizationO365Settings o365Settings)
        {
            if (!o365Settings.TenantId.HasValue)
                return null;

            try
            {
                // The tenant GUID is formatted with "D", the hyphenated 8-4-4-4-12 form, and the
                // client is built directly from it without going through GetClientParameters.
                var clientApp = new MicrosoftThreatProtectionRestApiIncidents(o365Settings.TenantId.Value.ToString("D"),
                    TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);
                MicrosoftThreatProtectionIncidentsCount result = clientApp.GetUnresolvedIncidentsCount();

                // A null result is treated the same as a missing tenant and returns null, not an
                // error model.
                if (result == null)
                    return null;

                // API failures are returned as data, not thrown, so callers must check HasErrors
                // before reading Count, which stays at its default in this shape.
                if (result.HasErrors)
                    return new MicrosoftDefenderIncidentsCountModel()
                    {
                        ApiUrl = result.Url,
                        ErrorResponseContent = result.ErrorResponseContent,
                        ErrorStatusCode = result.ErrorStatusCode,
                        HasErrors = result.HasErrors
                    };

                // Count comes from the OData count the API returns, not from counting items on
                // this side.
                return new MicrosoftDefenderIncidentsCountModel()
                {
                    Count = result.OdataCount
                };
            }
            catch (Exception e)
            {
                Log.WriteError("GetMicrosoftDefenderUnresolvedIncidentsCount", e);
                throw;
            }
        }

        /// <summary>
        /// Get all the incidents, regardless if they are resolved or not.
        /// </summary>
        /// <param name="o365Settings"></param>
        /// <param name="startWithinLastXDays">Optional - the number of days in which the incidents started.</param>
        /// <returns></returns>
        public MicrosoftDefenderIncidents GetMicrosoftDefenderIncidents(
            OrganizationO365Settings o365Settings, int? startWithinLastXDays)
        {
            // Passes null as the resolved-state argument, which the sibling wrappers set to true
            // or false, and forwards the optional day window unchanged.
            return GetMicrosoftDefenderIncidents(o365Settings, null, startWithinLastXDays);
        }
        /// <summary>
        /// Get all unresolved incidents.
        /// </summary>
        /// <param name="o365Settings"></param>
        /// <returns></returns>
        public MicrosoftDefenderIncidents GetMicrosoftDefenderUnresolvedIncidents(OrganizationO365Settings o365Settings)
        {
            // Passes false for the resolved-state argument and no day window.
            return GetMicrosoftDefenderIncidents(o365Settings, false, null);
        }
        /// <summary>
        /// Get an incident by its ID
        /// </summary>
        /// <param name="o365Settings"></param>
        /// <param name="incidentId"></param>
        /// <returns></returns>
        public MicrosoftDefenderIncident GetMicrosoftDefenderIncidentById(OrganizationO365Settings o365Settings,
            long incidentId)
        {
            // Thin public wrapper. Its name is the one the private helper uses when it logs
            // errors.
            return GetMicrosoftDefenderIncident(o365Settings, incidentId);
        }
        /// <summary>
        /// Get all resolved incidents.
        /// </summary>
        /// <param name="o365Settings"></param>
        /// <returns></returns>
        public MicrosoftDefenderIncidents GetMicrosoftDefenderResolvedIncidents(OrganizationO365Settings o365Settings)
        {
            // Passes true for the resolved-state argument and no day window.
            return GetMicrosoftDefenderIncidents(o365Settings, true, null);
        }

        /// <summary>
        /// Pure delegation: no TenantId check, no logging and no result handling happen at this
        /// level.
        /// </summary>
        public string ExecuteDefenderHuntingQuery(OrganizationO365Settings o365Settings, string query)
        {
            return this.ExecuteMicrosoftDefenderHuntingQuery(o365Settings, query);
        }

        #region Incidents helpers
        /// <summary>
        /// https://docs.microsoft.com/en-us/microsoft-365/security/defender/api-list-incidents?view=o365-worldwide
        /// </summary>
        /// <param name="o365Settings"></param>
        /// <param name="incidentId"></param>
        /// <returns></returns>
        private MicrosoftDefenderIncident GetMicrosoftDefenderIncident(
            OrganizationO365Settings o365Settings, long incidentId)
        {
            // Returns null only for a missing TenantId; API failures yield an error model instead.
            if (!o365Settings.TenantId.HasValue)
                return null;

            try
            {
                // Uses the same GetClientParameters tenant lookup as the vulnerabilities method.
                GetClientParameters(o365Settings, out string tenantId);
                var clientApp = new MicrosoftThreatProtectionRestApiIncidents(tenantId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);
                // The call is synchronous and returns the single incident item, whose HasErrors,
                // Url and error fields describe a failed request.
                MicrosoftThreatProtectionIncidentsJsonItem result = clientApp.GetIncidentById(incidentId);

                // A null result also becomes an error model. The null-conditional defaults give
                // HasErrors true and ErrorStatusCode its default value, so a null result and a
                // failed request look the same to callers apart from the URL and content fields.
                if (result == null || result.HasErrors)
                    return new MicrosoftDefenderIncident
                    {
                        ApiUrl = result?.Url,
                        ErrorResponseContent = result?.ErrorResponseContent,
                        ErrorStatusCode = result?.ErrorStatusCode ?? default,
                        HasErrors = result?.HasErrors ?? true
                    };

                // Maps the nested incident tree: alerts, their devices, and their entities.
                // Alerts, Devices and Entities that come back null become empty lists, while
                // LoggedOnUsers stays null when absent and Tags are passed through as is.
                // Incident, alert and entity timestamps are parsed with the seven-fractional-digit
                // "Z" pattern, whereas a device's FirstSeen is copied raw. FullJson serialises the
                // whole wire item, so it keeps fields this mapping drops.
                return new MicrosoftDefenderIncident
                {
                    IncidentName = result.IncidentName,
                    IncidentUri = result.IncidentUri,
                    IncidentId = result.IncidentId,
                    Tags = result.Tags,
                    Severity = GraphRestApiParsingHelper.ParseEnumToModel<MicrosoftDefenderIncidentSeverityEnum>(result.Severity),
                    Status = GraphRestApiParsingHelper.ParseEnumToModel<MicrosoftDefenderIncidentStatusEnum>(result.Status),
                    AssignedTo = result.AssignedTo,
                    Classification = result.Classification,
                    Determination = result.Determination,
                    CreatedTime = GraphRestApiParsingHelper.ParseDateTimeToLocal(result.CreatedTime, "yyyy-MM-ddTHH:mm:ss.fffffffZ"),
                    Alerts = result.Alerts?.Select(x =>
                        new MicrosoftDefenderIncidentAlert
                        {
                            Title = x.Title,
                            Description = x.Description,
                            InvestigationId = x.InvestigationId,
                            InvestigationState = GraphRestApiParsingHelper.ParseEnumToModel<MicrosoftDefenderIncidentAlertInvestigationStateEnum>(x.InvestigationState),
                            Category = x.Category,
                            Status = GraphRestApiParsingHelper.ParseEnumToModel<MicrosoftDefenderIncidentAlertStatusEnum>(x.Status),
                            ServiceSource = x.ServiceSource,
                            DetectionSource = x.DetectionSource,
                            FirstActivity = GraphRestApiParsingHelper.ParseDateTimeToLocal(x.FirstActivity, "yyyy-MM-ddTHH:mm:ss.fffffffZ"),
                            LastActivity = GraphRestApiParsingHelper.ParseDateTimeToLocal(x.LastActivity, "yyyy-MM-ddTHH:mm:ss.fffffffZ"),
                            Devices = x.Devices?.Select(d => new MicrosoftDefenderIncidentAlertDevice()
                            {
                                DeviceDnsName = d.DeviceDnsName,
                                AadDeviceId = d.AadDeviceId,
                                DefenderAvStatus = d.DefenderAvStatus,
                                FirstSeen = d.FirstSeen,
                                HealthStatus = d.HealthStatus,
                                LoggedOnUsers = d.LoggedOnUsers?.Select(s =>
                                        new MicrosoftDefenderIncidentAlertDeviceUser()
                                        {
                                            AccountName = s.AccountName,
                                            DomainName = s.DomainName
                                        }).ToArray(),
                                MdatpDeviceId = d.MdatpDeviceId,
                                OnboardingStatus = d.OnboardingStatus,
                                OsBuild = d.OsBuild,
                                OsPlatform = d.OsPlatform,
                                OsProcessor = d.OsProcessor,
                                RbacGroupName = d.RbacGroupName,
                                RiskScore = d.RiskScore,
                                Tags = d.Tags,
                                Version = d.Version
                            }).ToList() ?? new List<MicrosoftDefenderIncidentAlertDevice>(),
                            Entities = x.Entities?.Select(e => new MicrosoftDefenderIncidentAlertEntity()
                            {
                                EntityType = e.EntityType,
                                EvidenceCreationTime = GraphRestApiParsingHelper.ParseDateTimeToLocal(e.EvidenceCreationTime, "yyyy-MM-ddTHH:mm:ss.fffffffZ"),
                                Verdict = e.Verdict,
                                RemediationStatus = e.RemediationStatus,
                                RemediationStatusDetails = e.RemediationStatusDetails,
                                Sha1 = e.Sha1,
                                Sha256 = e.Sha256,
                                FileName = e.FileName,
                                FilePath = e.FilePath,
                                ProcessId = e.ProcessId,
                                ProcessCommandLine = e.ProcessCommandLine,
                                ProcessCreationTime = GraphRestApiParsingHelper.ParseDateTimeToLocal(e.ProcessCreationTime, "yyyy-MM-ddTHH:mm:ss.fffffffZ"),
                                ParentProcessId = e.ParentProcessId,
                                ParentProcessCreationTime = GraphRestApiParsingHelper.ParseDateTimeToLocal(e.ParentProcessCreationTime, "yyyy-MM-ddTHH:mm:ss.fffffffZ"),
                                ParentProcessFileName = e.ParentProcessFileName,
                                ParentProcessFilePath = e.ParentProcessFilePath,
                                IpAddress = e.IpAddress,
                                Url = e.Url,
                                AccountName = e.AccountName,
                                DomainName = e.DomainName,
                                UserSid = e.UserSid,
                                AadUserId = e.AadUserId,
                                UserPrincipalName = e.UserPrincipalName,
                                MailboxDisplayName = e.MailboxDisplayName,
                                MailboxAddress = e.MailboxAddress,
                                ClusterBy = e.ClusterBy,
                                ClusterByValue = e.ClusterByValue,
                                EmailCount = e.EmailCount,
                                Sender = e.Sender,
                                Recipient = e.Recipient,
                                Subject = e.Subject,
                                InternetMessageId = e.InternetMessageId,
                                DeliveryAction = e.DeliveryAction,
                                SecurityGroupId = e.SecurityGroupId,
                                SecurityGroupName = e.SecurityGroupName,
                                RegistryHive = e.RegistryHive,
                                RegistryKey = e.RegistryKey,
                                RegistryValueType = e.RegistryValueType,
                                RegistryValue = e.RegistryValue,
                                DetectionStatus = e.DetectionStatus,
                                DeviceId = e.DeviceId,
                                ApplicationId = e.ApplicationId,
                                ApplicationObjectId = e.ApplicationObjectId,
                                ApplicationName = e.ApplicationName,
                                Risk = e.Risk,
                                Publisher = e.Publisher
                            }).ToList() ?? new List<MicrosoftDefenderIncidentAlertEntity>()
                        }).ToList() ?? new List<MicrosoftDefenderIncidentAlert>(),
                    FullJson = JsonConvert.SerializeObject(result),
                };
            }
            catch (Exception e)
            {
                // Errors are logged under the public wrapper's name, not this helper's, and then
                // rethrown.
                Log.WriteError("GetMicrosoftDefenderIncidentById", e);
                throw;
            }
        }
        #endregion
    }
}
