// Module of the Drawer component (IRazorInnerJS<Drawer> imports it from this path). One module serves every open
// drawer: a modal opened over a drawer attaches after it and detaches before it.

var open = [];
var openCount = 0;

function onKeyDown(e) {
    if (e.key === "Escape" && open.length) open[open.length - 1].invokeMethodAsync("OnEscape");
}

// attachEsc(drawerRef): Escape closes the drawer opened last (its OnEscape).
export function attachEsc(drawerRef) {
    if (!open.length) document.addEventListener("keydown", onKeyDown);
    open.push(drawerRef);
}

// detachEsc(): the drawer opened last no longer takes Escape.
export function detachEsc() {
    open.pop();
    if (!open.length) document.removeEventListener("keydown", onKeyDown);
}

// setDrawerOpen(open): the page behind an open drawer doesn't scroll.
export function setDrawerOpen(isOpen) {
    openCount = Math.max(0, openCount + (isOpen ? 1 : -1));
    document.body.style.overflow = openCount ? "hidden" : "";
}
