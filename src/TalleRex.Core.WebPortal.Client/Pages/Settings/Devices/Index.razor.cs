/*
 * Serves /settings/devices/index by rendering DeviceGrid inside a named cascading value that sets
 * a default table page size of Size50. DeviceGrid gets no parameters, so anything below it that
 * takes the cascading value by the name SimpleTableDefaultPageSize receives Size50 instead of its
 * own default.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Organizations;
using TalleRex.Core.WebPortal.Shared.Consts;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Devices;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/devices/index")]
public class Index : ComponentBase
{
    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder builder)
    {
        builder.OpenComponent<CascadingValue<SimpleTablePageSize?>>(0);
        builder.AddComponentParameter(1, "Name", "SimpleTableDefaultPageSize");
        // The cast makes the value a SimpleTablePageSize?, matching the CascadingValue type
        // argument that receivers must use.
        builder.AddComponentParameter(2, "Value", (SimpleTablePageSize?)SimpleTablePageSize.Size50);
        // IsFixed tells Blazor the value never changes, so receivers are not tracked for updates.
        builder.AddComponentParameter(3, "IsFixed", true);
        builder.AddComponentParameter(4, "ChildContent", (Microsoft.AspNetCore.Components.RenderFragment)((childBuilder) =>
        {
            childBuilder.OpenComponent<DeviceGrid>(5);
            childBuilder.CloseComponent();
        }));
        builder.CloseComponent();
    }
}
