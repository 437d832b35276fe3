// Module of MaskedInput (InnerJS<MaskedInput> imports it from _content/TalleRex.Core.WebPortal.Components/js/_compiled/FormControls/MaskedInput/MaskedInput.js).
// The component loads Inputmask (window.Inputmask, js/inputmask/inputmask.bundle.js) first.

// mask(input, mask, isRegEx, alias, dotNetRef): applies the mask (a pattern, a regular expression when isRegEx, or an
// alias such as "ip" when given), and tells the component each completed change (dotNetRef.OnChange(value)).
// The component calls it after every render, so a mask already on the input is replaced, not stacked.
export function mask(input, mask, isRegEx, alias, dotNetRef) {
    if (!input || !window.Inputmask) return;
    var options = alias ? { alias: alias } : isRegEx ? { regex: mask } : { mask: mask };
    var key = JSON.stringify(options);
    if (input.inputmask && input.dataset.maskKey === key) return;
    if (input.inputmask) input.inputmask.remove();
    input.dataset.maskKey = key;
    if (!alias && !mask) return;
    options.oncomplete = options.onincomplete = options.oncleared = () => {
        if (dotNetRef) dotNetRef.invokeMethodAsync("OnChange", input.value);
    };
    window.Inputmask(options).mask(input);
}
