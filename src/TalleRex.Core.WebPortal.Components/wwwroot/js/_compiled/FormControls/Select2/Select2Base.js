// Module of Select2Base (InnerJS<Select2Base> imports it from _content/TalleRex.Core.WebPortal.Components/js/_compiled/FormControls/Select2/Select2Base.js).
// The component loads jQuery with select2 ($.fn.select2, js/select2/select2.bundle.js) first.

// Items as the component sends them: options { type: "option", value, text, disabled } and groups
// { type: "optgroup", text, items }.
function toOption(item, selected) {
    var option = new Option(item.text ?? "", item.value ?? "", false, selected.has(String(item.value)));
    option.disabled = !!item.disabled;
    return option;
}

// Hides the selected tags past maxVisible and shows how many are hidden.
function limitTags(element, maxVisible) {
    if (!(maxVisible > 0)) return;
    var container = $(element).next(".select2-container");
    var choices = container.find(".select2-selection__choice");
    container.find(".select2-selection__choice--more").remove();
    choices.each((i, li) => { li.style.display = i < maxVisible ? "" : "none"; });
    if (choices.length > maxVisible) {
        var more = $("<li class='select2-selection__choice select2-selection__choice--more'></li>").text("+" + (choices.length - maxVisible));
        choices.last().after(more);
    }
}

// init(dotNetRef, element, placeholder, searchText, disabled, allowClear, multiple, maximumSelectionLength, controlId,
// addNewItemsAllow, maxVisibleTags): turns the select into a select2 box and returns its handle (initOptions, disable,
// selectByValue, destroy). Picks go to the component: OnItemSelectedInvoke(item), OnItemUnselectedInvoke(item),
// OnClearInvoke(null). The dropdown opens inside the control's wrapper (controlId), so it stays within dialogs.
export function init(dotNetRef, element, placeholder, searchText, disabled, allowClear, multiple, maximumSelectionLength,
    controlId, addNewItemsAllow, maxVisibleTags) {
    var $el = $(element);
    var parent = controlId ? document.getElementById(controlId) : null;
    element.multiple = !!multiple;

    $el.select2({
        placeholder: placeholder || "",
        allowClear: !!allowClear,
        multiple: !!multiple,
        disabled: !!disabled,
        tags: !!addNewItemsAllow,
        maximumSelectionLength: maximumSelectionLength > 0 ? maximumSelectionLength : 0,
        dropdownParent: parent ? $(parent) : $(document.body),
        width: "100%",
        language: { searching: () => searchText || "" }
    });

    var toItem = data => ({ value: String(data.id), text: data.text, disabled: !!data.disabled });
    var clearing = false;
    $el.on("select2:select", e => {
        dotNetRef.invokeMethodAsync("OnItemSelectedInvoke", toItem(e.params.data));
        limitTags(element, maxVisibleTags);
    });
    $el.on("select2:unselect", e => {
        if (!clearing) dotNetRef.invokeMethodAsync("OnItemUnselectedInvoke", toItem(e.params.data));
        limitTags(element, maxVisibleTags);
    });
    $el.on("select2:clearing", () => { clearing = true; });
    $el.on("select2:clear", () => {
        clearing = false;
        dotNetRef.invokeMethodAsync("OnClearInvoke", null);
    });
    // The search box of a box that opens takes the focus, as a plain select would.
    $el.on("select2:open", () => {
        var search = document.querySelector(".select2-container--open .select2-search__field");
        if (search) search.focus();
    });

    return {
        // initOptions(items, selectedValues, multiple, showDisabled): replaces the options and the selection;
        // disabled items are left out unless showDisabled.
        initOptions: function (items, selectedValues, multipleNow, showDisabled) {
            var selected = new Set((selectedValues || []).filter(v => v !== null && v !== undefined).map(String));
            element.innerHTML = "";
            if (!multipleNow) element.appendChild(new Option("", "", false, selected.size === 0));
            for (var item of items || []) {
                if (item.type === "optgroup") {
                    var group = document.createElement("optgroup");
                    group.label = item.text ?? "";
                    (item.items || []).filter(i => showDisabled || !i.disabled).forEach(i => group.appendChild(toOption(i, selected)));
                    element.appendChild(group);
                } else if (showDisabled || !item.disabled) {
                    element.appendChild(toOption(item, selected));
                }
            }
            $el.trigger("change.select2");
            limitTags(element, maxVisibleTags);
        },
        disable: function (isDisabled) {
            $el.prop("disabled", !!isDisabled).trigger("change.select2");
        },
        // selectByValue(value): selects the value set from code, with no event back to the component.
        selectByValue: function (value) {
            $el.val(value === null || value === undefined ? null : String(value)).trigger("change.select2");
            limitTags(element, maxVisibleTags);
        },
        destroy: function () {
            $el.off("select2:select select2:unselect select2:clearing select2:clear select2:open");
            if ($el.data("select2")) $el.select2("destroy");
        }
    };
}
