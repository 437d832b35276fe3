/*
 * Edits a condition whose value is one member of an enum type TEnum, shown as a DropdownEnum
 * inside a ConditionContainer. The base class and the container are typed on TEnum?, so an empty
 * selection is null. SelectedValue is two-way bound through SelectedValueChanged. Dropdown changes
 * go through OnValueChanged and deletion goes through DeleteConditionAsync.
 */
using System;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;
using TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions.Base;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.ExchangeOnline.TransportRule.Editors.Conditions
{
    /// <summary>
    /// Page for editing the selected value of a transport rule condition.
    /// </summary>
    public class EnumConditionEditor<TEnum> : ConditionEditorBase<TEnum?> where TEnum : struct, Enum
    {
        /// <inheritdoc/>
        [Parameter, EditorRequired]
        public TEnum? SelectedValue { get; set; }

        /// <inheritdoc/>
        [Parameter]
        public EventCallback<TEnum?> SelectedValueChanged { get; set; }

        /// <inheritdoc/>
        protected override async Task DeleteConditionAsync()
        {
            // The default of TEnum? is null, not the enum's zero member, so a deleted condition
            // carries no value at all. The null is reported before ConditionDeleted fires.
            SelectedValue = default;
            await SelectedValueChanged.InvokeAsync(SelectedValue);
            NotifyFieldChanged();
            await ConditionDeleted.InvokeAsync();
        }

        /// <summary>
        /// The value is stored, then reported, then NotifyFieldChanged runs, the same order used by
        /// deletion minus the final ConditionDeleted.
        /// </summary>
        private async Task OnValueChanged(TEnum? arg)
        {
            SelectedValue = arg;
            await SelectedValueChanged.InvokeAsync(SelectedValue);
            NotifyFieldChanged();
        }

        /// <inheritdoc/>
        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<ConditionContainer<TEnum?>>(0);
            builder.AddComponentParameter(1, "For", For);
            builder.AddComponentParameter(2, "OnDelete", EventCallback.Factory.Create(this, DeleteConditionAsync));
            builder.AddComponentParameter(3, "Visible", Visible);
            builder.AddAttribute(4, "ChildContent", (RenderFragment)(content =>
            {
                // The dropdown is generic over the plain enum, while the value handed to it and
                // expected back is TEnum?, the same nullable type as SelectedValue.
                content.OpenComponent<DropdownEnum<TEnum>>(5);
                content.AddComponentParameter(6, "Value", SelectedValue);
                content.AddComponentParameter(7, "ValueChanged", EventCallback.Factory.Create<TEnum?>(this, OnValueChanged));
                content.CloseComponent();
            }));
            builder.CloseComponent();
        }
    }
}
