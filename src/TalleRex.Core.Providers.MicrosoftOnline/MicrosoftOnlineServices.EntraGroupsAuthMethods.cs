/*
 * Exposes synchronous and asynchronous operations over Entra security groups, user authentication
 * methods, PIM role assignments and directory role templates for one organization's tenant. Group
 * operations build a groups REST client from the settings, block on its async call, map the raw
 * records to provider types, and log then rethrow any failure. Authentication-method operations
 * run through EntraAuthAction, which creates a fresh client per call and converts Graph OData
 * errors into business errors. Role operations hand a lambda to EntraRoleAction, and each public
 * method stands alone without needing any call order.
 */
using Microsoft.Graph.Models;
using Microsoft.Graph.Models.ODataErrors;
using TalleRex.Base.Log;
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Helpers;
using TalleRex.Core.Providers.MicrosoftOnline.ExchangeOnline;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.EntraRolesPim;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAccessGroups;
using TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods;
using TalleRex.Providers.Base.MicrosoftOnlineServices.Teams;
using System.Globalization;
using AuthMethod = TalleRex.Providers.Base.MicrosoftOnlineServices.EntraAuthMethods.AuthMethod;
using DirectoryRole = TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.DirectoryRole;

namespace TalleRex.Core.Providers.MicrosoftOnline
{
    public partial class MicrosoftOnlineServices : ExchangeOnlineService, IMicrosoftOnlineServices
    {
        /// <summary>
        /// Returns the tenant's access security groups, skipping records without an id and records
        /// whose display name is in the hidden-name list, then sorting by display name.
        /// </summary>
        public EntraGroupInfo[] GetEntraSecurityGroupsForAccess(OrganizationO365Settings settings)
        {
            try
            {
                GraphRestApiClientGroups graphClient = GetGraphRestApiClientGroups(settings);
                // GetAwaiter().GetResult() blocks the caller and rethrows the original exception
                // rather than wrapping it in an AggregateException, so the catch below logs the
                // real Graph failure.
                GraphAccessGroupRecord[] rawGroups = graphClient.GetSecurityGroupsForAccessAsync().GetAwaiter().GetResult();

                // Filtering runs before mapping, so ToEntraGroupInfo only sees records with an id;
                // a null display name is tested as an empty string so Contains never receives
                // null.
                return rawGroups
                    .Where(g => !string.IsNullOrEmpty(g.Id))
                    .Where(g => !MicrosoftGraphApiClient.CynedexHiddenGroupNames.Contains(
                        g.DisplayName ?? string.Empty, StringComparer.InvariantCultureIgnoreCase))
                    .Select(ToEntraGroupInfo)
                    .OrderBy(g => g.DisplayName, StringComparer.CurrentCultureIgnoreCase)
                    .ToArray();
            }
            catch (Exception e)
            {
                Log.WriteError(nameof(GetEntraSecurityGroupsForAccess), e);
                // A bare throw keeps the original stack trace after logging; callers still receive
                // the exception.
                throw;
            }
        }

        /// <summary>
        /// Looks up one group by id, or returns null when the client finds none; callers must check
        /// for null despite the non-nullable return type.
        /// </summary>
        public EntraGroupInfo GetEntraGroupInfo(OrganizationO365Settings settings, string groupId)
        {
            try
            {
                GraphRestApiClientGroups graphClient = GetGraphRestApiClientGroups(settings);
                GraphAccessGroupRecord? group = graphClient.GetAccessGroupAsync(groupId).GetAwaiter().GetResult();
                // The null-forgiving operator only silences the compiler; a missing group really
                // does yield null.
                return group is null ? null! : ToEntraGroupInfo(group);
            }
            catch (Exception e)
            {
                Log.WriteError(nameof(GetEntraGroupInfo), e);
                throw;
            }
        }

        /// <summary>
        /// Lists the group's direct user members, as returned by GetDirectUserMembersAsync, with
        /// only id, principal name and display name copied into each result.
        /// </summary>
        public EntraGroupMember[] GetEntraGroupDirectMembers(OrganizationO365Settings settings, string groupId)
        {
            try
            {
                GraphRestApiClientGroups graphClient = GetGraphRestApiClientGroups(settings);
                GraphGroupMemberRecord[] members = graphClient.GetDirectUserMembersAsync(groupId).GetAwaiter().GetResult();
                // Order and duplicates are kept exactly as the client returns them; an empty group
                // yields an empty array, not null.
                return members
                    .Select(m => new EntraGroupMember
                    {
                        ObjectId = m.Id,
                        UserPrincipalName = m.UserPrincipalName,
                        DisplayName = m.DisplayName
                    })
                    .ToArray();
            }
            catch (Exception e)
            {
                Log.WriteError(nameof(GetEntraGroupDirectMembers), e);
                throw;
            }
        }

        /// <summary>
        /// Adds a member and reports whether the call changed anything, rather than throwing when
        /// the member is already present.
        /// </summary>
        public EntraGroupMembershipChange AddEntraGroupMember(OrganizationO365Settings settings, string groupId, string memberId)
        {
            try
            {
                GraphRestApiClientGroups graphClient = GetGraphRestApiClientGroups(settings);
                bool added = graphClient.TryAddMemberAsync(groupId, memberId).GetAwaiter().GetResult();
                // A false result from TryAddMemberAsync is reported as AlreadyMember; any other
                // failure surfaces as an exception, which is logged and rethrown.
                return added ? EntraGroupMembershipChange.Added : EntraGroupMembershipChange.AlreadyMember;
            }
            catch (Exception e)
            {
                Log.WriteError(nameof(AddEntraGroupMember), e);
                throw;
            }
        }

        /// <summary>
        /// Removes a member and reports NotMember instead of throwing when the member is absent.
        /// </summary>
        public EntraGroupMembershipChange RemoveEntraGroupMember(OrganizationO365Settings settings, string groupId, string memberId)
        {
            try
            {
                GraphRestApiClientGroups graphClient = GetGraphRestApiClientGroups(settings);
                bool removed = graphClient.TryRemoveMemberAsync(groupId, memberId).GetAwaiter().GetResult();
                // False from TryRemoveMemberAsync maps to NotMember, so removing the same member
                // twice gives Removed and then NotMember.
                return removed ? EntraGroupMembershipChange.Removed : EntraGroupMembershipChange.NotMember;
            }
            catch (Exception e)
            {
                Log.WriteError(nameof(RemoveEntraGroupMember), e);
                throw;
            }
        }

        /// <summary>
        /// Maps a raw Graph group record to EntraGroupInfo, turning every missing nullable flag
        /// into false.
        /// </summary>
        private static EntraGroupInfo ToEntraGroupInfo(GraphAccessGroupRecord group)
        {
            return new EntraGroupInfo
            {
                ObjectId = group.Id,
                DisplayName = group.DisplayName,
                SecurityEnabled = group.SecurityEnabled ?? false,
                MailEnabled = group.MailEnabled ?? false,
                IsDynamicMembership = group.GroupTypes?.Contains(DynamicMembershipGroupType, StringComparer.OrdinalIgnoreCase) ?? false,
                IsOnPremisesSynced = group.OnPremisesSyncEnabled ?? false,
                IsRoleAssignable = group.IsAssignableToRole ?? false
            };
        }

        /// <summary>
        /// Lists the user's registered authentication methods; like every method below, it builds
        /// its client inside EntraAuthAction so Graph errors come back as business errors.
        /// </summary>
        public async Task<AuthMethod[]> GetUserAuthMethodsAsync(OrganizationO365Settings settings, string userPrincipalName)
        {
            return await EntraAuthAction(settings, async client =>
            {
                return await client.GetUserAuthMethodsAsync(userPrincipalName);
            });
        }

        /// <summary>
        /// Registers an email address as an authentication method for the user and returns the
        /// created method.
        /// </summary>
        public async Task<EmailAuthMethod> CreateEmailAuthMethodAsync(OrganizationO365Settings settings, string userPrincipalName, string emailAddress)
        {
            return await EntraAuthAction(settings, async client =>
            {
                return await client.CreateEmailAuthMethodAsync(userPrincipalName, emailAddress);
            });
        }

        public async Task DeleteEmailAuthMethodAsync(OrganizationO365Settings settings, string userPrincipalName, string emailMethodId)
        {
            await EntraAuthAction(settings, async client =>
            {
                await client.DeleteEmailAuthMethodAsync(userPrincipalName, emailMethodId);
            });
        }

        /// <summary>
        /// Registers a phone number of the given phone type and returns the created method, whose
        /// id is needed for the delete and SMS sign-in calls below.
        /// </summary>
        public async Task<PhoneAuthMethod> CreatePhoneAuthMethodAsync(OrganizationO365Settings settings, string userPrincipalName,
            string phoneNumber, AuthPhoneType phoneType)
        {
            return await EntraAuthAction(settings, async client =>
            {
                return await client.CreatePhoneAuthMethodAsync(userPrincipalName, phoneNumber, phoneType);
            });
        }

        public async Task DeletePhoneAuthMethodAsync(OrganizationO365Settings settings, string userPrincipalName, string phoneMethodId)
        {
            await EntraAuthAction(settings, async client =>
            {
                await client.DeletePhoneAuthMethodAsync(userPrincipalName, phoneMethodId);
            });
        }

        /// <summary>
        /// Turns on SMS sign-in for an existing phone method identified by phoneMethodId.
        /// </summary>
        public async Task PhoneAuthMethodEnableSmsSignInAsync(OrganizationO365Settings settings, string userPrincipalName, string phoneMethodId)
        {
            await EntraAuthAction(settings, async client =>
            {
                await client.PhoneAuthMethodEnableSmsSignInAsync(userPrincipalName, phoneMethodId);
            });
        }

        public async Task PhoneAuthMethodDisableSmsSignInAsync(OrganizationO365Settings settings, string userPrincipalName, string phoneMethodId)
        {
            await EntraAuthAction(settings, async client =>
            {
                await client.PhoneAuthMethodDisableSmsSignInAsync(userPrincipalName, phoneMethodId);
            });
        }

        /// <summary>
        /// Creates a temporary access pass; the nullable lifetime, single-use flag and start time
        /// are passed on unchanged, so any defaulting of nulls happens in the client.
        /// </summary>
        public async Task<TemporaryAccessPassAuthMethod> CreateTemporaryAccessPassAuthMethodAsync(OrganizationO365Settings settings, string userPrincipalName,
            int? lifeTimeMinutes, bool? isUsableOnce, DateTimeOffset? startDateTime)
        {
            return await EntraAuthAction(settings, async client =>
            {
                return await client.CreateTemporaryAccessPassAuthMethodAsync(userPrincipalName, lifeTimeMinutes, isUsableOnce, startDateTime);
            });
        }

        public async Task DeleteTemporaryAccessPassAuthMethodAsync(OrganizationO365Settings settings, string userPrincipalName, string temporaryAccessPassMethodId)
        {
            await EntraAuthAction(settings, async client =>
            {
                await client.DeleteTemporaryAccessPassAuthMethodAsync(userPrincipalName, temporaryAccessPassMethodId);
            });
        }

        public async Task DeleteFido2AuthMethodAsync(OrganizationO365Settings settings, string userPrincipalName, string methodId)
        {
            await EntraAuthAction(settings, async client =>
            {
                await client.DeleteFido2AuthMethodAsync(userPrincipalName, methodId);
            });
        }

        public async Task DeleteMicrosoftAuthenticatorMethodAsync(OrganizationO365Settings settings, string userPrincipalName, string methodId)
        {
            await EntraAuthAction(settings, async client =>
            {
                await client.DeleteMicrosoftAuthenticatorMethodAsync(userPrincipalName, methodId);
            });
        }

        public async Task DeleteSoftwareOathMethodAsync(OrganizationO365Settings settings, string userPrincipalName, string methodId)
        {
            await EntraAuthAction(settings, async client =>
            {
                await client.DeleteSoftwareOathMethodAsync(userPrincipalName, methodId);
            });
        }

        public async Task DeleteWindowsHelloForBusinessMethodAsync(OrganizationO365Settings settings, string userPrincipalName, string methodId)
        {
            await EntraAuthAction(settings, async client =>
            {
                await client.DeleteWindowsHelloForBusinessMethodAsync(userPrincipalName, methodId);
            });
        }

        /// <summary>
        /// Builds a new authentication-methods client from the shared application credentials and
        /// the organization's tenant id.
        /// </summary>
        private MicrosoftGraphApiClientEntraAuth GetGraphEntraAuthClient(OrganizationO365Settings settings)
        {
            // Format "D" gives the hyphenated 8-4-4-4-12 digit form, written with the invariant
            // culture.
            string tenantId = (settings.TenantId ?? Guid.NewGuid()).ToString("D", CultureInfo.InvariantCulture);
            return new MicrosoftGraphApiClientEntraAuth(TalleRexTenantApplicationClientId,
                TalleRexTenantApplicationClientSecret, tenantId);
        }

        /// <summary>
        /// Runs an authentication-method call that returns a value and converts Graph failures into
        /// business errors; the non-generic overload below does the same for calls that return
        /// nothing.
        /// </summary>
        private async Task<T> EntraAuthAction<T>(OrganizationO365Settings settings, Func<MicrosoftGraphApiClientEntraAuth, Task<T>> action)
        {
            try
            {
                MicrosoftGraphApiClientEntraAuth graphClient = GetGraphEntraAuthClient(settings);
                // The await sits inside the try, so faults from the asynchronous Graph call reach
                // the catch blocks instead of escaping with the returned task.
                return await action(graphClient);
            }
            catch (ODataError ex)
            {
                // An ODataError thrown directly is translated by the helper, and the translated
                // exception replaces it.
                throw BusinessErrorExceptionHelper.GetBusinessErrorException(ex);
            }
            catch (Exception ex) when (ex.InnerException is ODataError odataError)
            {
                throw BusinessErrorExceptionHelper.GetBusinessErrorException(odataError);
            }
        }

        /// <summary>
        /// Same error translation as the generic overload, chosen for lambdas that only await a
        /// Task and return no value.
        /// </summary>
        private async Task EntraAuthAction(OrganizationO365Settings settings, Func<MicrosoftGraphApiClientEntraAuth, Task> action)
        {
            try
            {
                MicrosoftGraphApiClientEntraAuth graphClient = GetGraphEntraAuthClient(settings);
                await action(graphClient);
            }
            catch (ODataError ex)
            {
                throw BusinessErrorExceptionHelper.GetBusinessErrorException(ex);
            }
            catch (Exception ex) when (ex.InnerException is ODataError odataError)
            {
                throw BusinessErrorExceptionHelper.GetBusinessErrorException(odataError);
            }
        }

        /// <summary>
        /// Starts a two-way verification for the user and returns the session id from the client;
        /// unlike the methods above, it takes the tenant id and secret directly instead of the
        /// organization settings.
        /// </summary>
        public async Task<string> BeginTwoWayAuthentication(string tenantId, string azureMfaClientSecret, string userPrincipalName)
        {
            const string azureMfaClientId = "<AZURE_MFA_CLIENT_ID>";
            AzureMfaRestApiClient azureMfaClient = new AzureMfaRestApiClient(tenantId, azureMfaClientId,
                azureMfaClientSecret, HttpClientFactory);
            // No try block wraps this call, so failures reach the caller without logging or
            // translation into business errors.
            string sessionId = await azureMfaClient.BeginTwoWayAuthentication(userPrincipalName);
            return sessionId;
        }

        /// <summary>
        /// Builds a new PIM roles client from the shared application credentials and the
        /// organization's tenant id, formatted like the authentication-methods client above.
        /// </summary>
        private MicrosoftGraphApiClientEntraRolesPim GetGraphEntraRolesClient(OrganizationO365Settings settings)
        {
            string tenantId = (settings.TenantId ?? Guid.NewGuid()).ToString("D", CultureInfo.InvariantCulture);
            return new MicrosoftGraphApiClientEntraRolesPim(TalleRexTenantApplicationClientId,
                TalleRexTenantApplicationClientSecret, tenantId);
        }

        /// <summary>
        /// Returns the user's active role assignment instances by passing the query to
        /// EntraRoleAction.
        /// </summary>
        public EntraRoleAssignment[] GetRoleAssignmentInstances(OrganizationO365Settings settings, string userPrincipalId)
        {
            return EntraRoleAction(settings, client => client.GetRoleAssignmentInstances(userPrincipalId));
        }

        public EntraRoleAssignment[] GetRoleAssignmentInstancesSimple(OrganizationO365Settings settings, string userPrincipalId)
        {
            return EntraRoleAction(settings, client => client.GetRoleAssignmentsSimple(userPrincipalId));
        }

        /// <summary>
        /// simpleVersion is passed straight to the client, which decides what the lighter query
        /// leaves out.
        /// </summary>
        public EntraRoleAssignment[] GetRoleEligibilityInstances(OrganizationO365Settings settings, string userPrincipalId, bool simpleVersion)
        {
            return EntraRoleAction(settings, client => client.GetRoleEligibilityInstances(userPrincipalId, simpleVersion));
        }

        /// <summary>
        /// Makes the user eligible for a role from startDateTime until endDateTime, passing the
        /// justification along; the result of EntraRoleAction is discarded.
        /// </summary>
        public void CreateRoleEligibility(OrganizationO365Settings settings, string userPrincipalId, string roleDefinitionId,
            string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {
            EntraRoleAction(settings, client =>
                client.CreateRoleEligibility(userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime));
        }

        public void RemoveRoleEligibility(OrganizationO365Settings settings, string userPrincipalId, string roleDefinitionId)
        {
            EntraRoleAction(settings, client => client.RemoveRoleEligibility(userPrincipalId, roleDefinitionId));
        }

        public void RemoveRoleAssignment(OrganizationO365Settings settings, string userPrincipalId, string roleDefinitionId)
        {
            EntraRoleAction(settings, client => client.RemoveRoleAssignment(userPrincipalId, roleDefinitionId));
        }

        /// <summary>
        /// Activates a role the user is already eligible for, over the given time window and with
        /// the given justification.
        /// </summary>
        public void ActivateEligibleRoleAssignment(OrganizationO365Settings settings, string userPrincipalId,
            string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {
            EntraRoleAction(settings, client => client.ActivateEligibleRoleAssignment(userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime));
        }

        /// <summary>
        /// Lists directory role templates and maps each template into the provider's DirectoryRole
        /// shape.
        /// </summary>
        public DirectoryRole[] GetDirectoryRoleTemplates(OrganizationO365Settings settings)
        {
            DirectoryRoleTemplate[] templateRoles = EntraRoleAction(settings, client => client.GetDirectoryRoleTemplates());
            // The template's Id becomes RoleTemplateId; only description and display name are
            // copied besides it.
            return templateRoles.Select(r => new DirectoryRole {Description = r.Description,
                    DisplayName =  r.DisplayName, RoleTemplateId =  r.Id}).ToArray();
        }

    }
}
