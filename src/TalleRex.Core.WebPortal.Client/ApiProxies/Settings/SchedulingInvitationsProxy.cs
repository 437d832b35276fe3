/*
 * Client-side implementation of ISchedulingInvitationsController that forwards each call to the
 * inherited Post under the Settings/SchedulingInvitations route prefix. As in
 * SchedulingGroupsProxy, each operation has a plain overload and one that passes a nullable
 * cancellation token and timeout through to Post with an identical route and payload.
 */
using TalleRex.Core.WebPortal.Controllers.Settings;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.SchedulingInvitations;
using Microsoft.AspNetCore.Components;
using System.Threading;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Settings;

public class SchedulingInvitationsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager)
    : ProxyBase<ISchedulingInvitationsController>(httpClientFactory, navigationManager), ISchedulingInvitationsController
{
    public async Task<SchedulingInvitationUi[]> GetSchedulingInvitations(int userId)
    {
        // The lone userId is posted as a bare integer, not wrapped in an object.
        return await Post<SchedulingInvitationUi[]>("Settings/SchedulingInvitations/GetSchedulingInvitations", userId);
    }

    public async Task<SchedulingInvitationUi[]> GetSchedulingInvitations(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<SchedulingInvitationUi[]>("Settings/SchedulingInvitations/GetSchedulingInvitations", userId, cancellationToken, timeout);
    }

    public async Task<SchedulingInvitationUi> TriggerAutoScheduling(int userId, int ticketId,
        bool useSkillsetOverride, bool scheduleExecute)
    {
        // All four arguments travel in one anonymous object. The two booleans are sent as given,
        // with no check here that their combination makes sense, and the returned
        // SchedulingInvitationUi is whatever Post yields.
        return await Post<SchedulingInvitationUi>("Settings/SchedulingInvitations/TriggerAutoScheduling", new
        {
            userId,
            ticketId,
            useSkillsetOverride,
            scheduleExecute
        });
    }

    public async Task<SchedulingInvitationUi> TriggerAutoScheduling(int userId, int ticketId,
        bool useSkillsetOverride, bool scheduleExecute, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<SchedulingInvitationUi>("Settings/SchedulingInvitations/TriggerAutoScheduling", new
        {
            userId,
            ticketId,
            useSkillsetOverride,
            scheduleExecute
        }, cancellationToken, timeout);
    }

    /// <summary>
    /// Uses the non-generic Post since nothing is returned; the property is named invitationId, so
    /// the payload carries that name rather than a generic id.
    /// </summary>
    public async Task CancelSchedulingInvitation(int userId, int invitationId)
    {
        await Post("Settings/SchedulingInvitations/CancelSchedulingInvitation", new
        {
            userId,
            invitationId
        });
    }

    public async Task CancelSchedulingInvitation(int userId, int invitationId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post("Settings/SchedulingInvitations/CancelSchedulingInvitation", new
        {
            userId,
            invitationId
        }, cancellationToken, timeout);
    }
}
