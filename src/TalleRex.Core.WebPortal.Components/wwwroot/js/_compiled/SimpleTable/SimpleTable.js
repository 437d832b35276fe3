// Module of SimpleTable (InnerJS<SimpleTable> imports it from _content/TalleRex.Core.WebPortal.Components/js/_compiled/SimpleTable/SimpleTable.js).

// initSimpleTable(table, collapsable, dotNetRef): the table's JS side. When collapsable, columns that no longer fit
// the table's container are collapsed from the right (dotNetRef.CollapseColumn(n), n = the cell's 1-based position in
// the header row, as SimpleTable numbers them) and expanded again, last collapsed first, when the container grows
// back past the width they took.
export function initSimpleTable(table, collapsable, dotNetRef) {
    var collapsed = []; // { num, width }
    var busy = false;

    function container() {
        return table && table.parentElement;
    }

    function visibleHeaderCells() {
        var row = table && table.tHead && table.tHead.rows[0];
        if (!row) return [];
        return Array.from(row.cells)
            .map((cell, i) => ({ cell: cell, num: i + 1 }))
            .filter(x => x.cell.offsetParent !== null && x.cell.offsetWidth > 0);
    }

    function fit() {
        var parent = container();
        if (!collapsable || busy || !parent) return;
        var overflow = table.scrollWidth - parent.clientWidth;
        if (overflow > 1) {
            var cells = visibleHeaderCells();
            // keep the first data column and the leading service columns
            if (cells.length > 2) {
                var last = cells[cells.length - 1];
                collapsed.push({ num: last.num, width: last.cell.offsetWidth });
                busy = true;
                dotNetRef.invokeMethodAsync("CollapseColumn", last.num).finally(() => { busy = false; });
            }
        } else if (collapsed.length > 0) {
            var top = collapsed[collapsed.length - 1];
            if (parent.clientWidth - table.scrollWidth > top.width) {
                collapsed.pop();
                busy = true;
                dotNetRef.invokeMethodAsync("ExpandColumn", top.num).finally(() => { busy = false; });
            }
        }
    }

    var onResize = () => fit();
    if (collapsable) window.addEventListener("resize", onResize);

    return {
        onRendered: function () {
            requestAnimationFrame(fit);
        },
        measureAndNotifyLayoutReady: function () {
            // two frames: the first lays out the rendered rows, the second has their sizes
            requestAnimationFrame(() => requestAnimationFrame(() => dotNetRef.invokeMethodAsync("NotifyLayoutReady")));
        },
        destroy: function () {
            window.removeEventListener("resize", onResize);
            table = null;
        }
    };
}
