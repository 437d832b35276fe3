/*
 * Stores a set of choices as one number in a string. Each item in MetaData gets its own bit, 1 for
 * the first, 2 for the second, 4 for the third and so on, and is shown as a switch that is on when
 * its bit is set. Toggling a switch computes a new number from the current one and sends its text
 * to the parent.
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
    public class ValueMultiSelectList : ComponentBase
    {
        [Parameter]
        public string Value { get; set; }

        [Parameter]
        public EventCallback<string> ValueChanged { get; set; }

        [Parameter]
        public MultiSelectListMetaDataUi MetaData { get; set; }

        [Parameter]
        public bool Disabled { get; set; }

        /// <summary>
        /// Null, empty or unparseable text reads as 0, meaning nothing selected. Writing always
        /// stores the number as text, so clearing every switch stores "0" rather than null.
        /// </summary>
        private long NumericValue
        {
            get => string.IsNullOrEmpty(Value) ? 0 : long.TryParse(Value, CultureInfo.InvariantCulture, out var result) ? result : 0;
            set => Value = value.ToString(CultureInfo.InvariantCulture);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            var flag = 1L;
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "d-flex flex-column");
            foreach (var item in MetaData?.Items ?? Array.Empty<string>())
            {
                builder.OpenComponent<CheckBox>(2);
                builder.AddComponentParameter(3, "IsSwitch", true);
                builder.AddComponentParameter(4, "Label", item);
                builder.AddComponentParameter(5, "Class", "mb-2");
                // With items A, B and C, a Value of "5" is binary 101, so A and C are on and B is
                // off.
                builder.AddComponentParameter(6, "Checked", (NumericValue & flag) == flag);
                builder.AddComponentParameter(7, "CheckedChanged", EventCallback.Factory.Create<bool>(this, CheckedChanged(flag)));
                builder.AddComponentParameter(8, "Disabled", Disabled);
                builder.CloseComponent();
                // flag is a long, so it overflows past 63 items.
                flag *= 2;
            }

            builder.CloseElement();
        }

        /// <summary>
        /// Each call captures its own flag, so every switch's handler changes only its own item's
        /// bit.
        /// </summary>
        private Func<bool, Task> CheckedChanged(long flag) =>
            @checked =>
            {
                var update = NumericValue;
                if (@checked)
                {
                    // Continuing the example, turning B on from 5 gives 5 | 2 = 7, stored as "7".
                    update |= flag;
                }
                else
                {
                    // XOR clears the bit when it is set; for example, turning C off from 7 gives 7
                    // ^ 4 = 3.
                    update ^= flag;
                }

                return OnNumericValueChanged(update);
            };

        private async Task OnNumericValueChanged(long value)
        {
            NumericValue = value;
            await ValueChanged.InvokeAsync(Value);
        }
    }
}
