// Module of CommonJS (InnerJS<CommonJS> imports it from _content/TalleRex.Core.WebPortal.Components/js/_compiled/CommonJS.js).

// fixedNavigation(isFixed): keeps the navigation fixed (body class "nav-function-fixed") or not.
export function fixedNavigation(isFixed) {
    document.body.classList.toggle("nav-function-fixed", !!isFixed);
}

// focusElement(id): puts the focus on the element with that id, if there is one.
export function focusElement(id) {
    var element = document.getElementById(id);
    if (element) element.focus();
}

// getCookie(name): the value of the cookie, or null when there is none.
export function getCookie(name) {
    var prefix = name + "=";
    var found = document.cookie.split(";").map(c => c.trim()).find(c => c.startsWith(prefix));
    return found === undefined ? null : decodeURIComponent(found.substring(prefix.length));
}
