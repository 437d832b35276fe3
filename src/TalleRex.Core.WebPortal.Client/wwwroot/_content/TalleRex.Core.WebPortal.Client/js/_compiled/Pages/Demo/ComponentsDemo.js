// Module of the components demo page (IInnerJS<ComponentsDemo> imports it from this path). init() runs after every
// render: a table-of-contents link scrolls its section (the section's id is the link's data-target) into view, and
// the link of the section in view is marked "is-active"; dispose() removes the listeners.

var state = null;

function markActive() {
    var links = [...document.querySelectorAll(".demo-toc a[data-target]")];
    var current = null;
    for (var link of links) {
        var section = document.getElementById(link.dataset.target);
        if (section && section.getBoundingClientRect().top <= 120) current = link;
    }
    current = current || links[0];
    links.forEach(l => l.classList.toggle("is-active", l === current));
}

function onClick(e) {
    var link = e.target.closest(".demo-toc a[data-target]");
    if (!link) return;
    var section = document.getElementById(link.dataset.target);
    if (!section) return;
    e.preventDefault();
    section.scrollIntoView({ behavior: "smooth", block: "start" });
    history.replaceState(null, "", "#" + link.dataset.target);
}

export function init() {
    if (!state) {
        state = { onScroll: () => markActive() };
        document.addEventListener("click", onClick);
        window.addEventListener("scroll", state.onScroll, true);
    }
    markActive();
}

export function dispose() {
    if (!state) return;
    document.removeEventListener("click", onClick);
    window.removeEventListener("scroll", state.onScroll, true);
    state = null;
}
