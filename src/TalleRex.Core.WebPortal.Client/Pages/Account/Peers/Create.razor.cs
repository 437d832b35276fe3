/*
 * Serves the peer creation page at its non-admin route to authenticated users in MainLayout,
 * adding to CreateBase only the non-admin UserPeers edit, index and create Control values.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Peers;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/account/peers/create")]
public class Create : CreateBase
{
    protected override Control UserPeersEditControl => Control.UserPeers_Edit;

    protected override Control UserPeersIndexControl => Control.UserPeers_Index;

    protected override Control UserPeersCreateControl => Control.UserPeers_Create;
}
