// Module of the PdfViewer component (IInnerJS<PdfViewer> imports it from this path).

// createObjectURL(bytes): an object URL of the PDF's bytes (a Uint8Array, or base64 text), for the browser's viewer.
export function createObjectURL(bytes) {
    if (!bytes) return "";
    if (typeof bytes === "string") bytes = Uint8Array.from(atob(bytes), c => c.charCodeAt(0));
    return URL.createObjectURL(new Blob([bytes], { type: "application/pdf" }));
}

// revokeObjectURL(url): releases the object URL.
export function revokeObjectURL(url) {
    if (url) URL.revokeObjectURL(url);
}
