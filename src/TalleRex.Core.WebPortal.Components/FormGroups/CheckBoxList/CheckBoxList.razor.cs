/*
 * Renders a CheckBox for each supplied item and keeps SelectedItems, the values of the checked
 * items, in two-way sync with the parent. A box is checked when its value is in SelectedItems.
 * Toggling a box rebuilds the array in SelectedChanges, raises SelectedItemsChanged, then notifies
 * the edit context.
 */
using System.ComponentModel.DataAnnotations;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls;

namespace TalleRex.Core.WebPortal.Components.FormGroups.CheckBoxList
{
    public class CheckBoxListItem<T>
    {
        public string Label { get; set; } = default!;
        public T Value { get; set; } = default!;
    }

    public class CheckBoxList<T> : EditorComponentBase
    {
        [Parameter, Required]
        public CheckBoxListItem<T>[] Items { get; set; } = default!;

        [Parameter]
        public T[] SelectedItems { get; set; } = default!;

        [Parameter]
        public EventCallback<T[]> SelectedItemsChanged { get; set; }

        [Parameter]
        public string? ItemClass { get; set; } = "mr-1";

        [Parameter]
        public string? LabelClass { get; set; } = default!;

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            // With null Items nothing is rendered, and a null SelectedItems leaves every box
            // unchecked.
            if (Items != null)
            {
                foreach (var item in Items)
                {
                    builder.OpenComponent<CheckBox>(0);
                    builder.AddComponentParameter(1, "LabelClass", LabelClass);
                    builder.AddComponentParameter(2, "Class", ItemClass);
                    builder.AddComponentParameter(3, "Label", item.Label);
                    builder.AddComponentParameter(4, "Checked", SelectedItems?.Contains(item.Value) == true);
                    builder.AddComponentParameter(5, "CheckedChanged", EventCallback.Factory.Create<bool>(this, async check =>
                    {
                        if (item.Value != null)
                            await SelectedChanges(item.Value, check);
                    }));
                    builder.CloseComponent();
                }
            }
        }

        private async Task SelectedChanges(T value, bool @checked)
        {
            // Checking appends the value without looking for duplicates, so a value already
            // present is added again. Unchecking removes every equal entry and also drops null
            // entries. In both cases a null SelectedItems is treated as empty and replaced by a
            // new array.
            SelectedItems = @checked ? [.. SelectedItems ?? [], value] : [.. (SelectedItems ?? []).Where(x => x != null && !x.Equals(value))];
            await SelectedItemsChanged.InvokeAsync(SelectedItems);
            NotifyFieldChanged();
        }
    }
}
