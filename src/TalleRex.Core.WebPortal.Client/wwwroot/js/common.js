// Page functions that the client calls on window through JS interop.

// The culture the client starts with (CultureExtensions.GetDefaultCulture / SetDefaultCulture):
// culture.get gives the name saved in this browser, or null to keep the current one;
// culture.set saves a name and gives it back.
window.culture = {
    get: () => window.localStorage.getItem("BlazorCulture"),
    set: (name) => {
        window.localStorage.setItem("BlazorCulture", name);
        return name;
    }
};

// getViewMode (LoginLayout, MainLayout): the view mode saved in this browser under "viewMode"
// ({ isVw, theme, skin, fontSize }, the enums as numbers), else the defaults (each enum's first member).
window.getViewMode = function () {
    var mode = { isVw: false, theme: 0, skin: 0, fontSize: 0 };
    try {
        Object.assign(mode, JSON.parse(window.localStorage.getItem("viewMode")) || {});
    } catch (e) {
        // A value that is not JSON leaves the defaults.
    }
    return mode;
};
