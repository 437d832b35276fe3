/*
 * Decides whether a disposition status shows a sub-status: true only for CheckedInUsedByOtherUser
 * and CheckedOutLocked, false otherwise.
 */
using TalleRex.Core.WebPortal.Dto.AssetManager;

namespace TalleRex.Core.WebPortal.Client.Pages.Documentation.AssetManager.Assets.Components;

public static class AssetDispositionStatusExtensions
{
    public static bool ShowDispositionSubStatus(this AssetDispositionStatusUi status)
    {
        return
            status == AssetDispositionStatusUi.CheckedInUsedByOtherUser ||
            status == AssetDispositionStatusUi.CheckedOutLocked;
    }
}
