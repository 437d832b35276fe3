/*
 * Shows a string-valued field in a NumberInput of nullable decimal. The text is parsed for
 * display, and each entered number is written back as text and sent to the parent through
 * ValueChanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using System;
using System.Globalization;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.FormControls.DateInput;
using TalleRex.Core.WebPortal.Components.FormControls.MaskedInput;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets.Components
{
    public class ValueNumber : ComponentBase
    {
        [Parameter]
        public string Value { get; set; }

        [Parameter]
        public EventCallback<string> ValueChanged { get; set; }

        [Parameter]
        public bool Disabled { get; set; }

        /// <summary>
        /// Null, empty or unparseable text reads as no number, so the input shows empty. Both
        /// directions use the invariant culture, so "12.5" reads as 12.5 and is written back as
        /// "12.5", and clearing the input stores null.
        /// </summary>
        private decimal? NumericValue
        {
            get => string.IsNullOrEmpty(Value) ? null : decimal.TryParse(Value, CultureInfo.InvariantCulture, out var result) ? result : null;
            set => Value = value?.ToString(CultureInfo.InvariantCulture);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<NumberInput<decimal?>>(0);
            builder.AddComponentParameter(1, "Value", NumericValue);
            builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<decimal?>(this, OnNumericValueChanged));
            builder.AddComponentParameter(3, "Disabled", Disabled);
            builder.CloseComponent();
        }

        private async Task OnNumericValueChanged(decimal? value)
        {
            // Value is updated before notifying, so the parent gets the formatted text.
            NumericValue = value;
            await ValueChanged.InvokeAsync(Value);
        }
    }
}
