// Module of the Breadcrumb component (IInnerJS<Breadcrumb> imports it from this path).

var helpers = new Map();

// initBreadcrumbHelper(containerSelector, scrollParentSelector): after each render, scrolls the trail to its end so that
// the current page's crumb shows, marks the fade wrapper "fade-visible" while crumbs are hidden on the left, and marks
// the container "breadcrumb-scrolled" while the page under it (scrollParentSelector, else the window) is scrolled down.
// The listeners are added once per container; later calls only refresh the state.
export function initBreadcrumbHelper(containerSelector, scrollParentSelector) {
    var container = document.querySelector(containerSelector);
    if (!container) return;

    var helper = helpers.get(containerSelector);
    if (helper && helper.container !== container) {
        destroyBreadcrumbHelper(containerSelector);
        helper = null;
    }

    if (!helper) {
        var scrollParent = (scrollParentSelector && document.querySelector(scrollParentSelector)) || window;
        helper = { container: container, scrollParent: scrollParent };
        helper.update = () => {
            var box = container.querySelector(".breadcrumb-scrollbox");
            var fade = container.querySelector(".breadcrumb-scrollbox-fade");
            if (box && fade) fade.classList.toggle("fade-visible", box.scrollLeft > 0);
            var top = scrollParent === window ? window.scrollY : scrollParent.scrollTop;
            container.classList.toggle("breadcrumb-scrolled", top > 0);
        };
        helper.box = container.querySelector(".breadcrumb-scrollbox");
        if (helper.box) helper.box.addEventListener("scroll", helper.update, { passive: true });
        scrollParent.addEventListener("scroll", helper.update, { passive: true });
        window.addEventListener("resize", helper.update);
        helpers.set(containerSelector, helper);
    }

    var box = container.querySelector(".breadcrumb-scrollbox");
    if (box) box.scrollLeft = box.scrollWidth - box.clientWidth;
    helper.update();
}

// destroyBreadcrumbHelper(containerSelector): removes what initBreadcrumbHelper added for that container.
export function destroyBreadcrumbHelper(containerSelector) {
    var helper = helpers.get(containerSelector);
    if (!helper) return;
    if (helper.box) helper.box.removeEventListener("scroll", helper.update);
    helper.scrollParent.removeEventListener("scroll", helper.update);
    window.removeEventListener("resize", helper.update);
    helpers.delete(containerSelector);
}
