/*
 * Phone input that falls back to a regional country when no Country is given. The region is
 * fetched from the system controller at initialization, and any later empty Country value resolves
 * to it.
 */
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Controllers.Shared;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Shared;
public class PhoneInputExt : PhoneInput
{
    private string? _regionalCountry;

    private string? _country;

    [Inject]
    protected ISystemController SystemController { get; set; } = default!;

    [Parameter]
    public override string? Country 
    {
        get => this._country;
        // Before initialization the fallback is still null, so an empty value at that point leaves
        // Country null.
        set => this._country = string.IsNullOrEmpty(value) ? this._regionalCountry : value;
    }

    protected override async Task OnInitializedAsync()
    {
        if (this.SystemController is not null && string.IsNullOrEmpty(this.Country))
        {
            this._regionalCountry = await this.SystemController.GetRegionalCountry();
            this._country = this._regionalCountry;
        }

        await base.OnInitializedAsync();
    }
}
