/*
 * Wraps an editor in a FormGroup that shows an optional label above a form-group-editor div, which
 * holds ChildContent and is forwarded the Class.
 */
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Components.FormGroups
{
    public class EditorWithLabel : ComponentBase
    {
        [Parameter]
        public string? ForAttr { get; set; }

        [Parameter]
        public string? Label { get; set; }

        [Parameter]
        public string LabelClass { get; set; } = "form-label mr-2";

        [Parameter]
        public string? Class { get; set; }

        [Parameter]
        public RenderFragment? ChildContent { get; set; }

        protected override void BuildRenderTree(RenderTreeBuilder builder)
        {
            builder.OpenComponent<FormGroup>(0);
            builder.AddComponentParameter(1, "Class", Class);
            builder.AddAttribute(2, "ChildContent", (RenderFragment)(content =>
            {
                // The label, with its for attribute taken from ForAttr, is emitted only for a
                // non-empty Label; the editor wrapper is always rendered.
                if (!string.IsNullOrEmpty(Label))
                {
                    content.OpenElement(3, "label");
                    content.AddAttribute(4, "class", LabelClass);
                    content.AddAttribute(5, "for", ForAttr);
                    content.AddAttribute(6, "b-nt2eopuhwx");
                    // Trailing colons are stripped, so "Name:" and "Name::" both show as "Name"
                    // and callers can pass labels with or without one.
                    content.AddContent(7, Label.TrimEnd(':'));
                    content.CloseElement();
                }
                content.OpenElement(8, "div");
                content.AddAttribute(9, "class", "form-group-editor");
                content.AddAttribute(10, "b-nt2eopuhwx");
                content.AddContent(11, ChildContent);
                content.CloseElement();
            }));
            builder.CloseComponent();
        }
    }
}
