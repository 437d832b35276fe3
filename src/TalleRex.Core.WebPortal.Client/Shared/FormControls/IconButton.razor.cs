/*
 * Renders a span that acts as an accessible icon button, with an inner icon element, and routes
 * mouse clicks and Enter or Space key presses to ButtonClick. Access is checked once through the
 * cascaded IAuthorizeControl, first awaited in OnInitializedAsync. The result drives the disabled
 * look and is checked again on each click. A permitted click navigates to NavigateUrl, if set, and
 * then invokes OnClick.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using TalleRex.Core.WebPortal.Client.Services;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Dto.Common;

namespace TalleRex.Core.WebPortal.Client.Shared.FormControls;

public class IconButton : ComponentBase
{
    /// <summary>
    /// Valueless attribute written on both elements so that scoped CSS selectors match them.
    /// </summary>
    private const string ScopeAttribute = "b-347ujfrf6k";

    [Inject]
    private IconsService I { get; set; } = default!;

    [Inject]
    private NavigationManager NavigationManager { get; set; } = default!;

    #region [Parameters]
    [Parameter]
    public IconUi? Icon { get; set; }

    [Parameter]
    public string? Title { get; set; }

    [Parameter]
    public string? Class { get; set; }

    [Parameter]
    public string? NavigateUrl { get; set; }
    
    [Parameter]
    public EventCallback OnClick { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public AuthAccessType? Access { get; set; }
    
    [CascadingParameter]
    public IAuthorizeControl? AuthControl { get; set; }
    
    [Parameter(CaptureUnmatchedValues = true)]
    public Dictionary<string, object>? InputAttributes { get; set; } = new();
    #endregion

    /// <summary>
    /// Lazy makes HasAccess run at most once per instance, using the Access and AuthControl values
    /// present at first use, so later parameter changes are not re-evaluated. Without Access or a
    /// cascaded control, the button counts as authorized.
    /// </summary>
    private readonly Lazy<Task<bool>> _authorizedFunc;

    public IconButton()
    {
        _authorizedFunc = new Lazy<Task<bool>>(() =>
        {
            if (AuthControl is not null && Access.HasValue)
            {
                return AuthControl.HasAccess(Access.Value);
            }

            return Task.FromResult(true);
        });
    }

    /// <summary>
    /// Starts true, so a render made while the access task is still pending shows the button
    /// enabled. ButtonClick still awaits the same task before acting.
    /// </summary>
    private bool _isAuthorized = true;

    private async Task ButtonClick()
    {
        // A span has no native disabled state, so clicks still arrive and must be ignored here.
        if (Disabled)
        {
            return;
        }

        if (await _authorizedFunc.Value == false)
        {
            return;
        }

        // Navigation runs before OnClick, and both run when both are set.
        if (!string.IsNullOrEmpty(NavigateUrl))
        {
            NavigationManager.NavigateTo(NavigateUrl, false);
        }

        if (OnClick.HasDelegate)
        {
            await OnClick.InvokeAsync();
        }
    }
    
    private async Task ButtonKeyDown(KeyboardEventArgs eventArgs)
    {
        // Mirrors native button keyboard behaviour and also accepts "Spacebar" as a key name for
        // Space.
        if (!IsDisabled && eventArgs.Key is "Enter" or " " or "Spacebar")
        {
            await ButtonClick();
        }
    }

    private string GetTitle() => Title ?? string.Empty;

    private string GetTitleClass()
    {
        return string.IsNullOrWhiteSpace(GetTitle()) ? string.Empty : "has-tooltip";
    }
    
    private bool IsDisabled => Disabled || _isAuthorized == false;

    private string GetDisabledClass()
    {
        return IsDisabled ? "disabled" : string.Empty;
    }
    
    private string GetAdditionalClass() => Class ?? "";

    private string GetIconClass()
    {
        return Icon is null ? string.Empty : I.Class(Icon);
    }

    protected override async Task OnInitializedAsync()
    {
        _isAuthorized = await _authorizedFunc.Value;
        await base.OnInitializedAsync();
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "span");
        // Empty parts leave extra spaces. For example, Class "primary" with Disabled set and Title
        // "Edit" gives "icon-button primary disabled has-tooltip".
        builder.AddAttribute(1, "class", "icon-button " + GetAdditionalClass() + " " + GetDisabledClass() + " " + GetTitleClass());
        builder.AddAttribute(2, "title", GetTitle());
        builder.AddAttribute(3, "role", "button");
        // A value of -1 takes a disabled button out of the tab order.
        builder.AddAttribute(4, "tabindex", IsDisabled ? -1 : 0);
        builder.AddAttribute(5, "aria-disabled", IsDisabled);
        builder.AddAttribute(6, "onclick", EventCallback.Factory.Create<MouseEventArgs>(this, ButtonClick));
        builder.AddAttribute(7, "onkeydown", EventCallback.Factory.Create<KeyboardEventArgs>(this, ButtonKeyDown));
        builder.AddAttribute(8, ScopeAttribute);
        // Added last, so a captured attribute with the same name as one above, such as class,
        // replaces it.
        builder.AddMultipleAttributes(9, InputAttributes);
        builder.OpenElement(10, "i");
        builder.AddAttribute(11, "class", GetIconClass());
        builder.AddAttribute(12, ScopeAttribute);
        builder.CloseElement();
        builder.CloseElement();
    }
}
