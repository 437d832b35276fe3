/*
 * Renders a report panel made of the caller's button content and a dropdown holding a localized
 * header, two month-year pickers titled From and To, and Cancel and Generate buttons. Picker
 * selections and the Generate click are passed unchanged to the matching parent callbacks, so the
 * parent holds the chosen range and runs the report. After the first render, the wrapper element
 * captured during rendering goes to CommonJs.InitMenuClickOutside. The returned JS object is kept
 * until DisposeAsync calls its dispose function and releases it, and a disposed flag stops setup
 * once teardown has begun.
 */
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.DatePickers;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Dto;
using TalleRex.Core.WebPortal.Shared;
using TalleRex.Core.WebPortal.Shared.Helpers;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using static Microsoft.AspNetCore.Components.Web.RenderMode;
using TalleRex.Core.WebPortal.Client.Shared.Organization;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureDashboard.Components;

public class GenerateReport : ComponentBase, IAsyncDisposable
{
    // -----------------------------------------------------------------------------------------------------------------
    [Inject] CommonJS CommonJs { get; set; }

    private List<IJSObjectReference> JsModules = new List<IJSObjectReference>();
    /// <summary>
    /// Null until first-render setup returns and again after DisposeAsync; while non-null, the JS
    /// side still holds an object that DisposeAsync must release.
    /// </summary>
    private IJSObjectReference? _menuClickOutside = null;
    /// <summary>
    /// Filled by the reference capture on the outer div while rendering, so it holds a usable
    /// element only from OnAfterRenderAsync onward.
    /// </summary>
    private ElementReference _btnGenerateReport;

    /// <summary>
    /// Set by DisposeAsync or when interop throws ObjectDisposedException; once true, no further
    /// setup runs.
    /// </summary>
    private bool _isDisposed = false;

    // -----------------------------------------------------------------------------------------------------------------
    [Parameter] public RenderFragment ButtonRenderFragment { get; set; }
    /// <summary>
    /// Each picker callback gets the month or year number exactly as MonthYearPicker reports it;
    /// nothing here checks that From comes before To.
    /// </summary>
    [Parameter] public EventCallback<int> OnMonthFromSelected { get; set; }
    [Parameter] public EventCallback<int> OnYearFromSelected { get; set; }
    [Parameter] public EventCallback<int> OnMonthToSelected { get; set; }
    [Parameter] public EventCallback<int> OnYearToSelected { get; set; }
    [Parameter] public EventCallback OnGenerateReport { get; set; }

    // -----------------------------------------------------------------------------------------------------------------
    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        try
        {
            // Returning early keeps a late render from touching an element or JS runtime that is
            // already gone; this path also skips the base call below.
            if (_isDisposed)
            {
                return;
            }

            // Setup runs only once, after the first render, because the element reference is not
            // filled before rendering completes.
            if (firstRender)
            {
                // The result is stored for DisposeAsync; if this call throws
                // ObjectDisposedException, the catch below sets the flag and the field stays null.
                _menuClickOutside = await CommonJs.InitMenuClickOutside(_btnGenerateReport, true);

                // The component may have been disposed while the setup call was awaited.
                if (_isDisposed)
                {
                    // A DisposeAsync that ran during the await found no object to release, so
                    // calling it again releases the one just returned; the null check makes extra
                    // calls do nothing.
                    await DisposeAsync();
                }
            }
        }
        catch (ObjectDisposedException)
        {
            // Ignore it
            _isDisposed = true;
        }
        
        await base.OnAfterRenderAsync(firstRender);
    }

    public async ValueTask DisposeAsync()
    {
        if(_menuClickOutside is not null)
        {
            // The script's dispose function is called while the reference is still valid, before
            // the reference itself is released; clearing the field then makes a repeat call skip
            // this block.
            await _menuClickOutside.InvokeVoidAsync("dispose");            
            await _menuClickOutside.DisposeAsync();
            _menuClickOutside = null;
        }

        // The flag is set only after both awaits finish, so a render that checks it while they are
        // pending still reads false.
        _isDisposed = true;
    }

    // -----------------------------------------------------------------------------------------------------------------
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        // Sequence numbers are tied to source position so the renderer can match frames between
        // renders; keep each one constant and unique when editing.
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "gr-container");
        builder.AddAttribute(2, "b-c3ejrzk8vf");
        // The outer container, not a button, is the element handed to the click-outside setup.
        builder.AddElementReferenceCapture(3, value => _btnGenerateReport = value);

        // With no ButtonRenderFragment, only the dropdown panel is rendered.
        if (ButtonRenderFragment != null)
        {
            builder.AddContent(4, ButtonRenderFragment);
        }

        builder.OpenElement(5, "div");
        builder.AddAttribute(6, "class", "w-dropdown-menu");
        builder.AddAttribute(7, "b-c3ejrzk8vf");

        builder.OpenElement(8, "div");
        builder.AddAttribute(9, "class", "gcr-container");
        // Clicks inside the panel do not bubble to outer elements, including the wrapper given to
        // the click-outside setup.
        builder.AddEventStopPropagationAttribute(10, "onclick", true);
        builder.AddAttribute(11, "b-c3ejrzk8vf");

        builder.OpenElement(12, "div");
        builder.AddAttribute(13, "class", "gcr-container-header");
        builder.AddAttribute(14, "b-c3ejrzk8vf");
        builder.OpenElement(15, "p");
        builder.AddAttribute(16, "class", "gcr-title");
        builder.AddAttribute(17, "b-c3ejrzk8vf");
        builder.AddContent(18, LocalizationHelper.Localize(this, "GenerateConsumptionReport", null));
        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(19, "\r\n            ");

        builder.OpenElement(20, "div");
        builder.AddAttribute(21, "class", "gcr-container-content");
        builder.AddAttribute(22, "b-c3ejrzk8vf");
        builder.OpenElement(23, "div");
        builder.AddAttribute(24, "class", "dp-container");
        builder.AddAttribute(25, "b-c3ejrzk8vf");

        builder.OpenComponent<MonthYearPicker>(26);
        builder.AddComponentParameter(27, "Title", "From");
        // The lambda reads the parameter when the month is picked, so a callback the parent
        // replaced later is the one invoked; with no delegate set, the call does nothing.
        builder.AddComponentParameter(28, "OnMonthSelected", EventCallback.Factory.Create<int>(this, async month => await OnMonthFromSelected.InvokeAsync(month)));
        builder.AddComponentParameter(29, "OnYearSelected", EventCallback.Factory.Create<int>(this, async year => await OnYearFromSelected.InvokeAsync(year)));
        builder.CloseComponent();
        builder.AddMarkupContent(30, "\r\n                    ");

        builder.OpenComponent<MonthYearPicker>(31);
        builder.AddComponentParameter(32, "Title", "To");
        builder.AddComponentParameter(33, "OnMonthSelected", EventCallback.Factory.Create<int>(this, async month => await OnMonthToSelected.InvokeAsync(month)));
        builder.AddComponentParameter(34, "OnYearSelected", EventCallback.Factory.Create<int>(this, async year => await OnYearToSelected.InvokeAsync(year)));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.AddMarkupContent(35, "\r\n            ");

        builder.OpenElement(36, "div");
        builder.AddAttribute(37, "class", "gcr-container-footer");
        builder.AddAttribute(38, "b-c3ejrzk8vf");

        builder.OpenComponent<Button>(39);
        builder.AddComponentParameter(40, "Style", ButtonStyle.Default);
        builder.AddComponentParameter(41, "Class", "btn-cancel");
        builder.AddAttribute(42, "ChildContent", (RenderFragment)(content =>
        {
            content.AddContent(43, LocalizationHelper.Localize(this, "Cancel", null));
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(44, "\r\n                ");

        builder.OpenComponent<Button>(45);
        builder.AddComponentParameter(46, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(47, "Class", "btn-generate");
        // Because this component is the receiver, it re-renders after the parent's
        // OnGenerateReport handler completes.
        builder.AddComponentParameter(48, "OnClick", EventCallback.Factory.Create(this, async () => await OnGenerateReport.InvokeAsync()));
        builder.AddAttribute(49, "ChildContent", (RenderFragment)(content =>
        {
            content.AddContent(50, LocalizationHelper.Localize(this, "GenerateReport", null));
        }));
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
        builder.CloseElement();
    }
}
