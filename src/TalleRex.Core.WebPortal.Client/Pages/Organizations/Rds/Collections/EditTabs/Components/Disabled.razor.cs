/*
 * Code-behind for a Blazor component that takes required child content, a CSS class and a
 * visibility flag, and pairs IsDisabled with IsDisabledChanged so a parent can bind it two ways.
 */
using Microsoft.AspNetCore.Components;
using TalleRex.Core.WebPortal.Components.FormControls;
using TalleRex.Core.WebPortal.Shared.Helpers;

namespace TalleRex.Core.WebPortal.Client.Pages.Organizations.Rds.Collections.EditTabs.Components;

public partial class Disabled : ComponentBase
{
    [Parameter, EditorRequired] public RenderFragment ChildContent { get; set; }
    [Parameter] public bool IsDisabled { get; set; }
    [Parameter] public EventCallback<bool> IsDisabledChanged { get; set; }
    [Parameter] public bool IsDisabledVisible { get; set; }
    [Parameter] public string Class { get; set; }
}
