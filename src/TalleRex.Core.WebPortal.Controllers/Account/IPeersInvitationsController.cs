namespace TalleRex.Core.WebPortal.Controllers.Account
{
    using System;
    using System.Threading;
    using System.Threading.Tasks;

    using TalleRex.Core.WebPortal.Dto.Common;
    using TalleRex.Core.WebPortal.Dto.Users.PeersInvitations;

    /// <summary>
    /// Actions of the WebPortal server's PeersInvitationsController, called by the client through its proxy.
    /// </summary>
    public interface IPeersInvitationsController
    {
        Task<TablePagedDataUi<PeerInvitationUi>> GetPeerInvitationsPaged(PeerInvitationTablePagedFilter filter);

        Task ResendPeerInvitation(int userId, string invitePageBaseUrl);

        Task DeletePeerInvitation(int userId);
    }
}
