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

// scrollToSection(id) (the start page, opened at /#apps): scrolls the page to the section of that id, if it is there.
window.scrollToSection = function (id) {
    var section = document.getElementById(id);
    if (section) section.scrollIntoView({ behavior: "smooth", block: "start" });
};
