// Module of the DropdownList component (IRazorInnerJS<DropdownList<T>> imports it from this path): its menu closes as
// the Dropdown component's does.
export { hideMenu } from "../../js/_compiled/FormControls/Dropdown/Dropdown.js";
