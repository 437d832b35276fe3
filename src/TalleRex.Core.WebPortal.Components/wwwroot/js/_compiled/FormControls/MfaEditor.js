// Module of the MfaEditor component (IInnerJS<MfaEditor> imports it from this path).
// The digit boxes (ids "<id>_0".."<id>_<count-1>") call the object that init puts on window under the key.

function box(id, index) { return document.getElementById(id + "_" + index); }

function code(id, count) {
    var value = "";
    for (var i = 0; i < count; i++) {
        var b = box(id, i);
        value += b ? b.value : "";
    }
    return value;
}

// init(key, dotNetRef): puts the boxes' handlers on window[key]: a digit moves to the next box, Backspace in an empty
// box goes back, the arrows move, a pasted code fills the boxes; each change reports the code (OnChangeJsCallback).
export function init(key, dotNetRef) {
    var report = (id, count) => dotNetRef.invokeMethodAsync("OnChangeJsCallback", code(id, count));
    window[key] = {
        OnMfaEditorKeyDown(event, index, id, count) {
            var input = event.target;
            if (event.key === "Backspace" && input.value === "" && index > 0) {
                event.preventDefault();
                var prev = box(id, index - 1);
                prev.value = "";
                prev.focus();
                report(id, count);
            } else if (event.key === "ArrowLeft" && index > 0) {
                event.preventDefault();
                box(id, index - 1).focus();
            } else if (event.key === "ArrowRight" && index < count - 1) {
                event.preventDefault();
                box(id, index + 1).focus();
            } else if (event.key.length === 1 && !/[0-9]/.test(event.key) && !event.ctrlKey && !event.metaKey) {
                event.preventDefault();
            }
        },
        OnMfaEditorInput(event, index, id, count) {
            var input = event.target;
            var digits = input.value.replace(/[^0-9]/g, "");
            input.value = digits ? digits[digits.length - 1] : "";
            if (input.value && index < count - 1) {
                var next = box(id, index + 1);
                next.focus();
                next.select();
            }
            report(id, count);
        },
        OnMfaEditorPaste(event, index, id, count) {
            var text = (event.clipboardData || window.clipboardData).getData("text") || "";
            var digits = text.replace(/[^0-9]/g, "");
            if (!digits) return;
            event.preventDefault();
            var i = index;
            for (var d of digits) {
                if (i >= count) break;
                box(id, i++).value = d;
            }
            box(id, Math.min(i, count - 1)).focus();
            report(id, count);
        },
        OnMfaChange(id, count) {
            report(id, count);
        }
    };
}

// dispose(key): removes the boxes' handler object.
export function dispose(key) {
    delete window[key];
}
