using CloudNimble.BlazorEssentials.IndexedDb;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using TalleRex.Core.WebPortal.Components;

namespace TalleRex.Core.WebPortal.Components.FormControls
{
    /// <summary>
    /// Wraps the Intl-Tel-Input JavaScript library to provide a phone input experience
    /// </summary>
    public partial class PhoneInput : InputComponentBase<string>, IAsyncDisposable
    {

        #region Private Fields

        private ElementReference _telInput;

        /// <summary>
        /// Fixed library options; only AllowDropdown and UtilsScript are set by the caller.
        /// </summary>
        private const bool AutoHideDialCode = true;
        private const bool FormatOnDisplay = true;
        private const bool NationalMode = true;
        private const bool SeparateDialCode = true;

        /// <summary>
        /// Null lets the library apply its own default for the starting country.
        /// </summary>
        private const string InitialCountry = null;
        private const string AutoPlaceholder = "polite";
        private const string CustomContainer = "phone-input";
        private const string PlaceholderNumberType = "MOBILE";

        #endregion

        #region Injected Services

        /// <summary>
        /// Inject the inner JS service
        /// </summary>
        [Inject]
        private IInnerJS<PhoneInput> JsPhoneInput { get; set; } = default!;
        [Inject]
        private CommonJS CommonJs { get; set; } = default!;

        #endregion

        #region Parameters

        /// <summary>
        /// Specifies whether the dropdown should be allowed
        /// </summary>
        [Parameter]
        public bool AllowDropdown { get; set; }

        /// <summary>
        /// The default country code for the phone input
        /// </summary>
        [Parameter]
        public virtual string Country { get; set; }

        /// <summary>
        /// Specifies the disabled state of the control
        /// </summary>
        [Parameter]
        public bool Disabled { get; set; }

        /// <summary>
        /// The path to the utils-J script used by the Intl-Tel-Input library
        /// </summary>
        [Parameter]
        public string UtilsScript { get; set; } = "./_content/TalleRex.Core.WebPortal.Components/js/intl-tel-input/utils.js";

        #endregion

        #region Private Properties

        /// <summary>
        /// A dictionary of locale overrides
        /// </summary>
        private static Dictionary<string, string> LocalizedCountries => null;

        /// <summary>
        /// Countries to exclude from the list of supported countries
        /// </summary>
        private static IEnumerable<string> ExcludeCountries => Enumerable.Empty<string>();

        /// <summary>
        /// Only include the list of countries in this list in the list of available countries
        /// </summary>
        private static IEnumerable<string> OnlyCountries => Enumerable.Empty<string>();

        /// <summary>
        /// Countries that will be show at the top of the list
        /// </summary>
        private static IEnumerable<string> PreferredCountries => Enumerable.Empty<string>();

        /// <summary>
        /// This is set as a dependency of Intl-Tel-Input, and one cannot initialize if not set
        /// </summary>
        private string Id => $"phoneInput{GetHashCode()}";

        #endregion

        #region Lifecycle Methods

        protected override async Task OnInitializedAsync()
        {
            // The stylesheet is imported once per instance, before the first render.
            await base.OnInitializedAsync();

            await CommonJs.ImportCss("./_content/TalleRex.Core.WebPortal.Components/css/intl-tel-input/intlTelInput.css");
        }

        /// <summary>
        /// Initialize the Intl-Tel-Input library
        /// </summary>
        protected override async Task OnAfterRenderAsync(bool firstRender)
        {
            await base.OnAfterRenderAsync(firstRender);

            if (firstRender)
            {
                // The library script has to be imported before "init", which attaches the picker
                // to the element captured by _telInput.
                await CommonJs.ImportJs("./_content/TalleRex.Core.WebPortal.Components/js/intl-tel-input/intlTelInput.js", "intlTelInput");
                // Runs only on the first render, because _telInput is set only after the element
                // exists.
                await JsPhoneInput.InnerInvokeVoidAsync("init",
                                                            _telInput,
                                                            new
                                                            {
                                                                allowDropdown = AllowDropdown,
                                                                autoHideDialCode = AutoHideDialCode,
                                                                autoPlaceholder = AutoPlaceholder,
                                                                customContainer = CustomContainer,
                                                                excludeCountries = ExcludeCountries,
                                                                formatOnDisplay = FormatOnDisplay,
                                                                initialCountry = InitialCountry,
                                                                localizedCountries = LocalizedCountries,
                                                                nationalMode = NationalMode,
                                                                onlyCountries = OnlyCountries,
                                                                placeholderNumberType = PlaceholderNumberType,
                                                                preferredCountries = PreferredCountries,
                                                                separateDialCode = SeparateDialCode,
                                                                utilsScript = UtilsScript,
                                                            }
                                                        );
            }

            // Runs after every render, so a changed Country or bound value re-selects the flag and
            // dial code each time.
            if (!string.IsNullOrEmpty(Country))
            {
                await JsPhoneInput.InnerInvokeVoidAsync("setCountryCodeAndFlagForNumber",
                                                   _telInput,
                                                   Country,
                                                   CurrentValue);
            }


            // Ensure that the formatting is always applied when the component is rendered (e.g. when data changes)
            await JsPhoneInput.InnerInvokeVoidAsync("applyMask", _telInput);
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Apply the mask when any value changes on the input
        /// </summary>
        private async Task OnInput() =>
            await JsPhoneInput.InnerInvokeVoidAsync("applyMask", _telInput);

        /// <inheritdoc />
        public async ValueTask DisposeAsync()
        {
            // The library instance is destroyed before the JS module is released, because
            // "destroy" needs that module to still be available.
            await JsPhoneInput.InnerInvokeVoidAsync("destroy", _telInput);
            await JsPhoneInput.DisposeAsync();
        }

        #endregion

    }
}
