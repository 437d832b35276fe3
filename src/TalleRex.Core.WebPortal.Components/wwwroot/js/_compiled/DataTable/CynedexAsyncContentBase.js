// Module of the CynedexAsyncContentBase component (IInnerJS<CynedexAsyncContentBase<T>> imports it from this path):
// content of a cell that the component renders for the row (GetAsyncContentInvoke) after the table is drawn; the
// spinner shows meanwhile.
export function init(parameters, netRef) {
    return {
        spinTemplate: parameters.spinTemplate || "",
        loadSequence: parameters.loadSequence || 0,
        removeEmptyContent: !!parameters.removeEmptyContent,
        load: (model, element) => netRef.invokeMethodAsync("GetAsyncContentInvoke", model, element)
    };
}
