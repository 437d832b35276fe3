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
        // A null or unparsable stored string falls back to UserOverride, so the dropdown always
        // has a selection.
        _allowVoicemail = EnumHelper.ParseToEnum<AllowVoicemails>(Model.AllowVoicemail, AllowVoicemails.UserOverride);
        _busyTypes = EnumHelper.ParseToEnum<BusyTypes>(Model.BusyOnBusyEnabledType, BusyTypes.Enabled);
        // Only fills a null value; an unparsable non-null string stays in the model while the
        // dropdown shows the fallback.
        Model.AllowVoicemail ??= _allowVoicemail.ToString();
        Model.BusyOnBusyEnabledType ??=  _busyTypes.ToString();
        base.OnInitialized();
    }

    private async Task HandleOnChange(bool value)
    {
        await OnChange.InvokeAsync(Model);
    }

    /// <summary>
    /// Dropdown changes update the model but do not raise OnChange, so the parent is not notified
    /// until a checkbox changes.
    /// </summary>
    private void OnAllowVoicemailChanged(AllowVoicemails? value)
    {
        _allowVoicemail = value;
        Model.AllowVoicemail = value.ToString();
    }
    private void OnBusyTypesChanged(BusyTypes? value)
    {
        _busyTypes = value;
        Model.BusyOnBusyEnabledType = value.ToString();
    }
}
