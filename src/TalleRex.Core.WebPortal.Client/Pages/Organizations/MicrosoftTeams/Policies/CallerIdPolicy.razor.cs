/*
 * Editing code for a CallerIdPolicyUi supplied by the parent: the caller ID substitute gets a
 * default at initialization, and HandleOnChange hands the same model instance back through
 * OnChange.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.Enums;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams.Policies;

public partial class CallerIdPolicy : ComponentBase
{
    [Parameter] public CallerIdPolicyUi Model { get; set; }
    [Parameter] public EventCallback<CallerIdPolicyUi> OnChange { get; set; }
    [Parameter] public bool Disabled { get; set; }

    protected override void OnInitialized()
    {
        // This only fills a null value, so a substitute the parent already set is kept; Model must
        // be non-null by now or this throws.
        Model.CallingIDSubstitute ??= CallingIDSubstituteTypeUi.PublicAnonymous;
        base.OnInitialized();
    }

    private async Task HandleOnChange(bool value)
    {
        // The bool argument is ignored, so the parent gets the whole changed model rather than the
        // toggled value.
        await OnChange.InvokeAsync(Model);
    }
}
