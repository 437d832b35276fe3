/*
 * Gives client code the Teams user and plan operations of IMicrosoftTeamUsersController by turning
 * each call into an HTTP POST through the inherited Post or PostNullable helpers. Every operation
 * comes as a pair of overloads: one sends only the route and payload, and the other also forwards
 * an optional cancellation token and timeout. Each route is the fixed
 * Organizations/MicrosoftTeams/MicrosoftTeamUsers prefix followed by the method's own name, so a
 * method name and its route string have to change together. Reads as well as writes go through
 * POST, with the arguments carried in the request body.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using System.Net.Http;
using System.Net.Http.Json;
using System.Threading;
using System.Threading.Tasks;

using TalleRex.Core.WebPortal.Controllers.Organizations.MicrosoftTeams;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Organizations.MicrosoftTeams;

/// <summary>
/// Because the class implements the controller interface, any operation added to that interface
/// fails to compile here until a proxy method is written for it.
/// </summary>
public class MicrosoftTeamUsersProxy : ProxyBase<IMicrosoftTeamUsersController>, IMicrosoftTeamUsersController
{
    /// <summary>
    /// No fields are kept here; both dependencies are handed to ProxyBase, and the Post helpers
    /// used below come from that base.
    /// </summary>
    public MicrosoftTeamUsersProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : base(httpClientFactory, navigationManager)
    {
    }

    /// <summary>
    /// The filter object is the whole request body, so its properties are the paging and filter
    /// inputs; the reply is one page of users wrapped in TablePagedDataUi.
    /// </summary>
    public async Task<TablePagedDataUi<TeamsUserUi>> GetTeamsUsersPaged(TeamsUserTableFilter filter)
    {
        return await Post<TablePagedDataUi<TeamsUserUi>>("Organizations/MicrosoftTeams/MicrosoftTeamUsers/GetTeamsUsersPaged", filter);
    }

    /// <summary>
    /// Null for cancellationToken or timeout is forwarded as null, and ProxyBase decides what that
    /// means.
    /// </summary>
    public async Task<TablePagedDataUi<TeamsUserUi>> GetTeamsUsersPaged(TeamsUserTableFilter filter, CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<TeamsUserUi>>("Organizations/MicrosoftTeams/MicrosoftTeamUsers/GetTeamsUsersPaged", filter, cancellationToken, timeout);
    }

    public async Task<TeamsUserUi[]> GetTeamsUsersByPlanId(int itemId, int planId)
    {
        // The arguments are wrapped in an anonymous object whose member names come from the
        // parameter names, so renaming itemId or planId changes the keys that are sent; for itemId
        // 5 and planId 2 the body object has itemId = 5 and planId = 2.
        return await Post<TeamsUserUi[]>("Organizations/MicrosoftTeams/MicrosoftTeamUsers/GetTeamsUsersByPlanId", new { itemId, planId });
    }

    public async Task<TeamsUserUi[]> GetTeamsUsersByPlanId(int itemId, int planId, CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await Post<TeamsUserUi[]>("Organizations/MicrosoftTeams/MicrosoftTeamUsers/GetTeamsUsersByPlanId", new { itemId, planId }, cancellationToken, timeout);
    }

    public async Task<TeamsUserUi> GetTeamsUserGeneralSettings(int itemId, int accountId)
    {
        return await Post<TeamsUserUi>("Organizations/MicrosoftTeams/MicrosoftTeamUsers/GetTeamsUserGeneralSettings", new { itemId, accountId });
    }

    public async Task<TeamsUserUi> GetTeamsUserGeneralSettings(int itemId, int accountId, CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await Post<TeamsUserUi>("Organizations/MicrosoftTeams/MicrosoftTeamUsers/GetTeamsUserGeneralSettings", new { itemId, accountId }, cancellationToken, timeout);
    }

    public async Task<TeamsUserPlanUi[]> GetTeamsUserPlans(int itemId, int customerId)
    {
        return await Post<TeamsUserPlanUi[]>("Organizations/MicrosoftTeams/MicrosoftTeamUsers/GetTeamsUserPlans", new { itemId, customerId });
    }

    public async Task<TeamsUserPlanUi[]> GetTeamsUserPlans(int itemId, int customerId, CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await Post<TeamsUserPlanUi[]>("Organizations/MicrosoftTeams/MicrosoftTeamUsers/GetTeamsUserPlans", new { itemId, customerId }, cancellationToken, timeout);
    }

    public async Task<TeamsUserPlanUi> GetTeamsUserPlan(int planId)
    {
        // This is the only call that uses PostNullable instead of Post, and planId is sent as the
        // body itself rather than wrapped in an object, so no key name applies.
        return await PostNullable<TeamsUserPlanUi>("Organizations/MicrosoftTeams/MicrosoftTeamUsers/GetTeamsUserPlan", planId);
    }

    public async Task<TeamsUserPlanUi> GetTeamsUserPlan(int planId, CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await PostNullable<TeamsUserPlanUi>("Organizations/MicrosoftTeams/MicrosoftTeamUsers/GetTeamsUserPlan", planId, cancellationToken, timeout);
    }

    public async Task<TeamsUserPlanUi> GetTeamsUserPlanWithGlobalSettings(int itemId)
    {
        // The body is a single int, as in GetTeamsUserPlan, but this call goes through Post, so
        // the two plan getters rely on different ProxyBase helpers for their responses.
        return await Post<TeamsUserPlanUi>("Organizations/MicrosoftTeams/MicrosoftTeamUsers/GetTeamsUserPlanWithGlobalSettings", itemId);
    }

    public async Task<TeamsUserPlanUi> GetTeamsUserPlanWithGlobalSettings(int itemId, CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await Post<TeamsUserPlanUi>("Organizations/MicrosoftTeams/MicrosoftTeamUsers/GetTeamsUserPlanWithGlobalSettings", itemId, cancellationToken, timeout);
    }

    public async Task<string[]> GetTeamsPstnUsagesAll()
    {
        // The operation takes no arguments, so an empty anonymous object is sent as the body and
        // the POST still carries an empty JSON object.
        return await Post<string[]>("Organizations/MicrosoftTeams/MicrosoftTeamUsers/GetTeamsPstnUsagesAll", new { });
    }

    public async Task<string[]> GetTeamsPstnUsagesAll(CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await Post<string[]>("Organizations/MicrosoftTeams/MicrosoftTeamUsers/GetTeamsPstnUsagesAll", new { }, cancellationToken, timeout);
    }

    public async Task<int> DeleteTeamsUserPlan(int planId)
    {
        // planId is sent bare, as in GetTeamsUserPlan, and the int reply is returned to the caller
        // as received.
        return await Post<int>("Organizations/MicrosoftTeams/MicrosoftTeamUsers/DeleteTeamsUserPlan", planId);
    }

    public async Task<int> DeleteTeamsUserPlan(int planId, CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await Post<int>("Organizations/MicrosoftTeams/MicrosoftTeamUsers/DeleteTeamsUserPlan", planId, cancellationToken, timeout);
    }

    public async Task<int> SetOrganizationDefaultTeamsUserPlan(int itemId, int planId)
    {
        // The body has itemId and planId keys, the same shape as GetTeamsUsersByPlanId, though the
        // route differs.
        return await Post<int>("Organizations/MicrosoftTeams/MicrosoftTeamUsers/SetOrganizationDefaultTeamsUserPlan", new { itemId, planId });
    }

    public async Task<int> SetOrganizationDefaultTeamsUserPlan(int itemId, int planId, CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await Post<int>("Organizations/MicrosoftTeams/MicrosoftTeamUsers/SetOrganizationDefaultTeamsUserPlan", new { itemId, planId }, cancellationToken, timeout);
    }

    public async Task<bool> SetTeamsUserPlan(int itemId, int accountId, int planId)
    {
        // Three keys travel together in one object, and the bool reply is passed back without
        // being interpreted here.
        return await Post<bool>("Organizations/MicrosoftTeams/MicrosoftTeamUsers/SetTeamsUserPlan", new { itemId, accountId, planId });
    }

    public async Task<bool> SetTeamsUserPlan(int itemId, int accountId, int planId, CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        return await Post<bool>("Organizations/MicrosoftTeams/MicrosoftTeamUsers/SetTeamsUserPlan", new { itemId, accountId, planId }, cancellationToken, timeout);
    }

    public async Task AddOrUpdateTeamsUserPlan(TeamsUserPlanUi plan)
    {
        // The non-generic Post is used here and in RunAssignTeamsUserPlanTask, the only two
        // operations that read no result.
        await Post("Organizations/MicrosoftTeams/MicrosoftTeamUsers/AddOrUpdateTeamsUserPlan", plan);
    }

    public async Task AddOrUpdateTeamsUserPlan(TeamsUserPlanUi plan, CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        await Post("Organizations/MicrosoftTeams/MicrosoftTeamUsers/AddOrUpdateTeamsUserPlan", plan, cancellationToken, timeout);
    }

    public async Task RunAssignTeamsUserPlanTask(int userId, int itemId, int accountId, int sourcePlanId, int destinationPlanId, bool notChangeOrgWidePolicies)
    {
        // All six arguments, including the bool notChangeOrgWidePolicies, go in one anonymous
        // object, so on the wire the order of the parameters does not matter but their names do.
        await Post("Organizations/MicrosoftTeams/MicrosoftTeamUsers/RunAssignTeamsUserPlanTask", new { userId, itemId, accountId, sourcePlanId, destinationPlanId, notChangeOrgWidePolicies });
    }

    public async Task RunAssignTeamsUserPlanTask(int userId, int itemId, int accountId, int sourcePlanId, int destinationPlanId, bool notChangeOrgWidePolicies, CancellationToken? cancellationToken, System.TimeSpan? timeout)
    {
        // Keep this anonymous object identical to the one in the overload above, since both
        // overloads post to the same route.
        await Post("Organizations/MicrosoftTeams/MicrosoftTeamUsers/RunAssignTeamsUserPlanTask", new { userId, itemId, accountId, sourcePlanId, destinationPlanId, notChangeOrgWidePolicies }, cancellationToken, timeout);
    }
}
