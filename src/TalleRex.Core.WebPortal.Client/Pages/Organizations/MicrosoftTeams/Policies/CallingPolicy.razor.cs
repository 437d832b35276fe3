/*
 * Editing code for a CallingPolicyUi, whose voicemail and busy-on-busy settings are strings while
 * the component keeps typed enum copies for the UI. Initialization parses the strings into those
 * copies with fallbacks, then fills any null model string from the parsed value. Each change
 * handler updates the copy and the model string, then raises OnChange with the same model
 * instance.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.Helpers;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies;
using TalleRex.Core.WebPortal.Dto.Organizations.MicrosoftTeams.Policies.Enums;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.MicrosoftTeams.Policies;

public partial class CallingPolicy : ComponentBase
{
    [Parameter] public CallingPolicyUi Model { get; set; }
    [Parameter] public EventCallback<CallingPolicyUi> OnChange { get; set; }
    [Parameter] public bool Disabled { get; set; }

    private AllowVoicemails? _allowVoicemail;
    private BusyTypes? _busyTypes;

    protected override void OnInitialized()
    {
        // Parsing must come before the ??= lines, because those copy the parsed enum's text into
        // any null model field.
        _allowVoicemail = EnumHelper.ParseToEnum<AllowVoicemails>(Model.AllowVoicemail, AllowVoicemails.UserOverride);
        _busyTypes = EnumHelper.ParseToEnum<BusyTypes>(Model.BusyOnBusyEnabledType, BusyTypes.Enabled);
        Model.AllowVoicemail ??= _allowVoicemail.ToString();
        Model.BusyOnBusyEnabledType ??=  _busyTypes.ToString();
        base.OnInitialized();
    }

    private async Task HandleOnChange(bool value)
    {
        await OnChange.InvokeAsync(Model);
    }

    /// <summary>
    /// Dropdown changes update the model and raise OnChange, as the checkboxes do.
    /// </summary>
    private async Task OnAllowVoicemailChanged(AllowVoicemails? value)
    {
        // The typed field and the model string are set together, so both agree before the parent
        // is notified.
        _allowVoicemail = value;
        Model.AllowVoicemail = value.ToString();
        await OnChange.InvokeAsync(Model);
    }
    private async Task OnBusyTypesChanged(BusyTypes? value)
    {
        _busyTypes = value;
        Model.BusyOnBusyEnabledType = value.ToString();
        await OnChange.InvokeAsync(Model);
    }
}
