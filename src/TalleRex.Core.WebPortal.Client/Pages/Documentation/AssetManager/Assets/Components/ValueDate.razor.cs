/*
 * Shows a string-valued field in a DateInput. The text is parsed to a nullable date for display,
 * and each picked date is formatted back to text and sent to the parent through ValueChanged.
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
using TalleRex.Core.WebPortal.Dto.AssetManager;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets.Components
{
    public class ValueDate : ComponentBase
    {
        [Parameter]
        public string Value { get; set; }

        [Parameter]
        public EventCallback<string> ValueChanged { get; set; }

        [Parameter]
        public bool Disabled { get; set; }

        /// <summary>
        /// Null, empty, or text that does not parse with the invariant culture all read as no date,
        /// so the input shows empty rather than failing. Writing formats with the invariant
        /// culture's default pattern, which keeps the time part, and clearing the date stores null.
        /// </summary>
        private DateTime? DateValue
        {
            get => string.IsNullOrEmpty(Value) ? null : DateTime.TryParse(Value, CultureInfo.InvariantCulture, out var result) ? result : null;
            set => Value = value?.ToString(CultureInfo.InvariantCulture);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DateInput>(0);
            builder.AddComponentParameter(1, "Value", DateValue);
            builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<DateTime?>(this, OnDateValueChanged));
            builder.AddComponentParameter(3, "Disabled", Disabled);
            builder.CloseComponent();
        }

        private async Task OnDateValueChanged(DateTime? value)
        {
            // Value is set before ValueChanged is raised, so the parent receives the reformatted
            // text.
            DateValue = value;
            await ValueChanged.InvokeAsync(Value);
        }
    }
}
