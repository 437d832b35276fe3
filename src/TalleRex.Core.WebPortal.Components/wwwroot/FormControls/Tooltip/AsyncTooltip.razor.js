// Module of the AsyncTooltip component (IRazorInnerJS<AsyncTooltip<T>> imports it from this path): the bubble shows
// as the Tooltip component's does, and the first time the pointer enters, the component fetches its data.
import * as tooltip from "../../js/_compiled/FormControls/Tooltip/Tooltip.js";

var fetchers = new Map();

// addEventListeners(objRef, id): the Tooltip's listeners, and one that asks the component for its data.
export function addEventListeners(objRef, id) {
    var container = document.getElementById(id);
    if (!container || fetchers.has(id)) return;
    tooltip.addEventListeners(id, false);
    var fetched = false;
    // The bubble is empty when the pointer first enters: once the data is drawn, it shows while the pointer stays.
    var fetch = async () => {
        if (fetched) return;
        fetched = true;
        await objRef.invokeMethodAsync("TryFetchDataAsync");
        if (container.matches(":hover")) container.dispatchEvent(new MouseEvent("mouseenter"));
    };
    container.addEventListener("mouseenter", fetch);
    fetchers.set(id, { container, fetch });
}

// removeEventListeners(id): removes what addEventListeners added.
export function removeEventListeners(id) {
    var f = fetchers.get(id);
    if (!f) return;
    f.container.removeEventListener("mouseenter", f.fetch);
    fetchers.delete(id);
    tooltip.removeEventListeners(id);
}
