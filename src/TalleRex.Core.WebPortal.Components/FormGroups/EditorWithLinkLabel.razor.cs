/*
 * Parameters for a non-generic editor that wraps ChildContent, where the label is given directly
 * as text with a NavigateTo value instead of being derived from a model expression.
 */
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Components.FormGroups
{
    public partial class EditorWithLinkLabel: ComponentBase
    {
        [Parameter]
        public string ForAttr { get; set; }

        [Parameter]
        public string Label { get; set; }

        [Parameter]
        public string Class { get; set; }

        [Parameter]
        public RenderFragment ChildContent { get; set; }

        [Parameter]
        public string NavigateTo { get; set; }

        [Parameter]
        public string LabelClass { get; set; } = "form-label mr-2";
    }
}
