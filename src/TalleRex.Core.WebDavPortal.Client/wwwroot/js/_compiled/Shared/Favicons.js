// Module of the WebDavPortal's Favicons component (IInnerJS<Favicons> imports it from this path).

function setLink(rel, href, sizes) {
    var link = document.head.querySelector("link[rel='" + rel + "']" + (sizes ? "[sizes='" + sizes + "']" : ""));
    if (!link) {
        link = document.createElement("link");
        link.rel = rel;
        if (sizes) link.sizes = sizes;
        document.head.appendChild(link);
    }
    link.href = href;
}

// updateFavicons(faviconUrl, description, appleTouchIconUrl): points the page's icon links (and the Apple touch icon,
// to its own image when given) at the branding's favicon and sets the page's description meta.
export function updateFavicons(faviconUrl, description, appleTouchIconUrl) {
    if (faviconUrl) {
        setLink("icon", faviconUrl);
        setLink("shortcut icon", faviconUrl);
        setLink("apple-touch-icon", appleTouchIconUrl || faviconUrl);
    }
    var meta = document.head.querySelector("meta[name='description']");
    if (!meta) {
        meta = document.createElement("meta");
        meta.name = "description";
        document.head.appendChild(meta);
    }
    meta.content = description || "";
}
