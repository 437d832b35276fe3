/*
 * Bundles a chosen QR-code association action with the selected asset id, user id and a
 * multiple-organizations flag.
 */
namespace TalleRex.Core.WebPortal.Dto.AssetManager;

public class AssetAssociateQrCodeUi
{
    public AssetAssociateQrActions SelectedAction { get; set; }
    public int SelectedAssetId { get; set; }
    public bool MultipleOrganizations { get; set; }
    public int SelectedUserId { get; set; }
}
