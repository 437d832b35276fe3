/*
 * Lets a user pick a tenant's country from a dropdown. It loads the countries once at
 * initialization and builds items keyed by country code, then maps a chosen code back to its
 * country on the bound model and raises ModelChanged for two-way binding.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Controllers.Shared.Address;
using TalleRex.Core.WebPortal.Dto.Organizations.Azure.AzureSettings;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureSettings;

public partial class TenantAddress : ComponentBase
{
    [Parameter] public TenantAddressUi Model { get; set; } = default!;
    [Parameter] public EventCallback<TenantAddressUi> ModelChanged { get; set; }

    [Inject] private ICountrySelectorController CountryController { get; set; } = default!;

    private TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelectorItem<string>[] _countryItems = [];
    private CountryUi[] _countries = [];

    protected override async Task OnInitializedAsync()
    {
        _countries = await CountryController.GetAllCountries();
        _countryItems = _countries
            .Select(c => new TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelectorItem<string>(
                key: c.Code,
                label: System.Web.HttpUtility.HtmlDecode(c.Name) ?? c.Code))
            .ToArray();

        await base.OnInitializedAsync();
    }

    private async Task OnCountryChanged(string code)
    {
        // Sets Country to null when no loaded country has that code; the parent's Model instance
        // is changed in place before the callback.
        Model.Country = _countries.FirstOrDefault(c => c.Code == code);
        await ModelChanged.InvokeAsync(Model);
    }
}
