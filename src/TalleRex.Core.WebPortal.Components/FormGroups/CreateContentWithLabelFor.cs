using System.Linq.Expressions;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;

namespace TalleRex.Core.WebPortal.Components.FormGroups;

/// <summary>
/// The label-and-input group of the create dialogs: the display name of For as the label, the
/// caller's input below it, as ContentWithLabelFor (whose type parameter the callers name TFor).
/// </summary>
public class CreateContentWithLabelFor<TFor> : ComponentBase
{
    [Parameter]
    public Expression<Func<TFor>> For { get; set; }

    [Parameter]
    public RenderFragment ChildContent { get; set; }

    protected override void BuildRenderTree(RenderTreeBuilder builder)
    {
        builder.OpenComponent<ContentWithLabelFor<TFor>>(0);
        builder.AddComponentParameter(1, nameof(ContentWithLabelFor<TFor>.For), For);
        builder.AddComponentParameter(2, nameof(ContentWithLabelFor<TFor>.ChildContent), ChildContent);
        builder.CloseComponent();
    }
}
