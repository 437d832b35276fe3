/*
 * Parameters for an editor that wraps ChildContent, where GetDisplayName derives the label text
 * from For through EditorHelper, so a null For yields an empty string.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Components.FormGroups;

public partial class EditorWithLabelFor<T> : ComponentBase
{
    [Parameter]
    public string ForAttr { get; set; }

    [Parameter]
    public Expression<Func<T>> For { get; set; }

    [Parameter]
    public RenderFragment ChildContent { get; set; }

    [Parameter]
    public string Class { get; set; }

    string GetDisplayName() => EditorHelper.GetDisplayName(For);

    [Parameter]
    public string LabelClass { get; set; } = "form-label mr-2";
}
