/*
 * Code-behind for a Blazor component that receives a SubscriptionSettingsUi model from its parent
 * as a parameter.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.TalleRex;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;

public partial class EcommerceSubscriptionSettings : ComponentBase
{
    [Parameter]
    public SubscriptionSettingsUi Model { get; set; } = null!;
}
