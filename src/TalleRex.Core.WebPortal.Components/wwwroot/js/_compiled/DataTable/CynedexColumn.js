// Module of the CynedexColumn component (IInnerJS<CynedexColumn<T>> imports it from this path): a column of the data
// table, its header, value, sorting, filter, and the templates, async contents and actions that draw its cells.

export function init(parameters, actions, asyncContents, templates) {
    // "name Template" binds the column to the row's name; the words after it name how the cell is drawn.
    var property = (parameters.modelProperty || "").trim().split(/\s+/)[0] || null;
    var enumValues = parameters.columnEnumValues || null;
    return {
        parameters,
        property,
        actions: actions || [],
        // Parts whose content the component renders for each row: template components without template text, then
        // async contents.
        asyncParts: (templates || []).filter(t => !t.render).concat(asyncContents || []),
        templates: (templates || []).filter(t => t.render),
        enumValues,
        value(row) {
            return property == null ? "" : property.split(".").reduce((v, k) => v == null ? v : v[k], row);
        },
        // The value that sorting compares: an enum column sorts by its values' order.
        sortValue(row) {
            var value = this.value(row);
            if (parameters.sortType === "enum" && enumValues) {
                var e = Object.values(enumValues).find(v => String(v.value) === String(value) || v.key === value || v.name === value);
                return e ? e.sortOrder : value;
            }
            return value;
        },
        displayValue(row) {
            var value = this.value(row);
            if (enumValues) {
                var e = Object.values(enumValues).find(v => String(v.value) === String(value) || v.key === value);
                if (e) return e.name;
            }
            return value ?? "";
        }
    };
}
