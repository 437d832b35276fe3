// Module of the SpaceSummaryLetter page (IInnerJS<SpaceSummaryLetter> imports it from this path).

// setIFrameContent(iframe, html): shows the letter's HTML as the preview frame's document, and makes the frame as
// tall as the letter.
export function setIFrameContent(iframe, html) {
    var doc = iframe && iframe.contentDocument;
    if (!doc) return;
    doc.open();
    doc.write(html || "");
    doc.close();
    var fit = () => {
        var height = Math.max(doc.body ? doc.body.scrollHeight : 0, doc.documentElement.scrollHeight);
        if (height > 0) iframe.style.height = height + "px";
    };
    fit();
    doc.querySelectorAll("img").forEach(img => img.addEventListener("load", fit));
}
