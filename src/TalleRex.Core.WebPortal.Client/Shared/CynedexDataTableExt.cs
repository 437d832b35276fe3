/*
 * Extends the data table so that, on the first render only, the page length is loaded from a
 * per-user items-per-page setting before the base after-render logic runs.
 */
using TalleRex.Core.WebPortal.Components.DataTable;
using TalleRex.Core.WebPortal.Controllers.Shared;
using Microsoft.AspNetCore.Components;

namespace TalleRex.Core.WebPortal.Client.Shared;

[CascadingTypeParameter(nameof(TInput))]
public class CynedexDataTableExt<TInput> : CynedexDataTable<TInput>
{
    [Inject]
    protected ICynedexDataTableExtController Controller { get; set; } = default!;

    protected override async Task OnAfterRenderAsync(bool firstRender)
    {
        if (firstRender)
        {
            if (Controller is not null)
            {
                // Skipped when no controller is resolved, which leaves the inherited page length.
                PageLength = await Controller.GetItemsPerPageUserSetting();
            }

            Console.WriteLine($"_pageLength={PageLength}");
        }

        await base.OnAfterRenderAsync(firstRender);
    }
}
