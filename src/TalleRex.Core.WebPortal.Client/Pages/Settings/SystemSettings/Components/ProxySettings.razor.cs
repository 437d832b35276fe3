/*
 * Declares the parameters a parent needs to two-way bind a ProxySettingsModel to this component
 * with @bind-Model.
 */
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.SystemSettings.Components;

public partial class ProxySettings : ComponentBase
{
    [Parameter]
    public ProxySettingsModel Model { get; set; } = null!;

    [Parameter]
    public EventCallback<ProxySettingsModel> ModelChanged { get; set; }
}
