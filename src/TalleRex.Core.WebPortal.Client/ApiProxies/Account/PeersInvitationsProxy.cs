/*
 * Client proxy for peer invitations. Each IPeersInvitationsController method posts to
 * Account/PeersInvitations/ plus its own name through ProxyBase and returns the deserialized
 * reply. Both overloads of an operation share one route, and the longer one forwards a nullable
 * cancellation token and timeout.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Account;
using TalleRex.Core.WebPortal.Dto.Common;
using TalleRex.Core.WebPortal.Dto.Users.PeersInvitations;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.ApiProxies.Account;

public class PeersInvitationsProxy(IHttpClientFactory httpClientFactory, NavigationManager navigationManager) : ProxyBase<IPeersInvitationsController>(httpClientFactory, navigationManager), IPeersInvitationsController
{
    private const string ControllerPath = "Account/PeersInvitations/";

    public async Task<TablePagedDataUi<PeerInvitationUi>> GetPeerInvitationsPaged(PeerInvitationTablePagedFilter filter)
    {
        // The filter object is posted whole, and the reply comes back as one TablePagedDataUi page
        // of PeerInvitationUi rows.
        return await Post<TablePagedDataUi<PeerInvitationUi>>(ControllerPath + nameof(GetPeerInvitationsPaged), filter);
    }

    public async Task<TablePagedDataUi<PeerInvitationUi>> GetPeerInvitationsPaged(PeerInvitationTablePagedFilter filter, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        return await Post<TablePagedDataUi<PeerInvitationUi>>(ControllerPath + nameof(GetPeerInvitationsPaged), filter, cancellationToken, timeout);
    }

    public async Task ResendPeerInvitation(int userId, string invitePageBaseUrl)
    {
        // userId and invitePageBaseUrl travel as fields of one anonymous object named after these
        // parameters; the URL string is sent as given.
        await Post(ControllerPath + nameof(ResendPeerInvitation), new { userId, invitePageBaseUrl });
    }

    public async Task ResendPeerInvitation(int userId, string invitePageBaseUrl, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post(ControllerPath + nameof(ResendPeerInvitation), new { userId, invitePageBaseUrl }, cancellationToken, timeout);
    }

    public async Task DeletePeerInvitation(int userId)
    {
        // DeletePeerInvitation posts the bare userId and reads nothing back.
        await Post(ControllerPath + nameof(DeletePeerInvitation), userId);
    }

    public async Task DeletePeerInvitation(int userId, CancellationToken? cancellationToken, TimeSpan? timeout)
    {
        await Post(ControllerPath + nameof(DeletePeerInvitation), userId, cancellationToken, timeout);
    }
}
