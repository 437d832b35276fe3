/*
 * Renders a button-triggered popup list for picking one value or several, from flat items or from
 * groups, with optional search, bulk select and clear, typed custom string values, tags and an
 * apply and cancel footer. BuildRenderTree and its Render helpers build the markup by hand from
 * the current fields. Click and key handlers change those fields and, when a choice is committed,
 * raise the change callbacks before the automatic re-render. With ShowFooter set, choices go into
 * a pending copy seeded when the popup opens, and they reach SelectedValue or SelectedValues only
 * through ApplyAction; otherwise each choice is committed at once. OnAfterRenderAsync wires a
 * JavaScript click-outside handle on first render and asks CommonJS to lay out the popup and tags,
 * and DisposeAsync releases that handle.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;

namespace TalleRex.Core.WebPortal.Components.FormControls.Dropdown;

/// <summary>
/// Dropdown selector component with search functionality for single and multi-select scenarios.
/// </summary>
public class DropdownSelector<TValue> : EditorComponentBase, IAsyncDisposable
{
    // Private fields
    private bool _isOpen;
    /// <summary>
    /// Adds the dropdown-up class in GetRootCssClass; ToggleDropdown resets it to false each time
    /// the popup opens or closes.
    /// </summary>
    private bool _dropUp;
    private bool _alignRight;
    /// <summary>
    /// Set when ToggleDropdown opens the popup and cleared just before the position call in
    /// OnAfterRenderAsync, so the JavaScript adjustment runs once per opening rather than after
    /// every render.
    /// </summary>
    private bool _shouldAdjustPopupAfterRender;
    /// <summary>
    /// Captured on every render of the root div and passed to each CommonJS call, so those calls
    /// can only run after the first render.
    /// </summary>
    private ElementReference _dropdownRef;
    /// <summary>
    /// Created once on first render and handed to InitMenuClickOutside so JavaScript can reach
    /// OnClickOutside; it is disposed last in DisposeAsync.
    /// </summary>
    private DotNetObjectReference<DropdownSelector<TValue>> _dotNetRef;
    /// <summary>
    /// Handle returned by InitMenuClickOutside. It must get a dispose invocation and then be
    /// released. DisposeAsync does this, or OnAfterRenderAsync does it when disposal finished while
    /// setup was still pending.
    /// </summary>
    private IJSObjectReference _clickOutsideHandler;
    /// <summary>
    /// Set first thing in DisposeAsync, and also when a layout call throws ObjectDisposedException;
    /// every later JavaScript call is skipped once it is true.
    /// </summary>
    private bool _isDisposed;
    /// <summary>
    /// Working single value while ShowFooter is on. It is seeded from SelectedValue when the popup
    /// opens, changed by clicks, and copied back only by ApplyAction.
    /// </summary>
    private TValue _pendingValue;
    /// <summary>
    /// Flattened item list. Null means it must be rebuilt, and OnParametersSet nulls it so new
    /// Items or Groups are picked up.
    /// </summary>
    private IReadOnlyList<DropdownSelectorItem<TValue>> _cachedAllItems;
    /// <summary>
    /// Result of filtering AllItems by _cachedSearchTerm; it is rebuilt whenever SearchTerm differs
    /// from that term.
    /// </summary>
    private IReadOnlyList<DropdownSelectorItem<TValue>> _cachedFilteredItems;
    /// <summary>
    /// Groups filtered by the same term. It is cleared whenever the filtered items are rebuilt, so
    /// both caches always describe the same search.
    /// </summary>
    private IReadOnlyList<DropdownSelectorGroup<TValue>> _cachedFilteredGroups;
    private string _cachedSearchTerm = "";

    #region Properties

    /// <summary>
    /// The ID of the trigger button, used with a label's for attribute.
    /// </summary>
    [Parameter] public string Id { get; set; }

    /// <summary>
    /// Source of the JavaScript interop calls made from OnAfterRenderAsync.
    /// </summary>
    [Inject] private CommonJS CommonJs { get; set; }

    // Input-specific parameters
    [Parameter] public string Class { get; set; } = "";

    /// <summary>
    /// Extra CSS classes for an icon placed before the label. The icon is left out when this is
    /// null or empty, and it is not shown while IsLoading is true.
    /// </summary>
    [Parameter] public string LeadingIconClass { get; set; }
    /// <summary>
    /// Flat options, used only when Groups is empty; when Groups has entries, this list is ignored
    /// entirely.
    /// </summary>
    [Parameter] public IReadOnlyList<DropdownSelectorItem<TValue>> Items { get; set; } = [];
    [Parameter] public IReadOnlyList<DropdownSelectorGroup<TValue>> Groups { get; set; } = [];
    /// <summary>
    /// Committed single-select value, paired with SelectedValueChanged for two-way binding;
    /// OnItemSelected is raised right after with the same value.
    /// </summary>
    [Parameter] public TValue SelectedValue { get; set; }
    [Parameter] public EventCallback<TValue> SelectedValueChanged { get; set; }
    [Parameter] public EventCallback<TValue> OnItemSelected { get; set; }

    /// <summary>
    /// Switches every handler and label between SelectedValue and SelectedValues; each mode keeps
    /// its own pending state.
    /// </summary>
    [Parameter] public bool Multiple { get; set; }
    /// <summary>
    /// Committed multi-select values. Handlers never mutate this list; they replace it with a new
    /// one before raising SelectedValuesChanged and then OnItemsSelected.
    /// </summary>
    [Parameter] public IReadOnlyList<TValue> SelectedValues { get; set; } = [];
    [Parameter] public EventCallback<IReadOnlyList<TValue>> SelectedValuesChanged { get; set; }
    [Parameter] public EventCallback<IReadOnlyList<TValue>> OnItemsSelected { get; set; }

    /// <summary>
    /// Raised after a typed search term has been chosen as a value; it is only raised when TValue
    /// is string.
    /// </summary>
    [Parameter] public EventCallback<TValue> OnCustomValueAdded { get; set; }

    // New Parameters
    [Parameter] public bool ShowHeader { get; set; }
    [Parameter] public string HeaderText { get; set; } = "";
    /// <summary>
    /// Shows the search input. AllowCustomValues shows it as well, because the typed term is the
    /// custom value.
    /// </summary>
    [Parameter] public bool ShowSearch { get; set; }
    [Parameter] public string SearchPlaceholder { get; set; } = "Search...";
    /// <summary>
    /// Turns on pending mode. Choices collect in _pendingValue or _pendingValues and are committed
    /// only by the Apply button, while Cancel and Escape discard them.
    /// </summary>
    [Parameter] public bool ShowFooter { get; set; }
    [Parameter] public string CancelText { get; set; } = "Cancel";
    [Parameter] public string ApplyText { get; set; } = "Apply";
    [Parameter] public string ApplyingText { get; set; } = "Applying...";
    /// <summary>
    /// While true, toggling is ignored, outside clicks and Escape are ignored, clearing is refused,
    /// Cancel is hidden and ApplyAction leaves the popup open.
    /// </summary>
    [Parameter] public bool IsApplying { get; set; }
    [Parameter] public bool IsApplyDisabled { get; set; }
    [Parameter] public EventCallback OnCancel { get; set; }
    [Parameter] public EventCallback OnApply { get; set; }
    /// <summary>
    /// Lets the search term itself be picked as a value; the custom option and the label fallback
    /// apply only when TValue is string.
    /// </summary>
    [Parameter] public bool AllowCustomValues { get; set; }
    [Parameter] public string DefaultLabel { get; set; } = "";
    /// <summary>
    /// Composite format where {0} is the number of selected values, used when two or more are
    /// selected; with the default text, three values show as 3 selected.
    /// </summary>
    [Parameter] public string MultipleSelectedLabel { get; set; } = "{0} selected";
    /// <summary>
    /// Shown when a search leaves no matches and custom values are off.
    /// </summary>
    [Parameter] public string NoItemsText { get; set; } = "No items found";
    /// <summary>
    /// Shown when AllItems is empty, whatever the search term.
    /// </summary>
    [Parameter] public string EmptyItemsText { get; set; } = "No items available";
    /// <summary>
    /// Composite format for the custom-value option, where {0} is the raw search term; typing abc
    /// with the default text shows Use 'abc'.
    /// </summary>
    [Parameter] public string NewValueFormatText { get; set; } = "Use '{0}'";
    [Parameter] public bool Disabled { get; set; }

    /// <summary>
    /// Displays the dropdown as a loading placeholder that cannot be opened or interacted with.
    /// </summary>
    [Parameter] public bool IsLoading { get; set; }

    /// <summary>
    /// Passed to the Spinner as CustomLabel inside the trigger while IsLoading is true.
    /// </summary>
    [Parameter] public string LoadingText { get; set; } = "Loading...";

    // Additional parameters
    [Parameter] public bool AllowClear { get; set; }
    /// <summary>
    /// In multiple mode, shows selected values as removable tags instead of a text label;
    /// ShowTagsBelow moves them under the trigger.
    /// </summary>
    [Parameter] public bool ShowTags { get; set; } = true;
    /// <summary>
    /// Leaves out the check icon in each option and adds the no-checkmarks root class.
    /// </summary>
    [Parameter] public bool HideCheckmarks { get; set; }
    [Parameter] public bool ShowTagsBelow { get; set; }
    /// <summary>
    /// Shows Select all and Clear buttons, which act only on the items currently listed and
    /// enabled; it needs Multiple.
    /// </summary>
    [Parameter] public bool ShowSelectAll { get; set; }
    [Parameter] public string SelectAllText { get; set; } = "Select all";
    [Parameter] public string ClearListedText { get; set; } = "Clear";

    // Computed properties
    private IReadOnlyList<DropdownSelectorItem<TValue>> AllItems
    {
        // Built lazily. When there are groups, the items of every group are concatenated in group
        // order and Items is ignored; otherwise Items is used as given, or an empty list if it is
        // null.
        get
        {
            if (_cachedAllItems == null)
            {
                _cachedAllItems = Groups.Count > 0
                    ? Groups.SelectMany(g => g.Items).ToArray()
                    : Items ?? [];
            }
            return _cachedAllItems;
        }
    }

    /// <summary>
    /// Matches the whole SearchTerm, leading and trailing spaces included, as a case-insensitive
    /// substring of each Label. A null, empty or whitespace-only term returns AllItems itself. For
    /// items Apple, Grape and Pear with the term ap, Apple and Grape remain.
    /// </summary>
    private IReadOnlyList<DropdownSelectorItem<TValue>> FilteredItems
    {
        get
        {
            if (_cachedFilteredItems == null || _cachedSearchTerm != SearchTerm)
            {
                _cachedSearchTerm = SearchTerm;
                _cachedFilteredItems = !string.IsNullOrWhiteSpace(SearchTerm)
                    ? AllItems.Where(i => i.Label.Contains(SearchTerm, StringComparison.OrdinalIgnoreCase)).ToArray()
                    : AllItems;
                _cachedFilteredGroups = null; // Invalidate group cache
            }
            return _cachedFilteredItems;
        }
    }

    private IReadOnlyList<DropdownSelectorGroup<TValue>> FilteredGroups
    {
        get
        {
            // Reading FilteredItems first lets a changed SearchTerm clear _cachedFilteredGroups
            // before the null check below; without it, groups filtered by the previous term could
            // be returned.
            _ = FilteredItems; // Ensure filtered items are updated
            if (_cachedFilteredGroups == null)
            {
                // With a term, each group keeps only its matching items, and groups left empty are
                // dropped so no header renders without options. With no term, the original Groups
                // list is returned.
                _cachedFilteredGroups = !string.IsNullOrWhiteSpace(SearchTerm)
                    ? Groups.Select(g => new DropdownSelectorGroup<TValue>(
                        g.Text,
                        g.Items.Where(i => i.Label.Contains(SearchTerm, StringComparison.OrdinalIgnoreCase)).ToArray()
                    )).Where(g => g.Items.Count > 0).ToArray()
                    : Groups;
            }
            return _cachedFilteredGroups;
        }
    }

    /// <summary>
    /// Working multi-select list for pending mode. It is seeded as a copy of SelectedValues when
    /// the popup opens, so edits never touch the committed list.
    /// </summary>
    private List<TValue> _pendingValues = [];
    /// <summary>
    /// Bound to the search input. Each change invalidates the filter caches through the comparison
    /// in FilteredItems, and opening or closing the popup through CloseDropdown resets it to empty.
    /// </summary>
    private string SearchTerm { get; set; } = "";

    #endregion

    #region Rendering

    // Scope attribute shared with the component's isolated stylesheet
    private const string ScopeAttribute = "b-zez4ja5705";

    /// <summary>
    /// Markup is built by hand with fixed sequence numbers, one range per helper method, so the
    /// Blazor diff can match nodes between renders. A new node needs a constant number that is
    /// unique within its method, and loops may reuse the same numbers. The root div carries the
    /// Escape handler and the element reference used by the JavaScript calls.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", GetRootCssClass());
        builder.AddAttribute(2, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, OnRootKeyDown));
        builder.AddAttribute(3, ScopeAttribute);
        // Captured on each render so _dropdownRef always points at the current root element.
        builder.AddElementReferenceCapture(4, element => _dropdownRef = element);

        RenderTrigger(builder);

        // Tags below are rendered outside the trigger button, and RenderTagsBelow emits nothing
        // when no value is selected.
        if (Multiple && ShowTags && ShowTagsBelow)
            RenderTagsBelow(builder);

        // The popup is not rendered at all while closed or loading, so its options and search
        // input leave the DOM and only SearchTerm keeps the search state.
        if (_isOpen && !IsLoading)
            RenderPopup(builder);

        builder.CloseElement();
    }

    /// <summary>
    /// Adds a class for each active flag but keeps the separators for inactive ones. With no flags
    /// set and Class empty, the result is dropdown-selector followed only by spaces, which browsers
    /// ignore.
    /// </summary>
    private string GetRootCssClass() =>
        "dropdown-selector " + Class + " " + (Disabled ? "disabled" : "") + " " + (IsLoading ? "loading" : "") + " "
        + (Multiple ? "multiple" : "") + " " + (ShowTagsBelow ? "tags-below" : "") + " "
        + (HideCheckmarks ? "no-checkmarks" : "") + " " + (_dropUp ? "dropdown-up" : "") + " "
        + (_alignRight ? "align-right" : "");

    private void RenderTrigger(RenderTreeBuilder builder)
    {
        builder.OpenElement(10, "button");
        builder.AddAttribute(11, "type", "button");
        builder.AddAttribute(12, "id", Id);
        builder.AddAttribute(13, "class", "dropdown-selector-trigger");
        builder.AddAttribute(14, "aria-haspopup", "listbox");
        builder.AddAttribute(15, "aria-expanded", _isOpen && !IsLoading);
        builder.AddAttribute(16, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleDropdown));
        // Blazor omits the disabled attribute when the value is false, so the button is disabled
        // only when Disabled or IsLoading is true.
        builder.AddAttribute(17, "disabled", Disabled || IsLoading);
        builder.AddAttribute(18, ScopeAttribute);

        // While loading, the trigger shows only the Spinner, with no label, tags, clear control or
        // arrow.
        if (IsLoading)
        {
            builder.OpenElement(20, "span");
            builder.AddAttribute(21, "class", "dropdown-selector-loading-state");
            builder.AddAttribute(22, "role", "status");
            builder.AddAttribute(23, ScopeAttribute);
            builder.OpenComponent<Spinner>(24);
            builder.AddComponentParameter(25, "CustomLabel", LoadingText);
            builder.CloseComponent();
            builder.CloseElement();
        }
        else
        {
            if (!string.IsNullOrEmpty(LeadingIconClass))
            {
                builder.OpenElement(30, "i");
                builder.AddAttribute(31, "class", "dropdown-selector-leading-icon " + LeadingIconClass);
                builder.AddAttribute(32, ScopeAttribute);
                builder.CloseElement();
            }

            // Inline tags replace the label only in multiple mode with tags inside the trigger;
            // every other mode shows the text from GetSelectedLabel.
            if (Multiple && ShowTags && !ShowTagsBelow)
            {
                RenderInlineTags(builder);
            }
            else
            {
                builder.OpenElement(40, "span");
                // When tags sit below, the trigger text is styled as a placeholder even though it
                // may show a count or a label.
                builder.AddAttribute(41, "class", Multiple && ShowTagsBelow ? "dropdown-selector-placeholder" : "dropdown-selector-label");
                builder.AddAttribute(42, ScopeAttribute);
                builder.AddContent(43, GetSelectedLabel());
                builder.CloseElement();
            }

            // The clear control follows HasSelection, which counts a single value that matches no
            // item only when it is a non-empty custom string.
            if (AllowClear && HasSelection)
            {
                builder.OpenElement(44, "span");
                builder.AddAttribute(45, "class", "dropdown-selector-clear");
                // Stopping propagation keeps this click from also reaching the trigger button's
                // toggle handler.
                builder.AddEventStopPropagationAttribute(46, "onclick", true);
                builder.AddAttribute(47, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ClearSelection));
                builder.AddAttribute(48, ScopeAttribute);
                builder.AddContent(49, "×");
                builder.CloseElement();
            }

            builder.OpenElement(50, "i");
            builder.AddAttribute(51, "class", "brilalin-arrow-down " + (_isOpen ? "rotate-180" : ""));
            builder.AddAttribute(52, ScopeAttribute);
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    private void RenderInlineTags(RenderTreeBuilder builder)
    {
        // Resolved to a list once, so the count check and the loop see the same items.
        var selectedItems = GetSelectedItemsForDisplay().ToList();

        builder.OpenElement(60, "div");
        builder.AddAttribute(61, "class", "dropdown-selector-tags");
        builder.AddAttribute(62, ScopeAttribute);

        if (selectedItems.Count > 0)
        {
            foreach (var item in selectedItems)
                RenderTag(builder, item, insideTrigger: true);

            // This class always renders the overflow counter hidden with +0; in multiple mode,
            // OnAfterRenderAsync passes the root element to AdjustDropdownSelectorTags after every
            // render.
            builder.OpenElement(63, "span");
            builder.AddAttribute(64, "class", "dropdown-selector-tag-overflow");
            builder.AddAttribute(65, "style", "display:none");
            builder.AddAttribute(66, ScopeAttribute);
            builder.AddContent(67, "+0");
            builder.CloseElement();
        }
        else
        {
            builder.OpenElement(68, "span");
            builder.AddAttribute(69, "class", "dropdown-selector-placeholder");
            builder.AddAttribute(70, ScopeAttribute);
            builder.AddContent(71, DefaultLabel);
            builder.CloseElement();
        }

        builder.CloseElement();
    }

    private void RenderTagsBelow(RenderTreeBuilder builder)
    {
        var selectedItems = GetSelectedItemsForDisplay().ToList();
        if (selectedItems.Count == 0)
            return;

        builder.OpenElement(80, "div");
        builder.AddAttribute(81, "class", "dropdown-selector-selected-tags");
        builder.AddAttribute(82, ScopeAttribute);

        foreach (var item in selectedItems)
            RenderTag(builder, item, insideTrigger: false);

        builder.CloseElement();
    }

    private void RenderTag(RenderTreeBuilder builder, DropdownSelectorItem<TValue> item, bool insideTrigger)
    {
        builder.OpenElement(100, "span");
        builder.AddAttribute(101, "class", "dropdown-selector-tag");
        builder.AddAttribute(102, ScopeAttribute);

        builder.OpenElement(103, "span");
        builder.AddAttribute(104, "class", "dropdown-selector-tag-label");
        builder.AddAttribute(105, ScopeAttribute);
        builder.AddContent(106, item.Label);
        builder.CloseElement();

        builder.AddMarkupContent(107, "\n");

        builder.OpenElement(108, "button");
        builder.AddAttribute(109, "type", "button");
        builder.AddAttribute(110, "class", "dropdown-selector-tag-remove");
        // Tags inside the trigger stop the click from bubbling to the toggle. Tags below have no
        // such parent handler, so they get an accessible name instead.
        if (insideTrigger)
            builder.AddEventStopPropagationAttribute(111, "onclick", true);
        else
            builder.AddAttribute(112, "aria-label", "Remove " + item.Label);
        // The lambda captures this tag's item, so each remove button removes its own key.
        builder.AddAttribute(113, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => RemoveValue(item.Key)));
        builder.AddAttribute(114, ScopeAttribute);
        builder.AddContent(115, "×");
        builder.CloseElement();

        builder.CloseElement();
    }

    private void RenderPopup(RenderTreeBuilder builder)
    {
        builder.OpenElement(120, "div");
        builder.AddAttribute(121, "class", "dropdown-selector-popup");
        builder.AddAttribute(122, ScopeAttribute);

        if (ShowHeader)
        {
            builder.OpenElement(123, "div");
            builder.AddAttribute(124, "class", "dropdown-selector-header");
            builder.AddAttribute(125, ScopeAttribute);
            builder.AddContent(126, HeaderText);
            builder.CloseElement();
        }

        // The input is shown for custom values too, because typing into it is the only way to
        // enter one.
        if (ShowSearch || AllowCustomValues)
            RenderSearch(builder);

        // Bulk buttons appear only when at least one listed item can change, so the bulk actions
        // never run on an empty set.
        if (Multiple && ShowSelectAll && FilteredItems.Any(i => !i.Disabled))
            RenderBulkActions(builder);

        RenderList(builder);

        if (ShowFooter)
            RenderFooter(builder);

        builder.CloseElement();
    }

    private void RenderSearch(RenderTreeBuilder builder)
    {
        builder.OpenElement(130, "div");
        builder.AddAttribute(131, "class", "dropdown-selector-search");
        builder.AddAttribute(132, ScopeAttribute);

        builder.OpenElement(133, "div");
        builder.AddAttribute(134, "class", "dropdown-selector-search-wrapper");
        builder.AddAttribute(135, ScopeAttribute);

        builder.OpenElement(136, "input");
        builder.AddAttribute(137, "aria-label", SearchPlaceholder);
        builder.AddAttribute(138, "placeholder", SearchPlaceholder);
        builder.AddAttribute(139, "value", BindConverter.FormatValue(SearchTerm));
        // Writes SearchTerm on each input event; the render that follows recomputes FilteredItems,
        // because the term no longer equals the cached one.
        builder.AddAttribute(140, "oninput", EventCallback.Factory.CreateBinder(this, (string value) => SearchTerm = value, SearchTerm));
        // Tells the renderer that this binder updates the value attribute, which keeps the field's
        // text in step with SearchTerm.
        builder.SetUpdatesAttributeName("value");
        builder.AddAttribute(141, ScopeAttribute);
        builder.CloseElement();

        builder.OpenElement(142, "i");
        builder.AddAttribute(143, "class", "brilalin-search-loop");
        builder.AddAttribute(144, ScopeAttribute);
        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    private void RenderBulkActions(RenderTreeBuilder builder)
    {
        builder.OpenElement(150, "div");
        builder.AddAttribute(151, "class", "dropdown-selector-bulk");
        builder.AddAttribute(152, ScopeAttribute);

        builder.OpenElement(153, "button");
        builder.AddAttribute(154, "type", "button");
        builder.AddAttribute(155, "class", "dropdown-selector-bulk-action");
        // Select all adds only the listed enabled keys; values outside the current filter are
        // kept.
        builder.AddAttribute(156, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetListedSelection(true)));
        builder.AddAttribute(157, ScopeAttribute);
        builder.AddContent(158, SelectAllText);
        builder.CloseElement();

        builder.AddMarkupContent(159, "\n");

        builder.OpenElement(160, "button");
        builder.AddAttribute(161, "type", "button");
        builder.AddAttribute(162, "class", "dropdown-selector-bulk-action");
        builder.AddAttribute(163, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => SetListedSelection(false)));
        builder.AddAttribute(164, ScopeAttribute);
        builder.AddContent(165, ClearListedText);
        builder.CloseElement();

        builder.CloseElement();
    }

    private void RenderList(RenderTreeBuilder builder)
    {
        builder.OpenElement(170, "div");
        builder.AddAttribute(171, "class", "dropdown-selector-list");
        builder.AddAttribute(172, "role", "listbox");
        builder.AddAttribute(173, "aria-multiselectable", Multiple ? "true" : "false");
        builder.AddAttribute(174, ScopeAttribute);

        // The type check comes first, so SearchTerm is cast to TValue only when TValue is string.
        // The option is hidden once that exact term is already selected; IsSelected uses default
        // equality, which is case-sensitive for strings.
        if (AllowCustomValues && typeof(TValue) == typeof(string) && !string.IsNullOrWhiteSpace(SearchTerm) && !IsSelected((TValue)(object)SearchTerm))
            RenderCustomValueOption(builder);

        // The whole list is checked for emptiness before the filter, so an empty source always
        // shows EmptyItemsText even while a search is typed.
        if (AllItems.Count == 0)
        {
            builder.OpenElement(175, "div");
            builder.AddAttribute(176, "class", "dropdown-selector-empty");
            builder.AddAttribute(177, ScopeAttribute);
            builder.AddContent(178, EmptyItemsText);
            builder.CloseElement();
        }
        else if (FilteredItems.Count == 0)
        {
            // FilteredItems can only be empty here with a non-blank term, so with custom values
            // on, the custom option above is normally the only row and no message is shown.
            if (!AllowCustomValues)
            {
                builder.OpenElement(179, "div");
                builder.AddAttribute(180, "class", "dropdown-selector-no-items");
                builder.AddAttribute(181, ScopeAttribute);
                builder.AddContent(182, NoItemsText);
                builder.CloseElement();
            }
        }
        else if (Groups.Count > 0)
        {
            // Walks FilteredGroups, which has already dropped empty groups; a group whose Text is
            // null or empty renders its options without a header.
            foreach (var group in FilteredGroups)
            {
                if (!string.IsNullOrEmpty(group.Text))
                {
                    builder.OpenElement(183, "div");
                    builder.AddAttribute(184, "class", "dropdown-selector-group-header");
                    builder.AddAttribute(185, ScopeAttribute);
                    builder.AddContent(186, group.Text);
                    builder.CloseElement();
                }

                foreach (var item in group.Items)
                    RenderOption(builder, item);
            }
        }
        else
        {
            foreach (var item in FilteredItems)
                RenderOption(builder, item);
        }

        builder.CloseElement();
    }

    private void RenderCustomValueOption(RenderTreeBuilder builder)
    {
        builder.OpenElement(190, "div");
        builder.AddAttribute(191, "class", "dropdown-selector-option new-value");
        builder.AddAttribute(192, "role", "option");
        builder.AddAttribute(193, "tabindex", "0");
        builder.AddAttribute(194, "aria-selected", "false");
        // SearchTerm is read when the handler runs, so the value picked is the term at the time of
        // the click or key press.
        builder.AddAttribute(195, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnCustomValueClicked(SearchTerm)));
        builder.AddAttribute(196, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, eventArgs => OnCustomValueKeyDown(eventArgs, SearchTerm)));
        builder.AddAttribute(197, ScopeAttribute);

        builder.OpenElement(198, "i");
        builder.AddAttribute(199, "class", "brilalin-plus");
        builder.AddAttribute(200, ScopeAttribute);
        builder.CloseElement();

        builder.AddMarkupContent(201, "\n");

        builder.OpenElement(202, "span");
        builder.AddAttribute(203, "class", "dropdown-selector-option-label");
        builder.AddAttribute(204, ScopeAttribute);
        builder.AddContent(205, string.Format(NewValueFormatText, SearchTerm));
        builder.CloseElement();

        builder.CloseElement();
    }

    private void RenderOption(RenderTreeBuilder builder, DropdownSelectorItem<TValue> item)
    {
        // IsSelected reads the pending copy in footer mode, so clicks not yet applied already show
        // as selected.
        var selected = IsSelected(item.Key);

        builder.OpenElement(210, "div");
        builder.AddAttribute(211, "class", "dropdown-selector-option " + (selected ? "selected" : "") + " " + (item.Disabled ? "disabled" : ""));
        builder.AddAttribute(212, "role", "option");
        // Disabled options get tabindex -1 to leave the tab order, and OnItemClicked also ignores
        // them.
        builder.AddAttribute(213, "tabindex", item.Disabled ? -1 : 0);
        builder.AddAttribute(214, "aria-selected", selected);
        builder.AddAttribute(215, "aria-disabled", item.Disabled);
        builder.AddAttribute(216, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, () => OnItemClicked(item)));
        builder.AddAttribute(217, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, eventArgs => OnItemKeyDown(eventArgs, item)));
        builder.AddAttribute(218, ScopeAttribute);

        if (!HideCheckmarks)
        {
            builder.OpenElement(219, "i");
            builder.AddAttribute(220, "class", "brilalin-check");
            builder.AddAttribute(221, ScopeAttribute);
            builder.CloseElement();
        }

        if (!string.IsNullOrWhiteSpace(item.IconClass))
        {
            builder.OpenElement(222, "i");
            builder.AddAttribute(223, "class", "dropdown-selector-option-icon " + item.IconClass);
            builder.AddAttribute(224, "aria-hidden", "true");
            builder.AddAttribute(225, ScopeAttribute);
            builder.CloseElement();
        }

        builder.OpenElement(226, "span");
        builder.AddAttribute(227, "class", "dropdown-selector-option-label");
        builder.AddAttribute(228, ScopeAttribute);
        builder.AddContent(229, item.Label);
        builder.CloseElement();

        builder.CloseElement();
    }

    private void RenderFooter(RenderTreeBuilder builder)
    {
        builder.OpenElement(240, "div");
        // While applying, Cancel is not rendered and the Apply button shows the spinner and
        // ApplyingText; only IsApplyDisabled sets the button's disabled state.
        builder.AddAttribute(241, "class", "dropdown-selector-footer " + (IsApplying ? "applying" : ""));
        builder.AddAttribute(242, ScopeAttribute);

        if (!IsApplying)
        {
            builder.OpenElement(243, "button");
            builder.AddAttribute(244, "type", "button");
            builder.AddAttribute(245, "class", "dropdown-selector-cancel");
            builder.AddAttribute(246, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, CancelAction));
            builder.AddAttribute(247, ScopeAttribute);
            builder.AddContent(248, CancelText);
            builder.CloseElement();
        }

        builder.OpenElement(249, "button");
        builder.AddAttribute(250, "type", "button");
        builder.AddAttribute(251, "class", "dropdown-selector-apply");
        builder.AddAttribute(252, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ApplyAction));
        builder.AddAttribute(253, "disabled", IsApplyDisabled);
        builder.AddAttribute(254, ScopeAttribute);

        if (IsApplying)
        {
            builder.OpenElement(255, "span");
            builder.AddAttribute(256, "class", "dropdown-selector-spinner");
            builder.AddAttribute(257, ScopeAttribute);
            builder.CloseElement();
            builder.AddContent(258, ApplyingText);
        }
        else
        {
            builder.AddContent(259, ApplyText);
        }

        builder.CloseElement();
        builder.CloseElement();
    }

    #endregion

    /// <summary>
    /// Runs whenever the parent supplies parameters. All three caches are dropped because Items or
    /// Groups may have changed, and whenever IsLoading is true the popup is closed and the search
    /// cleared.
    /// </summary>
    protected override void OnParametersSet()
    {
        // Invalidate caches when parameters change
        _cachedAllItems = null;
        _cachedFilteredItems = null;
        _cachedFilteredGroups = null;

        if (IsLoading)
            CloseDropdown();

        base.OnParametersSet();
    }

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        // Setup happens once, after the first render, because the root element reference exists
        // only from then on.
        if (firstRender && !_isDisposed)
        {
            _dotNetRef = DotNetObjectReference.Create(this);
            try
            {
                _clickOutsideHandler = await CommonJs.InitMenuClickOutside(_dropdownRef, false, _dotNetRef);
                // DisposeAsync ran while the setup call was pending, so the listener is detached here.
                if (_isDisposed)
                {
                    await _clickOutsideHandler.InvokeVoidAsync("dispose");
                    await _clickOutsideHandler.DisposeAsync();
                }
            }
            catch (ObjectDisposedException)
            {
                // Component was disposed before render completed
            }
            catch (JSDisconnectedException)
            {
                // JS runtime has disconnected (e.g., circuit shutdown)
            }
        }

        // Popup placement is requested only on the render after ToggleDropdown opened the popup,
        // and only while it is still open.
        if (_shouldAdjustPopupAfterRender && _isOpen && !_isDisposed)
        {
            // The flag is cleared before the await, so a render that runs in the meantime does not
            // repeat the adjustment.
            _shouldAdjustPopupAfterRender = false;
            try
            {
                await CommonJs.AdjustDropdownPopupPosition(_dropdownRef);
            }
            catch (ObjectDisposedException)
            {
                // A disposed interop target means the component is gone; setting the flag skips
                // the tag call below and the calls of every later render.
                _isDisposed = true;
            }
            catch (JSDisconnectedException)
            {
                // JS runtime has disconnected (e.g., circuit shutdown)
            }
        }

        // In multiple mode, tag layout is refreshed after every render, because any render may
        // change the tags.
        if (Multiple && !_isDisposed)
        {
            try
            {
                await CommonJs.AdjustDropdownSelectorTags(_dropdownRef);
            }
            catch (ObjectDisposedException)
            {
                _isDisposed = true;
            }
            catch (JSDisconnectedException)
            {
                // JS runtime has disconnected (e.g., circuit shutdown)
            }
        }
        await base.OnAfterRenderAsync(firstRender);
    }

    #region JSInvokable Methods

    /// <summary>
    /// Reached through the reference given to InitMenuClickOutside. It closes the popup unless an
    /// apply is in progress, and it calls StateHasChanged itself because a JavaScript call does not
    /// trigger a render. Pending footer values are left as they are and are replaced the next time
    /// the popup opens.
    /// </summary>
    [JSInvokable]
    public void OnClickOutside()
    {
        if (_isOpen && !IsApplying)
        {
            CloseDropdown();
            StateHasChanged();
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// Opens/closes the dropdown
    /// </summary>
    private async Task ToggleDropdown()
    {
        // Loading or applying blocks both opening and closing.
        if (IsApplying || IsLoading)
            return;

        _isOpen = !_isOpen;
        if (_isOpen)
        {
            _dropUp = false; // Will be calculated after render
            _alignRight = false;
            _shouldAdjustPopupAfterRender = true;
            SearchTerm = ""; // Clear search when opening
            // The pending copy is taken on every opening, so edits not applied during an earlier
            // opening are discarded.
            if (Multiple)
                _pendingValues = new List<TValue>(SelectedValues);
            else
                _pendingValue = SelectedValue;
            StateHasChanged();
        }
        else
        {
            // Closing here keeps the search term; the next opening clears it.
            _dropUp = false;
            _alignRight = false;
            _shouldAdjustPopupAfterRender = false;
        }
    }

    /// <summary>
    /// Closes the dropdown
    /// </summary>
    private void CloseDropdown()
    {
        // Leaves pending values alone and requests no render. Event handlers get a render
        // automatically, while OnClickOutside calls StateHasChanged itself.
        _isOpen = false;
        _shouldAdjustPopupAfterRender = false;
        SearchTerm = "";
    }

    /// <summary>
    /// Handles item selection (single)
    /// </summary>
    private async Task OnItemClicked(DropdownSelectorItem<TValue> item)
    {
        // Disabled items are ignored here as well as through tabindex, since a click can still
        // reach them.
        if (item.Disabled) return;

        if (Multiple)
        {
            await ProcessMultiSelection(item.Key);
        }
        else
        {
            await ProcessSelection(item.Key);
        }
    }

    private async Task OnItemKeyDown(KeyboardEventArgs eventArgs, DropdownSelectorItem<TValue> item)
    {
        if (IsActivationKey(eventArgs.Key))
            await OnItemClicked(item);
    }

    private async Task OnCustomValueKeyDown(KeyboardEventArgs eventArgs, string customValue)
    {
        if (IsActivationKey(eventArgs.Key))
            await OnCustomValueClicked(customValue);
    }

    private async Task OnRootKeyDown(KeyboardEventArgs eventArgs)
    {
        // Escape acts only while the popup is open and not applying. With a footer, it goes
        // through CancelAction so pending edits are discarded and OnCancel is raised; otherwise
        // nothing is pending and the popup just closes.
        if (eventArgs.Key != "Escape" || !_isOpen || IsApplying)
            return;

        if (ShowFooter)
            await CancelAction();
        else
            CloseDropdown();
    }

    /// <summary>
    /// Enter and Space activate an option; Spacebar is the older key value some browsers report for
    /// Space.
    /// </summary>
    private static bool IsActivationKey(string key) =>
        key is "Enter" or " " or "Spacebar";

    /// <summary>
    /// Handles custom value selection
    /// </summary>
    private async Task OnCustomValueClicked(string customValue)
    {
        // For any other TValue the click does nothing, since the string cannot become a TValue.
        if (typeof(TValue) == typeof(string))
        {
            var value = (TValue)(object)customValue;
            if (Multiple)
                await ProcessMultiSelection(value);
            else
                await ProcessSelection(value);
            // Raised after the selection, so handlers see the value already committed when there
            // is no footer, or only pending when there is one.
            await OnCustomValueAdded.InvokeAsync(value);
        }
    }

    private async Task ProcessSelection(TValue value)
    {
        // In footer mode, a click only replaces the pending value and the popup stays open.
        // Re-clicking the selected item keeps it, since single mode never toggles a value off.
        if (ShowFooter)
        {
            _pendingValue = value;
        }
        else
        {
            // Closing first and setting SelectedValue locally lets this render show the new label
            // before the parent passes the value back; the changed callback runs before
            // OnItemSelected.
            CloseDropdown();
            SelectedValue = value;
            await SelectedValueChanged.InvokeAsync(SelectedValue);
            await OnItemSelected.InvokeAsync(SelectedValue);
            NotifyFieldChanged();
        }
    }

    private async Task ProcessMultiSelection(TValue value)
    {
        if (ShowFooter)
        {
            // Toggles the value: a present value is removed together with any duplicates, and an
            // absent one is appended. With pending A and B, clicking B leaves A, and clicking C
            // gives A, B, C.
            if (_pendingValues.Any(v => EqualityComparer<TValue>.Default.Equals(v, value)))
            {
                _pendingValues.RemoveAll(v => EqualityComparer<TValue>.Default.Equals(v, value));
            }
            else
            {
                _pendingValues.Add(value);
            }
        }
        else
        {
            // The committed list is copied, changed and replaced, so the parent's list is not
            // mutated.
            var newValues = SelectedValues.ToList();
            if (newValues.Any(v => EqualityComparer<TValue>.Default.Equals(v, value)))
            {
                newValues.RemoveAll(v => EqualityComparer<TValue>.Default.Equals(v, value));
            }
            else
            {
                newValues.Add(value);
            }
            SelectedValues = newValues;
            await SelectedValuesChanged.InvokeAsync(SelectedValues);
            await OnItemsSelected.InvokeAsync(SelectedValues);
            NotifyFieldChanged();
        }
    }

    private async Task SetListedSelection(bool selected)
    {
        var comparer = EqualityComparer<TValue>.Default;
        // Works only on the listed, enabled keys. With pending A and X and listed A and B, the
        // listed keys are first removed, leaving X; selecting then appends them for X, A, B, while
        // clearing leaves X. Values hidden by the search or belonging to disabled items are kept
        // either way.
        var listed = new HashSet<TValue>(FilteredItems.Where(i => !i.Disabled).Select(i => i.Key), comparer);
        var newValues = (ShowFooter ? _pendingValues : SelectedValues).Where(v => !listed.Contains(v)).ToList();

        if (selected)
            newValues.AddRange(listed);

        // In footer mode only the pending list changes, and the popup stays open until Apply or
        // Cancel.
        if (ShowFooter)
        {
            _pendingValues = newValues;
            return;
        }

        SelectedValues = newValues;
        await SelectedValuesChanged.InvokeAsync(SelectedValues);
        await OnItemsSelected.InvokeAsync(SelectedValues);
        NotifyFieldChanged();
    }

    private async Task CancelAction()
    {
        // Restores the pending copy from the committed values before closing, so nothing chosen
        // since the popup opened survives.
        if (Multiple)
            _pendingValues = [.. SelectedValues];
        else
            _pendingValue = SelectedValue;

        CloseDropdown();
        await OnCancel.InvokeAsync(default);
    }

    private async Task ApplyAction()
    {
        // Commits the pending copy with the same callbacks as immediate selection; the committed
        // list is a fresh copy, so later pending edits do not alter it.
        if (Multiple)
        {
            SelectedValues = [.. _pendingValues];
            await SelectedValuesChanged.InvokeAsync(SelectedValues);
            await OnItemsSelected.InvokeAsync(SelectedValues);
            NotifyFieldChanged();
        }
        else
        {
            SelectedValue = _pendingValue;
            await SelectedValueChanged.InvokeAsync(SelectedValue);
            await OnItemSelected.InvokeAsync(SelectedValue);
            NotifyFieldChanged();
        }

        await OnApply.InvokeAsync(default);

        // OnApply has completed by this point, so if the parent set IsApplying during it, the
        // popup stays open with the footer in its applying state.
        if (!IsApplying)
        {
            CloseDropdown();
        }
    }

    private IEnumerable<DropdownSelectorItem<TValue>> GetSelectedItemsForDisplay()
    {
        // While a footer popup is open, tags follow the pending edits; otherwise they follow the
        // committed list. A value with no matching item becomes a fallback item labelled with
        // ToString, or with an empty label for null, so custom strings still show as tags.
        var values = ShowFooter && _isOpen ? _pendingValues : SelectedValues;
        return values.Select(v =>
            AllItems.FirstOrDefault(i => EqualityComparer<TValue>.Default.Equals(i.Key, v)) ??
            new DropdownSelectorItem<TValue>(v, v?.ToString() ?? string.Empty)
        );
    }

    private async Task RemoveValue(TValue value)
    {
        // Pending removal applies only while a footer popup is open; a tag removed while the popup
        // is closed is committed at once, even in footer mode.
        if (ShowFooter && _isOpen)
        {
            _pendingValues.RemoveAll(v => EqualityComparer<TValue>.Default.Equals(v, value));
        }
        else
        {
            var newValues = SelectedValues.ToList();
            newValues.RemoveAll(v => EqualityComparer<TValue>.Default.Equals(v, value));
            SelectedValues = newValues;
            await SelectedValuesChanged.InvokeAsync(SelectedValues);
            await OnItemsSelected.InvokeAsync(SelectedValues);
            NotifyFieldChanged();
        }
    }

    /// <summary>
    /// In multiple mode, no values give DefaultLabel, one value gives its item's Label or
    /// DefaultLabel if no item matches, and two or more give MultipleSelectedLabel with the count.
    /// In single mode, the result is the matching item's Label, else a non-empty custom string when
    /// custom values are allowed, else DefaultLabel.
    /// </summary>
    private string GetSelectedLabel()
    {
        if (Multiple)
        {
            var values = ShowFooter && _isOpen ? _pendingValues : SelectedValues;
            var list = values.ToList();
            if (list.Count == 0)
                return DefaultLabel;
            if (list.Count == 1)
                return AllItems.FirstOrDefault(x => EqualityComparer<TValue>.Default.Equals(x.Key, list[0]))?.Label ?? DefaultLabel;

            return string.Format(MultipleSelectedLabel, list.Count);
        }

        var valueToCheck = ShowFooter && _isOpen ? _pendingValue : SelectedValue;
        var item = AllItems.FirstOrDefault(x => EqualityComparer<TValue>.Default.Equals(x.Key, valueToCheck));
        if (item != null)
            return item.Label;

        if (AllowCustomValues && valueToCheck is string s && !string.IsNullOrEmpty(s))
            return s;

        return DefaultLabel;
    }

    /// <summary>
    /// Decides whether the clear control shows. In single mode, null means no selection, and a
    /// non-null value that matches no item counts only as a non-empty custom string with
    /// AllowCustomValues. For an int TValue, 0 counts only if some item has the key 0.
    /// </summary>
    private bool HasSelection
    {
        get
        {
            if (Multiple)
            {
                var values = ShowFooter && _isOpen ? _pendingValues : SelectedValues;
                return values.Count > 0;
            }
            else
            {
                var valueToCheck = ShowFooter && _isOpen ? _pendingValue : SelectedValue;
                if (valueToCheck == null)
                    return false;
                if (!AllItems.Any(item => EqualityComparer<TValue>.Default.Equals(item.Key, valueToCheck)))
                    return AllowCustomValues && valueToCheck is string s && !string.IsNullOrEmpty(s);
                return true;
            }
        }
    }

    private async Task ClearSelection()
    {
        // While a footer popup is open, only the pending selection is emptied and the popup stays
        // open. Otherwise both the committed selection and the pending copy are reset, the usual
        // callbacks run and the popup closes.
        if (Disabled || IsApplying)
            return;

        if (Multiple)
        {
            if (ShowFooter && _isOpen)
            {
                _pendingValues.Clear();
            }
            else
            {
                SelectedValues = [];
                _pendingValues.Clear();
                await SelectedValuesChanged.InvokeAsync(SelectedValues);
                await OnItemsSelected.InvokeAsync(SelectedValues);
                NotifyFieldChanged();
                CloseDropdown();
            }
        }
        else
        {
            if (ShowFooter && _isOpen)
            {
                _pendingValue = default;
            }
            else
            {
                SelectedValue = default;
                _pendingValue = default;
                await SelectedValueChanged.InvokeAsync(SelectedValue);
                await OnItemSelected.InvokeAsync(SelectedValue);
                NotifyFieldChanged();
                CloseDropdown();
            }
        }
    }

    private bool IsSelected(TValue key)
    {
        // Reads the pending state whenever ShowFooter is set, without checking _isOpen. It is
        // called only while rendering the popup, which happens only while open, and each opening
        // seeds the pending copy.
        if (Multiple)
        {
            var values = ShowFooter ? _pendingValues : SelectedValues;
            return values.Any(v => EqualityComparer<TValue>.Default.Equals(v, key));
        }
        else
        {
            var valueToCheck = ShowFooter ? _pendingValue : SelectedValue;
            return EqualityComparer<TValue>.Default.Equals(key, valueToCheck);
        }
    }

    #endregion

    #region Public API Methods

    /// <summary>
    /// Closes the dropdown if it is open.
    /// </summary>
    public void Close()
    {
        // Also clears the search term; no render is requested here.
        CloseDropdown();
    }

    /// <summary>
    /// Opens the dropdown if it is closed.
    /// </summary>
    public void Open()
    {
        // Seeds the pending copy and clears the search, as ToggleDropdown does when opening; the
        // popup is drawn when the component next renders.
        _isOpen = true;
        SearchTerm = "";
        if (Multiple)
            _pendingValues = new List<TValue>(SelectedValues);
        else
            _pendingValue = SelectedValue;
    }

    #endregion

    #region Disposal

    /// <summary>
    /// The _isDisposed guard makes repeated calls do nothing. The flag is set before any await, so
    /// a first-render setup still waiting on InitMenuClickOutside disposes its own handle when it
    /// resumes. The dispose function is invoked before the handle is released, a disconnected
    /// runtime is ignored, and the .NET reference is disposed afterwards, also after a disconnect.
    /// </summary>
    public async ValueTask DisposeAsync()
    {
        if (_isDisposed) return;
        _isDisposed = true;

        try
        {
            if (_clickOutsideHandler != null)
            {
                await _clickOutsideHandler.InvokeVoidAsync("dispose");
                await _clickOutsideHandler.DisposeAsync();
                _clickOutsideHandler = null;
            }
        }
        catch (JSDisconnectedException)
        {
            // JS runtime has disconnected - circuit is closing
        }

        _dotNetRef?.Dispose();
    }

    #endregion
}
