/*
 * Shows the tags of one documentation record by fetching them through the injected controller for
 * RecordType and RecordId, filtering them, and passing the resulting array to a Tags component.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Components.SimpleTable;
using TalleRex.Core.WebPortal.Controllers.Documentation;
using TalleRex.Core.WebPortal.Dto.Documentation;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.Components;

public class TagsCell : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        __builder.OpenComponent<SimpleAsyncArea<DocTag[]>>(0);
        // The predicate keeps only tags whose type is neither Count nor Total.
        __builder.AddComponentParameter(1, "Data",
            (Func<CancellationToken, Task<DocTag[]>>)(_ => SimpleTableDataHelper.Where(this.Doc.GetTags(this.RecordType, this.RecordId), (Func<DocTag, bool>) (o => o.Type != DocTagType.Count && o.Type != DocTagType.Total))));
        // Renders a Tags component with the tag array this fragment receives as its Values.
        __builder.AddComponentParameter(2, "ChildContent",
            (RenderFragment<DocTag[]>)(tags => (__builder2 => {
                __builder2.OpenComponent<Tags>(3);
                __builder2.AddComponentParameter(4, "Values", (object) tags);
                __builder2.CloseComponent();
            })));
        __builder.CloseComponent();
    }

    /// <summary>
    /// Together with RecordId, this selects the record whose tags GetTags is asked for.
    /// </summary>
    [Parameter] public DocItemType RecordType { get; set; }
    [Parameter] public int RecordId { get; set; }
    [Inject] private IDocController Doc { get; set; } = null!;
}
