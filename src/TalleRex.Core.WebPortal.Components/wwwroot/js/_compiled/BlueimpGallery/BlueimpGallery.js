// Module of the BlueimpGallery component (IInnerJS<BlueimpGallery> imports it from this path).
// The component loads blueimp Gallery (window.blueimp.Gallery, js/blueimp-gallery/blueimp-gallery.js) first.

var handlers = new Map();

// initBlueimpGallery(linksId, containerId, dotNetRef): a click on an image link inside the links element opens the
// gallery (the container element) at that image, over all the links' images; the download link follows the shown
// image, and the component hears which one it is (IndexChanged(index)). Calling it again for the same links does
// nothing more.
export function initBlueimpGallery(linksId, containerId, dotNetRef) {
    var links = document.getElementById(linksId);
    if (!links || handlers.has(linksId) || !window.blueimp) return;
    var onClick = e => {
        var link = e.target.closest("a[href]");
        if (!link || !links.contains(link) || link.closest("[data-gallery-ignore]")) return;
        e.preventDefault();
        var all = [...links.querySelectorAll("a[href]")].filter(a => !a.closest("[data-gallery-ignore]"));
        var container = document.getElementById(containerId);
        if (!container) return;
        container.style.display = "";
        window.blueimp.Gallery(all, {
            container: container,
            index: link,
            event: e,
            onslide: function (index) {
                var current = all[index];
                var download = container.querySelector(".download a");
                if (download && current) {
                    download.href = current.href;
                    download.setAttribute("download", current.getAttribute("download") || current.title || "");
                }
                dotNetRef.invokeMethodAsync("IndexChanged", index);
            },
            onclosed: function () { container.style.display = "none"; }
        });
    };
    links.addEventListener("click", onClick);
    handlers.set(linksId, { links, onClick });
}

// disableBlueimpGallery(linksId): clicks on the links no longer open the gallery.
export function disableBlueimpGallery(linksId) {
    var h = handlers.get(linksId);
    if (!h) return;
    h.links.removeEventListener("click", h.onClick);
    handlers.delete(linksId);
}
