/*
 * Renders a PageHeader whose icon class comes from Control.Icon through IconsHelper and whose
 * title is Control.Title, so one Control value drives the whole header.
 */
using TalleRex.Core.WebPortal.Client.Helpers;
using TalleRex.Core.WebPortal.Components.FormGroups;
using TalleRex.Core.WebPortal.Shared.Consts;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Client.Shared.FormGroups;

public class PageHeaderExt : ComponentBase
{
    [Parameter, EditorRequired] public Control Control { get; set; } = null!;

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<PageHeader>(0);
        builder.AddComponentParameter(1, "IconClass", IconsHelper.Class(Control.Icon));
        builder.AddComponentParameter(2, "Title", Control.Title);
        builder.CloseComponent();
    }
}
