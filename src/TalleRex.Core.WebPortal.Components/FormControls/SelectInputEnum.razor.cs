/*
 * Wraps DropdownEnum<TValue> for a nullable enum value. Value, Disabled and ExcludeArray are
 * passed straight through, and the dropdown's changes go back to the parent through ValueChanged,
 * so a parent can two-way bind Value without dealing with the dropdown itself.
 */
using System;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;

namespace TalleRex.Core.WebPortal.Components.FormControls
{
    /// <summary>
    /// TValue must be a non-nullable enum; Value is TValue?, so an empty selection is held as null.
    /// </summary>
    public class SelectInputEnum<TValue> : ComponentBase where TValue : struct, Enum
    {
        [Parameter]
        public TValue? Value { get; set; }

        [Parameter]
        public EventCallback<TValue?> ValueChanged { get; set; }

        [Parameter]
        public bool Disabled { get; set; }

        [Parameter]
        public TValue[] ExcludeArray { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<DropdownEnum<TValue>>(0);
            builder.AddComponentParameter(1, "Value", Value);
            builder.AddComponentParameter(2, "ValueChanged", EventCallback.Factory.Create<TValue?>(this, ValueChanged));
            builder.AddComponentParameter(3, "Disabled", Disabled);
            builder.AddComponentParameter(4, "ExcludeArray", ExcludeArray);
            builder.CloseComponent();
        }
    }
}
