/*
 * A generic editor that builds a list of name/value entries, where each name is a member of the
 * enum T. The user picks a member and types a value, and Add appends a new
 * TransportRulePropertyParameter whose Name is the member's ToString text. A table below lists the
 * entries and lets rows be ticked, and Delete drops the ticked rows and reloads the table. Items
 * seeds the list only during initialization. The parent reads the final list by calling
 * GetParameters on a reference to this component, since no change callback is raised.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Dto.Organizations.ExchangeServer.TransportRules;
using TalleRex.Core.WebPortal.Shared.Helpers;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeServer.TransportRules;

public class AttributesEditor<T> : ComponentBase where T : struct, Enum
{
    /// <summary>
    /// Null means no member is chosen; it is reset to null after each successful add.
    /// </summary>
    private T? _selectedProperty;
    /// <summary>
    /// Null until the user types; the Add button stays disabled while it is null or empty.
    /// </summary>
    private string? _selectedValue;
    /// <summary>
    /// Set by the reference capture when the table renders, which only happens once at least one
    /// entry exists.
    /// </summary>
    private SimpleTable<TransportRulePropertyParameter>? _table;
    /// <summary>
    /// Working list of entries. Each add or remove assigns a new array instead of changing the old
    /// one, so the array first passed in as Items is never modified.
    /// </summary>
    private TransportRulePropertyParameter[] _selectedItems = [];
    /// <summary>
    /// Rows currently ticked in the table, exactly as last reported by its OnSelectedChanged
    /// callback.
    /// </summary>
    private TransportRulePropertyParameter[] _selection = [];

    [Parameter]
    [EditorRequired]
    public TransportRulePropertyParameter[]? Items { get; set; }

    protected override void OnInitialized()
    {
        // OnInitialized runs once per component instance, so later changes to Items from the
        // parent are not picked up; a null Items starts an empty list.
        _selectedItems = Items ?? [];
        base.OnInitialized();
    }
    

    private void AddSelection()
    {
        // Both parts are required, and a click with no member chosen does nothing. An empty string
        // passes this check, but the button is disabled in that case.
        if (!_selectedProperty.HasValue || _selectedValue == null) { return; }

        // For example, member Foo with value "x" yields Name "Foo", Value "x". Duplicate names and
        // values are appended without any check.
        _selectedItems = [.. _selectedItems, new TransportRulePropertyParameter { Name = _selectedProperty.Value.ToString(), Value = _selectedValue }];
        // Resetting to an empty string rather than null also keeps the Add button disabled until
        // new text is typed.
        _selectedValue = string.Empty;
        _selectedProperty = default;
    }

    private void OnTableSelectionChanged(TransportRulePropertyParameter[] selection) => _selection = selection;

    /// <summary>
    /// Returns the working array itself, reflecting every add and remove made so far.
    /// </summary>
    public TransportRulePropertyParameter[] GetParameters() => _selectedItems;

    private async Task RemoveSelection()
    {
        // Matches by row, so only the selected entries are removed, even when other entries share
        // the same property name. The selection is not cleared here.
        _selectedItems = [.. _selectedItems.Where(i => Array.TrueForAll(_selection, s => !ReferenceEquals(s, i)))];
        // The Delete button is only rendered inside the table block, so the table reference is set
        // whenever this runs. The reload calls the Data delegate again and so shows the shortened
        // list. If every row was removed, the next render drops the table block entirely.
        await _table!.Reload(false);
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<FormGroup>(0);
        builder.AddComponentParameter(1, "Class", "mb-3");
        builder.AddAttribute(2, "ChildContent", (RenderFragment)(groupBuilder =>
        {
            groupBuilder.OpenComponent<EditorWithLabel>(3);
            groupBuilder.AddComponentParameter(4, "Label", LocalizationHelper.Localize(this, "Label.Property", null));
            groupBuilder.AddAttribute(5, "ChildContent", (RenderFragment)(propertyBuilder =>
            {
                propertyBuilder.OpenComponent<FormGroup>(6);
                propertyBuilder.AddComponentParameter(7, "Class", "mb-0");
                propertyBuilder.AddAttribute(8, "ChildContent", (RenderFragment)(dropdownBuilder =>
                {
                    dropdownBuilder.OpenComponent<DropdownEnum<T>>(9);
                    dropdownBuilder.AddComponentParameter(10, "Class", "mb-3");
                    dropdownBuilder.AddComponentParameter(11, "DefaultLabel", LocalizationHelper.Localize(this, "Item.Default", null));
                    dropdownBuilder.AddComponentParameter(12, "Value", _selectedProperty);
                    dropdownBuilder.AddComponentParameter(13, "ValueChanged",
                        EventCallback.Factory.Create<T?>(this, value => _selectedProperty = value));
                    dropdownBuilder.CloseComponent();
                }));
                propertyBuilder.CloseComponent();
            }));
            groupBuilder.CloseComponent();
            groupBuilder.AddMarkupContent(14, "\r\n    ");
            groupBuilder.OpenComponent<EditorWithLabel>(15);
            groupBuilder.AddComponentParameter(16, "Label", LocalizationHelper.Localize(this, "Label.Value", null));
            groupBuilder.AddAttribute(17, "ChildContent", (RenderFragment)(valueBuilder =>
            {
                valueBuilder.OpenComponent<TextInput<string>>(18);
                valueBuilder.AddComponentParameter(19, "Value", _selectedValue);
                valueBuilder.AddComponentParameter(20, "ValueChanged",
                    EventCallback.Factory.Create<string>(this, value => _selectedValue = value));
                valueBuilder.CloseComponent();
            }));
            groupBuilder.CloseComponent();
            groupBuilder.AddMarkupContent(21, "\r\n    ");
            groupBuilder.OpenComponent<Button>(22);
            groupBuilder.AddComponentParameter(23, "Style", ButtonStyle.Primary);
            // Only the value is checked here; a missing property is handled by the guard in
            // AddSelection.
            groupBuilder.AddComponentParameter(24, "Disabled", string.IsNullOrEmpty(_selectedValue));
            groupBuilder.AddComponentParameter(25, "OnClick", EventCallback.Factory.Create(this, AddSelection));
            groupBuilder.AddComponentParameter(26, "IconClass", "fas fa-plus");
            groupBuilder.AddAttribute(27, "ChildContent", (RenderFragment)(buttonBuilder =>
                buttonBuilder.AddContent(28, LocalizationHelper.Localize(this, "Button.Add", null))));
            groupBuilder.CloseComponent();
        }));
        builder.CloseComponent();

        // Hides the table and the Delete button while the list is empty, which is also why the
        // table reference is null before the first add.
        if (_selectedItems.Any())
        {
            builder.OpenComponent<FormGroup>(29);
            builder.AddAttribute(30, "ChildContent", (RenderFragment)(tableBuilder =>
            {
                tableBuilder.OpenComponent<SimpleTable<TransportRulePropertyParameter>>(31);
                // Each call hands the table a fresh copy of the current entries, so the table
                // never holds the working array.
                tableBuilder.AddComponentParameter(32, "Data", new Func<Task<TransportRulePropertyParameter[]>>(() => Task.FromResult(_selectedItems.ToArray())));
                tableBuilder.AddComponentParameter(33, "ShowColumnVisibility", false);
                tableBuilder.AddComponentParameter(34, "ShowInPanel", false);
                tableBuilder.AddComponentParameter(35, "ShowPager", false);
                tableBuilder.AddComponentParameter(36, "ShowPageSize", false);
                tableBuilder.AddComponentParameter(37, "Selectable", true);
                tableBuilder.AddComponentParameter(38, "OnSelectedChanged",
                    EventCallback.Factory.Create<TransportRulePropertyParameter[]>(this, OnTableSelectionChanged));
                tableBuilder.AddAttribute(39, "Columns", (RenderFragment)(columnsBuilder =>
                {
                    columnsBuilder.OpenComponent<SimpleColumn<TransportRulePropertyParameter>>(40);
                    columnsBuilder.AddComponentParameter(41, "Title", LocalizationHelper.Localize(this, "Column.Name", null));
                    // Cells show Name and Value as stored; Name is the enum member's ToString
                    // text.
                    columnsBuilder.AddAttribute(42, "ChildContent", (RenderFragment<TransportRulePropertyParameter>)(context => cellBuilder =>
                        cellBuilder.AddContent(43, context.Name)));
                    columnsBuilder.CloseComponent();
                    columnsBuilder.AddMarkupContent(44, "\r\n                ");
                    columnsBuilder.OpenComponent<SimpleColumn<TransportRulePropertyParameter>>(45);
                    columnsBuilder.AddComponentParameter(46, "Title", LocalizationHelper.Localize(this, "Column.Value", null));
                    columnsBuilder.AddAttribute(47, "ChildContent", (RenderFragment<TransportRulePropertyParameter>)(context => cellBuilder =>
                        cellBuilder.AddContent(48, context.Value)));
                    columnsBuilder.CloseComponent();
                }));
                // Captures the table instance so RemoveSelection can ask it to reload.
                tableBuilder.AddComponentReferenceCapture(49, value => _table = (SimpleTable<TransportRulePropertyParameter>)value);
                tableBuilder.CloseComponent();
                tableBuilder.AddMarkupContent(50, "\r\n        ");
                tableBuilder.OpenComponent<Button>(51);
                tableBuilder.AddComponentParameter(52, "Style", ButtonStyle.Danger);
                // Enabled as soon as the table reports at least one ticked row.
                tableBuilder.AddComponentParameter(53, "Disabled", !_selection.Any());
                tableBuilder.AddComponentParameter(54, "OnClick", EventCallback.Factory.Create(this, RemoveSelection));
                tableBuilder.AddComponentParameter(55, "IconClass", "far fa-trash-alt");
                tableBuilder.AddAttribute(56, "ChildContent", (RenderFragment)(buttonBuilder =>
                    buttonBuilder.AddContent(57, LocalizationHelper.Localize(this, "Button.Delete", null))));
                tableBuilder.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
