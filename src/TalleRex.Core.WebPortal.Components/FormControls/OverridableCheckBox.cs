/*
 * Edits a nullable bool that either follows an inherited value or overrides it: an Override check
 * box switches between the two, and when overridden a second check box edits the value. A null
 * Value means inherited and any non-null Value means overridden; OnParametersSet rederives the
 * override flag from Value and Disabled on every parameter set, so the parent's bound Value holds
 * the lasting state. Turning the override on reports InheritedValue as the starting value, and
 * turning it off reports null.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Components.FormControls
{
    public class OverridableCheckBox : ComponentBase
    {
        /// <summary>
        /// Set at once by the Override handler so the second box appears before the parent replies,
        /// then overwritten by OnParametersSet.
        /// </summary>
        private bool _isOverridden;

        [Parameter] public bool? Value { get; set; }

        [Parameter] public EventCallback<bool?> ValueChanged { get; set; }

        [Parameter] public bool InheritedValue { get; set; }

        [Parameter] public string? InheritedText { get; set; }

        [Parameter] public string OnLabel { get; set; } = "Enabled";

        [Parameter] public bool Disabled { get; set; }

        [Parameter] public string? Class { get; set; }

        /// <summary>
        /// A custom InheritedText wins; otherwise fixed English text picks enabled or disabled from
        /// InheritedValue.
        /// </summary>
        private string InheritedDescription => InheritedText ?? (InheritedValue ? "Inherited: enabled" : "Inherited: disabled");

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", $"overridable-check-box d-flex align-items-center {Class}");

            builder.OpenComponent<CheckBox>(2);
            builder.AddComponentParameter(3, nameof(CheckBox.Class), "mr-3 mb-0");
            builder.AddComponentParameter(4, nameof(CheckBox.Label), "Override");
            builder.AddComponentParameter(5, nameof(CheckBox.Disabled), Disabled);
            builder.AddComponentParameter(6, nameof(CheckBox.Checked), _isOverridden);
            builder.AddComponentParameter(7, nameof(CheckBox.CheckedChanged), EventCallback.Factory.Create<bool>(this, async __value =>
            {
                _isOverridden = __value;
                await OnOverrideToggled();
            }));
            builder.CloseComponent();

            builder.AddMarkupContent(8, "\r\n    ");
            builder.OpenElement(9, "div");
            builder.AddAttribute(10, "class", "flex-grow-1");

            // OnParametersSet already forces the flag off when Disabled, so a disabled control
            // shows the inherited text.
            if (_isOverridden && !Disabled)
            {
                builder.OpenComponent<CheckBox>(11);
                builder.AddComponentParameter(12, nameof(CheckBox.Class), "mb-0");
                builder.AddComponentParameter(13, nameof(CheckBox.Label), OnLabel);
                // Value ?? InheritedValue covers the moment after the Override click, before the
                // parent passes back a non-null Value.
                builder.AddComponentParameter(14, nameof(CheckBox.Checked), Value ?? InheritedValue);
                builder.AddComponentParameter(15, nameof(CheckBox.CheckedChanged), EventCallback.Factory.Create<bool>(this, OnValueChanged));
                builder.CloseComponent();
            }
            else
            {
                builder.OpenElement(16, "span");
                builder.AddAttribute(17, "class", "text-muted");
                builder.AddContent(18, InheritedDescription);
                builder.CloseElement();
            }
            builder.CloseElement();
            builder.CloseElement();
        }

        protected override void OnParametersSet()
        {
            // Example: Value true with Disabled false gives overridden; Value null, or Disabled
            // true, gives not overridden, whatever the Override box last showed.
            _isOverridden = !Disabled && Value.HasValue;
        }

        private async Task OnOverrideToggled()
        {
            // Example: with InheritedValue false, ticking Override reports false and unticking
            // reports null, which OnParametersSet then reads as not overridden.
            await ValueChanged.InvokeAsync(_isOverridden ? InheritedValue : null);
        }

        private async Task OnValueChanged(bool newValue)
        {
            // Ignores value changes arriving while not overridden, so they never overwrite the
            // inherited null.
            if (_isOverridden)
            {
                await ValueChanged.InvokeAsync(newValue);
            }
        }
    }
}
