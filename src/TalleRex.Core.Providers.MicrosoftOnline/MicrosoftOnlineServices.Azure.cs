/*
 * Maps Azure Monitor REST resources to the provider's alert template models, and wraps monitor
 * client calls for activity-log operations, metric definitions, saved searches and scheduled query
 * rules. Each public monitor method builds a client from the organization settings through
 * GetClientMonitor, calls it, converts the result, and logs and rethrows any exception. Creating a
 * log alert rule normalizes request values through paired To/From helpers for durations,
 * severities and threshold operators, and the rule Convert applies the reverse helpers when
 * reading a rule back. The file also forwards reservation purchase permission calls to a Partner
 * Center client and builds a diagnostic settings client and models.
 */
using Microsoft.Graph.Models;
using System.Threading.Tasks;
using System;
using System.Linq;
using TalleRex.Base.Log;
using TalleRex.Base.Extensions;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;
using Newtonsoft.Json;
using TalleRex.Providers.Base.HostedSolution;
using System.Net.Http;
using System.Threading;
using System.Collections.Generic;
using System.Xml;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Extensions;
using TalleRex.Core.Providers.MicrosoftOnline.Intune;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Exceptions;
using static TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline.ExchangeOnlineService;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.Monitor;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.Monitor.AzureAlerts;
using ActionGroup = TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.Monitor.ActionGroup;
using AlertType = TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.AlertType;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    public partial class MicrosoftOnlineServices
    {
        /// <summary>
        /// The query is taken from the caller, not from the metric alert resource, and a missing
        /// criteria block yields an empty criteria list rather than null.
        /// </summary>
        private MetricAlertTemplate Convert(AzureRestApiClientMonitor client, MetricAlertResource metricAlertResource, string query, ActionGroup[] actionGroups = null)
        {
            var result = new MetricAlertTemplate
            {
                AlertTemplate = ConvertToAlertTemplate(client, metricAlertResource, actionGroups),
                EvaluationFrequency = metricAlertResource.Properties.EvaluationFrequency,
                WindowSize = metricAlertResource.Properties.WindowSize,
                Severity = metricAlertResource.Properties.Severity,
                Criterias = Convert(metricAlertResource.Properties.Criteria?.AllOff),
                SavedSearchEntity = new SavedSearchObject
                {
                    Query = query,
                },
            };

            return result;
        }

        private List<MetricCriteriaObject> Convert(MetricCriteria[] metricCriteria)
        {
            var result = new List<MetricCriteriaObject>();

            // A null criteria array is treated as empty, so the result is never null.
            foreach (var current in metricCriteria ?? new MetricCriteria[0])
            {
                var criteria = new MetricCriteriaObject
                {
                    Aggregation = current.TimeAggregation,
                    MetricName = current.MetricName,
                    MetricNameSpace = current.MetricNamespace,
                    Operator = current.Operator,
                    Threshold = current.Threshold,
                };

                result.Add(criteria);
            }

            return result;
        }

        public ActivityLogOperation[] GetAzureActivityLogOperations(OrganizationO365Settings o365Settings, string resourceType)
        {
            try
            {
                var client = GetClientMonitor(o365Settings);
                var operations = client.GetOperationsForResourceType(resourceType);
                // Each provider operation keeps its Name, and its description comes from the
                // operation's display properties.
                var result = Convert(operations);
                return result;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetAzureActivityLogOperations), ex);
                throw;
            }
        }

        private ActivityLogOperation[] Convert(ProviderOperation[] operations)
        {
            var result = operations.Select(o => new ActivityLogOperation
            {
                Name = o.Name,
                Description = o.DisplayProperties.Operation,
            }).ToArray();

            return result;
        }

        public MetricDefinition[] GetAzureMetricDefinitions(OrganizationO365Settings o365Settings, string resourceType)
        {
            try
            {
                var client = GetClientMonitor(o365Settings);
                // Single quotes are doubled so the value stays inside the quoted OData literal,
                // e.g. "a'b" becomes "resourceType eq 'a''b'"; a null resourceType gives
                // "resourceType eq ''".
                var resource = client.GetResources($"resourceType eq '{resourceType?.Replace("'", "''")}'").FirstOrDefault();

                // Only the first resource of the requested type is used to look up definitions;
                // when the subscription has none, the result is null rather than an empty array.
                if (resource == null)
                {
                    return null;
                }

                var metricDefinitions = client.GetMetricDefinitions(resource.Id);
                return metricDefinitions;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetAzureActivityLogOperations), ex);
                throw;
            }
        }

        public SavedSearch[] GetAzureSavedSearches(OrganizationO365Settings o365Settings, string workspaceResourceId)
        {
            try
            {
                var client = GetClientMonitor(o365Settings);
                // ARM ids have the form /subscriptions/{sub}/resourceGroups/{rg}/providers/..., so
                // after splitting on '/', index 0 is the empty string before the leading slash,
                // index 4 is the resource group and the last token is the workspace name. An id
                // with fewer segments throws, and the exception is logged and rethrown below.
                var tokens = workspaceResourceId.Split('/');
                var workspaceName = tokens.Last();
                var resourceGroup = tokens[4];
                // Saved searches whose category is exactly "AlertIbiza" are excluded; the
                // comparison is case-sensitive.
                var savedSearches = client.GetSavedSearches(resourceGroup, workspaceName).Where(s => s.Properties.Category != "AlertIbiza").ToArray();
                return savedSearches;
            }
            catch (Exception ex)
            {
                Log.WriteError(nameof(GetAzureSavedSearches), ex);
                throw;
            }
        }

        public LogAlertActionTemplate CreateOrUpdateAzureLogAlertAction(OrganizationO365Settings o365Settings, LogAlertRuleRequest request)
        {
            Log.WriteStart("CreateOrUpdateLogAlertAction");

            try
            {
                // These checks run inside the try, so argument errors are logged and the end
                // marker is still written.
                if (request == null)
                {
                    throw new ArgumentNullException(nameof(request));
                }
                if (String.IsNullOrEmpty(request.WorkspaceResourceId))
                {
                    throw new ArgumentException($"Log alert '{request.Name}' has no Log Analytics workspace to run against, so the Azure rule cannot be created", nameof(request));
                }

                var client = GetClientMonitor(o365Settings);
                // An explicit resource group wins; otherwise it is read from the workspace
                // resource id, so the rule is created in the workspace's group.
                var resourceGroup = String.IsNullOrEmpty(request.ResourceGroup) ? request.WorkspaceResourceId.ResourceGroupInId() : request.ResourceGroup;
                // The rule name is built from the request name with no workspace name, whereas the
                // delete method builds its candidate names with each workspace's name.
                var ruleName = AzureRestApiClientMonitor.BuildScheduledQueryRuleName(request.Name, null);

                // Periods below 1 are raised to 1, an empty time aggregation falls back to
                // DefaultLogAlertTimeAggregation, and the minute values are turned into ISO 8601
                // durations. Resolving the location can make an extra ARM call and can throw
                // before any rule is written.
                var rule = client.CreateOrUpdateScheduledQueryRule(
                    resourceGroup,
                    ruleName,
                    ResolveWorkspaceLocation(client, request),
                    request.Description,
                    request.WorkspaceResourceId,
                    request.SavedSearchQuery,
                    String.IsNullOrEmpty(request.TimeAggregation) ? DefaultLogAlertTimeAggregation : request.TimeAggregation,
                    request.MetricMeasureColumn,
                    ToArmThresholdOperator(request.ThresholdOperator),
                    request.ThresholdValue,
                    request.NumberOfEvaluationPeriods < 1 ? 1 : request.NumberOfEvaluationPeriods,
                    request.MinFailingPeriodsToAlert < 1 ? 1 : request.MinFailingPeriodsToAlert,
                    ToAzureSeverity(request.Severity),
                    ToIso8601Minutes(request.ScheduleInterval),
                    ToIso8601Minutes(request.ScheduleQueryTimeSpan),
                    request.ActionGroupId,
                    request.CustomEmailSubject,
                    request.Enabled);

                // Passing null makes ConvertToAlertTemplate fetch every action group to resolve
                // the rule's email receivers.
                var result = Convert(client, rule, actionGroups: null);
                return result;
            }
            catch (Exception ex)
            {
                Log.WriteError(ex);
                throw;
            }
            finally
            {
                Log.WriteEnd("CreateOrUpdateLogAlertAction");
            }
        }

        // The scheduled query rule is a regional resource, so it needs a location. Prefer the
        // location the caller supplied, otherwise resolve it from the workspace ARM resource.
        private static string ResolveWorkspaceLocation(AzureRestApiClientMonitor client, LogAlertRuleRequest request)
        {
            if (!String.IsNullOrEmpty(request.WorkspaceLocation))
            {
                return request.WorkspaceLocation;
            }

            // The id is matched in full first, case-insensitively, and only then by the name taken
            // from the "workspaces" segment; the name match takes the first workspace of that name
            // the listing returns.
            var workspaceName = request.WorkspaceResourceId.GetValueFromId("workspaces");
            var resources = client.GetResources("resourceType eq 'Microsoft.OperationalInsights/workspaces'");
            var workspace = resources.FirstOrDefault(r => r.Id.EqualsCI(request.WorkspaceResourceId))
                ?? resources.FirstOrDefault(r => r.Name.EqualsCI(workspaceName));

            // A match with no location counts as unresolved, the same as no match.
            if (workspace != null && !String.IsNullOrEmpty(workspace.Location))
            {
                return workspace.Location;
            }

            throw new ArgumentException(
                $"Could not determine the Azure region of workspace '{request.WorkspaceResourceId}'. A " +
                $"scheduled query rule is a regional resource and ARM rejects a request without a " +
                $"valid location.", nameof(request));
        }

        public void DeleteAzureAzureLogAlertAction(OrganizationO365Settings o365Settings, string templateName)
        {
            Log.WriteStart(nameof(DeleteAzureAzureLogAlertAction));

            try
            {
                var client = GetClientMonitor(o365Settings);
                // Rules and workspaces are each listed once, up front, and then matched in memory
                // inside the loop.
                var rules = client.GetScheduledQueryRules();

                // The rule is owned by the provider's own naming convention, so we resolve it by that
                // name rather than trusting an id the caller may not have.
                var workspaces = client.GetResources("resourceType eq 'Microsoft.OperationalInsights/workspaces'");

                // Each workspace yields one candidate name, so a template can remove at most one
                // rule per workspace. When nothing matches, the method returns without error.
                foreach (var workspace in workspaces)
                {
                    var expectedName = AzureRestApiClientMonitor.BuildScheduledQueryRuleName(templateName, workspace.Name);
                    var rule = rules.FirstOrDefault(r => r.Name.EqualsCI(expectedName));

                    if (rule != null)
                    {
                        // The resource group comes from the matched rule's own id, not from the
                        // workspace, so a rule in a different group is still deleted correctly.
                        client.DeleteScheduledQueryRule(rule.ResourceId.ResourceGroupInId(), rule.Name);
                    }
                }
            }
            catch (Exception ex)
            {
                Log.WriteError(ex);
                throw;
            }
            finally
            {
                Log.WriteEnd(nameof(DeleteAzureAzureLogAlertAction));
            }
        }

        private LogAlertActionTemplate Convert(AzureRestApiClientMonitor client, ScheduledQueryRuleResource rule, ActionGroup[] actionGroups)
        {
            // Only the first criterion of the rule is read; any further criteria are not reflected
            // in the template.
            var criterion = rule.Properties?.Criteria?.AllOf?.FirstOrDefault();
            var failingPeriods = criterion?.FailingPeriods;

            string customEmailSubject = null;
            // The subject stays null when the rule has no custom properties or no
            // "customEmailSubject" key.
            rule.Properties?.Actions?.CustomProperties?.TryGetValue("customEmailSubject", out customEmailSubject);

            // Defaults mirror what creation sends: a missing threshold reads as 0, and missing
            // period counts read as 1, the floor applied on create. Unset or unreadable durations
            // read as 0 minutes.
            var result = new LogAlertActionTemplate
            {
                AlertTemplate = ConvertToAlertTemplate(client, rule, actionGroups),
                CustomEmailSubject = customEmailSubject,
                Interval = FromIso8601Minutes(rule.Properties?.EvaluationFrequency),
                QueryTimeSpan = FromIso8601Minutes(rule.Properties?.WindowSize),
                SavedSearchEntity = new SavedSearchObject
                {
                    Query = criterion?.Query,
                },
                Severity = FromAzureSeverity(rule.Properties?.Severity),
                ThresholdOperator = FromArmThresholdOperator(criterion?.Operator),
                ThresholdValue = (decimal)(criterion?.Threshold ?? 0d),
                TimeAggregation = criterion?.TimeAggregation,
                MetricMeasureColumn = criterion?.MetricMeasureColumn,
                NumberOfEvaluationPeriods = failingPeriods?.NumberOfEvaluationPeriods ?? 1,
                MinFailingPeriodsToAlert = failingPeriods?.MinFailingPeriodsToAlert ?? 1,
            };

            return result;
        }

        private AlertTemplate ConvertToAlertTemplate(AzureRestApiClientMonitor client, ScheduledQueryRuleResource rule, ActionGroup[] actionGroups = null)
        {
            var actionGroupIds = rule.Properties?.Actions?.ActionGroups;
            // Callers converting many rules can pass one prefetched array; with null, every call
            // lists the action groups again.
            actionGroups ??= client.GetActionGroups("");

            var alertTemplate = new AlertTemplate
            {
                Name = rule.Name,
                AlertType = AlertType.O365LogAlertRule,
                Description = rule.Properties?.Description,
                Enabled = rule.Properties?.Enabled ?? false,
                ResourceId = rule.ResourceId,
                ResourceGroup = rule.ResourceId.ResourceGroupInId(),
                AzureTargetResourceId = rule.Properties?.Scopes?.FirstOrDefault(),
                ActionGroupEntity = new ActionGroupObject
                {
                    EmailReceivers = GetEmailReceivers(actionGroupIds, actionGroups),
                },
            };

            return alertTemplate;
        }

        // ARM stores durations as ISO 8601 text; the UI works in whole minutes, so we round-trip that.
        private static string ToIso8601Minutes(int minutes)
        {
            // Values below 1 are raised to 1, since a zero duration is not accepted for these
            // fields. Examples: 0 gives "PT1M", 5 gives "PT5M", and 90 gives "PT1H30M".
            return XmlConvert.ToString(TimeSpan.FromMinutes(minutes < 1 ? 1 : minutes));
        }

        /// <summary>
        /// Parses an ISO 8601 duration back to whole minutes, dropping any fraction: "PT1H30M"
        /// gives 90, "P1D" gives 1440, and "PT90S" gives 1.
        /// </summary>
        private static int FromIso8601Minutes(string duration)
        {
            if (String.IsNullOrEmpty(duration))
            {
                return 0;
            }

            try
            {
                var span = XmlConvert.ToTimeSpan(duration);
                return (int)span.TotalMinutes;
            }
            catch (FormatException)
            {
                // Bad text is logged and mapped to 0 instead of failing the whole conversion.
                Log.WriteInfo($"Could not read '{duration}' as an ISO 8601 duration; treating it as unset");
                return 0;
            }
        }

        // Azure severities are the integers 0-4, while ProSuite keeps them as names. We accept
        // either name or number here.
        private static int ToAzureSeverity(string severity)
        {
            if (String.IsNullOrEmpty(severity))
            {
                return 3; // Informational
            }

            // The index of a name in AzureSeverityNames is its Azure severity number. Names are
            // matched case-insensitively after trimming, before any attempt to parse a number.
            var byName = Array.FindIndex(AzureSeverityNames, name => name.Equals(severity.Trim(), StringComparison.OrdinalIgnoreCase));
            if (byName >= 0)
            {
                return byName;
            }

            // A numeric string is accepted only when it is a valid index into AzureSeverityNames,
            // so " 2 " gives 2, while "-1" or a number past the end falls through to the default.
            if (int.TryParse(severity.Trim(), out var byNumber) && byNumber >= 0 && byNumber < AzureSeverityNames.Length)
            {
                return byNumber;
            }

            Log.WriteInfo($"Unknown log alert severity '{severity}'; sending Azure severity {3}");
            return 3;
        }

        private static string FromAzureSeverity(int? severity)
        {
            // Null and out-of-range numbers both map to the name at index 3, the same default
            // ToAzureSeverity uses.
            var number = severity ?? 3;
            if (number < 0 || number >= AzureSeverityNames.Length)
            {
                return AzureSeverityNames[3];
            }

            return AzureSeverityNames[number];
        }

        // ARM expects EqualTo as "Equals", while the ProSuite UI speaks EqualTo.
        private static string ToArmThresholdOperator(string thresholdOperator)
        {
            if (String.IsNullOrEmpty(thresholdOperator))
            {
                // With no operator given, the rule is sent as GreaterThan.
                return "GreaterThan";
            }

            // Any value other than EqualTo is passed through trimmed and unvalidated, so ARM
            // decides whether it is accepted.
            return thresholdOperator.Trim().EqualsCI("EqualTo") ? "Equals" : thresholdOperator.Trim();
        }

        private static string FromArmThresholdOperator(string armOperator)
        {
            if (String.IsNullOrEmpty(armOperator))
            {
                return null;
            }

            // Reading "Equals" back yields "EqualTo", so a request of "equalto" round-trips as
            // "EqualTo" with normalized case.
            return armOperator.Trim().EqualsCI("Equals") ? "EqualTo" : armOperator.Trim();
        }

        /// <summary>
        /// These reservation permission methods forward the tenant id to the Partner Center client
        /// in PartnerCenterApiClientAzure and add no logging or error handling of their own.
        /// </summary>
        public async Task<bool> IsAzureReservationPurchasePermissionExists(Guid tenantId)
        {
            return await PartnerCenterApiClientAzure.Value.IsAzureReservationPurchasePermissionExists(tenantId);
        }

        public async Task CreateAzureReservationPurchasePermission(Guid tenantId)
        {
            await PartnerCenterApiClientAzure.Value.CreateAzureReservationPurchasePermission(tenantId);
        }

        public async Task DeleteAzureReservationPurchasePermission(Guid tenantId)
        {
            await PartnerCenterApiClientAzure.Value.DeleteAzureReservationPurchasePermission(tenantId);
        }

        #region Azure Diagnostics

        private AzureRestApiClientDiagnosticSettings GetAzureRestApiClientDiagnosticSettings(OrganizationO365Settings o365Settings)
        {
            // Fills tenantId and subscriptionId from the organization settings for the client
            // below.
            GetClientParameters(o365Settings, out var tenantId, out var subscriptionId);

            var apiClient = new AzureRestApiClientDiagnosticSettings(tenantId, subscriptionId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);

            // The Microsoft.Insights resource provider is ensured each time a client is built,
            // before it is returned, so calls on the new client do not fail for an unregistered
            // provider.
            apiClient.RegisterResourceProviderIfNotExists("Microsoft.Insights");

            return apiClient;
        }

        private static DiagnosticSettingsModel BuildDiagnosticSettingsModel(AzureDiagnosticSettingsItem diagnosticSettings)
        {
            // A missing diagnostic setting maps to null rather than an empty model.
            if (diagnosticSettings == null)
            {
                return null;
            }

            var result = new DiagnosticSettingsModel
            {
                Name = diagnosticSettings.Name,
                WorkspaceId = diagnosticSettings.Properties?.WorkspaceId,
                Logs = diagnosticSettings.Properties?.Logs?.Select(x => new DiagnosticSettingsModelLog()
                {
                    Category = x.Category,
                    CategoryGroup = x.CategoryGroup,
                    Enabled = x.Enabled,
                }).ToArray(),
                Metrics = diagnosticSettings.Properties?.Metrics?.Select(x => new DiagnosticSettingsModelMetric()
                {
                    Category = x.Category,
                    Enabled = x.Enabled,
                }).ToArray(),
            };

            return result;
        }

        #endregion


    }
}
