// Module of the CynedexColumnTemplate component (IInnerJS<CynedexColumnTemplate<T>> imports it from this path): a
// cell's markup from its template, where [[expression]] is the value of a JavaScript expression of the row (model)
// and [[if(condition)?]]…[[:]]…[[/if]] shows the first part when the condition holds, else the second (the last
// [[/if]]s may be left out). A template component with no template text is rendered by the component for each row
// (GetAsyncContentInvoke), as an async content is.

function escapeHtml(value) {
    return String(value ?? "").replace(/[&<>"']/g, c => ({ "&": "&amp;", "<": "&lt;", ">": "&gt;", '"': "&quot;", "'": "&#39;" })[c]);
}

function evaluate(expression, model) {
    try {
        return new Function("model", "return (" + expression + ");")(model);
    } catch {
        return undefined;
    }
}

// compile(template): a function of the row that gives the cell's markup.
export function compile(template) {
    var parts = template.replace(/\\'/g, "'").split(/\[\[(.*?)\]\]/s);
    return model => {
        var out = "";
        // Each open if: whether its current part is shown, and whether the enclosing parts are.
        var stack = [];
        var shown = () => stack.every(s => s.show);
        parts.forEach((part, i) => {
            if (i % 2 === 0) {
                if (shown()) out += part;
                return;
            }
            var token = part.trim();
            var condition = /^if\s*\((.*)\)\s*\?$/s.exec(token);
            if (condition) stack.push({ show: !!evaluate(condition[1], model) });
            else if (token === ":" && stack.length) { var top = stack[stack.length - 1]; top.show = !top.show; }
            else if (token === "/if") stack.pop();
            else if (shown()) out += escapeHtml(evaluate(token, model));
        });
        return out;
    };
}

export function init(parameters, netRef) {
    var template = parameters.template;
    return {
        render: template ? compile(template) : null,
        spinTemplate: parameters.spinTemplate || "",
        loadSequence: parameters.loadSequence || 0,
        removeEmptyContent: false,
        load: (model, element) => netRef.invokeMethodAsync("GetAsyncContentInvoke", model, element)
    };
}
