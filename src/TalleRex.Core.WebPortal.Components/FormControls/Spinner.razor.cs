using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Components.FormControls;

#pragma warning disable CA1727 // Use 'PascalCase' for named placeholders in the logging message template

/// <summary>
/// Loading indicator with an optional text label.
/// </summary>
public class Spinner : ComponentBase
{
    #region Properties

    /// <summary>
    /// Extra classes appended to the outer span.
    /// </summary>
    [Parameter]
    public string? Class { get; set; }

    /// <summary>
    /// Font Awesome icon class. Default: 'fa-1x'.
    /// </summary>
    [Parameter]
    public string IconClass { get; set; } = "fa-1x";

    /// <summary>
    /// <see langword="true" /> to display a text label below the spinner.
    /// </summary>
    [Parameter]
    public bool DisplayLabel { get; set; }

    /// <summary>
    /// Custom text label string. Overrides default "Loading" message.
    /// </summary>
    [Parameter]
    public string? CustomLabel { get; set; }

    /// <summary>
    /// Supplies the default label text when CustomLabel is not set.
    /// </summary>
    [Inject]
    private IStringLocalizer<Spinner> Localize { get; set; }

    #endregion

    /// <inheritdoc />
    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenElement(0, "span");
        builder.AddAttribute(1, "class", "cynedex-spinner " + Class);

        builder.OpenElement(2, "span");
        builder.AddAttribute(3, "class", "cynedex-spinner__ring " + IconClass);
        builder.CloseElement();

        // Setting CustomLabel shows the label even when DisplayLabel is false.
        if (DisplayLabel || CustomLabel is not null)
        {
            builder.OpenElement(4, "span");
            builder.AddAttribute(5, "class", "cynedex-spinner__label");
            builder.AddContent(6, CustomLabel ?? Localize["LoadingLabel"].Value);
            builder.CloseElement();
        }

        builder.CloseElement();
    }
}
