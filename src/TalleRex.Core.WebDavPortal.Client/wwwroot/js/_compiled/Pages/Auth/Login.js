// Module of the WebDavPortal's Login page (IInnerJS<Login> imports it from this path).

// getCookie(name): the value of the cookie, or null when there is none.
export function getCookie(name) {
    var prefix = name + "=";
    var found = document.cookie.split(";").map(c => c.trim()).find(c => c.startsWith(prefix));
    return found === undefined ? null : decodeURIComponent(found.substring(prefix.length));
}
