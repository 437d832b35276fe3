// Module of the HtmlPreview component (IInnerJS<HtmlPreview> imports it from this path).

var observers = new WeakMap();

// RenderHtml(iframe, html): shows the (already sanitized) HTML as the frame's document.
export function RenderHtml(iframe, html) {
    if (!iframe) return;
    var doc = iframe.contentDocument;
    if (!doc) return;
    doc.open();
    doc.write(html || "");
    doc.close();
}

// FitToContent(iframe, heightOnlyWhenScaled, minWidth): when the document is wider than the frame (or than minWidth),
// scales it down to the frame's width; the frame then takes the height of the (scaled) document, always, or with
// heightOnlyWhenScaled only when the document was scaled.
export function FitToContent(iframe, heightOnlyWhenScaled, minWidth) {
    var doc = iframe && iframe.contentDocument;
    if (!doc || !doc.documentElement) return;
    var root = doc.documentElement;
    var body = doc.body;
    if (body) { body.style.transform = ""; body.style.width = ""; body.style.margin = body.style.margin || "0"; }
    var frameWidth = iframe.clientWidth;
    var contentWidth = Math.max(root.scrollWidth, body ? body.scrollWidth : 0, minWidth || 0);
    var scale = frameWidth > 0 && contentWidth > frameWidth ? frameWidth / contentWidth : 1;
    if (body && scale < 1) {
        body.style.width = contentWidth + "px";
        body.style.transformOrigin = "0 0";
        body.style.transform = "scale(" + scale + ")";
        root.style.overflowX = "hidden";
    }
    var contentHeight = Math.max(body ? body.scrollHeight : 0, root.scrollHeight) * scale;
    if (!heightOnlyWhenScaled || scale < 1) iframe.style.height = Math.ceil(contentHeight) + "px";
    else iframe.style.height = "";
}

// ObserveFit(iframe, heightOnlyWhenScaled, minWidth): fits the document again whenever the frame changes width.
export function ObserveFit(iframe, heightOnlyWhenScaled, minWidth) {
    if (!iframe || !window.ResizeObserver) return;
    DisposeFit(iframe);
    var lastWidth = iframe.clientWidth;
    var observer = new ResizeObserver(() => {
        if (iframe.clientWidth === lastWidth) return;
        lastWidth = iframe.clientWidth;
        FitToContent(iframe, heightOnlyWhenScaled, minWidth);
    });
    observer.observe(iframe);
    observers.set(iframe, observer);
}

// DisposeFit(iframe): stops what ObserveFit started.
export function DisposeFit(iframe) {
    var observer = iframe && observers.get(iframe);
    if (!observer) return;
    observer.disconnect();
    observers.delete(iframe);
}
