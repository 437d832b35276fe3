/*
 * Shows a string-valued field as a switch. The stored text is read as a boolean for the CheckBox,
 * and each toggle is written back as text and passed to the parent through ValueChanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using System;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.FormControls.DateInput;
using TalleRex.Core.WebPortal.Components.FormControls.MaskedInput;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets.Components
{
    public class ValueCheckBox : ComponentBase
    {
        [Parameter]
        public string Value { get; set; }

        [Parameter]
        public EventCallback<string> ValueChanged { get; set; }

        [Parameter]
        public bool Disabled { get; set; }

        /// <summary>
        /// Only "True" in any casing or "1" reads as checked, and null, empty or any other text
        /// reads as unchecked. Writing uses bool.ToString, so a value of "1" that is switched off
        /// and on again comes back as "True", not "1".
        /// </summary>
        private bool BooleanValue
        {
            get => (Value != null) && (Value.Equals(bool.TrueString, StringComparison.InvariantCultureIgnoreCase) || Value.Equals("1", StringComparison.InvariantCultureIgnoreCase));
            set => Value = value.ToString();
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<CheckBox>(0);
            builder.AddComponentParameter(1, "IsSwitch", true);
            builder.AddComponentParameter(2, "Checked", BooleanValue);
            builder.AddComponentParameter(3, "CheckedChanged", EventCallback.Factory.Create<bool>(this, OnBooleanValueChanged));
            builder.AddComponentParameter(4, "Disabled", Disabled);
            builder.CloseComponent();
        }

        private async Task OnBooleanValueChanged(bool value)
        {
            // Value is updated locally first, so the string handed to ValueChanged is the new
            // text.
            BooleanValue = value;
            await ValueChanged.InvokeAsync(Value);
        }
    }
}
