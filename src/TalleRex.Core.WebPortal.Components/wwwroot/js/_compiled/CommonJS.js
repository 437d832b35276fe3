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

// importCss(path): links the stylesheet once (pages and components ask for theirs on first use).
export function importCss(path) {
    var href = new URL(path, document.baseURI).href;
    if ([...document.querySelectorAll("link[rel=stylesheet]")].some(l => l.href === href)) return;
    var link = document.createElement("link");
    link.rel = "stylesheet";
    link.href = href;
    document.head.appendChild(link);
}

// importJs(path): loads the classic script once; a caller that asks while it loads (several select2 boxes on a page)
// waits for the same load.
var loadingScripts = {};
export function importJs(path) {
    var src = new URL(path, document.baseURI).href;
    if (loadingScripts[src]) return loadingScripts[src];
    if ([...document.scripts].some(s => s.src === src)) return Promise.resolve();
    return loadingScripts[src] = new Promise((resolve, reject) => {
        var script = document.createElement("script");
        script.src = src;
        script.onload = () => resolve();
        script.onerror = () => reject(new Error("cannot load " + path));
        document.head.appendChild(script);
    });
}

export function getScrollPosition() {
    return Math.round(window.scrollY || document.documentElement.scrollTop || 0);
}

export function setScrollPosition(top) {
    window.scrollTo(0, top || 0);
}

// initMenuClickOutside(element, isMenuPositionFixed, dotNetRef): a click outside the element tells the component
// (dotNetRef.OnClickOutside), or, with no component to tell, closes the element's open menu itself.
export function initMenuClickOutside(element, isMenuPositionFixed, dotNetRef) {
    var handler = e => {
        if (!element || element.contains(e.target)) return;
        if (dotNetRef) {
            dotNetRef.invokeMethodAsync("OnClickOutside");
        } else {
            element.classList.remove("show");
            element.querySelectorAll(".dropdown-menu.show").forEach(m => m.classList.remove("show"));
        }
    };
    document.addEventListener("mousedown", handler, true);
    return { dispose: () => document.removeEventListener("mousedown", handler, true) };
}

// adjustDropdownPopupPosition(element): opens the popup upwards when it would run past the bottom of the window.
export function adjustDropdownPopupPosition(element) {
    var popup = element && element.querySelector(".dropdown-menu, .dropdown-popup");
    if (!popup) return;
    popup.classList.remove("dropup-popup");
    var rect = element.getBoundingClientRect();
    if (rect.bottom + popup.offsetHeight > window.innerHeight && rect.top > popup.offsetHeight)
        popup.classList.add("dropup-popup");
}

// adjustDropdownSelectorTags(element): in a multi-select, hides the tags that overflow the box and shows their count.
export function adjustDropdownSelectorTags(element) {
    var box = element && element.querySelector(".dropdown-selector-tags, .selected-tags");
    if (!box) return;
    var tags = [...box.children].filter(t => !t.classList.contains("tags-more"));
    tags.forEach(t => t.style.display = "");
    var hidden = 0;
    for (var i = tags.length - 1; i > 0 && box.scrollWidth > box.clientWidth; i--) {
        tags[i].style.display = "none";
        hidden++;
    }
    var more = box.querySelector(".tags-more");
    if (hidden > 0) {
        if (!more) { more = document.createElement("span"); more.className = "tags-more"; box.appendChild(more); }
        more.textContent = "+" + hidden;
    } else if (more) {
        more.remove();
    }
}

// installBootstrapDropdownAutoFlip(menu): flips a Bootstrap dropdown menu upwards while it would not fit below.
export function installBootstrapDropdownAutoFlip(menu) {
    var observer = new MutationObserver(() => {
        if (!menu.classList.contains("show")) return;
        var parent = menu.parentElement;
        var rect = parent.getBoundingClientRect();
        parent.classList.toggle("dropup", rect.bottom + menu.offsetHeight > window.innerHeight && rect.top > menu.offsetHeight);
    });
    observer.observe(menu, { attributes: true, attributeFilter: ["class"] });
    return { dispose: () => observer.disconnect() };
}

// domReadyMisc() (MainLayout, after its first render): wires the layout's data-action links and dropdowns once, through
// one listener on the document, so that parts drawn later are served too:
// data-action="toggle" toggles data-class on data-target (the body when none) and focuses the data-focus element;
// "app-reset" drops the saved view mode and tells the layout (initDotNet) to read it again; "app-fullscreen" and
// "app-print"; data-toggle="dropdown" opens the .dropdown-menu beside the link, and a click elsewhere closes it.
export function domReadyMisc() {
    if (document.documentElement.dataset.domReadyMisc) return;
    document.documentElement.dataset.domReadyMisc = "1";

    var closeDropdowns = except => document.querySelectorAll(".dropdown-menu.show").forEach(m => {
        if (m !== except) { m.classList.remove("show"); m.parentElement && m.parentElement.classList.remove("show"); }
    });

    document.addEventListener("click", e => {
        var link = e.target.closest && e.target.closest("[data-action], [data-toggle='dropdown']");
        if (!link) {
            if (!e.target.closest || !e.target.closest(".dropdown-menu")) closeDropdowns(null);
            return;
        }

        if (link.dataset.toggle === "dropdown") {
            e.preventDefault();
            var menu = link.nextElementSibling && link.nextElementSibling.classList.contains("dropdown-menu")
                ? link.nextElementSibling
                : link.parentElement && link.parentElement.querySelector(".dropdown-menu");
            closeDropdowns(menu);
            if (menu) {
                menu.classList.toggle("show");
                menu.parentElement.classList.toggle("show", menu.classList.contains("show"));
            }
            return;
        }

        switch (link.dataset.action) {
            case "toggle":
                e.preventDefault();
                var target = link.dataset.target ? document.querySelector(link.dataset.target) : document.body;
                if (target && link.dataset.class) target.classList.toggle(link.dataset.class);
                var focus = link.dataset.focus && document.getElementById(link.dataset.focus);
                if (focus) focus.focus();
                break;
            case "app-reset":
                e.preventDefault();
                window.localStorage.removeItem("viewMode");
                if (window.dotNetMainLayout) window.dotNetMainLayout.invokeMethodAsync("SettingsSaved");
                break;
            case "app-fullscreen":
                e.preventDefault();
                if (document.fullscreenElement) document.exitFullscreen();
                else if (document.documentElement.requestFullscreen) document.documentElement.requestFullscreen();
                break;
            case "app-print":
                e.preventDefault();
                window.print();
                break;
        }
    });
}

// installSelect2AutoFlip(select): a select2 box whose dropdown opens inside its control (Select2Base's dropdownParent)
// opens it upwards while it would not fit below.
export function installSelect2AutoFlip(select) {
    var $select = window.jQuery && window.jQuery(select);
    if (!$select) return { dispose: () => { } };
    var onOpen = () => requestAnimationFrame(() => {
        var container = $select.next(".select2-container")[0];
        var dropdown = document.querySelector(".select2-container--open .select2-dropdown");
        if (!container || !dropdown) return;
        var rect = container.getBoundingClientRect();
        var above = rect.bottom + dropdown.offsetHeight > window.innerHeight && rect.top > dropdown.offsetHeight;
        dropdown.classList.toggle("select2-dropdown--above", above);
        dropdown.classList.toggle("select2-dropdown--below", !above);
    });
    $select.on("select2:open", onOpen);
    return { dispose: () => $select.off("select2:open", onOpen) };
}

// scrollElementIntoView(element, block, inline): scrolls the element into view ("nearest", "start", "center", "end").
export function scrollElementIntoView(element, block, inline) {
    if (element && element.scrollIntoView) element.scrollIntoView({ block: block || "nearest", inline: inline || "nearest", behavior: "smooth" });
}

// clickElement(element): clicks the element (a hidden file input, a link).
export function clickElement(element) {
    if (element && element.click) element.click();
}

// saveAsFile(filename, data): downloads the bytes (a Uint8Array, or base64 text) as a file of that name.
export function saveAsFile(filename, data) {
    if (typeof data === "string") data = Uint8Array.from(atob(data), c => c.charCodeAt(0));
    var url = URL.createObjectURL(new Blob([data || new Uint8Array(0)], { type: "application/octet-stream" }));
    saveFileByLink(filename, url);
    setTimeout(() => URL.revokeObjectURL(url), 10000);
}

// saveFileByLink(filename, link): downloads what the address serves, under that file name.
export function saveFileByLink(filename, link) {
    var a = document.createElement("a");
    a.href = link;
    a.download = filename || "";
    a.rel = "noopener";
    a.style.display = "none";
    document.body.appendChild(a);
    a.click();
    a.remove();
}

// navigateBack(): the previous page of the browser's history.
export function navigateBack() {
    window.history.back();
}

// deleteCookie(name): removes the cookie (for the site's root path).
export function deleteCookie(name) {
    document.cookie = encodeURIComponent(name) + "=; expires=Thu, 01 Jan 1970 00:00:00 GMT; path=/";
}

// scrollIntoViewFirstValidationError(isShowToast): scrolls to the first field that shows a validation error and
// focuses it; with isShowToast, also shows that error's text as a toast.
export function scrollIntoViewFirstValidationError(isShowToast) {
    setTimeout(() => {
        var error = document.querySelector(".validation-message, .invalid-feedback.d-block, .field-validation-error, .is-invalid, .invalid");
        if (!error) return;
        var group = error.closest(".form-group") || error.parentElement;
        (group || error).scrollIntoView({ block: "center", behavior: "smooth" });
        var field = error.matches("input, select, textarea") ? error : group && group.querySelector("input:not([type=hidden]), select, textarea");
        if (field) field.focus({ preventScroll: true });
        if (isShowToast && window.showToast) {
            var text = error.matches(".validation-message, .invalid-feedback, .field-validation-error") ? error.textContent.trim() : "";
            if (text) window.showToast("error", text);
        }
    }, 0);
}

// initMenuHideWhenScroll(element): closes the element's open menu when the page or a box around it scrolls.
export function initMenuHideWhenScroll(element) {
    var handler = e => {
        if (!element || (e.target !== document && element.contains(e.target))) return;
        element.classList.remove("show");
        element.querySelectorAll(".dropdown-menu.show").forEach(m => m.classList.remove("show"));
    };
    window.addEventListener("scroll", handler, true);
    return { dispose: () => window.removeEventListener("scroll", handler, true) };
}

// getTimezone(): the browser's IANA time zone (e.g. "Europe/Berlin").
export function getTimezone() {
    return Intl.DateTimeFormat().resolvedOptions().timeZone || "";
}

// getBodyClassName(): the body's classes (the layout's theme and mode classes).
export function getBodyClassName() {
    return document.body.className || "";
}

// getSpaceBelow(element): pixels between the element's bottom and the window's bottom.
export function getSpaceBelow(element) {
    return element ? window.innerHeight - element.getBoundingClientRect().bottom : 0;
}

// getSpaceRight(element): pixels between the element's right edge and the window's right edge.
export function getSpaceRight(element) {
    return element ? window.innerWidth - element.getBoundingClientRect().right : 0;
}
