/*
 * Names three ways of associating a QR code with an asset.
 */
namespace TalleRex.Core.WebPortal.Dto.AssetManager;

public enum AssetAssociateQrActions
{
    CreateAsset,
    AssociateWithExistingUntaggedAsset,
    ReplaceAsset
}
