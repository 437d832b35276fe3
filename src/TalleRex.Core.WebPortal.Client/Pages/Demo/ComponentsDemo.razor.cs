/*
 * Builds the routed component gallery page by hand through a render tree. It has a search box, a
 * sidebar table of contents and a main area that renders one showcase component per entry of a
 * static catalogue. One filter string is set by the search box's input handler and read by both
 * loops in the render method, so the sidebar links and the rendered showcases always agree on
 * which entries are visible. After each render the page calls the "init" function through the
 * injected JS wrapper, and on disposal it calls "dispose" only if the wrapper reports itself
 * initialized.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.JSInterop;
using TalleRex.Core.WebPortal.Client.Pages.Demo.Showcases;
using TalleRex.Core.WebPortal.Components;
using System;
using System.Linq;
using System.Threading.Tasks;

namespace TalleRex.Core.WebPortal.Client.Pages.Demo;

/// <summary>
/// Declares the page at a fixed route. The sidebar links hard-code the same path before the
/// fragment, so a change to the route must also be made where the hrefs are built.
/// </summary>
[Route("/demo/components")]
public class ComponentsDemo : ComponentBase, IAsyncDisposable
{
    /// <summary>
    /// Wrapper used for the "init" and "dispose" calls and for the IsInitialized check; this class
    /// only relies on those members and its cast to IAsyncDisposable.
    /// </summary>
    [Inject]
    private IInnerJS<ComponentsDemo> JS { get; set; }

    /// <summary>
    /// Fraza wpisana w polu wyszukiwania — używana do dopasowywania
    /// nazw sekcji demo (tytuł) do wpisanego fragmentu.
    /// </summary>
    private string _filter = string.Empty;

    /// <summary>
    /// One gallery entry. Slug becomes the link fragment and data-target, Title is the only text
    /// the search filter matches, and Type is the component handed to DynamicComponent.
    /// </summary>
    private record ShowcaseEntry(string Slug, string Title, Type Type);

    /// <summary>
    /// Group of entries shown under one heading; its Slug only feeds the heading id, and its Title
    /// is not searched by the filter.
    /// </summary>
    private record Category(string Slug, string Title, ShowcaseEntry[] Items);

    /// <summary>
    /// Static catalogue that drives the whole page: the array order is the display order in both
    /// the sidebar and the main area, and the first entry in this order that matches the filter
    /// becomes the highlighted link. Adding a showcase needs only a new entry here with a unique
    /// slug, because duplicate slugs would highlight several links and share one fragment.
    /// </summary>
    private static readonly Category[] Categories = new[]
    {
        new Category("buttons", "Buttons & Actions", new[]
        {
            new ShowcaseEntry("button",               "Button",              typeof(ButtonShowcase)),
            new ShowcaseEntry("buttons-list",         "ButtonsList",         typeof(ButtonsListShowcase)),
            new ShowcaseEntry("split-button",         "SplitButton",         typeof(SplitButtonShowcase)),
            new ShowcaseEntry("drop-down-button",     "DropDownButton",      typeof(DropDownButtonShowcase)),
            new ShowcaseEntry("icon-button",          "IconButton",          typeof(IconButtonShowcase)),
            new ShowcaseEntry("copy-to-clipboard",    "CopyToClipboard",     typeof(CopyToClipboardShowcase)),
            new ShowcaseEntry("delete-buttons-panel", "DeleteButtonsPanel",  typeof(DeleteButtonsPanelShowcase)),
        }),

        new Category("form-inputs", "Form Inputs", new[]
        {
            new ShowcaseEntry("checkbox",              "CheckBox",             typeof(CheckBoxShowcase)),
            new ShowcaseEntry("checkbox-list",         "CheckBoxList",         typeof(CheckBoxListShowcase)),
            new ShowcaseEntry("checkbox-enum",         "CheckBoxEnum",         typeof(CheckBoxEnumShowcase)),
            new ShowcaseEntry("radio",                 "Radio",                typeof(RadioShowcase)),
            new ShowcaseEntry("radio-enum",            "RadioEnum",            typeof(RadioEnumShowcase)),
            new ShowcaseEntry("switch",                "Switch",               typeof(SwitchShowcase)),
            new ShowcaseEntry("switch-with-confirm",   "SwitchWithConfirm",    typeof(SwitchWithConfirmShowcase)),
            new ShowcaseEntry("optional-mandatory-switch", "OptionalMandatorySwitch", typeof(OptionalMandatorySwitchShowcase)),
            new ShowcaseEntry("edit-number-input",   "EditNumberInput",    typeof(EditNumberInputShowcase)),
            new ShowcaseEntry("number-input",        "NumberInput",        typeof(NumberInputShowcase)),
            new ShowcaseEntry("stepper-input",       "StepperInput",       typeof(StepperInputShowcase)),
            new ShowcaseEntry("text-area-input",     "TextAreaInput",      typeof(TextAreaInputShowcase)),
            new ShowcaseEntry("masked-input",        "MaskedInput",        typeof(MaskedInputShowcase)),
            new ShowcaseEntry("phone-input",         "PhoneInput",         typeof(PhoneInputShowcase)),
            new ShowcaseEntry("password-block",      "PasswordBlock",      typeof(PasswordBlockShowcase)),
            new ShowcaseEntry("password-component-for", "PasswordComponentFor", typeof(PasswordComponentForShowcase)),
            new ShowcaseEntry("mfa-editor",          "MfaEditor",          typeof(MfaEditorShowcase)),
            new ShowcaseEntry("input-group",         "InputGroup (+ Appender)", typeof(InputGroupShowcase)),
            new ShowcaseEntry("color-picker",        "ColorPicker",        typeof(ColorPickerShowcase)),
            new ShowcaseEntry("json-editor",         "JsonEditor",         typeof(JsonEditorShowcase)),
        }),

        new Category("selection", "Selection", new[]
        {
            new ShowcaseEntry("dropdown",         "Dropdown",         typeof(DropdownShowcase)),
            new ShowcaseEntry("dropdown-selector", "DropdownSelector", typeof(DropdownSelectorShowcase)),
            new ShowcaseEntry("dropdown-enum",    "DropdownEnum",     typeof(DropdownEnumShowcase)),
            new ShowcaseEntry("select-input-enum","SelectInputEnum",  typeof(SelectInputEnumShowcase)),
            new ShowcaseEntry("select2",          "Select2",          typeof(Select2Showcase)),
        }),

        new Category("date-time", "Date & Time", new[]
        {
            new ShowcaseEntry("date-input",       "DateInput",       typeof(DateInputShowcase)),
            new ShowcaseEntry("time-selector",    "TimeSelector",    typeof(TimeSelectorShowcase)),
            new ShowcaseEntry("week-selector",    "WeekSelector",    typeof(WeekSelectorShowcase)),
            new ShowcaseEntry("month-year-picker","MonthYearPicker", typeof(MonthYearPickerShowcase)),
            new ShowcaseEntry("week-diagram",     "WeekDiagram",     typeof(WeekDiagramShowcase)),
            new ShowcaseEntry("full-calendar",    "FullCalendar",    typeof(FullCalendarShowcase)),
        }),

        new Category("file-upload", "File Upload", new[]
        {
            new ShowcaseEntry("files-upload",  "FilesUpload / SmartFilesUpload", typeof(FilesUploadShowcase)),
            new ShowcaseEntry("image-upload",  "ImageUpload",                    typeof(ImageUploadShowcase)),
            new ShowcaseEntry("dropzone",      "Dropzone",                       typeof(DropzoneShowcase)),
        }),

        new Category("navigation", "Navigation", new[]
        {
            new ShowcaseEntry("tabs",        "Tabs",        typeof(TabsShowcase)),
            new ShowcaseEntry("nav-tabs",    "NavTabs",     typeof(NavTabsShowcase)),
            new ShowcaseEntry("breadcrumb",  "Breadcrumb",  typeof(BreadcrumbShowcase)),
            new ShowcaseEntry("steps",       "Step / StepsContent", typeof(StepsShowcase)),
            new ShowcaseEntry("pager",       "Pager",       typeof(PagerShowcase)),
        }),

        new Category("data-display", "Data Display", new[]
        {
            new ShowcaseEntry("simple-table",   "SimpleTable / ToolBar", typeof(SimpleTableShowcase)),
            new ShowcaseEntry("metric-card",    "MetricCard",            typeof(MetricCardShowcase)),
            new ShowcaseEntry("static-info-card","StaticInfoCard",       typeof(StaticInfoCardShowcase)),
            new ShowcaseEntry("stat-card",      "StatCard",              typeof(StatCardShowcase)),
            new ShowcaseEntry("gauge",          "Gauge",                 typeof(GaugeShowcase)),
            new ShowcaseEntry("qr-code",        "QrCode",                typeof(QrCodeShowcase)),
            new ShowcaseEntry("html-preview",   "HtmlPreview",           typeof(HtmlPreviewShowcase)),
            new ShowcaseEntry("tree-view",          "TreeView",                     typeof(TreeViewShowcase)),
            new ShowcaseEntry("timeline",           "TimeLine / TimeLineItem",     typeof(TimeLineShowcase)),
            new ShowcaseEntry("quota-viewer",       "QuotaViewer",                 typeof(QuotaViewerShowcase)),
        }),

        new Category("feedback", "Feedback", new[]
        {
            new ShowcaseEntry("alert",         "Alert",         typeof(AlertShowcase)),
            new ShowcaseEntry("note",          "Note",          typeof(NoteShowcase)),
            new ShowcaseEntry("message-box",   "MessageBox",    typeof(MessageBoxShowcase)),
            new ShowcaseEntry("tooltip",       "Tooltip",             typeof(TooltipShowcase)),
            new ShowcaseEntry("async-tooltip", "AsyncTooltip",        typeof(AsyncTooltipShowcase)),
            new ShowcaseEntry("popover",             "Popover",            typeof(PopoverShowcase)),
            new ShowcaseEntry("icon-with-popover",   "IconWithPopover", typeof(IconWithPopoverShowcase)),
            new ShowcaseEntry("spinner",       "Spinner",                  typeof(SpinnerShowcase)),
            new ShowcaseEntry("spinner-wrapper", "SpinnerWrapper",        typeof(SpinnerWrapperShowcase)),
            new ShowcaseEntry("async-area",     "AsyncArea",              typeof(AsyncAreaShowcase)),
            new ShowcaseEntry("progress-bar",            "ProgressBar (linear)",  typeof(ProgressBarShowcase)),
            new ShowcaseEntry("progress-bar-circle",     "ProgressBarCircle",  typeof(ProgressBarCircleShowcase)),
            new ShowcaseEntry("progress-bar-half-circle","ProgressBarHalfCircle",typeof(ProgressBarHalfCircleShowcase)),
            new ShowcaseEntry("system-alerts-panel",     "SystemAlertsPanel",  typeof(SystemAlertsPanelShowcase)),
        }),

        new Category("layout", "Layout", new[]
        {
            new ShowcaseEntry("two-column-wrapper", "TwoColumnWrapper", typeof(TwoColumnWrapperShowcase)),
            new ShowcaseEntry("panel",              "Panel",            typeof(PanelShowcase)),
            new ShowcaseEntry("optional-panel",     "OptionalPanel",    typeof(OptionalPanelShowcase)),
            new ShowcaseEntry("page-header",        "PageHeader",    typeof(PageHeaderShowcase)),
            new ShowcaseEntry("page-header-ext",    "PageHeaderExt", typeof(PageHeaderExtShowcase)),
        }),
    };

    /// <summary>Całkowita liczba wszystkich komponentów w galerii demo.</summary>
    private static int TotalCount => Categories.Sum(c => c.Items.Length);

    /// <summary>
    /// Sequence numbers are literal constants tied to each source position and are reused on every
    /// loop pass, which is how the diffing algorithm matches old and new frames; they must not be
    /// computed or renumbered per item.
    /// </summary>
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // The page title is passed as a ChildContent fragment whose inner builder shares the
        // sequence space, so its content uses the next constant.
        builder.OpenComponent<PageTitle>(0);
        builder.AddAttribute(1, "ChildContent", (RenderFragment)(titleBuilder => titleBuilder.AddContent(2, "Components Demo")));
        builder.CloseComponent();

        builder.OpenElement(3, "div");
        builder.AddAttribute(4, "class", "components-demo");

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "demo-hero");
        // Raw markup is emitted without encoding, so it must only ever hold fixed text like this
        // label.
        builder.AddMarkupContent(7, "<span class=\"demo-eyebrow\">Components</span>");
        builder.OpenElement(8, "h1");
        builder.AddMarkupContent(9, "UI Library — ");
        // The count is taken over all entries, so the heading keeps the full total while the
        // filter hides items.
        builder.AddContent(10, TotalCount);
        builder.AddContent(11, " components");
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "demo-shell");

        // Nawigacja boczna: wyszukiwarka i spis treści
        builder.OpenElement(14, "aside");
        builder.AddAttribute(15, "class", "demo-sidebar");

        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "demo-sidebar-search");
        builder.OpenElement(18, "input");
        builder.AddAttribute(19, "type", "search");
        builder.AddAttribute(20, "placeholder", "Search components...");
        // Binding value to the current filter keeps the box in step with the state after each
        // re-render triggered by typing.
        builder.AddAttribute(21, "value", _filter);
        // Creating the callback with this component as receiver makes the framework re-render the
        // page after OnFilterInput stores the new text, which is what refreshes both lists on each
        // keystroke.
        builder.AddAttribute(22, "oninput", EventCallback.Factory.Create<ChangeEventArgs>(this, OnFilterInput));
        builder.CloseElement();
        builder.CloseElement();

        builder.OpenElement(23, "nav");
        builder.AddAttribute(24, "class", "demo-toc");

        // Picks the first matching entry across all categories in catalogue order. With an empty
        // filter that is "button"; with the filter "drop" it is "drop-down-button", because
        // "DropDownButton" is the first title containing "drop" ignoring case. With no match it
        // stays null, so no link gets highlighted.
        var activeSlug = Categories.SelectMany(c => c.Items).FirstOrDefault(MatchesFilter)?.Slug;

        foreach (var category in Categories)
        {
            // The list is materialised so the emptiness check and the item loop read the same
            // filtered set.
            var visibleItems = category.Items.Where(MatchesFilter).ToList();
            if (visibleItems.Count == 0)
            {
                // Categories with no visible entries are skipped entirely, so no empty heading or
                // empty list is rendered.
                continue;
            }

            builder.OpenElement(25, "div");
            builder.AddAttribute(26, "class", "demo-toc-category");
            builder.OpenElement(27, "div");
            builder.AddAttribute(28, "class", "demo-toc-category-title");
            builder.AddContent(29, category.Title);
            builder.CloseElement();

            builder.OpenElement(30, "ul");
            foreach (var item in visibleItems)
            {
                builder.OpenElement(31, "li");
                builder.OpenElement(32, "a");
                // The fragment points to the entry slug, and data-target repeats it as a separate
                // attribute.
                builder.AddAttribute(33, "href", "/demo/components#" + item.Slug);
                builder.AddAttribute(34, "data-target", item.Slug);
                // A null value makes the renderer omit the class attribute, so only the active
                // link carries "is-active".
                builder.AddAttribute(35, "class", item.Slug == activeSlug ? "is-active" : null);
                builder.AddContent(36, item.Title);
                builder.CloseElement();
                builder.CloseElement();
            }
            builder.CloseElement();

            builder.CloseElement();
        }

        // True only when every category was skipped above, in which case the sidebar shows the
        // single "No matches" notice instead of any headings.
        if (!Categories.Any(c => c.Items.Any(MatchesFilter)))
        {
            builder.AddMarkupContent(37, "<div class=\"demo-toc-empty\">No matches</div>");
        }

        builder.CloseElement();
        builder.CloseElement();

        // Główna treść: sekcje demo pogrupowane według kategorii
        builder.OpenElement(38, "main");
        builder.AddAttribute(39, "class", "demo-content");

        foreach (var category in Categories)
        {
            // Uses the same filter as the sidebar loop, so every link listed there has its
            // showcase rendered here, and skipped categories get no heading.
            var visibleItems = category.Items.Where(MatchesFilter).ToList();
            if (visibleItems.Count == 0)
            {
                continue;
            }

            builder.OpenElement(40, "h2");
            builder.AddAttribute(41, "class", "demo-category-title");
            // The heading id is "cat-" plus the category slug, for example "cat-form-inputs",
            // which keeps it distinct from the item slugs used as link fragments.
            builder.AddAttribute(42, "id", "cat-" + category.Slug);
            builder.AddAttribute(43, "data-name", category.Title);
            builder.AddContent(44, category.Title);
            builder.CloseElement();

            foreach (var item in visibleItems)
            {
                // DynamicComponent builds the showcase from its Type alone; no other parameters
                // are passed, so each showcase type must render without any.
                builder.OpenComponent<DynamicComponent>(45);
                builder.AddComponentParameter(46, "Type", item.Type);
                builder.CloseComponent();
            }
        }

        builder.CloseElement();

        builder.CloseElement();
        builder.CloseElement();
    }

    /// <summary>
    /// The firstRender flag is ignored, so "init" is invoked after every render, including each
    /// re-render caused by typing in the search box.
    /// </summary>
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        await JS.InnerInvokeVoidAsync("init");
    }

    public async ValueTask DisposeAsync()
    {
        // Podczas przełączania SPA na inny layout (np. po kliknięciu elementu menu)
        // blazor.web.js zwalnia SignalR dispatchera taskPool jeszcze przed wywołaniem
        // naszego DisposeAsync — drugi InvokeVoidAsync rzuca JSDisconnectedException.
        // To ostatnia operacja w disposie tego komponentu, wyjątek jest tu nieszkodliwy.
        try
        {
            // "dispose" is only sent when the wrapper reports itself initialized, so tearing the
            // page down before any successful "init" skips that call.
            if (JS.IsInitialized)
            {
                await JS.InnerInvokeVoidAsync("dispose");
            }

            // The wrapper is disposed through the interface after the "dispose" call, keeping the
            // order JS cleanup first, wrapper release second.
            await ((IAsyncDisposable)JS).DisposeAsync();
        }
        catch (JSDisconnectedException)
        {
            // Bezpowrotnie utracone połączenie — dispose zasobów w JS i tak nie ma na co zejść.
        }
    }

    /// <summary>
    /// Obsługuje wpisywanie ciągu w polu wyszukiwania — przechowuje przefiltrowaną frazę,
    /// która jest dopasowywana do nazw komponentów w sekcji nawigacji postrannej oraz do (nazw)
    /// tytułów sekcji demo, wyświetlanych w głównej treści.
    /// </summary>
    private void OnFilterInput(ChangeEventArgs e)
    {
        // A null event value turns into an empty string, which MatchesFilter treats as showing
        // everything.
        _filter = e.Value?.ToString() ?? string.Empty;
    }

    /// <summary>
    /// Zwraca true, gdy fraza filtru jest pusta LUB tytuł elementu demo zawiera frazę filtru
    /// (bez uwzględniania wielkości liter).
    /// </summary>
    /// <param name="item">Element demo.</param>
    private bool MatchesFilter(ShowcaseEntry item)
    {
        // Whitespace-only input counts as no filter, so typing only spaces still shows the full
        // catalogue.
        if (string.IsNullOrWhiteSpace(_filter))
        {
            return true;
        }

        // The filter is trimmed before comparison, so "  tab " matches "Tabs", "NavTabs" and
        // "SimpleTable / ToolBar"; only Title is searched, not Slug or the category title.
        return item.Title.Contains(_filter.Trim(), StringComparison.OrdinalIgnoreCase);
    }
}
