/*
 * Renders its child content only when AuthHelper.HasPermission accepts the current user for
 * SiteSystemMessageGroups with ReadOnly access.
 */
using Microsoft.AspNetCore.Components;

using TalleRex.Base.Access;
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Dto.Auth;

namespace TalleRex.Core.WebPortal.Client.Shared.NotificationGroups
{
  public class NotificationGroupsAuthorize : ComponentBase
  {
    private bool _hasAccess;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
      if (_hasAccess)
        __builder.AddContent(0, this.ChildContent);
    }

    [Parameter] public RenderFragment ChildContent { get; set; }

    [Inject] private AuthStateProvider AuthStateProvider { get; set; }

    protected override async Task OnInitializedAsync()
    {
      // Checked once at initialization; nothing renders until the await completes, and later
      // parameter changes do not check again.
      _hasAccess = AuthHelper.HasPermission(await AuthStateProvider.GetCurrentUser(), PeerPerm.SiteSystemMessageGroups, RoleAccessTypeUi.ReadOnly);
    }
  }
}
