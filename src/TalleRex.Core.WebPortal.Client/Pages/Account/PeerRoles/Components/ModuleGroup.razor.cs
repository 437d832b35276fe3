/*
 * Renders a collapsible panel holding a table of module permission checkboxes plus "select all"
 * buttons, and writes every change straight into the `PeerRoleModuleModelUi` items of `Modules`
 * before raising `ModulesChanged` with the same list. `IsOneColumn` picks between a Name/Access
 * table that edits only `AllowView` and a Name/View/Edit/Create/Delete table. Each item's
 * `PermType` decides which permission columns it gets a checkbox in, and the select-all handlers
 * and `UpdateSelectionState` apply the same rules. The five `_selectAll*` flags are shared state:
 * they are recomputed from the items on every parameter set and after every change, and they drive
 * each button's label, its CSS class and the direction of its next toggle.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Dto.Users;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Account.PeerRoles.Components;

public class ModuleGroup : ComponentBase
{
    /// <summary>
    /// Added as a valueless attribute to every hand-built element, matching the scope attribute
    /// Blazor CSS isolation puts on markup from .razor files, so the component's isolated styles
    /// still match elements built in C#.
    /// </summary>
    private const string ScopeAttribute = "b-b7dh6e6hyp";

    [Parameter]
    public string Title { get; set; }

    [Parameter]
    public bool IsOneColumn { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    /// <summary>
    /// Edited in place: checkbox and select-all handlers set the `Allow*` properties of these same
    /// item objects, so the parent's list changes before `ModulesChanged` fires.
    /// </summary>
    [Parameter]
    public List<PeerRoleModuleModelUi> Modules { get; set; }

    /// <summary>
    /// Raised with the same `Modules` instance after every user change, which suits two-way binding
    /// of `Modules`.
    /// </summary>
    [Parameter]
    public EventCallback<List<PeerRoleModuleModelUi>> ModulesChanged { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "peer-role-module-group");
        builder.AddAttribute(2, ScopeAttribute);
        builder.OpenComponent<CollapsedPanel>(3);
        builder.AddComponentParameter(4, "ThinLayout", false);
        builder.AddComponentParameter(5, "Bordered", false);
        builder.AddComponentParameter(6, "BodyClass", "peer-role-module-body");
        // The header fragment reads `Title` when the panel renders it, so a new `Title` parameter
        // shows on the next render.
        builder.AddAttribute(7, "Header", (RenderFragment)(header => header.AddContent(0, Title)));
        builder.AddAttribute(8, "Body", (RenderFragment)BuildBody);
        builder.CloseComponent();
        builder.CloseElement();
    }

    private void BuildBody(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "peer-role-permissions-scroll");
        builder.AddAttribute(2, ScopeAttribute);

        // The two branches use different region sequence numbers (3 and 4), so switching
        // `IsOneColumn` is diffed as replacing one table with the other rather than patching it.
        if (IsOneColumn)
        {
            // Regions give each helper its own sequence-number space, which lets every helper
            // start at 0 without clashing with the caller's numbers.
            builder.OpenRegion(3);
            BuildSingleColumnTable(builder);
            builder.CloseRegion();
        }
        else
        {
            builder.OpenRegion(4);
            BuildPermissionsTable(builder);
            builder.CloseRegion();
        }

        builder.CloseElement();
    }

    private void BuildSingleColumnTable(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "table");
        builder.AddAttribute(1, "class", "peer-role-permissions-table peer-role-permissions-table-single");
        builder.AddAttribute(2, ScopeAttribute);
        builder.OpenElement(3, "thead");
        builder.AddAttribute(4, ScopeAttribute);

        // When `Disabled` is set, the select-all row is left out entirely, while the checkboxes
        // still render with `Disabled` passed through.
        if (!Disabled)
        {
            builder.OpenElement(5, "tr");
            builder.AddAttribute(6, "class", "peer-role-permissions-actions");
            builder.AddAttribute(7, ScopeAttribute);
            builder.OpenElement(8, "th");
            builder.AddAttribute(9, "colspan", "2");
            builder.AddAttribute(10, ScopeAttribute);
            builder.OpenRegion(11);
            // The single-column table reuses the overall `_selectAll` flag and `SelectAll`, which
            // in this mode only touch `AllowView`.
            BuildSelectAllButton(builder, _selectAll, SelectAll);
            builder.CloseRegion();
            builder.CloseElement();
            builder.CloseElement();
        }

        builder.OpenElement(12, "tr");
        builder.AddAttribute(13, ScopeAttribute);
        builder.OpenRegion(14);
        BuildHeaderCell(builder, "Name");
        builder.CloseRegion();
        builder.OpenRegion(15);
        BuildHeaderCell(builder, "Access");
        builder.CloseRegion();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(16, "tbody");
        builder.AddAttribute(17, ScopeAttribute);

        if (Modules != null)
        {
            foreach (var item in Modules)
            {
                builder.OpenElement(18, "tr");
                builder.AddAttribute(19, ScopeAttribute);
                builder.OpenElement(20, "td");
                builder.AddAttribute(21, ScopeAttribute);
                builder.AddContent(22, item.DisplayName);
                builder.CloseElement();
                builder.OpenElement(23, "td");
                builder.AddAttribute(24, ScopeAttribute);

                // `PublicAccess` items get an empty Access cell, matching the View rule used in
                // the two-column table and in the select-all handlers.
                if (item.PermType != PeerPermTypeUi.PublicAccess)
                {
                    builder.OpenRegion(25);
                    // The lambda reads `item.AllowView` when the callback runs, not when the row
                    // is rendered.
                    BuildCheckBox(builder, null, item.AllowView, value => item.AllowView = value, () => SelectAllowViewValue(item.AllowView, item));
                    builder.CloseRegion();
                }

                builder.CloseElement();
                builder.CloseElement();
            }
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildPermissionsTable(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "table");
        builder.AddAttribute(1, "class", "peer-role-permissions-table");
        builder.AddAttribute(2, ScopeAttribute);
        builder.OpenElement(3, "thead");
        builder.AddAttribute(4, ScopeAttribute);

        // The action row's cells line up with the header columns below: overall select-all over
        // Name, then one toggle each for View, Edit, Create and Delete.
        if (!Disabled)
        {
            builder.OpenElement(5, "tr");
            builder.AddAttribute(6, "class", "peer-role-permissions-actions");
            builder.AddAttribute(7, ScopeAttribute);
            builder.OpenRegion(8);
            BuildSelectAllHeaderCell(builder, null, _selectAll, SelectAll);
            builder.CloseRegion();
            builder.OpenRegion(9);
            BuildSelectAllHeaderCell(builder, "peer-role-select-column", _selectAllView, SelectAllView);
            builder.CloseRegion();
            builder.OpenRegion(10);
            BuildSelectAllHeaderCell(builder, "peer-role-select-column", _selectAllEdit, SelectAllEdit);
            builder.CloseRegion();
            builder.OpenRegion(11);
            BuildSelectAllHeaderCell(builder, "peer-role-select-column", _selectAllCreate, SelectAllCreate);
            builder.CloseRegion();
            builder.OpenRegion(12);
            BuildSelectAllHeaderCell(builder, "peer-role-select-column", _selectAllDelete, SelectAllDelete);
            builder.CloseRegion();
            builder.CloseElement();
        }

        builder.OpenElement(13, "tr");
        builder.AddAttribute(14, ScopeAttribute);
        builder.OpenRegion(15);
        BuildHeaderCell(builder, "Name");
        builder.CloseRegion();
        builder.OpenRegion(16);
        BuildHeaderCell(builder, "View");
        builder.CloseRegion();
        builder.OpenRegion(17);
        BuildHeaderCell(builder, "Edit");
        builder.CloseRegion();
        builder.OpenRegion(18);
        BuildHeaderCell(builder, "Create");
        builder.CloseRegion();
        builder.OpenRegion(19);
        BuildHeaderCell(builder, "Delete");
        builder.CloseRegion();
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(20, "tbody");
        builder.AddAttribute(21, ScopeAttribute);

        if (Modules != null)
        {
            foreach (var item in Modules)
            {
                builder.OpenElement(22, "tr");
                builder.AddAttribute(23, ScopeAttribute);
                builder.OpenElement(24, "td");
                builder.AddAttribute(25, "class", "peer-role-perm-name");
                builder.AddAttribute(26, ScopeAttribute);
                builder.AddContent(27, item.DisplayName);
                builder.CloseElement();

                // View is offered to every `PermType` except `PublicAccess`, and changing it goes
                // through `SelectAllowViewValue` so that `Read` items can cascade.
                builder.OpenRegion(28);
                BuildPermissionCell(builder,
                    item.PermType != PeerPermTypeUi.PublicAccess,
                    "View", item.AllowView, value => item.AllowView = value,
                    () => SelectAllowViewValue(item.AllowView, item));
                builder.CloseRegion();

                // Edit is offered to every type except `Read` and `PublicAccess`.
                builder.OpenRegion(29);
                BuildPermissionCell(builder,
                    item.PermType != PeerPermTypeUi.Read && item.PermType != PeerPermTypeUi.PublicAccess,
                    "Edit", item.AllowEdit, value => item.AllowEdit = value,
                    SelectValue);
                builder.CloseRegion();

                // Create is offered only to `Full` and `PublicAccess`, so a `PublicAccess` row
                // shows a Create checkbox but no View or Edit checkbox.
                builder.OpenRegion(30);
                BuildPermissionCell(builder,
                    item.PermType == PeerPermTypeUi.Full || item.PermType == PeerPermTypeUi.PublicAccess,
                    "Create", item.AllowCreate, value => item.AllowCreate = value,
                    SelectValue);
                builder.CloseRegion();

                // Delete is offered only to `Full`, so a `Full` row is the one type that shows all
                // four checkboxes.
                builder.OpenRegion(31);
                BuildPermissionCell(builder,
                    item.PermType == PeerPermTypeUi.Full,
                    "Delete", item.AllowDelete, value => item.AllowDelete = value,
                    SelectValue);
                builder.CloseRegion();

                builder.CloseElement();
            }
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    private void BuildHeaderCell(RenderTreeBuilder builder, string labelKey)
    {
        builder.OpenElement(0, "th");
        builder.AddAttribute(1, "scope", "col");
        builder.AddAttribute(2, ScopeAttribute);
        // The column text comes from `LocalizationHelper` by key (for example "Name" or "View"),
        // not from the literal.
        builder.AddContent(3, LocalizationHelper.Localize<ModuleGroup>(this, labelKey));
        builder.CloseElement();
    }

    private void BuildSelectAllHeaderCell(RenderTreeBuilder builder, string cssClass, bool isSelected, Func<Task> onClick)
    {
        builder.OpenElement(0, "th");

        // Only the Name column's action cell passes null, so it gets no class attribute, while the
        // four permission columns get `peer-role-select-column`.
        if (cssClass != null)
        {
            builder.AddAttribute(1, "class", cssClass);
        }

        builder.AddAttribute(2, ScopeAttribute);
        builder.OpenRegion(3);
        BuildSelectAllButton(builder, isSelected, onClick);
        builder.CloseRegion();
        builder.CloseElement();
    }

    /// <summary>
    /// One link-style button serves every select-all control; `isSelected` picks both its CSS class
    /// and whether it reads "ClearAll" or "SelectAll".
    /// </summary>
    private void BuildSelectAllButton(RenderTreeBuilder builder, bool isSelected, Func<Task> onClick)
    {
        builder.OpenComponent<Button>(0);
        builder.AddComponentParameter(1, "Type", ButtonType.Button);
        builder.AddComponentParameter(2, "Style", ButtonStyle.Link);
        builder.AddComponentParameter(3, "Class", GetSelectAllClass(isSelected));
        // Creating the callback with this component as receiver makes Blazor re-render this
        // component after the handler finishes, so the new labels appear.
        builder.AddComponentParameter(4, "OnClick", EventCallback.Factory.Create(this, onClick));
        builder.AddAttribute(5, "ChildContent", (RenderFragment)(content => content.AddContent(0, GetSelectAllLabel(isSelected))));
        builder.CloseComponent();
    }

    /// <summary>
    /// When `isAvailable` is false, the `td` is still rendered empty so the row keeps one cell per
    /// column.
    /// </summary>
    private void BuildPermissionCell(RenderTreeBuilder builder, bool isAvailable, string labelKey, bool isChecked, Action<bool> setValue, Func<Task> onChanged)
    {
        builder.OpenElement(0, "td");
        builder.AddAttribute(1, "class", "peer-role-perm-cell");
        builder.AddAttribute(2, ScopeAttribute);

        if (isAvailable)
        {
            builder.OpenRegion(3);
            BuildCheckBox(builder, LocalizationHelper.Localize<ModuleGroup>(this, labelKey), isChecked, setValue, onChanged);
            builder.CloseRegion();
        }

        builder.CloseElement();
    }

    /// <summary>
    /// `setValue` is bound to `CheckedChanged` to store the new value on the item, and `onChanged`
    /// is bound to `OnChanged` to recompute the flags and notify the parent.
    /// </summary>
    private void BuildCheckBox(RenderTreeBuilder builder, string label, bool isChecked, Action<bool> setValue, Func<Task> onChanged)
    {
        builder.OpenComponent<CheckBox>(0);
        builder.AddComponentParameter(1, "OnChanged", EventCallback.Factory.Create<bool>(this, onChanged));

        // The single-column table passes a null label, so its checkboxes get neither `Label` nor
        // `LabelClass`.
        if (label != null)
        {
            builder.AddComponentParameter(2, "Label", label);
            builder.AddComponentParameter(3, "LabelClass", "peer-role-perm-label");
        }

        builder.AddComponentParameter(4, "Disabled", Disabled);
        builder.AddComponentParameter(5, "Checked", isChecked);
        builder.AddComponentParameter(6, "CheckedChanged", EventCallback.Factory.Create<bool>(this, setValue));
        builder.CloseComponent();
    }

    private static string GetSelectAllClass(bool isSelected)
    {
        return isSelected ? "peer-role-select-all is-selected" : "peer-role-select-all";
    }

    private string GetSelectAllLabel(bool isSelected)
    {
        return LocalizationHelper.Localize<ModuleGroup>(this, isSelected ? "ClearAll" : "SelectAll");
    }

    /// <summary>
    /// Recomputing here means the button labels always reflect the data the parent just passed in,
    /// including a brand-new list.
    /// </summary>
    protected override void OnParametersSet()
    {
        UpdateSelectionState();
        base.OnParametersSet();
    }

    /// <summary>
    /// Each flag is true only when every applicable item has that permission set. Toggles flip the
    /// flag, so a click clears the column when the flag is true and fills it otherwise.
    /// </summary>
    private bool _selectAll;
    private bool _selectAllView;
    private bool _selectAllEdit;
    private bool _selectAllCreate;
    private bool _selectAllDelete;

    /// <summary>
    /// Applies the same `PermType` rules as the visible columns. In one-column mode only
    /// `AllowView` changes, so Edit, Create and Delete are left as they are.
    /// </summary>
    private async Task SelectAll()
    {
        _selectAll = !_selectAll;
        _selectAllView = _selectAll;
        _selectAllEdit = _selectAll;
        _selectAllCreate = _selectAll;
        _selectAllDelete = _selectAll;

        if (Modules != null)
        {
            foreach (var item in Modules)
            {
                if (item.PermType != PeerPermTypeUi.PublicAccess)
                {
                    item.AllowView = _selectAll;
                }

                // For example, with a Read item and a Full item in two-column mode and
                // `_selectAll` turning true: both get View, only Full gets Edit and Delete, and
                // only Full gets Create.
                if (!IsOneColumn && item.PermType != PeerPermTypeUi.Read && item.PermType != PeerPermTypeUi.PublicAccess)
                {
                    item.AllowEdit = _selectAll;
                }

                if (!IsOneColumn && (item.PermType == PeerPermTypeUi.Full || item.PermType == PeerPermTypeUi.PublicAccess))
                {
                    item.AllowCreate = _selectAll;
                }

                if (!IsOneColumn && item.PermType == PeerPermTypeUi.Full)
                {
                    item.AllowDelete = _selectAll;
                }
            }
        }

        // The flags set above are overwritten from the actual item values, so a column with no
        // applicable items goes back to false even right after a select-all click.
        UpdateSelectionState();
        await ModulesChanged.InvokeAsync(Modules);
    }
    /// <summary>
    /// Touches only `Full` items. If there are none, the flag flips but `UpdateSelectionState` sets
    /// it back to false, so the button keeps reading "SelectAll".
    /// </summary>
    private async Task SelectAllDelete()
    {
        _selectAllDelete = !_selectAllDelete;

        if (Modules != null)
        {
            foreach (var item in Modules)
            {
                if (item.PermType == PeerPermTypeUi.Full)
                {
                    item.AllowDelete = _selectAllDelete;
                }
            }
        }

        UpdateSelectionState();
        await ModulesChanged.InvokeAsync(Modules);
    }
    /// <summary>
    /// For example, with three viewable items of which two are checked, the flag is false, so one
    /// click checks all three and the next clears them. Unlike a single View checkbox, this does
    /// not cascade to `Read` items' hidden permissions.
    /// </summary>
    private async Task SelectAllView()
    {
        _selectAllView = !_selectAllView;

        if (Modules != null)
        {
            foreach (var item in Modules)
            {
                if (item.PermType != PeerPermTypeUi.PublicAccess)
                {
                    item.AllowView = _selectAllView;
                }
            }
        }

        UpdateSelectionState();
        await ModulesChanged.InvokeAsync(Modules);
    }

    /// <summary>
    /// Skips `Read` and `PublicAccess` items, the same items that have no Edit checkbox.
    /// </summary>
    private async Task SelectAllEdit()
    {
        _selectAllEdit = !_selectAllEdit;

        if (Modules != null)
        {
            foreach (var item in Modules)
            {
                if (item.PermType != PeerPermTypeUi.Read && item.PermType != PeerPermTypeUi.PublicAccess)
                {
                    item.AllowEdit = _selectAllEdit;
                }
            }
        }

        UpdateSelectionState();
        await ModulesChanged.InvokeAsync(Modules);
    }

    /// <summary>
    /// Sets `AllowCreate` only on `Full` and `PublicAccess` items, the two types that show a Create
    /// checkbox.
    /// </summary>
    private async Task SelectAllCreate()
    {
        _selectAllCreate = !_selectAllCreate;

        if (Modules != null)
        {
            foreach (var item in Modules)
            {
                if (item.PermType == PeerPermTypeUi.Full || item.PermType == PeerPermTypeUi.PublicAccess)
                {
                    item.AllowCreate = _selectAllCreate;
                }
            }
        }

        UpdateSelectionState();
        await ModulesChanged.InvokeAsync(Modules);
    }

    /// <summary>
    /// Runs after a single checkbox change: the item already carries its new value, so this only
    /// refreshes the flags and notifies the parent.
    /// </summary>
    private async Task SelectValue()
    {
        UpdateSelectionState();
        await ModulesChanged.InvokeAsync(Modules);
    }

    private void UpdateSelectionState()
    {
        _selectAllView = AreAllSelected(
            item => item.PermType != PeerPermTypeUi.PublicAccess,
            item => item.AllowView);
        _selectAllEdit = AreAllSelected(
            item => item.PermType != PeerPermTypeUi.Read && item.PermType != PeerPermTypeUi.PublicAccess,
            item => item.AllowEdit);
        _selectAllCreate = AreAllSelected(
            item => item.PermType == PeerPermTypeUi.Full || item.PermType == PeerPermTypeUi.PublicAccess,
            item => item.AllowCreate);
        _selectAllDelete = AreAllSelected(
            item => item.PermType == PeerPermTypeUi.Full,
            item => item.AllowDelete);
        // In one-column mode the overall button depends only on View, since that is the only
        // column it edits.
        _selectAll = IsOneColumn ? _selectAllView : AreAllAvailablePermissionsSelected();
    }

    /// <summary>
    /// For each item, every clause holds if that permission does not apply to its `PermType` or is
    /// set. A `Read` item with `AllowView` true therefore passes, because the Edit, Create and
    /// Delete clauses are all satisfied by its type.
    /// </summary>
    private bool AreAllAvailablePermissionsSelected()
    {
        // An empty or null list counts as not selected, so the overall button reads "SelectAll"
        // with nothing to select.
        if (Modules == null || Modules.Count == 0)
        {
            return false;
        }

        // The Create clause parses as (not `Full` and not `PublicAccess`) or `AllowCreate`,
        // because `&&` binds tighter than `||`.
        return Modules.All(item =>
            (item.PermType == PeerPermTypeUi.PublicAccess || item.AllowView) &&
            (item.PermType == PeerPermTypeUi.Read || item.PermType == PeerPermTypeUi.PublicAccess || item.AllowEdit) &&
            (item.PermType != PeerPermTypeUi.Full && item.PermType != PeerPermTypeUi.PublicAccess || item.AllowCreate) &&
            (item.PermType != PeerPermTypeUi.Full || item.AllowDelete));
    }

    /// <summary>
    /// Filters `Modules` to the items the column applies to, then requires all of them to be set.
    /// No list, or no applicable items, gives false rather than the vacuous true of `All`.
    /// </summary>
    private bool AreAllSelected(Func<PeerRoleModuleModelUi, bool> isApplicable, Func<PeerRoleModuleModelUi, bool> isSelected)
    {
        var applicableItems = Modules?.Where(isApplicable).ToArray();
        return applicableItems != null && applicableItems.Length > 0 && applicableItems.All(isSelected);
    }

    /// <summary>
    /// For `Read` items, Edit, Create and Delete are forced to match View even though no checkbox
    /// for them is shown. Unchecking View therefore also clears them, and checking it sets them.
    /// </summary>
    private async Task SelectAllowViewValue(bool allowViewValue, PeerRoleModuleModelUi item)
    {
        if (item.PermType == PeerPermTypeUi.Read)
        {
            item.AllowEdit = allowViewValue;
            item.AllowCreate = allowViewValue;
            item.AllowDelete = allowViewValue;
        }

        await SelectValue();
    }
}
