// Module of the SystemAlertsPanel component (IRazorInnerJS<SystemAlertsPanel> imports it from this path).

// shouldOpenLeft(id, panelWidth): true when a panel of that width, opened rightwards from the container's left edge,
// would pass the window's right edge (and there is more room on the left).
export function shouldOpenLeft(id, panelWidth) {
    var container = document.getElementById(id);
    if (!container) return false;
    var rect = container.getBoundingClientRect();
    var width = window.innerWidth || document.documentElement.clientWidth;
    return rect.left + panelWidth > width && rect.right - panelWidth >= 0;
}
