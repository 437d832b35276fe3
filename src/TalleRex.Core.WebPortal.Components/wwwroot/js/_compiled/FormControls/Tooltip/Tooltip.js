// Module of the Tooltip component (IInnerJS<Tooltip> imports it from this path).

var tooltips = new Map();

// Places the bubble beside the container on the side that data-placement names ("auto": above when there is room).
function place(container, bubble) {
    var rect = container.getBoundingClientRect();
    var placement = container.dataset.placement || "top";
    bubble.style.position = "fixed";
    bubble.style.zIndex = "2000";
    bubble.style.display = "block";
    bubble.style.visibility = "hidden";
    var w = bubble.offsetWidth, h = bubble.offsetHeight, gap = 6;
    if (placement === "auto") placement = rect.top >= h + gap ? "top" : "bottom";
    var left, top;
    switch (placement) {
        case "bottom": top = rect.bottom + gap; left = rect.left + (rect.width - w) / 2; break;
        case "left": top = rect.top + (rect.height - h) / 2; left = rect.left - w - gap; break;
        case "right": top = rect.top + (rect.height - h) / 2; left = rect.right + gap; break;
        default: top = rect.top - h - gap; left = rect.left + (rect.width - w) / 2; break;
    }
    bubble.style.left = Math.max(4, Math.min(left, window.innerWidth - w - 4)) + "px";
    bubble.style.top = Math.max(4, top) + "px";
    bubble.style.visibility = "";
}

// addEventListeners(id, hoverable): shows the bubble while the pointer is over the container (and, when hoverable,
// over the bubble itself); an empty tooltip never shows.
export function addEventListeners(id, hoverable) {
    var container = document.getElementById(id);
    if (!container || tooltips.has(id)) return;
    var bubble = container.querySelector(".cynedex-async-tooltip__bubble");
    if (!bubble) return;
    bubble.style.display = "none";
    var hideTimer = null;
    var show = () => {
        clearTimeout(hideTimer);
        if (container.classList.contains("cynedex-async-tooltip--empty") || !bubble.textContent.trim() && !bubble.children.length) return;
        container.classList.add("cynedex-async-tooltip--visible");
        place(container, bubble);
    };
    var hide = () => {
        hideTimer = setTimeout(() => {
            container.classList.remove("cynedex-async-tooltip--visible");
            bubble.style.display = "none";
        }, hoverable ? 150 : 0);
    };
    var onBubbleEnter = e => { if (hoverable) clearTimeout(hideTimer); else hide(); };
    container.addEventListener("mouseenter", show);
    container.addEventListener("mouseleave", hide);
    bubble.addEventListener("mouseenter", onBubbleEnter);
    window.addEventListener("scroll", hide, true);
    tooltips.set(id, { container, bubble, show, hide, onBubbleEnter });
}

// removeEventListeners(id): removes what addEventListeners added.
export function removeEventListeners(id) {
    var t = tooltips.get(id);
    if (!t) return;
    t.container.removeEventListener("mouseenter", t.show);
    t.container.removeEventListener("mouseleave", t.hide);
    t.bubble.removeEventListener("mouseenter", t.onBubbleEnter);
    window.removeEventListener("scroll", t.hide, true);
    tooltips.delete(id);
}
