/*
 * Admin route for the peer invitation index: it renders exactly what IndexBase renders and differs
 * from it only by supplying the PeersInvitations_Admin_Index control through the overridden
 * property.
 */
#pragma warning disable 1591

namespace TalleRex.Core.WebPortal.Client.Pages.Account.PeersInvitations
{
    /// <summary>
    /// Only authentication is required here, since no policy is set on this page.
    /// </summary>
    [Microsoft.AspNetCore.Authorization.Authorize]
    [Microsoft.AspNetCore.Components.Route("/account/peers-invitations-admin/index")]
    [Microsoft.AspNetCore.Components.Layout(typeof(TalleRex.Core.WebPortal.Client.Shared.MainLayout))]
    public class IndexAdmin : global::TalleRex.Core.WebPortal.Client.Pages.Account.PeersInvitations.IndexBase
    {
        #pragma warning disable 1998
        protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
        {
            base.BuildRenderTree(__builder);
        }
        #pragma warning restore 1998

        #nullable restore
        #line 9 "/src/TalleRex.Core.WebPortal.Client/Pages/Account/PeersInvitations/IndexAdmin.razor"
       
    /// <summary>
    /// This override is the one member that sets this page apart from its base class.
    /// </summary>
    protected override TalleRex.Core.WebPortal.Shared.Consts.Control PeersInvitationsIndexControl => TalleRex.Core.WebPortal.Shared.Consts.Control.PeersInvitations_Admin_Index;

#line default
#line hidden
#nullable disable
    }
}
#pragma warning restore 1591
