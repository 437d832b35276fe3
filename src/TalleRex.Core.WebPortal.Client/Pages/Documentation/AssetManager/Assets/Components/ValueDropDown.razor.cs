/*
 * Shows a string-valued field as a list of choices from MetaData, in one of two dropdown
 * components chosen by Redesign. On each parameter set, a value not in the list is first matched
 * ignoring case and outer spaces. Failing that, it goes into a free-text box under "Other" when
 * that option exists, or else it is kept as an extra entry so it still shows. Picking a listed
 * item sends it to the parent, while picking "Other" reveals a text box whose input is what gets
 * sent.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using System.Linq;
using System.Threading.Tasks;
using TalleRex.Core.WebPortal.Dto.AssetManager;
using System.Collections.Generic;
using TalleRex.Core.WebPortal.Components;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Components.FormControls.TextInput;
using TalleRex.Core.WebPortal.Components.FormControls.DateInput;
using TalleRex.Core.WebPortal.Components.FormControls.MaskedInput;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets.Components
{
    public class ValueDropDown : ComponentBase
    {
        private const string Other = "Other";
        /// <summary>
        /// Holds the free text for the "Other" choice, whether typed or carried over from an
        /// unmatched value, and is not cleared when parameters change.
        /// </summary>
        private string _otherValue;
        /// <summary>
        /// Set only in OnParametersSetAsync and reset there each time, to a value that matches no
        /// item when "Other" is not offered.
        /// </summary>
        private string _unlistedValue;

        [Parameter]
        public string Value { get; set; }

        [Parameter]
        public EventCallback<string> ValueChanged { get; set; }

        [Parameter]
        public DropDownMetaDataUi MetaData { get; set; }

        [Parameter]
        public bool Redesign { get; set; }

        [Parameter]
        public bool Disabled { get; set; }

        /// <summary>
        /// The order is the localized placeholder, then the unlisted value if any, then the
        /// metadata items, then "Other" when allowed. For example, items Red and Blue with "Other"
        /// allowed and no unlisted value give placeholder, Red, Blue, Other.
        /// </summary>
        private IEnumerable<string> OptionValues =>
            new[] { SelectOption }
                .Concat(_unlistedValue != null ? new[] { _unlistedValue } : [])
                .Concat(MetaData?.Items ?? [])
                .Concat(MetaData?.IsOtherOptionAvailable ?? false ? new[] { Other } : []);

        private DropdownSelectorItem<string>[] Options => OptionValues
            .Select(item => new DropdownSelectorItem<string>(item, item))
            .ToArray();

        private string SelectOption => this.Localize(nameof(SelectOption));

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // The two branches use separate sequence numbers so the renderer does not mistake one
            // dropdown type for the other when Redesign changes.
            if (Redesign)
            {
                builder.OpenComponent<DropdownSelector<string>>(0);
                builder.AddComponentParameter(1, "SelectedValue", Value ?? SelectOption);
                builder.AddComponentParameter(2, "SelectedValueChanged", EventCallback.Factory.Create<string>(this, OnValueChanged));
                builder.AddComponentParameter(3, "Items", (IReadOnlyList<DropdownSelectorItem<string>>)Options);
                builder.AddComponentParameter(4, "Disabled", Disabled);
                builder.AddComponentParameter(5, "Class", "styled-as-input");
                builder.CloseComponent();
            }
            else
            {
                builder.OpenComponent<DropdownList<string>>(6);
                builder.AddComponentParameter(7, "SelectedItem", Value ?? SelectOption);
                builder.AddComponentParameter(8, "SelectedItemChanged", EventCallback.Factory.Create<string>(this, OnValueChanged));
                builder.AddComponentParameter(9, "DataSource", OptionValues);
                builder.AddComponentParameter(10, "Disabled", Disabled);
                builder.AddComponentParameter(11, "Class", Value == Other ? "input-group-prepend" : string.Empty);
                builder.CloseComponent();
            }

            if (Value == Other)
            {
                builder.OpenComponent<TextInput<string>>(12);
                builder.AddComponentParameter(13, "Value", _otherValue);
                builder.AddComponentParameter(14, "ValueChanged", EventCallback.Factory.Create<string>(this, OnOtherValueChanged));
                builder.AddComponentParameter(15, "Disabled", Disabled);
                builder.CloseComponent();
            }
        }

        protected override async Task OnParametersSetAsync()
        {
            // Cleared first, so a value that has since become listed or empty no longer adds an
            // extra option.
            _unlistedValue = null;
            if (Value != SelectOption && !string.IsNullOrEmpty(Value) &&
                MetaData != null && System.Array.TrueForAll(MetaData.Items ?? [], x => x != Value))
            {
                // For example, " red " matches the item "Red", so Value is replaced with "Red" and
                // the parent is told, and the stored text follows the list's spelling.
                var ignoreCaseMetaDataValue = System.Array.Find(MetaData.Items ?? [], x => string.Equals(x.Trim(), Value.Trim(), System.StringComparison.OrdinalIgnoreCase));
                if (ignoreCaseMetaDataValue != null)
                {
                    Value = ignoreCaseMetaDataValue;
                    await ValueChanged.InvokeAsync(Value);
                }
                else if (MetaData.IsOtherOptionAvailable)
                {
                    _otherValue = Value;
                    Value = Other;
                }
                else
                {
                    _unlistedValue = Value;
                }
            }

            await base.OnParametersSetAsync();
        }

        private async Task OnValueChanged(string value)
        {
            if (value != Other)
            {
                // Choosing the placeholder or an empty entry stores null rather than the
                // placeholder text.
                Value = string.IsNullOrEmpty(value) || value == SelectOption ? null : value;
                await ValueChanged.InvokeAsync(Value);
            }
            else
            {
                // Choosing "Other" only switches the local Value so the text box appears, and the
                // parent is not notified until text is typed.
                Value = string.IsNullOrEmpty(value) ? null : value;
            }
        }

        private async Task OnOtherValueChanged(string otherValue)
        {
            _otherValue = otherValue;
            // The parent receives the typed text itself, never the word "Other".
            await ValueChanged.InvokeAsync(_otherValue);
        }
    }
}
