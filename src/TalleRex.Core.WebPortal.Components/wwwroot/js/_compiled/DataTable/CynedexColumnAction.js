// Module of the CynedexColumnAction component (IInnerJS<CynedexColumnAction<T>> imports it from this path): an action
// of a column, drawn in each row's cell from its markup; a click on it tells the component (OnActionInvoke) the row.
export function init(parameters, netRef) {
    return {
        template: parameters.template || "",
        invoke: model => netRef.invokeMethodAsync("OnActionInvoke", model)
    };
}
