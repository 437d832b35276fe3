/*
 * Shows a string-valued field as an image upload bound to a numeric file id. The text is parsed to
 * an int for ImageUploadExt, and each changed id is written back as text and sent to the parent
 * through ValueChanged.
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
using TalleRex.Core.WebPortal.Client.Shared;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets.Components
{
    public class ValueImage : ComponentBase
    {
        [Parameter]
        public string Value { get; set; }

        [Parameter]
        public EventCallback<string> ValueChanged { get; set; }

        [Parameter]
        public bool Disabled { get; set; }

        /// <summary>
        /// Zero means no file in both directions. Null, empty or unparseable text reads as 0, and
        /// writing 0 stores null, so removing an image clears the field instead of saving "0".
        /// Other ids are written with the invariant culture, so 42 becomes "42".
        /// </summary>
        private int NumericValue
        {
            get => string.IsNullOrEmpty(Value) ? 0 : int.TryParse(Value, CultureInfo.InvariantCulture, out var result) ? result : 0;
            set => Value = value == 0 ? null : value.ToString(CultureInfo.InvariantCulture);
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ImageUploadExt>(0);
            builder.AddComponentParameter(1, "FileId", NumericValue);
            builder.AddComponentParameter(2, "FileIdChanged", EventCallback.Factory.Create<int>(this, OnNumericValueChanged));
            builder.AddComponentParameter(3, "Disabled", Disabled);
            builder.CloseComponent();
        }

        private async Task OnNumericValueChanged(int value)
        {
            NumericValue = value;
            // Value is set before notifying, so the parent gets null for a removed image.
            await ValueChanged.InvokeAsync(Value);
        }
    }
}
