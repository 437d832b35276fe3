/*
 * Wraps a set of remote routes under "MicrosoftOnlineServices/" as typed client calls: each method
 * builds a URI with EnviromentHelper.GetUri and posts a request body through the inherited
 * SendPostRequestAsync. The body is either the settings object alone or an anonymous object
 * holding the settings plus the extra arguments. Each method reads the returned ApiResponse,
 * throws whatever GetException yields when IsSuccess is false, and otherwise returns Data or
 * nothing. Every route has a blocking variant that runs the same call through AsyncHelpers.RunSync
 * and an awaitable variant, and each pair shares one route string, so the two must be renamed
 * together.
 */
using System.Threading.Tasks;
using TalleRex.Base.BaseProxy.Helpers;
using TalleRex.Base.BaseProxy.Base;
using TalleRex.Providers.Base.Common;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.MicrosoftOnlineServices.AzureAD;
using TalleRex.Providers.Base.MicrosoftOnlineServices.MicrosoftThreatProtectionApi;
using TalleRex.Providers.Base.MicrosoftOnlineServices;
using TalleRex.Providers.Base.MicrosoftOnlineServices.PartnerCenter.Gdap;
using Models = TalleRex.Base.BaseProxy.Base.Models;
#region Usings
#endregion
namespace TalleRex.Core.Server.Client
{
    public partial class MicrosoftOnlineServicesProxy : TalleRex.Base.BaseProxy.Base.ServiceProxy
    {
        /// <summary>
        /// Blocking form of the device-package lookup: the caller's thread waits inside
        /// AsyncHelpers.RunSync until the post completes, so an exception from the request or from
        /// GetException surfaces here rather than in a Task.
        /// </summary>
        public DefenderDevicePackageCollection GetDefenderDevicePackages(OrganizationO365Settings o365Settings)
        {
            // The second generic argument is object, so the settings instance is sent as the whole
            // body rather than wrapped in another object; the routes that take extra arguments
            // wrap them in an anonymous object instead.
            Models.ApiResponse<DefenderDevicePackageCollection> result = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<DefenderDevicePackageCollection, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDefenderDevicePackages"),
                o365Settings));
            // A failed response never reaches the return below, so callers only ever get Data from
            // a response whose IsSuccess was true.
            if (!result.IsSuccess)
                throw result.GetException();
            // Data is returned as received; no null or empty check is made, so an empty collection
            // or null from a successful response passes straight to the caller.
            return result.Data;
        }
        /// <summary>
        /// Awaitable counterpart of the method above, using the same route and body, so the two can
        /// be swapped without changing what is sent.
        /// </summary>
        public async Task<DefenderDevicePackageCollection> GetDefenderDevicePackagesAsync(OrganizationO365Settings o365Settings)
        {
            Models.ApiResponse<DefenderDevicePackageCollection> result = await SendPostRequestAsync<DefenderDevicePackageCollection, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDefenderDevicePackages"), o365Settings);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// The recommendation id is passed through unchanged, and a null or empty string is not
        /// rejected before the request is sent.
        /// </summary>
        public ExternalLogResult<WindowsDefenderVulnerability[]> GetDefenderRecommendationVulnerabilities(OrganizationO365Settings o365Settings, string reccomendationId)
        {
            // The anonymous object's member names are taken from the parameter names, so renaming
            // o365Settings or reccomendationId changes the member names in the body that is
            // posted.
            Models.ApiResponse<ExternalLogResult<WindowsDefenderVulnerability[]>> result = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<ExternalLogResult<WindowsDefenderVulnerability[]>, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDefenderRecommendationVulnerabilities"),
                new
                {
                    o365Settings,
                    reccomendationId
                }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Same body shape as the blocking version; both members must keep the same names in both
        /// methods for the two variants to send identical requests.
        /// </summary>
        public async Task<ExternalLogResult<WindowsDefenderVulnerability[]>> GetDefenderRecommendationVulnerabilitiesAsync(OrganizationO365Settings o365Settings, string reccomendationId)
        {
            Models.ApiResponse<ExternalLogResult<WindowsDefenderVulnerability[]>> result = await SendPostRequestAsync<ExternalLogResult<WindowsDefenderVulnerability[]>, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDefenderRecommendationVulnerabilities"), new
            {
                o365Settings,
                reccomendationId
            });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Returns only a count model for unresolved incidents, posting the settings object as the
        /// body just as the device-package lookup does.
        /// </summary>
        public MicrosoftDefenderIncidentsCountModel GetMicrosoftDefenderUnresolvedIncidentsCount(OrganizationO365Settings o365Settings)
        {
            Models.ApiResponse<MicrosoftDefenderIncidentsCountModel> result = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<MicrosoftDefenderIncidentsCountModel, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMicrosoftDefenderUnresolvedIncidentsCount"),
                o365Settings));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        public async Task<MicrosoftDefenderIncidentsCountModel> GetMicrosoftDefenderUnresolvedIncidentsCountAsync(OrganizationO365Settings o365Settings)
        {
            Models.ApiResponse<MicrosoftDefenderIncidentsCountModel> result = await SendPostRequestAsync<MicrosoftDefenderIncidentsCountModel, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMicrosoftDefenderUnresolvedIncidentsCount"), o365Settings);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// startWithinLastXDays is nullable, and a null value is placed in the body as it is rather
        /// than being replaced by a default day count.
        /// </summary>
        public MicrosoftDefenderIncidents GetMicrosoftDefenderIncidents(OrganizationO365Settings o365Settings, int? startWithinLastXDays)
        {
            // Wraps the settings and the day window in one anonymous object, so both travel in a
            // single body rather than as query parameters.
            Models.ApiResponse<MicrosoftDefenderIncidents> result = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<MicrosoftDefenderIncidents, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMicrosoftDefenderIncidents"),
                new
                {
                    o365Settings,
                    startWithinLastXDays
                }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Awaitable variant of the incident list; it posts to the same route with the same
        /// two-member body, so both variants get the same MicrosoftDefenderIncidents shape for the
        /// same arguments.
        /// </summary>
        public async Task<MicrosoftDefenderIncidents> GetMicrosoftDefenderIncidentsAsync(OrganizationO365Settings o365Settings, int? startWithinLastXDays)
        {
            Models.ApiResponse<MicrosoftDefenderIncidents> result = await SendPostRequestAsync<MicrosoftDefenderIncidents, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMicrosoftDefenderIncidents"), new
            {
                o365Settings,
                startWithinLastXDays
            });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Differs from the list call only in its route and in sending the settings alone, with no
        /// day window.
        /// </summary>
        public MicrosoftDefenderIncidents GetMicrosoftDefenderUnresolvedIncidents(OrganizationO365Settings o365Settings)
        {
            Models.ApiResponse<MicrosoftDefenderIncidents> result = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<MicrosoftDefenderIncidents, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMicrosoftDefenderUnresolvedIncidents"),
                o365Settings));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        public async Task<MicrosoftDefenderIncidents> GetMicrosoftDefenderUnresolvedIncidentsAsync(OrganizationO365Settings o365Settings)
        {
            Models.ApiResponse<MicrosoftDefenderIncidents> result = await SendPostRequestAsync<MicrosoftDefenderIncidents, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMicrosoftDefenderUnresolvedIncidents"), o365Settings);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Mirror of the unresolved-incident call pointing at a separate route; the response type
        /// is the same MicrosoftDefenderIncidents, so callers cannot tell the two apart by type
        /// alone.
        /// </summary>
        public MicrosoftDefenderIncidents GetMicrosoftDefenderResolvedIncidents(OrganizationO365Settings o365Settings)
        {
            Models.ApiResponse<MicrosoftDefenderIncidents> result = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<MicrosoftDefenderIncidents, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMicrosoftDefenderResolvedIncidents"),
                o365Settings));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        public async Task<MicrosoftDefenderIncidents> GetMicrosoftDefenderResolvedIncidentsAsync(OrganizationO365Settings o365Settings)
        {
            Models.ApiResponse<MicrosoftDefenderIncidents> result = await SendPostRequestAsync<MicrosoftDefenderIncidents, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMicrosoftDefenderResolvedIncidents"), o365Settings);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// The incident id is a long and is sent beside the settings in an anonymous object; no
        /// range check is made here, so zero or negative ids are posted as given.
        /// </summary>
        public MicrosoftDefenderIncident GetMicrosoftDefenderIncidentById(OrganizationO365Settings o365Settings, long incidentId)
        {
            // Returns a single MicrosoftDefenderIncident rather than the collection type used by
            // the list routes.
            Models.ApiResponse<MicrosoftDefenderIncident> result = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<MicrosoftDefenderIncident, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMicrosoftDefenderIncidentById"),
                new
                {
                    o365Settings,
                    incidentId
                }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        public async Task<MicrosoftDefenderIncident> GetMicrosoftDefenderIncidentByIdAsync(OrganizationO365Settings o365Settings, long incidentId)
        {
            Models.ApiResponse<MicrosoftDefenderIncident> result = await SendPostRequestAsync<MicrosoftDefenderIncident, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetMicrosoftDefenderIncidentById"), new
            {
                o365Settings,
                incidentId
            });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Returns nothing on success; the only outcome a caller can observe is whether an
        /// exception is thrown.
        /// </summary>
        public void AddMicrosoftDefenderIncidentComment(OrganizationO365Settings o365Settings, long incidentId, string comment)
        {
            // Uses the non-generic SendPostRequestAsync, whose ApiResponse carries no Data, so
            // there is nothing to return after the success check.
            Models.ApiResponse result = AsyncHelpers.RunSync(async () => await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/AddMicrosoftDefenderIncidentComment"),
                new
                {
                    o365Settings,
                    incidentId,
                    comment
                }));
            // Without this check a failed comment post would pass silently, because no result
            // value is returned for the caller to inspect.
            if (!result.IsSuccess)
                throw result.GetException();
        }
        public async Task AddMicrosoftDefenderIncidentCommentAsync(OrganizationO365Settings o365Settings, long incidentId, string comment)
        {
            Models.ApiResponse result = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/AddMicrosoftDefenderIncidentComment"), new
            {
                o365Settings,
                incidentId,
                comment
            });
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// The status enum value is sent in the body next to the incident id; this method passes it
        /// on without checking it against MicrosoftDefenderIncidentStatusEnum.
        /// </summary>
        public void UpdateMicrosoftDefenderIncidentStatus(OrganizationO365Settings o365Settings, long incidentId, MicrosoftDefenderIncidentStatusEnum status)
        {
            // Same three-member body pattern as the comment call, with status in place of comment;
            // the member name status comes from the parameter name.
            Models.ApiResponse result = AsyncHelpers.RunSync(async () => await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateMicrosoftDefenderIncidentStatus"),
                new
                {
                    o365Settings,
                    incidentId,
                    status
                }));
            if (!result.IsSuccess)
                throw result.GetException();
        }
        public async Task UpdateMicrosoftDefenderIncidentStatusAsync(OrganizationO365Settings o365Settings, long incidentId, MicrosoftDefenderIncidentStatusEnum status)
        {
            Models.ApiResponse result = await SendPostRequestAsync(EnviromentHelper.GetUri("MicrosoftOnlineServices/UpdateMicrosoftDefenderIncidentStatus"), new
            {
                o365Settings,
                incidentId,
                status
            });
            if (!result.IsSuccess)
                throw result.GetException();
        }
        /// <summary>
        /// Fetches an OrganizationBranding object by posting the settings alone, in the same way as
        /// the device-package and incident-count calls.
        /// </summary>
        public OrganizationBranding GetOrganizationBrandingDefault(OrganizationO365Settings o365Settings)
        {
            Models.ApiResponse<OrganizationBranding> result = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<OrganizationBranding, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetOrganizationBrandingDefault"),
                o365Settings));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        public async Task<OrganizationBranding> GetOrganizationBrandingDefaultAsync(OrganizationO365Settings o365Settings)
        {
            Models.ApiResponse<OrganizationBranding> result = await SendPostRequestAsync<OrganizationBranding, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetOrganizationBrandingDefault"), o365Settings);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// The parameter is named settings rather than o365Settings, but because it is posted as
        /// the whole body and not as an anonymous-object member, the name does not affect what is
        /// sent.
        /// </summary>
        public TenantSkuInfoModel GetTenantSkuInfo(OrganizationO365Settings settings)
        {
            Models.ApiResponse<TenantSkuInfoModel> result = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<TenantSkuInfoModel, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTenantSkuInfo"),
                settings));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        public async Task<TenantSkuInfoModel> GetTenantSkuInfoAsync(OrganizationO365Settings settings)
        {
            Models.ApiResponse<TenantSkuInfoModel> result = await SendPostRequestAsync<TenantSkuInfoModel, object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetTenantSkuInfo"), settings);
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Takes no arguments, so the request carries no organization settings at all.
        /// </summary>
        public DelegatedAdminRelationship[] GetDelegatedAdminRelationships()
        {
            // An empty anonymous object is posted as the body, so this request carries no members
            // at all.
            Models.ApiResponse<DelegatedAdminRelationship[]> result = AsyncHelpers.RunSync(async () => await SendPostRequestAsync<DelegatedAdminRelationship[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDelegatedAdminRelationships"),
                new { }));
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
        /// <summary>
        /// Awaitable variant that also posts an empty anonymous object, so both variants send the
        /// same request to GetDelegatedAdminRelationships.
        /// </summary>
        public async Task<DelegatedAdminRelationship[]> GetDelegatedAdminRelationshipsAsync()
        {
            Models.ApiResponse<DelegatedAdminRelationship[]> result = await SendPostRequestAsync<DelegatedAdminRelationship[], object>(EnviromentHelper.GetUri("MicrosoftOnlineServices/GetDelegatedAdminRelationships"), new { });
            if (!result.IsSuccess)
                throw result.GetException();
            return result.Data;
        }
    }
}
