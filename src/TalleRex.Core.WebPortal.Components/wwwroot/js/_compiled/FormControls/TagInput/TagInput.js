// Module of the TagInput component (IInnerJS<TagInput> imports it from this path).

var handlers = new WeakMap();

// initialize(input, dotNetRef): Enter or a comma commits the typed text as a tag (OnJsKeyCommit) without submitting
// the form or typing the comma; Backspace tells the component (OnJsKeyBackspace), which drops the last tag when the
// box is empty.
export function initialize(input, dotNetRef) {
    if (!input || handlers.has(input)) return;
    var onKeyDown = e => {
        if (e.isComposing) return;
        if (e.key === "Enter" || e.key === ",") {
            e.preventDefault();
            dotNetRef.invokeMethodAsync("OnJsKeyCommit");
        } else if (e.key === "Backspace" && input.value === "") {
            dotNetRef.invokeMethodAsync("OnJsKeyBackspace");
        }
    };
    input.addEventListener("keydown", onKeyDown);
    handlers.set(input, onKeyDown);
}

// dispose(input): removes the key listener.
export function dispose(input) {
    var onKeyDown = input && handlers.get(input);
    if (!onKeyDown) return;
    input.removeEventListener("keydown", onKeyDown);
    handlers.delete(input);
}
