/*
 * Client-side proxy that turns each IIntuneController call into a request through the inherited
 * Post helper, with compliance profile operations in one group and Autopilot ESP profile
 * operations in the other. Each operation has two overloads: one takes only its data, and one also
 * passes a nullable cancellation token and timeout unchanged to Post. The request path is Route
 * plus the method name. The body is the single argument, an anonymous object holding several
 * arguments, or an empty object when there are none. This class keeps no state of its own beyond
 * what its constructor hands to ProxyBase.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.MicrosoftOnline;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.Intune;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.Organization;

/// <summary>
/// The primary constructor only forwards the HTTP client factory and navigation manager to
/// ProxyBase. The class implements the same IIntuneController it passes to ProxyBase as a type
/// argument, so callers can use the proxy wherever that interface is expected.
/// </summary>
public class IntuneProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<IIntuneController>(httpClientFactory, navigationManager), IIntuneController
{
    /// <summary>
    /// Prefix for every path in this class, with a trailing slash so that appending a method name
    /// gives a full path. For example, GetEspProfiles posts to
    /// "Organizations/Organization/Intune/GetEspProfiles".
    /// </summary>
    private const string Route = "Organizations/Organization/Intune/";

    #region Compliance

    /// <summary>
    /// The path comes from nameof, so renaming this method changes the path it posts to. A rename
    /// therefore has to match whatever route the receiving side exposes.
    /// </summary>
    public async Task<TablePagedDataUi<IntuneComplianceProfileUi>> GetIntuneComplianceProfiles(
        IntuneCompliantsPagedFilter filter)
    {
        return await Post<TablePagedDataUi<IntuneComplianceProfileUi>>(
            Route + nameof(GetIntuneComplianceProfiles), filter);
    }

    /// <summary>
    /// Same request as the overload above. The token and timeout are nullable and passed to Post as
    /// given; their handling, including null, is left to ProxyBase.
    /// </summary>
    public async Task<TablePagedDataUi<IntuneComplianceProfileUi>> GetIntuneComplianceProfiles(
        IntuneCompliantsPagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<IntuneComplianceProfileUi>>(
            Route + nameof(GetIntuneComplianceProfiles), filter, cancellationToken, timeout);
    }

    /// <summary>
    /// Two arguments cannot both be the body, so they are wrapped in an anonymous object whose
    /// property names are filter and orgItemId. Renaming these parameters renames those properties
    /// too.
    /// </summary>
    public async Task<TablePagedDataUi<IntuneComplianceAgentlessProfileUi>> GetIntuneComplianceAgentlessProfiles(
        IntuneCompliantsPagedFilter filter, int orgItemId)
    {
        return await Post<TablePagedDataUi<IntuneComplianceAgentlessProfileUi>>(
            Route + nameof(GetIntuneComplianceAgentlessProfiles), new { filter, orgItemId });
    }

    public async Task<TablePagedDataUi<IntuneComplianceAgentlessProfileUi>> GetIntuneComplianceAgentlessProfiles(
        IntuneCompliantsPagedFilter filter, int orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<IntuneComplianceAgentlessProfileUi>>(
            Route + nameof(GetIntuneComplianceAgentlessProfiles), new { filter, orgItemId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Sends new { } rather than no body, so this call has the same shape as every other Post call
    /// here.
    /// </summary>
    public async Task<IntuneComplianceSettingUi[]> GetIntuneComplianceSettings()
    {
        return await Post<IntuneComplianceSettingUi[]>(Route + nameof(GetIntuneComplianceSettings), new { });
    }

    public async Task<IntuneComplianceSettingUi[]> GetIntuneComplianceSettings(
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<IntuneComplianceSettingUi[]>(
            Route + nameof(GetIntuneComplianceSettings), new { }, cancellationToken, timeout);
    }

    /// <summary>
    /// A single id is sent as the bare int body, not wrapped in an object. Only the multi-argument
    /// calls below use an anonymous wrapper.
    /// </summary>
    public async Task DeleteIntuneComplianceTemplate(int templateId)
    {
        await Post(Route + nameof(DeleteIntuneComplianceTemplate), templateId);
    }

    public async Task DeleteIntuneComplianceTemplate(int templateId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post(Route + nameof(DeleteIntuneComplianceTemplate), templateId, cancellationToken, timeout);
    }

    public async Task<IntuneComplianceProfileUi> GetIntuneComplianceProfile(int templateId)
    {
        return await Post<IntuneComplianceProfileUi>(Route + nameof(GetIntuneComplianceProfile), templateId);
    }

    public async Task<IntuneComplianceProfileUi> GetIntuneComplianceProfile(int templateId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<IntuneComplianceProfileUi>(
            Route + nameof(GetIntuneComplianceProfile), templateId, cancellationToken, timeout);
    }

    /// <summary>
    /// Returns the int that Post deserializes from the response. This proxy does not interpret it.
    /// </summary>
    public async Task<int> SetIntuneComplianceProfile(IntuneComplianceProfileUi profile)
    {
        return await Post<int>(Route + nameof(SetIntuneComplianceProfile), profile);
    }

    public async Task<int> SetIntuneComplianceProfile(IntuneComplianceProfileUi profile,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>(Route + nameof(SetIntuneComplianceProfile), profile, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts the profile id as the bare body, like DeleteIntuneComplianceTemplate, but to its own
    /// path.
    /// </summary>
    public async Task DeleteIntuneComplianceAgentlessProfile(int profileId)
    {
        await Post(Route + nameof(DeleteIntuneComplianceAgentlessProfile), profileId);
    }

    public async Task DeleteIntuneComplianceAgentlessProfile(int profileId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post(Route + nameof(DeleteIntuneComplianceAgentlessProfile), profileId, cancellationToken, timeout);
    }

    public async Task<int> SetIntuneComplianceAgentlessProfile(IntuneComplianceAgentlessProfileUi profile)
    {
        return await Post<int>(Route + nameof(SetIntuneComplianceAgentlessProfile), profile);
    }

    public async Task<int> SetIntuneComplianceAgentlessProfile(IntuneComplianceAgentlessProfileUi profile,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>(Route + nameof(SetIntuneComplianceAgentlessProfile), profile, cancellationToken,
            timeout);
    }

    /// <summary>
    /// Fetches one agentless profile by id and posts the id as the bare body, the same shape
    /// GetIntuneComplianceProfile uses for template ids.
    /// </summary>
    public async Task<IntuneComplianceAgentlessProfileUi>
        GetIntuneComplianceAgentlessProfile(int profileId)
    {
        return await Post<IntuneComplianceAgentlessProfileUi>(Route + nameof(GetIntuneComplianceAgentlessProfile), profileId);
    }

    public async Task<IntuneComplianceAgentlessProfileUi>
        GetIntuneComplianceAgentlessProfile(int profileId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<IntuneComplianceAgentlessProfileUi>(
            Route + nameof(GetIntuneComplianceAgentlessProfile), profileId, cancellationToken, timeout);
    }

    #endregion

    #region Autopilot ESP

    /// <summary>
    /// Here orgItemId is int?, unlike the non-nullable orgItemId in the compliance listing above. A
    /// null is kept as a null orgItemId property inside the wrapped body.
    /// </summary>
    public async Task<TablePagedDataUi<IntuneEspProfileUi>> GetEspProfiles(
        TableSearchPagedFilter filter, int? orgItemId)
    {
        return await Post<TablePagedDataUi<IntuneEspProfileUi>>(
            Route + nameof(GetEspProfiles), new { filter, orgItemId });
    }

    public async Task<TablePagedDataUi<IntuneEspProfileUi>> GetEspProfiles(
        TableSearchPagedFilter filter, int? orgItemId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<IntuneEspProfileUi>>(
            Route + nameof(GetEspProfiles), new { filter, orgItemId }, cancellationToken, timeout);
    }

    /// <summary>
    /// ESP profile calls that take only an id post it as the bare body. This holds for get, delete,
    /// reset and set-default.
    /// </summary>
    public async Task<IntuneEspProfileUi> GetEspProfile(int id)
    {
        return await Post<IntuneEspProfileUi>(Route + nameof(GetEspProfile), id);
    }

    public async Task<IntuneEspProfileUi> GetEspProfile(int id, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<IntuneEspProfileUi>(Route + nameof(GetEspProfile), id, cancellationToken, timeout);
    }

    /// <summary>
    /// Create and Update post the same IntuneEspProfileUi type. Create returns an int from the
    /// response, while Update returns nothing.
    /// </summary>
    public async Task<int> CreateEspProfile(IntuneEspProfileUi profile)
    {
        return await Post<int>(Route + nameof(CreateEspProfile), profile);
    }

    public async Task<int> CreateEspProfile(IntuneEspProfileUi profile, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        return await Post<int>(Route + nameof(CreateEspProfile), profile, cancellationToken, timeout);
    }

    public async Task UpdateEspProfile(IntuneEspProfileUi profile)
    {
        await Post(Route + nameof(UpdateEspProfile), profile);
    }

    public async Task UpdateEspProfile(IntuneEspProfileUi profile, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post(Route + nameof(UpdateEspProfile), profile, cancellationToken, timeout);
    }

    public async Task DeleteEspProfile(int id)
    {
        await Post(Route + nameof(DeleteEspProfile), id);
    }

    public async Task DeleteEspProfile(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post(Route + nameof(DeleteEspProfile), id, cancellationToken, timeout);
    }

    /// <summary>
    /// ResetEspProfileToDefault and SetDefaultEspProfile have the same shape and differ only in the
    /// path they post to.
    /// </summary>
    public async Task ResetEspProfileToDefault(int id)
    {
        await Post(Route + nameof(ResetEspProfileToDefault), id);
    }

    public async Task ResetEspProfileToDefault(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post(Route + nameof(ResetEspProfileToDefault), id, cancellationToken, timeout);
    }

    public async Task SetDefaultEspProfile(int id)
    {
        await Post(Route + nameof(SetDefaultEspProfile), id);
    }

    public async Task SetDefaultEspProfile(int id, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post(Route + nameof(SetDefaultEspProfile), id, cancellationToken, timeout);
    }

    /// <summary>
    /// Deploy takes espProfileId and returns an IntuneEspOrganizationProfileUi. Undeploy and the
    /// assignment calls take espOrgProfileId instead, so callers must pass that identifier, not the
    /// one used here.
    /// </summary>
    public async Task<IntuneEspOrganizationProfileUi> DeployEspProfile(int orgItemId, int espProfileId)
    {
        return await Post<IntuneEspOrganizationProfileUi>(Route + nameof(DeployEspProfile), new { orgItemId, espProfileId });
    }

    public async Task<IntuneEspOrganizationProfileUi> DeployEspProfile(int orgItemId, int espProfileId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<IntuneEspOrganizationProfileUi>(
            Route + nameof(DeployEspProfile), new { orgItemId, espProfileId }, cancellationToken, timeout);
    }

    /// <summary>
    /// The wrapped body has the properties orgItemId and espOrgProfileId. It uses no return value,
    /// so only the completion or failure of Post reaches the caller.
    /// </summary>
    public async Task UndeployEspProfile(int orgItemId, int espOrgProfileId)
    {
        await Post(Route + nameof(UndeployEspProfile), new { orgItemId, espOrgProfileId });
    }

    public async Task UndeployEspProfile(int orgItemId, int espOrgProfileId, CancellationToken? cancellationToken,
        TimeSpan? timeout)
    {
        await Post(Route + nameof(UndeployEspProfile), new { orgItemId, espOrgProfileId }, cancellationToken, timeout);
    }

    /// <summary>
    /// Posts orgItemId as the bare body and returns the array that Post deserializes.
    /// </summary>
    public async Task<IntuneEnrollmentStatusPageUi[]> GetEnrollmentStatusPages(int orgItemId)
    {
        return await Post<IntuneEnrollmentStatusPageUi[]>(Route + nameof(GetEnrollmentStatusPages), orgItemId);
    }

    public async Task<IntuneEnrollmentStatusPageUi[]> GetEnrollmentStatusPages(int orgItemId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<IntuneEnrollmentStatusPageUi[]>(
            Route + nameof(GetEnrollmentStatusPages), orgItemId, cancellationToken, timeout);
    }

    /// <summary>
    /// Unlike the other ids, groupId is a string, and it is sent alongside the two ints in one
    /// anonymous object.
    /// </summary>
    public async Task<IntuneEspProfileAssignmentUi> CreateEspAssignment(int orgItemId, int espOrgProfileId, string groupId)
    {
        return await Post<IntuneEspProfileAssignmentUi>(
            Route + nameof(CreateEspAssignment), new { orgItemId, espOrgProfileId, groupId });
    }

    public async Task<IntuneEspProfileAssignmentUi> CreateEspAssignment(int orgItemId, int espOrgProfileId,
        string groupId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<IntuneEspProfileAssignmentUi>(
            Route + nameof(CreateEspAssignment), new { orgItemId, espOrgProfileId, groupId }, cancellationToken,
            timeout);
    }

    /// <summary>
    /// Three ids travel together in the body, so the receiving side gets assignmentId together with
    /// the organization item and organization profile it belongs to.
    /// </summary>
    public async Task DeleteEspAssignment(int orgItemId, int espOrgProfileId, int assignmentId)
    {
        await Post(Route + nameof(DeleteEspAssignment), new { orgItemId, espOrgProfileId, assignmentId });
    }

    /// <summary>
    /// Overload of DeleteEspAssignment with the same three-property body, plus the token and
    /// timeout passed to Post.
    /// </summary>
    public async Task DeleteEspAssignment(int orgItemId, int espOrgProfileId, int assignmentId,
        CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post(Route + nameof(DeleteEspAssignment), new { orgItemId, espOrgProfileId, assignmentId },
            cancellationToken, timeout);
    }

    #endregion
}
