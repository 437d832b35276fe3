using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Components.FormControls
{
    /// <summary>
    /// A number input that supports an override flag.
    /// </summary>
    /// <remarks>
    /// Pairs a nullable 'value override' with a checkbox toggle. When the checkbox is checked, the
    /// OverrideValue mirrors the user's typed value. When unchecked, the value is cleared
    /// (null) and the inner input is disabled, showing the inherited value as read-only preview.
    /// </remarks>
    public class OverridableNumberInput<T> : ComponentBase where T : struct
    {
        #region Properties

        /// <summary>
        /// The current override value (nullable). Null = inherit.
        /// </summary>
        [Parameter]
        public T? Value { get; set; }

        /// <summary>
        /// Callback invoked when the override value changes (user checks/unchecks or types in the input).
        /// </summary>
        [Parameter]
        public EventCallback<T?> ValueChanged { get; set; }

        /// <summary>
        /// The inherited (non-overridden) value displayed as a read-only preview when override is off.
        /// </summary>
        [Parameter]
        public T InheritedValue { get; set; }

        /// <summary>
        /// Whether the entire control is disabled (parent mode).
        /// </summary>
        [Parameter]
        public bool Disabled { get; set; }

        /// <summary>
        /// Optional extra CSS classes for the wrapping div.
        /// </summary>
        [Parameter]
        public string Class { get; set; }

        #endregion

        #region Internal State

        /// <summary>
        /// Whether the override checkbox is checked. Drives the inner NumberInput's enabled state.
        /// </summary>
        private bool _isOverridden;

        #endregion

        #region Computed

        /// <summary>
        /// What the inner NumberInput actually displays.
        /// - The user-entered Value, falling back to the inherited value when Value is null.
        /// In Disabled mode (read-only display), always show the inherited value.
        /// </summary>
        private T? DisplayValue => Disabled ? InheritedValue : Value ?? InheritedValue;

        #endregion

        #region Renders

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            // Class is appended after a trailing space, so a null Class leaves only the fixed
            // classes and a caller's classes can add to or override them.
            builder.AddAttribute(1, "class", "overridable-number-input d-flex align-items-center " + Class);

            builder.OpenComponent<CheckBox>(2);
            builder.AddComponentParameter(3, "Class", "mr-3 mb-0");
            builder.AddComponentParameter(4, "Label", "Override");
            builder.AddComponentParameter(5, "Disabled", Disabled);
            builder.AddComponentParameter(6, "Checked", _isOverridden);
            // Toggling sets the local flag before raising ValueChanged, so OnValueChanged sees the
            // new state if the inner input fires during the same cycle.
            builder.AddComponentParameter(7, "CheckedChanged", EventCallback.Factory.Create<bool>(this, async (bool isChecked) =>
            {
                _isOverridden = isChecked;
                await OnOverrideToggled();
            }));
            builder.CloseComponent();

            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "flex-grow-1");
            builder.OpenComponent<NumberInput<T?>>(11);
            builder.AddComponentParameter(12, "Value", DisplayValue);
            builder.AddComponentParameter(13, "ValueChanged", EventCallback.Factory.Create<T?>(this, OnValueChanged));
            // The inner input is editable only while overridden and the whole control is enabled;
            // DisplayValue still shows the inherited value whenever Value is null.
            builder.AddComponentParameter(14, "Disabled", !_isOverridden || Disabled);
            builder.CloseComponent();
            builder.CloseElement();

            builder.CloseElement();
        }

        #endregion

        #region Lifecycle

        /// <summary>
        /// The checkbox state is always re-derived from parameters: a non-null Value means
        /// overridden, but Disabled forces it off. If the parent does not write back the value
        /// raised by ValueChanged, the next render resets the checkbox to match Value.
        /// </summary>
        protected override void OnParametersSet()
        {
            _isOverridden = !Disabled && Value.HasValue;
        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// For example, with InheritedValue 5, checking the box raises 5 and unchecking raises
        /// null, so the parent always holds either null or a concrete override.
        /// </summary>
        private async Task OnOverrideToggled()
        {
            if (_isOverridden)
            {
                // Turning the override ON: seed the input with the inherited value so the user has a sensible starting point.
                await ValueChanged.InvokeAsync(InheritedValue);
            }
            else
            {
                // Turning the override OFF: clear the override so the line falls back to the inherited value.
                await ValueChanged.InvokeAsync(null);
            }
        }

        private async Task OnValueChanged(T? newValue)
        {
            // Defensive: only forward edits when override is on. (Inner input is disabled when off, but cover the bind path anyway.)
            if (_isOverridden)
            {
                await ValueChanged.InvokeAsync(newValue);
            }
        }

        #endregion
    }
}
