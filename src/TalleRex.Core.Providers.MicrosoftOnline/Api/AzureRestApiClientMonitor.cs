/*
 * Wraps Azure Resource Manager monitoring endpoints (diagnostic settings, workspaces, saved
 * searches, action groups, activity log alerts, metric alerts, scheduled query rules, event
 * categories and provider operations) behind synchronous methods. Each method builds a path
 * relative to the subscription, resource or provider, takes headers from GetRequiredHeaders, and
 * runs the matching RequestManager call inside Task.Run, blocking on Result or Wait. The action
 * group, activity log alert, metric alert and scheduled query rule listings share GetAllPages,
 * which follows each page's nextLink until it is empty or MaxListPages is reached. Create methods
 * assemble the request body in memory, PUT it to the named resource path and return the
 * deserialized response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using Newtonsoft.Json;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.Monitor;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.Monitor.AzureAlerts;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;
using AzureMonitorSavedSearch = TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.SavedSearch;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    /// <summary>
    /// Depends on SubscriptionId, GetRequiredHeaders and RequestManager from the base class; the
    /// constructor only forwards the tenant, subscription, application credentials and HTTP client
    /// factory to it.
    /// </summary>
    public class AzureRestApiClientMonitor : AzureRestApiClientBase
    {
        private const string ApiVersionMonitor = "2015-03-20";               // alertrules/workspaces requests
        private const string ApiVersionScheduledQueryRules = "2021-08-01";   // scheduledQueryRules
        private const string ApiVersionOperationalInsights = "2020-08-01";   // savedSearches
        private const string ApiVersionActivityLogAlerts = "2020-10-01";     // activityLogAlerts
        /// <summary>
        /// Upper bound on the number of requests GetAllPages makes for one listing. A listing that
        /// still has a nextLink after this many pages throws instead of looping without end.
        /// </summary>
        private const int MaxListPages = 100;

        public AzureRestApiClientMonitor(
            string tenantId,
            string subscriptionId,
            string tenantApplicationId,
            string tenantApplicationSecret,
            IHttpClientFactory httpClientFactory)
            : base(tenantId, subscriptionId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
        {
        }

        /// <summary>
        /// resourceUri is used as the path prefix exactly as given, and the diagnostic settings
        /// segment and its query are appended to it. The response is returned untyped as dynamic,
        /// so callers must read its members themselves.
        /// </summary>
        public object GetDiagnosticSettings(string resourceUri)
        {
            var requiredHeaders = GetRequiredHeaders();
            // Task.Run executes the async request on a thread-pool thread and Result blocks the
            // caller until it completes. Any exception from the request reaches the caller wrapped
            // in an AggregateException. The other methods in this class use the same pattern.
            var result = Task.Run(async () =>
            {
                return await RequestManager.Get<dynamic>(resourceUri + "/providers/microsoft.insights/diagnosticSettings?api-version=2017-05-01-preview", "application/json", requiredHeaders);
            }).Result;

            return result;
        }

        // Get the alerts incidents
        public object GetAlertRuleIncidents()
        {
            var requiredHeaders = GetRequiredHeaders();
            var result = Task.Run(async () =>
            {
                // The resource group and alert rule name are fixed in this path, so the call
                // always reads the incidents of that one rule in the current subscription.
                return await RequestManager.Get<dynamic>($"subscriptions/{SubscriptionId}/" +
                    $"resourcegroups/devel/providers/microsoft.insights/alertrules/Backup success/incidents?api-version={ApiVersionMonitor}", "application/json", requiredHeaders);
            }).Result;

            return result;
        }

        // Perform a general request
        public object GeneralWorkspacesApiRequest(string workspaceResourceGroup, string workspaceName, string request)
        {
            var requiredHeaders = GetRequiredHeaders();
            var result = Task.Run(async () =>
            {
                return await RequestManager.Get<dynamic>($"subscriptions/{SubscriptionId}/" +
                    $"resourcegroups/{workspaceResourceGroup}/" +
                    "providers/Microsoft.OperationalInsights/workspaces/" + workspaceName +
                    "/" + request + $"?api-version={ApiVersionMonitor}", "application/json", requiredHeaders);
            }).Result;

            return result;
        }

        // Get saved searches
        public AzureMonitorSavedSearch[] GetSavedSearches(string workspaceResourceGroup, string workspaceName)
        {
            var requiredHeaders = GetRequiredHeaders();
            var result = Task.Run(async () =>
            {
                // The response is deserialized into SavedSearchesList.
                return await RequestManager.Get<SavedSearchesList>($"subscriptions/{SubscriptionId}/" +
                    $"resourcegroups/{workspaceResourceGroup}/" +
                    "providers/Microsoft.OperationalInsights/workspaces/" + workspaceName +
                    $"/savedSearches?api-version={ApiVersionOperationalInsights}", "application/json", requiredHeaders);
            }).Result;

            // Only the SavedSearches array is returned. If the request produced a null result,
            // this member access throws.
            return result.SavedSearches;
        }

        public ActionGroup[] GetActionGroups(string resourceGroup = null)
        {
            // Without a resource group the listing covers the whole subscription. With one, a
            // resourcegroups segment narrows it, e.g. "rg1" gives
            // "subscriptions/{id}/resourcegroups/rg1/providers/Microsoft.Insights/actionGroups...".
            // GetAllPages merges all pages into a single array.
            return GetAllPages<ActionGroupListResult, ActionGroup>(
                "subscriptions/" + SubscriptionId + "/" +
                (string.IsNullOrEmpty(resourceGroup) ? "" : "resourcegroups/" + resourceGroup + "/") +
                "providers/Microsoft.Insights/actionGroups?api-version=2017-04-01",
                list => list.ActionGroups,
                list => list.NextLink,
                "action groups");
        }

        public ActionGroup CreateOrUpdateEmailActionGroup(string resourceGroup, ActionGroup actionGroup)
        {
            // The passed actionGroup is changed before it is sent. Its short name and location are
            // overwritten, so the caller's object keeps the values that were PUT.
            var requiredHeaders = GetRequiredHeaders();

            // The resource name and the short name both come from the Id. For example, an Id of 42
            // gives the resource name "EmailActionGroup42" and the short name "eag42".
            var actionGroupName = GetActionGroupName(actionGroup);

            actionGroup.Properties.ShortName = $"eag{actionGroup.Id}";
            actionGroup.LocationName = "global";

            var result = Task.Run(async () =>
            {
                // A PUT to the named action group creates it, or replaces one that already exists
                // under the same name in that resource group.
                return await RequestManager.Put<ActionGroup>($"subscriptions/{SubscriptionId}/" +
                    $"resourceGroups/{resourceGroup}/" +
                    $"providers/Microsoft.Insights/actionGroups/{actionGroupName}?api-version=2017-04-01",
                    "application/json", requiredHeaders, actionGroup);
            }).Result;

            return result;
        }

        public static string GetActionGroupName(ActionGroup actionGroup)
        {
            // This method is static, so the resource name that CreateOrUpdateEmailActionGroup
            // writes can be computed without a client instance.
            return $"EmailActionGroup{actionGroup.Id}";
        }

        // List all activity log alert rules in the subscription, following pagination links.
        public ActivityLogAlertResource[] GetActivityLogAlerts()
        {
            return GetAllPages<ActivityLogAlertList, ActivityLogAlertResource>(
                "subscriptions/" + SubscriptionId +
                $"/providers/Microsoft.Insights/activityLogAlerts?api-version={ApiVersionActivityLogAlerts}",
                list => list.ActivityLogAlertResources,
                list => list.NextLink,
                "activity log alerts");
        }

        // List all metric alert rules in the subscription, following pagination links.
        public MetricAlertResource[] GetMetricAlerts()
        {
            return GetAllPages<MetricAlertResourceCollection, MetricAlertResource>(
                "subscriptions/" + SubscriptionId +
                "/providers/Microsoft.Insights/metricAlerts?api-version=2018-03-01",
                list => list.MetricAlertResources,
                list => list.NextLink,
                "metric alerts");
        }

        /// <summary>
        /// Azure list responses are paginated: each page carries its items plus a nextLink pointing at the next page, so all pages are read.
        /// </summary>
        private TItem[] GetAllPages<TList, TItem>(string uri, Func<TList, TItem[]> items, Func<TList, string> nextLink, string what) where TList : class
        {
            // Items from every page collect here in the order the pages arrive.
            var all = new List<TItem>();

            var pageCount = 0;
            // A null or empty uri ends the loop. This happens once a page returns no nextLink, or
            // when the initial uri is empty.
            while (!string.IsNullOrEmpty(uri))
            {
                // The cap is checked before each request, so at most MaxListPages requests are
                // made. With the cap of 100, finding a nextLink on the hundredth page throws on
                // the next pass.
                if (pageCount >= MaxListPages)
                {
                    throw new InvalidOperationException($"Listing {what} did not finish within {MaxListPages} pages");
                }

                var requiredHeaders = GetRequiredHeaders();
                // uri is copied into a local so the lambda captures this page's address and not
                // the variable that is reassigned below.
                var requestUri = uri;
                var page = Task.Run(async () =>
                {
                    return await RequestManager.Get<TList>(requestUri, "application/json", requiredHeaders);
                }).Result;

                // A null page adds no items, and the null link below then ends the listing. A page
                // whose item array is null is skipped, but its nextLink is still followed.
                var pageItems = page == null ? null : items(page);
                if (pageItems != null)
                {
                    all.AddRange(pageItems);
                }

                // A nextLink on the management host is stripped to the path that follows the host,
                // which makes it relative like the initial uri. A link on any other host is passed
                // on unchanged.
                var link = page == null ? null : nextLink(page);
                // From here we build the request URI again, so remove the absolute management API part from the nextLink
                uri = string.IsNullOrEmpty(link) ? null : link.Replace("https://management.azure.com/", string.Empty);
                pageCount++;
            }

            return all.ToArray();
        }

        // Get an activity log alert rule, returns null if it does not exist.
        public ActivityLogAlertResource GetActivityLogAlert(string resourceGroup, string name)
        {
            var requiredHeaders = GetRequiredHeaders();
            // The path is built once and reused by both the status probe and the fetch, so both
            // address the same rule.
            var uriRequest = $"subscriptions/{SubscriptionId}/" +
                $"resourceGroups/{resourceGroup}/" +
                $"providers/Microsoft.Insights/activityLogAlerts/{name}?api-version={ApiVersionActivityLogAlerts}";

            // The first request probes only the status code, and the body is fetched only after
            // that. An existing rule therefore costs two requests.
            var resultStatusCode = Task.Run(async () =>
            {
                return await RequestManager.GetStatusCode(uriRequest, requiredHeaders);
            }).Result;

            // Any status other than 200 returns null, not just 404.
            if (resultStatusCode != HttpStatusCode.OK)
            {
                return null;
            }

            var result = Task.Run(async () =>
            {
                return await RequestManager.Get<ActivityLogAlertResource>(uriRequest, "application/json", requiredHeaders);
            }).Result;

            return result;
        }

        private static void AddFieldCondition(List<ActivityLogAlertLeafCondition> allOf, string field, string[] values)
        {
            // Adds nothing for null or empty values and a plain equality leaf for a single value.
            // Several values become one anyOf group of equality leaves. For example, levels
            // {Error, Warning} give one leaf whose AnyOf holds level=Error and level=Warning.
            if (values == null || values.Length == 0)
            {
                return;
            }

            if (values.Length == 1)
            {
                allOf.Add(new ActivityLogAlertLeafCondition { Field = field, EqualsTo = values[0] });
            }
            else
            {
                allOf.Add(new ActivityLogAlertLeafCondition
                {
                    AnyOf = values.Select(value => new ActivityLogAlertLeafCondition { Field = field, EqualsTo = value }).ToArray()
                });
            }
        }

        private static string[] ToNames<T>(T[] values) where T : struct
        {
            // Turns each struct value, such as an enum member, into its ToString name. A null
            // array gives an empty array, which AddFieldCondition then skips.
            return (values == null) ? new string[0] : values.Select(value => value.ToString()).ToArray();
        }

        public ActivityLogAlertResource CreateOrUpdateActivityLogAlert(
            string resourceGroup,
            string name,
            string description,
            string resourceId,
            AlertCategory category,
            string operationName,
            string savedSearchName,
            string query,
            AlertEventLevel[] eventLevels,
            AlertStatus[] statuses,
            string caller,
            string actionGroupId,
            bool enabled)
        {
            // The criteria always start with the category. The other leaves are added only when
            // their input is present, and all of them must match.
            var requiredHeaders = GetRequiredHeaders();

            // Use the provided id as scope only if it does not point at a provider resource
            var resourceScoped = !string.IsNullOrEmpty(resourceId) && (resourceId.IndexOf("/providers/", StringComparison.OrdinalIgnoreCase) < 0);

            // Common criteria
            var allOf = new List<ActivityLogAlertLeafCondition>
            {
                new ActivityLogAlertLeafCondition { Field = "category", EqualsTo = category.ToString() }
            };
            // A resourceId that contains "/providers/" is not used as the scope. It becomes a
            // resourceId equality condition, and the scope falls back to the subscription. For
            // example, "/subscriptions/s/resourceGroups/rg" becomes the scope, while
            // ".../providers/Microsoft.Compute/virtualMachines/vm" becomes a condition.
            if (!resourceScoped && !string.IsNullOrEmpty(resourceId))
            {
                allOf.Add(new ActivityLogAlertLeafCondition { Field = "resourceId", EqualsTo = resourceId });
            }
            // Levels and statuses each add no leaf, one leaf or one anyOf group, depending on how
            // many values were given.
            AddFieldCondition(allOf, "level", ToNames(eventLevels));
            AddFieldCondition(allOf, "status", ToNames(statuses));
            if (!string.IsNullOrEmpty(operationName))
            {
                allOf.Add(new ActivityLogAlertLeafCondition { Field = "operationName", EqualsTo = operationName });
            }
            if (!string.IsNullOrEmpty(caller))
            {
                allOf.Add(new ActivityLogAlertLeafCondition { Field = "caller", EqualsTo = caller });
            }

            // The action group list is empty when no id is given. Scopes always holds exactly one
            // entry: either the resource id or the subscription path.
            var activityLogAlertResource = new ActivityLogAlertResource
            {
                Name = name,
                // Activity log alerts are always "global"
                LocationName = "global",
                Properties = new ActivityLogAlertProperties
                {
                    Enabled = enabled,
                    Description = description,
                    Actions = new ActivityLogAlertActionsList
                    {
                        ActionGroups = string.IsNullOrEmpty(actionGroupId) ? new ActivityLogAlertActionGroup[0] :
                            new ActivityLogAlertActionGroup[] { new ActivityLogAlertActionGroup { ActionGroupId = actionGroupId } }
                    },
                    Conditions = new ActivityLogAlertAllOfCondition { AllOf = allOf.ToArray() },
                    Scopes = new string[]
                    {
                        resourceScoped ? resourceId : "/subscriptions/" + SubscriptionId
                    }
                }
            };

            // A PUT to the resource group path creates the rule or replaces an existing one with
            // the same name.
            var result = Task.Run(async () =>
            {
                return await RequestManager.Put<ActivityLogAlertResource>($"subscriptions/{SubscriptionId}/" +
                    $"resourceGroups/{resourceGroup}/" +
                    $"providers/microsoft.insights/activityLogAlerts/{activityLogAlertResource.Name}?api-version={ApiVersionActivityLogAlerts}",
                    "application/json", requiredHeaders, activityLogAlertResource);
            }).Result;

            return result;
        }

        public void DeleteActivityLogAlert(string resourceGroup, string name)
        {
            var requiredHeaders = GetRequiredHeaders();

            // Wait blocks until the delete finishes. Exceptions surface as an AggregateException,
            // and unlike DeleteScheduledQueryRule no 404 is absorbed here.
            Task.Run(async () =>
            {
                return await RequestManager.Delete($"subscriptions/{SubscriptionId}/" +
                    $"resourceGroups/{resourceGroup}/" +
                    $"providers/Microsoft.insights/activityLogAlerts/{name}/?api-version={ApiVersionActivityLogAlerts}", requiredHeaders);
            }).Wait();
        }

        public MetricAlertResource CreateOrUpdateMetricAlert(string resourceGroup, string name, string description,
            string resourceId, string actionGroupId, bool enabled, int severity, string savedSearchName, string query,
            string evaluationFrequency, string windowSize, MetricCriteria[] metricCriterias)
        {
            var requiredHeaders = GetRequiredHeaders();

            // The body is an anonymous object, so its member names are serialized as written. A
            // null resourceId becomes a single empty scope. The metric criteria are wrapped
            // unchanged in the single-resource multiple-metric criteria type.
            var metricAlertResource = new
            {
                location = "global",
                properties = new
                {
                    enabled,
                    description,
                    actions = string.IsNullOrEmpty(actionGroupId) ? new object[0] : new object[] { new { actionGroupId } },
                    scopes = new string[] { resourceId ?? "" },
                    criteria = new MetricAlertSingleResourceMultipleMetricCriteria { AllOff = metricCriterias },
                    evaluationFrequency,
                    windowSize,
                    severity
                }
            };

            var result = Task.Run(async () =>
            {
                return await RequestManager.Put<MetricAlertResource>($"subscriptions/{SubscriptionId}/" +
                    $"resourceGroups/{resourceGroup}/" +
                    $"providers/Microsoft.Insights/metricAlerts/{name}?api-version=2018-03-01",
                    "application/json", requiredHeaders, metricAlertResource);
            }).Result;

            return result;
        }

        public void DeleteMetricAlert(string resourceGroup, string name)
        {
            var requiredHeaders = GetRequiredHeaders();

            // Same blocking delete as for activity log alerts: any exception from the request
            // propagates, wrapped in an AggregateException.
            Task.Run(async () =>
            {
                return await RequestManager.Delete($"subscriptions/{SubscriptionId}/" +
                    $"resourceGroups/{resourceGroup}/" +
                    $"providers/Microsoft.Insights/metricAlerts/{name}/?api-version=2018-03-01", requiredHeaders);
            }).Wait();
        }

        /// <summary>
        /// Builds the scheduled query rule name (unique template name + ARM compatible resource name).
        /// </summary>
        public static string BuildScheduledQueryRuleName(string templateName, string resourceName)
        {
            return ScheduledQueryRuleNames.Build(templateName, resourceName);
        }

        private string ScheduledQueryRulePath(string resourceGroup, string name)
        {
            // The name is escaped with Uri.EscapeDataString, so spaces or slashes stay inside one
            // path segment; for example, "cpu high" becomes "cpu%20high". Create and delete share
            // this path, so both address the same resource.
            return $"subscriptions/{SubscriptionId}/" +
                $"resourceGroups/{resourceGroup}/" +
                $"providers/Microsoft.Insights/scheduledQueryRules/{Uri.EscapeDataString(name)}?api-version={ApiVersionScheduledQueryRules}";
        }

        // List all scheduled query rules in the subscription, following pagination links.
        public ScheduledQueryRuleResource[] GetScheduledQueryRules()
        {
            return GetAllPages<ScheduledQueryRuleResourceCollection, ScheduledQueryRuleResource>(
                "subscriptions/" + SubscriptionId +
                $"/providers/Microsoft.Insights/scheduledQueryRules?api-version={ApiVersionScheduledQueryRules}",
                list => list.ScheduledQueryRules,
                list => list.NextLink,
                "scheduled query rules");
        }

        public ScheduledQueryRuleResource CreateOrUpdateScheduledQueryRule(
            string resourceGroup,
            string name,
            string location,
            string description,
            string workspaceResourceId,
            string query,
            string timeAggregation,
            string metricMeasureColumn,
            string thresholdOperator,
            decimal threshold,
            int numberOfEvaluationPeriods,
            int minFailingPeriodsToAlert,
            int severity,
            string evaluationFrequency,
            string windowSize,
            string actionGroupId,
            string customEmailSubject,
            bool enabled)
        {
            var requiredHeaders = GetRequiredHeaders();

            // customProperties stays null, not an empty dictionary, when no subject is given.
            var customProperties = string.IsNullOrEmpty(customEmailSubject) ? null : new Dictionary<string, string> { { "customEmailSubject", customEmailSubject } };

            // The rule name is used both as displayName and, escaped, in the request path. The
            // body always carries exactly one condition, built from the query and threshold
            // arguments.
            var scheduledQueryRule = new
            {
                location,
                properties = new
                {
                    displayName = name,
                    description,
                    severity,
                    enabled,
                    scopes = new string[] { workspaceResourceId },
                    evaluationFrequency,
                    windowSize,
                    criteria = new ScheduledQueryRuleCriteria
                    {
                        AllOf = new ScheduledQueryRuleCondition[]
                        {
                            new ScheduledQueryRuleCondition
                            {
                                // The decimal threshold is converted to double for the criteria
                                // type, so digits beyond double precision are rounded away.
                                Query = query,
                                TimeAggregation = timeAggregation,
                                MetricMeasureColumn = metricMeasureColumn,
                                Operator = thresholdOperator,
                                Threshold = (double)threshold,
                                FailingPeriods = new ScheduledQueryRuleFailingPeriods
                                {
                                    NumberOfEvaluationPeriods = numberOfEvaluationPeriods,
                                    MinFailingPeriodsToAlert = minFailingPeriodsToAlert
                                }
                            }
                        }
                    },
                    actions = new ScheduledQueryRuleActions
                    {
                        ActionGroups = string.IsNullOrEmpty(actionGroupId) ? new string[0] : new string[] { actionGroupId },
                        CustomProperties = customProperties
                    },
                    autoMitigate = false,
                    skipQueryValidation = false
                }
            };

            var result = Task.Run(async () =>
            {
                // A PUT to the shared rule path creates the rule or replaces one of the same name.
                return await RequestManager.Put<ScheduledQueryRuleResource>(ScheduledQueryRulePath(resourceGroup, name),
                    "application/json", requiredHeaders, scheduledQueryRule);
            }).Result;

            return result;
        }

        public void DeleteScheduledQueryRule(string resourceGroup, string name)
        {
            var requiredHeaders = GetRequiredHeaders();
            var uriRequest = ScheduledQueryRulePath(resourceGroup, name);

            // A failure whose aggregate holds an AzureRestApiException with code 404 is treated as
            // success, so deleting a rule that is already gone returns normally. Any other failure
            // propagates.
            try
            {
                Task.Run(async () =>
                {
                    return await RequestManager.Delete(uriRequest, requiredHeaders);
                }).Wait();
            }
            catch (AggregateException ex) when (IsNotFound(ex))
            {
                // The rule does not exist anymore, nothing to delete
            }
        }

        // Checks if the task aggregate exception means that the resource does not exist (404)
        private static bool IsNotFound(AggregateException ex)
        {
            // Flatten unwraps nested AggregateExceptions, so a 404 wrapped at any depth is found.
            // The first match returns true.
            foreach (var inner in ex.Flatten().InnerExceptions)
            {
                if (inner is TalleRex.Providers.Base.MicrosoftOnlineServices.Exceptions.AzureRestApiException apiException && apiException.Code == 404)
                {
                    return true;
                }
            }
            return false;
        }

        public LocalizableString[] GetEventCategories()
        {
            var requiredHeaders = GetRequiredHeaders();
            var result = Task.Run(async () =>
            {
                // This path is relative to the provider root rather than to the subscription. Only
                // the EventCategories array of the response is returned.
                return await RequestManager.Get<EventCategoryCollection>("providers/Microsoft.Insights/eventcategories?api-version=2015-04-01", "application/json", requiredHeaders);
            }).Result;

            return result.EventCategories;
        }

        public ProviderOperation[] GetOperationsForResourceType(string resourceType)
        {
            var requiredHeaders = GetRequiredHeaders();

            // resourceType needs at least a namespace and a type, as in "Namespace/type". Null,
            // empty, no slash or a leading slash (IndexOf <= 0) returns an empty array without any
            // request.
            if (string.IsNullOrEmpty(resourceType) || (resourceType.IndexOf('/') <= 0))
            {
                return new ProviderOperation[0];
            }

            var pieces = resourceType.Split('/');

            // Only the namespace part is used to look up the provider. The full resourceType is
            // used for filtering below.
            var nameSpace = pieces[0];
            var resourceProvider = GetResourceProvider(nameSpace);

            // Use the last api version of the "operations" resource type of the namespace
            var operationsApiVersion = resourceProvider.ResourceTypes.FirstOrDefault(t => t.Type.Equals("operations", StringComparison.OrdinalIgnoreCase))?.LastApiVersion ?? "";

            // When the namespace has no "operations" type, the api-version sent is empty.
            var operations = Task.Run(async () =>
            {
                return await RequestManager.Get<OperationListResult>($"providers/{nameSpace}/" +
                    $"operations?api-version={operationsApiVersion}", "application/json", requiredHeaders);
            }).Result;

            // Holds the fully qualified names of every type in the namespace. The filter keeps
            // operations under resourceType whose next segment is not itself a type and whose
            // remainder has at most two segments. For example, with
            // "Microsoft.Compute/virtualMachines", "…/start/action" is kept, because
            // "virtualMachines/start" is not a type and two segments remain. "…/extensions/read"
            // is dropped when "virtualMachines/extensions" is a type of the namespace.
            var resourceTypesInNameSpace = resourceProvider.ResourceTypes.Select(type => resourceProvider.NameSpace + "/" + type.Type).ToList();

            // NOTE: we simply return all operations that relate to the resource type, we DO NOT return operations
            // relating to embedded resource types
            return operations.OperationsList.Where(operation => operation.Name.StartsWith(resourceType + "/", StringComparison.OrdinalIgnoreCase) &&
                (resourceTypesInNameSpace.All(t => t != resourceType + "/" + operation.Name.Replace(resourceType + "/", "").Split('/')[0]))).Where(operation => operation.Name.Replace(resourceType + "/", "").Split('/').Length <= 2).ToArray();
        }

        // Gets the metric definitions of the resource
        public MetricDefinition[] GetMetricDefinitions(string resourceUri)
        {
            var requiredHeaders = GetRequiredHeaders();
            var result = Task.Run(async () =>
            {
                // resourceUri is the path prefix exactly as given. Only the Value array of the
                // response is returned.
                return await RequestManager.Get<MetricDefinitionCollection>(resourceUri +
                    "/providers/Microsoft.Insights/metricDefinitions?api-version=2018-01-01", "application/json", requiredHeaders);
            }).Result;

            return result.Value;
        }
    }
}
