// Module of GridStack (InnerJS<GridStack> imports it from _content/TalleRex.Core.WebPortal.Components/js/_compiled/GridStack/GridStack.js).
// The component loads the gridstack library (window.GridStack, js/gridstack/gridstack.min.js) first. A template is the
// JSON list of the widgets' places ({ Id, X, Y, W, H, MinW, MinH }) that the pages keep for 12 and for 24 columns.

// Wide screens get the 24 column template, the others the 12 column one.
function columnsFor(width) {
    return width >= 1600 ? 24 : 12;
}

function parse(json) {
    try {
        return JSON.parse(json || "[]") || [];
    } catch {
        return [];
    }
}

// The items carry the widget's id with its first letter in lower case (gs-id); templates keep it as given.
function sameId(a, b) {
    return (a || "").toLowerCase() === (b || "").toLowerCase();
}

function upperFirst(id) {
    return id ? id.charAt(0).toUpperCase() + id.substring(1) : id;
}

// createGridstack(gridId, templates, dotNetRef): the grid over the element's items, laid out by the user's template
// of its column count (a widget that it lacks takes its default place); moving or resizing a widget saves the layout
// through dotNetRef.SaveGrid(json, columns).
export function createGridstack(gridId, templates, dotNetRef) {
    var element = document.getElementById(gridId);
    var current = {
        12: templates.gridTemplate12 ?? templates.GridTemplate12,
        24: templates.gridTemplate24 ?? templates.GridTemplate24,
    };
    var defaults = {
        12: templates.defaultGridTemplate12 ?? templates.DefaultGridTemplate12,
        24: templates.defaultGridTemplate24 ?? templates.DefaultGridTemplate24,
    };
    var columns = columnsFor(window.innerWidth);
    var grid = window.GridStack.init({ column: columns, cellHeight: 10, margin: 5, float: true }, element);

    function layout() {
        var own = parse(current[columns]);
        var fallback = parse(defaults[columns]);
        grid.batchUpdate();
        grid.getGridItems().forEach(item => {
            var id = item.getAttribute("gs-id");
            var place = own.find(p => sameId(p.Id, id)) || fallback.find(p => sameId(p.Id, id));
            grid.update(item, place
                ? { x: place.X, y: place.Y, w: place.W, h: place.H, minW: place.MinW, minH: place.MinH }
                : { autoPosition: true });
            item.classList.remove("d-none");
        });
        grid.batchUpdate(false);
    }

    function save() {
        var items = grid.save(false).map(n => ({
            Id: upperFirst(n.id), X: n.x ?? 0, Y: n.y ?? 0, W: n.w ?? 1, H: n.h ?? 1, MinW: n.minW ?? 0, MinH: n.minH ?? 0,
        }));
        var json = JSON.stringify(items);
        current[columns] = json;
        return dotNetRef.invokeMethodAsync("SaveGrid", json, columns);
    }

    function onResize() {
        var wanted = columnsFor(window.innerWidth);
        if (wanted === columns) return;
        columns = wanted;
        grid.column(columns, "none");
        layout();
    }

    grid.on("dragstop resizestop", () => save());
    window.addEventListener("resize", onResize);
    layout();

    return {
        // The page is about to show or hide widgets: the grid lets go of its items until the page has rendered.
        beforeStateUpdate(displaySettings) {
            grid.removeAll(false);
        },
        // The page has rendered the widgets that its settings show: they join the grid in their places.
        stateUpdated(displaySettings) {
            element.querySelectorAll(":scope > .grid-stack-item").forEach(item => grid.makeWidget(item));
            layout();
        },
        updateCurrentTemplate(columnCount, json) {
            current[columnCount] = json;
        },
        dispose() {
            window.removeEventListener("resize", onResize);
            grid.destroy(false);
        },
    };
}
