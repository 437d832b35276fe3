/*
 * Exposes Intune compliance profiles and Enrollment Status Page (ESP) profiles to the web portal
 * as authenticated POST actions. Compliance actions forward to Proxies.WindowsAgent and ESP
 * actions forward to Proxies.MicrosoftOnline, both supplied by the base class. WebMapper converts
 * UI DTOs into proxy types on the way in and proxy results back into UI DTOs on the way out. The
 * controller keeps no state between calls apart from one constant, and paged reads copy Total as
 * is and map each item of Data into a TablePagedDataUi.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.MicrosoftOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune;
using TalleRex.Core.WebPortal.Server.Common;
using TalleRex.Core.WebPortal.Server.Mapper;
using TalleRex.Core.WebPortal.Server.Services;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;

namespace TalleRex.Core.WebPortal.Server.Controllers.Organizations.Organization
{
    /// <summary>
    /// [controller] resolves to "Intune" and [action] to the method name, so GetEspProfile is
    /// served at api/Organizations/Organization/Intune/GetEspProfile. The class-level Authorize
    /// attribute covers every action.
    /// </summary>
    [ApiController]
    [Authorize]
    [Route("api/Organizations/Organization/[controller]/[action]")]
    public class IntuneController(
        IProxyProvider proxies,
        AuthorizedUserProvider authorizedUser)
        : ControllerBaseExt(proxies, authorizedUser), IIntuneController
    {
        /// <summary>
        /// GetEnrollmentStatusPages uses this suffix to drop the built-in enrollment completion
        /// page from its result, matching it case-insensitively against the end of each page Id.
        /// </summary>
        private const string DefaultEspProfileIdSuffix = "_DefaultWindows10EnrollmentCompletionPageConfiguration";

        [HttpPost]
        public async Task<TablePagedDataUi<IntuneComplianceProfileUi>> GetIntuneComplianceProfiles(IntuneCompliantsPagedFilter filter)
        {
            // A null Platforms list becomes an empty collection, so the mapping call always gets a
            // sequence; each platform is converted with ToIntuneCompliancePlatformType before it
            // reaches the proxy.
            var profiles = await Proxies.WindowsAgent.GetIntuneComplianceProfilesAsync(
                filter.FilterValue, filter.OrderBy, filter.PageSize, filter.PageIndex,
                (filter.Platforms ?? []).ToArray(WebMapper.ToIntuneCompliancePlatformType));

            return new TablePagedDataUi<IntuneComplianceProfileUi>
            {
                Total = profiles.Total,
                Data = profiles.Data.ToArray(WebMapper.ToIntuneComplianceProfileUi),
            };
        }

        [HttpPost]
        public async Task<TablePagedDataUi<IntuneComplianceAgentlessProfileUi>> GetIntuneComplianceAgentlessProfiles(IntuneCompliantsPagedFilter filter, int orgItemId)
        {
            // Same filtering and platform mapping as GetIntuneComplianceProfiles, with orgItemId
            // passed through to scope the query.
            var profiles = await Proxies.WindowsAgent.GetIntuneComplianceAgentlessProfilesAsync(
                filter.FilterValue, filter.OrderBy, filter.PageSize, filter.PageIndex,
                (filter.Platforms ?? []).ToArray(WebMapper.ToIntuneCompliancePlatformType), orgItemId);

            return new TablePagedDataUi<IntuneComplianceAgentlessProfileUi>
            {
                Total = profiles.Total,
                Data = profiles.Data.ToArray(WebMapper.ToIntuneComplianceAgentlessProfileUi),
            };
        }

        [HttpPost]
        public async Task<IntuneComplianceSettingUi[]> GetIntuneComplianceSettings()
        {
            // Takes no input and returns the full settings list, mapped item by item into UI
            // settings.
            var settings = await Proxies.WindowsAgent.GetIntuneComplianceSettingsAsync();
            return settings.ToArray(WebMapper.ToIntuneComplianceSettingUi);
        }

        [HttpPost]
        public async Task DeleteIntuneComplianceTemplate(int templateId)
        {
            await Proxies.WindowsAgent.DeleteIntuneComplianceTemplateAsync(templateId);
        }

        [HttpPost]
        public async Task<IntuneComplianceProfileUi> GetIntuneComplianceProfile(int templateId)
        {
            // The proxy result is converted with the ToIntuneComplianceProfileUi extension, the
            // same mapping that GetIntuneComplianceProfiles applies to each paged item.
            var profile = await Proxies.WindowsAgent.GetIntuneComplianceProfileAsync(templateId);
            return profile.ToIntuneComplianceProfileUi();
        }

        [HttpPost]
        public async Task<int> SetIntuneComplianceProfile(IntuneComplianceProfileUi profile)
        {
            // The UI profile is converted to the proxy's devices-profile type, and the id the
            // proxy returns is handed back to the caller unchanged.
            var id = await Proxies.WindowsAgent.SetIntuneComplianceProfileAsync(profile.ToIntuneComplianceDevicesProfile());
            return id;
        }

        [HttpPost]
        public async Task DeleteIntuneComplianceAgentlessProfile(int profileId)
        {
            await Proxies.WindowsAgent.DeleteIntuneComplianceAgentlessProfileAsync(profileId);
        }

        [HttpPost]
        public async Task<int> SetIntuneComplianceAgentlessProfile(IntuneComplianceAgentlessProfileUi profile)
        {
            // Same pattern as SetIntuneComplianceProfile, using the agentless conversion; the
            // returned id is the proxy's.
            var id = await Proxies.WindowsAgent.SetIntuneComplianceAgentlessProfileAsync(profile.ToIntuneComplianceAgentlessProfile());
            return id;
        }

        [HttpPost]
        public async Task<IntuneComplianceAgentlessProfileUi> GetIntuneComplianceAgentlessProfile(int profileId)
        {
            var profile = await Proxies.WindowsAgent.GetIntuneComplianceAgentlessProfileAsync(profileId);
            return profile.ToIntuneComplianceAgentlessProfileUi();
        }

        [HttpPost]
        public async Task<TablePagedDataUi<IntuneEspProfileUi>> GetEspProfiles(TableSearchPagedFilter filter, int? orgItemId)
        {
            // orgItemId is forwarded exactly as received, including null.
            var profiles = await Proxies.MicrosoftOnline.GetEspProfilesAsync(
                filter.FilterValue, filter.OrderBy, filter.PageSize, filter.PageIndex, orgItemId);

            return new TablePagedDataUi<IntuneEspProfileUi>
            {
                Total = profiles.Total,
                Data = profiles.Data.ToArray(WebMapper.ToIntuneEspProfileUi)
            };
        }

        [HttpPost]
        public async Task<IntuneEspProfileUi> GetEspProfile(int id)
        {
            var profile = await Proxies.MicrosoftOnline.GetEspProfileAsync(id);
            // Single ESP profiles use the same ToIntuneEspProfileUi mapping as each row of the
            // paged list.
            return WebMapper.ToIntuneEspProfileUi(profile);
        }

        [HttpPost]
        public async Task<int> CreateEspProfile(IntuneEspProfileUi profile)
        {
            // CreateEspProfile and UpdateEspProfile both convert through ToIntuneEspProfile, so
            // any field added to the UI profile must be mapped there for both create and update.
            var id = await Proxies.MicrosoftOnline.CreateEspProfileAsync(WebMapper.ToIntuneEspProfile(profile));
            return id;
        }

        [HttpPost]
        public async Task UpdateEspProfile(IntuneEspProfileUi profile)
        {
            await Proxies.MicrosoftOnline.UpdateEspProfileAsync(WebMapper.ToIntuneEspProfile(profile));
        }

        [HttpPost]
        public async Task DeleteEspProfile(int id)
        {
            await Proxies.MicrosoftOnline.DeleteEspProfileAsync(id);
        }

        [HttpPost]
        public async Task ResetEspProfileToDefault(int id)
        {
            // A thin wrapper: resetting and setting the default are both done by the proxy, and no
            // result is returned.
            await Proxies.MicrosoftOnline.ResetEspProfileToDefaultAsync(id);
        }

        [HttpPost]
        public async Task SetDefaultEspProfile(int id)
        {
            await Proxies.MicrosoftOnline.SetDefaultEspProfileAsync(id);
        }

        [HttpPost]
        public async Task<IntuneEnrollmentStatusPageUi[]> GetEnrollmentStatusPages(int orgItemId)
        {
            var pages = await Proxies.MicrosoftOnline.GetEnrollmentStatusPagesAsync(orgItemId);
            // Trace: a page whose Id is "x_defaultwindows10enrollmentcompletionpageconfiguration"
            // is dropped because the comparison ignores case, while a page with a null or empty Id
            // is kept. If the proxy returns null, the ?. operator passes null on to the mapping
            // call.
            return (pages?.Where(p => string.IsNullOrEmpty(p.Id) || !p.Id.EndsWith(DefaultEspProfileIdSuffix, StringComparison.OrdinalIgnoreCase)).ToArray()).ToArray(WebMapper.ToIntuneEnrollmentStatusPageUi);
        }

        [HttpPost]
        public async Task<IntuneEspOrganizationProfileUi> DeployEspProfile(int orgItemId, int espProfileId)
        {
            // This takes the template's espProfileId. UndeployEspProfile and the assignment
            // actions take an espOrgProfileId instead, so callers must not mix up the two ids.
            var profile = await Proxies.MicrosoftOnline.DeployEspProfileAsync(orgItemId, espProfileId);
            return WebMapper.ToIntuneEspOrganizationProfileUi(profile);
        }

        [HttpPost]
        public async Task UndeployEspProfile(int orgItemId, int espOrgProfileId)
        {
            await Proxies.MicrosoftOnline.UndeployEspProfileAsync(orgItemId, espOrgProfileId);
        }

        [HttpPost]
        public async Task<IntuneEspProfileAssignmentUi> CreateEspAssignment(int orgItemId, int espOrgProfileId, string groupId)
        {
            // groupId is passed through as a string with no checks, and the created assignment is
            // mapped back for the caller.
            var assignment = await Proxies.MicrosoftOnline.CreateEspAssignmentAsync(orgItemId, espOrgProfileId, groupId);
            return WebMapper.ToIntuneEspProfileAssignmentUi(assignment);
        }

        [HttpPost]
        public async Task DeleteEspAssignment(int orgItemId, int espOrgProfileId, int assignmentId)
        {
            // An assignment is identified by all three ids together, in the order organization,
            // organization profile, assignment.
            await Proxies.MicrosoftOnline.DeleteEspAssignmentAsync(orgItemId, espOrgProfileId, assignmentId);
        }
    }
}
