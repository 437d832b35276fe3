/*
 * Looks up Azure role definitions and role assignments under the microsoft.insights provider scope
 * through the Microsoft.Authorization provider, and creates an assignment for a principal only
 * when it does not already hold that role. Every request builds its headers from
 * GetRequiredHeaders and goes through RequestManager. Each async call runs on the thread pool and
 * is waited on with Result, so callers block until the response arrives and any failure surfaces
 * wrapped in an AggregateException. AssignRoleIfNotExists chains the other two methods: first the
 * definition lookup, then the assignment listing, then a PUT.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.AzureRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Http;

namespace TalleRex.Core.Providers.MicrosoftOnline.Api
{
    public class AzureRestApiInsightsClientAuthorization : AzureRestApiClientBase
    {
        /// <summary>
        /// Sent as the api-version query value on every request in this class, so all three calls
        /// target the same API version.
        /// </summary>
        private const string ApiVersionAuthorization = "2022-04-01";
        private const string MicrosoftAuthorizationProviderNameSpace = "Microsoft.Authorization";
        private const string InsightsProviderName = "microsoft.insights";

        /// <summary>
        /// Credentials go straight to the base class, which owns authentication; this class keeps
        /// no state of its own.
        /// </summary>
        public AzureRestApiInsightsClientAuthorization(string tenantId, string subscriptionId,
            string tenantApplicationId, string tenantApplicationSecret, IHttpClientFactory httpClientFactory)
            : base(tenantId, subscriptionId, tenantApplicationId, tenantApplicationSecret, httpClientFactory)
        {
        }

        /// <summary>
        /// This variant also passes a refresh token to the base class; the requests afterwards are
        /// the same as with the other constructor.
        /// </summary>
        public AzureRestApiInsightsClientAuthorization(string tenantId, string subscriptionId, string cspApplicationId,
            string cspApplicationSecret, string refreshToken, IHttpClientFactory httpClientFactory)
            : base(tenantId, subscriptionId, cspApplicationId, cspApplicationSecret, refreshToken, httpClientFactory)
        {
        }

        /// <summary>
        /// Returns the first definition in the filtered list, or null when the list is empty;
        /// roleName is placed inside single quotes in the OData $filter.
        /// </summary>
        public RoleDefinition GetInsightsRoleDefenition(string roleName)
        {
            var headerParameters = GetRequiredHeaders();
            return Task.Run(async () => await RequestManager.Get<RoleDefinitionListResult>(
                $"providers/{InsightsProviderName}/providers/{MicrosoftAuthorizationProviderNameSpace}/" +
                $"roleDefinitions?$filter=roleName eq '{roleName}'&api-version={ApiVersionAuthorization}",
                "application/json",
                headerParameters)
            ).Result.RoleDefinitions.FirstOrDefault();
        }

        /// <summary>
        /// Throws ArgumentException when no definition has the given name. Returns an existing
        /// assignment whose RoleDefinitionId equals the definition's Id ignoring case. Otherwise
        /// creates and returns a new assignment.
        /// </summary>
        public RoleAssignment AssignRoleIfNotExists(string principalId, string roleName)
        {
            var headerParameters = GetRequiredHeaders();
            var role = GetInsightsRoleDefenition(roleName);
            if (role == null) {
                throw new ArgumentException($"No role definition named '{roleName}' was found.", nameof(roleName));
            }
            var existedAssignment = GetRoleAsignments(principalId).FirstOrDefault(assignment =>
                assignment.Properties.RoleDefinitionId.Equals(role.Id, StringComparison.OrdinalIgnoreCase));
            if (existedAssignment != null) {
                return existedAssignment;
            }

            var roleAssignmentProperties = new RoleAssignmentCreateParameters {
                Properties = new RoleAssignmentProperties {
                    PrincipalId = principalId,
                    RoleDefinitionId = role.Id
                }
            };
            // The assignment name is a fresh GUID on each call, so only the existence check above
            // keeps a second call for the same role from adding another assignment.
            return Task.Run(async () => await RequestManager.Put<RoleAssignment>(
                $"providers/{InsightsProviderName}/providers/{MicrosoftAuthorizationProviderNameSpace}/" +
                $"roleAssignments/{Guid.NewGuid()}?api-version={ApiVersionAuthorization}",
                "application/json",
                headerParameters,
                roleAssignmentProperties)
            ).Result;
        }

        /// <summary>
        /// Collects every page of the principal's assignments into one array; an empty first page
        /// with no NextLink gives an empty array.
        /// </summary>
        private RoleAssignment[] GetRoleAsignments(string principalId)
        {
            var headerParameters = GetRequiredHeaders();
            var assignmentListResult = Task.Run(async () => await RequestManager.Get<RoleAssignmentListResult>(
                $"providers/{InsightsProviderName}/providers/{MicrosoftAuthorizationProviderNameSpace}/" +
                $"roleAssignments?$filter=principalId eq '{principalId}'&api-version={ApiVersionAuthorization}",
                "application/json",
                headerParameters)
            ).Result;

            var assignments = assignmentListResult.RoleAssignments.ToList();
            // Keeps requesting while the service returns a NextLink; the last page has none.
            while (assignmentListResult.NextLink != null) {
                // NextLink is an absolute URL, so the management host prefix is stripped to give
                // RequestManager a relative path, the same form the first request uses.
                assignmentListResult = Task.Run(async () => await RequestManager.Get<RoleAssignmentListResult>(
                    assignmentListResult.NextLink.Replace("https://management.azure.com/", ""),
                    "application/json",
                    headerParameters)
                ).Result;
                assignments.AddRange(assignmentListResult.RoleAssignments);
            }

            return assignments.ToArray();
        }
    }
}
