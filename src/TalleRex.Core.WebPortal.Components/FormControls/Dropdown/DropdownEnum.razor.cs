/*
 * Renders the enum picker by handing everything to a Dropdown keyed by the nullable enum, so a
 * null key can stand for the optional default entry. Styling, state and template parameters pass
 * straight through, and a pick in the inner Dropdown reaches the parent through ValueChanged.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using Microsoft.AspNetCore.Components.Web;
using Microsoft.Extensions.Localization;

namespace TalleRex.Core.WebPortal.Components.FormControls.Dropdown;

public partial class DropdownEnum<TEnum> : ComponentBase where TEnum : struct, Enum
{
    #region Methods

    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<Dropdown<TEnum?>>(0);
        __builder.AddComponentParameter(1, "Class", Class);
        __builder.AddComponentParameter(2, "ButtonClass", ButtonClass);
        __builder.AddComponentParameter(3, "DropDownClass", DropDownClass);
        __builder.AddComponentParameter(4, "SelectedKey", Value);
        __builder.AddComponentParameter(5, "SelectedKeyChanged", EventCallback.Factory.Create<TEnum?>(this, ValueChanged));
        __builder.AddComponentParameter(6, "IsFirstSelectedByDefault", IsFirstSelectedByDefault);
        // GetItems runs on every render, so changes to Exclude, ExcludeArray, DisabledArray or the
        // sort flags show on the next render.
        __builder.AddComponentParameter(7, "Items", GetItems());
        __builder.AddComponentParameter(8, "Disabled", Disabled);
        __builder.AddComponentParameter(9, "Style", Style);
        __builder.AddComponentParameter(10, "Visible", Visible);
        __builder.AddComponentParameter(11, "ItemTemplate", ItemTemplate);
        __builder.CloseComponent();
    }
    #endregion
}
