/*
 * Binds a Teams meeting broadcast policy model to two enum selectors, one for attendee visibility
 * and one for recording mode. On initialization it parses the model's string values into nullable
 * enum fields and writes the parsed value back when the model's string is null. Each selector
 * change updates both the field and the model string, then raises OnChange with the same Model
 * instance so the parent receives the edit.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.Enums;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams.Policies;

public partial class MeetingBroadcastPolicy : ComponentBase
{
    #region Parameters

    [Parameter] public MeetingBroadcastPolicyUi Model { get; set; }
    [Parameter] public EventCallback<MeetingBroadcastPolicyUi> OnChange { get; set; }
    [Parameter] public bool Disabled { get; set; }

    #endregion

    #region Overriden

    protected override void OnInitialized()
    {
        _broadcastAttendeeVisibilityMode = EnumHelper.ParseToEnum(Model.BroadcastAttendeeVisibilityMode, BroadcastAttendeeVisibilityModes.Everyone);
        _broadcastRecordingMode = EnumHelper.ParseToEnum(Model.BroadcastRecordingMode, BroadcastRecordingModes.Everyone);

        // Only null strings are replaced, so an existing value, even one that did not parse, is
        // kept as it is.
        Model.BroadcastAttendeeVisibilityMode ??= _broadcastAttendeeVisibilityMode.ToString();
        Model.BroadcastRecordingMode ??= _broadcastRecordingMode.ToString();

        base.OnInitialized();
    }

    #endregion

    #region Events

    private async Task HandleOnChange(bool value)
    {
        await OnChange.InvokeAsync(Model);
    }

    private BroadcastAttendeeVisibilityModes? _broadcastAttendeeVisibilityMode;
    private async Task OnBroadcastAttendeeVisibilityModeChanged(BroadcastAttendeeVisibilityModes? value)
    {
        _broadcastAttendeeVisibilityMode = value;
        // A null selection stores an empty string here, because Nullable ToString returns empty
        // when there is no value.
        Model.BroadcastAttendeeVisibilityMode = value.ToString();
        await OnChange.InvokeAsync(Model);
    }

    private BroadcastRecordingModes? _broadcastRecordingMode;
    private async Task OnBroadcastRecordingModeChanged(BroadcastRecordingModes? value)
    {
        _broadcastRecordingMode = value;
        Model.BroadcastRecordingMode = value.ToString();
        await OnChange.InvokeAsync(Model);
    }

    #endregion
}
