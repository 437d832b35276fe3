using System;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace TalleRex.Core.WebPortal.Components.FormControls;

/// <summary>
/// A base component for creating inputs.
/// </summary>
/// <typeparam name="TValue">The type of the value.</typeparam>
public abstract class InputComponentBase<TValue> : EditorComponentBase
{
    #region Parameters

    /// <summary>A collection of additional attributes that will be applied to the created element.</summary>
    [Parameter(CaptureUnmatchedValues = true)]
    public IReadOnlyDictionary<string, object>? AdditionalAttributes { get; set; }

    /// <summary>Gets or sets the current value of the input.</summary>
    [Parameter]
    public TValue? Value { get; set; }

    /// <summary>Gets or sets a callback that updates the bound value.</summary>
    [Parameter]
    public EventCallback<TValue> ValueChanged { get; set; }

    /// <summary>Gets or sets a callback that fires when the bound value is changed.</summary>
    [Parameter]
    public EventCallback OnChanged { get; set; }

    #endregion Parameters

    #region Public Properties

    #region CurrentValue

    /// <summary>
    /// The current value with get/set overrides.
    /// </summary>
    protected TValue? CurrentValue
    {
        // No separate backing field: reads and writes go straight to the Value parameter, so a
        // parent re-render can overwrite a local change.
        get => Value;
        set
        {
            // Skip the set entirely if the value hasn't changed.
            if (EqualityComparer<TValue>.Default.Equals(value, Value))
            {
                return;
            }

            // Order matters: Value is updated first so ValueChanged sees the new value, then
            // OnChanged, then validation notification.
            Value = value;
            // Callbacks are started without awaiting, so async handlers may still be running when
            // validation is notified and the setter returns.
            ValueChanged.InvokeAsync(Value);
            OnChanged.InvokeAsync();
            NotifyFieldChanged();
        }
    }

    #endregion CurrentValue

    #region Class

    /// <summary>
    /// Empty when unbound to a form field, so inputs outside an EditForm get no validation classes.
    /// </summary>
    private string FieldClass
        => FieldIdentifier.HasValue ? EditContext?.FieldCssClass(FieldIdentifier.Value) ?? string.Empty : string.Empty;

    /// <summary>
    /// Gets the concatenation of all classes to be applied to this element.
    /// As well as additional attributes, this includes any classes required for
    /// form validation.
    /// </summary>
    protected string? Class
    {
        get
        {
            // A caller "class" attribute is merged with the validation class; null or empty falls
            // back to the validation class alone.
            if (AdditionalAttributes != null &&
                AdditionalAttributes.TryGetValue("class", out var @class) &&
                !string.IsNullOrEmpty(Convert.ToString(@class, CultureInfo.InvariantCulture)))
            {
                // With no field identifier this leaves a trailing space, e.g. "foo ", which is
                // harmless in a class list.
                return $@"{@class} {FieldClass}";
            }

            return FieldClass;
        }
    }

    #endregion Class

    #region HandleInput

    /// <summary>
    /// A ChangeEventHandler instance for the <c>onchange</c> event that updates <see cref="CurrentValue"/>.
    /// </summary>
    protected EventCallback<ChangeEventArgs> HandleInput
        => EventCallback.Factory.CreateBinder<TValue?>(this, value => CurrentValue = value, CurrentValue);

    #endregion HandleInput

    #endregion Public Properties
}
