/*
 * Reads and replaces the group assignments of an Intune app through Microsoft Graph, building a
 * new API client from the tenant id in the settings on each call. SetAppAssignments first fetches
 * the current assignments and returns without writing when the requested required groups,
 * available groups and the all-devices and all-users flags match them; otherwise it sends the
 * complete new assignment set.
 */
using TalleRex.Core.Providers.MicrosoftOnline.Api;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune;
using TalleRex.Core.Providers.MicrosoftOnline.Api.Entities.GraphRestApi.Intune.Assignments;
using TalleRex.Core.Providers.MicrosoftOnline.Intune.Helpers;
using TalleRex.Providers.Base.HostedSolution;
using TalleRex.Providers.Base.Intune.Assignments;

namespace TalleRex.Core.Providers.MicrosoftOnline.Intune;

public class IntuneAssignService
{
    private readonly string _clientId;
    private readonly string _clientSecret;
    private readonly IHttpClientFactory _httpClientFactory;

    public IntuneAssignService(string clientId, string clientSecret, IHttpClientFactory httpClientFactory)
    {
        _clientId = clientId;
        _clientSecret = clientSecret;
        _httpClientFactory = httpClientFactory;
    }

    private GraphRestApiClientIntune GetIntuneApi(OrganizationO365Settings settings)
    {
        return new GraphRestApiClientIntune(
            settings.TenantId?.ToString("D") ?? throw new InvalidOperationException("Tenant id is not set"), _clientId, _clientSecret, _httpClientFactory);
    }

    public async Task<AppAssignment> GetAppAssignments(OrganizationO365Settings settings, Guid appId)
    {
        var api = GetIntuneApi(settings);
        var appAssignments = await api.GetAppAssignments(appId);
        return appAssignments.Value.ToAppAssignment();
    }

    /// <summary>
    /// Null group lists are treated as empty. Changes are detected as membership in both directions
    /// plus the two flags, so list order and repeated ids do not count; for example, current
    /// required {A} against requested {A, B} differs because B is missing.
    /// </summary>
    public async Task SetAppAssignments(OrganizationO365Settings settings, Guid appId, List<Guid> requiredGroups, List<Guid> availableGroups, bool allDevices = false, bool allUsers = false)
    {
        requiredGroups ??= [];
        availableGroups ??= [];

        var currentAssignments = await GetAppAssignments(settings, appId);
        var hasModifiedAssignments =
            requiredGroups.Any(g => !currentAssignments.RequiredGroupIds.Contains(g)) ||
            availableGroups.Any(g => !currentAssignments.AvailableGroupIds.Contains(g)) ||
            currentAssignments.RequiredGroupIds.Any(g => !requiredGroups.Contains(g)) ||
            currentAssignments.AvailableGroupIds.Any(g => !availableGroups.Contains(g)) ||
            allDevices != currentAssignments.RequiredAllDevices ||
            allUsers != currentAssignments.RequiredAllUsers;
        // Nothing is written when the assignments already match.
        if (!hasModifiedAssignments)
        {
            return;
        }
        
        // The whole desired set is sent rather than a difference. The all-devices and
        // all-licensed-users targets are both added with Required intent.
        var assignments = new List<AppAssignmentApi>();
        assignments.AddRange(requiredGroups.ToAppAssignmentApi(AppAssignmentIntent.Required));
        assignments.AddRange(availableGroups.ToAppAssignmentApi(AppAssignmentIntent.Available));
        if (allDevices)
        {
            assignments.Add(new AppAssignmentApi
            {
                Target = new AllDevicesAssignmentTarget(),
                Intent = AppAssignmentIntent.Required
            });
        }
        if (allUsers)
        {
            assignments.Add(new AppAssignmentApi
            {
                Target = new AllLicensedUsersAssignmentTarget(),
                Intent = AppAssignmentIntent.Required
            });
        }

        // A second client is built here, separate from the one GetAppAssignments used for the
        // read.
        var api = GetIntuneApi(settings);
        await api.SetAppAssignments(appId, assignments.ToArray());
    }
}
