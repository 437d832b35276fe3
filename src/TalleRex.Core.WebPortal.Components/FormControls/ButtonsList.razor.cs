/*
 * Renders one list of action buttons in two forms: a row of Button components, each wired straight
 * to its own OnClick, and a DropdownSelector whose items are built from the same list. Dropdown
 * items carry each button's Id, so a selection comes back through OnDropdownActionSelected, which
 * finds the button by that Id and invokes its callback. Both views are rebuilt from Buttons on
 * every render, so a change to the list or to a button's Text or Disabled shows up in both.
 */
#nullable enable

using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.FormControls.Button;
using TalleRex.Core.WebPortal.Components.FormControls.Dropdown;

namespace TalleRex.Core.WebPortal.Components.FormControls
{
    public class ButtonsList : ComponentBase
    {
        [Parameter]
        public List<ActionButton> Buttons { get; set; } = [];

        [Parameter]
        public string Placeholder { get; set; } = string.Empty;

        /// <summary>
        /// Rebuilt on every access, so each render hands the dropdown a new list, and an item is
        /// disabled exactly when its button is.
        /// </summary>
        List<DropdownSelectorItem<Guid>> DropdownItems => [.. Buttons.Select(b => new DropdownSelectorItem<Guid>(b.Id, b.Text, b.Disabled))];

        /// <summary>
        /// Does nothing when the id is null, when it matches no button, or when the matching button
        /// has no OnClick delegate. An id can stop matching if Buttons is replaced by new
        /// ActionButton instances, which get fresh Ids.
        /// </summary>
        private async Task OnDropdownActionSelected(Guid? id)
        {
            if (id.HasValue)
            {
                var button = Buttons.FirstOrDefault(b => b.Id == id.Value);
                if (button != null && button.OnClick.HasDelegate)
                    await button.OnClick.InvokeAsync();
            }
        }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenElement(0, "div");
            builder.AddAttribute(1, "class", "action-buttons-container");
            builder.AddAttribute(2, "b-ly564d9o2v");
            builder.OpenElement(3, "div");
            builder.AddAttribute(4, "class", "action-buttons-inline");
            builder.AddAttribute(5, "b-ly564d9o2v");
            // Sequence numbers 6 to 12 are reused on each pass because they mark positions in this
            // code, not items, so the loop works for any number of buttons.
            foreach (var button in Buttons)
            {
                builder.OpenComponent<Button.Button>(6);
                builder.AddComponentParameter(7, "Style", button.Style);
                builder.AddComponentParameter(8, "OnClick", button.OnClick);
                builder.AddComponentParameter(9, "Disabled", button.Disabled);
                builder.AddComponentParameter(10, "IconClass", button.IconClass);
                builder.AddAttribute(11, "ChildContent", (RenderFragment)(content =>
                {
                    content.AddContent(12, button.Text);
                }));
                builder.CloseComponent();
            }
            builder.CloseElement();
            builder.AddMarkupContent(13, "\r\n    ");
            builder.OpenElement(14, "div");
            builder.AddAttribute(15, "class", "action-buttons-dropdown");
            builder.AddAttribute(16, "b-ly564d9o2v");
            builder.OpenComponent<DropdownSelector<Guid>>(17);
            builder.AddComponentParameter(18, "DefaultLabel", Placeholder);
            builder.AddComponentParameter(19, "Items", (IReadOnlyList<DropdownSelectorItem<Guid>>)DropdownItems);
            builder.AddComponentParameter(20, "Class", "dropdown-selector-accent");
            // The lambda widens the Guid to Guid?, so a selection from this dropdown always
            // arrives with a value.
            builder.AddComponentParameter(21, "OnItemSelected", EventCallback.Factory.Create<Guid>(this, guid => OnDropdownActionSelected(guid)));
            builder.CloseComponent();
            builder.CloseElement();
            builder.CloseElement();
        }
    }

    public class ActionButton
    {
        /// <summary>
        /// Set once per instance by Guid.NewGuid, so it identifies this object rather than its
        /// content; two buttons with the same Text still get different Ids.
        /// </summary>
        public Guid Id { get; } = Guid.NewGuid();

        public string Text { get; set; } = string.Empty;
        public EventCallback OnClick { get; set; }
        public string? IconClass { get; set; }
        public ButtonStyle Style { get; set; }
        public ButtonType Type { get; set; }
        public bool Disabled {get; set; }
    }
}
