/*
 * Renders an accordion-style card whose header click shows or hides a body fragment. The open
 * state lives in _isCollapsed, which is seeded from the Collapsed parameter and flipped by header
 * clicks; each click reports the new state through CollapsedChanged. On every parameter update the
 * parent's Collapsed value is adopted only when it differs from the last one received. Because of
 * this, a parent that re-renders with an unchanged value does not undo a user's toggle. ThinLayout
 * selects a compact header and is cleared whenever ViewModeHelper.GetIsVw is true for the cascaded
 * ViewMode.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;
using System.Globalization;

namespace TalleRex.Core.WebPortal.Components.FormControls;

public class CollapsedPanel : ComponentBase
{
    /// <summary>
    /// Set once in OnInitialized to a 32-digit GUID with no hyphens. The outer div uses
    /// js_accordion-{_id} and the body container uses the same id with an "a" suffix.
    /// </summary>
    private string _id;
    private bool _isCollapsed;
    /// <summary>
    /// The last Collapsed value received from the parent. OnParametersSetAsync compares against it
    /// to tell a real parent change from a repeated value.
    /// </summary>
    private bool _lastParentCollapsed;

    protected override void BuildRenderTree(Microsoft.AspNetCore.Components.Rendering.RenderTreeBuilder __builder)
    {
        if (Visible)
        {
            __builder.OpenElement(0, "div");
            // Example: ThinLayout false, Bordered true and Class x give "accordion accordion-clean
            // mb-1 border rounded x". With ThinLayout true the spacing and border classes drop
            // out, whatever Bordered is.
            __builder.AddAttribute(1, "class", "accordion " + (ThinLayout ? "" : "accordion-clean mb-1") + " " + (!ThinLayout && Bordered ? "border rounded" : "") + " " + Class);
            __builder.AddAttribute(2, "id", "js_accordion-" + _id);
            __builder.AddAttribute(3, "b-ik08nbhxmm");
            __builder.OpenElement(4, "div");
            __builder.AddAttribute(5, "class", "card collapsed-panel-card overflow-visible-card " + ((ThinLayout || SeparateHeaderLink) ? "" : "pl-3 pr-3"));
            __builder.AddAttribute(6, "b-ik08nbhxmm");
            __builder.OpenElement(7, "div");
            __builder.AddAttribute(8, "class", "card-header color-info-500");
            __builder.AddAttribute(9, "b-ik08nbhxmm");
            // With SeparateHeaderLink the header is plain content and only the icon on the right
            // is the toggle link; that icon shows even when Enabled is false. Otherwise the whole
            // header is the link.
            if (SeparateHeaderLink)
            {
                __builder.OpenElement(10, "div");
                __builder.AddAttribute(11, "class", "collapsed-panel-title d-flex align-items-center bg-primary-500 pt-1 pb-1 pl-3 pr-3 mb-3");
                __builder.AddAttribute(12, "b-ik08nbhxmm");
                __builder.AddContent(13, Header);
                __builder.AddMarkupContent(14, "\r\n                        ");
                __builder.OpenElement(15, "a");
                __builder.AddAttribute(16, "href", "javascript:void(0);");
                __builder.AddAttribute(17, "class", "ml-auto");
                __builder.AddAttribute<MouseEventArgs>(18, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleCollapsed));
                // bool.ToString gives True or False, so the result is lowercased to the true/false
                // form that aria-expanded expects.
                __builder.AddAttribute(19, "aria-expanded", (!_isCollapsed).ToString(CultureInfo.InvariantCulture).ToLowerInvariant());
                __builder.AddAttribute(20, "b-ik08nbhxmm");
                __builder.OpenElement(21, "span");
                __builder.AddAttribute(22, "class", "bg-primary-500");
                __builder.AddAttribute(23, "b-ik08nbhxmm");
                __builder.OpenElement(24, "i");
                __builder.AddAttribute(25, "class", (_isCollapsed ? CollapsedIconCssClass : ExpandedIconCssClass) + " fs-xl");
                __builder.AddAttribute(26, "b-ik08nbhxmm");
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
            }
            else
            {
                __builder.OpenElement(27, "a");
                __builder.AddAttribute(28, "href", "javascript:void(0);");
                __builder.AddAttribute(29, "class", "collapsed-panel-title card-title " + (ThinLayout ? "pt-1 pb-1" : ""));
                __builder.AddAttribute<MouseEventArgs>(30, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ToggleCollapsed));
                __builder.AddAttribute(31, "aria-expanded", (!_isCollapsed).ToString(CultureInfo.InvariantCulture).ToLowerInvariant());
                __builder.AddAttribute(32, "b-ik08nbhxmm");
                // In the normal layout the header comes before the icon, and ml-auto pushes the
                // icon to the right. In the thin layout the header comes after the icon, and mr-2
                // spaces the icon from the text.
                if (!ThinLayout)
                {
                    __builder.AddContent(33, Header);
                }
                if (Enabled && DisplayCollapseIcon)
                {
                    __builder.OpenElement(34, "span");
                    __builder.AddAttribute(35, "class", ThinLayout ? "mr-2" : "ml-auto");
                    __builder.AddAttribute(36, "b-ik08nbhxmm");
                    __builder.OpenElement(37, "i");
                    __builder.AddAttribute(38, "class", (_isCollapsed ? CollapsedIconCssClass : ExpandedIconCssClass) + " fs-xl");
                    __builder.AddAttribute(39, "b-ik08nbhxmm");
                    __builder.CloseElement();
                    __builder.CloseElement();
                }
                if (ThinLayout)
                {
                    __builder.AddContent(40, Header);
                }
                __builder.CloseElement();
            }
            __builder.CloseElement();
            // A disabled panel renders no body at all rather than a collapsed one. For an enabled
            // panel, the "collapse" or "collapse show" class is what hides or shows the body.
            if (Enabled)
            {
                __builder.OpenElement(41, "div");
                __builder.AddAttribute(42, "id", "js_accordion-" + _id + "a");
                __builder.AddAttribute(43, "class", "collapsed-panel-collapse " + (_isCollapsed ? "collapse" : "collapse show") + " " + (SeparateHeaderLink ? "pl-3 pr-3" : ""));
                __builder.AddAttribute(44, "b-ik08nbhxmm");
                __builder.OpenElement(45, "div");
                __builder.AddAttribute(46, "class", "collapsed-panel-content");
                __builder.AddAttribute(47, "b-ik08nbhxmm");
                __builder.OpenElement(48, "div");
                __builder.AddAttribute(49, "class", "card-body " + BodyClass);
                __builder.AddAttribute(50, "b-ik08nbhxmm");
                __builder.AddContent(51, Body);
                __builder.CloseElement();
                __builder.CloseElement();
                __builder.CloseElement();
            }
            __builder.CloseElement();
            __builder.CloseElement();
        }
    }

    [Parameter]
    public bool Collapsed { get; set; }

    [Parameter]
    public EventCallback<bool> CollapsedChanged { get; set; }

    [Parameter]
    public bool ThinLayout { get; set; }

    [Parameter]
    public RenderFragment Header { get; set; }

    [Parameter]
    public RenderFragment Body { get; set; }

    [Parameter]
    public bool Enabled { get; set; } = true;

    [Parameter]
    public bool Visible { get; set; } = true;

    [Parameter]
    public string Class { get; set; }

    [Parameter]
    public string BodyClass { get; set; }

    [Parameter]
    public string ExpandedIconClass { get; set; }

    [Parameter]
    public string CollapsedIconClass { get; set; }

    [Parameter]
    public bool SeparateHeaderLink { get; set; }

    [Parameter]
    public bool DisplayCollapseIcon { get; set; } = true;

    [Parameter]
    public bool Bordered { get; set; } = true;

    [CascadingParameter]
    public ViewMode ViewMode { get; set; }

    /// <summary>
    /// A non-blank ExpandedIconClass wins. Otherwise the default is "fal fa-chevron-up", or "fal
    /// fa-minus" in the thin layout. The collapsed icon below follows the same rule with
    /// fa-chevron-down and fa-plus.
    /// </summary>
    private string ExpandedIconCssClass
    {
        get
        {
            if (!string.IsNullOrWhiteSpace(ExpandedIconClass))
            {
                return ExpandedIconClass;
            }
            return "fal " + (ThinLayout ? "fa-minus" : "fa-chevron-up");
        }
    }

    private string CollapsedIconCssClass
    {
        get
        {
            if (!string.IsNullOrWhiteSpace(CollapsedIconClass))
            {
                return CollapsedIconClass;
            }
            return "fal " + (ThinLayout ? "fa-plus" : "fa-chevron-down");
        }
    }

    protected override void OnInitialized()
    {
        _id = Guid.NewGuid().ToString("N");
        // Both fields start from the same value, so the first OnParametersSetAsync sees no change
        // and keeps this state.
        _isCollapsed = Collapsed;
        _lastParentCollapsed = Collapsed;
        base.OnInitialized();
    }

    protected override async Task OnParametersSetAsync()
    {
        // Reassigned on every parameter update from the value the parent has just supplied. The
        // thin layout is therefore turned off whenever GetIsVw reports true for the cascaded
        // ViewMode.
        ThinLayout = !ViewModeHelper.GetIsVw(ViewMode) && ThinLayout;
        // Example: the parent passes Collapsed false and the user collapses the panel. If the
        // parent re-renders still passing false, nothing changes here and the panel stays
        // collapsed. If the parent binds Collapsed two-way, CollapsedChanged makes it pass true;
        // that differs from the stored false, so both fields move to true.
        if (Collapsed != _lastParentCollapsed)
        {
            _isCollapsed = Collapsed;
            _lastParentCollapsed = Collapsed;
        }
        await base.OnParametersSetAsync();
    }

    /// <summary>
    /// Does nothing when Enabled is false. The local state flips before the callback is awaited, so
    /// the panel changes even when no parent listens.
    /// </summary>
    private async Task ToggleCollapsed()
    {
        if (!Enabled)
        {
            return;
        }
        _isCollapsed = !_isCollapsed;
        await CollapsedChanged.InvokeAsync(_isCollapsed);
    }
}
