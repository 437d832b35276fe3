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
