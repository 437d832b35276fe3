/*
 * Wraps a country dropdown whose item keys are either country names or codes, as chosen by
 * NameIsKey. On initialization it loads all countries and builds the dropdown items. On every
 * parameter update it derives the selected key from the Country parameter, or clears it when
 * Country is null. When the user selects an item, the key is mapped back to a loaded country, and
 * CountryChanged is raised only when that country differs from the current one.
 */
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Controllers.Shared.Address;
using TalleRex.Core.WebPortal.Dto.Shared.Address;
using Microsoft.AspNetCore.Components;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Organization.ActiveUsers.SharedControls
{
    public partial class CountrySelectorActions
    {
        [Inject]
        private IStringLocalizer<CountrySelectorActions> Localize { get; set; }

        [Inject]
        private ICountrySelectorController CountryController { get; set; }

        [Parameter]
        public string Class { get; set; } = "";

        [Parameter]
        public CountryUi Country { get; set; }

        [Parameter]
        public EventCallback<CountryUi> CountryChanged { get; set; }

        [Parameter]
        public bool NameIsKey { get; set; }

        [Parameter]
        public string DefaultLabelText { get; set; }

        [Parameter]
        public string NoItemsText { get; set; }

        private List<DropdownSelectorItem<string>> _items = new();
        private string _selectedKey;
        public string SelectedKey
        {
            get => _selectedKey;
            set
            {
                if (_selectedKey != value)
                {
                    _selectedKey = value;
                }
            }
        }

        private CountryUi[] _countries = Array.Empty<CountryUi>();

        protected override async Task OnParametersSetAsync()
        {
            if (Country != null)
            {
                // Set the selected item based on the Country parameter
                var key = NameIsKey ? Country.Name : Country.Code;
                if (_selectedKey != key)
                {
                    _selectedKey = key;
                }
            }
            else
            {
                _selectedKey = null;
            }

            await base.OnParametersSetAsync();
        }

        protected override async Task OnInitializedAsync()
        {
            await LoadCountries();
        }

        /// <summary>
        /// Only the label is HTML-decoded. With NameIsKey, the key stays the raw name so it can
        /// match Country.Name in OnParametersSetAsync.
        /// </summary>
        private async Task LoadCountries()
        {
            // Fetch countries from API
            _countries = await CountryController.GetAllCountries();

            // Convert to dropdown items
            _items = _countries
                .Select(
                    country => new DropdownSelectorItem<string>(
                            NameIsKey ? country.Name : country.Code,
                            System.Web.HttpUtility.HtmlDecode(country.Name)))
                .ToList();
        }

        private async Task OnItemSelected(string key)
        {
            SelectedKey = key;
            // A null or empty key means no selection. A key with no matching loaded country also
            // yields null, which is the case while _countries is still empty.
            var country = string.IsNullOrEmpty(key) ? null : _countries.FirstOrDefault(
                                c => (NameIsKey ? c.Name : c.Code) == key);
            // The comparison is by reference, so a different instance with identical data still
            // updates Country and fires CountryChanged.
            if (!ReferenceEquals(Country, country))
            {
                Country = country;
                await CountryChanged.InvokeAsync(country);
            }
        }
    }
}
