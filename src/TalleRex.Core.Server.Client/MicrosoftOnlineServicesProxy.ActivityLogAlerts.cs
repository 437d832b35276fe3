/*
 * Forwards Azure monitoring and role-management operations to a remote service by POSTing each one
 * to a "MicrosoftOnlineServices/<operation>" route that EnviromentHelper.GetUri resolves. Most
 * operations come in pairs: a blocking method that runs the async send through
 * AsyncHelpers.RunSync, and an awaitable Async twin that posts the same payload to the same route.
 * Arguments travel as an anonymous object built from the parameters, or as the settings object
 * alone when it is the only input. Every method checks IsSuccess and throws the exception the
 * result supplies. Only after that check do typed calls return the deserialized Data, so a failed
 * call never yields a value.
 */
using System;
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : TalleRex.Base.BaseProxy.Base.ServiceProxy
    {
        /// <summary>
        /// Workspaces are fetched only asynchronously. The settings object is the whole request
        /// body rather than a property of a wrapper.
        /// </summary>
        public async Task<AzureOMSWorkspace[]> GetAzureOMSWorkspacesAsync(OrganizationO365Settings o365Settings)
        {
            // The request type argument is object. That lets the bare settings instance be posted,
            // where other methods pass an anonymous wrapper.
            var result = await this.SendPostRequestAsync<AzureOMSWorkspace[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureOMSWorkspaces"), o365Settings);
            // Data is read only after this check, so callers never receive a value from a failed
            // request. Code catching failures must handle whatever type GetException produces.
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Blocking form of the activity-alert query. The thread waits for the remote response
        /// before the result is inspected.
        /// </summary>
        public AzureActivityItem[] QueryAzureActivityAlerts(OrganizationO365Settings o365Settings, string resourceGroupName, string workspaceName)
        {
            // The anonymous type takes its property names from the parameter names. Renaming a
            // parameter therefore changes the property names in the request body, and the remote
            // route depends on those names.
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<AzureActivityItem[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/QueryAzureActivityAlerts"), new
{
    o365Settings,
    resourceGroupName,
    workspaceName
}));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of QueryAzureActivityAlerts with the identical route and payload. Change
        /// both together so the two forms stay equivalent.
        /// </summary>
        public async Task<AzureActivityItem[]> QueryAzureActivityAlertsAsync(OrganizationO365Settings o365Settings, string resourceGroupName, string workspaceName)
        {
            var result = await this.SendPostRequestAsync<AzureActivityItem[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/QueryAzureActivityAlerts"), new
{
    o365Settings,
    resourceGroupName,
    workspaceName
});
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// The proxy performs no existence check of its own. Whatever the route does is decided
        /// remotely, and this method only relays success or throws.
        /// </summary>
        public void AssignRequiredAzureSubscriptionsRolesIfNotExists(OrganizationO365Settings o365Settings)
        {
            // The non-generic SendPostRequestAsync is used because no data comes back. Only the
            // success state and a possible exception are examined.
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/AssignRequiredAzureSubscriptionsRolesIfNotExists"), o365Settings));
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Async counterpart of the role-assignment call, posting the bare settings object the same
        /// way.
        /// </summary>
        public async Task AssignRequiredAzureSubscriptionsRolesIfNotExistsAsync(OrganizationO365Settings o365Settings)
        {
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/AssignRequiredAzureSubscriptionsRolesIfNotExists"), o365Settings);
            if (!result.IsSuccess) throw result.GetException();
        }
        /// <summary>
        /// subscriptionId defaults to null and is still sent as a property. The proxy never picks a
        /// subscription, so a null reaches the server unchanged.
        /// </summary>
        public void AssignAzureRoleToUser(OrganizationO365Settings o365Settings, string userPrincipalName, string objectId, string roleName, string subscriptionId = null)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/AssignAzureRoleToUser"), new
{
    o365Settings,
    userPrincipalName,
    objectId,
    roleName,
    subscriptionId
}));
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Awaitable version of AssignAzureRoleToUser with the same five-property payload.
        /// </summary>
        public async Task AssignAzureRoleToUserAsync(OrganizationO365Settings o365Settings, string userPrincipalName, string objectId, string roleName, string subscriptionId = null)
        {
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/AssignAzureRoleToUser"), new
{
    o365Settings,
    userPrincipalName,
    objectId,
    roleName,
    subscriptionId
});
            if (!result.IsSuccess) throw result.GetException();
        }
        /// <summary>
        /// Mirrors AssignAzureRoleToUser property for property; only the route differs. A caller
        /// can undo an assignment by passing the same arguments it used to create it.
        /// </summary>
        public void DeleteAzureRoleFromUser(OrganizationO365Settings o365Settings, string userPrincipalName, string objectId, string roleName, string subscriptionId = null)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteAzureRoleFromUser"), new
{
    o365Settings,
    userPrincipalName,
    objectId,
    roleName,
    subscriptionId
}));
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Async removal. It keeps the payload shape of the sync form, including the optional null
        /// subscriptionId.
        /// </summary>
        public async Task DeleteAzureRoleFromUserAsync(OrganizationO365Settings o365Settings, string userPrincipalName, string objectId, string roleName, string subscriptionId = null)
        {
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteAzureRoleFromUser"), new
{
    o365Settings,
    userPrincipalName,
    objectId,
    roleName,
    subscriptionId
});
            if (!result.IsSuccess) throw result.GetException();
        }
        /// <summary>
        /// Returns role definitions as an array deserialized from the response. An omitted
        /// subscriptionId is forwarded as null rather than dropped.
        /// </summary>
        public AzureRoleDefinition[] GetAzureRoleDefinitions(OrganizationO365Settings o365Settings, string subscriptionId = null)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<AzureRoleDefinition[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureRoleDefinitions"), new
{
    o365Settings,
    subscriptionId
}));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable form of GetAzureRoleDefinitions with the same two-property body.
        /// </summary>
        public async Task<AzureRoleDefinition[]> GetAzureRoleDefinitionsAsync(OrganizationO365Settings o365Settings, string subscriptionId = null)
        {
            var result = await this.SendPostRequestAsync<AzureRoleDefinition[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureRoleDefinitions"), new
{
    o365Settings,
    subscriptionId
});
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Lists user role assignments, with the same optional-subscription handling as the
        /// role-definition query.
        /// </summary>
        public AzureUserRoleAssignment[] GetAzureUserRoleAssignments(OrganizationO365Settings o365Settings, string subscriptionId = null)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<AzureUserRoleAssignment[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureUserRoleAssignments"), new
{
    o365Settings,
    subscriptionId
}));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async twin of GetAzureUserRoleAssignments.
        /// </summary>
        public async Task<AzureUserRoleAssignment[]> GetAzureUserRoleAssignmentsAsync(OrganizationO365Settings o365Settings, string subscriptionId = null)
        {
            var result = await this.SendPostRequestAsync<AzureUserRoleAssignment[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureUserRoleAssignments"), new
{
    o365Settings,
    subscriptionId
});
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// The returned ActionGroupObject is the one deserialized from the response, not the
        /// instance passed in. Any values assigned remotely appear only in the return value.
        /// </summary>
        public ActionGroupObject CreateOrUpdateAzureEmailActionGroup(OrganizationO365Settings o365Settings, string resourceGroup, string locationForNewResourceGroup, ActionGroupObject actionGroup)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<ActionGroupObject, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateOrUpdateAzureEmailActionGroup"), new
{
    o365Settings,
    resourceGroup,
    locationForNewResourceGroup,
    actionGroup
}));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async form of the action-group upsert. Both resourceGroup and
        /// locationForNewResourceGroup are sent on every call.
        /// </summary>
        public async Task<ActionGroupObject> CreateOrUpdateAzureEmailActionGroupAsync(OrganizationO365Settings o365Settings, string resourceGroup, string locationForNewResourceGroup, ActionGroupObject actionGroup)
        {
            var result = await this.SendPostRequestAsync<ActionGroupObject, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateOrUpdateAzureEmailActionGroup"), new
{
    o365Settings,
    resourceGroup,
    locationForNewResourceGroup,
    actionGroup
});
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// All fifteen arguments are forwarded without validation. Null arrays, empty strings and
        /// enum values reach the server as given, so any checking happens remotely.
        /// </summary>
        public ActivityLogAlertTemplate CreateOrUpdateAzureActivityLogAlert(OrganizationO365Settings o365Settings, string resourceGroup, string locationForNewResourceGroup, string name, string description, string resourceId, AlertCategory category, string operationName, string savedSearchName, string savedSearchQuery, AlertEventLevel[] eventLevels, AlertStatus[] statuses, string caller, string actionGroupId, bool enabled)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<ActivityLogAlertTemplate, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateOrUpdateAzureActivityLogAlert"), new
{
    o365Settings,
    resourceGroup,
    locationForNewResourceGroup,
    name,
    description,
    resourceId,
    category,
    operationName,
    savedSearchName,
    savedSearchQuery,
    eventLevels,
    statuses,
    caller,
    actionGroupId,
    enabled
}));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Awaitable twin of CreateOrUpdateAzureActivityLogAlert. Its parameter list and payload
        /// property order match the sync form exactly.
        /// </summary>
        public async Task<ActivityLogAlertTemplate> CreateOrUpdateAzureActivityLogAlertAsync(OrganizationO365Settings o365Settings, string resourceGroup, string locationForNewResourceGroup, string name, string description, string resourceId, AlertCategory category, string operationName, string savedSearchName, string savedSearchQuery, AlertEventLevel[] eventLevels, AlertStatus[] statuses, string caller, string actionGroupId, bool enabled)
        {
            var result = await this.SendPostRequestAsync<ActivityLogAlertTemplate, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateOrUpdateAzureActivityLogAlert"), new
{
    o365Settings,
    resourceGroup,
    locationForNewResourceGroup,
    name,
    description,
    resourceId,
    category,
    operationName,
    savedSearchName,
    savedSearchQuery,
    eventLevels,
    statuses,
    caller,
    actionGroupId,
    enabled
});
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Deletion is keyed by resourceGroup, templateName and resourceType, which is a different
        /// set of inputs from the ones the create call takes.
        /// </summary>
        public void DeleteAzureActivityLogAlert(OrganizationO365Settings o365Settings, string resourceGroup, string templateName, string resourceType)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteAzureActivityLogAlert"), new
{
    o365Settings,
    resourceGroup,
    templateName,
    resourceType
}));
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Async deletion with the same four-property payload as the sync form.
        /// </summary>
        public async Task DeleteAzureActivityLogAlertAsync(OrganizationO365Settings o365Settings, string resourceGroup, string templateName, string resourceType)
        {
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteAzureActivityLogAlert"), new
{
    o365Settings,
    resourceGroup,
    templateName,
    resourceType
});
            if (!result.IsSuccess) throw result.GetException();
        }
        /// <summary>
        /// severity is an int, while evaluationFrequency and windowSize are plain strings. The
        /// proxy does no range checking or parsing of any of them before sending.
        /// </summary>
        public MetricAlertTemplate CreateOrUpdateAzureMetricAlert(OrganizationO365Settings o365Settings, string resourceGroup, string locationForNewResourceGroup, string name, string description, string resourceId, string actionGroupId, bool enabled, int severity, string savedSearchName, string savedSearchQuery, string evaluationFrequency, string windowSize, MetricCriteria[] metricCriterias)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<MetricAlertTemplate, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateOrUpdateAzureMetricAlert"), new
{
    o365Settings,
    resourceGroup,
    locationForNewResourceGroup,
    name,
    description,
    resourceId,
    actionGroupId,
    enabled,
    severity,
    savedSearchName,
    savedSearchQuery,
    evaluationFrequency,
    windowSize,
    metricCriterias
}));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }

        /// <summary>
        /// Async twin of the metric-alert upsert, with the same fourteen properties in the same
        /// order.
        /// </summary>
        public async Task<MetricAlertTemplate> CreateOrUpdateAzureMetricAlertAsync(OrganizationO365Settings o365Settings, string resourceGroup, string locationForNewResourceGroup, string name, string description, string resourceId, string actionGroupId, bool enabled, int severity, string savedSearchName, string savedSearchQuery, string evaluationFrequency, string windowSize, MetricCriteria[] metricCriterias)
        {
            var result = await this.SendPostRequestAsync<MetricAlertTemplate, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateOrUpdateAzureMetricAlert"), new
{
    o365Settings,
    resourceGroup,
    locationForNewResourceGroup,
    name,
    description,
    resourceId,
    actionGroupId,
    enabled,
    severity,
    savedSearchName,
    savedSearchQuery,
    evaluationFrequency,
    windowSize,
    metricCriterias
});
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// The route literal must match the remote endpoint exactly. Renaming this method must not
        /// change the string passed to GetUri.
        /// </summary>
        public void DeleteAzureMetrisAlert(OrganizationO365Settings o365Settings, string resourceGroup, string templateName, string resourceType)
        {
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteAzureMetrisAlert"), new
{
    o365Settings,
    resourceGroup,
    templateName,
    resourceType
}));
            if (!result.IsSuccess) throw result.GetException();
        }

        /// <summary>
        /// Awaitable metric-alert deletion, posting to the same route literal as the sync form.
        /// </summary>
        public async Task DeleteAzureMetrisAlertAsync(OrganizationO365Settings o365Settings, string resourceGroup, string templateName, string resourceType)
        {
            var result = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteAzureMetrisAlert"), new
{
    o365Settings,
    resourceGroup,
    templateName,
    resourceType
});
            if (!result.IsSuccess) throw result.GetException();
        }
        /// <summary>
        /// Fetching a single activity-log alert exists only as a blocking call. The alert is
        /// identified by resourceGroup and name.
        /// </summary>
        public ActivityLogAlertTemplate GetAzureActivityLogAlert(OrganizationO365Settings o365Settings, string resourceGroup, string name)
        {
            // Like every other typed call, this posts an anonymous wrapper and reads Data only
            // after the success check below.
            var result = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<ActivityLogAlertTemplate, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetAzureActivityLogAlert"), new
{
    o365Settings,
    resourceGroup,
    name
}));
            if (!result.IsSuccess) throw result.GetException();
            return result.Data;
        }
    }
}
