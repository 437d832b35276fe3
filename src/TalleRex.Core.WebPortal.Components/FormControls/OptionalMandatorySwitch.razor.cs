namespace TalleRex.Core.WebPortal.Components.FormControls;

/// <summary>
/// Represents a optional mandatory switch component.
/// </summary>
public partial class OptionalMandatorySwitch : ComponentBase
{
    #region Parameters

    /// <summary>
    /// Gets or sets the value.
    /// </summary>
    [Parameter] public bool Value { get; set; }

    /// <summary>
    /// Gets or sets the event callback that is invoked after the Value property has changed.
    /// </summary>
    [Parameter] public EventCallback<bool> ValueChanged { get; set; }

    /// <summary>
    /// Gets or sets an event callback that is invoked after the Value property has changed.
    /// </summary>
    [Parameter] public EventCallback<bool> OnChanged { get; set; }

    /// <summary>
    /// Gets or sets the text to display for the label that corresponds to a value set to false.
    /// </summary>
    [Parameter] public string? OptionalText { get; set; }

    /// <summary>
    /// Gets or sets the text to display for the label that corresponds to a value set to true.
    /// </summary>
    [Parameter] public string? MandatoryText { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the component is disabled.
    /// </summary>
    [Parameter] public bool Disabled { get; set; } = false;

    /// <summary>
    /// Gets or sets the css class.
    /// </summary>
    [Parameter] public string Class { get; set; } = string.Empty;

    /// <summary>
    /// A localizer for <see cref="OptionalMandatorySwitch"/>.
    /// </summary>
    [Inject] private IStringLocalizer<OptionalMandatorySwitch> Loc { get; set; } = null!;

    #endregion

    /// <summary>
    /// A local event method which will be passed to the enclosed <see cref="Switch"/> component.
    /// It will set the <see cref="Value"/> and call the <see cref="ValueChanged"/> event callback, as well as the <see cref="OnChanged"/> event callback.
    /// </summary>
    /// <param name="value"></param>
    /// <returns></returns>
    private async Task OnValueChanged(bool value)
    {
        // The local Value is set first so this component shows the new state even if the parent
        // does not bind it back.
        Value = value;
        // ValueChanged runs before OnChanged so a two-way binding is updated before any change
        // handler reads it.
        await ValueChanged.InvokeAsync(value);
        await OnChanged.InvokeAsync(value);
    }
}
