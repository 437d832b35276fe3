/*
 * Serves the peer locations page under the peers-admin route to authenticated users in MainLayout,
 * giving LocationsAccessBase the UserPeers_Admin index and edit Control values in place of the
 * non-admin ones.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Peers;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/account/peers-admin/locations")]
public class LocationsAccessAdmin : LocationsAccessBase
{
    protected override Control UserPeersIndexControl => Control.UserPeers_Admin_Index;

    protected override Control UserPeersEditControl => Control.UserPeers_Admin_Edit;
}
