/*
 * Code-behind for a Blazor component that edits a parent-supplied CallParkPolicyUi and reports
 * each change back through a callback.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams.Policies;

public partial class CallParkPolicy
{
    [Parameter]
    public CallParkPolicyUi Model { get; set; }

    [Parameter]
    public EventCallback<CallParkPolicyUi> OnChange { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    /// <summary>
    /// The toggled bool is not used here; the parent instead receives the whole Model object
    /// through OnChange.
    /// </summary>
    private async Task HandleOnChange(bool value)
    {
        await OnChange.InvokeAsync(Model);
    }
}
