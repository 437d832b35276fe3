/*
 * Serves the peer creation page under the peers-admin route to authenticated users in MainLayout,
 * giving CreateBase the UserPeers_Admin edit, index and create Control values in place of the
 * non-admin ones.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Peers;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/account/peers-admin/create")]
public class CreateAdmin : CreateBase
{
    protected override Control UserPeersEditControl => Control.UserPeers_Admin_Edit;

    protected override Control UserPeersIndexControl => Control.UserPeers_Admin_Index;

    protected override Control UserPeersCreateControl => Control.UserPeers_Admin_Create;
}
