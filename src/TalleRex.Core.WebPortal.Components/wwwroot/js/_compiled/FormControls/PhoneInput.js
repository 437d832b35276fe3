// Module of PhoneInput (InnerJS<PhoneInput> imports it from _content/TalleRex.Core.WebPortal.Components/js/_compiled/FormControls/PhoneInput.js).
// The component loads the intl-tel-input library (window.intlTelInput, js/intl-tel-input/intlTelInput.js) first.

var instances = new WeakMap();

// init(input, options): attaches the country picker to the input with the component's options (utilsScript loads
// the number formatting utils on demand).
export function init(input, options) {
    if (!input || !window.intlTelInput || instances.has(input)) return;
    var opts = Object.fromEntries(Object.entries(options || {}).filter(([, v]) => v !== null && v !== undefined));
    instances.set(input, window.intlTelInput(input, opts));
}

// setCountryCodeAndFlagForNumber(input, country, number): an international number picks its own flag; otherwise
// the component's country is selected.
export function setCountryCodeAndFlagForNumber(input, country, number) {
    var iti = instances.get(input);
    if (!iti) return;
    if (number && number.trim().startsWith("+")) {
        iti.setNumber(number);
    } else if (country) {
        iti.setCountry(country.toLowerCase());
    }
}

// applyMask(input): formats what was typed as a national number of the selected country, once the utils have
// loaded; the caret stays at the end when it was there.
export function applyMask(input) {
    var iti = instances.get(input);
    var utils = window.intlTelInputUtils;
    if (!iti || !utils || !input.value) return;
    var country = iti.getSelectedCountryData().iso2;
    if (!country) return;
    var formatted = utils.formatNumber(input.value, country, utils.numberFormat.NATIONAL);
    if (formatted && formatted !== input.value) {
        var atEnd = input.selectionStart === input.value.length;
        input.value = formatted;
        if (atEnd) input.setSelectionRange(formatted.length, formatted.length);
    }
}

// destroy(input): removes the picker and its listeners.
export function destroy(input) {
    var iti = instances.get(input);
    if (!iti) return;
    iti.destroy();
    instances.delete(input);
}
