/*
 * Code-behind of the Vulnerabilities component, declaring only injected services (devices
 * controller, JS runtime and NodaTime clock) and the DeviceId and OrgItemId values the parent
 * supplies.
 */
using TalleRex.Core.WebPortal.Controllers.Organizations.Organization;
using Microsoft.AspNetCore.Components;
using Microsoft.JSInterop;
using NodaTime;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Components.DetailsTabs.GeneralTab.AgentInfoTabs;

public partial class Vulnerabilities
{
    [Inject] public IDevicesController DevicesController { get; set; } = null!;
    [Inject] public IJSRuntime Js { get; set; } = null!;
    [Inject] public IClock Clock { get; set; } = null!;
    [Parameter] public int DeviceId { get; set; }
    [Parameter] public int OrgItemId { get; set; }
}
