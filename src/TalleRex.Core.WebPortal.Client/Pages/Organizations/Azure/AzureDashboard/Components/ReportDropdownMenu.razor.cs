/*
 * Renders a localized Generate Report button with an arrow, followed by a dropdown. The dropdown
 * holds caller-supplied content, a download button, a link that opens ConsumptionReportUrl in a
 * new tab, and an AzureManagementPortal button for OrgItemId. After the first render, the wrapper
 * element captured during rendering goes to CommonJs.InitMenuClickOutside. DisposeAsync later
 * calls dispose on the returned JS object and releases it. DisposeAsync sets the disposed flag
 * before awaiting anything, so a setup call still in flight sees it when it resumes and cleans up
 * what it created.
 */
using TalleRex.Core.WebPortal.Client.Shared.Organization;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;
using Microsoft.JSInterop;
using static Microsoft.AspNetCore.Components.Web.RenderMode;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Azure.AzureDashboard.Components;

public class ReportDropdownMenu : ComponentBase, IAsyncDisposable
{
    // -----------------------------------------------------------------------------------------------------------------
    [Inject] CommonJS CommonJs { get; set; }
    /// <summary>
    /// Supplies the three button labels, looked up by the keys GenerateReport, DownloadReport and
    /// ViewReport.
    /// </summary>
    [Inject] public IStringLocalizer<ReportDropdownMenu> Loc { get; set; }

    // -----------------------------------------------------------------------------------------------------------------
    private IJSObjectReference? _menuClickOutside = null;
    /// <summary>
    /// Captured from the outer gr-dropdown div, not from the Button inside it, and usable only
    /// after rendering.
    /// </summary>
    private ElementReference _btnMenu;
    /// <summary>
    /// Once true, OnAfterRenderAsync returns without touching _btnMenu or the JS runtime.
    /// </summary>
    private bool _isDisposed = false;
    
    // -----------------------------------------------------------------------------------------------------------------
    [Parameter]
    public bool IsGenerateButtonLoading { get; set; } = false;
    
    /// <summary>
    /// Passed through as the LinkButton Url with no check, so a null value reaches LinkButton as
    /// null.
    /// </summary>
    [Parameter]
    public string ConsumptionReportUrl { get; set; }

    /// <summary>
    /// Rendered as the first entry of the dropdown; a null fragment adds nothing.
    /// </summary>
    [Parameter] 
    public RenderFragment GenerateReportButton { get; set; }
    
    /// <summary>
    /// Rendered before the Download label inside the download button; a null fragment adds nothing
    /// there.
    /// </summary>
    [Parameter] 
    public RenderFragment DownloadReportSpinner { get; set; }

    [Parameter] 
    public EventCallback DownloadReport { get; set; }

    /// <summary>
    /// Cast to int? when passed on, so an unset value arrives as 0, never as null.
    /// </summary>
    [Parameter]
    public int OrgItemId { get; set; }

    // -----------------------------------------------------------------------------------------------------------------

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        try
        {
            // Stop initialization if Blazor user just click NavLink but not yet the component is not re-rendered
            // Otherwise it may throw invalid reference exception in _btnMenu HtmlElement
            if (_isDisposed)
            {
                return;
            }

            if (firstRender)
            {
                // Runs once, after the first render has filled _btnMenu; the returned object is
                // stored for DisposeAsync.
                _menuClickOutside = await CommonJs.InitMenuClickOutside(_btnMenu, true);

                // The component may have been disposed while the setup call was awaited.
                if (_isDisposed)
                {
                    // A DisposeAsync that ran during the await already set the flag but found no
                    // object, so calling it again releases the one this await produced.
                    await DisposeAsync();
                }
            }
        }
        catch (ObjectDisposedException)
        {
            _isDisposed = true;

            // Ignore it, set a flag that component is disposed
        }

        await base.OnAfterRenderAsync(firstRender);
    }
    
    public async ValueTask DisposeAsync()
    {
        // Setting the flag before any await lets a first-render setup that resumes later see it
        // and dispose what it created.
        _isDisposed = true;

        if(_menuClickOutside is not null)
        {
            // The script's dispose function is called first while the reference is still valid;
            // clearing the field afterwards makes a repeat call skip this block.
            await _menuClickOutside.InvokeVoidAsync("dispose");            
            await _menuClickOutside.DisposeAsync();
            _menuClickOutside = null;
        }
    }

    // -----------------------------------------------------------------------------------------------------------------
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "div");
        builder.AddAttribute(1, "class", "gr-dropdown");
        builder.AddAttribute(2, "b-xx37sqbyyg");
        // This wrapper, which holds both the main button and the dropdown, is the element handed
        // to the click-outside setup.
        builder.AddElementReferenceCapture(3, value => _btnMenu = value);

        builder.OpenComponent<Button>(4);
        builder.AddComponentParameter(5, "IconClass", "brilalin-plus");
        builder.AddComponentParameter(6, "Style", ButtonStyle.Primary);
        builder.AddComponentParameter(7, "Class", "btn-container");
        builder.AddComponentParameter(8, "IsLoading", IsGenerateButtonLoading);
        builder.AddAttribute(9, "ChildContent", (RenderFragment)(content =>
        {
            content.OpenElement(10, "span");
            content.AddAttribute(11, "class", "text");
            content.AddAttribute(12, "b-xx37sqbyyg");
            // With the standard resource-based localizer, a missing entry returns the key itself
            // as Value.
            content.AddContent(13, Loc["GenerateReport"].Value);
            content.CloseElement();
            content.AddMarkupContent(14, "\r\n        <span class=\"brilalin-arrow\" b-xx37sqbyyg></span>");
        }));
        builder.CloseComponent();
        builder.AddMarkupContent(15, "\r\n    ");

        builder.OpenElement(16, "div");
        builder.AddAttribute(17, "class", "gr-dropdown-menu w-dropdown-menu");
        // Clicks on any dropdown entry stop here and do not bubble up to the wrapper or outer
        // elements.
        builder.AddEventStopPropagationAttribute(18, "onclick", true);
        builder.AddAttribute(19, "b-xx37sqbyyg");
        builder.AddContent(20, GenerateReportButton);
        builder.AddMarkupContent(21, "\r\n        ");

        builder.OpenElement(22, "div");
        builder.AddAttribute(23, "class", "gr-dropdown-menu-item");
        builder.AddAttribute(24, "b-xx37sqbyyg");
        builder.OpenComponent<Button>(25);
        builder.AddComponentParameter(26, "IconClass", "brilalin-download-arrow-right");
        // Because this component is the receiver, it re-renders after the parent's DownloadReport
        // handler completes; with no delegate set, the click does nothing.
        builder.AddComponentParameter(27, "OnClick", EventCallback.Factory.Create(this, async () => await DownloadReport.InvokeAsync()));
        builder.AddComponentParameter(28, "Class", "btn-menu");
        builder.AddAttribute(29, "ChildContent", (RenderFragment)(content =>
        {
            content.AddContent(30, DownloadReportSpinner);
            content.AddMarkupContent(31, "\r\n                ");
            content.AddContent(32, Loc["DownloadReport"].Value);
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(33, "\r\n        ");

        builder.OpenElement(34, "div");
        builder.AddAttribute(35, "class", "gr-dropdown-menu-item");
        builder.AddAttribute(36, "b-xx37sqbyyg");
        builder.OpenComponent<LinkButton>(37);
        builder.AddComponentParameter(38, "Url", ConsumptionReportUrl);
        // The _blank target opens the report in a new browsing context, so the dashboard page
        // stays in place.
        builder.AddComponentParameter(39, "Target", "_blank");
        builder.AddComponentParameter(40, "IconClass", "brilalin-eye");
        builder.AddComponentParameter(41, "Class", "btn btn-default btn-menu");
        builder.AddAttribute(42, "ChildContent", (RenderFragment)(content =>
        {
            content.AddContent(43, Loc["ViewReport"].Value);
        }));
        builder.CloseComponent();
        builder.CloseElement();
        builder.AddMarkupContent(44, "\r\n        ");

        builder.OpenComponent<AzureManagementPortal>(45);
        builder.AddComponentParameter(46, "DisplayMode", AzureManagementPortalDisplayMode.Button);
        builder.AddComponentParameter(47, "OrgItemId", (int?)OrgItemId);
        builder.AddComponentParameter(48, "ReserveEmptySpace", true);
        builder.AddComponentParameter(49, "MobileMode", true);
        builder.CloseComponent();

        builder.CloseElement();
        builder.CloseElement();
    }
}
