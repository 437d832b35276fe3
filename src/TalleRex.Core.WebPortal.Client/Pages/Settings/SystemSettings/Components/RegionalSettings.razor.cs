/*
 * Code-behind for a Blazor component that receives regional settings from its parent, can report
 * changes back, and gets a system controller service injected.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Shared;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.SystemSettings.Components;

public partial class RegionalSettings
{
    #region Parameters

    [Parameter]
    public Dto.Settings.SystemSettings.RegionalSettingsModel? Model { get; set; }

    [Parameter]
    public EventCallback<Dto.Settings.SystemSettings.RegionalSettingsModel?> ModelChanged { get; set; }

    #endregion

    /// <summary>
    /// Filled by dependency injection when the component is created; default! only silences the
    /// nullable warning until then.
    /// </summary>
    [Inject]
    private ISystemController SystemController { get; set; } = default!;
}
