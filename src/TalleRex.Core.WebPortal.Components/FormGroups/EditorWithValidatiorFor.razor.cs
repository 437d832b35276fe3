/*
 * Parameters for an editor tied to a model member by the required For expression, taking the
 * enclosing form's EditContext as a cascading value.
 */
using System;
using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Forms;

namespace TalleRex.Core.WebPortal.Components.FormGroups;

public partial class EditorWithValidatiorFor<T> : ComponentBase
{
    [Parameter]
    [EditorRequired]
    public Expression<Func<T>> For { get; set; }

    [Parameter]
    public RenderFragment ChildContent { get; set; }

    [CascadingParameter]
    public EditContext EditContext { get; set; }
}
