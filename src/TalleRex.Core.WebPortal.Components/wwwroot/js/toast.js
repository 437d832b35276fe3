// Page functions that the components' JsHelper (and the clients' ErrorHelper) call through JS interop.
// Each client's index.html loads this file from _content/TalleRex.Core.WebPortal.Components/js/toast.js.

// showToast(type, message, caption, timeout): shows a notice in the top-right corner for timeout
// milliseconds (5000 when not given; 0 or less keeps it until clicked). type is "success", "info",
// "error" or "warning". The message is HTML (the error toasts carry a copyable reference id); the
// caption is text.
window.showToast = function (type, message, caption, timeout) {
    var container = document.getElementById("toast-container");
    if (!container) {
        container = document.createElement("div");
        container.id = "toast-container";
        container.setAttribute("style", "position:fixed;top:1rem;right:1rem;z-index:10000;max-width:360px;");
        document.body.appendChild(container);
    }

    var colors = { success: "#1e7e34", info: "#117a8b", error: "#bd2130", warning: "#d39e00" };
    var toast = document.createElement("div");
    toast.className = "toast-notice toast-" + type;
    toast.setAttribute("role", type === "error" ? "alert" : "status");
    toast.setAttribute("style", "margin-bottom:.5rem;padding:.75rem 1rem;border-radius:.25rem;color:#fff;cursor:pointer;" +
        "box-shadow:0 .25rem .75rem rgba(0,0,0,.2);background:" + (colors[type] || colors.info) + ";");

    if (caption) {
        var title = document.createElement("strong");
        title.style.display = "block";
        title.textContent = caption;
        toast.appendChild(title);
    }
    var body = document.createElement("div");
    body.innerHTML = message == null ? "" : String(message);
    toast.appendChild(body);

    var close = function () {
        if (toast.parentNode) toast.parentNode.removeChild(toast);
    };
    // A click on a link or on the copyable reference id inside the message does not close it.
    toast.addEventListener("click", function (e) {
        if (e.target === toast || e.target === body || (e.target.tagName === "STRONG" && e.target.parentNode === toast)) close();
    });
    container.appendChild(toast);

    var ms = timeout == null ? 5000 : Number(timeout);
    if (ms > 0) setTimeout(close, ms);
    return toast;
};

// copyToClipboard(text): copies text; the promise resolves to true when it was copied.
window.copyToClipboard = function (text) {
    if (navigator.clipboard && window.isSecureContext) {
        return navigator.clipboard.writeText(text).then(function () { return true; }, function () { return false; });
    }
    // Without the async clipboard API (plain http), a hidden text area and execCommand do it.
    var area = document.createElement("textarea");
    area.value = text;
    area.setAttribute("readonly", "");
    area.style.position = "fixed";
    area.style.opacity = "0";
    document.body.appendChild(area);
    area.select();
    var ok = false;
    try { ok = document.execCommand("copy"); } catch (e) { ok = false; }
    document.body.removeChild(area);
    return Promise.resolve(ok);
};

// showSpinner(id, modal, text) / hideSpinner(id): the global spinner of GlobalSpinner; one overlay stays while any id
// is shown. autoHideSpinner(id, ms, trace) hides a spinner whose owner never disposed it, and logs where it was opened.
(function () {
    var shown = {};
    function overlay() {
        var el = document.getElementById("global-spinner");
        if (!el) {
            el = document.createElement("div");
            el.id = "global-spinner";
            el.setAttribute("role", "status");
            el.setAttribute("style", "position:fixed;top:.75rem;left:50%;transform:translateX(-50%);z-index:10001;padding:.4rem .9rem;" +
                "border-radius:.25rem;background:#fff;box-shadow:0 .25rem .75rem rgba(0,0,0,.2);display:none;");
            document.body.appendChild(el);
        }
        return el;
    }
    function refresh() {
        var ids = Object.keys(shown);
        var el = overlay();
        el.style.display = ids.length ? "" : "none";
        el.textContent = ids.length ? (shown[ids[ids.length - 1]].text || "") : "";
    }
    window.showSpinner = function (id, modal, text) {
        shown[id] = { text: text, timer: null };
        refresh();
    };
    window.autoHideSpinner = function (id, ms, trace) {
        if (!shown[id]) return;
        shown[id].timer = setTimeout(function () {
            if (!shown[id]) return;
            console.warn("spinner " + id + " was never hidden; opened at " + trace);
            window.hideSpinner(id);
        }, ms);
    };
    window.hideSpinner = function (id) {
        if (shown[id] && shown[id].timer) clearTimeout(shown[id].timer);
        delete shown[id];
        refresh();
    };
})();

// swalFire(title, message, okTitle, cancelTitle, iconClass, smoothAnimation): JsHelper.Confirm's dialog; resolves to
// true when OK is chosen. The message is HTML.
window.swalFire = function (title, message, okTitle, cancelTitle, iconClass, smoothAnimation) {
    return new Promise(function (resolve) {
        var back = document.createElement("div");
        back.className = "confirm-dialog-backdrop";
        back.setAttribute("style", "position:fixed;inset:0;z-index:10002;background:rgba(0,0,0,.4);display:flex;align-items:center;justify-content:center;");
        var box = document.createElement("div");
        box.className = "confirm-dialog";
        box.setAttribute("role", "dialog");
        box.setAttribute("style", "background:#fff;padding:1.25rem;border-radius:.3rem;max-width:480px;");
        if (title) {
            var h = document.createElement("h5");
            h.textContent = title;
            box.appendChild(h);
        }
        var body = document.createElement("div");
        body.innerHTML = message == null ? "" : String(message);
        box.appendChild(body);
        var bar = document.createElement("div");
        bar.setAttribute("style", "margin-top:1rem;text-align:right;");
        function button(text, result, cls) {
            var b = document.createElement("button");
            b.type = "button";
            b.className = "btn " + cls;
            b.textContent = text;
            b.style.marginLeft = ".5rem";
            b.onclick = function () { back.remove(); resolve(result); };
            bar.appendChild(b);
        }
        button(cancelTitle || "Cancel", false, "btn-secondary confirm-cancel");
        button(okTitle || "OK", true, "btn-primary confirm-ok");
        box.appendChild(bar);
        back.appendChild(box);
        document.body.appendChild(back);
    });
};
