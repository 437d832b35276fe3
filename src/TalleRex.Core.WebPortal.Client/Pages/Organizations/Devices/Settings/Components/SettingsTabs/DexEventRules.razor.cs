/*
 * Wraps the DEX event settings editor for a WinAgentSettingsUi object. Before rendering it makes
 * sure DexEventSettings.Value exists and passes that value to the editor. The editor is disabled
 * when the parent setting does not allow user control, and its changes are stored straight back
 * into Settings.DexEventSettings.Value.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices;
using TalleRex.Core.WebPortal.Dto.Organizations.Organization.Devices.DeviceSettings;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Devices.Settings.Components.SettingsTabs;

public class DexEventRules : ComponentBase
{
    [Parameter]
    public WinAgentSettingsUi Settings { get; set; }
    
    [Parameter]
    public EventCallback<WinAgentSettingsUi> SettingsChanged { get; set; }

    protected override void OnParametersSet()
    {
        var setting = Settings?.DexEventSettings;
        if (setting != null)
        {
            // Filling a missing Value with a new instance gives the editor an object to bind to
            // rather than null.
            setting.Value ??= new();
        }
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (Settings != null)
        {
            builder.OpenComponent<DeviceDexEventSettings>(0);
            builder.AddComponentParameter(1, "Disabled", !Settings.DexEventSettings.ParentAllowUserControl);
            builder.AddComponentParameter(2, "Settings", Settings.DexEventSettings.Value);
            builder.AddComponentParameter(3, "SettingsChanged",
                EventCallback.Factory.Create<DeviceDexEventSettingsUi>(this, value => { Settings.DexEventSettings.Value = value; }));
            builder.CloseComponent();
        }
    }
}
