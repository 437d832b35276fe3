// Module of the ChatBeacon component (IRazorInnerJS<ChatBeacon> imports it from this path).

var injected = [];

// inject(markup): puts the chat beacon's integration markup (its script tags and the user's variables) at the end of
// the page, in place of what an earlier call put there; a script added as markup doesn't run, so each is made anew.
export function inject(markup) {
    injected.forEach(node => node.remove());
    injected = [];
    if (!markup) return;
    var template = document.createElement("template");
    template.innerHTML = markup;
    Array.from(template.content.childNodes).forEach(node => {
        if (node.nodeName === "SCRIPT") {
            var script = document.createElement("script");
            Array.from(node.attributes).forEach(a => script.setAttribute(a.name, a.value));
            script.text = node.textContent;
            node = script;
        }
        document.body.appendChild(node);
        injected.push(node);
    });
}
