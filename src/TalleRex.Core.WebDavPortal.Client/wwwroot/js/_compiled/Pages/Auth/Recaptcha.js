// Module of the WebDavPortal's Recaptcha component (IInnerJS<Recaptcha> imports it from this path).

var widget = null;

// recaptchaInit(dotNetRef, containerId, siteKey): sets window.recaptchaOnloadCallback (named by the script's URL) to
// draw the check into the container; a solved check reports its token (CallbackOnSuccess), an expired one
// CallbackOnExpired. When the script is already there the check is drawn at once.
export function recaptchaInit(dotNetRef, containerId, siteKey) {
    window.recaptchaOnloadCallback = () => {
        var container = document.getElementById(containerId);
        if (!container || !window.grecaptcha) return;
        container.innerHTML = "";
        widget = window.grecaptcha.render(container, {
            sitekey: siteKey,
            callback: token => dotNetRef.invokeMethodAsync("CallbackOnSuccess", token),
            "expired-callback": () => dotNetRef.invokeMethodAsync("CallbackOnExpired")
        });
    };
    if (window.grecaptcha && window.grecaptcha.render) window.recaptchaOnloadCallback();
}

// loadScript(url, isAsync, isDefer): adds the script once (by its address).
export function loadScript(url, isAsync, isDefer) {
    if ([...document.scripts].some(s => s.src === url)) return;
    var script = document.createElement("script");
    script.src = url;
    script.async = !!isAsync;
    script.defer = !!isDefer;
    document.head.appendChild(script);
}

// recaptchaReset(): clears the check so that it must be solved again.
export function recaptchaReset() {
    if (window.grecaptcha && widget !== null) window.grecaptcha.reset(widget);
}
