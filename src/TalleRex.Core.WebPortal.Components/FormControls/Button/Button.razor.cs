using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Web;

namespace TalleRex.Core.WebPortal.Components.FormControls.Button;

/// <summary>
/// Styled button control with built-in authorization support.
/// </summary>
public partial class Button : ComponentBase
{
    #region Properties

    /// <summary>
    /// Gets or sets the child content displayed inside the button.
    /// </summary>
    [Parameter]
    public RenderFragment ChildContent { get; set; }

    /// <summary>
    /// Gets or sets additional input attributes passed directly to the button element.
    /// </summary>
    [Parameter(CaptureUnmatchedValues = true)]
    public Dictionary<string, object> InputAttributes { get; set; } = new();

    /// <summary>
    /// Gets or sets whether the button is visible.
    /// </summary>
    [Parameter]
    public bool Visible { get; set; } = true;

    /// <summary>
    /// Gets or sets icon CSS class.
    /// </summary>
    [Parameter]
    public string IconClass { get; set; }

    /// <summary>
    /// Gets or sets whether the icon is rendered after the text content.
    /// </summary>
    [Parameter]
    public bool IsIconAfter { get; set; }

    /// <summary>
    /// Gets or sets whether the button should show a loading spinner.
    /// </summary>
    [Parameter]
    public bool IsLoading { get; set; }

    /// <summary>
    /// Gets or sets optional navigation URL.
    /// </summary>
    [Parameter]
    public string NavigateUrl { get; set; }

    /// <summary>
    /// Gets or sets the click callback.
    /// </summary>
    [Parameter]
    public EventCallback OnClick { get; set; }

    /// <summary>
    /// Gets or sets whether the button is disabled.
    /// </summary>
    [Parameter]
    public bool Disabled { get; set; }

    /// <summary>
    /// Gets or sets the CSS class for the button.
    /// </summary>
    [Parameter]
    public string Class { get; set; }

    /// <summary>
    /// Gets or sets the button type.
    /// </summary>
    [Parameter]
    public ButtonType Type { get; set; }

    /// <summary>
    /// Gets or sets the button visual style.
    /// </summary>
    [Parameter]
    public ButtonStyle Style { get; set; }

    /// <summary>
    /// Gets or sets the button size.
    /// </summary>
    [Parameter]
    public ButtonSize Size { get; set; }

    /// <summary>
    /// Gets or sets the required access type for button usage.
    /// If null, no authorization is required.
    /// </summary>
    [Parameter]
    public AuthAccessType? Access { get; set; }

    /// <summary>
    /// Gets or sets the cascading authorization control.
    /// </summary>
    [CascadingParameter]
    public IAuthorizeControl AuthControl { get; set; }

    #endregion

    #region Private Fields

    /// <summary>
    /// Starts true so the button is enabled before the authorization check completes during
    /// initialization.
    /// </summary>
    private bool _isAuthorized = true;
    /// <summary>
    /// Lazy so the access check runs at most once per instance; both initialization and every click
    /// reuse the same task.
    /// </summary>
    private readonly System.Lazy<Task<bool>> _authorizedFunc;

    #endregion

    #region Injected Properties

    [Inject]
    private NavigationManager NavigationManager { get; set; }

    #endregion

    #region Computed Properties

    /// <summary>
    /// Gets whether the button is disabled due to loading, explicit disabled state, or authorization.
    /// </summary>
    private bool IsDisabled => Disabled || IsLoading || !_isAuthorized;

    private bool HasIcon => !string.IsNullOrWhiteSpace(IconClass);

    /// <summary>
    /// Empty or whitespace parts are dropped, e.g. Style text "btn-primary", no size text, not
    /// loading and Class "w-100" give "btn btn-primary w-100".
    /// </summary>
    private string ButtonClass =>
        string.Join(
            " ",
            new[]
            {
                "btn",
                Helpers.EnumHelper.GetText(Style),
                Helpers.EnumHelper.GetText(Size),
                IsLoading ? "btn-loading" : null,
                Class
            }.Where(x => !string.IsNullOrWhiteSpace(x)));

    #endregion

    #region Constructor

    public Button()
    {
        // The factory reads AuthControl and Access when first evaluated, not in the constructor,
        // so cascading and regular parameters are already set by then.
        _authorizedFunc = new Lazy<Task<bool>>(() =>
        {
            // Authorization applies only when both a cascading control exists and Access is set;
            // missing either means access is granted.
            if (AuthControl != null && Access.HasValue)
            {
                return AuthControl.HasAccess(Access.Value);
            }

            return Task.FromResult(true);
        });
    }

    #endregion

    #region Lifecycle

    /// <summary>
    /// Because the access result is cached, later changes to Access or AuthControl do not trigger a
    /// new check.
    /// </summary>
    protected override async Task OnInitializedAsync()
    {
        _isAuthorized = await _authorizedFunc.Value;
        await base.OnInitializedAsync();
    }

    #endregion

    #region Private Methods

    private async Task ButtonClick()
    {
        // Rechecks the same conditions as IsDisabled, since the rendered disabled attribute alone
        // does not stop a click arriving while state changes; the cached authorization task is
        // awaited rather than the field.
        if (Disabled || IsLoading || !await _authorizedFunc.Value)
        {
            return;
        }

        // Navigation starts before OnClick runs, so a handler still executes after a NavigateUrl
        // is given.
        if (!string.IsNullOrEmpty(NavigateUrl))
        {
            NavigationManager.NavigateTo(NavigateUrl);
        }

        if (OnClick.HasDelegate)
        {
            await OnClick.InvokeAsync();
        }
    }

    private RenderFragment GetVisualContent() =>
        builder =>
        {
            // While loading, the spinner replaces the icon; the icon is never shown together with
            // the spinner.
            if (IsLoading)
            {
                // Sequence numbers are fixed per branch so the renderer can diff the spinner and
                // icon span consistently.
                builder.OpenComponent<Spinner>(0);
                builder.CloseComponent();
                return;
            }

            if (HasIcon)
            {
                builder.OpenElement(1, "span");
                builder.AddAttribute(2, "class", IconClass);
                builder.CloseElement();
            }
        };

    #endregion
}
