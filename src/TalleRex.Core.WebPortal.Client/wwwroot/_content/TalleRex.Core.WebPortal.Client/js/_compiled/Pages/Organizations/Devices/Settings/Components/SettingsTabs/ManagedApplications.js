// Module of the ManagedApplications settings tab (IInnerJS<ManagedApplications> imports it from this path).

// anySettingModalError(container): whether the setting dialog's editors show an error (a validation message, an
// invalid-marked field, or a field that fails the browser's own checks); the first one is scrolled to and focused.
export function anySettingModalError(container) {
    if (!container) return false;
    var marked = container.querySelector(".validation-message, .invalid-feedback.d-block, .is-invalid, .invalid, .field-validation-error");
    var failing = [...container.querySelectorAll("input, select, textarea")].find(f => !f.disabled && f.willValidate && !f.checkValidity());
    var first = marked || failing;
    if (!first) return false;
    first.scrollIntoView({ block: "nearest" });
    var field = first.matches("input, select, textarea") ? first : first.closest(".form-group, div")?.querySelector("input, select, textarea");
    if (field) field.focus();
    if (failing && failing.reportValidity) failing.reportValidity();
    return true;
}
