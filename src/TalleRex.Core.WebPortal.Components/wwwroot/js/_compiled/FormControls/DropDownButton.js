// Module of the DropDownButton component (IInnerJS<DropDownButton<TKey>> imports it from this path).

// closeMenu(id): closes the open menu of the button group with that id.
export function closeMenu(id) {
    var group = document.getElementById(id);
    if (!group) return;
    group.classList.remove("show");
    group.querySelectorAll(".dropdown-menu.show").forEach(m => m.classList.remove("show"));
    group.querySelectorAll("[data-toggle='dropdown']").forEach(t => t.setAttribute("aria-expanded", "false"));
}
