// Module of the CynedexDataTable component (IInnerJS<CynedexDataTable<T>> imports it from this path): the table drawn
// by the DataTables plugin (loaded by the component before Init) from the rows of its data source, with its tools
// panel, header filters, row selection and the cells' async contents; Init gives the object whose methods the
// component calls (methods.refresh, methods.getSelectedItems, ...).

function escapeHtml(value) {
    return String(value ?? "").replace(/[&<>"']/g, c => ({ "&": "&amp;", "<": "&lt;", ">": "&gt;", '"': "&quot;", "'": "&#39;" })[c]);
}

export function Init(parameters, netRef, columns, tableElement) {
    var $ = window.jQuery;
    var p = parameters;
    var loc = p.localizations || {};
    var idField = p.idDataField;
    var rowId = row => idField ? String(row[idField]) : JSON.stringify(row);
    var selectable = row => p.selectableRows && !(p.notSelectField && p.notSelectValue != null && String(row[p.notSelectField]) === String(p.notSelectValue));

    // Selection: either the rows chosen one by one, or all rows but those taken out.
    var selection = { all: false, items: new Map(), except: new Map() };
    var isSelected = row => selection.all ? !selection.except.has(rowId(row)) : selection.items.has(rowId(row));
    var selectedData = () => ({
        selectedAll: selection.all,
        selectedItems: selection.all ? [] : [...selection.items.values()],
        selectedAllExceptItems: selection.all ? [...selection.except.values()] : []
    });

    // Async contents: cached per row, column and part; requested a few at a time in their load sequence.
    var generation = 0;
    var cache = new Map();
    var queue = [];
    var running = 0;

    tableElement.className = p.className || "";

    var dtColumns = columns.map((column, columnNo) => ({
        title: column.parameters.header || "",
        data: null,
        className: column.parameters.className || "",
        orderable: !!column.parameters.sortable,
        searchable: column.parameters.searchable !== false,
        visible: column.parameters.type !== "hidden",
        width: column.parameters.width || undefined,
        render: (data, type, row) => {
            if (type === "sort" || type === "type") return column.sortValue(row) ?? "";
            if (type === "filter") return column.displayValue(row);
            var html = column.templates.length ? column.templates.map(t => t.render(row)).join("")
                : column.asyncParts.length || column.actions.length ? "" : escapeHtml(column.displayValue(row));
            column.asyncParts.forEach((part, controlNo) => {
                var key = rowId(row) + "|" + columnNo + "|" + controlNo;
                html += cache.has(key) ? cache.get(key)
                    : `<span class="cx-async" data-column="${columnNo}" data-control="${controlNo}">${part.spinTemplate}</span>`;
            });
            column.actions.forEach((action, actionNo) => {
                html += `<span class="cx-action" data-column="${columnNo}" data-action="${actionNo}" style="cursor:pointer">${action.template}</span>`;
            });
            return html;
        }
    }));

    if (p.selectableRows) {
        dtColumns.unshift({
            title: `<span class="cx-select-all" style="cursor:pointer"></span>`,
            data: null, orderable: false, searchable: false, width: "1rem",
            render: (data, type, row) => type !== "display" || !selectable(row) ? ""
                : `<span class="cx-select" style="cursor:pointer">${isSelected(row) ? p.selectedRowIcon : p.unselectedRowIcon}</span>`
        });
    }
    var offset = p.selectableRows ? 1 : 0;

    var toolsClass = p.thinToolsPanel ? "py-1" : "py-2";
    var table = $(tableElement).DataTable({
        columns: dtColumns,
        order: [],
        pageLength: p.pageLength || 25,
        lengthMenu: [[10, 25, 50, 100, -1], [10, 25, 50, 100, loc.All || "All"]],
        processing: !!p.processingEnable,
        serverSide: !!p.serverSide,
        responsive: true,
        autoWidth: false,
        rowId: idField ? (row => String(row[idField])) : undefined,
        dom: (p.hideTools ? "" : `<'cx-tools d-flex flex-wrap align-items-center ${toolsClass}'>`) + "<'row'<'col-sm-12'tr>><'row'<'col-sm-12 col-md-5'il><'col-sm-12 col-md-7'p>>",
        language: {
            loadingRecords: p.loadingEnable ? (loc.Loading3Dot || "Loading...") : "",
            processing: loc.Loading3Dot || "Loading...",
            emptyTable: p.displayEmptyTableLabel ? (loc.NoDataAvailableInTable || "No data available in table") : "",
            lengthMenu: "_MENU_"
        },
        ajax: {
            url: p.dataSourceUrl,
            type: p.dataSourceMethod || "POST"
        }
    });

    // The tools panel: refresh, search, and add, edit and delete where the component has handlers for them.
    var tools = $(table.table().container()).find(".cx-tools");
    var search = $(`<div class="input-group input-group-sm mr-2 mb-05em-mw767" style="max-width:20rem"><input type="search" class="form-control"><div class="input-group-append"><button type="button" class="btn btn-default cx-search">${p.searchButtonIcon}</button></div></div>`);
    var runSearch = () => table.search(search.find("input").val()).draw();
    search.find("input").on("keyup", e => { if (e.key === "Enter") runSearch(); });
    search.find(".cx-search").on("click", runSearch);
    tools.append(search);
    tools.append($(`<button type="button" class="btn btn-default btn-sm mr-2 cx-refresh">${p.refreshButtonIcon}</button>`).on("click", () => methods.refresh()));
    [["addRowEnabled", "Add", "OnAddRowInvoke"], ["editRowEnabled", "Edit", "OnEditRowInvoke"], ["deleteRowEnabled", "Delete", "OnDeleteInvoke"]]
        .filter(([enabled]) => p[enabled])
        .forEach(([, label, method]) => tools.append($(`<button type="button" class="btn btn-default btn-sm mr-2">${escapeHtml(loc[label] || label)}</button>`)
            .on("click", () => netRef.invokeMethodAsync(method, null, selectedData().selectedItems, null, null))));

    // The header filters: a row under the headers with a box or a list per filtered column.
    if (p.showHeaderFilters) {
        var filterRow = $("<tr headerfilter='true'></tr>");
        table.columns().every(function (index) {
            var column = columns[index - offset];
            var cell = $("<th></th>");
            var type = column?.parameters.filterType;
            if (type === "text") {
                cell.append($("<input type='text' class='form-control form-control-sm'>").val(column.parameters.filterValue || "")
                    .on("keyup change", e => this.search(e.target.value).draw()));
            } else if (type === "enum" || type === "list") {
                var names = type === "enum" && column.enumValues ? Object.values(column.enumValues).map(v => v.name) : (column.parameters.options || []);
                var select = $("<select class='form-control form-control-sm'><option value=''></option></select>");
                names.forEach(n => select.append($("<option></option>").val(n).text(n)));
                cell.append(select.val(column.parameters.filterValue || "").on("change", e => this.search(e.target.value ? "^" + $.fn.dataTable.util.escapeRegex(e.target.value) + "$" : "", true, false).draw()));
            }
            if (this.visible()) filterRow.append(cell);
        });
        $(table.table().header()).append(filterRow);
    }

    var tell = (method, ...args) => netRef.invokeMethodAsync(method, ...args).catch(() => { });

    var drawSelectAll = () => {
        var icon = selection.all && selection.except.size === 0 ? p.selectedRowIcon
            : selection.all || selection.items.size > 0 ? p.existsSelectedRowsIcon : p.unselectedRowIcon;
        $(table.table().header()).find(".cx-select-all").html(icon);
    };

    $(tableElement).on("click", ".cx-select", function () {
        var row = table.row($(this).closest("tr")).data();
        var id = rowId(row);
        var map = selection.all ? selection.except : selection.items;
        if (map.has(id)) map.delete(id); else map.set(id, row);
        $(this).html(isSelected(row) ? p.selectedRowIcon : p.unselectedRowIcon);
        drawSelectAll();
        tell("OnRowSelectedInvoke", selectedData());
    });
    $(table.table().header()).on("click", ".cx-select-all", () => {
        var all = !(selection.all && selection.except.size === 0);
        selection = { all, items: new Map(), except: new Map() };
        table.rows({ page: "current" }).invalidate("data").draw(false);
        drawSelectAll();
        tell("OnRowSelectedInvoke", selectedData());
    });
    $(tableElement).on("click", ".cx-action", function () {
        var row = table.row($(this).closest("tr")).data();
        columns[+this.dataset.column].actions[+this.dataset.action].invoke(row);
    });

    var next = () => {
        while (running < Math.max(1, p.asyncRequestsNumberPerTime || 25) && queue.length) {
            var job = queue.shift();
            if (job.generation !== generation) continue;
            running++;
            // A content that fails to load leaves its place empty.
            job.part.load(job.row, job.element).then(result => result?.content ?? "", () => "").then(content => {
                if (job.part.removeEmptyContent && !content.trim()) content = "";
                cache.set(job.key, content);
                if (job.generation === generation) $(job.node).replaceWith(content);
            }).finally(() => { running--; next(); });
        }
    };

    // After each draw: the visible cells' async contents that aren't cached yet are asked for.
    table.on("draw", () => {
        drawSelectAll();
        var jobs = [];
        table.rows({ page: "current" }).every(function () {
            var row = this.data();
            $(this.node()).find(".cx-async").each((i, node) => {
                var columnNo = +node.dataset.column, controlNo = +node.dataset.control;
                var part = columns[columnNo].asyncParts[controlNo];
                var key = rowId(row) + "|" + columnNo + "|" + controlNo;
                jobs.push({
                    generation, key, node, row, part,
                    element: { uniqueId: key, contentId: String(i), modelId: rowId(row), columnNo: String(columnNo), controlNo: String(controlNo), removeEmptyContent: part.removeEmptyContent, isCanceled: false }
                });
            });
        });
        if (!jobs.length) return;
        tell("OnBeginAsyncRequestsInvoke");
        queue = queue.filter(j => j.generation === generation).concat(jobs).sort((a, b) => a.part.loadSequence - b.part.loadSequence);
        next();
    });
    table.on("preXhr", () => {
        generation++;
        cache.clear();
        if (queue.length) tell("OnCancelAsyncRequestsInvoke");
        queue = [];
        tell("OnTableRefreshingInvoke");
    });
    table.on("xhr", () => tell("OnTableRefreshedInvoke"));

    var methods = {
        addActionElement: element => tools.length ? tools.prepend(element) : $(table.table().container()).prepend(element),
        getSelectedItems: () => selectedData(),
        refresh: () => table.ajax.reload(null, false),
        clearSelectedItems: () => {
            selection = { all: false, items: new Map(), except: new Map() };
            table.rows({ page: "current" }).invalidate("data").draw(false);
            tell("OnRowSelectedInvoke", selectedData());
        },
        changeUrlAndRefresh: url => table.ajax.url(url).load(),
        destroy: () => {
            generation++;
            queue = [];
            table.destroy();
        }
    };
    return { methods };
}
