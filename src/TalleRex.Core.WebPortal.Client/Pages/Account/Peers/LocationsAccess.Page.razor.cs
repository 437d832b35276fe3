/*
 * Serves the peer locations page at its non-admin route to authenticated users in MainLayout,
 * adding to LocationsAccessBase only the non-admin UserPeers index and edit Control values.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Peers;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/account/peers/locations")]
public class LocationsAccess : LocationsAccessBase
{
    protected override Control UserPeersIndexControl => Control.UserPeers_Index;

    protected override Control UserPeersEditControl => Control.UserPeers_Edit;
}
