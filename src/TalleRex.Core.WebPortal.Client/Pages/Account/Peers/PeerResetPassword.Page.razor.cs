/*
 * Serves the peer password reset page at its non-admin route to authenticated users in MainLayout,
 * adding to PeerResetPasswordBase only the non-admin UserPeers reset-password and index Control
 * values.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Peers;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/account/peers/peer_reset_password")]
public class PeerResetPassword : PeerResetPasswordBase
{
    protected override Control UserPeersResetPasswordControl => Control.UserPeers_ResetPassword;

    protected override Control UserPeersIndexControl => Control.UserPeers_Index;
}
