// Module of the GlobalSearch component (IInnerJS<GlobalSearch> imports it from this path).
// Rows: 0 is the search field, 1..n the result links of the open list, in order.

function field() { return document.getElementById("search-field"); }

function links() {
    var list = document.querySelector(".search .select-results");
    return list ? [...list.querySelectorAll("a.dropdown-item")] : [];
}

function stopArrowScroll(e) {
    if (e.key === "ArrowDown" || e.key === "ArrowUp") e.preventDefault();
}

// updateSearchResultsWidth(): makes the result list as wide as the search field's form.
export function updateSearchResultsWidth() {
    var list = document.querySelector(".search .select-results");
    var form = document.querySelector(".search form");
    if (list && form) list.style.width = form.getBoundingClientRect().width + "px";
}

// enableKeyScroll(): gives the arrow keys back to the page once the list has closed.
export function enableKeyScroll() {
    window.removeEventListener("keydown", stopArrowScroll, true);
}

// searchNavigation(key, selectedRow): moves the selection down or up ("ArrowDown"/"ArrowUp"), focusing and marking the
// chosen link (row 0 gives the focus back to the field); the arrow keys don't scroll the page meanwhile. Returns the
// new row.
export function searchNavigation(key, selectedRow) {
    var items = links();
    var row = selectedRow || 0;
    if (key === "ArrowDown") row = Math.min(row + 1, items.length);
    else if (key === "ArrowUp") row = Math.max(row - 1, 0);
    items.forEach((a, i) => a.classList.toggle("active", i === row - 1));
    window.removeEventListener("keydown", stopArrowScroll, true);
    if (row > 0) {
        window.addEventListener("keydown", stopArrowScroll, true);
        items[row - 1].focus({ preventScroll: true });
        items[row - 1].scrollIntoView({ block: "nearest" });
    } else {
        var input = field();
        if (input) input.focus();
    }
    return row;
}

// RedirectionByUrl(selectedRow): the address of the selected link, or null when no link is selected.
export function RedirectionByUrl(selectedRow) {
    var items = links();
    if (!selectedRow || selectedRow > items.length) return null;
    return items[selectedRow - 1].getAttribute("href");
}

// inputFocus(): typing goes to the search field, whichever row was selected.
export function inputFocus() {
    links().forEach(a => a.classList.remove("active"));
    var input = field();
    if (input && document.activeElement !== input) input.focus();
}
