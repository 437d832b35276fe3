/*
 * Parameters for a form-group wrapper around ChildContent, with a CSS class and a Visible flag
 * that defaults to true.
 */
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Components.FormGroups;

public partial class FormGroup : ComponentBase
{
    [Parameter]
    public string Class { get; set; }

    [Parameter]
    public RenderFragment ChildContent { get; set; }

    [Parameter]
    public bool Visible { get; set; } = true;
}
