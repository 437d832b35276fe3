/*
 * Editor component that receives the web policy extension settings to edit through a nullable
 * parameter.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;

public partial class WebExtensionsEditor : ComponentBase
{
  [Parameter] public WebPolicyExtensionsUi? Model { get; set; }
}
