/*
 * Forwards Entra role eligibility, role assignment, role template and enterprise state roaming
 * requests to a remote service over HTTP POST, each to a fixed relative path under
 * "MicrosoftOnlineServices/" resolved by EnviromentHelper.GetUri. Most operations come as a pair:
 * the blocking form wraps SendPostRequestAsync in AsyncHelpers.RunSync, while the async form
 * awaits the same call with the same path and payload. Each method sends the organization settings
 * either alone or inside an anonymous object together with the identifiers, dates and
 * justification. Each then checks IsSuccess on the result and throws the exception from
 * GetException on failure, so callers never receive a failed result. The methods keep no state of
 * their own beyond the helpers they use from the class.
 */
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD.EntraRolesPim;
using System;
using System.Threading.Tasks;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : Base.BaseProxy.Base.ServiceProxy
    {
        /// <summary>
        /// Blocks the calling thread through AsyncHelpers.RunSync until the POST to
        /// GetRoleEligibilityInstances completes, then returns the response's EntraRoleAssignment
        /// array. The settings and principal id travel together in one anonymous object whose
        /// member names come from the parameter names, so renaming a parameter changes the object
        /// handed to the sender.
        /// </summary>
        public EntraRoleAssignment[] GetRoleEligibilityInstances(OrganizationO365Settings settings, string userPrincipalId)
        {
            // The first generic argument matches the type later read from tm.Data, so it fixes the
            // response shape; object is the second argument because the request body is an
            // anonymous type that cannot be named.
            var tm = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<EntraRoleAssignment[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRoleEligibilityInstances"), new { settings, userPrincipalId }));
            // Data is read only after IsSuccess is confirmed, so a failed call ends in an
            // exception rather than returning whatever Data holds on failure.
            if (!tm.IsSuccess)
            {
                throw tm.GetException();
            }

            return tm.Data;
        }

        /// <summary>
        /// Same path and payload as the blocking version, but awaited, so the caller's thread is
        /// not held and a failure surfaces as an exception when the returned task is awaited.
        /// </summary>
        public async Task<EntraRoleAssignment[]> GetRoleEligibilityInstancesAsync(OrganizationO365Settings settings, string userPrincipalId)
        {
            var tm = await this.SendPostRequestAsync<EntraRoleAssignment[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRoleEligibilityInstances"), new { settings, userPrincipalId });
            if (!tm.IsSuccess)
            {
                throw tm.GetException();
            }
            return tm.Data;
        }
        /// <summary>
        /// Posts to a separate "Simple" path with the same payload and the same result type as
        /// GetRoleEligibilityInstances; any difference between the two lies in how the service
        /// handles each path.
        /// </summary>
        public EntraRoleAssignment[] GetRoleEligibilityInstancesSimple(OrganizationO365Settings settings, string userPrincipalId)
        {
            var tm = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<EntraRoleAssignment[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRoleEligibilityInstancesSimple"), new { settings, userPrincipalId }));
            if (!tm.IsSuccess)
            {
                throw tm.GetException();
            }
            return tm.Data;
        }

        /// <summary>
        /// Awaited form of the Simple call; apart from the path it matches
        /// GetRoleEligibilityInstancesAsync step for step.
        /// </summary>
        public async Task<EntraRoleAssignment[]> GetRoleEligibilityInstancesSimpleAsync(OrganizationO365Settings settings, string userPrincipalId)
        {
            var tm = await this.SendPostRequestAsync<EntraRoleAssignment[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetRoleEligibilityInstancesSimple"), new { settings, userPrincipalId });
            if (!tm.IsSuccess)
            {
                throw tm.GetException();
            }
            return tm.Data;
        }
        /// <summary>
        /// Void operations call the non-generic SendPostRequestAsync, so only the success flag is
        /// checked and nothing is returned; success means the service reported success, and no
        /// changed state is read back here.
        /// </summary>
        public void RemoveRoleEligibility(OrganizationO365Settings settings, string userPrincipalId, string roleDefinitionId)
        {

            // The payload carries settings plus two identifiers, the principal and the role
            // definition, which together select the eligibility to remove.
            var tm = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveRoleEligibility"), new { settings, userPrincipalId, roleDefinitionId }));
            if (!tm.IsSuccess)
            {
                throw tm.GetException();
            }


        }
        /// <summary>
        /// Awaited form of RemoveRoleEligibility; failure is rethrown through the task rather than
        /// returned as a value.
        /// </summary>
        public async Task RemoveRoleEligibilityAsync(OrganizationO365Settings settings, string userPrincipalId, string roleDefinitionId)
        {

            var tm = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveRoleEligibility"), new { settings, userPrincipalId, roleDefinitionId });
            if (!tm.IsSuccess)
            {
                throw tm.GetException();
            }


        }
        /// <summary>
        /// Sends all six values unchanged, including a null endDateTime, so an open-ended
        /// eligibility is signalled by an absent end rather than a default date; this method does
        /// not check that startDateTime precedes endDateTime.
        /// </summary>
        public void CreateRoleEligibility(OrganizationO365Settings settings, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {

            var tm = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateRoleEligibility"), new { settings, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime }));
            if (!tm.IsSuccess)
            {
                throw tm.GetException();
            }
        }

        /// <summary>
        /// Same six-member payload as the blocking form; the justification string is passed through
        /// as given, with no null or empty check here.
        /// </summary>
        public async Task CreateRoleEligibilityAsync(OrganizationO365Settings settings, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {

            var tm = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateRoleEligibility"), new { settings, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime });
            if (!tm.IsSuccess)
            {
                throw tm.GetException();
            }
        }
        /// <summary>
        /// Uses the same three-value payload as RemoveRoleEligibility and differs only by path, so
        /// swapping the two path strings would silently act on the other kind of record.
        /// </summary>
        public void RemoveRoleAssignment(OrganizationO365Settings settings, string userPrincipalId, string roleDefinitionId)
        {

            var tm = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveRoleAssignment"), new { settings, userPrincipalId, roleDefinitionId }));
            if (!tm.IsSuccess)
            {
                throw tm.GetException();
            }
        }
        /// <summary>
        /// Awaited form of RemoveRoleAssignment.
        /// </summary>
        public async Task RemoveRoleAssignmentAsync(OrganizationO365Settings settings, string userPrincipalId, string roleDefinitionId)
        {

            var tm = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveRoleAssignment"), new { settings, userPrincipalId, roleDefinitionId });
            if (!tm.IsSuccess)
            {
                throw tm.GetException();
            }
        }
        /// <summary>
        /// Activation takes the same six values as creating or updating, so the requested start and
        /// optional end of the activated window are supplied by the caller rather than computed
        /// here.
        /// </summary>
        public void ActivateEligibleRoleAssignment(OrganizationO365Settings settings, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {

            var tm = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/ActivateEligibleRoleAssignment"), new { settings, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime }));
            if (!tm.IsSuccess)
            {
                throw tm.GetException();
            }
        }
        /// <summary>
        /// Awaited form of ActivateEligibleRoleAssignment, with an identical payload.
        /// </summary>
        public async Task ActivateEligibleRoleAssignmentAsync(OrganizationO365Settings settings, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {

            var tm = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/ActivateEligibleRoleAssignment"), new { settings, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime });
            if (!tm.IsSuccess)
            {
                throw tm.GetException();
            }
        }
        /// <summary>
        /// The settings object itself is the request body rather than a member of an anonymous
        /// object, so there is no enclosing settings member in what is sent, unlike the calls that
        /// also carry a principal id.
        /// </summary>
        public DirectoryRole[] GetDirectoryRoleTemplates(OrganizationO365Settings settings)
        {

            // The role templates come back as a DirectoryRole array, read from Data only after
            // success.
            var tm = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<DirectoryRole[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDirectoryRoleTemplates"), settings));
            if (!tm.IsSuccess)
            {
                throw tm.GetException();
            }
            return tm.Data;
        }

        /// <summary>
        /// Awaited form of GetDirectoryRoleTemplates; the body is again the bare settings object.
        /// </summary>
        public async Task<DirectoryRole[]> GetDirectoryRoleTemplatesAsync(OrganizationO365Settings settings)
        {
            var tm = await this.SendPostRequestAsync<DirectoryRole[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDirectoryRoleTemplates"), settings);
            if (!tm.IsSuccess)
            {
                throw tm.GetException();
            }
            return tm.Data;
        }

        /// <summary>
        /// Same payload shape and result type as GetRoleEligibilityInstances; which assignments
        /// count as expired is decided by the service, not filtered here.
        /// </summary>
        public EntraRoleAssignment[] GetExpiredRoleAssignments(OrganizationO365Settings settings, string userPrincipalId)
        {
            var tm = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<EntraRoleAssignment[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetExpiredRoleAssignments"), new { settings, userPrincipalId }));
            if (!tm.IsSuccess)
            {
                throw tm.GetException();
            }

            return tm.Data;
        }

        /// <summary>
        /// Awaited form of GetExpiredRoleAssignments.
        /// </summary>
        public async Task<EntraRoleAssignment[]> GetExpiredRoleAssignmentsAsync(OrganizationO365Settings settings, string userPrincipalId)
        {
            var tm = await this.SendPostRequestAsync<EntraRoleAssignment[], object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetExpiredRoleAssignments"), new { settings, userPrincipalId });
            if (!tm.IsSuccess)
            {
                throw tm.GetException();
            }
            return tm.Data;
        }
        /// <summary>
        /// Shares its payload with CreateRoleEligibility; only the path decides whether an active
        /// assignment or an eligibility is created.
        /// </summary>
        public void CreateRoleAssignment(OrganizationO365Settings settings, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {

            var tm = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateRoleAssignment"), new { settings, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime }));
            if (!tm.IsSuccess)
            {
                throw tm.GetException();
            }
        }
        /// <summary>
        /// Awaited form of CreateRoleAssignment, with an identical payload.
        /// </summary>
        public async Task CreateRoleAssignmentAsync(OrganizationO365Settings settings, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {

            var tm = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/CreateRoleAssignment"), new { settings, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime });
            if (!tm.IsSuccess)
            {
                throw tm.GetException();
            }
        }
        /// <summary>
        /// Replaces start, end and justification of an existing assignment identified by principal
        /// and role definition; a null endDateTime is forwarded unchanged.
        /// </summary>
        public void UpdateRoleAssignment(OrganizationO365Settings settings, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {

            var tm = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateRoleAssignment"), new { settings, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime }));
            if (!tm.IsSuccess)
            {
                throw tm.GetException();
            }
        }
        /// <summary>
        /// Awaited form of UpdateRoleAssignment.
        /// </summary>
        public async Task UpdateRoleAssignmentAsync(OrganizationO365Settings settings, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {

            var tm = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateRoleAssignment"), new { settings, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime });
            if (!tm.IsSuccess)
            {
                throw tm.GetException();
            }
        }
        /// <summary>
        /// Sends an integer length in minutes instead of start and end dates; no bounds are checked
        /// here, so zero or negative values reach the service unchanged, and a two-hour window is
        /// passed as 120.
        /// </summary>
        public void UpdateRoleAssignmentWithDuration(OrganizationO365Settings settings, string userPrincipalId, string roleDefinitionId, string justification, int durationInMinutes)
        {

            var tm = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateRoleAssignmentWithDuration"), new { settings, userPrincipalId, roleDefinitionId, justification, durationInMinutes }));
            if (!tm.IsSuccess)
            {
                throw tm.GetException();
            }
        }
        /// <summary>
        /// Awaited form of UpdateRoleAssignmentWithDuration; durationInMinutes is forwarded exactly
        /// as given.
        /// </summary>
        public async Task UpdateRoleAssignmentWithDurationAsync(OrganizationO365Settings settings, string userPrincipalId, string roleDefinitionId, string justification, int durationInMinutes)
        {

            var tm = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateRoleAssignmentWithDuration"), new { settings, userPrincipalId, roleDefinitionId, justification, durationInMinutes });
            if (!tm.IsSuccess)
            {
                throw tm.GetException();
            }
        }
        /// <summary>
        /// Same six-member payload as UpdateRoleAssignment, aimed at the eligibility rather than
        /// the active assignment.
        /// </summary>
        public void UpdateRoleEligibility(OrganizationO365Settings settings, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {

            var tm = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateRoleEligibility"), new { settings, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime }));
            if (!tm.IsSuccess)
            {
                throw tm.GetException();
            }
        }
        /// <summary>
        /// Awaited form of UpdateRoleEligibility.
        /// </summary>
        public async Task UpdateRoleEligibilityAsync(OrganizationO365Settings settings, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset startDateTime, DateTimeOffset? endDateTime)
        {

            var tm = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateRoleEligibility"), new { settings, userPrincipalId, roleDefinitionId, justification, startDateTime, endDateTime });
            if (!tm.IsSuccess)
            {
                throw tm.GetException();
            }
        }
        /// <summary>
        /// Carries no startDateTime, so only the end of the existing assignment is supplied; a null
        /// endDateTime is sent as is, and its meaning is left to the service.
        /// </summary>
        public void ExtendRoleAssignment(OrganizationO365Settings settings, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset? endDateTime)
        {

            var tm = AsyncHelpers.RunSync(() => this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/ExtendRoleAssignment"), new { settings, userPrincipalId, roleDefinitionId, justification, endDateTime }));
            if (!tm.IsSuccess)
            {
                throw tm.GetException();
            }
        }
        /// <summary>
        /// Awaited form of ExtendRoleAssignment, with the same five-member payload.
        /// </summary>
        public async Task ExtendRoleAssignmentAsync(OrganizationO365Settings settings, string userPrincipalId, string roleDefinitionId, string justification, DateTimeOffset? endDateTime)
        {

            var tm = await this.SendPostRequestAsync(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/ExtendRoleAssignment"), new { settings, userPrincipalId, roleDefinitionId, justification, endDateTime });
            if (!tm.IsSuccess)
            {
                throw tm.GetException();
            }
        }

        /// <summary>
        /// Sends the bare settings object like GetDirectoryRoleTemplates but returns a single
        /// EnterpriseStateRoaming object rather than an array; it has only this blocking form,
        /// which holds the calling thread until the response arrives.
        /// </summary>
        public EnterpriseStateRoaming GetEnterpriseStateRoamingModel(OrganizationO365Settings settings)
        {
            var tm = AsyncHelpers.RunSync(() => this.SendPostRequestAsync<EnterpriseStateRoaming, object>(this.EnviromentHelper.GetUri("MicrosoftOnlineServices/GetEnterpriseStateRoamingModel"), settings));
            if (!tm.IsSuccess)
            {
                throw tm.GetException();
            }
            return tm.Data;
        }

    }
}
