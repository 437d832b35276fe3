// Module of the Dropdown component (IInnerJS<Dropdown<object>> imports it from this path).

function setOpen(menu, open) {
    if (!menu) return;
    menu.classList.toggle("show", open);
    var group = menu.parentElement;
    if (!group) return;
    group.classList.toggle("show", open);
    var toggle = group.querySelector("[data-toggle='dropdown'], .dropdown-toggle");
    if (toggle) toggle.setAttribute("aria-expanded", open ? "true" : "false");
}

// showMenu(menu): opens the dropdown menu (and marks its group and toggle open).
export function showMenu(menu) {
    setOpen(menu, true);
}

// hideMenu(menu): closes the dropdown menu.
export function hideMenu(menu) {
    setOpen(menu, false);
}
