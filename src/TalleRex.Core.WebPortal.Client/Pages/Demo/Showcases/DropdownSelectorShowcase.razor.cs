/*
 * Renders a demonstration page for a string-valued dropdown selector, in single-select, search,
 * input-styled, disabled, disabled-item, empty, multi-select, header, grouped and custom-value
 * variants, all inside one showcase section. BuildRenderTree gives the section its title, subtitle
 * and a Body fragment. BuildBody then writes two section blocks, each a grid of article swatches
 * opened by OpenSwatch. Each interactive swatch reads one of the Selected… properties as its
 * current value and gets a callback that writes the chosen value back, so the next render passes
 * the updated value to the selector. The static item arrays are shared by several swatches and by
 * every instance of the page.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using StringSelector = TalleRex.Core.WebPortal.Components.FormControls.Dropdown.DropdownSelector<string>;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;

/// <summary>
/// All output is built in code through the render tree builder. The sequence numbers grow in source
/// order so the framework can match frames between renders.
/// </summary>
public class DropdownSelectorShowcase : ComponentBase
{
    /// <summary>
    /// Added as a valueless attribute to each element opened in code, and repeated inside the
    /// literal markup strings. Every element this component writes carries the same attribute, so
    /// changing this text means changing the literals as well.
    /// </summary>
    private const string Scope = "b-3km1blttp8";
    /// <summary>
    /// Whitespace-only markup written after each swatch except the last in a grid. It reproduces
    /// line breaks and indentation between the articles and adds no elements.
    /// </summary>
    private const string SwatchGap = "\r\n                ";

    /// <summary>
    /// Four plain items passed to eight of the swatches. As a static readonly array it is a single
    /// copy shared by every instance of the page.
    /// </summary>
    private static readonly DropdownSelectorItem<string>[] SelectorSamples =
    [
        new("support", "Support"),
        new("billing", "Billing"),
        new("north", "North region"),
        new("south", "South region"),
    ];

    /// <summary>
    /// Holds the sample values with "south" left out and a disabled "locked" item in third place.
    /// Only the "Disabled item" swatch uses it.
    /// </summary>
    private static readonly DropdownSelectorItem<string>[] SelectorWithDisabledItem =
    [
        new("support", "Support"),
        new("billing", "Billing"),
        new("locked", "Locked option", disabled: true),
        new("north", "North region"),
    ];

    /// <summary>
    /// Zero items, passed to the "Empty" swatch together with its EmptyItemsText.
    /// </summary>
    private static readonly DropdownSelectorItem<string>[] EmptySelectorItems = [];

    /// <summary>
    /// Two labelled groups holding the same four values as SelectorSamples. The "Grouped" swatch
    /// passes them through Groups instead of Items.
    /// </summary>
    private static readonly DropdownSelectorGroup<string>[] SelectorGroups =
    [
        new("Teams",
        [
            new("support", "Support"),
            new("billing", "Billing"),
        ]),
        new("Regions",
        [
            new("north", "North region"),
            new("south", "South region"),
        ]),
    ];

    /// <summary>
    /// Each single-select swatch has its own backing property, so choosing in one swatch never
    /// changes another. Each starting value is an item value in the array given to that swatch, for
    /// example "north" for the search swatch.
    /// </summary>
    private string SelectedSelectorValue { get; set; } = "support";
    private string SelectedSearchSelectorValue { get; set; } = "north";
    private string SelectedFieldSelectorValue { get; set; } = "billing";
    private string SelectedDisabledSelectorValue { get; set; } = "support";
    private string SelectedDisabledItemSelectorValue { get; set; } = "support";
    private string SelectedHeaderSelectorValue { get; set; } = "support";
    private string SelectedGroupedSelectorValue { get; set; } = "billing";
    private string SelectedCustomSelectorValue { get; set; } = "support";
    /// <summary>
    /// Starting selection for the "Multiple" swatch. Its callback replaces the whole list with the
    /// one the selector reports instead of editing it in place.
    /// </summary>
    private IReadOnlyList<string> SelectedSelectorValues { get; set; } = ["support", "billing"];
    /// <summary>
    /// Get-only and given no change callback, so the "Multiple disabled" swatch is always rendered
    /// with these two values.
    /// </summary>
    private IReadOnlyList<string> DisabledMultipleSelectorValues { get; } = ["support", "billing"];

    /// <summary>
    /// Opens the section component and gives it Id, Title, a Subtitle fragment and a Body fragment.
    /// The fragments run when the section renders them, not during this call.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ShowcaseSection>(0);
        builder.AddComponentParameter(1, "Id", "dropdown-selector");
        builder.AddComponentParameter(2, "Title", "DropdownSelector");
        // The subtitle fragment writes fixed markup under its own sequence 4, which sits between
        // this method's parameter numbers 3 and 5.
        builder.AddComponentParameter(3, "Subtitle", (RenderFragment)(subtitle =>
            subtitle.AddMarkupContent(4,
                "\r\n                Form-input style selector with built-in search, multi-select, item groups and an apply/cancel footer.\r\n                Use inside forms when picking from a longer list, when you need search, or when several values are selected at once.\r\n            ")));
        // The method group converts to RenderFragment, so BuildBody is called with the section's
        // builder each time the section renders its Body.
        builder.AddComponentParameter(5, "Body", (RenderFragment)BuildBody);
        builder.CloseComponent();
    }

    /// <summary>
    /// Writes two "demo-section" blocks of the same shape: a section div, a static header in
    /// markup, then a grid div holding the swatches. For each swatch, OpenSwatch opens an article,
    /// a selector component is opened, given its parameters and closed, CloseElement ends the
    /// article, and SwatchGap adds spacing. Sequence literals rise from 6 to 141, with four numbers
    /// reserved for each OpenSwatch call.
    /// </summary>
    private void BuildBody(RenderTreeBuilder body)
    {
        // Single-select section
        body.OpenElement(6, "div");
        body.AddAttribute(7, "class", "demo-section");
        // The scope attribute is written as a name only, with no value.
        body.AddAttribute(8, Scope);
        body.AddMarkupContent(9,
            "<div class=\"demo-section-header\" b-3km1blttp8><h3 b-3km1blttp8>Single-select</h3>\r\n                <span b-3km1blttp8>Default trigger, search, input-style field, disabled states</span></div>\r\n\r\n            ");
        body.OpenElement(10, "div");
        body.AddAttribute(11, "class", "demo-dropdown-grid");
        body.AddAttribute(12, Scope);

        // OpenSwatch takes 13 through 16 for the article, its class, the scope attribute and the
        // label markup, so the selector starts at 17.
        OpenSwatch(body, 13, "demo-swatch", "Single");
        body.OpenComponent<StringSelector>(17);
        body.AddComponentParameter(18, "Items", (IReadOnlyList<DropdownSelectorItem<string>>)SelectorSamples);
        body.AddComponentParameter(19, "DefaultLabel", "Select team");
        body.AddComponentParameter(20, "SelectedValue", SelectedSelectorValue);
        // Creating the callback with this as receiver makes the page re-render after the lambda
        // stores the value. That render feeds the stored value back in as SelectedValue.
        body.AddComponentParameter(21, "SelectedValueChanged",
            EventCallback.Factory.Create(this, (string value) => SelectedSelectorValue = value));
        body.CloseComponent();
        // Ends the article opened by OpenSwatch. The helper leaves it open so the selector is
        // placed inside it.
        body.CloseElement();
        body.AddMarkupContent(22, SwatchGap);

        OpenSwatch(body, 23, "demo-swatch", "Search");
        body.OpenComponent<StringSelector>(27);
        body.AddComponentParameter(28, "Items", (IReadOnlyList<DropdownSelectorItem<string>>)SelectorSamples);
        body.AddComponentParameter(29, "DefaultLabel", "Select region");
        body.AddComponentParameter(30, "ShowSearch", true);
        body.AddComponentParameter(31, "SelectedValue", SelectedSearchSelectorValue);
        body.AddComponentParameter(32, "SelectedValueChanged",
            EventCallback.Factory.Create(this, (string value) => SelectedSearchSelectorValue = value));
        body.CloseComponent();
        body.CloseElement();
        body.AddMarkupContent(33, SwatchGap);

        OpenSwatch(body, 34, "demo-swatch", "Input style");
        body.OpenComponent<StringSelector>(38);
        body.AddComponentParameter(39, "Items", (IReadOnlyList<DropdownSelectorItem<string>>)SelectorSamples);
        body.AddComponentParameter(40, "Class", "styled-as-input");
        body.AddComponentParameter(41, "DefaultLabel", "Select option");
        body.AddComponentParameter(42, "SelectedValue", SelectedFieldSelectorValue);
        body.AddComponentParameter(43, "SelectedValueChanged",
            EventCallback.Factory.Create(this, (string value) => SelectedFieldSelectorValue = value));
        body.CloseComponent();
        body.CloseElement();
        body.AddMarkupContent(44, SwatchGap);

        OpenSwatch(body, 45, "demo-swatch", "Disabled");
        body.OpenComponent<StringSelector>(49);
        body.AddComponentParameter(50, "Items", (IReadOnlyList<DropdownSelectorItem<string>>)SelectorSamples);
        body.AddComponentParameter(51, "Disabled", true);
        body.AddComponentParameter(52, "DefaultLabel", "Select team");
        body.AddComponentParameter(53, "SelectedValue", SelectedDisabledSelectorValue);
        body.AddComponentParameter(54, "SelectedValueChanged",
            EventCallback.Factory.Create(this, (string value) => SelectedDisabledSelectorValue = value));
        body.CloseComponent();
        body.CloseElement();
        body.AddMarkupContent(55, SwatchGap);

        OpenSwatch(body, 56, "demo-swatch", "Disabled item");
        body.OpenComponent<StringSelector>(60);
        body.AddComponentParameter(61, "Items", (IReadOnlyList<DropdownSelectorItem<string>>)SelectorWithDisabledItem);
        body.AddComponentParameter(62, "DefaultLabel", "Pick item");
        body.AddComponentParameter(63, "SelectedValue", SelectedDisabledItemSelectorValue);
        body.AddComponentParameter(64, "SelectedValueChanged",
            EventCallback.Factory.Create(this, (string value) => SelectedDisabledItemSelectorValue = value));
        body.CloseComponent();
        body.CloseElement();
        body.AddMarkupContent(65, SwatchGap);

        OpenSwatch(body, 66, "demo-swatch", "Empty");
        body.OpenComponent<StringSelector>(70);
        // The Empty swatch gets no selected value and no callback. No SwatchGap follows it because
        // it is the last swatch in its grid.
        body.AddComponentParameter(71, "Items", (IReadOnlyList<DropdownSelectorItem<string>>)EmptySelectorItems);
        body.AddComponentParameter(72, "DefaultLabel", "No options");
        body.AddComponentParameter(73, "EmptyItemsText", "Nothing to choose");
        body.CloseComponent();
        body.CloseElement();

        // Closes the grid div and then the section div, the reverse of their opening order. The
        // Empty swatch's article was closed just above.
        body.CloseElement();
        body.CloseElement();
        body.AddMarkupContent(74, "\r\n\r\n        ");

        // Advanced section
        body.OpenElement(75, "div");
        body.AddAttribute(76, "class", "demo-section");
        body.AddAttribute(77, Scope);
        body.AddMarkupContent(78,
            "<div class=\"demo-section-header\" b-3km1blttp8><h3 b-3km1blttp8>Advanced</h3>\r\n                <span b-3km1blttp8>Multi-select, header, grouped items, custom values</span></div>\r\n\r\n            ");
        body.OpenElement(79, "div");
        body.AddAttribute(80, "class", "demo-dropdown-grid");
        body.AddAttribute(81, Scope);

        // Advanced swatches pass "demo-swatch-wide" together with the base class in one class
        // string.
        OpenSwatch(body, 82, "demo-swatch demo-swatch-wide", "Multiple");
        body.OpenComponent<StringSelector>(86);
        body.AddComponentParameter(87, "Items", (IReadOnlyList<DropdownSelectorItem<string>>)SelectorSamples);
        body.AddComponentParameter(88, "Multiple", true);
        body.AddComponentParameter(89, "DefaultLabel", "Select groups");
        body.AddComponentParameter(90, "ShowFooter", true);
        body.AddComponentParameter(91, "ShowSearch", true);
        body.AddComponentParameter(92, "ShowSelectAll", true);
        // Multi-select binds the SelectedValues and SelectedValuesChanged pair instead of the
        // single-value pair, and also turns on footer, search and select-all.
        body.AddComponentParameter(93, "SelectedValues", SelectedSelectorValues);
        body.AddComponentParameter(94, "SelectedValuesChanged",
            EventCallback.Factory.Create(this, (IReadOnlyList<string> values) => SelectedSelectorValues = values));
        body.CloseComponent();
        body.CloseElement();
        body.AddMarkupContent(95, SwatchGap);

        OpenSwatch(body, 96, "demo-swatch demo-swatch-wide", "With header");
        body.OpenComponent<StringSelector>(100);
        body.AddComponentParameter(101, "Items", (IReadOnlyList<DropdownSelectorItem<string>>)SelectorSamples);
        body.AddComponentParameter(102, "DefaultLabel", "Pick destination");
        body.AddComponentParameter(103, "ShowHeader", true);
        body.AddComponentParameter(104, "HeaderText", "Available destinations");
        body.AddComponentParameter(105, "ShowSearch", true);
        body.AddComponentParameter(106, "SelectedValue", SelectedHeaderSelectorValue);
        body.AddComponentParameter(107, "SelectedValueChanged",
            EventCallback.Factory.Create(this, (string value) => SelectedHeaderSelectorValue = value));
        body.CloseComponent();
        body.CloseElement();
        body.AddMarkupContent(108, SwatchGap);

        OpenSwatch(body, 109, "demo-swatch demo-swatch-wide", "Grouped");
        body.OpenComponent<StringSelector>(113);
        // This swatch supplies Groups and no Items parameter.
        body.AddComponentParameter(114, "Groups", (IReadOnlyList<DropdownSelectorGroup<string>>)SelectorGroups);
        body.AddComponentParameter(115, "DefaultLabel", "Select team or region");
        body.AddComponentParameter(116, "ShowSearch", true);
        body.AddComponentParameter(117, "SelectedValue", SelectedGroupedSelectorValue);
        body.AddComponentParameter(118, "SelectedValueChanged",
            EventCallback.Factory.Create(this, (string value) => SelectedGroupedSelectorValue = value));
        body.CloseComponent();
        body.CloseElement();
        body.AddMarkupContent(119, SwatchGap);

        OpenSwatch(body, 120, "demo-swatch demo-swatch-wide", "Allow custom values");
        body.OpenComponent<StringSelector>(124);
        body.AddComponentParameter(125, "Items", (IReadOnlyList<DropdownSelectorItem<string>>)SelectorSamples);
        body.AddComponentParameter(126, "DefaultLabel", "Type or pick");
        body.AddComponentParameter(127, "ShowSearch", true);
        // Custom values are enabled together with search. The callback stores whatever string the
        // selector reports into SelectedCustomSelectorValue.
        body.AddComponentParameter(128, "AllowCustomValues", true);
        body.AddComponentParameter(129, "SelectedValue", SelectedCustomSelectorValue);
        body.AddComponentParameter(130, "SelectedValueChanged",
            EventCallback.Factory.Create(this, (string value) => SelectedCustomSelectorValue = value));
        body.CloseComponent();
        body.CloseElement();
        body.AddMarkupContent(131, SwatchGap);

        OpenSwatch(body, 132, "demo-swatch demo-swatch-wide", "Multiple disabled");
        body.OpenComponent<StringSelector>(136);
        body.AddComponentParameter(137, "Items", (IReadOnlyList<DropdownSelectorItem<string>>)SelectorSamples);
        body.AddComponentParameter(138, "Multiple", true);
        // Passed with Disabled and no change callback, so nothing on this page can alter this
        // selection.
        body.AddComponentParameter(139, "SelectedValues", DisabledMultipleSelectorValues);
        body.AddComponentParameter(140, "Disabled", true);
        body.AddComponentParameter(141, "DefaultLabel", "Select groups");
        body.CloseComponent();
        body.CloseElement();

        body.CloseElement();
        body.CloseElement();
    }

    /// <summary>
    /// Opens an article element and leaves it open, so the caller adds its content and must close
    /// it with CloseElement. It uses sequence through sequence + 3: for 82 that gives 82 for the
    /// article, 83 for the class, 84 for the scope attribute and 85 for the label markup, so the
    /// caller continues at 86.
    /// </summary>
    private static void OpenSwatch(RenderTreeBuilder body, int sequence, string cssClass, string label)
    {
        body.OpenElement(sequence, "article");
        body.AddAttribute(sequence + 1, "class", cssClass);
        body.AddAttribute(sequence + 2, Scope);
        // Writes the label inside a span that carries the same scope attribute, followed by
        // whitespace before the selector that the caller adds next.
        body.AddMarkupContent(sequence + 3,
            "<span class=\"demo-swatch-label\" b-3km1blttp8>" + label + "</span>\r\n                    ");
    }
}
