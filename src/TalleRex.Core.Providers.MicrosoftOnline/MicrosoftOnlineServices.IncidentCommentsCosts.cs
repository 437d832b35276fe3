/*
 * Wraps several Microsoft cloud REST clients behind one service partial: Defender incident
 * listing, commenting and status updates, resource locks, default sign-in branding, Defender
 * hunting queries, Advisor recommendations, cost queries and monitor metrics. Each public method
 * first resolves tenant or client parameters through GetClientParameters, builds a fresh API
 * client with the shared TalleRex application credentials (and HttpClientFactory where the
 * constructor takes it), makes one call, and maps or passes through the result. No state is kept
 * between calls beyond those shared credentials and the factory. Failures are logged under a
 * method-specific name and rethrown, with AggregateException unwrapped to its inner exception.
 */
using System.Linq;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    public partial class MicrosoftOnlineServices
    {
        #region Microsoft Defender Incidents

        /// <summary>
        /// Returns null when the tenant is not set, an error-only model when the API reports
        /// errors, an empty model when there are no items, and otherwise a model holding one mapped
        /// incident per returned item.
        /// </summary>
        private TalleRex.Providers.Base.MicrosoftOnlineServices.MicrosoftThreatProtectionApi.MicrosoftDefenderIncidents GetMicrosoftDefenderIncidents(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings o365Settings, bool? resolved = null, int? startWithinLastXDays = null)
        {
            // This check runs before the try block, so a missing tenant returns null without
            // logging; callers must tell this null apart from an empty result.
            if (o365Settings.TenantId == null)
                return null;

            // Created before the call so the "no items" path can return it with nothing filled in.
            var result = new TalleRex.Providers.Base.MicrosoftOnlineServices.MicrosoftThreatProtectionApi.MicrosoftDefenderIncidents();

            try
            {
                GetClientParameters(o365Settings, out var tenantId);

                var api = new Api.MicrosoftThreatProtectionRestApiIncidents(tenantId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);

                // Only one of the three API calls is made. resolved == null lists incidents and is
                // the only branch that uses startWithinLastXDays; resolved == true lists resolved
                // incidents; resolved == false lists unresolved ones. For example, (resolved:
                // false, startWithinLastXDays: 7) ignores the 7.
                var apiResult = resolved == null
                    ? api.GetIncidents(startWithinLastXDays)
                    : (resolved.Value ? api.GetResolvedIncidents() : api.GetUnresolvedIncidents());

                // A null apiResult skips this block and falls through to the empty-result return
                // below.
                if (apiResult != null && apiResult.HasErrors)
                {
                    // The error model is a separate instance from result, so its Count and
                    // Incidents are not filled; only the URL, response content, status code and
                    // HasErrors flag are copied across.
                    var errModel = new TalleRex.Providers.Base.MicrosoftOnlineServices.MicrosoftThreatProtectionApi.MicrosoftDefenderIncidents();
                    errModel.ApiUrl = apiResult.Url;
                    errModel.ErrorResponseContent = apiResult.ErrorResponseContent;
                    errModel.ErrorStatusCode = apiResult.ErrorStatusCode;
                    errModel.HasErrors = apiResult.HasErrors;
                    return errModel;
                }

                // Count is left unassigned on this path, so an empty answer and a null answer look
                // the same to the caller.
                if (apiResult?.Items == null || apiResult.Items.Length == 0)
                    return result;

                // Count comes from the service-reported OdataCount, not from Items.Length, so the
                // two values are set independently of each other.
                result.Count = apiResult.OdataCount;

                foreach (var source in apiResult.Items)
                {
                    // Severity and Status go through the shared enum helper, and CreatedTime is
                    // parsed with a fixed pattern of seven fractional-second digits and a trailing
                    // Z.
                    var item = new TalleRex.Providers.Base.MicrosoftOnlineServices.MicrosoftThreatProtectionApi.MicrosoftDefenderIncident
                    {
                        IncidentName = source.IncidentName,
                        IncidentUri = source.IncidentUri,
                        IncidentId = source.IncidentId,
                        Tags = source.Tags,
                        Severity = Api.Helpers.GraphRestApiParsingHelper.ParseEnumToModel<TalleRex.Providers.Base.MicrosoftOnlineServices.MicrosoftThreatProtectionApi.MicrosoftDefenderIncidentSeverityEnum>(source.Severity),
                        Status = Api.Helpers.GraphRestApiParsingHelper.ParseEnumToModel<TalleRex.Providers.Base.MicrosoftOnlineServices.MicrosoftThreatProtectionApi.MicrosoftDefenderIncidentStatusEnum>(source.Status),
                        AssignedTo = source.AssignedTo,
                        Classification = source.Classification,
                        Determination = source.Determination,
                        CreatedTime = Api.Helpers.GraphRestApiParsingHelper.ParseDateTimeToLocal(source.CreatedTime, "yyyy-MM-ddTHH:mm:ss.fffffffZ")
                    };

                    // When an incident has no alerts, item.Alerts is not assigned and keeps
                    // whatever the model gives it by default. Within each alert, though, Devices
                    // and Entities are always set, to an empty list when the source array is null
                    // or empty.
                    if (source.Alerts != null && source.Alerts.Length > 0)
                    {
                        // Every alert date (FirstActivity, LastActivity and the entity evidence
                        // and process times) is parsed with the same seven-digit pattern as
                        // CreatedTime, so a change to that pattern has to be made in all six
                        // places.
                        item.Alerts = source.Alerts.Select(x => new TalleRex.Providers.Base.MicrosoftOnlineServices.MicrosoftThreatProtectionApi.MicrosoftDefenderIncidentAlert
                        {
                            Title = x.Title,
                            Description = x.Description,
                            InvestigationId = x.InvestigationId,
                            InvestigationState = Api.Helpers.GraphRestApiParsingHelper.ParseEnumToModel<TalleRex.Providers.Base.MicrosoftOnlineServices.MicrosoftThreatProtectionApi.MicrosoftDefenderIncidentAlertInvestigationStateEnum>(x.InvestigationState),
                            Category = x.Category,
                            Status = Api.Helpers.GraphRestApiParsingHelper.ParseEnumToModel<TalleRex.Providers.Base.MicrosoftOnlineServices.MicrosoftThreatProtectionApi.MicrosoftDefenderIncidentAlertStatusEnum>(x.Status),
                            ServiceSource = x.ServiceSource,
                            DetectionSource = x.DetectionSource,
                            FirstActivity = Api.Helpers.GraphRestApiParsingHelper.ParseDateTimeToLocal(x.FirstActivity, "yyyy-MM-ddTHH:mm:ss.fffffffZ"),
                            LastActivity = Api.Helpers.GraphRestApiParsingHelper.ParseDateTimeToLocal(x.LastActivity, "yyyy-MM-ddTHH:mm:ss.fffffffZ"),
                            Devices = x.Devices == null || x.Devices.Length == 0
                                ? new System.Collections.Generic.List<TalleRex.Providers.Base.MicrosoftOnlineServices.MicrosoftThreatProtectionApi.MicrosoftDefenderIncidentAlertDevice>()
                                : x.Devices.Select(d => new TalleRex.Providers.Base.MicrosoftOnlineServices.MicrosoftThreatProtectionApi.MicrosoftDefenderIncidentAlertDevice
                                {
                                    DeviceDnsName = d.DeviceDnsName
                                }).ToList(),
                            Entities = x.Entities == null || x.Entities.Length == 0
                                ? new System.Collections.Generic.List<TalleRex.Providers.Base.MicrosoftOnlineServices.MicrosoftThreatProtectionApi.MicrosoftDefenderIncidentAlertEntity>()
                                : x.Entities.Select(e => new TalleRex.Providers.Base.MicrosoftOnlineServices.MicrosoftThreatProtectionApi.MicrosoftDefenderIncidentAlertEntity
                                {
                                    EntityType = e.EntityType,
                                    EvidenceCreationTime = Api.Helpers.GraphRestApiParsingHelper.ParseDateTimeToLocal(e.EvidenceCreationTime, "yyyy-MM-ddTHH:mm:ss.fffffffZ"),
                                    Verdict = e.Verdict,
                                    RemediationStatus = e.RemediationStatus,
                                    RemediationStatusDetails = e.RemediationStatusDetails,
                                    Sha1 = e.Sha1,
                                    Sha256 = e.Sha256,
                                    FileName = e.FileName,
                                    FilePath = e.FilePath,
                                    ProcessId = e.ProcessId,
                                    ProcessCommandLine = e.ProcessCommandLine,
                                    ProcessCreationTime = Api.Helpers.GraphRestApiParsingHelper.ParseDateTimeToLocal(e.ProcessCreationTime, "yyyy-MM-ddTHH:mm:ss.fffffffZ"),
                                    ParentProcessId = e.ParentProcessId,
                                    ParentProcessCreationTime = Api.Helpers.GraphRestApiParsingHelper.ParseDateTimeToLocal(e.ParentProcessCreationTime, "yyyy-MM-ddTHH:mm:ss.fffffffZ"),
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
                                }).ToList()
                        }).ToList();
                    }

                    // Incidents are added in the order the API returned them.
                    result.Incidents.Add(item);
                }
            }
            catch (System.Exception ex)
            {
                // The same log name is used whichever of the three query branches failed; the bare
                // throw then rethrows with the original stack trace intact.
                TalleRex.Base.Log.Log.WriteError("GetMicrosoftDefenderUnresolvedIncidents", ex);
                throw;
            }

            return result;
        }

        /// <summary>
        /// Posts a comment to one incident by its numeric ID; with no tenant set it returns without
        /// calling the API and without logging.
        /// </summary>
        public void AddMicrosoftDefenderIncidentComment(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings o365Settings, long incidentId, string comment)
        {
            if (o365Settings.TenantId == null)
                return;

            try
            {
                GetClientParameters(o365Settings, out var tenantId);

                // The client is built per call with the shared application credentials, so nothing
                // carries over between comment calls.
                var api = new Api.MicrosoftThreatProtectionRestApiIncidents(tenantId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);

                api.AddComment(incidentId, comment);
            }
            catch (System.AggregateException age)
            {
                // An exception thrown from inside this catch is not caught by the sibling catch
                // (System.Exception) below, so each failure is logged once.
                TalleRex.Base.Log.Log.WriteError("AddMicrosoftDefenderIncidentComment", age);

                // Capture(...).Throw() rethrows the inner exception with its own stack trace, so
                // callers see the underlying failure type rather than the AggregateException
                // wrapper; the wrapper itself is rethrown only when it has no inner exception.
                if (age.InnerException != null)
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(age.InnerException).Throw();
                else
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(age).Throw();

                throw;
            }
            catch (System.Exception ex)
            {
                TalleRex.Base.Log.Log.WriteError("AddMicrosoftDefenderIncidentComment", ex);
                throw;
            }
        }

        /// <summary>
        /// Sets an incident's status; like the comment method, it does nothing when no tenant is
        /// set.
        /// </summary>
        public void UpdateMicrosoftDefenderIncidentStatus(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings o365Settings, long incidentId, TalleRex.Providers.Base.MicrosoftOnlineServices.MicrosoftThreatProtectionApi.MicrosoftDefenderIncidentStatusEnum status)
        {
            if (o365Settings.TenantId == null)
                return;

            try
            {
                GetClientParameters(o365Settings, out var tenantId);

                var api = new Api.MicrosoftThreatProtectionRestApiIncidents(tenantId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);

                // The status is sent as the enum member's name: status.ToString() yields the
                // identifier text, so renaming an enum member changes the string sent to the API.
                api.UpdateStatus(incidentId, status.ToString());
            }
            catch (System.AggregateException age)
            {
                // Logs the wrapper, then rethrows its inner exception (or the wrapper itself)
                // while keeping the original stack trace, as in the comment method.
                TalleRex.Base.Log.Log.WriteError("UpdateMicrosoftDefenderIncidentStatus", age);

                if (age.InnerException != null)
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(age.InnerException).Throw();
                else
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(age).Throw();

                throw;
            }
            catch (System.Exception ex)
            {
                TalleRex.Base.Log.Log.WriteError("UpdateMicrosoftDefenderIncidentStatus", ex);
                throw;
            }
        }

        #endregion

        #region ResourceLocks

        /// <summary>
        /// Uses the two-out-parameter overload of GetClientParameters and has no TenantId check,
        /// unlike the incident methods; the client and environment values go straight into the
        /// resource-lock client.
        /// </summary>
        private Api.AzureRestApiClientResourceLocks GetAzureRestApiClientResourceLocks(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings o365Settings)
        {
            GetClientParameters(o365Settings, out var clientId, out var environment);
            return new Api.AzureRestApiClientResourceLocks(clientId, environment, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);
        }

        /// <summary>
        /// Returns the client's array unchanged, with no mapping or filtering.
        /// </summary>
        public TalleRex.Providers.Base.MicrosoftOnlineServices.ResourceManagement.AzureResourceLockItem[] GetResourceLocks(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings o365Settings)
        {
            try
            {
                return GetAzureRestApiClientResourceLocks(o365Settings).GetResourceLocks();
            }
            catch (System.AggregateException age)
            {
                // Same unwrap-and-rethrow pattern: logged once under "GetResourceLocks", then the
                // inner exception is rethrown with its stack trace preserved.
                TalleRex.Base.Log.Log.WriteError("GetResourceLocks", age);

                if (age.InnerException != null)
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(age.InnerException).Throw();
                else
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(age).Throw();

                throw;
            }
            catch (System.Exception ex)
            {
                TalleRex.Base.Log.Log.WriteError("GetResourceLocks", ex);
                throw;
            }
        }

        #endregion

        #region OrganizationBranding

        /// <summary>
        /// Returns null when no tenant is set, a model with IsSettingsExist false when no default
        /// branding is returned, and otherwise a model with the seven branding fields copied
        /// across.
        /// </summary>
        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.OrganizationBranding GetOrganizationBrandingDefault(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings o365Settings)
        {
            if (o365Settings.TenantId == null)
                return null;

            var result = new TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.OrganizationBranding();

            try
            {
                // tenantId is passed both to the client constructor and to GetDefaultBranding
                // below.
                GetClientParameters(o365Settings, out var tenantId);

                var graphClientHelper = new TalleRex.Core.Providers.MicrosoftOnline.Api.GraphRestApiOrganizationBranding(tenantId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);

                var defaultBrandingResult = graphClientHelper.GetDefaultBranding(tenantId);
                // A null answer is treated as "no branding configured" rather than as an error;
                // only IsSettingsExist is set, so every other field keeps its default.
                if (defaultBrandingResult == null)
                {
                    result.IsSettingsExist = false;
                    return result;
                }
                else
                {
                    // Only these seven properties are copied, so any other property of the API
                    // result is dropped here.
                    result.IsSettingsExist = true;

                    result.BackgroundColor = defaultBrandingResult.BackgroundColor;
                    result.BackgroundImageRelativeUrl = defaultBrandingResult.BackgroundImageRelativeUrl;
                    result.BannerLogoRelativeUrl = defaultBrandingResult.BannerLogoRelativeUrl;
                    result.SignInPageText = defaultBrandingResult.SignInPageText;
                    result.SquareLogoRelativeUrl = defaultBrandingResult.SquareLogoRelativeUrl;
                    result.SquareLogoDarkRelativeUrl = defaultBrandingResult.SquareLogoDarkRelativeUrl;
                    result.UsernameHintText = defaultBrandingResult.UsernameHintText;
                }
            }
            catch (System.Exception ex)
            {
                TalleRex.Base.Log.Log.WriteError("GetOrganizationBrandingDefault", ex);
                throw;
            }

            return result;
        }

        #endregion

        #region MicrosoftDefenderHunting

        /// <summary>
        /// Runs a hunting KQL query against Microsoft Defender (Microsoft Graph) using the TalleRex tenant app.
        /// </summary>
        /// <param name="o365Settings">Organization settings indicating the target tenant.</param>
        /// <param name="query">The KQL query to run.</param>
        /// <returns>Compact JSON of hunting results, or <c>null</c> when tenant is not configured.</returns>
        private string ExecuteMicrosoftDefenderHuntingQuery(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings o365Settings, string query)
        {
            // The TenantId check sits inside the try, but returning null does not raise an
            // exception, so that path is still not logged.
            try
            {
                if (o365Settings.TenantId == null)
                    return null;

                GetClientParameters(o365Settings, out var tenantId);

                // This client's constructor takes the client ID, secret and tenant ID in that
                // order and is not given HttpClientFactory, unlike the other clients in this file.
                var graphClient = new TalleRex.Core.Providers.MicrosoftOnline.Api.MicrosoftGraphApiThreatProtectionIncidents(
                    TalleRexTenantApplicationClientId,
                    TalleRexTenantApplicationClientSecret,
                    tenantId);

                var result = graphClient.ExecuteThreadProtectionHuntingQuery(query);

                // A null query result is turned into an exception so that it passes through the
                // catch below, is logged and reaches the caller as an exception rather than as
                // null.
                if (result == null)
                    throw new System.Exception("No Hunting Query Result");

                // Serialization is done by a static helper on the client type, so the JSON shape
                // is decided there.
                return Api.MicrosoftGraphApiThreatProtectionIncidents.ToCompactJson(result);
            }
            catch (System.Exception ex)
            {
                // Logged under "GetMicrosoftDefenderIncidentJson", which is not this method's
                // name, so log searches must use that string.
                TalleRex.Base.Log.Log.WriteError("GetMicrosoftDefenderIncidentJson", ex);
                throw;
            }
        }

        #endregion

        #region Azure Cost analysis

        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureCost.AzureAdvisorRecommendationItem[] GetAdvisorRecommendations(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings o365Settings, string category)
        {
            try
            {
                // The environment value set here is what the truncation warning below reports as
                // the subscription.
                GetClientParameters(o365Settings, out var clientId, out var environment);

                var api = new Api.AzureRestApiClientAdvisor(clientId, environment, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);

                // category is forwarded unchanged. The client reports through truncated whether
                // paging stopped at its cap; in that case a warning is logged and the partial list
                // is still returned, not an error.
                var rawItems = api.GetRecommendations(category, out var truncated);
                if (truncated)
                    TalleRex.Base.Log.Log.WriteWarning($"GetAdvisorRecommendations: page cap reached for subscription {environment}; the list is partial.");

                // Null entries and entries with no Recommendation are dropped, so the returned
                // array can be shorter than rawItems; for example, 5 raw items with one null
                // Recommendation give 4 results.
                return rawItems
                    .Where(item => item?.Recommendation != null)
                    .Select(item => new TalleRex.Providers.Base.MicrosoftOnlineServices.AzureCost.AzureAdvisorRecommendationItem
                    {
                        Id = item.Id,
                        Category = item.Recommendation.Category,
                        Impact = item.Recommendation.Impact,
                        ImpactedField = item.Recommendation.ImpactedField,
                        ImpactedValue = item.Recommendation.ImpactedValue,
                        Problem = item.Recommendation.ShortDescription?.Problem,
                        Solution = item.Recommendation.ShortDescription?.Solution,
                        AnnualSavingsAmount = ReadSavings(item.Recommendation.ExtendedProperties),
                        SavingsCurrency = ReadExtended(item.Recommendation.ExtendedProperties, "savingsCurrency"),
                        LastUpdated = item.Recommendation.LastUpdated
                    })
                    .ToArray();
            }
            catch (System.AggregateException age)
            {
                // Same unwrap pattern as the other API methods: log once, then rethrow the inner
                // exception with its stack trace preserved.
                TalleRex.Base.Log.Log.WriteError("GetAdvisorRecommendations", age);
                if (age.InnerException != null)
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(age.InnerException).Throw();
                else
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(age).Throw();
                throw;
            }
            catch (System.Exception ex)
            {
                TalleRex.Base.Log.Log.WriteError("GetAdvisorRecommendations", ex);
                throw;
            }
        }

        /// <summary>
        /// Queries Azure Cost Management for actual or amortized cost,
        /// grouped per day (<paramref name="daily"/>) or as a single per-group total.
        /// </summary>
        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureCost.AzureCostQueryResult GetAzureCosts(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings o365Settings, System.DateTime from, System.DateTime to, string groupDimension, string groupTagKey, bool daily, bool amortized)
        {
            try
            {
                // The same two-out-parameter overload as the resource-lock and Advisor calls, with
                // no TenantId check before it.
                GetClientParameters(o365Settings, out var clientId, out var environment);

                var api = new Api.AzureRestApiClientCostManagement(clientId, environment, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);

                // Every argument is forwarded unchanged; the date range, grouping, daily split and
                // amortized choice are all applied by the cost-management client.
                return api.Query(from, to, groupDimension, groupTagKey, daily, amortized);
            }
            catch (System.AggregateException age)
            {
                // Logged once under "GetAzureCosts"; the inner exception, or the wrapper when
                // there is none, is then rethrown with its original stack trace.
                TalleRex.Base.Log.Log.WriteError("GetAzureCosts", age);
                if (age.InnerException != null)
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(age.InnerException).Throw();
                else
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(age).Throw();
                throw;
            }
            catch (System.Exception ex)
            {
                TalleRex.Base.Log.Log.WriteError("GetAzureCosts", ex);
                throw;
            }
        }

        #endregion

        #region Azure Monitor Metrics

        /// <summary>
        /// Forwards a metrics query for one resource to the monitor client; every argument except
        /// top is passed as given.
        /// </summary>
        public TalleRex.Providers.Base.MicrosoftOnlineServices.AzureCost.AzureMetricQueryResult GetAzureResourceMetrics(TalleRex.Providers.Base.HostedSolution.OrganizationO365Settings o365Settings, string resourceId, string metricNames, string aggregation, System.DateTime from, System.DateTime to, string interval, string filter, int top, string orderBy)
        {
            try
            {
                GetClientParameters(o365Settings, out var clientId, out var environment);

                var api = new Api.AzureRestApiClientAzureMonitor(clientId, environment, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);

                // A top of zero or less is sent as null, meaning no limit is passed; for example,
                // top = 0 sends null and top = 10 sends 10.
                return api.QueryMetrics(resourceId, metricNames, aggregation, from, to, interval, filter, top <= 0 ? (int?)null : top, orderBy);
            }
            catch (System.AggregateException age)
            {
                // Logged once under "GetAzureResourceMetrics", then the inner exception is
                // rethrown, so callers see the underlying failure type.
                TalleRex.Base.Log.Log.WriteError("GetAzureResourceMetrics", age);
                if (age.InnerException != null)
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(age.InnerException).Throw();
                else
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(age).Throw();
                throw;
            }
            catch (System.Exception ex)
            {
                TalleRex.Base.Log.Log.WriteError("GetAzureResourceMetrics", ex);
                throw;
            }
        }

        #endregion
    }
}
