/*
 * Reuses the shared base asset action page and supplies only the disposition status it saves.
 */
using TalleRex.Core.WebPortal.Dto.AssetManager;
using Components = TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets.Components;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets
{
    /// <summary>
    /// Apart from this route, only the status differs from Decommission, which applies
    /// Decommissioned.
    /// </summary>
    [Route("/documentation/assets/unrecover")]
    public class Unrecover : Components.BaseAssetAction
    {
        /// <summary>
        /// This page records an unrecovered asset as Destroyed.
        /// </summary>
        protected override AssetDispositionStatusUi Status => AssetDispositionStatusUi.Destroyed;
    }
}
