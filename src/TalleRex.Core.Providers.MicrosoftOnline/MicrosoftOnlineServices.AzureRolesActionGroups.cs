/*
 * Manages Azure role assignments on an organization's subscriptions and Azure Monitor action
 * groups and alert rules, and also parses cells from tabular query results. Role methods get a
 * REST client from GetAuthorizationClient, which uses the tenant application's credentials on one
 * resolved subscription, or from GetAuthorizationClientsWithPartnerCredentials, which uses the
 * partner application's credentials and refresh token and yields one client per subscription.
 * Monitor methods get a client from GetClientMonitor, which registers the Microsoft.Insights
 * resource provider before returning it. The two Convert overloads map action groups between the
 * provider-level ActionGroupObject and the REST ActionGroup entity.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Management.Automation;

using TalleRex.Base.Extensions;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.LogAnalytics;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.Monitor;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi.Monitor.AzureAlerts;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Extensions;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Interfaces;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Providers.Base;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.Exceptions;
using TalleRex.Providers.Base.ExchangeOnlineServices;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureRM;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Exceptions;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using TalleRex.Providers.Base.SharePointOnlineServices;
using TalleRex.Base.Log;

using AzureRestModels = TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices, ISharePointOnlineService, IExchangeOnlineServer, ITeamsService
    {
        /// <summary>
        /// Parses a set-like string cell into key/value pairs. For example, the cell
        /// {"a":"1",CRLF"b":"2"} loses its braces, splits into "a":"1" and "b":"2", and yields [a,
        /// 1] and [b, 2]. Each entry must contain a colon. Only the first two colon-separated parts
        /// are kept.
        /// </summary>
        private static List<string[]> GetColumnValues(string columnName, List<ResultTableColumn> columns, string[] row)
        {
            // The cast requires the column to be of type string. TrimStart and TrimEnd remove
            // every leading '{' and every trailing '}', not just one of each.
            string setStr = ((string)GetColumnValue(columnName, columns, row)).TrimStart('{').TrimEnd('}');
            if (!string.IsNullOrEmpty(setStr))
            {
                // Entries are split only at line breaks, with an optional comma before each break,
                // so commas inside a line stay in the entry. ",\r\n" is listed first so that the
                // comma goes away together with its break.
                return setStr.Split(new[] { ",\r\n", "\r\n" }, StringSplitOptions.RemoveEmptyEntries).Select(s =>
                {
                    var keyValue = s.Trim().Split(':');
                    return new[] { keyValue[0].Trim().TrimStart('"').TrimEnd('"'), keyValue[1].Trim().TrimStart('"').TrimEnd('"') };
                }).ToList();
            }
            // A cell that is empty, or that holds only braces, gives an empty list rather than
            // null.
            return new List<string[]>();
        }

        /// <summary>
        /// Finds the column by a case-insensitive name match and uses its position in columns as
        /// the index into row. First throws if no column matches. Any type not listed returns null.
        /// </summary>
        private static object GetColumnValue(string columnName, List<ResultTableColumn> columns, string[] row)
        {
            var column = columns.First(c => c.Name.Equals(columnName, StringComparison.InvariantCultureIgnoreCase));
            int index = columns.IndexOf(column);
            string val = row[index];
            switch (column.Type)
            {
                case "string": return val;
                // int, long, bool and DateTime parsing all follow the current culture's rules.
                case "int": return int.Parse(val);
                case "long": return long.Parse(val);
                case "bool": return bool.Parse(val);
                // Both '.' and ',' are replaced by the current culture's decimal separator before
                // parsing. Under a culture that uses ',', "3.5" becomes "3,5" and parses to 3.5.
                case "real": val = val.Replace(".", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator).Replace(",", CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator); return double.Parse(val);
                case "datetime": return DateTime.Parse(val);
            }
            return null;
        }
        #region Azure

        /// <summary>
        /// Passes no requested subscription, so AzureSubscriptionScope chooses among the
        /// organization's subscriptions by itself.
        /// </summary>
        private AzureRestApiClientAuthorization GetAuthorizationClient(OrganizationO365Settings o365Settings)
        {
            return GetAuthorizationClient(o365Settings, null);
        }

        /// <summary>
        /// Creates the subscription-scoped Azure resource-manager client. The subscription operated on
        /// is resolved by <see cref="AzureSubscriptionScope"/> from the organization's subscriptions and
        /// the optional <paramref name="requestedSubscriptionId"/>.
        /// </summary>
        private AzureRestApiClientAuthorization GetAuthorizationClient(OrganizationO365Settings o365Settings,
                                                                       string requestedSubscriptionId)
        {
            var tenantId = GetTenantId(o365Settings);

            CheckAzureSubscriptionExistence(o365Settings);

            // The existence check runs before resolution, so a subscription id is chosen only
            // after that check has returned.
            var subscriptionId = AzureSubscriptionScope.Resolve(ResolveSubscriptionIds(o365Settings), requestedSubscriptionId);

            return CreateAuthorizationClient(tenantId, subscriptionId);
        }

		/// <summary>
		/// Builds the tenant-application Azure client. Overridable so callers can
		/// inject a different client.
		/// </summary>
		protected virtual AzureRestApiClientAuthorization CreateAuthorizationClient(string tenantId, string subscriptionId)
        {
            return new AzureRestApiClientAuthorization(tenantId, subscriptionId, TalleRexTenantApplicationClientId, TalleRexTenantApplicationClientSecret, HttpClientFactory);
        }

        /// <summary>
        /// Yields one Azure client per contracted subscription. BRILALIN partners re-sell Azure across
        /// several subscriptions; the partner-level role and user walks must cover every one of them,
        /// not just the primary. The subscription id travels with its client so a failure can be
        /// reported against the right subscription.
        /// </summary>
        private IEnumerable<(string SubscriptionId, AzureRestApiClientAuthorization Client)> GetAuthorizationClientsWithPartnerCredentials(OrganizationO365Settings o365Settings)
        {
            // Because this is an iterator, GetClientsParameters runs on the caller's first
            // MoveNext rather than at the call. Each client is created only as the caller's loop
            // reaches its subscription.
            GetClientsParameters(o365Settings, out var tenant, out var subscriptionsToClient);
            foreach (var subscriptionId in subscriptionsToClient)
            {
                // Unlike CreateAuthorizationClient, this client uses the partner application's id
                // and secret plus ApiAuthRefreshToken.
                var client = new AzureRestApiClientAuthorization(tenant, subscriptionId, TalleRexApplicationClientId, TalleRexApplicationClientSecret, ApiAuthRefreshToken, HttpClientFactory);
                yield return (subscriptionId, client);
            }
        }

        /// <summary>
        /// Grants Owner to the organization's configured user, and Owner plus Storage Blob Data
        /// Contributor to the tenant application's service principal, on every subscription. The
        /// service principal and the user are looked up once, before the loop. A missing or
        /// disabled subscription is logged and skipped. Any other failure on a service-principal
        /// assignment stops the whole loop, so later subscriptions are left untouched.
        /// </summary>
        public void AssignRequiredAzureSubscriptionsRolesIfNotExists(OrganizationO365Settings o365Settings)
        {
            // The null-conditional also turns a null o365Settings into this exception rather than
            // a NullReferenceException.
            if (o365Settings?.TenantId == null || TalleRexTenantApplicationClientId == null)
            {
                throw new BasePanelException(AzureTenantIsNotConfiguredForOrganization);
            }
            IGraphApiClient graphApiClient = GetGraphApiClient(o365Settings);
            var servicePrincipal = graphApiClient.GetServicePrincipal(TalleRexTenantApplicationClientId);
            // When no user is found, the loop still runs and only the service-principal
            // assignments are attempted.
            var user = graphApiClient.GetUser(o365Settings.Username);

            foreach (var (subscriptionId, client) in GetAuthorizationClientsWithPartnerCredentials(o365Settings))
            {
                if (user != null)
                {
                    try
                    {
                        client.AssignRoleIfNotExists(user.ObjectId, "Owner");
                    }
                    catch
                    {
                        //We dont want to break on this error, because assigning roles to the service principal is most important
                    }
                }

                try
                {
                    // The assignments run in order. If the Owner assignment throws, the storage
                    // role is not attempted for that subscription.
                    client.AssignRoleIfNotExists(servicePrincipal.ObjectId, "Owner");
                    client.AssignRoleIfNotExists(servicePrincipal.ObjectId, "Storage Blob Data Contributor");
                }
                catch (Exception ex) when (IsSubscriptionNotFound(ex))
                {
                    Log.WriteWarning("AssignRequiredAzureSubscriptionsRolesIfNotExists: subscription '{0}' could not be found or is disabled, skipping role assignment.", subscriptionId);
                }
                catch (Exception ex)
                {
                    Log.WriteError(ex);
                    // The original exception is logged first, because only its message is carried
                    // into the BusinessErrorException.
                    throw new BusinessErrorException(new BusinessError() { Message = ex.Message ?? "" });
                }
            }
        }

        /// <summary>
        /// Detects the "subscription is gone" failure so a single bad subscription cannot abort the
        /// role sweep over the partner's other subscriptions. Azure surfaces it as a 404 (or an
        /// explicit SubscriptionNotFound / ReadOnlyDisabledSubscription body), sometimes nested inside
        /// the inner or aggregate exception chain.
        /// </summary>
        private static bool IsSubscriptionNotFound(Exception ex)
        {
            // Walks the InnerException chain from the outermost exception inward. The first match
            // at any depth makes the whole exception count as "subscription not found".
            for (Exception current = ex; current != null; current = current.InnerException)
            {
                switch (current)
                {
                    // Both case labels share the return below, so either a matching Azure REST
                    // error or an HTTP 404 counts.
                    case AzureRestApiException azureEx when azureEx.Code == GraphNotFoundStatusCode
                        || azureEx.ErrorCode.EqualsCI("SubscriptionNotFound")
                        || azureEx.ErrorCode.EqualsCI("ReadOnlyDisabledSubscription"):
                    case HttpRequestExceptionExt { StatusCode: System.Net.HttpStatusCode.NotFound }:
                        return true;
                    // Each inner exception of an aggregate is checked recursively, because
                    // InnerException alone exposes only the first of them.
                    case AggregateException aggregate when aggregate.InnerExceptions.Any(IsSubscriptionNotFound):
                        return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Assigns a role on the requested or resolved subscription. The principal is looked up by
        /// userPrincipalName only when objectId is null or empty, so a supplied objectId takes
        /// priority.
        /// </summary>
        public void AssignAzureRoleToUser(OrganizationO365Settings o365Settings, string userPrincipalName, string objectId, string roleName, string subscriptionId)
        {
            if (o365Settings.TenantId == null)
                throw new ApplicationException(AzureTenantIsNotConfiguredForOrganization);

            // The client is built before the Graph lookup, so subscription resolution errors
            // surface before any user lookup.
            var azureRestApiClient = GetAuthorizationClient(o365Settings, subscriptionId);
            if (string.IsNullOrEmpty(objectId))
            {
                var graphApiClient = GetGraphApiClient(o365Settings);
                var user = graphApiClient.GetUser(userPrincipalName);
                objectId = user.ObjectId;
            }

            RunWithProcessException(() => azureRestApiClient.AssignRoleIfNotExists(objectId, roleName));
        }

        /// <summary>
        /// Mirrors AssignAzureRoleToUser: same tenant check, same subscription resolution and same
        /// objectId fallback, but it removes the role assignment instead.
        /// </summary>
        public void DeleteAzureRoleFromUser(OrganizationO365Settings o365Settings, string userPrincipalName, string objectId, string roleName, string subscriptionId)
        {
            if (o365Settings.TenantId == null)
                throw new ApplicationException(AzureTenantIsNotConfiguredForOrganization);
            var azureRestApiClient = GetAuthorizationClient(o365Settings, subscriptionId);
            if (string.IsNullOrEmpty(objectId))
            {
                var graphApiClient = GetGraphApiClient(o365Settings);
                var user = graphApiClient.GetUser(userPrincipalName);
                objectId = user.ObjectId;
            }
            RunWithProcessException(() => azureRestApiClient.DeleteRoleAsignment(objectId, roleName));
        }

        /// <summary>
        /// Maps each role definition to its name and description only. Every other property of the
        /// definition is dropped.
        /// </summary>
        public AzureRoleDefinition[] GetAzureRoleDefinitions(OrganizationO365Settings o365Settings, string subscriptionId)
        {
            if (o365Settings.TenantId == null)
                throw new ApplicationException(AzureTenantIsNotConfiguredForOrganization);
            var azureRestApiClient = GetAuthorizationClient(o365Settings, subscriptionId);
            return RunWithProcessException(() => azureRestApiClient.GetRoleDefinitions())
                .Select(definision => new AzureRoleDefinition()
                {
                    RoleName = definision.Properties.RoleName,
                    Decription = definision.Properties.Description
                })
                .ToArray();
        }

        /// <summary>
        /// Lists role assignments on the subscription and keeps only those whose principal id
        /// resolves to a Graph user. This costs one Graph call per assignment. A user holding
        /// several roles produces several entries.
        /// </summary>
        public AzureUserRoleAssignment[] GetAzureUserRoleAssignments(OrganizationO365Settings o365Settings, string subscriptionId)
        {
            var azureRestApiClient = GetAuthorizationClient(o365Settings, subscriptionId);
            var roleAssignments = RunWithProcessException(() => azureRestApiClient.GetRoleAsignmentsAll());

            var azureUserRoleAssignments = new List<AzureUserRoleAssignment>();

            var graphApiClient = GetGraphApiClient(o365Settings);

            foreach (var roleAssignment in roleAssignments)
            {
                var user = graphApiClient.GetUserByObjectId(roleAssignment.Properties.PrincipalId);
                if (user != null)
                {
                    azureUserRoleAssignments.Add(new AzureUserRoleAssignment()
                    {
                        RoleName = roleAssignment.Properties.RoleName,
                        UserPrincipalName = user.UserPrincipalName,
                        UserDisplayName = user.DisplayName,
                        Locked = user.UserPrincipalName.Equals(o365Settings.Username, StringComparison.OrdinalIgnoreCase)
                    });
                }
            }

            return azureUserRoleAssignments.ToArray();
        }

        /// <summary>
        /// Uses the single tenant and subscription from GetClientParameters with the tenant
        /// application's credentials. The provider registration runs each time a monitor client is
        /// created, before any Monitor call made through it.
        /// </summary>
        private AzureRestApiClientMonitor GetClientMonitor(OrganizationO365Settings o365Settings)
        {
            GetClientParameters(o365Settings, out var tenantId, out var subscriptionId);
            var client = new AzureRestApiClientMonitor(tenantId, subscriptionId, TalleRexTenantApplicationClientId, this.TalleRexTenantApplicationClientSecret, HttpClientFactory);
            client.RegisterResourceProviderIfNotExists("Microsoft.Insights");
            return client;
        }

        /// <summary>
        /// Ensures the Azure resource group exists before a Monitor REST call, creating it when it is
        /// missing. A new group needs a region, so callers that may create one pass it; when the group
        /// exists the parameter is unused.
        /// </summary>
        private static void EnsureResourceGroupExists(AzureRestApiClientMonitor client, string resourceGroup, string locationForNewResourceGroup)
        {
            // An existing group returns at once, so locationForNewResourceGroup may be empty on
            // this path.
            if (client.CheckResourceGroupExistence(resourceGroup))
            {
                return;
            }

            if (string.IsNullOrWhiteSpace(locationForNewResourceGroup))
            {
                throw new ArgumentException($"Azure resource group '{resourceGroup}' does not exist and no Azure region was " +
                    $"supplied, so it cannot be created. Re-run the operation and choose a region, or " +
                    $"re-create the resource group in the Azure portal.", nameof(locationForNewResourceGroup));
            }

            client.CreateResourceGroup(resourceGroup, locationForNewResourceGroup);
        }

        /// <summary>
        /// Creates or updates an email action group. If a group with the same name already exists
        /// in the subscription, it is updated in its current resource group, whatever group the
        /// caller passed. Failures are logged and rethrown unchanged.
        /// </summary>
        public ActionGroupObject CreateOrUpdateAzureEmailActionGroup(OrganizationO365Settings o365Settings, string resourceGroup, string locationForNewResourceGroup, ActionGroupObject actionGroupEntity)
        {
            try
            {
                var actionGroupEntityCreateOrUpdate = Convert(actionGroupEntity);
                var actionGroupName = AzureRestApiClientMonitor.GetActionGroupName(actionGroupEntityCreateOrUpdate);
                var client = GetClientMonitor(o365Settings);

                // The match is on the name derived from the converted entity and is
                // case-insensitive across all listed action groups.
                var existingActionGroup = client.GetActionGroups().FirstOrDefault(g => g.Name.EqualsCI(actionGroupName));
                // For example, if the caller passes "rg-b" but the existing group's resource id is
                // in "rg-a", the update goes to "rg-a". With no existing group, the caller's value
                // stays.
                resourceGroup = existingActionGroup?.ResourceId.ResourceGroupInId() ?? resourceGroup;
                EnsureResourceGroupExists(client, resourceGroup, locationForNewResourceGroup);

                var actionGroup = client.CreateOrUpdateEmailActionGroup(resourceGroup, actionGroupEntityCreateOrUpdate);
                return Convert(actionGroup);
            }
            catch (Exception ex)
            {
                Log.WriteError("CreateOrUpdateEmailActionGroup", ex);
                throw;
            }
        }

        /// <summary>
        /// Keeps only Id, ResourceId and the receivers' email addresses. The receivers' names and
        /// statuses are dropped.
        /// </summary>
        private ActionGroupObject Convert(ActionGroup activityGroup)
        {
            var group = new ActionGroupObject
            {
                Id = activityGroup.Id,
                EmailReceivers = activityGroup.Properties.EmailReceivers.Select(r => new TalleRex.Providers.Base.MicrosoftOnlineServices.AzureMonitor.EmailReceiver()
                {
                    EmailAddress = r.EmailAddress
                }).ToList(),
                ResourceId = activityGroup.ResourceId
            };
            return group;
        }

        /// <summary>
        /// Converts to object for create action
        /// </summary>
        private ActionGroup Convert(ActionGroupObject activityGroupEntity)
        {
            // Each receiver's name is its address with "_-EmailAction-" appended, so an address A
            // becomes the receiver named A_-EmailAction-. Every receiver, and the group itself, is
            // always marked enabled.
            var entity = new ActionGroup
            {
                Id = activityGroupEntity.Id,
                Properties = new ActionGroupProperties
                {
                    EmailReceivers = activityGroupEntity.EmailReceivers.Select(r => new Api.Entities.AzureRestApi.Monitor.EmailReceiver
                    {
                        Name = $"{r.EmailAddress}_-EmailAction-",
                        Status = ReceiverStatus.Enabled,
                        EmailAddress = r.EmailAddress
                    }).ToArray(),
                    Enabled = true,
                }
            };
            return entity;
        }


        /// <summary>
        /// Reads one activity log alert from the given resource group and name, then converts it
        /// with no action-group list supplied.
        /// </summary>
        public ActivityLogAlertTemplate GetAzureActivityLogAlert(OrganizationO365Settings o365Settings, string resourceGroup, string name)
        {
            try
            {
                var client = GetClientMonitor(o365Settings);
                var activityLogAlert = client.GetActivityLogAlert(resourceGroup, name);
                return Convert(client, activityLogAlert, null);
            }
            catch (Exception ex)
            {
                Log.WriteError("GetActivityLogAlert", ex);
                throw;
            }
        }

        /// <summary>
        /// Returns every alert rule of the three kinds in a fixed order: activity log alerts, then
        /// metric alerts, then scheduled query rules that pass IsWorkspaceLogAlert. Action groups
        /// are fetched once and shared by every conversion, instead of being fetched again for each
        /// rule.
        /// </summary>
        public AlertTemplate[] GetAzureAlertRules(OrganizationO365Settings o365Settings)
        {
            try
            {
                var client = GetClientMonitor(o365Settings);
                var actionGroups = client.GetActionGroups("");
                var activityLogAlerts = client.GetActivityLogAlerts();
                var metricAlerts = client.GetMetricAlerts();
                var scheduledRules = client.GetScheduledQueryRules()
                    .Where(r => r.IsWorkspaceLogAlert());
                return activityLogAlerts.Select(a => ConvertToAlertTemplate(client, a, actionGroups))
                    .Concat(metricAlerts.Select(a => ConvertToAlertTemplate(client, a, actionGroups)))
                    .Concat(scheduledRules.Select(a => ConvertToAlertTemplate(client, a, actionGroups))).ToArray();
            }
            catch (Exception ex)
            {
                Log.WriteError("GetAlertRules", ex);
                throw;
            }
        }
        #endregion
    }
}
