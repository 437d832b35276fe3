// Module of the running tasks page (IInnerJS<Index> of Pages.Account.RunningTasks imports it from this path).
// The page reloads its table every few seconds; the page keeps the place that the user scrolled to meanwhile.

var state = null;

// regiterScrollEvent(): remembers where the user scrolled to (wheel, touch, keys, scrollbar), and when a reload of
// the table has pulled the page up (rows gone for a moment), scrolls back there once the rows are back.
export function regiterScrollEvent() {
    if (state) return;
    var s = { saved: window.scrollY, userAt: 0 };
    s.onIntent = () => { s.userAt = Date.now(); };
    s.onScroll = () => {
        if (Date.now() - s.userAt < 1000) s.saved = window.scrollY;
    };
    s.observer = new MutationObserver(() => requestAnimationFrame(() => {
        if (Date.now() - s.userAt < 1000) return;
        var max = document.documentElement.scrollHeight - window.innerHeight;
        if (window.scrollY < s.saved && max >= s.saved) window.scrollTo(0, s.saved);
    }));
    ["wheel", "touchmove", "keydown", "mousedown"].forEach(t => window.addEventListener(t, s.onIntent, { passive: true }));
    window.addEventListener("scroll", s.onScroll, { passive: true });
    var page = document.querySelector(".running-tasks-page") || document.body;
    s.observer.observe(page, { childList: true, subtree: true });
    state = s;
}

// unsubscribeScrollEvent(): stops what regiterScrollEvent started.
export function unsubscribeScrollEvent() {
    if (!state) return;
    ["wheel", "touchmove", "keydown", "mousedown"].forEach(t => window.removeEventListener(t, state.onIntent));
    window.removeEventListener("scroll", state.onScroll);
    state.observer.disconnect();
    state = null;
}
