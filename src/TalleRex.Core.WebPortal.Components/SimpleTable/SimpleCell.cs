/*
 * Renders one table cell for a column and a row item, choosing the column's ActionsContent with
 * the row's data actions first, then its ChildContent with the item, and otherwise a value read
 * through the compiled For expression or the named Property. Boolean values appear as a disabled
 * checkbox and other values as text.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Components.Helpers;

namespace TalleRex.Core.WebPortal.Components.SimpleTable
{
    public class SimpleCell<TData> : ComponentBase
    {
        protected override void BuildRenderTree(RenderTreeBuilder __builder)
        {
            if (Column?.ActionsContent != null)
            {
                __builder.AddContent(0, Column.ActionsContent(Row.GetDataActions()));
            }
            else if (Column?.ChildContent != null)
            {
                __builder.AddContent(1, Column.ChildContent(Data));
            }
            else if (Column?.Property != null || Column?.For != null)
            {
                // When both are set, For is used and Property is ignored.
                dynamic value = Column?.For == null ? Data.GetValue(Column.Property) : Column.CompiledFor?.Invoke(Data);
                // A boxed bool? with a value reports bool from GetType, so both checks match
                // ordinary booleans.
                if (value != null && (value.GetType() == typeof(bool) || value.GetType() == typeof(bool?)))
                {
                    __builder.OpenComponent<CheckBox>(2);
                    __builder.AddComponentParameter(3, "Checked", (bool)value);
                    __builder.AddComponentParameter(4, "Disabled", true);
                    __builder.CloseComponent();
                }
                else
                {
                    // A null value renders as an empty string.
                    __builder.AddContent(5, value?.ToString() ?? "");
                }
            }
        }

        [Parameter]
        public SimpleColumn<TData> Column { get; set; }

        [Inject]
        private IInnerJS<SimpleCell<TData>> Js { get; set; }

        [CascadingParameter]
        public SimpleRow<TData> Row { get; set; }

        [Parameter]
        public TData Data { get; set; }

    }
}
