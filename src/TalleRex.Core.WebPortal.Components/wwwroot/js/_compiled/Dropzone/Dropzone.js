// Module of the Dropzone component (IInnerJS<Dropzone> imports it from this path).
// The component loads Dropzone 6 (window.Dropzone, js/dropzone/dropzone.js) first.

var zones = new Map();

// initDropzone(id, uploadUrl, deleteUrl, defaultMessage, acceptedFiles, dotNetRef, removeFileText, cancelUploadText,
// responseIdUrlParameter): makes the element an upload area that posts each dropped or chosen file to uploadUrl.
// The component hears of the server's answer (JsOnSuccess, as JSON text), of errors (JsOnError) and of whether
// uploads are running (JsOnBusyChanged). With a deleteUrl, each uploaded file gets a remove link that posts to
// deleteUrl with the id that the server answered (first of an array) in the responseIdUrlParameter query parameter.
export function initDropzone(id, uploadUrl, deleteUrl, defaultMessage, acceptedFiles, dotNetRef, removeFileText, cancelUploadText, responseIdUrlParameter) {
    var element = document.getElementById(id);
    if (!element || !window.Dropzone || zones.has(id)) return;
    window.Dropzone.autoDiscover = false;
    var busy = false;
    var setBusy = value => {
        if (busy === value) return;
        busy = value;
        dotNetRef.invokeMethodAsync("JsOnBusyChanged", value);
    };
    var zone = new window.Dropzone(element, {
        url: uploadUrl,
        paramName: "file",
        withCredentials: true,
        acceptedFiles: acceptedFiles || null,
        addRemoveLinks: !!deleteUrl,
        dictDefaultMessage: defaultMessage || "",
        dictRemoveFile: removeFileText || "",
        dictCancelUpload: cancelUploadText || ""
    });
    zone.on("sending", () => setBusy(true));
    zone.on("queuecomplete", () => setBusy(false));
    zone.on("success", (file, response) => {
        file.serverResponse = response;
        dotNetRef.invokeMethodAsync("JsOnSuccess", typeof response === "string" ? response : JSON.stringify(response));
    });
    zone.on("error", (file, message, xhr) => {
        var text = typeof message === "string" ? message : (message && (message.message || message.title)) || (xhr && xhr.statusText) || "";
        dotNetRef.invokeMethodAsync("JsOnError", text);
        if (zone.getUploadingFiles().length === 0 && zone.getQueuedFiles().length === 0) setBusy(false);
    });
    if (deleteUrl) {
        zone.on("removedfile", file => {
            var response = file.serverResponse;
            var fileId = Array.isArray(response) ? response[0] : response;
            if (fileId === undefined || fileId === null) return;
            var url = new URL(deleteUrl, document.baseURI);
            if (responseIdUrlParameter) url.searchParams.set(responseIdUrlParameter, fileId);
            fetch(url, { method: "POST", credentials: "same-origin" })
                .then(r => { if (!r.ok) dotNetRef.invokeMethodAsync("JsOnError", r.statusText); })
                .catch(e => dotNetRef.invokeMethodAsync("JsOnError", e.message));
        });
    }
    zones.set(id, zone);
}

// disposeDropzone(id): takes the upload area off the element.
export function disposeDropzone(id) {
    var zone = zones.get(id);
    if (!zone) return;
    zone.destroy();
    zones.delete(id);
}
