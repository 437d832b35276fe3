/*
 * Code-behind for a Blazor component that edits a parent-supplied ChannelsPolicyUi and reports
 * each change back through a callback.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams.Policies;

public partial class ChannelsPolicy
{
    [Parameter]
    public ChannelsPolicyUi Model { get; set; }

    [Parameter]
    public EventCallback<ChannelsPolicyUi> OnChange { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    /// <summary>
    /// The bool argument is ignored; OnChange always receives the current Model, so the parent sees
    /// every field, not only the toggled one.
    /// </summary>
    private async Task HandleOnChange(bool value)
    {
        await OnChange.InvokeAsync(Model);
    }
}
