/*
 * Forwards Intune device-configuration and compliance profile work, Windows update ring work and
 * Exchange mailbox full-access checks to a remote service by POSTing to paths under
 * MicrosoftOnlineServices. Each operation comes as a blocking method and an awaitable Async twin
 * that post the same path with the same body. Every method builds its URI through
 * EnviromentHelper.GetUri and sends its arguments with SendPostRequestAsync. It then checks
 * IsSuccess on the response and throws the exception from GetException when the call failed.
 * Methods that return a value hand back response.Data only after that check passes. No state is
 * kept between calls apart from what the ServiceProxy base class holds.
 */
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Base.BaseProxy.Base.Models;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.ExchangeOnlineServices;

namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : ServiceProxy
    {
        /// <summary>
        /// The blocking variant wraps the same SendPostRequestAsync call in a lambda handed to
        /// AsyncHelpers.RunSync and reads the response that comes back. Apart from that wrapping it
        /// matches GetDeviceConfigurationSettingsDefinitionsAsync, so a change to the path or body
        /// has to be made in both.
        /// </summary>
        public IntuneConfigurationSettingDefinition[] GetDeviceConfigurationSettingsDefinitions(OrganizationO365Settings settings)
        {
            // The settings object itself is the request body, not wrapped in an anonymous object
            // as in the mutating calls further down. The second type argument is object, so the
            // body type is not pinned to OrganizationO365Settings.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<IntuneConfigurationSettingDefinition[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDeviceConfigurationSettingsDefinitions"),
                settings));

            // A failed response never reaches the return. The caller gets the exception built by
            // GetException instead of a partial or default Data value.
            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// The awaitable twin of the method above. An exception thrown after the await surfaces
        /// through the returned Task rather than at the call site.
        /// </summary>
        public async Task<IntuneConfigurationSettingDefinition[]> GetDeviceConfigurationSettingsDefinitionsAsync(OrganizationO365Settings settings)
        {
            var response = await SendPostRequestAsync<IntuneConfigurationSettingDefinition[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDeviceConfigurationSettingsDefinitions"),
                settings);

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// Uses the non-generic SendPostRequestAsync overload because no result is read. Success or
        /// failure is known only through IsSuccess, and failure becomes an exception.
        /// </summary>
        public void SetIntuneDevicesProfile(OrganizationO365Settings settings, IntuneDevicesProfile profile)
        {
            // The anonymous type takes its member names from the variables, so the posted object
            // has members named settings and profile. Renaming a parameter renames the member
            // sent, and the endpoint may depend on those names.
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/SetIntuneDevicesProfile"),
                new { settings, profile }));

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Same path and body shape as SetIntuneDevicesProfile, awaited instead of run through
        /// RunSync.
        /// </summary>
        public async Task SetIntuneDevicesProfileAsync(OrganizationO365Settings settings, IntuneDevicesProfile profile)
        {
            var response = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/SetIntuneDevicesProfile"),
                new { settings, profile });

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// The profile to delete is picked by name only. The string is passed through without any
        /// null or empty check, so whatever arrives here reaches the endpoint unchanged.
        /// </summary>
        public void DeleteIntuneDevicesProfile(OrganizationO365Settings settings, string profileName)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteIntuneDevicesProfile"),
                new { settings, profileName }));

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Async counterpart of DeleteIntuneDevicesProfile. The body members are settings and
        /// profileName.
        /// </summary>
        public async Task DeleteIntuneDevicesProfileAsync(OrganizationO365Settings settings, string profileName)
        {
            var response = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteIntuneDevicesProfile"),
                new { settings, profileName });

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Both the profile and the target group are given as names, not identifiers. This differs
        /// from the update-ring calls below, which take ringId and groupId.
        /// </summary>
        public void AssignIntuneDevicesProfile(OrganizationO365Settings settings, string profileName, string groupName)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/AssignIntuneDevicesProfile"),
                new { settings, profileName, groupName }));

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Awaited form of AssignIntuneDevicesProfile, posting the same three members: settings,
        /// profileName and groupName.
        /// </summary>
        public async Task AssignIntuneDevicesProfileAsync(OrganizationO365Settings settings, string profileName, string groupName)
        {
            var response = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/AssignIntuneDevicesProfile"),
                new { settings, profileName, groupName });

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Takes the same profileName and groupName pair as AssignIntuneDevicesProfile but posts to
        /// a separate path. The two calls differ only in the endpoint they reach.
        /// </summary>
        public void RemoveIntuneDevicesProfileAssignment(OrganizationO365Settings settings, string profileName, string groupName)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveIntuneDevicesProfileAssignment"),
                new { settings, profileName, groupName }));

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Async counterpart of RemoveIntuneDevicesProfileAssignment, with an identical body.
        /// </summary>
        public async Task RemoveIntuneDevicesProfileAssignmentAsync(OrganizationO365Settings settings, string profileName, string groupName)
        {
            var response = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveIntuneDevicesProfileAssignment"),
                new { settings, profileName, groupName });

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Like the settings-definitions call, it posts settings as the bare body. The profile
        /// array returned is whatever the endpoint deserialised into IntuneDevicesProfile[].
        /// </summary>
        public IntuneDevicesProfile[] GetIntuneDevicesProfiles(OrganizationO365Settings settings)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<IntuneDevicesProfile[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetIntuneDevicesProfiles"),
                settings));

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// Awaited form of GetIntuneDevicesProfiles, with the same failure-to-exception rule.
        /// </summary>
        public async Task<IntuneDevicesProfile[]> GetIntuneDevicesProfilesAsync(OrganizationO365Settings settings)
        {
            var response = await SendPostRequestAsync<IntuneDevicesProfile[], object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/GetIntuneDevicesProfiles"),
                settings);

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// Unlike the Intune calls, this one authenticates with ExchangeOnlineCredentials instead
        /// of OrganizationO365Settings. The two identities are posted as accessForIdentity and
        /// accessByIdentity, so swapping the arguments swaps their roles in the body. The bool
        /// returned is response.Data from a successful call; a failed call throws rather than
        /// returning false.
        /// </summary>
        public bool AddMailboxPermissionFullAccessWithAutomapping(ExchangeOnlineCredentials credentials, string accessForIdentity, string accessByIdentity)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/AddMailboxPermissionFullAccessWithAutomapping"),
                new { credentials, accessForIdentity, accessByIdentity }));

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// Async twin of AddMailboxPermissionFullAccessWithAutomapping. It posts the same three
        /// members to the same path.
        /// </summary>
        public async Task<bool> AddMailboxPermissionFullAccessWithAutomappingAsync(ExchangeOnlineCredentials credentials, string accessForIdentity, string accessByIdentity)
        {
            var response = await SendPostRequestAsync<bool, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/AddMailboxPermissionFullAccessWithAutomapping"),
                new { credentials, accessForIdentity, accessByIdentity });

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// Same signature and body shape as the WithAutomapping variant; only the path differs. Any
        /// difference in effect is decided by the endpoint, not here.
        /// </summary>
        public bool AddMailboxPermissionFullAccess(ExchangeOnlineCredentials credentials, string accessForIdentity, string accessByIdentity)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/AddMailboxPermissionFullAccess"),
                new { credentials, accessForIdentity, accessByIdentity }));

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// Awaited form of AddMailboxPermissionFullAccess.
        /// </summary>
        public async Task<bool> AddMailboxPermissionFullAccessAsync(ExchangeOnlineCredentials credentials, string accessForIdentity, string accessByIdentity)
        {
            var response = await SendPostRequestAsync<bool, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/AddMailboxPermissionFullAccess"),
                new { credentials, accessForIdentity, accessByIdentity });

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// A false result means the endpoint answered successfully with false. Transport or service
        /// failures throw instead, so callers can tell "not present" apart from "could not check".
        /// </summary>
        public bool IsMailboxPermissionFullAccessExist(ExchangeOnlineCredentials credentials, string accessForIdentity, string accessByIdentity)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<bool, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/IsMailboxPermissionFullAccessExist"),
                new { credentials, accessForIdentity, accessByIdentity }));

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// Async counterpart of IsMailboxPermissionFullAccessExist, with the same bool-or-exception
        /// contract.
        /// </summary>
        public async Task<bool> IsMailboxPermissionFullAccessExistAsync(ExchangeOnlineCredentials credentials, string accessForIdentity, string accessByIdentity)
        {
            var response = await SendPostRequestAsync<bool, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/IsMailboxPermissionFullAccessExist"),
                new { credentials, accessForIdentity, accessByIdentity });

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// Mirrors SetIntuneDevicesProfile but carries an IntuneComplianceProfile under the member
        /// name profile, posted to its own path.
        /// </summary>
        public void SetIntuneComplianceProfile(OrganizationO365Settings settings, IntuneComplianceProfile profile)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/SetIntuneComplianceProfile"),
                new { settings, profile }));

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Awaited form of SetIntuneComplianceProfile.
        /// </summary>
        public async Task SetIntuneComplianceProfileAsync(OrganizationO365Settings settings, IntuneComplianceProfile profile)
        {
            var response = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/SetIntuneComplianceProfile"),
                new { settings, profile });

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Compliance profiles and groups are referenced by name, as with device profiles. The
        /// strings go into the body unvalidated.
        /// </summary>
        public void AssignIntuneComplianceProfile(OrganizationO365Settings settings, string profileName, string groupName)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/AssignIntuneComplianceProfile"),
                new { settings, profileName, groupName }));

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Async counterpart of AssignIntuneComplianceProfile.
        /// </summary>
        public async Task AssignIntuneComplianceProfileAsync(OrganizationO365Settings settings, string profileName, string groupName)
        {
            var response = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/AssignIntuneComplianceProfile"),
                new { settings, profileName, groupName });

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Takes the same name pair as AssignIntuneComplianceProfile and posts it to the removal
        /// path.
        /// </summary>
        public void RemoveIntuneComplianceProfileAssignment(OrganizationO365Settings settings, string profileName, string groupName)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveIntuneComplianceProfileAssignment"),
                new { settings, profileName, groupName }));

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Awaited form of RemoveIntuneComplianceProfileAssignment.
        /// </summary>
        public async Task RemoveIntuneComplianceProfileAssignmentAsync(OrganizationO365Settings settings, string profileName, string groupName)
        {
            var response = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/RemoveIntuneComplianceProfileAssignment"),
                new { settings, profileName, groupName });

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Deletes by profileName alone. Nothing in this method checks for remaining assignments
        /// before the request is sent.
        /// </summary>
        public void DeleteIntuneComplianceProfile(OrganizationO365Settings settings, string profileName)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteIntuneComplianceProfile"),
                new { settings, profileName }));

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Async counterpart of DeleteIntuneComplianceProfile.
        /// </summary>
        public async Task DeleteIntuneComplianceProfileAsync(OrganizationO365Settings settings, string profileName)
        {
            var response = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteIntuneComplianceProfile"),
                new { settings, profileName });

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// The only profile-style setter here that returns data. It passes back the string from
        /// response.Data unchanged after a successful call.
        /// </summary>
        public string SetWindowsUpdateRing(OrganizationO365Settings settings, WindowsUpdateRing ring)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/SetWindowsUpdateRing"),
                new { settings, ring }));

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// Awaited form of SetWindowsUpdateRing, returning the same string result.
        /// </summary>
        public async Task<string> SetWindowsUpdateRingAsync(OrganizationO365Settings settings, WindowsUpdateRing ring)
        {
            var response = await SendPostRequestAsync<string, object>(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/SetWindowsUpdateRing"),
                new { settings, ring });

            if (!response.IsSuccess)
                throw response.GetException();

            return response.Data;
        }

        /// <summary>
        /// Update rings and groups are addressed by ringId and groupId rather than by names.
        /// Callers need identifiers, not display names, for these calls.
        /// </summary>
        public void AssignWindowsUpdateRing(OrganizationO365Settings settings, string ringId, string groupId)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/AssignWindowsUpdateRing"),
                new { settings, ringId, groupId }));

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Async counterpart of AssignWindowsUpdateRing, posting settings, ringId and groupId.
        /// </summary>
        public async Task AssignWindowsUpdateRingAsync(OrganizationO365Settings settings, string ringId, string groupId)
        {
            var response = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/AssignWindowsUpdateRing"),
                new { settings, ringId, groupId });

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Deletes by ringId. As with the other deletes, no local check is made and failure
        /// surfaces only as the exception from GetException.
        /// </summary>
        public void DeleteWindowsUpdateRing(OrganizationO365Settings settings, string ringId)
        {
            var response = AsyncHelpers.RunSync(() => SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteWindowsUpdateRing"),
                new { settings, ringId }));

            if (!response.IsSuccess)
                throw response.GetException();
        }

        /// <summary>
        /// Awaited form of DeleteWindowsUpdateRing, with the same path and body.
        /// </summary>
        public async Task DeleteWindowsUpdateRingAsync(OrganizationO365Settings settings, string ringId)
        {
            var response = await SendPostRequestAsync(
                EnviromentHelper.GetUri("MicrosoftOnlineServices/DeleteWindowsUpdateRing"),
                new { settings, ringId });

            if (!response.IsSuccess)
                throw response.GetException();
        }
    }
}
