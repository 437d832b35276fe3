/*
 * Blazor component parameters for diagnostics settings: the settings value, a callback raised with
 * changed settings, and a disabled flag.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components
{
    public partial class DiagnosticsSettings : ComponentBase
    {
        [Parameter]
        public DiagnosticsSettingsUi Settings { get; set; }

        [Parameter]
        public EventCallback<DiagnosticsSettingsUi> SettingsChanged { get; set; }

        [Parameter]
        public bool Disabled { get; set; }
    }
}
