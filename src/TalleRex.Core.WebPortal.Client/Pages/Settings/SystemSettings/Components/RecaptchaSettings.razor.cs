/*
 * Holds only the bound RecaptchaSettingsModel parameter and its ModelChanged callback, the pair
 * Blazor's @bind-Model syntax expects from a parent.
 */
using TalleRex.Core.WebPortal.Dto.Settings.SystemSettings;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Settings.SystemSettings.Components;

public partial class RecaptchaSettings : ComponentBase
{
    [Parameter]
    public RecaptchaSettingsModel Model { get; set; } = null!;

    [Parameter]
    public EventCallback<RecaptchaSettingsModel> ModelChanged { get; set; }
}
