/*
 * Binds the shared peer-invitations page to its route, requires an authenticated user, uses the
 * main layout, and supplies the PeersInvitations_Index control.
 */
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.PeersInvitations;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/account/peers-invitations/index")]
public class Index : IndexBase
{
    protected override Control PeersInvitationsIndexControl => Control.PeersInvitations_Index;
}
