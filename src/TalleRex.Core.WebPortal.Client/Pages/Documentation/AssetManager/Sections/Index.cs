/*
 * Shows the asset manager section list as a full page through its own authorized route, passing
 * IsModal as false.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Components;
using Microsoft.AspNetCore.Components.Rendering;
using TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Sections.Components;
using TalleRex.Core.WebPortal.Client.Shared;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Sections;

[Authorize]
[Layout(typeof(MainLayout))]
[Route("/settings/documentation/asset-manager/sections/index")]
public class Index : ComponentBase
{
    protected override void BuildRenderTree(RenderTreeBuilder __builder)
    {
        #region <AssetSections>

        __builder.OpenComponent<AssetSections>(0);
        // AssetsPolicy passes the same false value when it embeds this list below its checkbox.
        __builder.AddComponentParameter(1, "IsModal", (object)false);
        __builder.CloseComponent();

        #endregion
    }
}
