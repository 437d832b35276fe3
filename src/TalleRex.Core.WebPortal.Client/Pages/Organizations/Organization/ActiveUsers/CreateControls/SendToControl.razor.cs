/*
 * Lets the user choose whether a password request is sent and whether it goes by email or mobile.
 * The flag, the mobile number and the chosen option are bound two-way back to the parent. On first
 * initialization it asks the server whether Twilio is enabled; if not, it forces Email and drops
 * Mobile from the offered options. SendEmail and SendMobile combine the flag with the option to
 * give one boolean per channel, and both are false whenever ShouldSendRequest is false.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Shared;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using static TalleRex.Core.WebPortal.Client.Helpers.PasswordResetHelper;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.CreateControls;

public partial class SendToControl : ComponentBase
{
    [Inject]
    protected ISystemController Controller { get; set; }
    [Inject]
    protected IStringLocalizer<SendToControl> L { get; set; }

    [Parameter]
    public bool ShouldSendRequest { get; set; }

    [Parameter]
    public EventCallback<bool> ShouldSendRequestChanged { get; set; }

    /// <summary>
    ///     If OnShouldSendRequestChanged will be set from outside it will be triggered each time when the
    ///     state of the checkbox changes. Otherwise, it does nothing.
    /// </summary>
    [Parameter]
    public EventCallback OnShouldSendRequestChanged { get; set; }

    [Parameter]
    public string SendPasswordRequestMobile { get; set; }

    [Parameter]
    public EventCallback<string> SendPasswordRequestMobileChanged { get; set; }

    [Parameter]
    public SendToOptions SelectedOption { get; set; }

    [Parameter]
    public EventCallback<SendToOptions> SelectedOptionChanged { get; set; }

    [Parameter]
    public EventCallback OnSendMethodChanged { get; set; }

    [Parameter]
    public Expression<Func<string>> For { get; set; }

    [Parameter]
    public bool IsMobileFieldRequired { get; set; } = true;

    /// <summary>
    /// Options withheld from the choice; it stays empty unless the Twilio check fails.
    /// </summary>
    private SendToOptions[] _excludedOptions = [];
    
    public bool SendEmail => ShouldSendRequest && SelectedOption == SendToOptions.Email;
    public bool SendMobile => ShouldSendRequest && SelectedOption == SendToOptions.Mobile;

    [CascadingParameter(Name = "Country")]
    public CountryParameter Country { get; set; }

    protected override async Task OnInitializedAsync()
    {
        await base.OnInitializedAsync();
        /* Check only server allow IsTwilioEnabled if allowed show window according to Twilio Enabled status*/
        if (!await Controller.IsTwilioEnabled())
        {
            SelectedOption = SendToOptions.Email;
            _excludedOptions = [SendToOptions.Mobile];
        }

        // The cascading Country may be absent, and without it there is nothing to hook.
        if (Country is null) return;

        // Assigns this control's StateHasChanged as the country's ValuesChanged delegate, so
        // invoking it re-renders this control; any delegate set earlier is replaced.
        Country.ValuesChanged = StateHasChanged;
    }

    private async Task OnSendRequestChanged(bool val)
    {
        ShouldSendRequest = val;
        await ShouldSendRequestChanged.InvokeAsync(val);

        // The extra notification fires only after the bound value has been pushed, and only when
        // the parent supplied a handler.
        if (OnShouldSendRequestChanged.HasDelegate)
        {
            await OnShouldSendRequestChanged.InvokeAsync();
        }
    }

    private SortedDictionary<SendToOptions, string> RadioOptions
    {
        get
        {
            // SortedDictionary orders the radio entries by the enum's underlying values, not by
            // the order written here.
            return new SortedDictionary<SendToOptions, string>
            {
                { SendToOptions.Mobile, L["Mobile"] },
                { SendToOptions.Email, L["Email"] }
            };
        }
    }

    private async Task OnMobileChanged()
    {
        // Takes no argument and forwards the value already in SendPasswordRequestMobile, so the
        // markup must update that property before calling this.
        await SendPasswordRequestMobileChanged.InvokeAsync(SendPasswordRequestMobile);
    }

    private async Task OnSelectedOptionsChanged()
    {
        await SelectedOptionChanged.InvokeAsync(SelectedOption);

        // As with the checkbox, the secondary callback runs after the bound option is pushed and
        // is skipped when nothing is attached.
        if (OnSendMethodChanged.HasDelegate)
        {
            await OnSendMethodChanged.InvokeAsync(SelectedOption);
        }
    }
}
