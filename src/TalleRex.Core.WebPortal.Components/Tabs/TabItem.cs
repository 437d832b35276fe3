using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Components.Tabs;

/// <summary>
/// A tab of <see cref="Tabs{T}"/>'s Items whose title is given as <c>TitleTemplate</c> (the PAM access history's
/// tabs): the tab link of <see cref="Tab{T}"/>, with the title as its content.
/// </summary>
public class TabItem<T> : Tab<T>
{
    [Parameter]
    public RenderFragment TitleTemplate { get => ChildContent; set => ChildContent = value; }
}
