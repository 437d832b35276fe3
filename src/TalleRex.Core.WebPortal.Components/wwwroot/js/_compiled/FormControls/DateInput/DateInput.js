// Module of the DateInput component (IInnerJS<DateInput> imports it from this path).

// installFlip(root, dotNetRef): while the popup is open, tells the component (ApplyPlacement(up, left)) whether the
// popup fits below and to the right of the control, now and again on scroll and resize; the returned object's
// dispose() stops it.
export function installFlip(root, dotNetRef) {
    var last = null;
    var frame = 0;
    var measure = () => {
        frame = 0;
        var popup = root && root.querySelector(".cynedex-datepicker-popup, .cynedex-timepicker-popup");
        if (!popup) return;
        var rect = root.getBoundingClientRect();
        var h = popup.offsetHeight, w = popup.offsetWidth;
        var up = rect.bottom + h > window.innerHeight && rect.top > h;
        var left = rect.left + w > window.innerWidth && rect.right > w;
        var key = up + "/" + left;
        if (key === last) return;
        last = key;
        dotNetRef.invokeMethodAsync("ApplyPlacement", up, left);
    };
    var schedule = () => { if (!frame) frame = requestAnimationFrame(measure); };
    window.addEventListener("scroll", schedule, true);
    window.addEventListener("resize", schedule);
    measure();
    return {
        dispose: () => {
            if (frame) cancelAnimationFrame(frame);
            window.removeEventListener("scroll", schedule, true);
            window.removeEventListener("resize", schedule);
        }
    };
}

// scrollTimeColumns(root): scrolls each time column so that its selected item stands in the middle.
export function scrollTimeColumns(root) {
    if (!root) return;
    root.querySelectorAll(".cynedex-timepicker-col").forEach(col => {
        var item = col.querySelector(".cynedex-timepicker-item.is-selected");
        if (item) col.scrollTop = item.offsetTop - col.offsetTop - (col.clientHeight - item.offsetHeight) / 2;
    });
}
