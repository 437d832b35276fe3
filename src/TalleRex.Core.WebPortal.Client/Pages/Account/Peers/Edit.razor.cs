/*
 * Serves the peer edit page to authenticated users in MainLayout, adding to EditBase only the
 * non-admin UserPeers reset-password, index and edit Control values.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.Peers;

/// <summary>
/// Both routes attached to this class open the same page.
/// </summary>
[Authorize]
[Layout(typeof(MainLayout))]
[Route("/account/peers/edit")]
[Route("/account/edit-peer")]
public class Edit : EditBase
{
    protected override Control UserPeersResetPasswordControl => Control.UserPeers_ResetPassword;

    protected override Control UserPeersIndexControl => Control.UserPeers_Index;

    protected override Control UserPeersEditControl => Control.UserPeers_Edit;
}
