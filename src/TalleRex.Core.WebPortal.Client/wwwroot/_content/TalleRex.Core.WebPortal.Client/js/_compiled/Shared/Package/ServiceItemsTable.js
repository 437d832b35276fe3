// Module of the ServiceItemsTable component (IInnerJS<ServiceItemsTable> imports it from this path).

// openViewUrl(url, newWindow): opens the address in a new tab (while the click still counts as the user's), or in
// this one.
export function openViewUrl(url, newWindow) {
    if (!url) return;
    if (newWindow) window.open(url, "_blank");
    else window.location.href = url;
}

// submitForm(postData): posts the database browser's login form in a new tab. postData is the form's HTML (its first
// form is submitted), or "action?name=value&..." (url-encoded fields posted to action).
export function submitForm(postData) {
    if (!postData) return;
    var form;
    if (postData.trim().startsWith("<")) {
        var holder = document.createElement("div");
        holder.style.display = "none";
        holder.innerHTML = postData;
        form = holder.querySelector("form");
        if (!form) return;
        document.body.appendChild(holder);
        form.dataset.holder = "1";
    } else {
        var q = postData.indexOf("?");
        form = document.createElement("form");
        form.method = "post";
        form.action = q > 0 ? postData.substring(0, q) : window.location.href;
        new URLSearchParams(q >= 0 ? postData.substring(q + 1) : postData).forEach((value, name) => {
            var input = document.createElement("input");
            input.type = "hidden";
            input.name = name;
            input.value = value;
            form.appendChild(input);
        });
        form.style.display = "none";
        document.body.appendChild(form);
    }
    if (!form.target) form.target = "_blank";
    form.submit();
    setTimeout(() => (form.dataset.holder ? form.parentElement : form).remove(), 0);
}
