// Module of the Popover component (IInnerJS<Popover> imports it from this path).

var popovers = new WeakMap();

// Places the popup beside the target ("auto": above when there is room, else below; "-start" aligns the edges).
function place(target, popup, placement) {
    var rect = target.getBoundingClientRect();
    popup.style.visibility = "hidden";
    popup.style.display = "block";
    var w = popup.offsetWidth, h = popup.offsetHeight, gap = 8;
    var [side, align] = (placement || "top").split("-");
    if (side === "auto") side = rect.top >= h + gap ? "top" : "bottom";
    var left, top;
    if (side === "top" || side === "bottom") {
        top = side === "top" ? rect.top - h - gap : rect.bottom + gap;
        left = align === "start" ? rect.left : rect.left + (rect.width - w) / 2;
    } else {
        left = side === "left" ? rect.left - w - gap : rect.right + gap;
        top = align === "start" ? rect.top : rect.top + (rect.height - h) / 2;
    }
    left = Math.max(4, Math.min(left, window.innerWidth - w - 4));
    popup.className = "popover fade show bs-popover-" + side;
    popup.style.position = "fixed";
    popup.style.left = left + "px";
    popup.style.top = Math.max(4, top) + "px";
    popup.style.visibility = "";
}

// initPopover(contentElement, title, selector, placement, trigger, isHtml, delay, maxWidth, renderInComponent): attaches
// a popover to the elements that selector names (else to the component's child content, the element after the hidden
// content), with the hidden content as its body; trigger is Bootstrap's ("hover", "focus", "click", "manual",
// space-separated). Called after every render: the first call wires the targets, the later ones refresh the content.
export function initPopover(contentElement, title, selector, placement, trigger, isHtml, delay, maxWidth, renderInComponent) {
    if (!contentElement) return;
    var targets = selector ? [...document.querySelectorAll(selector)] : [contentElement.nextElementSibling].filter(t => t);
    targets.forEach(target => {
        var state = popovers.get(target);
        if (!state) {
            state = { timer: null, popup: null };
            var show = () => {
                clearTimeout(state.timer);
                state.timer = setTimeout(() => open(state, target), delay || 0);
            };
            var hide = () => {
                clearTimeout(state.timer);
                state.timer = setTimeout(() => close(state), state.hoverable ? 100 : 0);
            };
            var toggle = e => { e.preventDefault(); state.popup ? close(state) : open(state, target); };
            var triggers = (trigger || "").split(/\s+/);
            state.listeners = [];
            var on = (el, type, fn) => { el.addEventListener(type, fn); state.listeners.push([el, type, fn]); };
            if (triggers.includes("hover")) { on(target, "mouseenter", show); on(target, "mouseleave", hide); state.hoverable = true; }
            if (triggers.includes("focus")) { on(target, "focusin", show); on(target, "focusout", hide); }
            if (triggers.includes("click")) on(target, "click", toggle);
            state.show = show;
            state.hide = hide;
            popovers.set(target, state);
        }
        state.options = { contentElement, title, placement, isHtml, maxWidth, renderInComponent };
        if (state.popup) fill(state);
    });
}

function fill(state) {
    var o = state.options;
    var popup = state.popup;
    popup.innerHTML = "<div class='arrow'></div>" + (o.title ? "<h3 class='popover-header'></h3>" : "") + "<div class='popover-body'></div>";
    if (o.title) popup.querySelector(".popover-header").textContent = o.title;
    var body = popup.querySelector(".popover-body");
    if (o.isHtml) body.innerHTML = o.contentElement.innerHTML;
    else body.textContent = o.contentElement.textContent.trim();
    if (o.maxWidth) popup.style.maxWidth = o.maxWidth;
}

function open(state, target) {
    if (state.popup) return;
    var o = state.options;
    if (!o || (!o.title && !o.contentElement.textContent.trim() && !o.contentElement.children.length)) return;
    var popup = document.createElement("div");
    popup.setAttribute("role", "tooltip");
    popup.style.zIndex = "2010";
    state.popup = popup;
    fill(state);
    popup.addEventListener("mouseenter", () => clearTimeout(state.timer));
    popup.addEventListener("mouseleave", () => state.hide());
    (o.renderInComponent ? o.contentElement.parentElement : document.body).appendChild(popup);
    place(target, popup, o.placement);
    state.onScroll = () => close(state);
    window.addEventListener("scroll", state.onScroll, true);
}

function close(state) {
    if (!state.popup) return;
    state.popup.remove();
    state.popup = null;
    window.removeEventListener("scroll", state.onScroll, true);
}
