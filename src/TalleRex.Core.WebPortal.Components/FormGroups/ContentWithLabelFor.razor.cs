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
    /// The caller's label text when it gives one (the domain edit page's panels do); else computed
    /// on each render from For, an empty string when For is null.
    /// </summary>
    [Parameter]
    public string Label { get => _label ?? EditorHelper.GetDisplayName(For); set => _label = value; }
    private string _label;

    [Parameter]
    public string LabelClass { get; set; } = "form-label mr-2";
}
