/*
 * A page at the devices settings index that requires sign-in. It wraps SettingList in the shared
 * Authorize component, passing the Settings_DevicesSettings control and Read access. The access
 * check on that control is left to Authorize, because the route attribute demands only
 * authentication.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.Auth;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.WindowsAgentPolicy
{
    [Authorize]
    [Layout(typeof(MainLayout))]
    [Route("/settings/devices/settings/index")]
    public class Index : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<Shared.Authorize>(0);
            builder.AddComponentParameter(1, "Control", Control.Settings_DevicesSettings);
            builder.AddComponentParameter(2, "Access", (AuthAccessType?)AuthAccessType.Read);
            // ChildContent is a template that Authorize invokes with a RoleAccessTypeUi value. The
            // template renders SettingList without parameters.
            builder.AddAttribute(3, "ChildContent", (RenderFragment<RoleAccessTypeUi>)(perm => inner =>
            {
                inner.OpenComponent<SettingList>(4);
                inner.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
