/*
 * Renders an anchor styled as a button, with an optional spinner or icon, child content, and an
 * authorization gate. The constructor builds a Lazy task that asks the cascaded IAuthorizeControl
 * about Access. OnInitializedAsync awaits that task into _isAuthorized, and OnClickHandler awaits
 * the same cached task again. Disabled, IsLoading or a failed authorization each render the link
 * with the "disabled" class and a void href and stop the click before OnClick runs.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Components.FormControls;

public class LinkButton : ComponentBase
{

    /// <summary>
    /// Starts true, so until the awaited check in OnInitializedAsync finishes, any render shows the
    /// link enabled. Clicks in that window still await the same check in OnClickHandler.
    /// </summary>
    private bool _isAuthorized = true;

    #region Properties

    [Parameter]
    public string? Class { get; set; }

    [Parameter]
    public string? IconClass { get; set; }

    [Parameter]
    public bool Visible { get; set; } = true;

    [Parameter]
    public string? Title { get; set; }

    [Parameter]
    public RenderFragment? ChildContent { get; set; }

    [Parameter]
    public EventCallback OnClick { get; set; }

    [Parameter]
    public string? Url { get; set; }

    [Parameter]
    public string Style { get; set; } = "";

    [Parameter]
    public bool IsLoading { get; set; }

    [Parameter]
    public bool Disabled { get; set; }

    [Parameter]
    public string SpinnerIconClass { get; set; } = "fa-1x";

    [Parameter]
    public string? Target { get; set; }

    [Parameter]
    public string? Type { get; set; }

    [Parameter]
    public AuthAccessType? Access { get; set; }

    [CascadingParameter]
    public IAuthorizeControl? AuthControl { get; set; }

    private bool IsDisabled()
    {
        return Disabled || IsLoading || !_isAuthorized;
    }

    /// <summary>
    /// An onclick attribute is added only when OnClick has a delegate; otherwise the shared empty
    /// dictionary adds nothing. A new dictionary is built on each read while a delegate exists.
    /// </summary>
    private IReadOnlyDictionary<string, object>? ClickAttributes => OnClick.HasDelegate
        ? new Dictionary<string, object>(new[] { new KeyValuePair<string, object>("onclick", EventCallback.Factory.Create(this, OnClickHandler)) })
        : EmptyAttributes;

    private static readonly IReadOnlyDictionary<string, object> EmptyAttributes = new Dictionary<string, object>();

    #endregion

    #region Methods

    public LinkButton()
    {
        // Lazy caches the task, so HasAccess is called at most once per instance. It reads
        // AuthControl and Access at the first .Value, which happens in OnInitializedAsync after
        // parameters are set. A missing AuthControl or a null Access counts as authorized.
        _authorizedFunc = new Lazy<Task<bool>>(() =>
        {
            if (AuthControl is not null && Access.HasValue)
                return AuthControl.HasAccess(Access.Value);

            return Task.FromResult(true);
        });
    }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        if (!Visible)
            return;

        builder.OpenElement(0, "a");
        // A missing Url or any disabled state yields a void href, so a disabled link with a Url
        // does not navigate.
        builder.AddAttribute(1, "href", string.IsNullOrEmpty(Url) || IsDisabled() ? "javascript: void(0);" : Url);
        builder.AddMultipleAttributes(2, ClickAttributes);
        builder.AddAttribute(3, "class", "has-tooltip " + Class + " " + (IsDisabled() ? "disabled" : ""));
        builder.AddAttribute(4, "title", Title);
        builder.AddAttribute(5, "target", Target);
        builder.AddAttribute(6, "type", Type);
        builder.AddAttribute(7, "style", Style);

        // While loading the spinner takes the place of IconClass, and ChildContent is still
        // rendered after it.
        if (IsLoading)
        {
            builder.OpenComponent<Spinner>(9);
            builder.AddComponentParameter(10, "IconClass", SpinnerIconClass);
            builder.CloseComponent();
        }
        else if (!string.IsNullOrEmpty(IconClass))
        {
            builder.OpenElement(11, "i");
            builder.AddAttribute(12, "class", IconClass);
            builder.CloseElement();
        }

        builder.AddContent(14, ChildContent);
        builder.CloseElement();
    }

    protected override async Task OnInitializedAsync()
    {
        _isAuthorized = await _authorizedFunc.Value;

        await base.OnInitializedAsync();
    }

    #endregion

    #region Methods

    private async Task OnClickHandler()
    {
        // Awaits the cached authorization task again, without a second HasAccess call.
        if (!await _authorizedFunc.Value)
            return;
        
        // Checked again at click time because Disabled or IsLoading may have changed since the
        // render.
        if (IsDisabled())
            return;

        await OnClick.InvokeAsync();
    }

    #endregion

    #region Instance variables

    private Lazy<Task<bool>> _authorizedFunc;

    #endregion

}
