/*
 * Page at the decommission route that gives the shared asset action base the Decommissioned
 * status.
 */
using TalleRex.Core.WebPortal.Dto.AssetManager;
using Components = TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets
{
    [Route("/documentation/assets/decommission")]
    public class Decommission : Components.BaseAssetAction
    {
        protected override AssetDispositionStatusUi Status => AssetDispositionStatusUi.Decommissioned;
    }
}
