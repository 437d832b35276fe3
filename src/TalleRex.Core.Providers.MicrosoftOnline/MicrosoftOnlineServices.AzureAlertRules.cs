/*
 * Reads and writes Azure Monitor alert rules through a monitor client built from the
 * organization's settings. The listing method fetches action groups once, then gathers activity
 * log alerts, metric alerts and workspace log scheduled query rules, and converts each into a
 * detail record whose email receivers come from those shared groups. The create-or-update methods
 * reuse the resource group of an existing rule with the same name, ensure that group exists, write
 * the rule and convert the returned resource. The delete methods list resources of a given type
 * and remove one rule per resource, named from the template and resource name. Failures are logged
 * and rethrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TalleRex.Base.Extensions;
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.Monitor;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.Monitor.AzureAlerts;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Extensions;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.SharePointOnlineServices;
using ActionGroup = TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.Monitor.ActionGroup;
using ApiEmailReceiver = TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.Monitor.EmailReceiver;
using EmailReceiver = TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.EmailReceiver;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices, ISharePointOnlineService, IExchangeOnlineServer, ITeamsService
    {
        public AzureAlertRuleDetails[] GetAzureAlertRulesWithDetails(OrganizationO365Settings o365Settings)
        {
            try
            {
                // One client serves every call below, so all three rule lists and the action
                // groups come from the same connection.
                var client = this.GetClientMonitor(o365Settings);

                // Fetched once and passed to every conversion; without it each
                // ConvertToAlertTemplate call would fall back to its own GetActionGroups request
                // per rule.
                ActionGroup[] actionGroups = client.GetActionGroups();

                // These Select projections are lazy, so the conversions actually run during
                // ToArray below, which is still inside the try and therefore still logged on
                // failure.
                IEnumerable<AzureAlertRuleDetails> activityLogAlerts = client.GetActivityLogAlerts().Select(a => new AzureAlertRuleDetails
                {
                    AlertType = AlertType.ActivityLog,
                    ActivityLogAlert = this.Convert(client, a, null, actionGroups),
                });

                IEnumerable<AzureAlertRuleDetails> metricAlerts = client.GetMetricAlerts().Select(a => new AzureAlertRuleDetails
                {
                    AlertType = AlertType.Metric,
                    MetricAlert = this.Convert(client, a, null, actionGroups),
                });

                // Only scheduled query rules that pass IsWorkspaceLogAlert are returned; any other
                // scheduled query rule is silently left out of the result.
                IEnumerable<AzureAlertRuleDetails> logAlerts = client.GetScheduledQueryRules()
                    .Where(r => r.IsWorkspaceLogAlert())
                    .Select(a => new AzureAlertRuleDetails
                        {
                            AlertType = AlertType.Log,
                            LogAlert = this.Convert(client, a, actionGroups),
                        });

                // The result is ordered by kind: all activity log alerts first, then metric
                // alerts, then log alerts, each in the order the client returned them.
                return activityLogAlerts.Concat(metricAlerts).Concat(logAlerts).ToArray();
            }
            catch (Exception ex)
            {
                // Logged under this method's name, and the bare throw below rethrows with the
                // original stack trace intact.
                Log.WriteError(nameof(this.GetAzureAlertRulesWithDetails), ex);
                throw;
            }
        }

        /// <summary>
        /// Logs when a rule's conditions carry more than one value for a field the control panel's
        /// page model stores singularly (category, operation name, caller), so the dropped
        /// remainder is not silent.  The rule itself is left exactly as the portal created it —
        /// the Azure side can hold several values, the model cannot faithfully round-trip them.
        /// </summary>
        private static void LogDiscardedConditionValues(string ruleName, ActivityLogAlertAllOfCondition conditions)
        {
            // A rule with no conditions has nothing to drop, so nothing is logged.
            if (conditions == null) return;

            // Only these three fields are checked because Convert keeps just their first value;
            // status and level are joined there and lose nothing.
            foreach (var field in new[] { "category", "operationName", "caller" })
            {
                string[] values = ActivityLogAlertConditions.GetValues(conditions, field);
                // With zero or one value nothing is discarded, so only fields with two or more
                // values produce a log line.
                if (values.Length < 2) continue;

                Log.WriteInfo(
                    $"Azure alert rule '{ruleName}' matches {values.Length} values for '{field}' " +
                    $"({string.Join(", ", values)}); the control panel stores one, so '{values[0]}' " +
                    $"is kept and the rest are dropped");
            }
        }

        /// <summary>
        /// The query is null when listing rules and is the caller's saved search query when
        /// creating one; a null actionGroups makes ConvertToAlertTemplate fetch the groups itself.
        /// </summary>
        private ActivityLogAlertTemplate Convert(AzureRestApiClientMonitor client, ActivityLogAlertResource activityLogAlertResource, string query, ActionGroup[] actionGroups = null)
        {
            ActivityLogAlertAllOfCondition conditions = activityLogAlertResource.Properties.Conditions;
            // Runs before the first values are taken below, so the log names exactly the values
            // that GetFirstValue keeps and the rest it ignores.
            LogDiscardedConditionValues(activityLogAlertResource.Name, conditions);

            // Caller, category and operation name keep only the first condition value, matching
            // the log above, while status and level keep every value through the Join helpers.
            return new ActivityLogAlertTemplate
            {
                AlertTemplate = ConvertToAlertTemplate(client, activityLogAlertResource, actionGroups),
                Caller = ActivityLogAlertConditions.GetFirstValue(conditions, "caller"),
                Category = ActivityLogAlertTemplate.NormalizeCategory(ActivityLogAlertConditions.GetFirstValue(conditions, "category")),
                Status = ActivityLogAlertTemplate.JoinStatuses(ActivityLogAlertConditions.GetValues(conditions, "status")),
                Level = ActivityLogAlertTemplate.JoinLevels(ActivityLogAlertConditions.GetValues(conditions, "level")),
                OperationName = ActivityLogAlertConditions.GetFirstValue(conditions, "operationName"),
                SavedSearchEntity = new SavedSearchObject
                {
                    Query = query
                }
            };
        }

        /// <summary>
        /// Resolves a rule's action group ids to email receivers. For example, id "/subs/rg/ag1"
        /// matches a group whose ResourceId is "/SUBS/RG/AG1", and addresses "ops@x" and "OPS@x"
        /// across matched groups collapse to one receiver keeping the first casing, "ops@x".
        /// </summary>
        private static List<EmailReceiver> GetEmailReceivers(IEnumerable<string> actionGroupIds, ActionGroup[] actionGroups)
        {
            // A null id list behaves like an empty one, and null or empty ids are dropped so they
            // cannot match anything.
            var ids = (actionGroupIds ?? Enumerable.Empty<string>()).Where(id => !string.IsNullOrEmpty(id)).ToArray();
            var groups = (actionGroups ?? new ActionGroup[0])
                .Where(group => group != null
                                && ids.Any(id => string.Equals(group.ResourceId, id, StringComparison.OrdinalIgnoreCase)))
                .ToArray();

            // Null, not an empty list, means no action group matched; matching groups with no
            // usable addresses yield an empty list instead.
            if (groups.Length == 0) return null;

            // Groups without properties or receivers contribute nothing, and receivers with a null
            // or empty address are skipped.
            return groups.SelectMany(group => (group.Properties?.EmailReceivers ?? Enumerable.Empty<ApiEmailReceiver>()))
                         .Where(r => !string.IsNullOrEmpty(r?.EmailAddress))
                         .Select(r => r.EmailAddress)
                         .Distinct(StringComparer.OrdinalIgnoreCase)
                         .Select(address => new EmailReceiver { EmailAddress = address })
                         .ToList();
        }

        private AlertTemplate ConvertToAlertTemplate(AzureRestApiClientMonitor client, ActivityLogAlertResource activityLogAlertResource, ActionGroup[] actionGroups = null)
        {
            // Null when the rule has no actions or action groups; GetEmailReceivers treats that as
            // no ids and returns null.
            IEnumerable<string> actionGroupIds = activityLogAlertResource.Properties?.Actions?.ActionGroups
                ?.Select(g => g?.ActionGroupId);
            // Only reached with null when the caller did not pass groups in, as on the
            // create-or-update path.
            actionGroups = actionGroups ?? client.GetActionGroups();

            return new AlertTemplate
            {
                Name = activityLogAlertResource.Name,
                AlertType = AlertType.ActivityLog,
                Description = activityLogAlertResource.Properties.Description,
                Enabled = activityLogAlertResource.Properties.Enabled,
                ResourceId = activityLogAlertResource.ResourceId,
                ResourceGroup = activityLogAlertResource.ResourceId.ResourceGroupInId(),
                // The condition's resource id wins; the first scope is the fallback.
                AzureTargetResourceId = ActivityLogAlertConditions.GetFirstValue(activityLogAlertResource.Properties.Conditions, "resourceId")
                                        ?? activityLogAlertResource.Properties.Scopes?.FirstOrDefault(),
                ActionGroupEntity = new ActionGroupObject { EmailReceivers = GetEmailReceivers(actionGroupIds, actionGroups) },
            };
        }

        /// <summary>
        /// Unlike the activity log overload, the target resource here is always the first scope,
        /// with no condition-based resource id.
        /// </summary>
        private AlertTemplate ConvertToAlertTemplate(AzureRestApiClientMonitor client, MetricAlertResource metricAlertResource, ActionGroup[] actionGroups = null)
        {
            // Null when the rule has no properties or no actions, which GetEmailReceivers handles
            // as no ids.
            IEnumerable<string> actionGroupIds = metricAlertResource.Properties?.Actions?.Select(a => a?.ActionGroupId);
            actionGroups = actionGroups ?? client.GetActionGroups();

            return new AlertTemplate
            {
                Name = metricAlertResource.Name,
                AlertType = AlertType.Metric,
                Description = metricAlertResource.Properties.Description,
                Enabled = metricAlertResource.Properties.Enabled,
                ResourceId = metricAlertResource.ResourceId,
                ResourceGroup = metricAlertResource.ResourceId.ResourceGroupInId(),
                AzureTargetResourceId = metricAlertResource.Properties.Scopes?.FirstOrDefault(),
                ActionGroupEntity = new ActionGroupObject { EmailReceivers = GetEmailReceivers(actionGroupIds, actionGroups) },
            };
        }

        public ActivityLogAlertTemplate CreateOrUpdateAzureActivityLogAlert(OrganizationO365Settings o365Settings, string resourceGroup, string locationForNewResourceGroup, string name, string description, string resourceId, AlertCategory category, string operationName, string savedSearchName, string savedSearchQuery, AlertEventLevel[] eventLevels, AlertStatus[] statuses, string caller, string actionGroupId, bool enabled)
        {
            // The finally block pairs this with WriteEnd, so the end is logged even when the call
            // throws.
            Log.WriteStart(nameof(this.CreateOrUpdateAzureActivityLogAlert));

            try
            {
                var client = this.GetClientMonitor(o365Settings);

                // An existing alert with the same name keeps its own resource group.
                resourceGroup = client.GetActivityLogAlerts()
                    .FirstOrDefault(a => a.Name.EqualsCI(name))?.ResourceGroup ?? resourceGroup;

                // Runs after the group is resolved, so the existence check targets the group the
                // write will actually use.
                EnsureResourceGroupExists(client, resourceGroup, locationForNewResourceGroup);

                ActivityLogAlertResource alert = client.CreateOrUpdateActivityLogAlert(
                    resourceGroup, name, description, resourceId, category, operationName,
                    savedSearchName, savedSearchQuery, eventLevels, statuses, caller, actionGroupId, enabled);

                // The saved search query becomes SavedSearchEntity.Query; no action groups are
                // passed, so one GetActionGroups request is made for the conversion.
                return this.Convert(client, alert, savedSearchQuery);
            }
            catch (Exception ex)
            {
                Log.WriteError(ex);
                throw;
            }
            finally
            {
                Log.WriteEnd(nameof(this.CreateOrUpdateAzureActivityLogAlert));
            }
        }

        /// <summary>
        /// Removes one activity log alert per resource of the given type, all within the given
        /// resource group.
        /// </summary>
        public void DeleteAzureActivityLogAlert(OrganizationO365Settings o365Settings, string resourceGroup, string templateName, string resourceType)
        {
            Log.WriteStart(nameof(this.DeleteAzureActivityLogAlert));

            try
            {
                var client = this.GetClientMonitor(o365Settings);

                // Single quotes in the type are doubled so the filter stays one quoted literal;
                // "a'b" becomes resourceType eq 'a''b'. A null type gives resourceType eq ''.
                foreach (var r in client.GetResources($"resourceType eq '{resourceType?.Replace("'", "''")}'"))
                {
                    // Rule names follow template name, hyphen, resource name; template "CpuHigh"
                    // and resource "vm01" give "CpuHigh-vm01".
                    client.DeleteActivityLogAlert(resourceGroup, $"{templateName}-{r.Name}");
                }
            }
            catch (Exception ex)
            {
                Log.WriteError(ex);
                throw;
            }
            finally
            {
                Log.WriteEnd(nameof(this.DeleteAzureActivityLogAlert));
            }
        }

        /// <summary>
        /// Follows the same resolve, ensure, write and convert order as the activity log version,
        /// but for metric alerts.
        /// </summary>
        public MetricAlertTemplate CreateOrUpdateAzureMetricAlert(OrganizationO365Settings o365Settings, string resourceGroup, string locationForNewResourceGroup, string name, string description, string resourceId, string actionGroupId, bool enabled, int severity, string savedSearchName, string savedSearchQuery, string evaluationFrequency, string windowSize, MetricCriteria[] metricCriterias)
        {
            Log.WriteStart(nameof(this.CreateOrUpdateAzureMetricAlert));

            try
            {
                var client = this.GetClientMonitor(o365Settings);

                // Only existing metric alerts are searched for the name, so an activity log alert
                // of the same name does not affect the group chosen here.
                resourceGroup = client.GetMetricAlerts()
                    .FirstOrDefault(a => a.Name.EqualsCI(name))?.ResourceGroup ?? resourceGroup;

                EnsureResourceGroupExists(client, resourceGroup, locationForNewResourceGroup);

                MetricAlertResource alert = client.CreateOrUpdateMetricAlert(resourceGroup, name, description,
                    resourceId, actionGroupId, enabled, severity, savedSearchName, savedSearchQuery,
                    evaluationFrequency, windowSize, metricCriterias);

                // The saved search query is handed to the metric Convert overload along with the
                // written resource.
                return this.Convert(client, alert, savedSearchQuery);
            }
            catch (Exception ex)
            {
                Log.WriteError(ex);
                throw;
            }
            finally
            {
                Log.WriteEnd(nameof(this.CreateOrUpdateAzureMetricAlert));
            }
        }

        /// <summary>
        /// Mirrors the activity log delete, removing one metric alert per resource of the type.
        /// </summary>
        public void DeleteAzureMetrisAlert(OrganizationO365Settings o365Settings, string resourceGroup, string templateName, string resourceType)
        {
            Log.WriteStart(nameof(this.DeleteAzureMetrisAlert));

            try
            {
                var client = this.GetClientMonitor(o365Settings);

                // Same quote doubling as the activity log delete, so the same filter is produced
                // for the same type.
                foreach (var r in client.GetResources($"resourceType eq '{resourceType?.Replace("'", "''")}'"))
                {
                    // Uses the same template-hyphen-resource naming, so it reaches only rules
                    // named by that pattern.
                    client.DeleteMetricAlert(resourceGroup, $"{templateName}-{r.Name}");
                }
            }
            catch (Exception ex)
            {
                Log.WriteError(ex);
                throw;
            }
            finally
            {
                Log.WriteEnd(nameof(this.DeleteAzureMetrisAlert));
            }
        }
    }
}
