/*
 * Editor component that takes the default web policy settings to edit as a nullable parameter.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Settings.Policies.WebPolicies;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.Policies.Components;

public partial class WebDefaultsEditor
{
   [Parameter] public WebPolicyDefaultSettingsUi? Model { get; set; }
}
