// Module of the JsonEditor component (IInnerJS<JsonEditor> imports it from this path).
// The component loads JSONEditor (window.JSONEditor, js/jsonEditor/jsoneditor.js, the minimalist build) first.

var editors = new WeakMap();

// initJsonEditor(host, jsonData): shows the JSON text in the host as a read-only tree (expanded, searchable, with a
// switch to the plain text); text that is not JSON is shown as it is.
export function initJsonEditor(host, jsonData) {
    if (!host || !window.JSONEditor) return;
    var previous = editors.get(host);
    if (previous) previous.destroy();
    var editor = new window.JSONEditor(host, {
        mode: "view",
        modes: ["view", "text"],
        search: true,
        navigationBar: false,
        onEditable: () => false
    });
    try {
        editor.set(jsonData ? JSON.parse(jsonData) : null);
        editor.expandAll && editor.expandAll();
    } catch {
        editor.setMode("text");
        editor.setText(jsonData || "");
    }
    editors.set(host, editor);
}
