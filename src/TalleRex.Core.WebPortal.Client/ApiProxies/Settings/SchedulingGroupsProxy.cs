/*
 * Client-side implementation of ISchedulingGroupsController that turns each call into an inherited
 * Post to a route under Settings/SchedulingGroups. Every operation comes as a pair: a short
 * overload, and one that hands a nullable cancellation token and timeout straight to Post with the
 * same route and payload. Calls with several arguments wrap them in an anonymous object, while
 * calls taking only userId send the bare integer. The class keeps no fields of its own.
 */
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.SchedulingGroups;
using Microsoft.AspNetCore.Components;
using System.Threading;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings;

/// <summary>
/// The primary-constructor parameters are only forwarded to ProxyBase; this class stores neither of
/// them.
/// </summary>
public class SchedulingGroupsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<ISchedulingGroupsController>(httpClientFactory, navigationManager), ISchedulingGroupsController
{
    public async Task<int> AddSchedulingGroup(int userId, SchedulingGroupSettingsModelExt schedulingGroup)
    {
        // The anonymous object's property names come from the variable names, so renaming userId
        // or schedulingGroup renames the payload properties too. The route text does not follow a
        // method rename and must be edited separately.
        return await Post<int>("Settings/SchedulingGroups/AddSchedulingGroup", new
        {
            userId,
            schedulingGroup
        });
    }

    /// <summary>
    /// Sends the same request as the two-argument overload; a null token or timeout is passed
    /// through unchanged, leaving ProxyBase to decide what null means.
    /// </summary>
    public async Task<int> AddSchedulingGroup(int userId, SchedulingGroupSettingsModelExt schedulingGroup, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<int>("Settings/SchedulingGroups/AddSchedulingGroup", new
        {
            userId,
            schedulingGroup
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// Uses the non-generic Post because no result is read back.
    /// </summary>
    public async Task DeleteSchedulingGroup(int userId, int schedulingGroupId)
    {
        await Post("Settings/SchedulingGroups/DeleteSchedulingGroup", new
        {
            userId,
            schedulingGroupId
        });
    }

    public async Task DeleteSchedulingGroup(int userId, int schedulingGroupId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Settings/SchedulingGroups/DeleteSchedulingGroup", new
        {
            userId,
            schedulingGroupId
        }, cancellationToken, timeout);
    }

    public async Task<SchedulingGroupSettingsModelExt> GetSchedulingGroup(int userId, int schedulingGroupId)
    {
        return await Post<SchedulingGroupSettingsModelExt>("Settings/SchedulingGroups/GetSchedulingGroup", new
        {
            userId,
            schedulingGroupId
        });
    }

    public async Task<SchedulingGroupSettingsModelExt> GetSchedulingGroup(int userId, int schedulingGroupId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<SchedulingGroupSettingsModelExt>("Settings/SchedulingGroups/GetSchedulingGroup", new
        {
            userId,
            schedulingGroupId
        }, cancellationToken, timeout);
    }

    public async Task<SchedulingGroupSettingsModel[]> GetSchedulingGroups(int userId)
    {
        // Here userId is sent on its own rather than wrapped, so the payload is the bare number
        // instead of an object with a userId property.
        return await Post<SchedulingGroupSettingsModel[]>("Settings/SchedulingGroups/GetSchedulingGroups", userId);
    }

    public async Task<SchedulingGroupSettingsModel[]> GetSchedulingGroups(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<SchedulingGroupSettingsModel[]>("Settings/SchedulingGroups/GetSchedulingGroups", userId, cancellationToken, timeout);
    }

    public async Task<SchedulingGroupSettingsModelExt[]> GetLunchGroups(int userId)
    {
        // Unlike GetSchedulingGroups and GetSubgroups, this call expects the extended model type
        // for each array element.
        return await Post<SchedulingGroupSettingsModelExt[]>("Settings/SchedulingGroups/GetLunchGroups", userId);
    }

    public async Task<SchedulingGroupSettingsModelExt[]> GetLunchGroups(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<SchedulingGroupSettingsModelExt[]>("Settings/SchedulingGroups/GetLunchGroups", userId, cancellationToken, timeout);
    }

    public async Task<SchedulingGroupSettingsModel[]> GetSubgroups(int userId)
    {
        return await Post<SchedulingGroupSettingsModel[]>("Settings/SchedulingGroups/GetSubgroups", userId);
    }

    public async Task<SchedulingGroupSettingsModel[]> GetSubgroups(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<SchedulingGroupSettingsModel[]>("Settings/SchedulingGroups/GetSubgroups", userId, cancellationToken, timeout);
    }

    public async Task UpdateSchedulingGroup(int userId, SchedulingGroupSettingsModelExt schedulingGroup)
    {
        await Post("Settings/SchedulingGroups/UpdateSchedulingGroup", new
        {
            userId,
            schedulingGroup
        });
    }

    public async Task UpdateSchedulingGroup(int userId, SchedulingGroupSettingsModelExt schedulingGroup, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Settings/SchedulingGroups/UpdateSchedulingGroup", new
        {
            userId,
            schedulingGroup
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// The default of 30 days applies only when the call goes through a SchedulingGroupsProxy-typed
    /// reference. A call through ISchedulingGroupsController uses whatever default the interface
    /// declares, because C# takes optional values at the call site from the static type.
    /// </summary>
    public async Task<Dictionary<string, double>> GetAverageSkillScores(string[] memberIdentifiers, int days = 30)
    {
        return await Post<Dictionary<string, double>>("Settings/SchedulingGroups/GetAverageSkillScores", new
        {
            memberIdentifiers,
            days
        });
    }

    /// <summary>
    /// This overload has no default for days, so callers that pass a token or timeout must also
    /// supply the day count.
    /// </summary>
    public async Task<Dictionary<string, double>> GetAverageSkillScores(string[] memberIdentifiers, int days, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<Dictionary<string, double>>("Settings/SchedulingGroups/GetAverageSkillScores", new
        {
            memberIdentifiers,
            days
        }, cancellationToken, timeout);
    }
}
