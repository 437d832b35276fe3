/*
 * Serves the peer password reset page under the peers-admin route to authenticated users in
 * MainLayout, giving PeerResetPasswordBase the UserPeers_Admin reset-password and index Control
 * values in place of the non-admin ones.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Peers;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/account/peers-admin/peer_reset_password")]
public class PeerResetPasswordAdmin : PeerResetPasswordBase
{
    protected override Control UserPeersResetPasswordControl => Control.UserPeers_Admin_ResetPassword;

    protected override Control UserPeersIndexControl => Control.UserPeers_Admin_Index;
}
