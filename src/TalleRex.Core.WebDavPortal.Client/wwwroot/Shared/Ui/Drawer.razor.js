// Module of the Drawer component (IRazorInnerJS<Drawer> imports it from this path).

var escHandler = null;

// attachEsc(drawerRef): Escape closes the open drawer (its OnEscape).
export function attachEsc(drawerRef) {
    detachEsc();
    escHandler = e => {
        if (e.key === "Escape") drawerRef.invokeMethodAsync("OnEscape");
    };
    document.addEventListener("keydown", escHandler);
}

// detachEsc(): removes what attachEsc added.
export function detachEsc() {
    if (!escHandler) return;
    document.removeEventListener("keydown", escHandler);
    escHandler = null;
}

// setDrawerOpen(open): the page behind an open drawer doesn't scroll.
export function setDrawerOpen(open) {
    document.body.style.overflow = open ? "hidden" : "";
}
