using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Components.FormGroups;

public partial class ContentWithLabelFor<T> : ComponentBase
{
    [Parameter]
    public string ForAttr { get; set; }

    [Parameter]
    public Expression<Func<T>> For { get; set; }

    [Parameter]
    public RenderFragment ChildContent { get; set; }

    [Parameter]
    public string Class { get; set; }

    /// <summary>
    /// Computed on each render from For; an empty string is used when For is null.
    /// </summary>
    private string Label => EditorHelper.GetDisplayName(For);

    [Parameter]
    public string LabelClass { get; set; } = "form-label mr-2";
}
